using UnityEngine;

/// <summary>
/// This just contains references to the different types of visuals available.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class CampaignMapPointVisual : MonoBehaviour
{
    public UIButtonMessage SingleClickButtonMessage { get; private set; }
    public UIButtonMessage DoubleClickButtonMessage { get; private set; }
    public GameObject HighlightedObject;
    public GameObject NotHighlightedObject;
    public CampaignStars[] Stars;
    public UILabel[] LevelLabels;

    // Map point appear audio and line appear audio FX. 
    public AudioClip LineAudioClip;
    public AudioClip AppearAudioClip;
    
    /// <summary>
    /// Both button messages sit on this object, one per trigger, and are added in Awake so the map
    /// point's Start can configure them.
    /// </summary>
    private void Awake()
    {
        SingleClickButtonMessage = base.gameObject.AddComponent<UIButtonMessage>();
        DoubleClickButtonMessage= base.gameObject.AddComponent<UIButtonMessage>();
    }
}
