/*
 * Triggered tile ability that serves as its own stat source: subclasses name the category, and the
 * amount is the tile's stat total for it.
 */
using UnityEngine;

public abstract class UpgradeTile<StatType> : TriggeredAbility<UpgradeActionCreator<BaseTile>, BaseTile, IStatCategoryInfo>, IStatCategoryInfo, IStatInfo where StatType:IStatInfo
{
    public abstract BaseObject.Category GetStatCategory();

    protected UpgradeTile() : base() { }

    public int GetStatAmount()
    {
        return m_base.GetStatTotal(GetStatCategory());
    }
}
