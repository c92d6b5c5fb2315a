/*
 * Holds an object's stats as a serialized list of base values plus a map of modifiers per
 * category; a stat's total is base plus modifier. A category missing on either side counts as 0,
 * so every category has a total.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

// This object defines any objects with stats
public class BaseObject : MonoBehaviour
{
    public enum Category
    {
        Health,
        Movement,
        Damage,
        Range,
        Push,
    }

    [System.Serializable]
    public class StatObject
    {
        public Category m_category;
        public int m_value;
    }

    [SerializeField]
    private StatObject[] m_stats = new StatObject[0];

    private Dictionary<Category, int> m_statModifiers = new Dictionary<Category, int>();

    public int GetStatBase(Category category)
    {
        // When several entries share a category, only the first one counts.
        var stat = m_stats.FirstOrDefault(obj => obj.m_category == category);
        return stat != null ? stat.m_value : 0;
    }

    public int GetStatTotal(Category category)
    {
        return GetStatBase(category) + GetStatModifier(category);
    }

    public int GetStatModifier(Category category)
    {
        int val = 0;
        m_statModifiers.TryGetValue(category, out val);
        return val;
    }

    public void SetStatModifier(Category category, int value)
    {
        // The modifier is replaced, not added to. For example, a base of 3 with the modifier set
        // to 2 and then to 1 gives a total of 4.
        m_statModifiers[category] = value;
    }

    public bool IsStatUpgraded(Category category)
    {
        // Only a positive modifier counts; a negative one reads as not upgraded.
        return GetStatModifier(category) > 0;
    }
}
