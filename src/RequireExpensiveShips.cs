/*
 * On Start, destroys its GameObject unless the platform's bExpensiveShips equals m_required; a
 * kept object gets its renderer, if any, enabled.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Ship Utility/RequireExpensiveShips")]
public class RequireExpensiveShips: MonoBehaviour
{
	// Expensive = true
	// Cheap = false
	public bool m_required = true;
	
	void Start ()
	{
		if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveShips != m_required)
		{
			Object.Destroy(gameObject);
		}
		else if (renderer != null)
		{
			renderer.enabled = true;
		}
	}
}
