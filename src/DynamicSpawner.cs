/*
 * Supplies the Spawner base with a unit index and deck name set at run time through SetUnitIndex
 * and SetDeckName, which default to -1 and empty, and exposes a serialized speed priority.
 */
using UnityEngine;

public class DynamicSpawner : Spawner
{
    [SerializeField]
    int m_speedPriority;

    public int SpeedPriority
    {
        get { return m_speedPriority; }
    }

    int m_unitIndex = -1;
	public void SetUnitIndex(int index)
    {
        m_unitIndex = index;
    }

    string m_deckName = string.Empty;
    public void SetDeckName(string deckName)
    {
        m_deckName = deckName;
    }

    protected override int GetUnitIndex()
    {
        return m_unitIndex;
    }

    protected override string GetDeckName()
    {
        return m_deckName;
    }
}
