/*
 * Exposes references to a list background, topics table panel and two decor objects.
 */
using UnityEngine;

public class CardLegendPanel : Panel
{
    public UISprite ListBackground;
    public UIPanel TopicsTablePanel;
	public GameObject DecorTop;
	public GameObject DecorBottom;

    // Use this for initialization
    public void Start()
    {
    }
}
