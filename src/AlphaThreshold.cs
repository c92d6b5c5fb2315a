using UnityEngine;

/// <summary>
/// Fades a material float once from alphaA to alphaB over lifeTime seconds, counted from Start; the
/// result is clamped to 0..1.
/// </summary>
public class AlphaThreshold : MonoBehaviour {
    public int materialIndex;
    public float lifeTime = 1f;
    public float alphaA = 1f;
    public float alphaB;
    public string alphaName = "_Cutoff";

    private float birthTime;		//	the time at which the particles were instantiated

    // Called once at start.  Initialize code here.
    void Start() {
        birthTime = Time.time;
    }

    // Called once per frame.  Update code goes here.
    void LateUpdate() {
        if (renderer.enabled) {
            renderer.materials[materialIndex].SetFloat(alphaName, Mathf.Clamp01(Mathf.Lerp(alphaA, alphaB,
                (Time.time - birthTime) / lifeTime)));
        }
    }
}
