/*
 * Keeps a UILabel on the same object showing the profile's gem count, refreshing on Awake and on
 * every profile change until the object is destroyed.
 */
using UnityEngine;

public class GemCount : MonoBehaviour
{
    public void Awake()
    {
        UpdateVisuals();

        GameSession.OnProfileChangedEvent += UpdateVisuals;
    }

    public void UpdateVisuals()
    {
        var label = GetComponent<UILabel>();
        if (GameSession.Profile != null)
        {
            label.text = (GameSession.Profile.Backend != null) ? GameSession.Profile.Backend.Gems.ToString() : string.Empty;
        }
    }

    public void OnDestroy()
    {
        GameSession.OnProfileChangedEvent -= UpdateVisuals;
    }
}
