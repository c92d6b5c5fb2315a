/*
 * Heals a chain of units. GetChainAttackTargets gets the target tile, m_numExtraTargets, the
 * filter and the direction from the caster's tile to the target. The heal creator then runs on
 * each returned unit's tile, and the results are bundled.
 */
using System;
using System.Collections.Generic;
using ActionCreators;
using ActionTargeters;
using UnityEngine;

namespace ActionCreators
{
  	[Serializable]
  	public class ChainHealCreator : ChainCreator<BaseEntity, INoStatInfo>
  	{ 
  	  	[SerializeField]
  	  	private int m_numExtraTargets = 2;
  	  	[SerializeField]
  	  	private UltraHealActionCreator_Entity m_ultraHeal = new UltraHealActionCreator_Entity();
  	  	[SerializeField]
  	  	private TileFilters.UnitOnTile m_filter = new TileFilters.UnitOnTile();

  	  	public override GameActionObjectBase CreateAction(BaseTile tile)
  	  	{                       
			List<GameActionObjectBase> actions = new List<GameActionObjectBase>();         
			HexDirection directionOfAttackChain = HexWorld.Instance.HexDirectionBetweenTiles(m_base.Tile, tile);  

			List<BaseEntity> targets = new List<BaseEntity>(); 
			// The direction is fixed once from caster to target, so the chain is sought along that
			// one line.
			GetChainAttackTargets(targets, tile, m_numExtraTargets, m_filter, directionOfAttackChain);

			foreach(BaseEntity enemy in targets)
			{
				  GameActionObjectBase removeEntity = m_ultraHeal.CreateAction(enemy.Tile);
				  // A unit for which the heal creator returns null adds nothing to the bundle.
				  if (removeEntity != null)
				  {
						actions.Add(removeEntity);
				  }
			}     
			      
			return new GameActionBundle(actions.ToArray());    
  	  	}
  	}
}
