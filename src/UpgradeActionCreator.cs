/*
 * Creates an upgrade for a tile's static blocker, taking category and amount from the creator's
 * parent; it yields nothing when the tile has no blocker.
 */
using UnityEngine;
using System;

[Serializable]
public class UpgradeActionCreator<BaseType> : ActionCreator<BaseType, IStatCategoryInfo> where BaseType:BaseObject
{
    public UpgradeActionCreator()
    {
    }

    public override GameActionObjectBase CreateAction(BaseTile tile)
    {
        if (tile.StaticBlocker == null)
        {
            return null;
        }

        // Only a blocker whose modifier in this category is still zero is upgraded, so repeated
        // triggers do not stack.
        if (tile.StaticBlocker.GetStatModifier(m_parent.GetStatCategory()) == 0)
        {
            return new GameActionUpgrade(tile.StaticBlocker.GUID, tile.Index, m_parent.GetStatCategory(), m_parent.GetStatAmount());
        }
        return null;
    }
}
