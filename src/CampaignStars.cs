/*
 * Shows a row of star sprites with the first N filled, and can shake one star briefly before
 * spawning an effect where it sits.
 */
using System.Collections;
using UnityEngine;

// This is a component that will do the little visual particle effects for one star in the sides star widget
public class CampaignStars : MonoBehaviour
{
    private const string FullStarSpriteName = "rewardstars";
    private const string EmptyStarSpriteName = "rewardstars_empty";

	public UISprite[] Stars = new UISprite[3];

    public void SetNumFilledStars(int numFilledStars)
    {
        if (Stars.Length == 0)
        {
            return;
        }

        // Out-of-range counts are clamped to the sprite count. With three sprites, 5 fills all
        // three and -1 fills none. Star i is full when i + 1 <= count, so a count of 2 fills
        // indices 0 and 1.
        numFilledStars = Mathf.Clamp(numFilledStars, 0, Stars.Length);
        for (int i = 0; i < Stars.Length; ++i)
        {
            if (null != Stars[i])
            {
                Stars[i].spriteName = (i + 1 <= numFilledStars) ? CampaignStars.FullStarSpriteName : CampaignStars.EmptyStarSpriteName;
            }
        }
    }

    public IEnumerator SpawnEffectOnStar(GameObject effect, int starIndex)
    {
        if (null == effect)
        {
            yield break;
        }

        if (starIndex >= Stars.Length || null == Stars[starIndex])
        {
            yield break;
        }

        // The star is moved by the random offset from MathUtil.Vector.RandomVector3(10.0f) every
        // frame while the 0.4 second timer lasts. The effect is then instantiated at the star's
        // world position and the star returns to its saved local position.
        Vector3 originalPosition = Stars[starIndex].transform.localPosition;
        float timer = 0.4f;
        while (timer >= 0.0f)
        {
            Stars[starIndex].transform.localPosition = originalPosition + MathUtil.Vector.RandomVector3(10.0f);
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        GameObject.Instantiate(effect, Stars[starIndex].transform.position, Stars[starIndex].transform.rotation);
        Stars[starIndex].transform.localPosition = originalPosition;
    }
}
