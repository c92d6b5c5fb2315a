using UnityEngine;

/// <summary>
/// Swings a material colour between the two colours without end. At time 0 it starts at colorA and
/// reaches colorB at loopTime/2.
/// </summary>
public class ColorPingpong : MonoBehaviour {
	public int materialIndex;
	public float loopTime = 1f;
	public Color colorA = new Color(1f, 1f, 1f, 1f);
	public Color colorB = new Color(1f, 1f, 1f, 1f);
	public string colorName = "_Color";

	// Called once at start.  Initialize code here.
	void Start() {

	}

	// Called once per frame.  Update code goes here.
	void LateUpdate() {
		if (renderer.enabled) {
			float blendVal = ((Mathf.Cos(Time.time * Mathf.PI * 2 / loopTime) + 1) / 2);
			renderer.materials[materialIndex].SetColor(colorName,
			    Color.Lerp(colorA,colorB, Mathf.Clamp01(blendVal)));
		}
	}
}
