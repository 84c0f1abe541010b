/*
 * Central audio player. It restores the saved mixer levels and gathers the AudioSources under the
 * BGM and SFX roots into lists indexed by BGM and SFX enum values. It then plays, stops, mutes and
 * loops those sources. CurrentPlayingBGM and lastPlayingBGM track the active track, so a repeated
 * request for the same track is ignored unless a restart is asked for. The fading variants run
 * coroutines that push the mixer's BGM item volume from 0 down to -20 and back around the switch.
 * Level changes reported by the mixer are written back to ObscuredPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class AudioManager : Singleton<AudioManager>
{

	public static string BGMVolumeName = "BGM_VOLUME";
	public static string SFXVolumeName = "SFX_VOLUME";

	public MixLevels mixer;

	public GameObject BGM_Root;
	public GameObject SFX_Root;


	public UnityEngine.Audio.AudioMixerSnapshot[] audioSnapShots;
	public List<AudioSource> BGM_Source;
	public List<AudioSource> SFX_Source;
	public AudioSource OneShotSFX_Source;

	private AudioSource CurrentPlayingBGM;
	private BGM lastPlayingBGM = BGM.MAX;


	void Awake()
	{
		// If another AudioManager is found and this is not that object, this object is destroyed.
		if (UseDontDestroyOnLoad && FindObjectOfType<AudioManager>() != null && FindObjectOfType<AudioManager>().gameObject.GetInstanceID() != gameObject.GetInstanceID())
		{
			Destroy(gameObject);
		}

		// A level of 0.0 is used when no value has been saved yet.
		mixer.SetBGMLevel(ObscuredPrefs.GetFloat(BGMVolumeName, 0.0f));
		mixer.SetSFXLevel(ObscuredPrefs.GetFloat(SFXVolumeName, 0.0f));


		// Child order sets the mapping: the i-th child that has an AudioSource becomes the source
		// for enum value i. A child without one is skipped, which shifts every later index down by
		// one.
		for (int i = 0; i < BGM_Root.transform.childCount; i++)
		{
			var AudioSource = BGM_Root.transform.GetChild(i).GetComponent<AudioSource>();
			if (AudioSource != null)
			{
				BGM_Source.Add(AudioSource);
			}
		}
		for (int i = 0; i < SFX_Root.transform.childCount; i++)
		{
			var AudioSource = SFX_Root.transform.GetChild(i).GetComponent<AudioSource>();
			if (AudioSource != null)
			{
				SFX_Source.Add(AudioSource);
			}
		}

		// From here on, every level change raised by the mixer is persisted through
		// SaveVolumeValues.
		mixer.OnLevelChange += SaveVolumeValues;
	}

	protected override void Start()
	{
		base.Start();
	}

	public void ChangeBGM(BGM type, bool IsRestart = false, bool IsLoop = true)
	{
		Debug.Log("Change BGM : " + type.ToString());
		// If the same type is still playing and no restart was requested, the track is left as it
		// is.
		if (lastPlayingBGM == type && IsRestart == false && CurrentPlayingBGM.isPlaying)
			return;

		if (CurrentPlayingBGM != null && CurrentPlayingBGM.isPlaying)
		{
			CurrentPlayingBGM.Stop();
		}
		PlayBGM(type, IsRestart, IsLoop);
	}

	public void PlayBGM(BGM type, bool IsRestart = false, bool IsLoop = true)
	{
		Debug.Log("Play BGM : " + type.ToString());
		if (lastPlayingBGM == type && IsRestart == false && CurrentPlayingBGM.isPlaying)
			return;

		CurrentPlayingBGM = BGM_Source[(int)type];
		// A source muted by StopBGM(true) is still playing, so it is only unmuted and carries on
		// from its current point. Any other source is started from the beginning.
		if (CurrentPlayingBGM.mute && CurrentPlayingBGM.isPlaying)
		{
			CurrentPlayingBGM.mute = false;
		}
		else
		{
			CurrentPlayingBGM.mute = false;
			CurrentPlayingBGM.Play();
		}
		CurrentPlayingBGM.loop = IsLoop;
		lastPlayingBGM = type;
	}

	public void StopBGM(bool IsMute = false)
	{
		if (CurrentPlayingBGM != null && CurrentPlayingBGM.isPlaying)
		{
			if (IsMute)
			{
				// Muting keeps the source running, so a later PlayBGM of the same source can
				// resume it without restarting.
				CurrentPlayingBGM.mute = IsMute;
			}
			else
			{
				CurrentPlayingBGM.Stop();
			}
		}

	}

	public void StopAllBGM(bool IsMute = false)
	{
		for (int i = 0; i < BGM_Source.Count; i++)
		{
			BGM_Source[i].Stop();
		}
	}

	public void PlaySFX(SFX type, float pitch = 1.0f)
	{
		// NONE and MAX are not real sources, so they return early. Every other value is used
		// directly as a list index.
		if (type == SFX.MAX || type == SFX.NONE)
			return;
		if (SFX_Source[(int)type] != null)
		{
			// The pitch stays set on the source for later plays too.
			SFX_Source[(int)type].pitch = pitch;
			SFX_Source[(int)type].Play();
		}
	}

	public void PlaySFXWithLoop(SFX type)
	{
		if (SFX_Source[(int)type] != null)
		{
			SFX_Source[(int)type].loop = true;
			SFX_Source[(int)type].Play();
		}
	}

	public void StopLoopingSFX(SFX type)
	{
		if (SFX_Source[(int)type] != null)
		{
			SFX_Source[(int)type].loop = false;
			SFX_Source[(int)type].Stop();
		}
	}

	public void PlaySFXOneShot(AudioClip clip)
	{
		// PlayOneShot lets several clips overlap on the one shared source.
		OneShotSFX_Source.PlayOneShot(clip);
	}

	public bool IsCurrentPlayingBGM(BGM type)
	{
		return lastPlayingBGM == type;
	}

	public void UseSnapShot(int index, float transitionTime)
	{
		audioSnapShots[index].TransitionTo(transitionTime);
	}

	public void UseSnapShot(AudioSnapShots snapshot, float transitionTime)
	{
		audioSnapShots[(int)snapshot].TransitionTo(transitionTime);
	}

	public void SaveVolumeValues(string target, float level)
	{
		// Only the two MixLevels parameter names are saved; any other target is ignored.
		if (target == MixLevels.paramBGM)
		{
			ObscuredPrefs.SetFloat(BGMVolumeName, level);
		}
		else if (target == MixLevels.paramSFX)
		{
			ObscuredPrefs.SetFloat(SFXVolumeName, level);
		}
	}


	#region BGM Functions
	public void ChangeBGM(BGM toBGM, float fromTime, float ToTime, bool KeepCurrent = false)
	{
		// Cancels any fade already running on this component, including a sequence coroutine,
		// before starting a new one.
		StopAllCoroutines();

		if (lastPlayingBGM == toBGM && CurrentPlayingBGM.isPlaying)
			return;

		StartCoroutine(ieChangeBMG(toBGM, fromTime, ToTime, KeepCurrent));
	}

	IEnumerator ieChangeBMG(BGM toBGM, float fromTime, float ToTime, bool KeepCurrent)
	{
		Debug.Log("Change BGM : " + toBGM.ToString());
		var timeDelta = 0f;

		while (timeDelta <= fromTime)
		{
			// Fade-out goes linearly from 0 to -20 over fromTime. For example, with fromTime 1 and
			// timeDelta 0.5 the volume is -10.
			mixer.SetBgmItemVolume(timeDelta / fromTime * (-20.0f));

			timeDelta += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// With KeepCurrent true the old track is muted rather than stopped, so PlayBGM can later
		// resume it.
		StopBGM(KeepCurrent);
		PlayBGM(toBGM);
		timeDelta = 0f;
		while (timeDelta <= ToTime)
		{
			// Fade-in mirrors the fade-out, going from -20 back up to 0 over ToTime.
			mixer.SetBgmItemVolume(timeDelta / ToTime * 20.0f - 20.0f);

			timeDelta += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		// The loop can end just short of ToTime, so the volume is set to exactly 0 here.
		mixer.SetBgmItemVolume(0.0f);

	}

	IEnumerator BGMDecrease(float time, float toVolume)
	{
		var timeDelta = 0f;

		while (timeDelta <= time)
		{
			mixer.SetBgmItemVolume(timeDelta / time * (-20.0f));

			timeDelta += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		yield return null;
	}

	public void PlaySequenceBGM(BGM SignalBGM, BGM LoopBGM)
	{
		StartCoroutine(iePlaySequenceBGM(SignalBGM, LoopBGM));
	}

	IEnumerator iePlaySequenceBGM(BGM SignalBGM, BGM LoopBGM)
	{
		var timeDelta = 0f;
		var fromTime = 0.5f;
		var ToTime = 0.0f;

		while (timeDelta <= fromTime)
		{
			mixer.SetBgmItemVolume(timeDelta / fromTime * (-20.0f));

			timeDelta += Time.deltaTime;
			yield return null;
		}
		StopBGM();
		CurrentPlayingBGM = BGM_Source[(int)SignalBGM];
		CurrentPlayingBGM.PlayScheduled(BGM_Source[(int)SignalBGM].clip.length);
		timeDelta = 0f;
		while (timeDelta <= ToTime)
		{
			mixer.SetBgmItemVolume(timeDelta / ToTime * 20.0f - 20.0f);

			timeDelta += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		mixer.SetBgmItemVolume(0.0f);
		// After waiting one full length of the signal clip, the loop track is started through
		// PlayBGM.
		yield return new WaitForSeconds(BGM_Source[(int)SignalBGM].clip.length);
		PlayBGM(LoopBGM, false);
	}
	#endregion
}
