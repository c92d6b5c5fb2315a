/*
 * Page indicator whose sprite switches between Page_On and Page_Off; its width is the sprite's
 * horizontal local scale.
 */
using UnityEngine;

// Store view layout containers
public class MetroPip : MonoBehaviour
{

    [SerializeField]
    UISprite m_pipSprite;

    public void SetPipActive(bool pipActive)
    {
        m_pipSprite.spriteName = ("Page_" + (pipActive ? "On" : "Off"));
    }

    public float Width()
    {
        return m_pipSprite.transform.localScale.x;
    }
}
