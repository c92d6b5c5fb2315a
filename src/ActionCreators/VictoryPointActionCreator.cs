/*
 * Awards victory points to the player team when the tile's static blocker belongs to that team,
 * recording the tile and the blocker's GUID; otherwise it creates no action.
 */
using UnityEngine;
using System;

namespace ActionCreators
{
    [Serializable]
    public class VictoryPointActionCreator : ActionCreator<BaseTile, INoStatInfo>
    {
        [SerializeField]
        private int m_points = 1;

        public VictoryPointActionCreator()
        {
        }

        public override GameActionObjectBase CreateAction(BaseTile tile)
        {
            if (tile.StaticBlocker != null && tile.StaticBlocker.Team == GameManager.Instance.PlayerTeam)
            {
                return new GameActionVictoryPoint(GameManager.Instance.PlayerTeamIndex, tile.Index, m_points, tile.StaticBlocker.GUID);
            }
            return null;
        }
    }
}
