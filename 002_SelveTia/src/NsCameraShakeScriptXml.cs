/// <summary>
/// Attribute names for a camera shake entry: index, name, length, velocity, start and max times,
/// and direction.
/// </summary>
public static class NsCameraShakeScriptXml
{
	public const string ATTRIB_INDEX = "INDEX";
	public const string ATTRIB_NAME = "NAME";
	public const string ATTRIB_LENGTH = "LENGTH";
	public const string ATTRIB_VELOCITY = "VELOCITY";
	public const string ATTRIB_START_TIME = "START_TIME";
	public const string ATTRIB_MAX_TIME = "MAX_TIME";
	public const string ATTRIB_DIR = "DIR";
}
