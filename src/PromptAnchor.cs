/*
 * Registers this anchor with UI on Awake and unregisters it on destroy.
 */
using UnityEngine;

public class PromptAnchor : MonoBehaviour
{
    public void Awake()
    {
        UI.AddPromptAnchor(this);
    }

    public void OnDestroy()
    {
        UI.RemovePromptAnchor(this);
    }
}
