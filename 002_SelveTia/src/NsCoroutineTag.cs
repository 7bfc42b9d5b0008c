/// <summary>
/// Three short string constants; const values are inlined into callers at compile time.
/// </summary>
public static class NsCoroutineTag
{
	public const string PlayScene = "ps";
	public const string PlaySceneUI = "psu";
	public const string NpcSpawn = "ns";
}
