/// <summary>
/// Conditional node type that adds no members to NsBaseBehaviorScript.
/// </summary>
public class NsConditionalDistanceOfTargetBehaviorScript : NsBaseBehaviorScript
{
}
