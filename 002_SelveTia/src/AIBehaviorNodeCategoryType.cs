/// <summary>
/// Category of a behavior tree node, from None through Conditionals.
/// </summary>
public enum AIBehaviorNodeCategoryType
{
    None,
    Composites,
    Decorators,
    Actions,
    Conditionals,
}
