/*
 * Looks up a map description by id or by scene name, returning null when none matches.
 */
using UnityEngine;
using System.Linq;
using System.IO;

public class MapDescriptionList : MonoBehaviour {
    public int m_frontendMapId;
    public int m_tutorialMapId;
    public MapDescription[] m_maps = new MapDescription[0];

    public MapDescription GetMapDescriptionFromID(MapId id)
    {
        return m_maps.FirstOrDefault(map => map.UniqueId == id.Id);
    }

    public MapDescription GetMapDescriptionFromSceneNameWithoutPath(string sceneName)
    {
        // Folder and extension are dropped, so "Maps/Forest.unity" matches "Forest".
        return m_maps.FirstOrDefault(map => Path.GetFileNameWithoutExtension(map.ScenePath) == sceneName);
    }
}
