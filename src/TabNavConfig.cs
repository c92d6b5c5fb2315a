/*
 * Serializable per-button settings; TabNavButton uses AnimationNode's local position as the
 * maximized spot.
 */
using UnityEngine;

[System.Serializable]
public class TabNavConfig
{
    public GameObject AnimationNode;
    public GameObject OverrideMessageTarget;
    public string OverrideMessageFunction;
}
