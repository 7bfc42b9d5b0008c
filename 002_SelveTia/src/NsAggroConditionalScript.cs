/// <summary>
/// One aggro rule: condition type, qualifying object and team types, and range.
/// </summary>
public class NsAggroConditionalScript
{
    public AIAggroConditionalType type;
    public AITargetObjectType targetObjectType;
    public AITargetTeamType targetTeamType;
    public float range;
}
