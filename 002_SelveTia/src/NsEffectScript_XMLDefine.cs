/// <summary>
/// Effect의 정보를 포함한다
/// </summary>
public static class NsEffectScriptXML
{
	/// <summary>
	/// These are the same three values as in the skill script constants, but held separately, so
	/// renaming a tag in one class leaves the other unchanged.
	/// </summary>
	public const string ELEM_ROOT = "ROOT";
	public const string ELEM_INFO_LIST = "INFO_LIST";
	public const string ELEM_INFO = "INFO";

	/// <summary>
	/// Items here use INDEX where the skill script uses ID.
	/// </summary>
	public const string ATTRIB_INDEX = "INDEX";
	public const string ATTRIB_NAME = "NAME";
	public const string ATTRIB_PREFAB = "PREFAB";

	/// <summary>
	/// The members say OFFSET, but the nine values are plain POS_, ROT_ and SCALE_ names with X, Y
	/// and Z suffixes.
	/// </summary>
	public const string ATTRIB_OFFSET_POS_X = "POS_X";
	public const string ATTRIB_OFFSET_POS_Y = "POS_Y";
	public const string ATTRIB_OFFSET_POS_Z = "POS_Z";
	public const string ATTRIB_OFFSET_ROT_X = "ROT_X";
	public const string ATTRIB_OFFSET_ROT_Y = "ROT_Y";
	public const string ATTRIB_OFFSET_ROT_Z = "ROT_Z";
	public const string ATTRIB_OFFSET_SCALE_X = "SCALE_X";
	public const string ATTRIB_OFFSET_SCALE_Y = "SCALE_Y";
	public const string ATTRIB_OFFSET_SCALE_Z = "SCALE_Z";

	public const string ATTRIB_LIFE_TIME = "LIFE_TIME";
	public const string ATTRIB_IS_ANIMATION_TIME = "IS_ANIMATION_TIME";

	/// <summary>
	/// The value is NODE_NAME, without the ATTACH_ part of the member name.
	/// </summary>
	public const string ATTRIB_ATTACH_NODE_NAME = "NODE_NAME";
	public const string ATTRIB_IS_ATTACH = "IS_ATTACH"; //true가 되어야 NODE_NAME이 들어간 bone에 attach된다.
	public const string ATTRIB_IS_LOOP = "IS_LOOP";

	public const string ATTRIB_TYPE = "TYPE";

	public const string ATTRIB_IS_UNAFFECTED_BY_TIME_SCALE = "IS_UNAFFECTED_BY_TIME_SCALE";
}
/// <summary>
/// Fixed asset and file names, mostly bare names, with a few slash-separated paths such as
/// CoinDropEffect and CircleShadowPath.
/// </summary>
public static class NsFixedFileName
{
	/// <summary>
	/// Only the first two values carry file extensions.
	/// </summary>
	public const string Config						= "config.ini";
	public const string ClientExecutionFileName		= "Client.exe";

	public const string Collider					= "colliderPrefab";
	public const string OpaqueCollider				= "opaqueColliderPrefab";
	public const string TransparentCollider			= "transparentColliderPrefab";
	public const string RigidbodyCollider			= "rigidbodyColliderPrefab";

	public const string SkillAreaArrowPrefab		= "SkillAreaArrowPrefab";
	public const string SkillAreaCirclePrefab		= "SkillAreaCirclePrefab";

	public const string EmptyBasicScene				= "_empty";

	public const string FadeEffectTextureUI			= "FadeTexturePrefab";
	public const string LoadingScreenUI				= "LoadingScreenPrefab";
	public const string ScreenSwitchTextureUI		= "ScreenSwitchTexturePrefab";
	public const string CoinDropEffect              = "Prefab/UI/2dCoinDrop";
	
	public const string TouchReactSpriteUI			= "TouchReactSpritePrefab";

	public const string UpgradeStoreScrollItemPrefab = "UpgradeScrollItemPrefab";
	public const string SkillStoreScrollItemPrefab = "SkillScrollItemPrefab";
	public const string CashStoreScrollItemPrefab = "StoreScrollItemPrefab";

	public const string DialogBoxUIPrefab			= "DialogBoxUIPrefab";
	public const string DialogBoxLoadingUIPrefab    = "DialogBoxLoadingUIPrefab";

	public const string CircleShadow				= "circleShadowPrefab";	
	/// <summary>
	/// This is the same name as CircleShadow under a folder prefix; changing one without the other
	/// makes the bare name and the path disagree.
	/// </summary>
	public const string CircleShadowPath			= "Prefab/Etc/circleShadowPrefab";

	public const string RankUIScrollItemPrefab		= "RankInfoScrollItemPrefab";
	public const string TutorialInfoPanelPrefab		= "TutorialInfoPanelPrefab";

	public const string LanguageSelectItemPrefab	= "LanguageScrollItemPrefab";
}
