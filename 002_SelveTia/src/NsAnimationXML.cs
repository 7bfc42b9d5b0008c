/// <summary>
/// Names the XML elements and attributes of an animation script. NsAnimationListInfo holds an index
/// and a name, the same pair the INDEX and NAME attributes carry. NsAnimationXML groups element
/// names into lists of animations, client events and blendings, plus X and Z curves made of
/// keyframes. It then gives the attribute names, among them four typed parameter slots and in and
/// out tangent names.
/// </summary>
public struct NsAnimationListInfo
{
	public int index;
	public string name;
}

public static class NsAnimationXML
{
	//---------------------------------------------------------------------------
	// ROOT
	//---------------------------------------------------------------------------

	public const string ELEM_ROOT		= "ROOT";

	// INFO
	public const string ELEM_INFO		= "INFO";

	// ANI_LIST
	public const string ELEM_ANI_LIST	= "ANI_LIST";
	public const string ELEM_ANI		= "ANI";

	// CLIENT_EVENT
	public const string ELEM_CLIENT_EVENT_LIST		= "CLIENT_EVENT_LIST";
	public const string ELEM_EVENT					= "EVENT";

	// BLENDING
	public const string ELEM_BLENDING_LIST			= "BLENDING_LIST";
	public const string ELEM_BLENDING				= "BLENDING";

	// CURVE
	public const string ELEM_CURVE_X				= "CURVE_X";
	public const string ELEM_CURVE_Z				= "CURVE_Z";
	/// <summary>
	/// Only X and Z have curve elements; Y appears only as an attribute name.
	/// </summary>
	public const string ELEM_KEYFRAME				= "KEYFRAME";

	
	//---------------------------------------------------------------------------
	// ATTRIB
	//---------------------------------------------------------------------------

	public const string ATTRIB_INDEX			= "INDEX";
	public const string ATTRIB_NAME				= "NAME";
	public const string ATTRIB_LEGACY			= "LEGACY";
	public const string ATTRIB_LOOP				= "LOOP";
	public const string ATTRIB_LENGTH			= "LENGTH";

	public const string ATTRIB_X				= "X";
	public const string ATTRIB_Y				= "Y";
	public const string ATTRIB_Z				= "Z";
	public const string ATTRIB_TIME				= "TIME";

	public const string ATTRIB_TAG_PARAM		= "TAG_PARAM";
	public const string ATTRIB_INT_PARAM		= "INT_PARAM";
	public const string ATTRIB_STR_PARAM		= "STR_PARAM";
	public const string ATTRIB_FLOAT_PARAM		= "FLOAT_PARAM";
	
	public const string ATTRIB_ROOT_MOTION		= "ROOT_MOTION";
	public const string ATTRIB_VALUE			= "VALUE";

	public const string ATTRIB_INTAN			= "INTAN";
	public const string ATTRIB_OUTTAN			= "OUTTAN";
}
