// Stand-in for the Google licence verification (LVL) sample component. Its licence server always
// refuses: every check ends "not licensed".
using UnityEngine;

public class CheckLVLButton : MonoBehaviour
{
	public void CheckLicense()
	{
		Debug.Log("License check: not licensed");
	}
}
