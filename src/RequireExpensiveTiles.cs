/*
 * On Start, destroys its GameObject unless bExpensiveTiles equals m_required; otherwise enables
 * any renderer present.
 */
using UnityEngine;

public class RequireExpensiveTiles: MonoBehaviour
{
	// Expensive = true
	// Cheap = false
	public bool m_required = true;
	
	void Start ()
	{
		if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveTiles != m_required)
		{
			Object.Destroy(gameObject);
		}
		else if (renderer != null)
		{
			renderer.enabled = true;
		}
	}
}
