using UnityEngine;

/// <summary>
/// This component will allow a campaign scenario to hook up specific objects (prefabs) to
/// visual objects in a particular scene. 
/// 
/// For example, we have custom prefabs for the map and for the asteroid fields in various
/// campaign scenarios. This component allows us to select the custom asteroid field that
/// is needed in a particular scene. 
/// </summary>
public class ScenarioSpecificObject : MonoBehaviour
{
    /// <summary>
    /// Holds no fields or logic of its own; only its presence on an object carries meaning.
    /// </summary>
    public ScenarioSpecificObject()
    {
    }
}
