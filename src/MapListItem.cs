/*
 * One selectable map entry. Initialize binds a map, label, thumbnail and click callback;
 * InitializeDisabled shows a dimmed placeholder message instead; clicks forward this item to the
 * callback.
 */
using System;
using UnityEngine;

public class MapListItem : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private GameObject m_selected;

	private const string kThumbnailUITextureName = "MapThumbnail";

	private MapDescription m_map;
	private Action<MapListItem> m_onClick;

	public MapDescription Map { get { return m_map; } }

	public bool Selected
	{
		get { return m_selected.activeSelf; }
		set { m_selected.SetActive(value); }
	}

	public void Initialize(MapDescription map, Action<MapListItem> onClick)
	{
		m_label.text = map.DisplayName;
		m_map = map;
		m_onClick = onClick;

		// The thumbnail is set only when the map has one and a child named MapThumbnail carries a
		// UITexture.
		if(null != map.MapSelectionThumbnail)
		{
			Transform thumbNailTransform = transform.Find(kThumbnailUITextureName);
			if(null != thumbNailTransform)
			{
				UITexture uiTexture = thumbNailTransform.GetComponent<UITexture>();
				if(null != uiTexture)
				{
					uiTexture.mainTexture = map.MapSelectionThumbnail;
				}
			}
		}
	}

	public void InitializeDisabled(string message, Action<MapListItem> onClick)
	{
		foreach(UIWidget childWidget in GetComponentsInChildren<UIWidget>(true))
		{
			Color c = childWidget.color;
			// Scales every channel by 0.75 and then restores full alpha, so (0.8, 0.4, 1, 1)
			// becomes (0.6, 0.3, 0.75, 1). Inactive children are included.
			c *= 0.75f;
			c.a = 1;
			childWidget.color = c;
		}
        
		m_label.text = message;
		m_label.color = Util.LightTextColor;
		m_onClick = onClick;
	}

	private void OnClick()
	{
		if(m_onClick != null)
		{
			m_onClick(this);
		}
	}
}
