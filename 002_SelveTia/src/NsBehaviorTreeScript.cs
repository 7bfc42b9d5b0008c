/// <summary>
/// A behavior tree: its update interval and the root node holding its children.
/// </summary>
public class NsBehaviorTreeScript
{
    public float updateTime;
    public NsBaseBehaviorScript root;
}
