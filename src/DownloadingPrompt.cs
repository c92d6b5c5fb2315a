/*
 * A modal "working" prompt with a message, subtitle, spinning sprite and optional OK and cancel
 * buttons. Show starts a coroutine that spins the sprite for as long as the prompt's object stays
 * active. The OK and cancel buttons call the callbacks stored by their setters. Cancel also raises
 * the Cancelled flag, which is never cleared here.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Modal spinner with optional OK and cancel buttons; callers poll Cancelled or set callbacks.
/// </summary>
public class DownloadingPrompt : ModalPrompt
{
	[SerializeField]
	private UISprite whirlyGig;

	[SerializeField]
	private UILabel content;

	[SerializeField]
	private GameObject CancelButton;

	[SerializeField]
	private UILabel subtitle;

	[SerializeField]
	private GameObject OkButton;

	private System.Action m_okCallback;
	private System.Action m_cancelCallback;

	public string Message
	{
		get
		{
			return content.text;
		}
		set
		{
			content.text = value;
		}
	}

	public bool Cancelled { get; private set; }

	public void CancelTapped()
	{
		// The flag is set before the callback runs, so a callback that reads Cancelled already
		// sees true.
		Cancelled = true;
		if (m_cancelCallback != null)
		{
			m_cancelCallback();
		}
	}

	public void OkTapped()
	{
		if (m_okCallback != null)
		{
			m_okCallback();
		}
	}

	public void SetSubtitleText(string text)
	{
		subtitle.text = text;
	}

	public void SetOkButtonActive(bool active)
	{
		NGUITools.SetActive(OkButton, active);
	}

	public void SetOkButtonCallback(System.Action callback)
	{
		m_okCallback = callback;
	}

	public void SetCancelButtonCallback(System.Action callback)
	{
		m_cancelCallback = callback;
	}

	public override void Show()
	{
		base.Show();
		// Show hides the cancel button every time. A caller who wants the button must call
		// SetCancelButtonActive(true) after Show.
		SetCancelButtonActive(false);
		StartCoroutine(DownloadingAnimation());
	}

	public void SetCancelButtonActive(bool active)
	{
		NGUITools.SetActive(CancelButton, active);
	}

	private IEnumerator DownloadingAnimation()
	{
		if (whirlyGig != null)
		{
			whirlyGig.enabled = true;
			float totalTime = 0f;
			// The loop ends, and the sprite is hidden, once the prompt's object is deactivated.
			while (base.gameObject.activeSelf)
			{
				totalTime += Time.deltaTime;
				// The sprite turns 120 degrees per second about z, and the negative sign makes it
				// turn clockwise. For example, after 1.5 s the angle is -180.
				whirlyGig.transform.localEulerAngles = new Vector3(0f, 0f, -1f * (totalTime * 120f));
				yield return new WaitForEndOfFrame();
			}
			whirlyGig.enabled = false;
		}
	}
}
