/*
 * Card ability that removes curse effects from a tile. The AI branches it only after a MoveUnit
 * ability and scores it by the team of each removed entity.
 */
using UnityEngine;
using ActionTargeters;
using ActionCreators;
using System.Collections.Generic;

public class DispelAbility : Ability<PersistantCurseEffect_Card, DispelActionCreator, BaseCard, INoStatInfo, INoStatInfo>
{
	public override bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles)
    {
        return otherAbility is MoveUnit;
    }

    public override float GetAIBonusPoints(PossibleMove possibleMove)
    {
        float bonusPoints = 0f;
        possibleMove.GameActions().FindInGameAction<GameActionRemoveEntity>((GameActionRemoveEntity gameActionRemoveEntity) => 
        {
            if (gameActionRemoveEntity.m_entity.Team == GameManager.Instance.PlayerTeam)
            {
                // Each removed entity on the player's team costs 125 points, so removing two gives
                // -250.
                bonusPoints -= 125f;
            }
            return false;
        });

        return bonusPoints;
    }
}
