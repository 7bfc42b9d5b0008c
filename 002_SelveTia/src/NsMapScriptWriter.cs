/// <summary>
/// Declares a class whose only member is an empty parameterless constructor.
/// </summary>
public class NsMapScriptWriter
{
	public NsMapScriptWriter()
	{
	}
}
