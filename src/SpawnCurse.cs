/*
 * Ship-spawning card abilities whose spawns persist as curses. SpawnAnchor also drops an anchor
 * from the targeted unit onto the spawned entity.
 */
using System.Linq;
using ActionCreators;
using ActionTargeters;
using UnityEngine;

public class SpawnAnchor : SpawnCurse<UnitOnTile_Card>
{
    public override GameActionBundle PerformAction(BaseTile tile)
    {
        GameActionBundle spawnShipAction = base.PerformAction(tile);
        // Takes the first spawn in the base bundle to get the spawned entity's id.
        GameActionSpawn gameActionSpawn = spawnShipAction.GetActions().FirstOrDefault(action => action is GameActionSpawn) as GameActionSpawn;
        return new GameActionBundle(new GameActionObjectBase[] { spawnShipAction, new GameActionDropAnchor(tile.StaticBlocker.GUID, gameActionSpawn.PrimaryEntityID) });
    }
}

public class SpawnCurse<TargeterType> : Ability<TargeterType, SpawnShipActionCreator_Card, BaseCard, INoStatInfo, INoStatInfo>, IPersistantCurseAbility where TargeterType : ActionTargeter<BaseCard, INoStatInfo>, new()
{
    public int GetNumberOfTurns()
    {
        int numberOfTurns = 1;
        ExpireComponent expire = ActionCreator.Ship.GetComponent<ExpireComponent>();
        if (expire != null && expire.m_numTurns != 0)
        {
            // The turn count scales with the number of teams. Example: 2 expire turns and 3 teams
            // give 6 turns. A missing component or zero turns leaves it at 1.
            numberOfTurns = expire.m_numTurns * Singleton<GameManager>.Instance.Teams.Length;
        }
        return numberOfTurns;
    }
}
