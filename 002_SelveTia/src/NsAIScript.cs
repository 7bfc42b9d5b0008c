/// <summary>
/// One AI definition: index, name, description, aggro rules and behavior tree.
/// </summary>
public class NsAIScript
{
    public int index;
    public string name;
    public string description;
    public NsAggroScript aggro;
    public NsBehaviorTreeScript behaviorTree;
}
