/*
 * Handles the new-game menu. Friend challenges, ranked matches and pass-and-play each start from a
 * button handler, the first two only through GameSession.IfOnline. Pass-and-play asks for
 * confirmation when a saved offline game file already exists. Challenging friends runs as a
 * coroutine that waits for the answer to a login prompt and, if needed, connects a social network
 * before pushing the challenge flow.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class NewGamePanel : Panel
{
	public UISprite friendSprite;

    public string gameCenterIconString;
    public string googlePlayIconString;

	/// <summary>
	/// Only googlePlayIconString is applied to the friend sprite.
	/// </summary>
	void Start()
    {
        string iconString = string.Empty;

        iconString = googlePlayIconString;

		friendSprite.spriteName = iconString;
    }

    public void OnChallengeFriendsPressed()
    {
		GameSession.IfOnline(() => StartCoroutine(HandleInviteFriendsPressed()), null, true);
    }

    public void OnRankedMatchPressed()
    {
        GameSession.IfOnline(() =>
            {
                var matchBuilder = new RankedMatchBuilder();
                matchBuilder.Initialize();
            }, null, true);
    }

    public void OnPassAndPlayPressed()
    {
        string controllerSavePath = GameSession.GetPassAndPlaySavePath();

        // Builds a new pass-and-play match only when given true, so choosing Cancel in the alert
        // does nothing.
        Action<bool> NewGameAlertAction = userChoice =>
            {
                if (userChoice)
                {
                    var matchBuilder = new PassAndPlayMatchBuilder();
                    matchBuilder.Initialize();
                }
            };

        // An existing save file would be overwritten by a new game, so the user must confirm
        // first; without one the action runs at once.
        if(File.Exists(controllerSavePath))
        {
            UI.AlertConfirmCancel("title_avast",
                              "Starting a new offline game will overwrite your existing game. Are you sure you want to start a new game?",
                              "New Game",
                              "Cancel",
                              NewGameAlertAction);
        }
        else
        {
            NewGameAlertAction(true);
        }
    }

	private IEnumerator HandleInviteFriendsPressed()
	{
        // If either Game Center or Facebook is active, the coroutine goes straight to the
        // challenge flow.
        bool loggedIntoSocialNetwork = SocialNetworkGameCenter.Instance.Active() || SocialNetworkFacebook.Instance.Active();

        if(loggedIntoSocialNetwork)
        {
            AobPanelManager.Instance.CreateAndPushFlow(AobPanelManager.Instance.PanelPrefabs.Games_ChallengeFriends);
        }
        else
        {
            bool connectToSocial = false;
            bool confirmationReceived = false;

            UI.AlertConfirmCancel("Avast!", "Do ye want to log into a social network to challenge yer friends?", "Log in", "Cancel",
                delegate (bool confirm)
                {
                    connectToSocial = confirm;
                    confirmationReceived = true;
                }
            );

            // The alert answers through a callback, so the coroutine polls once per frame until
            // that callback has fired.
            while (confirmationReceived == false)
            {
                yield return new WaitForEndOfFrame();
            }

            if(connectToSocial)
            {
                var socialNetworkSelectorPrompt = UI.CreatePromptAndShow(
                    AobPanelManager.Instance.PanelPrefabs.SocialNetworkSelector) as AssociateAccountPrompt;

                socialNetworkSelectorPrompt.Callback = delegate(SocialNetwork.Brand brand)
                {
                    string eventLog  = string.Empty;
                    // Only a Facebook connection asks to update the profile; the event log is
                    // empty and no login is requested.
                    bool updateAvastProfile = (SocialNetwork.Brand.Facebook == brand);
                    bool login = false;

                    StartCoroutine(
                        SocialNetworkUtils.ConnectToSocialNetwork(brand, eventLog, updateAvastProfile, login,
                            delegate()
                            {
                                AobPanelManager.Instance.CreateAndPushFlow(AobPanelManager.Instance.PanelPrefabs.Games_ChallengeFriends);
                            })
                    );
                };
            }
        }
	}
}
