/// <summary>
/// Selector node type that adds no members to NsBaseBehaviorScript.
/// </summary>
public class NsSelectorBehaviorScript : NsBaseBehaviorScript
{
}
