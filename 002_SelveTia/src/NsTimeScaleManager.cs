using UnityEngine;
using System.Collections.Generic;

/**
 * @brief
 * @ref http://docs.unity3d.com/ScriptReference/MonoBehaviour.FixedUpdate.html - Because this function is dependent on Time.deltaTime, be aware that if you change the timeScale, 
 * but still want to use this function, you will need to multiply your values with Time.timeScale.
 * This goes for Update() too.
 */
public class NsTimeScaleManager : NsSingletonBehaviour<NsTimeScaleManager>
{
	private bool _isPlaying	= false;
	private float _playTime	= 0.0f;
	private IEnumerator<float> _coroutine = null;

    public bool isPlaying {
    	get { return _isPlaying; }
    }
    
    public float playTime
	{
		get { return _playTime; }
	}
    
	/// <summary>
	/// Ignored while another scale is active. With the default timeSec, the scale stays until
	/// ForceStop.
	/// </summary>
	public void Play(float value, float timeSec = float.MaxValue)
	{
		if(_isPlaying)
		{
			return;
		}

        _isPlaying = true;
        Time.timeScale = value;
		
		if(timeSec != float.MaxValue)
		{
			_playTime = timeSec;
			_coroutine = NsCoroutine.RunCoroutine(UpdateTimeScale(), null);
		}
	}

	/// <summary>
	/// Freezes game time for time seconds.
	/// </summary>
	public void PlayTimeStiff(float time)
	{
		Play(0.0f, time);
	}

	private IEnumerator<float> UpdateTimeScale()
	{
		while (true)
		{
			// 외부 영향에 의해 timeScale값이 바뀔 수 있기 때문에 고려하고 계산해야함
			_playTime -= Time.unscaledDeltaTime;
			if(_playTime <= 0.0f)
			{
				break;
			}
			yield return 0.0f;
		}
		Clear ();
	}

	private void Clear()
	{
		// Restores 1, not the scale that was set before Play.
		Time.timeScale = 1.0f;
		_isPlaying = false;
		_playTime = 0.0f;
		_coroutine = null;
	}

	public void ForceStop()
	{
		if (_coroutine != null) {
			NsCoroutine.KillCoroutine(_coroutine);
		}
		Clear ();
	}
}
