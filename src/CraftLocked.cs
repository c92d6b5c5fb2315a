/*
 * Shows a lock on the craft entry until the player has played enough games, counting wins plus
 * losses. When locked, it shows a fading countdown label after a configured delay.
 */
using System.Collections;
using UnityEngine;

public class CraftLocked : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it; the most recent OnEnable sets the value.
    /// </summary>
    public static bool IsLocked { get; private set; }

    public static string craftLockedTitle = "T_CRAFT_LOCKED_TITLE";
    public static string craftLockedBody = "T_CRAFT_LOCKED_BODY";
    public static string craftLockDisplayText = "T_CRAFT_LOCKED_DISPLAY";
    public static string craftGameText = "T_CRAFT_GAME";

    public GameObject LockedIcon;
    public UILabel LockedLabel;
    public float FadeDuration = 1f;

    /// <summary>
    /// The label starts hidden each time, so the countdown appears only after the delay has passed.
    /// </summary>
    void OnEnable()
    {
        IsLocked = GamesLeftToUnlock() > 0;
        LockedLabel.gameObject.SetActive(false);
        if (IsLocked)
        {
            LockedIcon.SetActive(true);

            StartCoroutine(DelayLockText());
        }
        else
        {
            LockedIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Waits the configured delay, then shows the label at full alpha and fades it to zero over
    /// FadeDuration after a second configured delay.
    /// </summary>
    IEnumerator DelayLockText()
    {
        yield return new WaitForSeconds(OnlineDefines.AppDataDefinitions.ShowCraftUnlockTextDelaySeconds);

        LockedLabel.gameObject.SetActive(true);
        LockedLabel.text = GamesLeftText();
        LockedLabel.alpha = 1f;

        TweenAlpha.Begin(LockedLabel.gameObject, FadeDuration, 0f).delay = (OnlineDefines.AppDataDefinitions.FadeCraftUnlockTextDelaySeconds);
    }

    /// <summary>
    /// Required games minus wins plus losses. With no profile or backend, played counts as 0, so
    /// the full requirement is returned. Example: 5 required, 3 wins, 1 loss gives 1. The result
    /// can be zero or negative once the requirement is met.
    /// </summary>
    public static int GamesLeftToUnlock()
    {
        int gamesPlayed = 0;
        if (GameSession.Profile != null && GameSession.Profile.Backend != null)
        {
            gamesPlayed = (GameSession.Profile.Backend.Wins + GameSession.Profile.Backend.Losses);
        }
        return OnlineDefines.AppDataDefinitions.RequiredGamesToUnlockCraftPanel - gamesPlayed;
    }
    public static string GamesLeftText()
    {
        string lockedText = GamesLeftToUnlock().ToString() + " ";
        lockedText += LocalizationManager.Instance.GetString(craftGameText);
        // Example: 2 games left gives the count, the localized game word plus "s", then the
        // localized locked text.
        if (GamesLeftToUnlock() > 1)
        {
            lockedText += "s";
        }

        lockedText = lockedText + " " + LocalizationManager.Instance.GetString(craftLockDisplayText);
        return lockedText;
    }
}
