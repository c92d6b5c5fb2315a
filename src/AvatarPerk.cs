using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Perk on an avatar prefab, one instance per team. The plain perk grants nothing; a perk sees the
/// actions its player makes, may let an ability through without enough action points, and makes
/// the executor that plays its own action bundles.
/// </summary>
public class AvatarPerk : MonoBehaviour
{
    /// <summary>
    /// Gives the current turn's action list, set anew at every turn start.
    /// </summary>
    protected Func<List<IEnumerable<GameActionBundle>>> m_historyRequest;

    public void RegisterHistoryRequestDelegate(Func<List<IEnumerable<GameActionBundle>>> historyRequest)
    {
        m_historyRequest = historyRequest;
    }

    public virtual bool CanPerformAbility(IUserAbility ability)
    {
        return false;
    }

    public virtual void ProcessActions(ICollection<GameAction> actions)
    {
    }

    public virtual ActionExecutor CreateActionExecutor()
    {
        return null;
    }
}
