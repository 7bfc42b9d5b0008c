/// <summary>
/// Subtype of the attack action node; it adds no members.
/// </summary>
public class NsActionAttackToTargetBehaviorScript : NsActionAttackBehaviorScript
{
}
