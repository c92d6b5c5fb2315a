/*
 * Spawner whose unit index and deck name come straight from inspector fields; ExecuteInEditMode
 * lets it run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StaticSpawner : Spawner
{
    [SerializeField]
    private int m_spawnableObjectIndex;

    [SerializeField]
    private string m_deckName = "FreebootersFaction";

    protected override int GetUnitIndex()
    {
        return m_spawnableObjectIndex;
    }

    protected override string GetDeckName()
    {
        return m_deckName;
    }
}
