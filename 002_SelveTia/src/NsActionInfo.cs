/// <summary>
/// Plain data records that carry each action kind's settings; the matching trigger action's
/// InitScriptInfo casts its argument to one of these subclasses and copies the fields out.
/// </summary>
public class NsActionInfo
{
	public TriggerActionType actionType;
	public TriggerActionTargetType actionTargetType;
}

public class NsAnimationActionInfo : NsActionInfo
{
    public AnimationIndex index;
}

public class NsSpawnActionInfo : NsActionInfo
{
    public RepeatedSpawnType repeatedSpawnType;
}

public class NsBuffActionInfo : NsActionInfo
{
	public int buffGroupIndex;
	public bool zoneOutRemoveBuff;
}

public class NsAddPointActionInfo : NsActionInfo
{
    public AnimationIndex animationIndex;
    public int pointWorldObjectIndex;
}
