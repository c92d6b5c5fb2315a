/*
 * Builds the action bundle that places a ship from a faction deck on a chosen tile for the
 * player's team. With summoning sickness set, it previews the spawn to read the new unit's action
 * counts, appends actions that spend them, then rolls the preview back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpawnShipActionCreator<T> : ActionCreator<T, INoStatInfo> where T : BaseObject
{
  public FactionDefinition Deck;
  public GameObject Ship;
  [SerializeField]
  private bool m_summoningSickness;

  public override GameActionObjectBase CreateAction(BaseTile tile)
  {
    FactionInstance factionInstance = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(this.Deck.ItemId);
    List<GameAction> actionsToPack = new List<GameAction>();
    GameActionSpawn gameActionSpawn = new GameActionSpawn(tile.Index, Singleton<GameManager>.Instance.PlayerTeamIndex, factionInstance.GetSpawnableIndexForPrefab(this.Ship));
    actionsToPack.Add((GameAction) gameActionSpawn);
    this.Ship.GetComponent<BaseEntity>();
    // The preview works because the spawn action fixed its entity ID when it was built. The GUID
    // used here therefore matches the entity registered when the bundle really runs. Example:
    // counts {A:1, B:0} add one use-unit action for A.
    if (this.m_summoningSickness)
    {
      gameActionSpawn.PerformLogicalAction();
      using (Dictionary<UnitActionCategory, int>.Enumerator enumerator = gameActionSpawn.m_spawnedEntity.m_currentActionAvailability.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<UnitActionCategory, int> current = enumerator.Current;
          if (current.Value > 0)
          {
            actionsToPack.Add((GameAction) new GameActionUseUnit(gameActionSpawn.m_spawnedEntity.GUID, current.Key, current.Value));
          }
        }
      }
      gameActionSpawn.UndoLogicalAction();
    }
    return (GameActionObjectBase) new GameActionBundle(actionsToPack.ToArray());
  }
}

namespace ActionCreators
{
  [Serializable]
  public class SpawnShipActionCreator_Card : SpawnShipActionCreator<BaseCard>
  {
  }
}
