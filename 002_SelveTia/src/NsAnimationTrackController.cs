/*
 * A poolable set of tracks built from one animation script, one per clip entry, that passes tag
 * events from its tracks to whichever track manager holds it.
 */
using System.Collections.Generic;

public class NsAnimationTrackController : IExPoolObject 
{
    private List<NsAnimationTrack> _trackList;
    private NsAnimationTrackManager _manager;

    public NsAnimationTrackController()
    {
        _trackList = new List<NsAnimationTrack>();
    }

    public void Initialize(object data)
    {
        // The data must be an NsAnimationScript; each call appends one track per aniInfoList
        // entry.
        NsAnimationScript aniScript = data as NsAnimationScript;

        for (int i = 0; i < aniScript.aniInfoList.Count; ++i)
        {
            NsAniInfo aniInfo = aniScript.aniInfoList[i];

            NsAnimationTrack track = new NsAnimationTrack(this, aniInfo);
            _trackList.Add(track);
        }
    }

	public void Deactive()
	{
	}

	public void Destroy()
	{

	}

    public void SetManager(NsAnimationTrackManager manager)
    {
        _manager = manager;
    }

	/// <summary>
	/// Needs SetManager first; the track manager sets itself on taking the controller.
	/// </summary>
	public void OnAnimationTagEvent(NsTagEventInfo tagEvent)
    {
        _manager.OnAnimationTagEvent(tagEvent);
    }

    public NsAnimationTrack GetAnimationTrack(AnimationIndex index)
    {
        // First track whose index matches, or null.
        NsAnimationTrack foundTrack = _trackList.Find(delegate(NsAnimationTrack track)
            {
                return index == track.index;
            });

        return foundTrack;
    }
}
