/*
 * Wraps a DOTween tween so that IsPlaying shows whether it is still alive. Set kills any previous
 * tween, then hooks completion and kill callbacks that clear the reference.
 */
using DG.Tweening;

public class NsTween
{
	public Tween tween;

	public NsTween()
	{
		tween = null;
	}

	public NsTween(Tween intween, bool isSetUpdate = false)
	{
		Set(intween, isSetUpdate);
	}

	public void Set(Tween targetTween, bool isSetUpdate = false)
	{
		// Killing the old tween fires its OnKill callback, which nulls tween before the new one is
		// stored.
		Kill();
		
		tween = targetTween;
		tween.SetAutoKill(true).SetUpdate(isSetUpdate).OnComplete(OnComplete).OnKill(OnComplete);
	}

	public void Kill(bool isComplete = false)
	{
		if(null != tween)
		{
			tween.Kill(isComplete);
		}
	}
	
	public void Restart()
	{
		if(null != tween)
		{
			tween.Restart(true);
		}
	}
	
	public bool IsPlaying()
	{
		return null != tween;
	}

	private void OnComplete()
	{
		tween = null;
	}
}
