/// <summary>
/// Audio kinds; None is -1, so BGM is 0 and MaxAudioType 2.
/// </summary>
public enum NsAudioType
{
	None = -1,

	BGM,
	SFX,

	MaxAudioType,
}
