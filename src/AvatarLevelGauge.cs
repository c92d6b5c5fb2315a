/*
 * Shows an avatar's level number and XP progress within that level, as a gauge and a "current /
 * needed" label.
 */
using UnityEngine;


public class AvatarLevelGauge : MonoBehaviour
{
  [SerializeField]
  private LineGauge m_gauge;

  [SerializeField]
  private UILabel m_levelNum;

  [SerializeField]
  private UILabel m_xpLabel;

  //===================================================================================================================
  public void Initialize(bool showXP, int totalXP, bool showLevel, int level, float maxWidth)
  {
    // Hide XP text and gauge if player is at highest level
    if (level == AvatarData.MaxLevel)
    {
      // At the maximum level, showXP is forced off, so the gauge and label hide whatever the
      // caller passed.
      showXP = false;
    }

    // Both values are relative to the start of the current level. For example, if level 3 starts
    // at 1000 XP and level 4 at 1500 XP, a total of 1200 gives 200 / 500.
    int maxXp = AvatarData.GetXpForLevel(level + 1) - AvatarData.GetXpForLevel(level); // relative XP needed for the level the avatar is at
    int curXP = totalXP - AvatarData.GetXpForLevel(level);

    if (m_gauge != null)
    {
      // Set a minimum gauge percentage
      float percentage = 1.0f;
      if (level < AvatarData.MaxLevel)
      {
          // A floor of 1% keeps the bar visible at zero progress. At the maximum level the fill
          // stays at 100%.
          percentage = Mathf.Max((curXP*1.0f)/(maxXp*1.0f), 0.01f );
      }
	  m_gauge.UpdateDisplay(percentage, maxWidth);
	  m_gauge.gameObject.SetActive(showXP);
    }

    if (m_xpLabel != null)
    {
      m_xpLabel.gameObject.SetActive(level < AvatarData.MaxLevel);
      m_xpLabel.text = string.Format("{0} / {1}", curXP, maxXp);
      // This second SetActive decides the label's final visibility.
      m_xpLabel.gameObject.SetActive(showXP);
    }

    if (m_levelNum != null)
    {
      m_levelNum.text = level.ToString();
      m_levelNum.gameObject.SetActive(showLevel);
    }
  }
}
