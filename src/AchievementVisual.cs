/*
 * Fills one list row from an achievement's name, using GameSession.Achievements for the localized
 * name, description and percentage progress.
 */
using UnityEngine;

public class AchievementVisual : ListVisual<BackendAchievement> {

    public BackendAchievement Achievement {
      get { return m_ItemData; }
    }
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UISprite Icon;
    public UISprite GoldIcon;
    public UILabel GoldLabel;
    public UISlider ProgressSlider;

    public override void UpdateVisuals()
    {
      NameLabel.text = GameSession.Achievements.GetName(Achievement.Name);
      DescriptionLabel.text = GameSession.Achievements.GetDescription(Achievement.Name);
      // Below 100 progress, the gold icon, gold label and icon are hidden. At 100 or more, only
      // the gold label text is set.
      if (GameSession.Achievements.GetProgress(Achievement.Name) < 100)
      {
        GoldIcon.gameObject.SetActive(false);
        GoldLabel.gameObject.SetActive(false);
        Icon.gameObject.SetActive(false);
      }
      else
      {
        GoldLabel.text = "TODO (it)";
      }

      // Progress runs 0–100, and the slider takes 0–1. For example, 45 becomes 0.45.
      SetProgressSlider((float)(GameSession.Achievements.GetProgress(Achievement.Name) * 0.01));
    }

    public void SetProgressSlider(float progress)
    {
      ProgressSlider.sliderValue = progress;
    }
      
}
