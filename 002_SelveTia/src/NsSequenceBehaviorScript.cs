/// <summary>
/// Sequence node type that adds no members to NsBaseBehaviorScript.
/// </summary>
public class NsSequenceBehaviorScript : NsBaseBehaviorScript
{
}
