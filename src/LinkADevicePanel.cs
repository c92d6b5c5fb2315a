/*
 * A panel for linking devices to one player. One button fetches a link code from the backend and
 * shows it. The other asks for a code entered on another device and sends it to the backend to
 * link this device. Both backend calls run on CoroutineKeeper's coroutine host while a loading
 * prompt is shown, and their results arrive through callbacks that store them in locals.
 */
using System.Collections;
using UnityEngine;

public class LinkADevicePanel : Panel
{
	private const int LinkCodeNumDigits = 9;

	[SerializeField]
	private GetCodePrompt m_getCodePrefab;

	[SerializeField]
	private EnterCodePrompt m_enterCodePrefab;

	[SerializeField]
	private BootyButton m_getCodeButton;

	[SerializeField]
	private BootyButton m_enterCodeButton;

	/// <summary>
	/// Holds the last code typed, even an invalid one, so the enter-code prompt can be prefilled
	/// with it next time.
	/// </summary>
	private string m_lastCode = string.Empty;

	private void Start()
	{
		m_getCodeButton.RegisterCallback(delegate
		{
			StartCoroutine(GetCode());
		});
		m_enterCodeButton.RegisterCallback(OnEnterCodePressed);
	}

	private IEnumerator GetCode()
	{
		LoadingPrompt loadingPrompt = UI.Loading("title_wait", "title_server");
		// code stays null if the backend callback never sets it, and that is treated the same as
		// an empty token.
		string code = null;
		yield return CoroutineKeeper.Instance().StartCoroutine(GameSession.GetAssociationToken(delegate(BackendImpl.GetAssociationTokenResponse response)
		{
			code = response.DeviceAssociationToken;
		}));
		loadingPrompt.Close();
		if (!string.IsNullOrEmpty(code))
		{
			GetCodePrompt getCodePrompt = UI.CreatePromptAndShow(m_getCodePrefab) as GetCodePrompt;
			getCodePrompt.Initialize(code);
		}
		else
		{
			UI.Alert("title_arrrg", "desc_nocode");
		}
	}

	private void OnEnterCodePressed()
	{
		EnterCodePrompt enterCodePrompt = UI.CreatePromptAndShow(m_enterCodePrefab) as EnterCodePrompt;
		// The literal 9 here and below matches LinkCodeNumDigits. Only a code of exactly 9
		// characters is sent to the backend.
		enterCodePrompt.Initialize(9, m_lastCode, delegate(string code)
		{
			enterCodePrompt.Close();
			StartCoroutine(OnCodeEntered(code));
		});
	}

	private IEnumerator OnCodeEntered(string code)
	{
		m_lastCode = code;
		if (m_lastCode.Length != 9)
		{
			UI.Alert("title_arrrg", "desc_invalidlinkcode");
			yield break;
		}
		LoadingPrompt loadingPrompt = UI.Loading("title_wait", "title_server");
		AlertPrompt alertPrompt = null;
		BackendAuthResponse authResponse = null;
		yield return CoroutineKeeper.Instance().StartCoroutine(GameSession.AssociateDeviceWithPlayerToken(m_lastCode, delegate(BackendAuthResponse response)
		{
			authResponse = response;
		}));
		loadingPrompt.Close();
		string errorMessage = null;
		// HandleAuthResponse reports failure through errorMessage. Only when that is empty are the
		// profile-retrieval fields of the response checked.
		GameSession.HandleAuthResponse(authResponse, true, out errorMessage);
		if (string.IsNullOrEmpty(errorMessage))
		{
			if (authResponse.ProfileRetrievalSuccess)
			{
				alertPrompt = UI.Alert("title_ahoy", "desc_linksuccess");
			}
			else
			{
				string error = "unknown_error";
				// An expired or invalid token gets the specific link-code message. Any other
				// retrieval failure falls back to "unknown_error".
				if (authResponse.ProfileRetrievalErrorReason == BackendAuthResponse.ProfileRetrievalErrorReasonEnum.TokenExpiredOrInvalid)
				{
					error = "desc_invalidlinkcode";
				}
				alertPrompt = UI.Alert("title_arrrg", error);
			}
		}
		else
		{
			alertPrompt = UI.Alert("title_arrrg", errorMessage);
		}
		// The coroutine waits until the player dismisses the result alert.
		yield return StartCoroutine(UI.WaitForPromptToGoAway(alertPrompt));
	}
}
