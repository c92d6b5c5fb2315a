/*
 * Builds a one-action bundle that spawns the unit chosen by the subclass, for this spawner's team,
 * on the tile under the spawner. Registered listeners receive the spawn action before it is
 * bundled.
 */
using System;

using UnityEngine;

public abstract class Spawner : TileLockedGameObject
{
	[SerializeField]
	private int m_teamIndex;

    public int TeamIndex { get { return m_teamIndex; } }

    public GameActionBundle CreateSpawnAction()
    {
        GameActionBundle bundle = null;

        BaseTile tile = HexWorld.Instance.TileFromFieldCoord(this.transform.position);
        // With no tile under the spawner the method returns null and listeners are not called.
        if (tile != null)
        {
            GameActionSpawn spawn = new GameActionSpawn(tile.Index, m_teamIndex, GetUnitIndex());
		
	        if (m_spawnActionEvent != null)
	        {
		        m_spawnActionEvent(spawn);
			}

            bundle = new GameActionBundle(new GameActionObjectBase[] { spawn });
        }

        return bundle;
    }

	public void RegisterSpawnActionListener(Action<GameActionSpawn> callback)
	{
		m_spawnActionEvent += callback;
	}

	private event Action<GameActionSpawn> m_spawnActionEvent;

    protected abstract int GetUnitIndex();
    protected abstract string GetDeckName();
}
