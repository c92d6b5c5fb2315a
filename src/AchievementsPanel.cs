/*
 * Builds the achievements list panel. Start resizes the clipping panel to the screen, and every
 * enable rebuilds the rows from the achievement enum.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsPanel : ListPanel
{
  public AchievementVisual ItemElement;

  public UIPanel AchievementListPanel;
  
  //===================================================================================================================
  public void Start()
  {
    // Anchored top left
    UIPanel list = AchievementListPanel.GetComponent<UIPanel>();

    Vector4 clipRange = AchievementListPanel.clipRange;
    float oldHeight = clipRange.w;
    float oldY = AchievementListPanel.transform.localPosition.y;

    // The clip height becomes 70% of the screen height. The panel's Y is scaled by the old/new
    // height ratio. For example, an old height of 400 on a 1000-tall screen gives 700, a scale of
    // about 0.571, and Y 200 becomes about 114.
    clipRange.w = UI.GetScreenHeight() * 0.7f;
    list.clipRange = clipRange;

    float scale = oldHeight / clipRange.w;
    oldY *= scale;

    Vector3 position = AchievementListPanel.transform.localPosition;
    position.y = oldY;
    AchievementListPanel.transform.localPosition = position;

    base.Start();
  }

  //===================================================================================================================
  public void OnEnable()
  {

    List<BackendAchievement> achievements = new List<BackendAchievement>();

    // Clearing first prevents duplicate rows, since rebuilding happens on every enable.
    ClearList();

    // Only enum names that have a definition produce a row. A name with no stored record gets a
    // zero-progress placeholder so it still lists.
    foreach (string name in System.Enum.GetNames(typeof(AchievementEnum)))
    {
      CA_AchievementManager.AchievementDefinition def = GameSession.Achievements.GetDefinition(name);
      if (def != null)
      {
        BackendAchievement ach = GameSession.Achievements.Get(name);
        if (ach == null)
        {
          // Just make up the achievement not-gotten.
          // (Other data, like DateAchieved, isn't used at the moment.)
          ach = new BackendAchievement(name, 0, System.DateTimeOffset.UtcNow);
        }
        achievements.Add(ach);
      }
    }

    // Sort the items based on if they are completed or not
    achievements.Sort();

    // Each achievement is instantiated from the ItemElement prefab.
    PopulateList<BackendAchievement>(ItemElement.gameObject, achievements, null);
  }
}
