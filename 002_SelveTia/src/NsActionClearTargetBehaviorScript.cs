/// <summary>
/// Distinct behavior tree node type that adds no members to its base.
/// </summary>
public class NsActionClearTargetBehaviorScript : NsBaseBehaviorScript
{
}
