/*
 * One step in an AI move chain: an ability, its target tile and a link to the step before it.
 * AITurnState's search fills in the action bundles, score, bonus points and involved entities
 * after construction. It then walks the m_previousMove links to report and execute a chosen chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PossibleMove
{
    public readonly IUserAbility m_ability;
    public readonly BaseTile m_tile;
    /// <summary>
    /// Null for the first step of a chain; links run from the latest step back to the first.
    /// </summary>
    public readonly PossibleMove m_previousMove;
    public GameActionBundle[] m_actions;
    public AIScore m_scoreContainer;
    private float m_bonusPoints;
    /// <summary>
    /// Includes every predecessor's entities, so m_actions must be set and the predecessor's set
    /// complete before DetermineInvolvedEntities runs.
    /// </summary>
    public HashSet<int> m_involvedEntities = new HashSet<int>();

    /**********************/
    /* Public Functions   */
    /**********************/
    public PossibleMove(IUserAbility ability, BaseTile tile, PossibleMove previousMove)
    {
        m_ability = ability;
        m_tile = tile;
        m_previousMove = previousMove;
    }

    public override bool Equals(object obj)
    {
        PossibleMove other = obj as PossibleMove;
        if (other == null && this != null)
        {
            return false;
        }

        if(ReferenceEquals(other, this))
        {
            return true;
        }

        // Equal when ability and tile match by reference and the predecessor chains are equal step
        // by step.
        return m_ability == other.m_ability && m_tile == other.m_tile && (m_previousMove != null ? m_previousMove.Equals(other.m_previousMove) : other.m_previousMove == null);
    }

    public override int GetHashCode()
    {
        // Sums the same parts that Equals compares, so equal moves get equal hash codes.
        return m_ability.GetHashCode() + m_tile.Index + (m_previousMove != null ? m_previousMove.GetHashCode() : 0);
    }

    public void DetermineInvolvedEntities()
    {
        foreach (GameActionBundle bundle in m_actions)
        {
            m_involvedEntities.UnionWith(bundle.GetEffectedEntities());
        }

        if(m_previousMove != null)
        {
            m_involvedEntities.UnionWith(m_previousMove.m_involvedEntities);
        }
    }

    public void AssignBonusPoints()
    {
        // m_scoreContainer must already be assigned; the search creates it just before calling
        // this.
        m_bonusPoints = m_ability.GetAIBonusPoints(this);
        m_scoreContainer.SetBonusPoints(m_bonusPoints);
    }

    public IEnumerable<GameAction> GameActions()
    {
        foreach (GameActionBundle bundle in m_actions)
        {
            var actions = bundle.GetActions();
            foreach (GameActionObjectBase action in actions)
            {
                yield return (GameAction)action;
            }
        }
    }

    public void Report()
    {
        // Pushing the chain onto a stack and popping it logs the earliest step first, one line per
        // action type, with a blank line after each step.
        Stack<PossibleMove> moveStack = new Stack<PossibleMove>();
        var result = this;
        while (result != null)
        {
            moveStack.Push(result);
            result = result.m_previousMove;
        }
        while (moveStack.Any())
        {
            var move = moveStack.Pop();

			foreach (GameAction action in move.GameActions())
			{
				AITurnState.CurrentLog.AppendLine(action.GetType().ToString());
			}

			AITurnState.CurrentLog.AppendLine();
		}
    }

    /**********************/
    /* Properties         */
    /**********************/
    public ISelectable Selectable
    {
        get { return m_ability.Selectable; }
    }

    public GameActionBundle CreateAction()
    {
        return m_ability.PerformAction(m_tile);
    }
}
