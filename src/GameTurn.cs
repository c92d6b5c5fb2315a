/*
 * Base game state that plays back one turn's recorded actions through an animator built by a
 * subclass-supplied factory. At turn start it sends OnTurnStart to the game manager and hex world.
 * It then sets up each team's player panel and gives each team one perk use. Update,
 * PerformingActions and SkipToEnd all defer to the animator.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GameTurn : GameState
{
    protected readonly  TurnAnimator                                m_turnAnimator;
    protected readonly  TurnDefinition                              m_turn;
    protected readonly  List<IEnumerable<GameActionBundle>>         m_actions;


    protected delegate TurnAnimator AnimatorCreationDelegate( List<IEnumerable<GameActionBundle>> actions );
    protected GameTurn( TurnDefinition turn, AnimatorCreationDelegate creator )
    {
        m_turn          = turn;
        // A new list, so changes to the working copy don't touch the turn definition's list.
        m_actions       = new List<IEnumerable<GameActionBundle>>( m_turn.m_actions );
        // Runs before any derived constructor body, so the factory can rely only on the actions
        // list.
        m_turnAnimator  = creator( m_actions );
    }

    public override void Initialize()
    {
        base.Initialize();

        Singleton<GameManager>.Instance.BroadcastMessage( "OnTurnStart", SendMessageOptions.DontRequireReceiver );
        Singleton<HexWorld>.Instance.BroadcastMessage( "OnTurnStart", SendMessageOptions.DontRequireReceiver );

        for ( int i = 0; i < Mode.Teams.Length; ++i )
        {
            PlayerInfo  info    = Singleton<UIManager>.Instance.GetPlayerInfo( i );

            ActivateUI< PlayerInfo >( info );

            // Panel i, team i and UI colour i line up by index. The panel shows the visual points,
            // not the stored score.
            info.Initialize( Mode.Header.Players[ Mode.Teams[ i ].AccountId ], Mode.Teams[ i ].VisualVictoryPoints, Mode.Header.PointsToWin, GameDefinition.UIColors[ i ] );
            info.UndoButton.gameObject.SetActive( false );
            info.Bubble.Hide();

            // Only the team whose index equals the visible current player index is highlighted.
            info.SetAvatarHighlight( i == Singleton<GameManager>.Instance.VisibleCurrentPlayerIndex );

            if ( Mode.Teams[ i ].Perk != null )
            {
                // The perk receives this turn's working action list on request.
                Mode.Teams[ i ].Perk.RegisterHistoryRequestDelegate( () => m_actions );
            }

            // Reset on every turn start, so each team gets one perk use per turn.
            Mode.Teams[ i ].PerkUses    = 1;
        }
    }

    public override void Update()
    {
        m_turnAnimator.Update();
    }

    public override bool PerformingActions()
    {
        return m_turnAnimator.IsAnimating();
    }

    public virtual void SkipToEnd()
    {
        // Passes the number of action groups in the turn to the animator.
        m_turnAnimator.Reset( m_actions.Count );
    }
}
