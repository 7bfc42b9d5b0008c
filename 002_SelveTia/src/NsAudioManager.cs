/*
 * Plays sound effects and background music by loading clips from the Sound bundle through
 * NsResourceManager and adding a new AudioSource component to this object for each new clip. The
 * sources are tracked in one list for effects and one for music. FindAudio finds a tracked source
 * by clip name, which PlaySFX and PlayBGM set to the load path, so Stop, SetMute, SetTime and
 * GetLength address sounds by that path. Volumes are stored per type so new sources and StartScene
 * reuse them, and Update destroys tracked sources once they stop playing.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[RequireComponent(typeof(AudioSource))]
public class NsAudioManager : NsSingletonBehaviour<NsAudioManager>
{
	/// <summary>
	/// One volume per audio type, indexed by the NsAudioType value cast to int; two slots, both
	/// starting at 1.
	/// </summary>
	float[] _volumeArray;
    float _totalVolume;

    /// <summary>
    /// Effect and music sources are kept apart so SetVolumeByType can reach one type; Update
    /// removes and destroys entries that stop playing.
    /// </summary>
    List<AudioSource> _playList; 
    List<AudioSource> _playListBGM;

	public NsAudioManager()
    {
        Initialize();
    }

    public void Initialize()
    {
        _volumeArray = new float[2];

        _volumeArray[(int)NsAudioType.BGM] = 1.0f;
        _volumeArray[(int)NsAudioType.SFX] = 1.0f;
        _totalVolume = 1.0f;

        _playList = new List<AudioSource>();
        _playListBGM = new List<AudioSource>();
    }

	public void StartScene ()
	{
		// Passing the stored values back through SetVolumeByType pushes them onto every live
		// source as well.
		AudioListener.volume = _totalVolume;
		
		SetVolumeByType (NsAudioType.BGM, _volumeArray[(int)NsAudioType.BGM]);

        SetVolumeByType (NsAudioType.SFX, _volumeArray[(int)NsAudioType.SFX]);
	}

	/// <summary>
	/// Sets the listener volume and stores it in _totalVolume, so StartScene reapplies it.
	/// </summary>
	public void SetGlobalVolume(float volumeScale)
	{
		_totalVolume = volumeScale;
		AudioListener.volume = volumeScale;
	}

	public void SetVolumeByType(NsAudioType type, float volumeScale)
	{
		// Stored before the type check so sources created later start at this volume; types other
		// than BGM and SFX return right after storing.
		_volumeArray[(int)type] = volumeScale;
		
		List<AudioSource> list = null;
		
		if(type == NsAudioType.BGM)
		{
			list = _playListBGM;
		}
		else if(type == NsAudioType.SFX)
		{
			list = _playList; 
		}
		else
		{
			return;
		}
		
		for(int i = list.Count - 1; i >= 0; --i)
		{
			list[i].volume = volumeScale;
		}
	}

	/// <summary>
	/// Only sources tracked now are muted; sources created later start unmuted.
	/// </summary>
	public void SetMuteAll(bool isMute)
	{
		for(int i = 0 ; i < _playList.Count; ++i)
		{
			_playList[i].mute = isMute;
		}

		for(int i = 0 ; i < _playListBGM.Count; ++i)
		{
			_playListBGM[i].mute = isMute;
		}
	}

	public void SetPause(bool pause)
	{
		AudioListener.pause = pause;
	}
	
	public void PlaySFX(string filePath, float pitch = 1.0f)
	{
		if(filePath.Length == 0)
		{
			return;
		}
		
		AudioClip audio = NsSingletonBehaviour<NsResourceManager>.instance.Load<AudioClip>(filePath, NsBundleInfo.Sound);
		if(null == audio)
		{
			return;
		}
		
		// A clip that already has a tracked source is replayed as a one-shot on that source, which
		// keeps its own volume and pitch rather than taking the pitch passed here.
		AudioSource find = _playList.Find(
			delegate (AudioSource ads)
			{
				return ads.clip == audio;
			}	
		);
		
		if(null != find)
		{
			find.PlayOneShot(find.clip);
			return;
		}
		
		
		// clip의 이름을 path로
		audio.name = filePath;
		
		// audioSource 생성후 플레이 리스트에 넣어서
		// 알아서 지워질때까지 대기
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = audio;
		
		audioSource.volume = _volumeArray[(int)NsAudioType.SFX];
		audioSource.pitch = pitch;
		
		//오디오 재생
		
		audioSource.PlayOneShot(audio);
		// Tracking lets Update destroy the component once isPlaying turns false.
		_playList.Add(audioSource);
	}

    public void PlayBGM(string filePath, bool isFadeIn, bool isLoop = true)
	{
		// Each call adds a new source; music that is already playing keeps playing.
		AudioClip audio = NsSingletonBehaviour<NsResourceManager>.instance.Load<AudioClip>(filePath, NsBundleInfo.Sound);
		if(null == audio)
		{
			return;
		}
		
		
		// clip의 이름을 path로
		audio.name = filePath;
		
		// audioSource 생성후 플레이 리스트에 넣어서
		// 알아서 지워질때까지 대기
		AudioSource audioSource = gameObject.AddComponent<AudioSource>();

		audioSource.clip = audio;
		audioSource.volume = _volumeArray[(int)NsAudioType.BGM];
		audioSource.loop = isLoop;
		
		//오디오 재생
		
		audioSource.Play();
		_playListBGM.Add(audioSource);

        // Playing starts first, then the volume drops to 0 and DOTween raises it to the stored BGM
        // volume over one second.
        if(isFadeIn)
        {
            audioSource.volume = 0.0f;
            audioSource.DOFade(_volumeArray[(int)NsAudioType.BGM], 1.0f);
        }
	}

	public void SetMute(NsAudioType type, string filePath, bool isMute)
	{
		AudioSource audioSource = FindAudio(type, filePath);
		if(null == audioSource)
		{
			return;
		}

		// Fades over one second to 0 or to the stored BGM volume, for either type; unlike Stop,
		// the source keeps playing.
		audioSource.DOFade(isMute ? 0.0f : _volumeArray[(int)NsAudioType.BGM], 1.0f);
	}

	public AudioSource FindAudio(NsAudioType type, string filePath)
	{
		AudioSource audioSource = null;
		
		if(type == NsAudioType.BGM)
		{
			audioSource = _playListBGM.Find(
				delegate (AudioSource ads)
				{
					// Matches the clip name that PlaySFX or PlayBGM overwrote with the load path;
					// the first match in list order wins, and null means no match or another type.
					return ((AudioClip)ads.clip).name == filePath;
				}																																																												
			);
		}
		else if(type == NsAudioType.SFX)
		{
			audioSource = _playList.Find(
				delegate (AudioSource ads)
				{
					return ((AudioClip)ads.clip).name == filePath;				
				}	
			);
		}

		return audioSource;
	}

	public void Stop(NsAudioType type, string filePath, bool isFadeOut)
	{
        AudioSource found = FindAudio(type, filePath);

        if(null == found)
        {
            return;
        }

        // Stopping sets isPlaying false, so the next Update destroys the source; with fade-out
        // this happens after the one-second fade, once OnComplete calls Stop.
        if(isFadeOut == false)
        {
            found.Stop();
            return;
        }

        found.DOFade(0.0f, 1.0f).OnComplete(()
            =>
            {
                found.Stop();
            }
        );
	}

	public void SetTime(NsAudioType type, string filePath, float time)
	{
		AudioSource audio = FindAudio(type, filePath);
		if(null == audio)
		{
			return;
		}

		audio.time = time;
	}


	public float GetLength(NsAudioType type, string filePath)
	{
		// Returns the clip length in seconds, or 0 when no tracked source matches.
		AudioSource audio = FindAudio(type, filePath);
		if(null == audio)
		{
			return 0.0f;
		}

		return audio.clip.length;
	}

	/// <summary>
	/// Walks each list backward so RemoveAt never shifts an unvisited entry into the current index.
	/// </summary>
	void Update()
	{
		// 종료 감지
		for(int i = _playList.Count - 1; i >= 0; --i)
		{
			if(_playList[i].isPlaying != true)
			{
					Destroy(_playList[i]);
					_playList.RemoveAt(i);
			}
		}

		for(int i = _playListBGM.Count - 1; i >= 0; --i)
		{
			if(_playListBGM[i].isPlaying != true)
			{
					Destroy(_playListBGM[i]);
					_playListBGM.RemoveAt(i);
			}
		}
	}

	public void StopAll()
	{
		// The lists are cleared at once, so Update no longer sees these sources; each is destroyed
		// only when its one-second fade completes, through the src captured per iteration.
		for(int i = _playList.Count - 1; i >= 0; --i)
		{
            AudioSource src = _playList[i];
            src.DOFade(0.0f, 1.0f).OnComplete(()
                =>
                {
                    Destroy(src);
                }
            );
		}

		_playList.Clear();
		
		for(int i = _playListBGM.Count - 1; i >= 0; --i)
		{
            AudioSource src = _playListBGM[i];
            src.DOFade(0.0f, 1.0f).OnComplete(()
                =>
                {
                    Destroy(src);
                }
            );
		}

		_playListBGM.Clear();
	}
}
