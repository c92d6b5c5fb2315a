/*
 * On an OnInteract message, sends the method named in m_eventName to the parent transform.
 */
using UnityEngine;

public class TavernInteract : MonoBehaviour
{
    public string m_eventName;

    private void OnInteract()
    {
        transform.parent.SendMessage(m_eventName);
    }
}
