/*
 * Ties a button's enabled state to its collider and recolors a set of widgets to match. Awake
 * records each widget's starting color through Initialize. Colorize multiplies that stored color,
 * or DisabledColor when disabled, by TintColor. Setting Enabled or calling ApplyTint runs Colorize
 * again, and a click plays the optional effect.
 */
using System;
using UnityEngine;

public class UIButtonLite : MonoBehaviour
{
    public Color DisabledColor = Color.grey;

    public Color TintColor = Color.white;

    public UIWidget[] WidgetsToColorize;

    private Color[] WidgetsDefaultColors;

    public FxRig OnClickEffect;

    /// <summary>
    /// Reads false when there is no collider. Setting it does nothing without a collider, and it
    /// recolors only when the value actually changes.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return null != base.collider && base.collider.enabled;
        }
        set
        {
            if (null == base.collider)
            {
                return;
            }
            if (base.collider.enabled != value)
            {
                base.collider.enabled = value;
                Colorize(value);
            }
        }
    }

    private void Awake()
    {
        Initialize(WidgetsToColorize);
    }

    /// <summary>
    /// Drops null entries and stores each remaining widget's color at call time as its default, so
    /// widgets that were already colorized keep their colorized color as the default.
    /// </summary>
    public void Initialize(params UIWidget[] subWidgets)
    {
        UIWidget[] validSubWidgets = Array.FindAll(
            subWidgets,
            (UIWidget element) =>
            {
                return null != element;
            });

        int arrayLength = validSubWidgets.Length;
        WidgetsToColorize = new UIWidget[arrayLength];
        WidgetsDefaultColors = new Color[arrayLength];
        for (int invalidIndex = 0; invalidIndex < validSubWidgets.Length; invalidIndex++)
        {
            WidgetsToColorize[invalidIndex] = validSubWidgets[invalidIndex];
            WidgetsDefaultColors[invalidIndex] = validSubWidgets[invalidIndex].color;
        }
    }

    public void ApplyTint(Color tint)
    {
        TintColor = tint;
        // re-colorize based on the new tint
        Colorize(Enabled);
    }

    private void OnClick()
    {
        if (null != OnClickEffect)
        {
            OnClickEffect.Play(this);
        }
    }

    public void Colorize(bool enabled)
    {
        for (int i = 0; i < WidgetsToColorize.Length; i++)
        {
            if (null == WidgetsToColorize[i])
            {
                continue;
            }

            // apply original color with user tint
            Color enabledColor = Color.white * TintColor;
            if (null != WidgetsDefaultColors && WidgetsDefaultColors.Length > i)
            {
                enabledColor = WidgetsDefaultColors[i] * TintColor;
            }

            // Example: a red default (1,0,0,1) with a grey tint (0.5,0.5,0.5,1) gives (0.5,0,0,1)
            // when enabled. When disabled, the default is ignored and DisabledColor times the tint
            // is used.
            Color finalColor = enabled ? enabledColor : DisabledColor * TintColor;

            WidgetsToColorize[i].color = finalColor;
        }
    }
}
