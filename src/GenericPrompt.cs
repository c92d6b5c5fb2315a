using UnityEngine;

/// <summary>
/// Modal prompt with a localized title and body, the base of the alert, yes/no, loading and
/// account prompts.
/// </summary>
public class GenericPrompt : ModalPrompt
{
	public UILabel TitleLabel;
	public UILabel BodyLabel;

	[SerializeField]
	private AudioClip m_sound;

	public void SetTitle(string title)
	{
		TitleLabel.text = LocalizationManager.Instance.GetString(title);
	}

	public void SetBody(string body)
	{
		BodyLabel.text = LocalizationManager.Instance.GetString(body);
	}

	public void PlaySound()
	{
		Util.PlaySound(m_sound);
	}
}
