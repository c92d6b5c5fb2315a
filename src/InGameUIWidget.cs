using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tappable piece of the in-game HUD: a tap (OnClick) runs the callback the current game state
/// registered. Every registration is remembered so a state change can drop them all at once.
/// </summary>
public class InGameUIWidget : MonoBehaviour
{
	public delegate void InteractionCallbackDelegate();

	private static readonly List<InGameUIWidget> s_registeredWidgets = new List<InGameUIWidget>();

	private InteractionCallbackDelegate m_callback;

	/// <summary>
	/// Replaces any callback registered before.
	/// </summary>
	public void RegisterCallback(InteractionCallbackDelegate callback)
	{
		m_callback = callback;
		if (!s_registeredWidgets.Contains(this))
		{
			s_registeredWidgets.Add(this);
		}
	}

	public void RegisterCallbackAndActivate(InteractionCallbackDelegate callback)
	{
		RegisterCallback(callback);
		gameObject.SetActive(true);
	}

	public static void DeregisterUICallbacks()
	{
		foreach (InGameUIWidget widget in s_registeredWidgets)
		{
			if (widget != null)
			{
				widget.m_callback = null;
			}
		}
		s_registeredWidgets.Clear();
	}

	protected virtual void OnClick()
	{
		PerformCallback();
	}

	protected void PerformCallback()
	{
		if (m_callback != null)
		{
			m_callback();
		}
	}
}
