/*
 * Provides one persistent manager object, created on first access to Instance and kept across
 * scene loads, that hands out tips for a category from OnlineDefines. Seen tips are tracked by the
 * hash code of their message in the player settings. Those settings are saved after every random
 * pick, so unseen tips are favored on later calls.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class InterstitialManager : MonoBehaviour
{
    /// <summary>
    /// Reports whether Instance has already created the object, without creating it.
    /// </summary>
    public static bool isActive { get { return null != mInstance; } }
    private static InterstitialManager mInstance;

    public static InterstitialManager Instance
    {
        get
        {
            if (null == mInstance)
            {
                var go = new GameObject();
                go.name = typeof(InterstitialManager).Name;
                Object.DontDestroyOnLoad(go);
                mInstance = go.AddComponent<InterstitialManager>();
            }
            return mInstance;
        }
    }

    private bool TipHasBeenSeen(OnlineDefines.InterstitialDesc tip)
    {
		return PlayerGameSettingsManager.Instance.Settings.TipsSeen.Contains( tip.m_Message.GetHashCode() );
    }
    public int GetNumTipsForCategory(string category)
    {
        return OnlineDefines.GetTips(category).Count<OnlineDefines.InterstitialDesc>();
    }

    /// <summary>
    /// No range check: index must be within the category's tip list.
    /// </summary>
    public OnlineDefines.InterstitialDesc GetTipAtIndex(int index, string category)
    {
        List<OnlineDefines.InterstitialDesc> tips = OnlineDefines.GetTips(category);
        return tips[index];
    }

    public OnlineDefines.InterstitialDesc GetRandomTipForCategory(string category)
    {
        List<OnlineDefines.InterstitialDesc> tips = OnlineDefines.GetTips(category);
        if (tips != null)
        {

            List<OnlineDefines.InterstitialDesc> freshMeat = new List<OnlineDefines.InterstitialDesc>();
            bool highPriorityAvailable = false;
            bool mediumPriorityAvailable = false;
            // The scan stops at the first unseen priority 1 tip, which therefore ends up last in
            // freshMeat and is returned unshuffled.
            foreach (OnlineDefines.InterstitialDesc tip in tips)
            {
                if (false == TipHasBeenSeen(tip))
                {
                    freshMeat.Add(tip);
                    if (tip.m_Priority == 1)
                    {
                        highPriorityAvailable = true;
                        break;
                    }
                    if (tip.m_Priority == 2)
                        mediumPriorityAvailable = true;
                }
            }
            // all tips have been seen !
            if (freshMeat.Count<OnlineDefines.InterstitialDesc>() == 0)
                freshMeat.Add(tips[Random.Range(0, tips.Count<OnlineDefines.InterstitialDesc>())]);
			
            if (!highPriorityAvailable)
            {
				int n = freshMeat.Count;
				// Fisher-Yates shuffle: Random.Range(0, n+1) picks 0 to n, so each position swaps
				// with itself or an earlier entry.
				while (n > 1)
				{
					n--;
					int k = Random.Range (0, n+1);
					OnlineDefines.InterstitialDesc value = freshMeat[k];
					freshMeat[k] = freshMeat[n];
					freshMeat[n] = value;
				}
            }

            OnlineDefines.InterstitialDesc newMeat = null;
            if (highPriorityAvailable)
            {
                newMeat = freshMeat[freshMeat.Count - 1];
            }
            else
            {
                int priority = 2;
                // With a medium tip unseen, Random.Range(0, 3) returns 2 one time in three, so
                // priority 2 is sought about two thirds of the time. Otherwise priority 3 is
                // sought, falling back to the first shuffled entry when none matches.
                if (!mediumPriorityAvailable || Random.Range(0, 3) == 2)
                    priority = 3;
                foreach (OnlineDefines.InterstitialDesc tip in freshMeat)
                {
                    if (tip.m_Priority == priority)
                    {
                        newMeat = tip;
                        break;
                    }
                }
                if (newMeat == null)
                    newMeat = freshMeat[0];
            }


            // Tips whose messages share a hash code count as one seen tip.
            PlayerGameSettingsManager.Instance.Settings.TipsSeen.Add(newMeat.m_Message.GetHashCode());
            PlayerGameSettingsManager.Instance.Save();
            return newMeat;
        }
        return null;
    }
}
