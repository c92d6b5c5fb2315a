/*
 * Keeps faction definitions alongside one FactionInstance per definition, keyed by its item id
 * string. It exposes those instances for enumeration and lookup. Both merge paths register an
 * instance for each incoming definition, so a repeated item id replaces the earlier instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class FactionDefinitionDB : ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>
{
    private Dictionary<string, FactionInstance> m_itemIDToFactionInstance = new Dictionary<string, FactionInstance>();

    public IEnumerable<FactionInstance> Factions
    {
        get { return m_itemIDToFactionInstance.Values; }
    }

    public FactionInstance DefaultDeck
    {
        // Null when no faction with this item id has been merged.
        get { return FindByItem("faction.freebooters"); }
    }

    public FactionInstance FindByItem(string id)
    {
        FactionInstance fd = null;
        m_itemIDToFactionInstance.TryGetValue(id, out fd);
        return fd;
    }

    public override void Merge(IEnumerable<FactionDefinition> list)
    {
        base.Merge(list);
        foreach (var d in list)
        {
            m_itemIDToFactionInstance[d.ItemId] = new FactionInstance(d);
        }
    }

    /// <summary>
    /// Does not call the base merge. It grows the array and appends a clone of each of the other
    /// DB's definition objects, each parented under this DB's object.
    /// </summary>
    public override void Merge(FactionDefinitionDB otherDB)
    {
        var oldLen = DefinitionList.Length;
        var newList = new FactionDefinition[DefinitionList.Length + otherDB.DefinitionList.Length];
        DefinitionList.CopyTo(newList, 0);
        DefinitionList = newList;
        for (int i = 0; i < otherDB.DefinitionList.Length; ++i)
        {
            var go = GameObject.Instantiate(otherDB.DefinitionList[i].gameObject);
            // Copies the source name, since Instantiate renames the clone.
            go.name = otherDB.DefinitionList[i].gameObject.name;
            go.transform.parent = gameObject.transform;
            var fd = go.GetComponent<FactionDefinition>();
            DefinitionList[oldLen + i] = fd;
            m_itemIDToFactionInstance[fd.ItemId] = new FactionInstance(fd);
        }
    }
}
