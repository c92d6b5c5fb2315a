/*
 * A nickname panel. It shows the profile's display name and checks a submitted name with Util. If
 * swear-word filtering changed the name, it shows an alert instead of saving. Otherwise it sets
 * the name, sends it to the backend, and pops the flow on success. Awake and OnDestroy add and
 * remove the localization tokens for the name length limits.
 */
using System;
using UnityEngine;

public class PlayerCreatedNickPanel : Panel
{
    [SerializeField] 
    private UIInput m_newNickname;

    private string m_currentNickname;

    public PlayerCreatedNickPanel()
    {}

    public void Awake()
    {
        // The tokens are registered before base.Awake, so they already exist when the base panel
        // sets up. OnDestroy removes them again.
        LocalizationManager.Instance.AddTokenParser(
            "MaxPlayerNameLength", () => BackendPlayer.MaxPlayerNameLength.ToString());
        LocalizationManager.Instance.AddTokenParser(
            "MinPlayerNameLength", () => BackendPlayer.MinPlayerNameLength.ToString());
        base.Awake();
    }

    public void OnDestroy()
    {
        base.OnDestroy();
        LocalizationManager.Instance.RemoveTokenParser("MaxPlayerNameLength");
        LocalizationManager.Instance.RemoveTokenParser("MinPlayerNameLength");
    }

    private void Start()
    {
        UpdateVisuals();        
    }

    private void UpdateNames()
    {
        m_currentNickname = GameSession.Profile.Backend.DisplayName;
        m_newNickname.text = GameSession.Profile.Backend.DisplayName;
    }

    private void UpdateVisuals()
    {
        UpdateNames();
    }

    private void OnSubmit(string text)
    {
        // A destroyed GameObject compares equal to null in Unity, so a late call returns early. An
        // unchanged name is also ignored.
        if(gameObject == null || text == m_currentNickname)
        {
            return;
        }

        text = Util.PrepareForNameCheck(text);

        if (Util.IsValidNickname(text))
        {
            string filteredText = Util.FilterSwearWords(text);
            m_newNickname.text = filteredText;

            // The profile name is set locally before the backend answers. On failure the prompt
            // closes and the panel stays open, with that local change left in place.
            Action setNicknameAction =
                () =>
                {
                    LoadingPrompt prompt = UI.Loading("title_wait", "desc_rename");
                    GameSession.Profile.Backend.DisplayName = filteredText;
                    GameSession.SetDisplayName((response) =>
                        {
                            prompt.Close();
                            if (!response.Success)
                            {
                                return;
                            }

                            Singleton<AobPanelManager>.Instance.PopFlow();
                        }
                    );
                };

            // If filtering changed the text, the filtered name is left in the input and an alert
            // is shown. Nothing is sent.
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
    
    public void GenerateRandom()
    {
        string tempSuggestedName = PirateNameGenerator.GenerateCompletelyRandomName(PirateNameGenerator.PirateSex.Unisex);
        // An empty or null suggestion leaves the current input unchanged.
        if (!string.IsNullOrEmpty(tempSuggestedName))
        {
            m_newNickname.text = tempSuggestedName;
        }
    }
    
    public void OnOKPressed()
    {
        // Pressing OK with the name unchanged just closes the panel without a backend call.
        if (m_currentNickname != m_newNickname.text)
        {
            OnSubmit(m_newNickname.text);
        }
        else
        {
            Singleton<AobPanelManager>.Instance.PopFlow();
        }
    }
}
