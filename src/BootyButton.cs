/*
 * Implements a clickable NGUI button that gathers its press offset, sound, highlight pulse,
 * highlight object, badge and disabled color from per-button overrides, filling any empty override
 * slot from a shared BootyButtonTemplate. In Awake it registers those parts in "active" and
 * "highlight" lists and adds its own UIButtonMessage that sends m_functionName to a target object.
 * The Activated setter switches the message, the collider and the active lists on or off, and sets
 * the listed widgets to the disabled color or back to their remembered colors. It then reapplies
 * Highlighted, so highlight parts show only while the button is both highlighted and activated.
 * Awake must run before Activated or RegisterCallback, because both use the UIButtonMessage that
 * Awake creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

[RequireComponent(typeof(BoxCollider))]
public class BootyButton : MonoBehaviour
{
	// fields
	private bool m_highlighted = false;
	/// <summary>
	/// Shared source of settings; SetupFromTemplate only fills override slots that are still null,
	/// so any override set on this button wins.
	/// </summary>
	[SerializeField] private BootyButtonTemplate m_template = null;
	private bool m_activated = true;
	/// <summary>
	/// When false, SetupFromTemplate replaces the override's DisabledColor with the template's.
	/// </summary>
	[SerializeField] private bool m_useOverrideDisabledColor = false;
	[SerializeField] private UISprite m_primarySprite = null;
	[SerializeField] private UILabel m_primaryLabel = null;
	[SerializeField] private Transform m_buttonTransform = null;
	/// <summary>
	/// Receiver of the UIButtonMessage; Awake falls back to this button's own GameObject when
	/// unset.
	/// </summary>
	[SerializeField] private GameObject m_buttonTarget = null;
	[SerializeField] private Transform m_badgeTransform = null;
	
	private UIButtonMessage m_uiButtonMessage;
	private System.Action m_buttonCallback;
	private UIBadge m_badge;
	/// <summary>
	/// The active lists are toggled by Activated and the highlight lists by Highlighted; the pulse
	/// and the highlight object sit in both, so deactivating hides them even while highlighted.
	/// </summary>
	private List<MonoBehaviour> m_activeComponents = new List<MonoBehaviour>();
	private List<GameObject> m_activeGameObjects = new List<GameObject>();
	private List<MonoBehaviour> m_highlightComponents = new List<MonoBehaviour>();
	private List<GameObject> m_highlightGameObjects = new List<GameObject>();

	// serialized
	[SerializeField] private BootyButtonSettings m_overrideSettings = new BootyButtonSettings();
	[SerializeField] private UIWidget[] m_widgetsToColorize = new UIWidget[]{};
	[SerializeField] private string m_functionName = string.Empty;
	[SerializeField] private bool m_initiallyActive = true;
	[SerializeField] private bool m_initiallyHighlighted = true;

	// original colors of the colorized widgets
	private Dictionary<UIWidget, Color> m_originalWidgetColors = new Dictionary<UIWidget, Color>();

	public bool Activated
	{
		get { return m_activated; }
		set
		{
			m_activated = value;
			m_uiButtonMessage.enabled = m_activated;
			collider.enabled = m_activated;
			foreach (MonoBehaviour component in m_activeComponents) { component.enabled = m_activated; }
			foreach (GameObject gameObject in m_activeGameObjects) { gameObject.SetActive(m_activated); }

			foreach (UIWidget widget in m_widgetsToColorize)
			{
				if (!m_originalWidgetColors.ContainsKey(widget))
				{
					m_originalWidgetColors[widget] = widget.color;
				}

				Color newColor = m_activated ? m_originalWidgetColors[widget] : m_overrideSettings.DisabledColor;
				// Labels get only the alpha so their text tint survives; with the default gray
				// (0.5, 0.5, 0.5, 1) a disabled label keeps its RGB and gets alpha 1.
				if (widget is UILabel)
				{
					widget.alpha = newColor.a;
				}
				else
				{
					widget.color = newColor;
				}
			}

			// Re-running the Highlighted setter makes highlight parts follow the new activation
			// state.
			Highlighted = m_highlighted;
		}
	}

	public bool Highlighted
	{
		get { return m_highlighted; }
		set
		{
			m_highlighted = value;
			bool highlight = m_highlighted && m_activated;
			foreach (MonoBehaviour component in m_highlightComponents) { component.enabled = highlight; }
			foreach (GameObject gameObject in m_highlightGameObjects) { gameObject.SetActive(highlight); }
		}
	}

	/// <summary>
	/// Sends the click back to this component so the C# action runs in place of the serialized
	/// target and function name.
	/// </summary>
	public void RegisterCallback(System.Action buttonCallback)
	{
		m_buttonCallback = buttonCallback;
		m_uiButtonMessage.target = this.gameObject;
		m_uiButtonMessage.functionName = "OnClickCallback";
	}

	public void SetPrimarySpriteName(string spriteName)
	{
		if (m_primarySprite != null)
		{
			m_primarySprite.spriteName = spriteName;
		}
	}

	public void SetPrimaryLabel(string text)
	{
		if (m_primaryLabel != null)
		{
			m_primaryLabel.text = LocalizationManager.Instance.GetString(text);
		}
	}

	public void SetBadge(bool showBadge, string text)
	{
		// The badge is instantiated once, on the first call that shows it; later calls only update
		// its text and visibility.
		if (m_badge == null && showBadge)
		{
			UIBadge badgePrefab = m_template != null ? m_template.ButtonSettings.Badge : null;
			// An override badge always beats the template's badge.
			if (badgePrefab == null || m_overrideSettings.Badge != null)
			{
				badgePrefab = m_overrideSettings.Badge;
			}
			
			if (badgePrefab != null)
			{
				
				Transform parent = m_badgeTransform;
				if (parent == null)
				{
					parent = m_buttonTransform;
				}
				// A template is optional here; without one only the override badge is used.
				m_badge = NGUITools.AddChild(parent.gameObject, badgePrefab.gameObject).GetComponent<UIBadge>();
			}
		}

		if (m_badge != null)
		{
			if (m_badge.Label != null)
			{
				m_badge.Label.text = text;
			}
			m_badge.gameObject.SetActive(showBadge);
		}
	}

	private void Awake()
	{
		if (m_template != null)
		{
			SetupFromTemplate();
		}

		AddComponentToLists(m_overrideSettings.ButtonOffset, m_activeComponents);
		AddComponentToLists(m_overrideSettings.ButtonSound, m_activeComponents);
		AddComponentToLists(m_overrideSettings.HighlightPulse, m_activeComponents, m_highlightComponents);
		if (m_overrideSettings.HighlightObjectPrefab != null)
		{
			// The highlight object is instantiated as a child of this button rather than used as
			// the prefab itself.
			AddComponentToLists(NGUITools.AddChild(this.gameObject, m_overrideSettings.HighlightObjectPrefab), m_activeGameObjects, m_highlightGameObjects);
		}

		// The message is only logged; a second UIButtonMessage is still added below.
		if (GetComponent<UIButtonMessage>() != null)
		{
			Debug.LogError("Error: UIButtonMessage component found on '" + this.gameObject.name + "'.  Please do not put UIButtonMessage components on BootyButtons");
		}
		m_uiButtonMessage = this.gameObject.AddComponent<UIButtonMessage>();

		if (m_buttonTarget == null)
		{
			m_buttonTarget = this.gameObject;
		}
		m_uiButtonMessage.target = m_buttonTarget;
		m_uiButtonMessage.functionName = m_functionName;

		// Activated is set first because the Highlighted setter reads m_activated.
		Activated = m_initiallyActive;
		Highlighted = m_initiallyHighlighted;

		// Off console platforms keyboard/controller navigation through UIButtonKeys is switched
		// off.
		if (!ALROREN.Platform.IsConsole())
		{
			UIButtonKeys keys = GetComponent<UIButtonKeys>();
			if (keys != null)
			{
				keys.enabled = false;
			}
		}
		
	}

	/// <summary>
	/// Requires m_template to be non-null; components are copied onto this GameObject, except the
	/// highlight pulse, which goes onto m_buttonTransform.
	/// </summary>
	private void SetupFromTemplate()
	{
		// if we don't have a button offset script, grab it off the template
		if (m_overrideSettings.ButtonOffset == null)
		{
			m_overrideSettings.ButtonOffset = CopyComponent(m_template.ButtonSettings.ButtonOffset, this.gameObject);
			if (m_overrideSettings.ButtonOffset != null)
			{
				// The copied offset tweens the inner button transform rather than the collider
				// object.
				m_overrideSettings.ButtonOffset.tweenTarget = m_buttonTransform;
			}
		}

		// if we don't have a button sound script, grab it off the template
		if (m_overrideSettings.ButtonSound == null)
		{
			m_overrideSettings.ButtonSound = CopyComponent(m_template.ButtonSettings.ButtonSound, this.gameObject);
		}

		// if we don't have a highlight pulse script, grab it off the template
		if (m_overrideSettings.HighlightPulse == null)
		{
			m_overrideSettings.HighlightPulse = CopyComponent(m_template.ButtonSettings.HighlightPulse, m_buttonTransform.gameObject);
		}

		// if we don't have a highlight object prefab, grab it off the template
		if (m_overrideSettings.HighlightObjectPrefab == null)
		{
			m_overrideSettings.HighlightObjectPrefab = m_template.ButtonSettings.HighlightObjectPrefab;
		}

		if (!m_useOverrideDisabledColor)
		{
			m_overrideSettings.DisabledColor = m_template.ButtonSettings.DisabledColor;
		}
	}

	private void OnClickCallback()
	{
		if (m_buttonCallback != null)
		{
			m_buttonCallback();
		}
	}

	private void OnSelect (bool isSelected)
	{
		if ( ALROREN.Platform.IsConsole() )
		{
		}
	}

	// adds the component to each of the lists and returns it
	private U AddComponentToLists<T, U>(U component, params List<T>[] lists) where T : UnityEngine.Object where U : T
	{
		if (component != null)
		{
			foreach (List<T> list in lists)
			{
				list.Add(component);
			}
		}
		return component;
	}

	private T CopyComponent<T>(T original, GameObject target) where T: Component
	{
		if (original == null)
		{
			return null;
		}

		// The runtime type is used, so a subclass component on the template is copied as that
		// subclass.
		Type type = original.GetType();
		Component copy = target.AddComponent(type);

		// copy public fields
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields)
		{
			field.SetValue(copy, field.GetValue(original));
		}

		return copy as T;
	}
}
