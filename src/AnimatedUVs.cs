/*
 * Scrolls one material's texture offset continuously, at uvAnimationRate units per second.
 */
using UnityEngine;

public class AnimatedUVs : MonoBehaviour {
    public int materialIndex;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    Vector2 uvOffset = Vector2.zero;

    void LateUpdate() {
        // The offset keeps building even while the renderer is disabled, so the scroll comes back
        // already advanced. For example, a rate of (1,0) over 2 s gives (2,0).
        uvOffset += (uvAnimationRate * Time.deltaTime);

        if (renderer.enabled) {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
