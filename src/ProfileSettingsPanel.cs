using System;
using UnityEngine;

public class ProfileSettingsPanel : Panel
{
    [SerializeField]
    UIInput m_newNickname;

    [SerializeField]
    private GameObject m_restorePurchases;

    [SerializeField]
    private BootyButton m_saveButton;

    private string m_currentNickname;

    public ProfileSettingsPanel()
    {}

    public void Awake()
    {
        LocalizationManager.Instance.AddTokenParser(
            "MaxPlayerNameLength", () => BackendPlayer.MaxPlayerNameLength.ToString());
        LocalizationManager.Instance.AddTokenParser(
            "MinPlayerNameLength", () => BackendPlayer.MinPlayerNameLength.ToString());
        base.Awake();
        
        GameSession.OnProfileChangedEvent += UpdateNames;


        bool showRestorePurchases = true;

#if UNITY_STANDALONE_OSX || UNITY_STANDALONE_WIN || UNITY_WEBPLAYER || UNITY_STANDALONE_LINUX
        showRestorePurchases = false;
#endif
        m_restorePurchases.SetActive(showRestorePurchases);
    }

    public void OnDestroy()
    {
        base.OnDestroy();
        LocalizationManager.Instance.RemoveTokenParser("MaxPlayerNameLength");
        LocalizationManager.Instance.RemoveTokenParser("MinPlayerNameLength");

        GameSession.OnProfileChangedEvent -= UpdateNames;
    }

    private void Start()
    {
        UpdateNames();
        m_saveButton.Activated = false;
    }

    private void UpdateNames()
    {
        m_currentNickname = GameSession.Profile.Backend.DisplayName;
        m_newNickname.text = GameSession.Profile.Backend.DisplayName;
    }

    private void Update()
    {
        m_saveButton.Activated = m_currentNickname != m_newNickname.text;
    }

    private void OnSubmit(string text)
    {
        if(gameObject == null || text == m_currentNickname)
        {
            return;
        }

        text = Util.PrepareForNameCheck(text);

        if(Util.IsValidNickname(text))
        {
            string filteredText = Util.FilterSwearWords(text);
            m_newNickname.text = filteredText;

            Action setNicknameAction =
                () =>
                {
                    LoadingPrompt prompt = UI.Loading("title_wait", "desc_rename");
                    GameSession.Profile.Backend.DisplayName = filteredText;
                    GameSession.SetDisplayName((response) =>
                        {
                            prompt.Close();

                            UpdateNames();
                        }
                    );
                };

            if (String.Compare(filteredText, text) != 0)
            {
                UI.Alert("title_avast", "ProfilePanel_KeepItClean", null);
            }
            else
            {
                setNicknameAction();
            }
        }
        else
        {
            UI.Alert("title_avast", "ProfilePanel_NameLengthDetails", null);
        }
    }

    public void OnSave()
    {
        OnSubmit(m_newNickname.text);
    }

    public void OnConnectToSocialPressed()
    {
        Singleton<AobPanelManager>.Instance.CreateAndPushOnlineFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.SocialConnectSettings);
    }

    public void OnRestorePurchasesPressed()
    {
    }

    public void GenerateRandom()
    {
        string tempSuggestedName = PirateNameGenerator.GenerateCompletelyRandomName(PirateNameGenerator.PirateSex.Unisex);
        if(!string.IsNullOrEmpty(tempSuggestedName))
        {
            m_newNickname.text = tempSuggestedName;
        }
    }
}
