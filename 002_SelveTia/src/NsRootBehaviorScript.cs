/// <summary>
/// Root node type of a behavior tree; it adds no members.
/// </summary>
public class NsRootBehaviorScript : NsBaseBehaviorScript
{
}
