/*
 * While the renderer is enabled, writes the fixed offset uvs to one material's texture every
 * frame, which holds the texture at that position.
 */
using UnityEngine;

public class AnimSetUVs : MonoBehaviour {
    public int materialIndex;
    public Vector2 uvs = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";

    void LateUpdate() {
        if (renderer.enabled) {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvs);
        }
    }
}
