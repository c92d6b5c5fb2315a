/*
 * Forwards clicks to the selector as a one-cell move in the set direction. Clicks are ignored for
 * one second after Start and after each enable.
 */
using UnityEngine;

public class UISelectorSideButton : MonoBehaviour
{
    [SerializeField]
    private UISelector m_selector;

    [SerializeField]
    private UISelector.MoveDirection m_buttonDirection;

    private float activeTime;

    void Start()
    {
        activeTime = Time.time + 1.0f;
    }

    public void OnEnable()
    {
        activeTime = Time.time + 1.0f;
    }

    public void OnClick()
    {
        if (activeTime < Time.time)
        {
            m_selector.MoveRequest(m_buttonDirection);
        }
    }
}
