/*
 * Destroys its GameObject on Start when the platform's WorldBoxGeo ranks below m_featureSetting,
 * e.g. Cheap (1) below Expensive (2); otherwise enables any renderer.
 */
using UnityEngine;

public class RequireWorldBoxGeo: MonoBehaviour
{
	public PlatformSettingsManager.FeatureSetting m_featureSetting;

	void Start ()
	{
		if (PlatformSettingsManager.GetCurrentPlatformSettings().WorldBoxGeo < m_featureSetting)
		{
			Debug.Log("Incompatible WorldBoxGeo setting...destroying " + this.gameObject.name);
			Destroy(this.gameObject);
		}
		else if (renderer != null)
		{
			renderer.enabled = true;
		}
	}
}
