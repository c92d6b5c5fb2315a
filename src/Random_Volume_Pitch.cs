using UnityEngine;

/// <summary>
/// Plays this object's AudioSource at a volume and pitch picked at random within the set ranges.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Random_Volume_Pitch : MonoBehaviour
{
	[SerializeField] private float m_minVolume = 0.8f;
	[SerializeField] private float m_maxVolume = 1.0f;
	[SerializeField] private float m_minPitch = 0.9f;
	[SerializeField] private float m_maxPitch = 1.1f;

	public void Play()
	{
		AudioSource source = GetComponent<AudioSource>();
		source.volume = Random.Range(m_minVolume, m_maxVolume);
		source.pitch = Random.Range(m_minPitch, m_maxPitch);
		source.Play();
	}
}
