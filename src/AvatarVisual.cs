/*
 * Fills an avatar card with the definition's localized name, its optional sprite and its optional
 * description, and plays one random double-tap sound on each Initialize.
 */
using System;
using System.Linq;
using UnityEngine;

public class AvatarVisual : MonoBehaviour {

	[SerializeField] UILabel        m_nameLabel;
	[SerializeField] UISprite 	    m_imageLabel;
	[SerializeField] UILabel        m_descriptionLabel;

    [SerializeField] AudioClip[]    m_doubleTapSFX = new AudioClip[] { };

    public void Initialize(AvatarDefinition definition)
    {
        PlayRandomDoubleTapSound();
        m_nameLabel.text = LocalizationManager.Instance.GetString(definition.DisplayName);
        
        if (m_imageLabel != null)
        {
            m_imageLabel.spriteName = definition.SpriteName;
            m_imageLabel.atlas = definition.Atlas;
        }

        if (m_descriptionLabel != null)
        {
            m_descriptionLabel.enabled = true;
            m_descriptionLabel.text = LocalizationManager.Instance.GetString(definition.Description);
        }
    }

    private void PlayRandomDoubleTapSound()
    {
        // An empty clip array plays nothing.
        if (m_doubleTapSFX.Count() < 1)
        {
            return;
        }
        
        // The integer overload excludes the upper bound, so three clips give an index of 0, 1 or
        // 2.
        var randomAudioClipIndex = UnityEngine.Random.Range(0, m_doubleTapSFX.Count());

        Util.PlaySound(m_doubleTapSFX[randomAudioClipIndex]);
    }
}
