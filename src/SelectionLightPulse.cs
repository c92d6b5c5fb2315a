/*
 * Pulses the attached light's intensity between fMin and fMax each frame.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class SelectionLightPulse : MonoBehaviour
{
	private Light myLight;

	[SerializeField]
	private float fMin = 0.5f;

	[SerializeField]
	private float fMax = 3f;

	private void Awake()
	{
		myLight = GetComponent<Light>();
	}

	private void Update()
	{
		// Remaps the sine from -1..1 to 0..1; one cycle lasts 2π/4, about 1.57 seconds.
		float pulse = Mathf.Sin(Time.timeSinceLevelLoad * 4f) * 0.5f + 0.5f;
		myLight.intensity = fMin + pulse * (fMax - fMin);
	}
}
