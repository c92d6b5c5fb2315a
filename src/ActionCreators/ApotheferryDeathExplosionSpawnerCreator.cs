/*
 * Spawns a ship on the tile its parent entity last stood on, so the spawn can still be placed when
 * CreateAction gets no tile. Initialize subscribes to tile changes to keep that tile current, and
 * CreateAction uses it up.
 */
using UnityEngine;

namespace ActionCreators
{
	[System.Serializable]
	public class ApotheferryDeathExplosionSpawnerCreator : SpawnShipActionCreator<BaseEntity>
	{
		BaseTile m_mostRecentTile = null;

		public override void Initialize (BaseBehaviour<BaseEntity> parent)
		{
			base.Initialize (parent);
			m_base.OnTileChanged += OnTileChanged;
			m_mostRecentTile = m_base.Tile;
		}

		void OnTileChanged (BaseTile newTile)
		{
			// A null tile is ignored, so the last real tile the entity occupied is kept.
			if (newTile != null)
			{
				m_mostRecentTile = newTile;
			}
		}

		public override GameActionObjectBase CreateAction (BaseTile tile)
		{//will be null when attacked, we have to save it
			if(tile != null || m_mostRecentTile == null)
			{
				return null;
			}

			FactionInstance instance = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(Deck.ItemId);
			int tileIndex = m_mostRecentTile.Index;
			// Cleared so that a second call returns null until the entity reaches another tile.
			m_mostRecentTile = null;
			return new GameActionSpawn(tileIndex, m_base.GetTeamIndex(), instance.GetSpawnableIndexForPrefab(Ship));
		}
	}
}
