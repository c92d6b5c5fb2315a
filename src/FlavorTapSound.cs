/*
 * Plays the serialized tap clip through NGUI at the player's current game volume.
 */
using UnityEngine;

public class FlavorTapSound : MonoBehaviour {

    [SerializeField]
    private AudioClip m_tapSound;

    public void PlayTapSound()
    {
        NGUITools.PlaySound(m_tapSound, PlayerGameSettingsManager.Instance.Settings.GameVolume);
    }
}
