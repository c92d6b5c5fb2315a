/*
 * Shows an avatar's sprite and name and tweens the sprite's colour: white when highlighted, grey
 * otherwise, with Flash swapping the two colours for a moment before tweening back.
 */
using UnityEngine;

public class AvatarUI : MonoBehaviour
{
	private const float FlashTime = 0.2f;

	[SerializeField]
	private UISprite m_avatarSprite;

	[SerializeField]
	private UILabel m_avatarLabel;

	private bool m_flashing;

	private bool m_highlight = true;

	public ItemId ItemID { get; private set; }

	/// <summary>
	/// Either the sprite or the label may be unset; each is filled only if present.
	/// </summary>
	public void Initialize(AvatarDefinition avatarDefinition)
	{
		if (m_avatarSprite != null)
		{
			m_avatarSprite.spriteName = avatarDefinition.SpriteName;
			m_avatarSprite.atlas = avatarDefinition.Atlas;
		}
		if (m_avatarLabel != null)
		{
			m_avatarLabel.text = avatarDefinition.DisplayName;
		}
	}

	/// <summary>
	/// Looks up the definition by id and falls back to the database's default.
	/// </summary>
	public void Initialize(ItemId avatarID)
	{
		ItemID = avatarID;
		AvatarDefinition defVal = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(avatarID);
		Initialize(defVal);
	}

	/// <summary>
	/// Tweens over 0.5 s and does nothing if the value is unchanged; m_highlight starts true, which
	/// matches a white sprite.
	/// </summary>
	public void SetHighlight(bool newValue)
	{
		if (newValue != m_highlight)
		{
			m_highlight = newValue;
			UITweener.Method method = ((base.light != null) ? UITweener.Method.EaseIn : UITweener.Method.EaseOut);
			Color to = ((!newValue) ? Color.grey : Color.white);
			TweenColor.Begin(m_avatarSprite.gameObject, 0.5f, to).method = method;
		}
	}

	/// <summary>
	/// Tweens to the opposite colour over FlashTime; UnFlash is scheduled for 0.21 s, just after
	/// the tween ends. Calls made while a flash is running are ignored.
	/// </summary>
	public void Flash()
	{
		if (!m_flashing)
		{
			m_flashing = true;
			Color to = ((!m_highlight) ? Color.white : Color.grey);
			TweenColor.Begin(m_avatarSprite.gameObject, FlashTime, to).method = UITweener.Method.EaseOut;
			Invoke("UnFlash", 0.21000001f);
		}
	}

	/// <summary>
	/// Tweens to the colour of the current highlight, which may have changed during the flash.
	/// </summary>
	private void UnFlash()
	{
		if (m_flashing)
		{
			Color to = ((!m_highlight) ? Color.grey : Color.white);
			TweenColor.Begin(m_avatarSprite.gameObject, FlashTime, to).method = UITweener.Method.EaseIn;
			m_flashing = false;
		}
	}
}
