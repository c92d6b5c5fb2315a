/*
 * Fills a set of NGUI widgets from an ObjectInfoProvider and controls which of them are visible.
 * Every widget field is optional, and a null one is skipped. The stack counter is shown only when
 * Count is above 1. ShowDetail hides or shows the image and the cost as a group, and the counter
 * follows them. Initialize always hides the unowned marker, and ShowUnowned can show it again
 * later.
 */
using UnityEngine;

public class DragDropItemVisual : MonoBehaviour
{
	public UISprite Background;
	public UILabel Cost;
	public UISprite CounterBackground;
    public UILabel Counter;
    public UISprite Sprite;
    [SerializeField]
    private GameObject m_unowned;

    private int m_Count;

    public int Count
    {
    	get { return m_Count; }
    	// For example, setting Count to 1 writes "1" into the label but hides the counter, while
    	// setting it to 2 shows it.
    	set 
    	{
    		m_Count = value;

            if (null != Counter)
            {
                Counter.text = m_Count.ToString();
            }

    		ShowCounter(m_Count > 1);
    	}
    }

	public void Initialize( ObjectInfoProvider info )
	{
		if (null != Background)
		{
			Background.atlas = info.GetBackgroundSpriteAtlas();
			Background.spriteName = info.GetBackgroundSpriteName();
		}

		if (null != Sprite)
		{
			Sprite.atlas = info.GetImageAtlas();
			Sprite.spriteName = info.GetSpriteName();
		}

		if (null != Cost)
		{
			Cost.text = info.FindActionPoints().ToString();
		}

        if (null != m_unowned)
        {
            m_unowned.gameObject.SetActive(false);
        }
	}

	public void ShowDetail( bool show )
	{
		if (null != Sprite)
		{
			Sprite.enabled = show;
		}

		if (null != Cost)
		{
			Cost.enabled = show;
		}

        // Hiding detail always hides the counter, and showing detail still keeps it hidden for a
        // single item.
        ShowCounter(show && m_Count > 1);
	}

    private void ShowCounter(bool show)
    {
        if (null != CounterBackground)
        {
            CounterBackground.enabled = show;
        }

        if (null != Counter)
        {
            Counter.enabled = show;
        }          
    }

    public void ShowUnowned(bool show)
    {
        if (null != m_unowned)
        {
            m_unowned.SetActive(show);
        }
    }
}
