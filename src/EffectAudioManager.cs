/*
 * Keeps at most one looping source per clip audible while tracking all of them. Looping sources
 * pass through PlayEffectAudioSource, which silences each new one unless no tracked source shares
 * its clip; non-looping ones just play. Every LateUpdate prunes destroyed and inactive sources
 * from a working list and, per clip, restarts the first source when none is playing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectAudioManager : Singleton<EffectAudioManager> 
{
	private List<AudioSource> m_effectAudioSourceList = new List<AudioSource>();
	private void Awake()
	{
		if(Initialized ())
		{
			Destroy(gameObject);
			return;
		}

		InitializeSingletonInstance(this);
		DontDestroyOnLoad(gameObject);
	}

	public void PlayEffectAudioSource(AudioSource audioSource)
	{
		RemoveDeletedSources(ref m_effectAudioSourceList);

		if(audioSource.loop)
		{
			// Only let one source play the same looping audioclip
			AudioSource foundSource = m_effectAudioSourceList.Find(audio => audio.clip == audioSource.clip);

			audioSource.playOnAwake = false;
			audioSource.Stop();
			if(foundSource == null)
			{
				audioSource.Play();
			}

			// Tracked even when silenced, so it can take over if the audible copy is destroyed or
			// deactivated.
			m_effectAudioSourceList.Add(audioSource);
		}
		else
		{
			audioSource.Play();
		}
	}

	private void RemoveDeletedSources(ref List<AudioSource> list)
	{
		if (list.Count < 1)
		{
			return;
		}

		list = list.Except(list.FindAll(audio => audio == null)).ToList();
	}

	private void RemoveDisabledSources(ref List<AudioSource> list)
	{
		if (list.Count < 1)
		{
			return;
		}

		// The reassigned list is a new one, so in LateUpdate only the local working copy shrinks
		// and the stored list keeps inactive sources.
		list = list.Except(list.FindAll(audio => !audio.transform.gameObject.activeInHierarchy)).ToList();
	}

	private void CheckLoopedAudio(List<AudioSource> list)
	{
		if (list != null && list.Count > 0)
		{
			AudioSource target = list[0];
			if (target != null)
			{
				List<AudioSource> foundSources = list.FindAll(audio => audio.clip == target.clip);

				CheckAudioClipAvail(foundSources);
				// Handles one clip per call: for [A and B with clip X, C with clip Y] it checks A
				// and B, then recurses on [C].
				CheckLoopedAudio(list.Except(foundSources).ToList());
			}
		}
	}

	private void CheckAudioClipAvail(List<AudioSource> list)
	{
		if (list == null || list.Count < 1)
		{
			return;
		}

		AudioSource audioSource = list.Find(audio => audio.isPlaying);
		if (audioSource == null)
		{
			list[0].Play();
		}
	}

	public void LateUpdate()
	{
		RemoveDeletedSources(ref m_effectAudioSourceList);
		List<AudioSource> active = m_effectAudioSourceList;

		RemoveDisabledSources(ref active);
		CheckLoopedAudio(active);
	}
}
