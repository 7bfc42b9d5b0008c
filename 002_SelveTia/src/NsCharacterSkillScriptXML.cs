/// <summary>
/// Holds string constants whose values name the element tags and attributes of a skill script XML
/// layout, and has no behaviour of its own. C# copies each const value into every compiled caller,
/// so a changed spelling only reaches other assemblies once they are rebuilt.
/// </summary>
public static class NsCharacterSkillScriptXML
{
	public const string ELEM_ROOT = "ROOT";

	public const string ELEM_INFO_LIST = "INFO_LIST";
	public const string ELEM_INFO = "INFO";

	public const string ATTRIB_ID = "ID";
	public const string ATTRIB_NAME = "NAME";
	
	public const string ATTRIB_ANIMATION_START = "ANIMATION_START";
	public const string ATTRIB_ANIMATION_ING = "ANIMATION_ING";
	public const string ATTRIB_ANIMATION_END = "ANIMATION_END";
	public const string ATTRIB_NOTICE_ANIMATION = "NOTICE_ANIMATION";
	
	public const string ATTRIB_COOLTIME = "COOLTIME";

	public const string ATTRIB_INPUT_TIME = "INPUT_TIME";
	public const string ATTRIB_INPUT_TYPE = "INPUT_TYPE";
	public const string ATTRIB_INPUT_RANGE = "INPUT_RANGE";
	public const string ATTRIB_IGNORE_INPUT_TIME = "IGNORE_INPUT_TIME";

	/// <summary>
	/// The member name and the value differ: the text used is COLLIDER_SHAPE, without the ATTACK_
	/// prefix.
	/// </summary>
	public const string ATTRIB_ATTACK_COLLIDER_SHAPE = "COLLIDER_SHAPE";

	/// <summary>
	/// There are six numbered slots, 0 through 5, each a separate attribute; a seventh slot would
	/// need its own constant here.
	/// </summary>
	public const string ATTRIB_COLLIDER_INFO_0 = "COLLIDER_INFO_0";
	public const string ATTRIB_COLLIDER_INFO_1 = "COLLIDER_INFO_1";
	public const string ATTRIB_COLLIDER_INFO_2 = "COLLIDER_INFO_2";
	public const string ATTRIB_COLLIDER_INFO_3 = "COLLIDER_INFO_3";
	public const string ATTRIB_COLLIDER_INFO_4 = "COLLIDER_INFO_4";
	public const string ATTRIB_COLLIDER_INFO_5 = "COLLIDER_INFO_5";
	public const string ATTRIB_DAMAGE = "DAMAGE";
	/// <summary>
	/// The value keeps an underscore, FORCE_Z, that the member name drops; FORCE_Y below is the
	/// same.
	/// </summary>
	public const string ATTRIB_FORCEZ = "FORCE_Z";
	public const string ATTRIB_FORCEY = "FORCE_Y";
	public const string ATTRIB_RANGE = "RANGE";
	public const string ATTRIB_IS_MOVABLE = "IS_MOVABLE";
	public const string ATTRIB_FIX_ROTATE = "FIX_ROTATE";
	public const string ATTRIB_IS_COLLIDER_FOLLOW = "IS_COLLIDER_FOLLOW";

	public const string ATTRIB_IS_ALLOW_DUPLICATE_COLLISION = "IS_ALLOW_DUPLICATE_COLLISION";
	public const string ATTRIB_IS_BREAK_ATTACK = "IS_BREAK_ATTACK";

	/// <summary>
	/// The value is the shortened DESC_STRING_KEY, not the member name.
	/// </summary>
	public const string ATTRIB_DESCRIPTION_STRING_KEY = "DESC_STRING_KEY";

	
	public const string ATTRIB_BUFF_INDEX = "BUFF_INDEX";
	public const string ATTRIB_HIT_EFFECT_INDEX = "HIT_EFFECT_INDEX";
	public const string ATTRIB_DAMAGE_INDEX = "DAMAGE_INDEX";

	public const string ATTRIB_SKILL_CAMERA = "SKILL_CAMERA";
	public const string ATTRIB_COLLISION_CAMERA = "COLLISION_CAMERA";

	public const string ATTRIB_UI_ICON = "UI_ICON";

	public const string ATTRIB_TELEPORT_X = "TELEPORT_X";															//	 텔레포트 목표점 X
	public const string ATTRIB_TELEPORT_Z = "TELEPORT_Z"; 															//	 텔레포트 목표점 Z
	public const string ATTRIB_TELEPORT_ANGLE = "TELEPORT_ANGLE";

	public const string ATTRIB_SKILL_AREA_TYPE = "SKILL_AREA_TYPE";
	public const string ATTRIB_SKILL_SOUND = "SKILL_SOUND";

	/// <summary>
	/// These are element names again, kept apart from the attributes above; EVENT and ACTION each
	/// pair a list tag with an item tag, like INFO_LIST and INFO.
	/// </summary>
	public const string ELEM_EVENT_LIST = "EVENT_LIST";
	public const string ELEM_EVENT = "EVENT";
	public const string ELEM_ACTION_LIST = "ACTION_LIST";
	public const string ELEM_ACTION = "ACTION";
}
