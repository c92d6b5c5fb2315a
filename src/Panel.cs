using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// As the name suggests, a panel is the base unit for all UI-based screens.
/// As a type, it has no visual representation in and of itself - it's a GameObject with
/// no components. The base class does have the basic functions/fields for maintaining the
/// panel's lifecycle - construction with AddComponent and self-marking for destruction.
/// 
/// Do not attempt to create/remove/destroy Panels through normal Unity code
/// Use our helper functions in UI.cs instead.
/// 
/// Panels do not have a toggle between active/inactive, they are simply added to the proper
/// GameObject tree or destroyed/removed once their work is done.
/// </summary>
/// 
public class Panel : MonoBehaviour
{
	/// <summary>
	/// Whether or not this panel should attempt to log views that it transitions via 
	/// PageView and PromptView events
	/// </summary>
	public virtual bool LogPanelViews { get { return true; } }
	
	/// <summary>
	/// Returns panel name with Unity instantiation mangling removed.
	/// </summary>
	public string NormalizedName
	{
		get
		{
			string name = this.name;

			// Instantiated objects get "(Clone)" appended to their names. Example: "Shop(Clone)"
			// becomes "Shop".
			Match match = s_regexMangledNamePattern.Match(name);
			// Names that do not match, such as ones with spaces or a repeated "(Clone)", are
			// returned unchanged.
			if(match.Success)
			{
				name = match.Groups["CORE_NAME"].Value;
			}

			return name;
		}
	}
    
	/// <summary>
	/// Utility bool for keeping track of current state.
	/// </summary>
    [HideInInspector]
    public bool IsBeingDeleted = false;

    public bool CanPopOnBackButtonPress = true;
	
	/// <summary>
	/// Allows the Panel to initialize itself by adding itself to the UI class.
	/// </summary>
    public void Awake()
    {
        // Every panel registers itself with UI as it wakes. Subclasses that hide this Awake must
        // still call it.
        UI.AddPanel(this);
    }

    /// <summary>
    /// Called when the panel is created.
    /// Allows the panel to do its own initialization from within.
    /// </summary>
    public void OnPanelCreated()
    {
    }
	
	/// <summary>
	/// Allows the Panel to clean up any callbacks, event handlers, or other things here.
	/// </summary>
    public virtual void OnMarkedForDestroy()
    {
        IsBeingDeleted = true;
    }
    
    /// <summary>
    /// Do not actually deactivate a panel that has colored elements. All colored elements
    /// need to be disabled with their own colors instead.
    /// </summary>
    public void SetPanelEnabled(bool enabled, Panel requester)
    {
		// check if this object is the only thing that's allowed to set its own state
		bool isLocked = (requester == this);
	
		// set the panel's enabled state
		if(isLocked)
		{
			// A self-disable sets the lock, and a self-enable clears it.
			m_EnableLocked = (enabled == false);
		}
		
		// does the operation have privileges to change the panel's state
		if(isLocked || (m_EnableLocked == false))
		{
			// cascade enable/disable
			Util.ApplyToHierarchy(this.gameObject, (element) => 
			{ 
				// coloredElements
				var coloredElement = element.GetComponent<UIColoredElement>();
				// Only the first matching component type on each element is switched, in the order
				// checked below.
				if(coloredElement != null)
				{
					 coloredElement.isEnabled = enabled;
				}
				else
				{ 
					// cards are their own class.
					var cardDock = element.GetComponent<CardDockUI>();
					if(cardDock != null)
					{
						cardDock.isEnabled = enabled;					 
					}
					else
					{
						// UI buttons are their own class
						var uiButtonLite = element.GetComponent<UIButtonLite>();
						if(uiButtonLite != null)
						{
							uiButtonLite.Enabled = enabled;
						}
						else
						{
							// UI buttons are their own class
							var uiButton = element.GetComponent<UIButton>();
							if(uiButton != null)
							{
								// UIButton only gets its colour updated here; the component itself
								// is not turned on or off.
								uiButton.UpdateColor(enabled, false);
							}
							else
							{
								// Image buttons are their own class.
								var uiImageButton = element.GetComponent<UIImageButton>();
								if(uiImageButton != null)
								{
									uiImageButton.isEnabled = enabled;
								}
								else
								{
									// UI draggable disable
									var uiDraggablePanel = element.GetComponent<UIDraggablePanel>();
									if(uiDraggablePanel != null) 
									{ 
										uiDraggablePanel.enabled = enabled; 
									}
									else
									{
										// UI input disable
										var uiInput = element.GetComponent<UIInput>();
										if(uiInput != null) 
										{ 
											uiInput.enabled = enabled; 
										}					
									}
								}
							}
						}
					}
				}
			});
		}
    }

	/// <summary>
	/// Allows the Panel to remove itself from the UI class.
	/// NOTE: At this point, the object has already had OnMarkedForDestroy() called - the panel
	/// is considered dead at this point. You may not use Resources.Load here to load things
	/// as related to the panel, only cleanup objects created with instantiate.
	/// </summary>
	public virtual void OnDestroy()
    {
        // This mirrors the UI.AddPanel call in Awake.
        UI.RemovePanel(this);
    }

    public virtual void OnBackPressed()
    {
    }

    private bool m_EnableLocked = false;
    /// <summary>
    /// \w+ excludes spaces, dots and dashes, so only names made entirely of word characters are
    /// stripped.
    /// </summary>
    static readonly Regex s_regexMangledNamePattern = new Regex( @"^(?<CORE_NAME>\w+)\(Clone\)$" );
}
