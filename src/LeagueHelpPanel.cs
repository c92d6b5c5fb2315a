/*
 * On Start, scales the league help layout to the screen. The topics panel's clip height and
 * vertical position are treated as values for a screen 640 units high and rescaled to the current
 * height. The parchment background is then sized and placed over the clip area, and the top and
 * bottom decorations are moved to its edges.
 */
using UnityEngine;
public class LeagueHelpPanel : Panel
{
    public UISprite ListBackground;
    public UIPanel TopicsTablePanel;
    public GameObject DecorTop;
    public GameObject DecorBottom;

    public void Start() 
    {
        UIPanel ClippingPanel = TopicsTablePanel.GetComponent<UIPanel>();
        Vector4 newClipRange = TopicsTablePanel.clipRange;
        float originalClipRangeHeight = newClipRange.w;
        float topicsTableVerticalPosition = TopicsTablePanel.transform.localPosition.y;

        // For example, a clip height of 400 gives a ratio of 0.625, so on a screen 1024 high the
        // new height is 640.
        float verticlaClipRangeRatio = originalClipRangeHeight / 640.0f;
        newClipRange.z = (newClipRange.z / UI.GetScreenWidth()) * UI.GetScreenWidth();
        newClipRange.w = UI.GetScreenHeight() * verticlaClipRangeRatio;

        ClippingPanel.clipRange = newClipRange;

        float verticalPositionRatio = topicsTableVerticalPosition / 640.0f;
        float currentScreenHeight = UI.GetScreenHeight();
        // Position is scaled the same way, so y 160 on a screen 1024 high becomes 256.
        topicsTableVerticalPosition = currentScreenHeight * verticalPositionRatio;

        Vector3 newPosition = TopicsTablePanel.gameObject.transform.localPosition;
        newPosition.y = topicsTableVerticalPosition;
        TopicsTablePanel.gameObject.transform.localPosition = newPosition;

        // The background is 100 units larger than the clip area in both width and height.
        ListBackground.transform.localScale = new Vector3(newClipRange.z + 100f, 
                                                          newClipRange.w + 100f,
		                                                  1.0f);

        // Figure out where to put the background parchment.
        Vector4 clipRange = TopicsTablePanel.GetComponent<UIPanel>().clipRange;
        // The clip area's top and bottom edges are the panel's y plus the clip center y, plus or
        // minus half the clip height.
        Vector3 position = TopicsTablePanel.transform.localPosition;
        
        // We want the parchment to cover the entire space of the clip panel.
        float top = position.y + clipRange.y + (clipRange.w * 0.5f);
        float bottom = position.y + clipRange.y - (clipRange.w * 0.5f);

        ListBackground.gameObject.transform.localPosition = new Vector3(
            newPosition.x - 15,
            top + 50f, // Add a little bit to it to make sure it covers rounded edges
            ListBackground.transform.localPosition.z);
        
        // Move the decorations on the top and bottom.
        DecorTop.transform.localPosition = new Vector3(DecorTop.transform.localPosition.x, top, DecorTop.transform.localPosition.z);
        DecorBottom.transform.localPosition = new Vector3(DecorBottom.transform.localPosition.x, bottom, DecorBottom.transform.localPosition.z);
    }
}
