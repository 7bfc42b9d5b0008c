/// <summary>
/// Attack action node; it adds no members to NsBaseBehaviorScript.
/// </summary>
public class NsActionAttackBehaviorScript : NsBaseBehaviorScript
{
}
