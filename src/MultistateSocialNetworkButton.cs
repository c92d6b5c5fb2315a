using UnityEngine;
using System.Collections;

/// <summary>
/// This class handles behavior for like / share buttons for a social network.
/// It handles logic for fetching online what the user's current state is, and then changes the buttons between them for push communication
/// </summary>
public abstract class MultistateSocialNetworkButton : MonoBehaviour
{
	#region Required Inspector Variables
	[SerializeField]
    protected BootyButton m_bootyButton;
    
    [SerializeField] 
    protected Animation m_whirligigAnimation;
	#endregion



	#region To Override!
	protected abstract string DoneString { get; }
	protected abstract string NotDoneString { get; }
	protected abstract IEnumerator OnPressedCoroutine();
	#endregion



	#region MonoBehaviour overrides
	protected virtual void OnEnable()
	{
	}
	#endregion



	#region Player Input
	/// <summary>
	/// Any coroutine already running, such as Initialize, is stopped so that it cannot overwrite
	/// the state after the press.
	/// </summary>
	private void OnPressed()
    {
		StopAllCoroutines();
		StartCoroutine(OnPressedCoroutine());
    }
	#endregion



	#region Button Management
	/// <summary>
	/// Shows the button in a spinning, non-pressable state while a network request is in flight.
	/// </summary>
	protected void DoWhirligig()
	{
		m_bootyButton.gameObject.SetActive(true);
		m_bootyButton.Activated = false;
		
		m_bootyButton.SetPrimaryLabel(NotDoneString);
		m_bootyButton.SetPrimarySpriteName("Whirly-gig");

		m_whirligigAnimation.enabled = true;
	}

	protected void SetButtonState(bool state)
	{
		//Show the button in the given state
		m_bootyButton.gameObject.SetActive(true);
		m_bootyButton.SetPrimaryLabel(state ? DoneString : NotDoneString);
		m_bootyButton.SetPrimarySpriteName(state ? "fe_button_checkbox_checked" : "fe_button_checkbox_unchecked");
		// A button in the done state is deactivated, and only the not-done state registers the
		// press callback.
		m_bootyButton.Activated = !state;

		m_whirligigAnimation.enabled = false;
		// The spinner's rotation is reset so the checkbox sprite appears upright.
		m_whirligigAnimation.transform.rotation = Quaternion.identity;

		if (!state)
		{
			m_bootyButton.RegisterCallback(OnPressed);
		}
	}
	#endregion
}
