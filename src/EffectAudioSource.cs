/*
 * Adds its own AudioSource at Awake, sets clip, loop flag and game volume, then hands it to
 * EffectAudioManager, which plays it or, for a duplicated looping clip, keeps it silent.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Effect Audio Source")]
public class EffectAudioSource : MonoBehaviour
{
	[HideInInspector]
	public AudioSource m_audioSource;

	[SerializeField]
	private AudioClip m_clip;
	[SerializeField]
	private bool m_doLoop;

	public void Awake()
	{
		m_audioSource = gameObject.AddComponent<AudioSource>();

		// Setup the data
		m_audioSource.clip = m_clip;
		m_audioSource.volume = PlayerGameSettingsManager.Instance.Settings.GameVolume;
		m_audioSource.loop = m_doLoop;

		// Tell the manager to play it
		Singleton<EffectAudioManager>.Instance.PlayEffectAudioSource(m_audioSource);
	}
}
