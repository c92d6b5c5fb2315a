/*
 * A MonoBehaviour that turns off GUI layout on Awake and draws nothing in OnGUI.
 */
using UnityEngine;

public class DevMenu : MonoBehaviour
{
    private enum DevMenuType
    {
        None,
        Dev,
        Server,
        Profile,
        Map,
        Campaign,
        StoreKit,
        Social,
        Unlocks,
        Network,
    }
    
	
	void Awake()
	{
		useGUILayout = false;
	}
	
    void OnGUI ()
    {
        return;
    }
}
