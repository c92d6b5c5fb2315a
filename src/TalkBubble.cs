using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hacky implementation of a talk bubble that is primarily intended to display in the lobby
/// for certain characters. Sets the size of the bubble to fit the text and then shows the message.
/// </summary>
public class TalkBubble : MonoBehaviour
{
    [SerializeField]
    private UILabel m_text;

    [SerializeField]
    private UISprite m_bubble9Slice;

    private UIWidget[] m_childWidgets;

    private AudioSource m_audioSource;

    /// <summary>
    /// Widgets are cached including inactive ones, so fades also reach children that are hidden
    /// now.
    /// </summary>
    private void Awake()
    {
        // Cache a list of all child widgets to make hiding them a little easier
        m_childWidgets = GetComponentsInChildren<UIWidget>(true);
        m_audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void ShowMessage(string messageCode, AudioClip soundClip = null)
    {
        // Assume the messageCode is a valid localized string
        ShowAlreadyLocalizedMessage(LocalizationManager.Instance.GetString(messageCode), soundClip);
    }

    public void ShowAlreadyLocalizedMessage(string message, AudioClip soundClip = null)
    {
        // Show all of the disabled child widgets
        gameObject.SetActive(true);

        StopAllCoroutines();
        SetAlpha(1);

        m_text.text = message;
        ResizeBubble();

        if(null != soundClip)
        {
            PlaySound(soundClip);
        }
    }

    public void ShowTemporaryMessage(string message, float showTime, float fadeTime, AudioClip soundClip = null)
    {
        // The message is treated as a localization key, not final text.
        ShowMessage(message, soundClip);

        // Stop and play the timed coroutine
        StopAllCoroutines();
        StartCoroutine(TemporaryMessage(showTime, fadeTime));
    }

    public void Hide()
    {
        StopSound();

        gameObject.SetActive(false);
    }

    private void PlaySound(AudioClip audioClip)
    {
        if (m_audioSource != null && audioClip != null)
        {
            m_audioSource.pitch = 1.0f;
            m_audioSource.PlayOneShot(audioClip, PlayerGameSettingsManager.Instance.Settings.GameVolume);
        }
    }

    private void StopSound()
    {
        if (m_audioSource != null)
        {
            m_audioSource.Stop();
        }
    }

    [ContextMenu("Test")]
    private void ResizeBubble()
    {
        // Find new size
        Vector2 adjustedSize = m_text.relativeSize;
        // One unit of padding is added on each axis before scaling to world units; the result is
        // never smaller than the 9-slice borders, so the corners are not squashed.
        adjustedSize += new Vector2(1.0f, 1.0f);
        adjustedSize = Vector2.Scale(m_text.transform.localScale, adjustedSize);
        adjustedSize.x = Mathf.Max(m_bubble9Slice.border.x + m_bubble9Slice.border.z, adjustedSize.x);
        adjustedSize.y = Mathf.Max(m_bubble9Slice.border.y + m_bubble9Slice.border.w, adjustedSize.y);

        // Apply
        m_bubble9Slice.transform.localScale = adjustedSize;
    }

    private IEnumerator TemporaryMessage(float showTime, float fadeTime)
    {
        yield return new WaitForSeconds(showTime);

        // Now fade out
        float timer = fadeTime;

        // Alpha runs from 1 down to 0 over fadeTime; a fadeTime of zero gives NaN on the first
        // step, which Clamp01 passes through.
        while (timer >= 0.0f)
        {
            SetAlpha(timer / fadeTime);

            timer -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // Hide deactivates the object, which also stops this coroutine.
        Hide();
    }

    private void SetAlpha(float alpha)
    {
        alpha = Mathf.Clamp01(alpha);

        // Set the alpha value of all widget children
        foreach (UIWidget childWidget in m_childWidgets)
        {
            Color widgetColor = childWidget.color;
            childWidget.color = new Color(widgetColor.r, widgetColor.g, widgetColor.b, alpha);
        }
    }
}
