// Whether the taunt animation repeats until the state is changed.
public struct NsTauntStateInfo
{
    public bool isLoop;
}
