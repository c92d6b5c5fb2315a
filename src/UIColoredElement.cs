/*
 * Remembers each widget's colour at Initialize. Setting isEnabled then tweens every widget over
 * 0.15 s to a darkened copy of that colour, or back to it. Initialize must run first, since both
 * callbacks index the two parallel lists together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Simple helper that darkens colored widgets when disabled
public class UIColoredElement : MonoBehaviour 
{
	private List<UIWidget> m_widgets;
	private List<Color> m_defaultColors;
	
	public void Initialize(IEnumerable<UIWidget> widgets)
	{
		m_widgets = new List<UIWidget>(widgets);
		m_defaultColors = new List<Color>();
		foreach (var widget in m_widgets)
		{
			m_defaultColors.Add(widget.color);
		}
	}
	
	bool m_enabled;
	public bool isEnabled
	{
		get
		{
			return m_enabled;
		}
		set
		{
			// Setting the same value again restarts the tween.
			m_enabled = value;
			
			if (!m_enabled)
			{
				DisabledCallback();
			}
			else
			{
				EnabledCallback();
			}
		}
	}
	
	virtual protected void DisabledCallback()
	{
		for (int i = 0; i < m_widgets.Count; i++)
		{
			TweenColor.Begin(m_widgets[i].gameObject, 0.15f, Util.DarkenColor(m_defaultColors[i]));
		}
	}
	
	virtual protected void EnabledCallback()
	{
		for (int i = 0; i < m_widgets.Count; i++)
		{
			TweenColor.Begin(m_widgets[i].gameObject, 0.15f, m_defaultColors[i]);
		}
	}
}
