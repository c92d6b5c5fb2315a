/*
 * Destroys its GameObject on Start when the platform's Sky setting is Disable; Cheap or Expensive
 * keep it.
 */
using UnityEngine;

public class RequireSkyEnviroment: MonoBehaviour
{	
	void Start ()
	{
		if (PlatformSettingsManager.GetCurrentPlatformSettings().Sky == PlatformSettingsManager.FeatureSetting.Disable)
		{
			Debug.Log("Too expensive...destroying " + this.gameObject.name);
			Destroy(this.gameObject);
		}
	}
}
