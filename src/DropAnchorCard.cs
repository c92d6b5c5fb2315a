/*
 * Scores an anchor target for the AI by the target tile's blocker. No blocker gives 0 and a
 * blocker on PlayerTeam gives -125. Any other blocker is judged by the empty victory point tiles
 * it could move onto.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ActionTargeters;
using ActionCreators;
using System.Linq;


[AddComponentMenu("AgeOfBooty/Abilities/Cards/Drop Anchor")]
public class DropAnchorCard : SpawnAnchor, IAbility 
{
    public override float GetAIBonusPoints (PossibleMove possibleMove)
    {
        if(possibleMove.m_tile.StaticBlocker == null)
        {
            return 0f;
        }

        if(possibleMove.m_tile.StaticBlocker != null)
        {
            if(possibleMove.m_tile.StaticBlocker.Team != GameManager.Instance.PlayerTeam)
            {
                BaseEntity enemyEntity = possibleMove.m_tile.StaticBlocker;
                // Evaluated lazily, so the filter runs again for each ship checked and for the Any
                // check below.
                IEnumerable<BaseTile> emptyVPTilesEnemyCanReach = AIUtils.m_victoryPointTiles.Where( (BaseTile tile) => tile.StaticBlocker == null && AIUtils.CouldEntityMoveOntoTile(enemyEntity, tile));
                
                foreach(BaseEntity playerEntity in AIUtils.GetAllShips())
                {
                    // Only other ships that are not on PlayerTeam and not already on a victory
                    // tile are compared.
                    if(playerEntity == enemyEntity || playerEntity.Team == GameManager.Instance.PlayerTeam || AIUtils.IsVictoryPointTile(playerEntity.Tile))
                    {
                       continue; 
                    }

                    foreach(BaseTile victoryTile in emptyVPTilesEnemyCanReach)
                    {
                        if(AIUtils.CouldEntityMoveOntoTile(playerEntity, victoryTile))
                        {
                            // If such a ship could also reach one of those tiles, the score is 0.
                            return 0f;
                        }
                    } 
                }

                if(emptyVPTilesEnemyCanReach.Any())
                {
                    // Otherwise the score is 50 when the blocker has at least one reachable empty
                    // victory tile; with none, it falls through to -125.
                    return 50f;
                }
            }  
        }

        return -125f;
		
    }
}
