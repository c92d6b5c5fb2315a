/*
 * Defines how a campaign match is won and lost. The abstract base holds the turn limits for one,
 * two and three stars and reads the current match from the game manager. Subclasses say when the
 * objective is complete, pick a defeat message key and can add further ways to fail.
 * ObjectiveTable builds an objective from its description string. Encode and Decode write the turn
 * limits, and each subclass calls the base version before adding its own key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class ScenarioObjective : IEncodable, IDecodable, IFullyEncodable, IVersioned
{
    protected const string DefeatMessageTime = "defeat_message_time";
    protected const string DefeatMessageEnemy = "defeat_message_enemy";
    protected const string DefeatMessageDestroy = "defeat_message_destroy";
    protected const string HintMessageFormat = "campaign_message_hint";

    public int TurnsFor1Star = 15;
    public int TurnsFor2Stars = 10;
    public int TurnsFor3Stars = 5;
    
    protected ScenarioObjective() { }

    public abstract string Description { get; }
    public abstract string DefeatMessage { get; }

    public abstract bool ObjectiveCompleted();

    public abstract int GetRequiredVictoryPoints();
    public abstract int GetNumShipsLeftToDestroy();

    /// <summary>
    /// Keyed by each objective's description string. The "None" entry yields null, so callers get
    /// no objective for that choice.
    /// </summary>
    public static Dictionary<string, Func<ScenarioObjective>> ObjectiveTable = new Dictionary<string, Func<ScenarioObjective>>()
    {
        {
            "None",
            () => { return null; }
        },
        {
            Objective_GetVictoryPoints.GetDescription(),
            () => { return new Objective_GetVictoryPoints(); }
        },
        {
            Objective_DestroyEnemyShips.GetDescription(),
            () => { return new Objective_DestroyEnemyShips(); }
        },
    };

    /// <summary>
    /// Null when the current game mode is not a CampaignMatch. The methods below use it without a
    /// check, so they only work during a campaign match.
    /// </summary>
    protected CampaignMatch Mode
    {
        get
        {
            return Singleton<GameManager>.Instance.Mode as CampaignMatch;
        }
    }

    public virtual int GetStarsAwarded()
    {
        if (!ObjectiveCompleted())
        {
            return 0;
        }

        // Turns are counted as the turn number minus one. With the default limits of 5, 10 and 15,
        // a win at turn number 6 gives 3 stars, at 11 gives 2, and any later win gives 1.
        if (Mode.HumanPlayerTurnNumber - 1 <= TurnsFor3Stars) { return 3; }
        if (Mode.HumanPlayerTurnNumber - 1 <= TurnsFor2Stars) { return 2; }
        return 1;
    }

    public virtual string GetHint()
    {
        string hint = string.Empty;

        // The hint aims one star above what is earned now: 0 stars points to the one-star limit, 1
        // to the two-star limit and 2 to the three-star limit. The localized format receives the
        // star target and then the turn count.
        int starsToGet = GetStarsAwarded() + 1;
        int turnNumber = (1 == starsToGet) ? TurnsFor1Star : (3 == starsToGet) ? TurnsFor3Stars : TurnsFor2Stars;
        hint = LocalizationManager.Instance.GetString(HintMessageFormat);
        hint = string.Format(hint, starsToGet, turnNumber);

        return hint;
    } 

    public virtual bool ObjectiveFailed()
    {
        // Fails once the turn number passes the one-star limit. There is no minus one here, so
        // with a limit of 15 the scenario fails at turn 16.
        return Mode.HumanPlayerTurnNumber > TurnsFor1Star;
    }

    public virtual string ReasonForFailure()
    {
        return DefeatMessage;
    }

    /// <summary>
    /// Reports that objectives carry no version, with the version set to 0.
    /// </summary>
    public bool IsVersioned(out int version)
    {
        version = 0;
        return false;
    }

    public virtual void Encode(NetworkEncoder encoder)
    {
        encoder.Write("1star", TurnsFor1Star);
        encoder.Write("2stars", TurnsFor2Stars);
        encoder.Write("3stars", TurnsFor3Stars);
    }
    public virtual void Decode(NetworkDecoder decoder)
    {
        TurnsFor1Star = decoder.ReadInt("1star");
        TurnsFor2Stars = decoder.ReadInt("2stars");
        TurnsFor3Stars = decoder.ReadInt("3stars");
    }
}


public class Objective_GetVictoryPoints : ScenarioObjective
{
    public int RequiredVictoryPoints = 12;

    public Objective_GetVictoryPoints() { }

    public static string GetDescription()
    {
        return "Victory Points";
    }

    public override string Description
    {
        get { return GetDescription(); }
    }

    public override string DefeatMessage
    {
        get
        {
            // Defeat is put down to the enemy when the AI has reached the target score, and
            // otherwise to running out of turns.
            if (Mode.AIPlayer.VictoryPoints >= RequiredVictoryPoints)
            {
                return DefeatMessageEnemy;
            }
            else
            {
                return DefeatMessageTime;
            }
        }
    }

    public override int GetRequiredVictoryPoints()
    {
        return RequiredVictoryPoints;
    }

    public override int GetNumShipsLeftToDestroy()
    {
        return 0;
    }

    public override bool ObjectiveCompleted()
    {
        // Won once the human reaches the target score or goes past it; the default target is 12.
        return (Mode.HumanPlayer.VictoryPoints >= RequiredVictoryPoints);
    }

    public override bool ObjectiveFailed()
    {
        // The scenario is lost when the turns run out or when the AI reaches the target score.
        return (base.ObjectiveFailed() || (Mode.AIPlayer.VictoryPoints >= RequiredVictoryPoints));
    }

    public override void Encode(NetworkEncoder encoder)
    {
        base.Encode(encoder);
        encoder.Write("requiredVictoryPoints", RequiredVictoryPoints);
    }

    public override void Decode(NetworkDecoder decoder)
    {
        base.Decode(decoder);
        RequiredVictoryPoints = decoder.ReadInt("requiredVictoryPoints");
    }
}

public class Objective_DestroyEnemyShips : ScenarioObjective
{
    public bool PlayerDefeatedWhenShipsDestroyed = false;

    public Objective_DestroyEnemyShips() { }

    public static string GetDescription()
    {
        return "Destroy Ships";
    }

    public override string Description
    {
        get { return GetDescription(); }
    }

    public override string DefeatMessage
    {
        get
        {
            // The base turn-limit rule decides the time-out message. Any other failure is reported
            // as the player's ships being destroyed.
            if (base.ObjectiveFailed())
            {
                return DefeatMessageTime;
            }
            else
            {
                return DefeatMessageDestroy;
            }
        }
    }

    public override int GetRequiredVictoryPoints()
    {
        return 0;
    }

    public override int GetNumShipsLeftToDestroy()
    {
        // Counts the ships from AIUtils.GetAllShips whose team is the AI player.
        // ObjectiveCompleted below is true once none of them remain.
        return AIUtils.GetAllShips().Count<BaseEntity>(baseEntity => baseEntity.Team == Mode.AIPlayer);
    }

    public override bool ObjectiveCompleted()
    {
        return !AIUtils.GetAllShips().Any<BaseEntity>(baseEntity => baseEntity.Team == Mode.AIPlayer);
    }

    public override bool ObjectiveFailed()
    {
        // Losing every human ship fails the scenario only when PlayerDefeatedWhenShipsDestroyed is
        // set. Otherwise only the turn limit applies.
        return (base.ObjectiveFailed() || (PlayerDefeatedWhenShipsDestroyed && !AIUtils.GetAllShips().Any<BaseEntity>(baseEntity => baseEntity.Team == Mode.HumanPlayer)));
    }

    public override void Encode(NetworkEncoder encoder)
    {
        base.Encode(encoder);
        encoder.Write("playerDefeatedWhenShipsDestroyed", PlayerDefeatedWhenShipsDestroyed);
    }

    public override void Decode(NetworkDecoder decoder)
    {
        base.Decode(decoder);
        // Reads the flag under the same key Encode writes, after the base has read the turn
        // limits.
        PlayerDefeatedWhenShipsDestroyed = decoder.ReadBool("playerDefeatedWhenShipsDestroyed");
    }
}
