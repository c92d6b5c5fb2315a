using System.Collections;
using UnityEngine;

/// <summary>
/// Modal spinner with an optional cancel button; callers poll Cancelled.
/// </summary>
public class DownloadingPrompt : ModalPrompt
{
	[SerializeField]
	private UISprite whirlyGig;

	[SerializeField]
	private UILabel content;

	[SerializeField]
	private GameObject CancelButton;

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

	/// <summary>
	/// Cancelling only raises this flag; the prompt stays open until the caller closes it.
	/// </summary>
	public bool Cancelled { get; private set; }

	public void CancelTapped()
	{
		Cancelled = true;
	}

	public override void Show()
	{
		base.Show();
		// The cancel button starts hidden on every Show.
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
			// Spins clockwise at 120 degrees per second until the object is deactivated; 3 s of
			// elapsed time is one full turn.
			while (base.gameObject.activeSelf)
			{
				totalTime += Time.deltaTime;
				whirlyGig.transform.localEulerAngles = new Vector3(0f, 0f, -1f * (totalTime * 120f));
				yield return new WaitForEndOfFrame();
			}
			whirlyGig.enabled = false;
		}
	}
}
