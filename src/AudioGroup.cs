/*
 * Chooses which clip from a list an AudioSource plays next, then triggers playback through the
 * supplied Random_Volume_Pitch. The chosen picker mode decides how the index is picked: random,
 * random without an immediate repeat, a shuffle that plays every clip once per cycle, or a looping
 * sequence. Init must run before the first Play because it resets the last-played index and, for
 * shuffle mode only, creates the played-index list.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class AudioGroup
{
	public enum EClipPickerType
	{
		kClipPickerType_Random,
		kClipPickerType_Random_Avoid_Last,
		kClipPickerType_Shuffle,
		kClipPickerType_Sequence
	}

	public string m_name;

	public EClipPickerType m_type;

	public AudioClip[] m_clipList;

	/// <summary>
	/// Index of the previous clip; -1 after Init, so sequence mode starts at clip 0.
	/// </summary>
	private int m_lastOne;

	/// <summary>
	/// Indices already used in the current shuffle cycle, created only by Init when the mode is
	/// shuffle.
	/// </summary>
	private ArrayList m_alreadyPlayedList;

	public void Init()
	{
		m_lastOne = -1;
		if (m_type == EClipPickerType.kClipPickerType_Shuffle)
		{
			m_alreadyPlayedList = new ArrayList();
		}
	}

	public void Play(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		// Leaves without playing when the AudioSource is missing or destroyed, using Unity's
		// object truth test.
		if (!audioSource)
		{
			return;
		}
		switch (m_type)
		{
		case EClipPickerType.kClipPickerType_Random:
			PlayRandom(audioSource, randomPlayer);
			break;
		case EClipPickerType.kClipPickerType_Random_Avoid_Last:
			PlayRandomNoLast(audioSource, randomPlayer);
			break;
		case EClipPickerType.kClipPickerType_Sequence:
			PlaySequence(audioSource, randomPlayer);
			break;
		case EClipPickerType.kClipPickerType_Shuffle:
			PlayShuffle(audioSource, randomPlayer);
			break;
		}
	}

	public void PlayRandom(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if (audioSource)
		{
			int clipIndex = UnityEngine.Random.Range(0, m_clipList.Length);
			m_lastOne = clipIndex;
			audioSource.clip = m_clipList[clipIndex];
			randomPlayer.Play();
		}
	}

	public void PlayRandomNoLast(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if (audioSource)
		{
			int clipIndex = UnityEngine.Random.Range(0, m_clipList.Length);
			// Rerolls until the index differs from the previous one; with a single clip the length
			// guard lets it repeat and avoids an endless loop.
			while (clipIndex == m_lastOne && m_clipList.Length > 1)
			{
				clipIndex = UnityEngine.Random.Range(0, m_clipList.Length);
			}
			m_lastOne = clipIndex;
			audioSource.clip = m_clipList[clipIndex];
			randomPlayer.Play();
		}
	}

	public void PlaySequence(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if (audioSource)
		{
			m_lastOne++;
			// Wraps to the start after the last clip; with 3 clips the indices run 0,1,2,0.
			if (m_lastOne == m_clipList.Length)
			{
				m_lastOne = 0;
			}
			audioSource.clip = m_clipList[m_lastOne];
			randomPlayer.Play();
		}
	}

	public void PlayShuffle(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if (audioSource)
		{
			int clipIndex = UnityEngine.Random.Range(0, m_clipList.Length);
			// Rerolls while the index repeats the previous clip or was already used this cycle.
			while ((clipIndex == m_lastOne && m_clipList.Length > 1) || m_alreadyPlayedList.Contains(clipIndex))
			{
				clipIndex = UnityEngine.Random.Range(0, m_clipList.Length);
			}
			m_lastOne = clipIndex;
			m_alreadyPlayedList.Add(clipIndex);
			// Once every clip has played, the cycle resets; the avoid-last check still blocks an
			// immediate repeat across cycles, e.g. 2,0,1 then not 1.
			if (m_alreadyPlayedList.Count == m_clipList.Length)
			{
				m_alreadyPlayedList.Clear();
			}
			audioSource.clip = m_clipList[clipIndex];
			randomPlayer.Play();
		}
	}
}
