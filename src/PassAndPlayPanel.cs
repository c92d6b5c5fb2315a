/*
 * Edits the two pass-and-play player names and shows each player's captain avatar from a shared
 * settings object. Names are normalized and validated on submit and before any captain or next
 * step, and only valid names are copied into the settings. UpdateVisuals rebuilds the inputs and
 * avatar visuals from the settings, both from Initialize and again from OnFlowPopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassAndPlayPanel : Panel
{
	[SerializeField]
	private GameObject[] m_avatarPoints;

	[SerializeField]
	private AvatarListVisual m_avatarListVisualPrefab;

	[SerializeField]
	private UIInput m_p1Name;

	[SerializeField]
	private UIInput m_p2Name;

	private PassAndPlayMatchBuilder.PassAndPlaySettings m_settings;
	private System.Action m_onNextStep;
	private System.Action<int> m_onCaptainPressed;

	private List<AvatarListVisual> m_avatarListVisuals = new List<AvatarListVisual>();


    /// <summary>
    /// The name-length tokens are registered before base.Awake and removed in OnDestroy, so
    /// localized strings can use these limits while the panel exists.
    /// </summary>
    public void Awake()
    {
        LocalizationManager.Instance.AddTokenParser("MaxPlayerNameLength",  () => BackendPlayer.MaxPlayerNameLength.ToString());
        LocalizationManager.Instance.AddTokenParser("MinPlayerNameLength",  () => BackendPlayer.MinPlayerNameLength.ToString());
        base.Awake();
    }

    public void OnDestroy()
    {
        base.OnDestroy();
        LocalizationManager.Instance.RemoveTokenParser("MaxPlayerNameLength");
        LocalizationManager.Instance.RemoveTokenParser("MinPlayerNameLength");
    }

	public void Initialize(PassAndPlayMatchBuilder.PassAndPlaySettings settings, System.Action onNextStep, System.Action<int> onCaptainPressed)
	{
		m_settings = settings;
		m_onNextStep = onNextStep;
		m_onCaptainPressed = onCaptainPressed;

		// Each submit handler writes the normalized text back into its input. A valid name saves
		// both inputs; an invalid one shows the alert and leaves the settings unchanged.
		m_p1Name.onSubmit = delegate(string name)
		{
			m_p1Name.text = Util.PrepareForNameCheck(name);
			if(Util.IsValidNickname(m_p1Name.text))
			{
				SaveNames();
			}
			else
			{
				ShowInvalidNicknameAlert();
			}
		};
		
		m_p2Name.onSubmit = delegate(string name)
		{
			m_p2Name.text = Util.PrepareForNameCheck(name);
			if(Util.IsValidNickname(m_p2Name.text))
			{
				SaveNames();
			}
			else
			{
				ShowInvalidNicknameAlert();
			}
		};

		UpdateVisuals();
	}

	private void OnFlowPopped()
	{
		UpdateVisuals();
	}

	private void UpdateVisuals()
	{
		// Overwrites the inputs with the saved names, dropping any edit that was never saved.
		m_p1Name.text = m_settings.m_playerNames[0];
		m_p2Name.text = m_settings.m_playerNames[1];

		// Old avatar visuals are destroyed before new ones are added, so repeated refreshes do not
		// stack them.
		foreach(AvatarListVisual av in m_avatarListVisuals)
		{
			Destroy(av.gameObject);
		}
		m_avatarListVisuals.Clear();

		for(int i = 0; i < m_avatarPoints.Length; ++i)
		{
						ItemId avatarItemID = new ItemId(m_settings.m_avatarsItemIDs[i]);
			AvatarDefinition avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(avatarItemID);

            // Avatars the profile has not unlocked are shown as the default avatar; the stored
            // item id itself is not changed.
            if(false == GameSession.Profile.IsUnlocked(avatarItemID))
            {
                avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefaultAvatar;
            }

			AvatarListVisual avatarListVisual = NGUITools.AddChild(m_avatarPoints[i], m_avatarListVisualPrefab.gameObject).GetComponent<AvatarListVisual>();
			avatarListVisual.Initialize(avatarDef, false, false, null);

			m_avatarListVisuals.Add(avatarListVisual);
		}
	}

	private void SaveNames()
	{
		m_settings.m_playerNames[0] = m_p1Name.text;
		m_settings.m_playerNames[1] = m_p2Name.text;
	}

	private void OnCaptain1Pressed()
	{
		m_p1Name.text = Util.PrepareForNameCheck(m_p1Name.text);
		if(Util.IsValidNickname(m_p1Name.text))
		{
			SaveNames();
			// The captain callback receives the player index, 0 here and 1 in OnCaptain2Pressed,
			// and only after the names have been saved.
			m_onCaptainPressed(0);
		}
		else
		{
			ShowInvalidNicknameAlert();
		}
	}

	private void OnCaptain2Pressed()
	{
		m_p2Name.text = Util.PrepareForNameCheck(m_p2Name.text);
		if(Util.IsValidNickname(m_p2Name.text))
		{
			SaveNames();
			m_onCaptainPressed(1);
		}
		else
		{
			ShowInvalidNicknameAlert();
		}
	}

	private void OnNextPressed()
	{
		m_p1Name.text = Util.PrepareForNameCheck(m_p1Name.text);
		m_p2Name.text = Util.PrepareForNameCheck(m_p2Name.text);
		// Both names must pass before anything is saved, and decks are checked before the next
		// step runs.
		if(Util.IsValidNickname(m_p1Name.text) && Util.IsValidNickname(m_p2Name.text))
		{
			SaveNames();
			CheckCaptainsDeckValid();
			m_onNextStep();
		}
		else
		{
			ShowInvalidNicknameAlert();
		}
	}
    /// <summary>
    /// Replaces any deck that fails ValidateDeckConfigUpdate for its avatar with that avatar's
    /// default deck. The avatar lookup here does not check unlocks.
    /// </summary>
    private void CheckCaptainsDeckValid()
    {
        for(int i = 0; i < m_settings.m_deckConfigs.Length; ++i)
        {
						ItemId avatarItemID = new ItemId(m_settings.m_avatarsItemIDs[i]);
			AvatarDefinition avatarDef = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(avatarItemID);
            DeckConfig deck = m_settings.m_deckConfigs[i];

            if(!DeckConfig.ValidateDeckConfigUpdate(avatarDef, ref deck, false))
            {
                m_settings.m_deckConfigs[i] = DeckConfig.BuildDefaultDeckConfig(avatarDef);
            }
        }
    }

	private void ShowInvalidNicknameAlert()
	{
		UI.Alert("title_avast", "ProfilePanel_NameLengthDetails", null);
	}
}
