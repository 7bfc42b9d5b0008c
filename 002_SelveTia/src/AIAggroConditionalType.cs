/// <summary>
/// Kind of check an aggro condition runs; NsAggroConditionalScript.type holds it.
/// </summary>
public enum AIAggroConditionalType
{
    Nearest_Distance,
}
