/*
 * Card action that removes the first occupant of the tile carrying a MineComponent, or returns
 * null when the tile has none.
 */
using UnityEngine;
using ActionCreators;
using ActionTargeters;

public class MineDefuseActionCreator : ActionCreator<BaseCard, INoStatInfo>
{
    public override GameActionObjectBase CreateAction(BaseTile tile)
    {
        foreach (BaseEntity occupant in tile.Occupants)
        {
            if (occupant.GetComponent<MineComponent>() != null)//Remove the behavior :(
            {
                return new GameActionRemoveEntity(occupant.GUID);
            }
        }

        return null;
    }
}
