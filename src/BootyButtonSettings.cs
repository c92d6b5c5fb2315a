/*
 * Holds the optional parts and disabled color a BootyButton uses; BootyButtonTemplate shares one
 * set that buttons fall back to.
 */
using UnityEngine;
using System;

public class BootyButtonTemplate : MonoBehaviour
{
	public BootyButtonSettings ButtonSettings = new BootyButtonSettings();
}

[Serializable]
public class BootyButtonSettings
{
	public UIButtonOffset ButtonOffset;
	public UIButtonSound ButtonSound;
	public TweenScale HighlightPulse;
	public GameObject HighlightObjectPrefab;
	public UIBadge Badge;
	public Color DisabledColor = Color.gray;
}
