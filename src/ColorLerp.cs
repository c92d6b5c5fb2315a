using UnityEngine;

/// <summary>
/// Blends a material colour once from colorA to colorB over lifeTime seconds, then holds colorB.
/// </summary>
public class ColorLerp : MonoBehaviour {
    public int materialIndex;
    public float lifeTime = 1.0f;
    public Color colorA = new Color(1f, 1f, 1f, 1f);
    public Color colorB = new Color(1f, 1f, 1f, 1f);
    public string colorName = "_Color";

    private float birthTime;		//	the time at which the particles were instantiated


    // Called once at start.  Initialize code here.
    void Start() {
        birthTime = Time.time;
    }

    // Called once per frame.  Update code goes here.
    void LateUpdate() {
        if (renderer.enabled) {
            renderer.materials[materialIndex].SetColor(colorName,
                Color.Lerp(colorA, colorB, Mathf.Clamp01((Time.time - birthTime) / lifeTime)));
        }
    }
}
