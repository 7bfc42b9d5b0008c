/// <summary>
/// A damage table entry that carries the hit force, stiffness and sound.
/// </summary>
public class NsDamageScript
{
	/// <summary>
	/// 인덱스
	/// </summary>
	[NsEditorUIAttribute("INDEX", true, isDisable = true)]
	public int index;

	/// <summary>
	/// 코멘트
	/// </summary>
	[NsEditorUIAttribute("COMMENT", true, width = 150f)]
	public string comment;

	/// <summary>
	/// 공격력
	/// </summary>
	[NsEditorUIAttribute("DAMAGE", true)]
	public float damage;

	/// <summary>
	/// 포스 y
	/// </summary>
	[NsEditorUIAttribute("FORCE_Y", true)]
	public float forceY;

	/// <summary>
	/// 포스 z
	/// </summary>
	[NsEditorUIAttribute("FORCE_Z", true)]
	public float forceZ;

	/// <summary>
	/// 포스 거리
	/// </summary>
	[NsEditorUIAttribute("FORCE_DISTANCE", true)]
	public float forceDistance;

	/// <summary>
	/// 포스 높이
	/// </summary>
	[NsEditorUIAttribute("FORCE_HEIGHT", true)]
	public float forceHeight;

	/// <summary>
	/// 포스 실행 시간
	/// </summary>
	[NsEditorUIAttribute("FORCE_TIME", true)]
	public float forceTime;

	/// <summary>
	/// 포스 가속도
	/// </summary>
	[NsEditorUIAttribute("FORCE_ACCELATION", true)]
	public float forceAccel;

	/// <summary>
	/// 경직 시간
	/// </summary>
	[NsEditorUIAttribute("STIFF_DURATION", true)]
	public float stiffDuration;

	/// <summary>
	/// 히트 사운드
	/// </summary>
	[NsEditorUIExFuncAttribute("HIT SOUND", typeof(NsDamageScript), "ExpandDamageEditor", width = 250f)]
	public string hitSound;


	/// <summary>
	/// 기본값 초기화
	/// </summary>
	public NsDamageScript()
	{
		// An index of -1 marks a record that was never read from the file. The parser always
		// overwrites it.
		this.index = -1;
		this.comment = string.Empty;
		this.damage = 0;
		this.forceY = 0;
		this.forceZ = 0;
		this.forceDistance = 0;
		this.forceHeight = 0;
		this.forceTime = 0;
		this.forceAccel = 0;
		this.stiffDuration = 0;
		this.hitSound = string.Empty;
	}
}
