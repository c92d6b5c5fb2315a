/*
 * On Start, destroys its GameObject unless bFullWater equals m_required; otherwise enables any
 * renderer present.
 */
using UnityEngine;

public class RequireFullWater: MonoBehaviour
{
	// Full = true
	// Half = false
	public bool m_required = true;
	
	void Start ()
	{
		if (PlatformSettingsManager.GetCurrentPlatformSettings().bFullWater != m_required)
		{
			Object.Destroy(gameObject);
		}
		else if (renderer != null)
		{
			renderer.enabled = true;
		}
	}
}
