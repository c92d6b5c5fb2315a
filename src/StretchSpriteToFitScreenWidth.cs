/*
 * Stretches this object's x scale to the UI screen width plus six once a UIRoot exists. OnEnable
 * tries at once, and Update retries each frame until the first success; only the x scale changes.
 */
using UnityEngine;

public class StretchSpriteToFitScreenWidth : MonoBehaviour
{
    private bool setSuccessfully = false;

    private void SetScale()
    {
        Vector3 scale = gameObject.transform.localScale;

        float screenWidth = UI.GetScreenWidth();

        //The 6f is needed to remove seams. I don't know why.
        screenWidth += 6;

        scale.x = screenWidth;

        gameObject.transform.localScale = scale;

        setSuccessfully = true;

    }


    private void Update ()
    {
        if(setSuccessfully == false && UIRoot.list.Count > 0 )
        {
            SetScale();
        }
	}

    private void OnEnable()
    {
        if(UIRoot.list.Count > 0 )
        {
            SetScale();
        }
    }
}
