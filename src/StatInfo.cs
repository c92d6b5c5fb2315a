/*
 * Describes one stat shown as pips: its category and its base, total and full pip counts. It maps
 * the category to icon and pip sprite names through a static table.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatInfo
{
    public readonly int TotalPips;
    public readonly int FullPips;
    public readonly int BasePips;
    readonly BaseObject.Category m_statCategory;

    public StatInfo(BaseObject.Category statCategory, int basePips, int totalPips, int fullPips)
    {
        this.m_statCategory = statCategory;
        this.BasePips = basePips;
        this.TotalPips = totalPips;
        this.FullPips = fullPips;
    }

    /// <summary>
    /// Sets FullPips equal to TotalPips. For example, (Health, 2, 4) gives base 2, total 4 and full
    /// 4.
    /// </summary>
    public StatInfo(BaseObject.Category statCategory, int basePips, int totalPips)
        : this(statCategory, basePips, totalPips, totalPips)
    {
    }
    
    /// <summary>
    /// These properties index s_spriteNames directly, so any category other than Health, Movement,
    /// Damage or Range throws KeyNotFoundException.
    /// </summary>
    public string IconSpriteName { get { return s_spriteNames[m_statCategory].Icon; } }
    public string PipSpriteName { get { return s_spriteNames[m_statCategory].Pip; } }
    public string SpecialPipSpriteName { get { return s_spriteNames[m_statCategory].SpecialPip; } }    

    public BaseObject.Category Category { get { return m_statCategory; } }

    private class SpriteNames
    {
        public readonly string Icon;
        public readonly string Pip;
        public readonly string SpecialPip;

        public SpriteNames(string icon, string pip, string specialPip)
        {
            Icon = icon;
            Pip = pip;
            SpecialPip = specialPip;
        }
    }

    /// <summary>
    /// Empty-pip sprites are shared by all categories, unlike the per-category names in
    /// s_spriteNames.
    /// </summary>
    public const string EmptyPipSpriteName = "pip-empty-white-11-13";
    public const string EmptySpecialPipSpritename = "pip-buff-diamond-empty";

	static readonly Dictionary<BaseObject.Category, SpriteNames> s_spriteNames = new Dictionary<BaseObject.Category, SpriteNames>()
    {
        { BaseObject.Category.Health, new SpriteNames("unit-info-icon-health", "pip-health-11-13", "pip-health-buff-11-13") },
        { BaseObject.Category.Movement, new SpriteNames("unit-info-icon-movement", "pip-moverange-13-15", "pip-moverange-buff-13-15") },
        { BaseObject.Category.Damage, new SpriteNames("unit-info-icon-damage", "pip-damage-13-15", "pip-damage-buff-13-15") },
        { BaseObject.Category.Range, new SpriteNames("unit-info-icon-attackrange", "pip-attackrange-13-15", "pip-attackrange-buff-13-15") },
    };
}
