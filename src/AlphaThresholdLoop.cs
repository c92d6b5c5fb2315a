/*
 * Swings a float property on one of the renderer's materials back and forth between alphaA and
 * alphaB each frame, and can also swing that material's texture offset. By default the property is
 * the alpha cutoff. LateUpdate takes a single 0..1 weight per frame from GetLoopFunction and uses
 * it for both the property and the offset, so the two stay in step. No state is kept between
 * frames: the phase depends only on Time.time and loopTime, so every instance with the same
 * loopTime is in sync.
 */
using UnityEngine;

public class AlphaThresholdLoop : MonoBehaviour {
    public enum LoopType {
        Cosine,
        Triangle
    }

    public enum UVScrollType {
        Vertical,
        Horizontal,
        Both
    }

    public AlphaThresholdLoop.LoopType loopType;
    public int materialIndex;
    public float loopTime = 1f;
    public float alphaA = 1f;
    public float alphaB;
    public string alphaName = "_Cutoff";

    public UVScrollType scrollType = UVScrollType.Horizontal;
    public bool loopUVScroll = false;
    public float uvA = 1f;
    public float uvB = 0;
    public string textureName = "_MainTex";

    public void LateUpdate() {
        if (renderer.enabled) {
            // A weight of 1 gives alphaB and 0 gives alphaA. Both loop shapes return 1 at
            // Time.time 0, so the cycle starts at alphaB.
            float loopFunction = GetLoopFunction();
            renderer.materials[materialIndex].SetFloat(alphaName, Mathf.Lerp(alphaA, alphaB, loopFunction));
            { // uv scrolling
                if (loopUVScroll) {
                    Vector2 v = new Vector2(0.0f, 0.0f);
                    switch (scrollType) {
                        case UVScrollType.Vertical:
                            v.y = Mathf.Lerp(uvA, uvB, loopFunction);
                            break;
                        case UVScrollType.Horizontal:
                            v.x = Mathf.Lerp(uvA, uvB, loopFunction);
                            break;
                        case UVScrollType.Both:
                            float val = Mathf.Lerp(uvA, uvB, loopFunction);
                            v.x = val;
                            v.y = val;
                            break;
                    }
                    // Any axis not chosen by scrollType stays at 0.
                    renderer.materials[materialIndex].SetTextureOffset(textureName, v);
                }
            }
        }
    }

    private float GetLoopFunction() {
        float f;
        switch (loopType) {
            // At t = 0 the weight is 1, at t = loopTime/2 it is 0, and at t = loopTime it is back
            // to 1, moving smoothly in between.
            case LoopType.Cosine:
                //f(t) = (cos(t*PI*2/p)+1)/2
                f = (Mathf.Cos(Time.time * Mathf.PI * 2 / loopTime) + 1) / 2;
                break;
            // Example with t/p = 1.5: 1.5 mod 2 = 1.5, and |1 - 1.5| = 0.5. Over a full 2p the
            // weight falls linearly from 1 to 0 and rises back to 1.
            case LoopType.Triangle:
                //f(t) = |(1-t/p mod 2)| 
                f = Mathf.Abs(1 - ((Time.time / loopTime) % 2));
                break;
            default:
                f = float.NaN;
                break;
        }
        return f;
    }

}
