/// <summary>
/// Timer node type that adds no members to NsBaseBehaviorScript.
/// </summary>
public class NsTimerBehaviorScript : NsBaseBehaviorScript
{
}
