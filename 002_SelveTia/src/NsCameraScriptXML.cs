/// <summary>
/// Element and attribute names for a camera script in which INFO entries sit under INFO_LIST. Each
/// entry's attributes cover the camera's distance, height and per-axis rotation, its move, wheel
/// and target-change speeds, zoom bounds, a look-at offset given as three separate coordinates, and
/// a control type.
/// </summary>
public static class NsCameraScriptXML	// 카메라 스크립트 XML
{
	//---------------------------------------------------------------------------
	// ROOT
	//---------------------------------------------------------------------------

	public const string ELEM_ROOT = "ROOT";

	// INFO_LIST
	public const string ELEM_INFO_LIST = "INFO_LIST";
	public const string ELEM_INFO = "INFO";

	//---------------------------------------------------------------------------
	// ATTRIB
	//---------------------------------------------------------------------------

	public const string ATTRIB_KEY = "KEY";
	public const string ATTRIB_MAP_NAME = "MAP_NAME";
	public const string ATTRIB_DISTANCE = "DISTANCE";
	public const string ATTRIB_HEIGHT = "HEIGHT";
	public const string ATTRIB_ROTATE_X = "ROTATE_X";
	public const string ATTRIB_ROTATE_Y = "ROTATE_Y";
	public const string ATTRIB_ROTATE_Z = "ROTATE_Z";
	public const string ATTRIB_TRANS_SPEED = "TRANS_SPEED";
	public const string ATTRIB_ZOOM_MIN = "ZOOM_MIN";
	public const string ATTRIB_ZOOM_MAX = "ZOOM_MAX";
	public const string ATTRIB_MOUSE_WHEEL_SPEED = "MOUSE_WHEEL_SPEED";
	public const string ATTRIB_TARGET_CHANGE_SPEED = "TARGET_CHANGE_SPEED";
	public const string ATTRIB_LOOK_AT_OFFSET_POSITION_X = "LOOK_AT_OFFSET_POSITION_X";
	public const string ATTRIB_LOOK_AT_OFFSET_POSITION_Y = "LOOK_AT_OFFSET_POSITION_Y";
	public const string ATTRIB_LOOK_AT_OFFSET_POSITION_Z = "LOOK_AT_OFFSET_POSITION_Z";
	public const string ATTRIB_CONTROL_TYPE = "CONTROL_TYPE";
}
