/*
 * Human turn for online matches: after normal setup it warns the player when 10 or fewer turns
 * remain.
 */
using System;
using UnityEngine;

public class OnlineInteractiveTurn : HumanTurn
{
    private readonly int m_turnsRemaining;

    public OnlineInteractiveTurn(TurnDefinition previousTurn, TurnDefinition currentTurn, int turnsRemaining, Action onReplay, Action onSurrender)
        : base(previousTurn, currentTurn, onReplay, onSurrender)
    {
        m_turnsRemaining = turnsRemaining;
    }

    public override void Initialize()
    {
        base.Initialize();

        if (m_turnsRemaining <= 10)
        {
            string message;

            // 0 and 1 get fixed wording; 2 through 10 use the count, for example "5 turns left!".
            switch(m_turnsRemaining)
            {
                case 0:
                    message = "This is the last turn!";
                    break;
                case 1:
                    message = "This is your last turn!";
                    break;
                default:
                    message = string.Format("{0} turns left!", m_turnsRemaining);
                    break;
            }

            UI.Alert("Avast!", message);
        }
    }
}
