// What the move state plays on entry.
public struct NsMoveStateInfo
{
    public enum AnimationType
    {
        Walk,
        Run,
        Run2,
    }

    public AnimationType animation;
    public bool isBackward;

    public NsMoveStateInfo(AnimationType animation)
    {
        this.animation = animation;
        isBackward = false;
    }
}
