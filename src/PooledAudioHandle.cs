using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PooledAudioHandle : MonoBehaviour 
{
	/// <summary>
	/// The m_id.
	/// </summary>
	private uint m_id;
	/// <summary>
	/// The m_originating audio component.
	/// </summary>
	private AudioComponent m_originatingAudioComponent;

	/// <summary>
	/// Initialize the object pool item with the specified audio clip (and the audio component it corresponds to)
	/// We do this instead of giving it its own unique component so that it can set generic things up for itself like pitch, volume, etc.
	/// </summary>
	/// <param name="originatingAudioComponent">Originating audio component.</param>
	/// <param name="id">Identifier.</param>
	/// <param name="clipToPlay">Clip to play.</param>
	public void Initialize(AudioComponent originatingAudioComponent, uint id, AudioClip clipToPlay)
	{
		// The source is set up and started before the id is stored, so Update only checks play
		// state afterwards.
		audio.volume = PlayerGameSettingsManager.Instance.Settings.GameVolume;
		audio.clip = clipToPlay;
		audio.Play();
		m_originatingAudioComponent = originatingAudioComponent;
		m_id = id;
	}

	private void Update()
	{
		// Once the clip ends, the originating component is told to drop this sound by its id.
		if (!audio.isPlaying)
		{
			m_originatingAudioComponent.DestroyTrackedSound(m_id);
		}
	}
}
