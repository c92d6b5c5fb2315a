using System.Collections.Generic;
using UnityEngine;

namespace ActionCreators
{
    /// <summary>
    /// Base for creators that hop from a target to neighbouring entities.
    /// </summary>
    [System.Serializable]
    public abstract class ChainCreator<BaseType, StatType> : ActionCreator<BaseType, StatType> where BaseType : BaseObject where StatType : class, IStatInfo
    {
        /// <summary>
        /// Adds the direction only if the tile has a neighbour that way, so lookups below never
        /// miss.
        /// </summary>
        private void AddNeighbor( List<HexDirection> directions, BaseTile tile, HexDirection direction )
        {
            if( tile.Neighbors.ContainsKey( direction ) )
                directions.Add( direction );
        }

        /// <summary>
        /// Adds target's blocker, then follows at most jumps more hops along a single path; each
        /// hop takes the first valid unvisited neighbour, so the chain never branches.
        /// </summary>
        protected void GetChainAttackTargets( List<BaseEntity> foundTargets, BaseTile target, int jumps, ITileValidator filter, HexDirection direction )
        {
            foundTargets.Add( target.StaticBlocker );
            // With jumps 1 the chain is the target plus at most one neighbour.
            if( jumps == 0 )
                return;
            jumps--;

            //Prefer continuing forward, then the sides, then going back
            List<HexDirection> directions = new List<HexDirection>();
            AddNeighbor( directions, target, direction );
            AddNeighbor( directions, target, Util.GetNextClockwise( direction ) );
            AddNeighbor( directions, target, Util.GetNextCounterClockwise( direction ) );
            AddNeighbor( directions, target, Util.GetNextClockwise( HexWorld.GetOppositeDirection( direction ) ) );
            AddNeighbor( directions, target, Util.GetNextCounterClockwise( HexWorld.GetOppositeDirection( direction ) ) );
            AddNeighbor( directions, target, HexWorld.GetOppositeDirection( direction ) );

            for( int i = 0; i < directions.Count; i++ )
            {
                BaseTile neighbor = target.Neighbors[ directions[ i ] ];
                // The Contains check stops the chain from revisiting an entity and looping back.
                if( neighbor.StaticBlocker != null && filter.ValidateTile( neighbor, TileFilters.SpecialTiles.NoTeamIndex ) && !foundTargets.Contains( neighbor.StaticBlocker ) )
                {
                    GetChainAttackTargets( foundTargets, neighbor, jumps, filter, directions[ i ] );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Delivers the same amount of damage to the target, as well as nearby entities
    /// touching the target. 
    /// 
    /// Virtual methods handle the specific instantiation stuff. Damage is added as an integer, not a multiplier.
    /// </summary>
    [System.Serializable]
    public abstract class ChainAttackActionCreator<BaseType> : ChainCreator<BaseType, IDamageInfo> where BaseType : BaseObject
    {
        public int m_chainDamage = 1;

        //The max amount of tiles to move to find additional targets.
        public int m_extraTargets = 1;

        [SerializeField]
        private TileFilters.UnitOnTile m_filter = new TileFilters.UnitOnTile();

        /// <summary>
        /// The default chains northward; the entity version chains away from the attacker.
        /// </summary>
        protected virtual HexDirection GetDirection( BaseTile targetTile ) { return HexDirection.North; }

        protected virtual GameActionCombat CreateCombatAction( int enemyGUID, int defenderTileIndex, int damage )
        {
            return new GameActionCombat( enemyGUID, defenderTileIndex, damage );
        }

        public override GameActionObjectBase CreateAction( BaseTile tile )
        {
            //First find the target unit in front of the ship
            List<GameAction> attackActions = new List<GameAction>();
            List<BaseEntity> foundTargets = new List<BaseEntity>();

            GetChainAttackTargets( foundTargets, tile, m_extraTargets, m_filter, GetDirection( tile ) );
            // Bonus damage above base is added to every hit: base 3, total 5, chain 1 gives 5 on
            // the first target and 3 on each chained one.
            int additionalDamage = m_parent.GetDamageTotal() - m_parent.GetDamageBase();

            //Once we've done that, we can create the individual attack actions
            for( int i = 0; i < foundTargets.Count; i++ )
            {
                // Index 0 is the primary target, which takes base damage; chained targets take
                // m_chainDamage.
                int damage = ( i == 0 ) ? m_parent.GetDamageBase() : m_chainDamage;
                attackActions.Add( CreateCombatAction( foundTargets[ i ].GUID, foundTargets[ i ].Tile.Index, damage + additionalDamage ) );
            }

            return new GameActionBundle( attackActions.ToArray() );
        }

    }

    [System.Serializable]
    public class ChainAttackActionCreator_Entity : ChainAttackActionCreator<BaseEntity>
    {
        protected override HexDirection GetDirection( BaseTile targetTile )
        {
            return Singleton<HexWorld>.Instance.HexDirectionBetweenTiles( m_base.Tile, targetTile );
        }

        protected override GameActionCombat CreateCombatAction( int enemyGUID, int defenderTileIndex, int damage )
        {
            return new GameActionBaseEntityCombat( m_base.GUID, m_base.Tile.TileIndex, enemyGUID, defenderTileIndex, damage );
        }
    }

    [System.Serializable]
    public class ChainAttackActionCreator_Card : ChainAttackActionCreator<BaseCard>
    {
    }
}
