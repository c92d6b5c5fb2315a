/*
 * Draws one selectable avatar tile: the portrait, the overlay and nameplate sprites from the
 * avatar's atlas, plus locked, unowned and new-badge overlays. A click reports the tile's avatar
 * definition to the callback given in Initialize. The Show* methods switch between three states
 * afterwards.
 */
using System;
using UnityEngine;

/// <summary>
/// Script to manage lame/boring avatar visuals.
/// </summary>
public class AvatarListVisual : MonoBehaviour
{
  [SerializeField]
  private AvatarVisual m_avatarVisual;
  public GameObject CampaignStarsGroup;
  public UILabel CampaignStarsLabel;

  [SerializeField]
  private GameObject m_locked;

  [SerializeField]
  private GameObject m_unowned;

  [SerializeField]
  private UISprite m_overlay;

  [SerializeField]
  private UISprite m_nameplate;

  [SerializeField]
  private GameObject m_newBadgeObject;

  /// <summary>
  /// Set by Initialize; read by OnClick and the public property.
  /// </summary>
  private AvatarDefinition m_avatarDefinition;
  /// <summary>
  /// Can be null, in which case clicks do nothing.
  /// </summary>
  private Action<AvatarDefinition> m_onNext;

  //===================================================================================================================
  public AvatarDefinition AvatarDefinition
  {
    get { return m_avatarDefinition; }
  }

  //===================================================================================================================
  internal void Initialize(AvatarDefinition avatarDefinition, bool showAsLocked, bool showAsUnowned, Action<AvatarDefinition> onNext)
  {
    m_avatarDefinition = avatarDefinition;
    m_onNext = onNext;

    m_avatarVisual.Initialize(m_avatarDefinition);

    // Both overlays are cleared and then set from the flags, so passing both true shows both.
    m_locked.SetActive(false);
    m_unowned.SetActive(false);

    m_locked.SetActive(showAsLocked);
    m_unowned.SetActive(showAsUnowned);

    // The overlay and nameplate both draw from the avatar definition's atlas and sprite names.
    m_overlay.spriteName = m_avatarDefinition.SelectionOverlaySpriteName;
    m_overlay.atlas      = m_avatarDefinition.Atlas;
    
    m_nameplate.spriteName = m_avatarDefinition.SelectionNameplateSpriteName;
    m_nameplate.atlas      = m_avatarDefinition.Atlas;
  }

  //===================================================================================================================
  private void OnClick()
  {
    if (m_onNext != null)
    {
      // The stored definition is passed back so one handler can serve every tile.
      m_onNext(m_avatarDefinition);
    }
  }

  //===================================================================================================================
  public void ShowAsUnlocked()
  {
    // Unlocked hides both overlays. Buyable shows only the unowned overlay, and locked shows only
    // the locked overlay.
    m_locked.SetActive(false);
    m_unowned.SetActive(false);
  }

  //===================================================================================================================
  public void ShowAsBuyable()
  {
    m_locked.SetActive(false);
    m_unowned.SetActive(true);
  }

  //===================================================================================================================
  public void ShowAsLocked()
  {
    m_locked.SetActive(true);
    m_unowned.SetActive(false);
  }

  //===================================================================================================================
  public void ShowNewBanner(bool show)
  {
    m_newBadgeObject.SetActive(show);
  }
}
