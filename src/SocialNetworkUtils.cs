/*
 * Signs the player in to social networks as Unity coroutines run through CoroutineKeeper, then
 * ties a successful login to the backend account. ConnectToSocialNetwork sends each brand to its
 * own login coroutine. That coroutine polls flags set by callbacks once per frame. If the network
 * account differs from the one stored on the profile, it calls GameSession.AddSocialNetwork and
 * passes the reply to HandleAddSocialNetworkResponse. That handler settles account conflicts
 * through prompts, then reauthenticates through HandleReauthResponse, logs the network out, or
 * both. Separate helpers fetch friends' public profiles from the backend, filter contact lists,
 * and forward achievement calls to the network singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

public static class SocialNetworkUtils
{
	/// <summary>
	/// Starts a brand's login only when that network's singleton does not report Active, and yields
	/// until the login coroutine finishes. An already active network, or a brand not listed here,
	/// returns at once without calling successCallback.
	/// </summary>
	public static IEnumerator ConnectToSocialNetwork( SocialNetwork.Brand brand, string cachedAuthenticationToken, bool showLoadingUI, bool implicitLoginAttempt, Action successCallback )
	{
		switch ( brand )
		{
			case SocialNetwork.Brand.Facebook:
			{
				if ( !SocialNetworkFacebook.Instance.Active() )
				{
					yield return CoroutineKeeper.Instance().StartCoroutine( BeginAsynchronousFacebookLogin( cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, successCallback ) );
				}
				break;
			}
			case SocialNetwork.Brand.GameCenter:
			{
				if ( !SocialNetworkGameCenter.Instance.Active() )
				{
					yield return CoroutineKeeper.Instance().StartCoroutine( BeginAsynchronousGameCenterLogin( cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, successCallback ) );
				}
				break;
			}
			case SocialNetwork.Brand.GooglePlay:
			{
				if ( !SocialNetworkGooglePlay.Instance.Active() )
				{
					yield return CoroutineKeeper.Instance().StartCoroutine( BeginAsynchronousGooglePlayLogin( cachedAuthenticationToken, showLoadingUI, implicitLoginAttempt, successCallback ) );
				}
				break;
			}
			default: break; // ignore other network types here
		}
	}

	/// <summary>
	/// The order is: optional loading prompt, network login, optional binding of the network to the
	/// backend account, prompt teardown, error alert, and finally successCallback, but only on
	/// success. implicitLoginAttempt is not read on this path.
	/// </summary>
	private static IEnumerator BeginAsynchronousFacebookLogin( string cachedAuthenticationToken, bool showLoadingUI, bool implicitLoginAttempt, Action successCallback )
	{
		// Null when showLoadingUI is false, which is why every later Close is guarded by a null
		// check.
		var LoginLoadingPrompt = showLoadingUI ? UI.Loading( "Logging In", "Hold tight while we log you in..." ) : null;
		string loginErrorMessage = null;
		bool done = false;
		bool success = false;
		// The login coroutine is started but not yielded on. Completion is detected only through
		// the done flag its callback sets, so the loop below waits for the callback itself rather
		// than for the coroutine to end.
		CoroutineKeeper.Instance().StartCoroutine(
			SocialNetworkFacebook.Instance.Login( cachedAuthenticationToken, (errorMessage) =>
			{
				loginErrorMessage = errorMessage;
				// Both conditions are needed: an empty error message and the singleton reporting
				// active after the callback.
				success = string.IsNullOrEmpty( errorMessage ) && SocialNetworkFacebook.Instance.Active();
				done = true;
			} ) );
		while ( !done )
		{
			yield return new WaitForEndOfFrame();
		}

		// Add social network to the account if not already bound to account
		if ( success && null != GameSession.Profile && null != GameSession.Profile.Backend && GameSession.Profile.Backend.FacebookAccountId != SocialNetworkFacebook.Instance.GetAccountId() )
		{
			// Stays null until the AddSocialNetwork callback fires. The polling loop below covers
			// a callback that arrives after the started coroutine has already ended.
			BackendImpl.AddSocialNetworkResponse response = null;
			yield return CoroutineKeeper.Instance().StartCoroutine(
				GameSession.AddSocialNetwork( SocialNetwork.Brand.Facebook,
											  SocialNetworkFacebook.Instance.GetAccountId(),
											  SocialNetworkFacebook.Instance.GetAccessToken(),
											  (r) => { response = r; } ) );
			while ( response == null )
			{
				yield return new WaitForEndOfFrame();
			}

			// Hide the prompt before showing the "Connected!" modal...
			if ( null != LoginLoadingPrompt )
			{
				LoginLoadingPrompt.Close();
				yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( LoginLoadingPrompt ) );
				// Cleared so the general close step further down does not close the same prompt a
				// second time.
				LoginLoadingPrompt = null;
			}

			// This handler can log the network out or switch accounts, so success is re-read from
			// Active afterwards instead of keeping the login callback's result.
			yield return CoroutineKeeper.Instance().StartCoroutine( HandleAddSocialNetworkResponse( SocialNetworkFacebook.Instance.GetBrandName(), response ) );

			success = SocialNetworkFacebook.Instance.Active();
		}

		if ( null != LoginLoadingPrompt )
		{
			LoginLoadingPrompt.Close();
			yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( LoginLoadingPrompt ) );
		}

		// Runs after the loading prompt has gone away, so the alert and the loading prompt never
		// appear together.
		if ( !string.IsNullOrEmpty( loginErrorMessage ) )
		{
			var errorPrompt = UI.Alert( "Avast!", string.Format( "Facebook login failed!", loginErrorMessage ), null );
			yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( errorPrompt ) );
		}

		if ( success && null != successCallback )
		{
			successCallback();
		}
	}

	/// <summary>
	/// Waits the given whole number of seconds, then invokes callback, which must not be null.
	/// </summary>
	private static IEnumerator WaitToCallback( int seconds, Action callback )
	{
		yield return new WaitForSeconds( seconds );
		callback();
	}
	
	/// <summary>
	/// Ends immediately, so a GameCenter connection shows no prompt and never calls
	/// successCallback.
	/// </summary>
	private static IEnumerator BeginAsynchronousGameCenterLogin( string cachedAuthenticationToken, bool showLoadingUI, bool implicitLoginAttempt, Action successCallback )
	{
		yield break;
	}

	/// <summary>
	/// Follows the same flow as the Facebook login, with two differences. A failed login whose
	/// network id differs from the stored one clears the saved Google Play flag. The error alert is
	/// skipped for implicit attempts and for user cancellation.
	/// </summary>
	private static IEnumerator BeginAsynchronousGooglePlayLogin( string cachedAuthenticationToken, bool showLoadingUI, bool implicitLoginAttempt, Action successCallback )
	{
		var LoginLoadingPrompt = showLoadingUI ? UI.Loading( "Logging In", "Hold tight while we log you in..." ) : null;
		string loginErrorMessage = null;
		bool done = false;
		bool success = false;
		CoroutineKeeper.Instance().StartCoroutine(
			SocialNetworkGooglePlay.Instance.Login( cachedAuthenticationToken, (errorMessage) =>
			{
				loginErrorMessage = errorMessage;
				success = string.IsNullOrEmpty( errorMessage ) && SocialNetworkGooglePlay.Instance.Active();
				done = true;
			} ) );
		while ( !done )
		{
			yield return new WaitForEndOfFrame();
		}

		// Add social network to the account if not already bound to account
		if ( success && null != GameSession.Profile && null != GameSession.Profile.Backend && GameSession.Profile.Backend.GooglePlayAccountId != SocialNetworkGooglePlay.Instance.GetAccountId() )
		{
			BackendImpl.AddSocialNetworkResponse response = null;
			yield return CoroutineKeeper.Instance().StartCoroutine(
				GameSession.AddSocialNetwork( SocialNetwork.Brand.GooglePlay,
											  SocialNetworkGooglePlay.Instance.GetAccountId(),
											  SocialNetworkGooglePlay.Instance.GetAccessToken(),
											  (r) => { response = r; } ) );
			while ( response == null )
			{
				yield return new WaitForEndOfFrame();
			}

			// Hide the prompt before showing the "Connected!" modal...
			if ( null != LoginLoadingPrompt )
			{
				LoginLoadingPrompt.Close();
				yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( LoginLoadingPrompt ) );
				LoginLoadingPrompt = null;
			}

			yield return CoroutineKeeper.Instance().StartCoroutine( HandleAddSocialNetworkResponse( SocialNetworkGooglePlay.Instance.GetBrandName(), response ) );

			success = SocialNetworkGooglePlay.Instance.Active();
		}
		else if ( null != GameSession.Profile && null != GameSession.Profile.Backend && GameSession.Profile.Backend.GooglePlayAccountId != SocialNetworkGooglePlay.Instance.GetAccountId() )
		{
			// if the ids don't match, then the google play connection should be cleared
			PlayerGameSettingsManager.Instance.Settings.IsGooglePlayActive = false;
			// Reached only when the login did not succeed, the profile and backend exist, and the
			// stored Google Play id differs from the network's current id. The flag is saved right
			// away rather than left for a later save.
			PlayerGameSettingsManager.Instance.Save();
		}

		if ( null != LoginLoadingPrompt )
		{
			LoginLoadingPrompt.Close();
			yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( LoginLoadingPrompt ) );
		}

		// For example, an implicit attempt that fails with any message shows nothing. An explicit
		// attempt whose error equals kCancelledGooglePlayLoginError also shows nothing. Only an
		// explicit, non-cancel failure raises the alert.
		if ( !string.IsNullOrEmpty( loginErrorMessage ) && !implicitLoginAttempt && ( loginErrorMessage != SocialNetworkGooglePlay.kCancelledGooglePlayLoginError ) )
		{
			var errorPrompt = UI.Alert( "Avast!", string.Format( "Google Play login failed!", loginErrorMessage ), null );
			yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( errorPrompt ) );
		}

		if ( success && null != successCallback )
		{
			successCallback();
		}
	}
	
	/// <summary>
	/// Wraps the raw reply to the profiles POST; Success and Payload, read below, come from
	/// BackendResponse.
	/// </summary>
	public class GetProfilesResponse : BackendResponse
	{
		public readonly string Network;
		public readonly List<AccountId> AccountIds;
		public readonly List<BackendPublicProfile> PublicProfiles;
		
		// ONLY used internal to this file...Can't restrict access to only SocialNetworkUtils class.
		internal GetProfilesResponse( string responseText, BackendError error ) : base( responseText, error, 1 )
		{
		}
	}
	/// <summary>
	/// Posts the ids for one network to the "profiles" endpoint. On success, it attaches each
	/// decoded, valid public profile to the matching friend in place. A null or empty list skips
	/// the request entirely, but completionCallback still runs in every case.
	/// </summary>
	public static IEnumerator GetBackEndFriendProfiles( List<BackendFriend> friends, SocialNetwork.Brand socialBrand, Action completionCallback )
	{
		if ( null != friends && 0 < friends.Count )
		{
			var request = new HttpRequest( OnlineDefines.LiveServerAddress );
			// No query parameters are sent; the JSON body carries the whole request.
			HttpRequest.Param[] parameters = null;
			var webHeaders = TeldeTorBackend.BuildHeaders( TeldeTorBackend.Headers.Full, "profiles", "POST", GameSession.SessionId, null );

			var profilesParams = new Dictionary<string, object>();
			profilesParams[ "network" ]	= AbbreviationAttribute.GetAbbreviation( socialBrand );
			// Ids are sent in the same order as friends, one per friend, whatever GetAccountId
			// returns for that brand.
			profilesParams[ "ids" ]		= friends.Select( ( BackendFriend f ) => f.GetAccountId( socialBrand ) ).ToArray();

			bool profileRetrievalAttemptComplete = false;
			var sb = new System.Text.StringBuilder();
			var writer = new JsonWriter( sb );
			// Serializes the body as a JSON object with the keys "network" (the brand's
			// abbreviation) and "ids" (the array above).
			writer.Write( profilesParams );

			// The handler runs for both success and failure, and the completion flag it sets is
			// all the polling loop below waits on. The timeout is taken from
			// FriendRequestTimeoutSeconds.
			request.Post<GetProfilesResponse>( "profiles", webHeaders, parameters, sb.ToString(),
			 	OnlineDefines.FriendRequestTimeoutSeconds,
				(string responseText, BackendError error) =>
			{
				var pr = new GetProfilesResponse( responseText, error );

				if ( pr.Success )
				{
					// Placeholder display names. A valid profile whose name matches any of these,
					// including null or empty, gets renamed below.
					string[] resetNames = { null, "", "Matey", "Cap" };
					// The payload's "profiles" entry maps each account id to a JSON string holding
					// one profile, and each string is decoded separately.
					var profilesWrapper = pr.Payload[ "profiles" ] as Dictionary<string, object>;
					foreach ( var beFriend in friends )
					{
						var accountId = beFriend.GetAccountId( socialBrand );
						// A friend whose id is absent from the reply keeps whatever PublicProfile
						// it already had.
						if ( profilesWrapper.ContainsKey( accountId ) )
						{
							var profile = new BackendPublicProfile();
							var profileReader = new JsonReader( profilesWrapper[ accountId ] as string );
							var profileSerializer = new JsonDecoder( profileReader.Deserialize<Dictionary<string, object>>() );	
							profile.Decode( profileSerializer );
							if ( profile.Valid() )
							{
								// The fallback name comes from the friend's DallaLio account, not
								// from socialBrand.
								var accountName = beFriend.GetAccountName( SocialNetwork.Brand.DallaLio );

								var profileDisplayName = profile.DisplayName;

								// check for resetting and assign based on provided name
								if ( resetNames.Contains( profileDisplayName ) )
								{
									// The replacement is whatever Coalesce returns for the account
									// name with "Matey" as the final argument. It is written back
									// onto the profile so later readers see the new name.
									profileDisplayName = Util.Coalesce( false, accountName, "Matey" );
									profile.DisplayName = profileDisplayName;
								}
								beFriend.PublicProfile = profile;
							}
							else
							{
								// profile invalid, did not pass back any profile info
							}
						}
						else
						{
							// could not find the profile
							// just keep going
						}
					}
				}
				else
				{
					// the callback failed
				}

				// Set only after every friend has been processed, so the caller resumes with all
				// profiles attached. pr is returned to Post as the parsed response.
				profileRetrievalAttemptComplete = true;
				return pr;
			} );

			while ( !profileRetrievalAttemptComplete )
			{
				yield return new WaitForEndOfFrame();
			}
		}

		if ( null != completionCallback )
		{
			completionCallback();
		}
	}

	/// <summary>
	/// Builds a new list, so inputList itself is never changed. Each requirement narrows the
	/// working list in array order. A null array returns an unfiltered copy, and values other than
	/// the one handled leave the list as it is.
	/// </summary>
	public static List<BackendFriend> FilterContactsList( List<BackendFriend> inputList, SocialNetwork.ContactsFilterParameter[] requirements )
	{
		List<BackendFriend> workingList = new List<BackendFriend>( inputList );

		if ( null != requirements )
		{
			for( int i = 0; i < requirements.Length; ++i )
			{
				switch( requirements[ i ] )
				{
					case SocialNetwork.ContactsFilterParameter.BackendHasValidPublicProfileInformation:
					{
						// Keeps only friends whose attached public profile reports Valid, such as
						// those filled in by GetBackEndFriendProfiles.
						workingList = workingList.FindAll( beFriend => beFriend.PublicProfile.Valid() );						
						break;
					}
				}
			}
		}

		return workingList;
	}

	/// <summary>
	/// Pushes achievements through each network singleton that exists, skipping any that are null.
	/// </summary>
	public static void UpdateAchievements()
	{
		if ( null != SocialNetworkFacebook.Instance )
		{
		    SocialNetworkFacebook.Instance.UpdateAchievements();
		}
		if ( null != SocialNetworkGameCenter.Instance )
		{
		    SocialNetworkGameCenter.Instance.UpdateAchievements();
		}
		if ( null != SocialNetworkGooglePlay.Instance )
		{
		    SocialNetworkGooglePlay.Instance.UpdateAchievements();
		}
	}
	
	/// <summary>
	/// Only the Google Play achievements view is opened, and its singleton is not null-checked
	/// here.
	/// </summary>
	public static void ShowAchievements()
	{
		SocialNetworkGooglePlay.Instance.ShowAchievements();
	}

	/// <summary>
	/// True only when both ids are present and unequal. For example, (null, X) gives false, (X, X)
	/// gives false, and (X, Y) gives true.
	/// </summary>
	static bool DifferentNonNullAccountIds( AccountId id1, AccountId id2 )
	{
		return !(AlphanumericIdentifier.IsNullOrEmpty(id1) || AlphanumericIdentifier.IsNullOrEmpty(id2) || id1 == id2);
	}
	
	/// <summary>
	/// Settles the backend's answer to adding a network. An added network finishes at once. An
	/// account owned by another player is resolved by silent association or by prompts. Every other
	/// refusal logs the network out. A successful association or merge is then applied through
	/// HandleReauthResponse, and any path that set doLogout logs the network out afterwards.
	/// </summary>
	static IEnumerator HandleAddSocialNetworkResponse( string socialNetworkName, BackendImpl.AddSocialNetworkResponse response )
	{
		// Set by any successful association or merge and applied after the wait loop. Both reauth
		// and logout can run if a later step sets doLogout.
		BackendAuthResponse savedAuthResponse = null;
		bool done = false;
		bool doLogout = false; // gets checked in the next while loop
		if ( !response.Added )
		{
			// account already assoc'ed with other account
			if ( response.Reason == BackendImpl.AddSocialNetworkResponse.ResponseReason.AlreadyAssociatedWithAnotherPlayer )
			{
				// check to see if a new player was just created (e.g. you signed up via the web site then downloaded the client)
				if ( GameSession.WasAccountCreated )
				{
					// A freshly created account is moved onto the existing one without asking.
					// WasAccountCreated is cleared only when the association succeeds.
					CoroutineKeeper.Instance().StartCoroutine( GameSession.AssociateDevice( response.DeviceAssociationToken, response.Profile.CertainAccountId,
						(BackendAuthResponse AssocAuthResponse) =>
					{
						if ( AssocAuthResponse.Success )
						{
							savedAuthResponse = AssocAuthResponse;
							GameSession.WasAccountCreated = false;
							done = true;
						}
						else
						{
							// doLogout is set before the alert is dismissed, so the wait loop
							// below exits at once and logout begins while this alert is still
							// open. done is set later by the alert's dismiss callback.
							doLogout = true;
							UI.Alert( "Avast!", string.Format( "Associate device failed: {0}", AssocAuthResponse.ErrorMessage ), () =>
							{
								done = true;
							} );
						}
					} ) );
				}
				else
				{
					// Each flag is true only when both accounts hold an id on that network and the
					// ids differ.
					bool differentGameCenters = DifferentNonNullAccountIds( response.Profile.GameCenterAccountId, GameSession.Profile.Backend.GameCenterAccountId );
					bool differentGooglePlays = DifferentNonNullAccountIds( response.Profile.GooglePlayAccountId, GameSession.Profile.Backend.GooglePlayAccountId );
					bool differentFacebooks = DifferentNonNullAccountIds( response.Profile.FacebookAccountId, GameSession.Profile.Backend.FacebookAccountId );

					// If any network already holds different ids on the two accounts, the
					// choose-account prompt is skipped and only a switch-or-cancel question is
					// offered.
					bool dontSwitch = differentGameCenters || differentGooglePlays || differentFacebooks;

					if ( dontSwitch )
					{
						// {1} appears twice, so both name slots show the other account's display
						// name.
						var body = string.Format( "Your {0} account is already associated with {1}. Do you want to log in as {1}?", socialNetworkName, response.Profile.DisplayName );
						UI.AlertConfirmCancel( "Already Associated", body, "OK", "Cancel",
							( bool choice ) =>
							{
								// OK associates this device with the other account; Cancel logs
								// the network out.
								if ( choice )
								{
									CoroutineKeeper.Instance().StartCoroutine( GameSession.AssociateDevice( response.DeviceAssociationToken, response.Profile.CertainAccountId,
										( BackendAuthResponse AssocAuthResponse ) =>
										{
											if ( AssocAuthResponse.Success )
											{
												savedAuthResponse = AssocAuthResponse;
												done = true;
											}
											else
											{
												doLogout = true;
												UI.Alert( "Avast!", string.Format( "Associate device failed: {0}", AssocAuthResponse.ErrorMessage ), () =>
												{
													done = true;
												} );
											}
										} ) );
								}
								else
								{
									doLogout = true;
									done = true;
								}
							} );
					}
					else
					{
						// With no conflicting ids, the choose-account prompt offers merging in
						// either direction, switching to the other account, or staying.
						var chooseAccountPromptPrefab = Resources.Load( "UI/ChooseAccountPrompt" ) as GameObject;
						var chooseAccountPromptPromptComponent = chooseAccountPromptPrefab.GetComponent<Prompt>();
						var chooseAccountPrompt = UI.CreatePrompt( chooseAccountPromptPromptComponent ) as ChooseAccountPrompt;
						chooseAccountPrompt.SetupAndShow(
							socialNetworkName,
							GameSession.Profile.Backend,
							response.Profile,
							( ChooseAccountPrompt.ChooseAccountEnum choice ) =>
							{
								// MergeToFirst keeps the current account's name in the
								// confirmation. MergePlayers gets false as its second argument
								// here and true for MergeToSecond.
								if ( choice == ChooseAccountPrompt.ChooseAccountEnum.MergeToFirst )
								{
									UI.AlertConfirmCancel(
										"Are Ye Sure?", 
										string.Format( "Only social networks will merge.  No ships, curses, captains, or funds will move.  Merge social networks to {0}?", GameSession.Profile.Backend.DisplayName ), 
										"Merge", 
										"Cancel",
										( bool confirm ) =>
										{
											if ( confirm )
											{
												CoroutineKeeper.Instance().StartCoroutine( GameSession.MergePlayers( response.DeviceAssociationToken, false, false,
													( BackendAuthResponse authResponse ) =>
													{
														if ( !authResponse.Success )
														{
															doLogout = true;
															UI.Alert( "Avast!", string.Format( "Merge players failed: {0}", authResponse.ErrorMessage ), () =>
															{
																done = true;
															} );
														}
														else
														{
															savedAuthResponse = authResponse;
															done = true;
														}
													} ) );
											}
											else
											{
												doLogout = true;
												done = true;
											}
										} );
								}
								else if ( choice == ChooseAccountPrompt.ChooseAccountEnum.MergeToSecond )
								{
									UI.AlertConfirmCancel(
										"Are Ye Sure?",
										string.Format( "Only social networks will merge.  No ships, curses, captains, or funds will move.  Merge social networks to {0}?", response.Profile.DisplayName ),
										"Merge",
										"Cancel",
										( bool confirm ) =>
									    {
									        if ( confirm )
									        {
									            CoroutineKeeper.Instance().StartCoroutine( GameSession.MergePlayers( response.DeviceAssociationToken, true, false,
									                ( BackendAuthResponse authResponse ) =>
									                        {
									                            if ( !authResponse.Success )
									                            {
									                                doLogout = true;
																	UI.Alert( "Avast!",
																		string.Format( "Merge players failed: {0}",
																			authResponse.ErrorMessage ),
																		() => { done = true; } );
																} else {
																	savedAuthResponse = authResponse;
																	done = true;
																}
															} ) );
										} else {
											doLogout = true;
											done = true;
										}
									} );
								} else if ( choice == ChooseAccountPrompt.ChooseAccountEnum.SwitchToSecond ) {
									// Switching associates this device with the other account
									// without a confirmation step.
									CoroutineKeeper.Instance().StartCoroutine( GameSession.AssociateDevice( response.DeviceAssociationToken, response.Profile.CertainAccountId,
										( BackendAuthResponse authResponse ) =>
										{
											if ( authResponse.Success )
											{
												savedAuthResponse = authResponse;
												done = true;
											}
											else
											{
												doLogout = true;
												UI.Alert( "Avast!", string.Format( "Associate device failed: {0}", authResponse.ErrorMessage ), () =>
												{
													done = true;
												} );
											}
										} ) );
								} else {
									// Any other choice keeps the current account and sets the
									// logout flags only once the alert is dismissed.
									UI.Alert( "Aye", string.Format( "Staying with {0}", GameSession.Profile.Backend.DisplayName ), () =>
									{
										doLogout = true;
										done = true;
									} );
								}
							} );
					}
				}
			}
			else
			{
				// Any refusal reason other than an existing association logs the network out
				// without a prompt.
				doLogout = true;
				done = true;
			}
		}
		else
		{
			done = true;
		}

		// Below calls opened the Choose Account prompt. Hold here until the current social network login
		// gets linked with an account. When we come through here and deal with the reauth and logout case,
		// 'done' will be set to true and doLogout will be true as well.
		while ( !done && !doLogout ) // note: the "doLogout" check is a hack to prevent infinite loop in weird error case (new account + two facebook accounts?)
		{
			// Ends as soon as either flag is set. This is why failure paths that set doLogout
			// before their alert closes move on to logout right away.
			yield return new WaitForEndOfFrame();
		}

		// Reauthentication runs before the logout step, so a successful association is applied
		// even on a path that also logs out.
		if ( savedAuthResponse != null )
		{
			yield return CoroutineKeeper.Instance().StartCoroutine( HandleReauthResponse( savedAuthResponse ) );
		}
		if ( doLogout )
		{
			// The network is chosen by matching the brand-name string passed in. No match skips
			// logout, and done keeps its current value.
			ISocialNetwork network = null;
			if ( socialNetworkName == SocialNetworkFacebook.Instance.GetBrandName() )
			{
				network = SocialNetworkFacebook.Instance;
			}
			else if ( socialNetworkName == SocialNetworkGameCenter.Instance.GetBrandName() )
			{
				network = SocialNetworkGameCenter.Instance;
			}
			else if ( socialNetworkName == SocialNetworkGooglePlay.Instance.GetBrandName() )
			{
				network = SocialNetworkGooglePlay.Instance;
			}


			if ( network != null )
			{
				// Reset so the final loop waits for the logout callback, or for its failure alert
				// to be dismissed.
				done = false;

				yield return CoroutineKeeper.Instance().StartCoroutine(
					network.Logout( ( string logoutErrorMessage ) =>
						{
							if ( !string.IsNullOrEmpty( logoutErrorMessage ) )
							{
								UI.Alert(
									"Avast!",
									string.Format( "{0} logout failed. Check your Internet connection and try again.", socialNetworkName ),
									() => { done = true; } );
							}
							else
							{
								done = true;
							}
						} ) );
			}
		}

		// The final hold until done is set again, either by the logout callback or by an earlier
		// alert's dismiss callback.
		while ( !done )
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Clears the current session, applies the new auth response, and, if the backend reports a
	/// newly created player, shows the player-created prompt. The error message that
	/// HandleAuthResponse outputs is not read here.
	/// </summary>
	static IEnumerator HandleReauthResponse( BackendAuthResponse response )
	{
		string errorMessage;

		// Invalidate runs first so the new auth response is applied to a cleared session rather
		// than merged into the old one.
		GameSession.Invalidate( false );
		GameSession.HandleAuthResponse( response, true, out errorMessage );

		// Went through association, so show crew selection or whatever
		if ( response.PlayerCreated )
		{
			// Have not dealt with crew and ships, so show special "player created" prompt
			var newPlayerPrompt = UI.CreatePromptAndShow( Singleton<Frontend>.Instance.PlayerCreatedPrompt ) as Prompt;
			// Returns only after the player-created prompt closes, so callers up the chain resume
			// after it is gone.
			yield return CoroutineKeeper.Instance().StartCoroutine( UI.WaitForPromptToGoAway( newPlayerPrompt ) );
		}
	}
}
