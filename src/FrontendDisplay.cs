using UnityEngine;

/// <summary>
/// Attach this to a prefab to have the FrontendDisplayGenerator pick it to be
/// randomly created.
/// </summary>
public class FrontendDisplay : MonoBehaviour
{
    /// <summary>
    /// Duration of time this specific prefab will be displayed.
    /// </summary>
    public float m_displayTime = 10.0f;
}
