/*
 * Builds and maintains a scrollable list of the player's games. Rows for saved local games
 * (pass-and-play and AI skirmish) come first, followed by rows for the online game headers in
 * GameSession.GameList; each row is a GameVisual whose drop menu offers buttons chosen by the
 * game's state. Start, OnFlowPopped and the pull-to-refresh gesture all lead to
 * CreateGameListVisuals, which clears and rebuilds every row; a network refresh first fetches the
 * list in a coroutine, and m_rebuildingList keeps refreshes from overlapping. Button callbacks
 * show a loading prompt, wait for a backend callback, then launch a game or refresh the list.
 * Opening a row slides the rows below it down, and m_isExpanding blocks a second open or close
 * until the first finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Panel that owns the game rows; m_Games is the record used to destroy them on each rebuild and to
/// find an already open row.
/// </summary>
public class GameListPanel : Panel
{
	[SerializeField]
	private GameVisual m_gameVisualPrefab;
	
	[SerializeField]
	private GameListDropMenu m_dropMenuPrefab;
	
	[SerializeField]
	private UIGrid m_grid;
	
	[SerializeField]
	private UIDraggablePanel m_DragPanel;
	
	[SerializeField]
	private GameObject m_refreshNode;
	
	/// <summary>
	/// Its world-space y is the pull distance: below it, the refresh node is pinned and releasing
	/// the drag triggers a refresh (see Update).
	/// </summary>
	[SerializeField]
	private GameObject m_refreshThreshold;
	
	/// <summary>
	/// The pull-down label shows only while the refresh node's world y is below this object's y.
	/// </summary>
	[SerializeField]
	private GameObject m_hideLabelThreshold;
	
	[SerializeField]
	private UISprite m_refreshSprite;
	
	[SerializeField]
	private UILabel m_refreshLabel;
	
	[SerializeField]
	private Animation m_refreshingSpinnerHolderAnim;
	
	/// <summary>
	/// Easing for row expansion in MoveListDown, mapping time progress 0..1 to distance progress.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_slideDownCurve;
	
	/// <summary>
	/// Easing for the short press-down tween on a row's ButtonOffset in ExpandGame.
	/// </summary>
	[SerializeField]
	private AnimationCurve m_gameListPressCurve;
	
	[SerializeField]
	private GameList_HideAndShowPullDownLabel m_refreshObjects;
	
	/// <summary>
	/// True from the start of a network refresh until CreateGameListVisuals finishes; it blocks
	/// overlapping refreshes, the pull logic in Update, and opening or closing rows.
	/// </summary>
	private bool m_rebuildingList;
	
	/// <summary>
	/// Drag panel's pressed state from the previous frame, compared in Update to detect the
	/// release.
	/// </summary>
	private bool m_wasDragging;
	
	/// <summary>
	/// Armed by Update while the list is pulled past the threshold; invoked once on release and
	/// then cleared.
	/// </summary>
	private Action m_onDragRelease;
	
	[SerializeField]
	private string m_newGameButtonSpriteName = "Button_NewGame";
	
	/// <summary>
	/// Rows in creation order; AddGameToList names each row by its count here, so MoveListDown can
	/// sort the grid's children by name.
	/// </summary>
	private List<GameObject> m_Games = new List<GameObject>();
	
	/// <summary>
	/// If the last list fetch is older than this when Start runs, the list is fetched again rather
	/// than drawn from cache.
	/// </summary>
	private readonly TimeSpan TimeBeforeMandatoryNetworkRefresh = TimeSpan.FromMinutes(3.0);
	
	/// <summary>
	/// Set by ExpandGame and cleared when the open or close coroutine completes, or when the list
	/// is rebuilt, so taps during an animation are ignored.
	/// </summary>
	private bool m_isExpanding;
	
	public GameListPanel()
	{
	}
	
	public void Start()
	{
		// Fetches only when the cached list is stale and the session is on the live backend.
		// Example: a fetch 5 minutes ago plus 3 minutes lands 2 minutes in the past, so a
		// connected client fetches again.
		if (GameSession.LastGameListTime + this.TimeBeforeMandatoryNetworkRefresh < DateTimeOffset.UtcNow && GameSession.IsConnectedToLiveBackend())
		{
			this.RefreshListFromNetwork();
		}
		else
		{
			this.InitializeGameList();
		}
	}
	
	private void OnEnable()
	{
		// The spinner belongs to a network refresh, so it starts hidden each time the panel is
		// enabled.
		this.m_refreshingSpinnerHolderAnim.gameObject.SetActive(false);
	}
	
	public void OnFlowPopped()
	{
		// Restores the pull-down hint and rebuilds rows from cached data, without a network call.
		this.m_refreshObjects.ShowLabel();
		this.InitializeGameList();
	}
	
	private void InitializeGameList()
	{
		this.CreateGameListVisuals();
		this.m_grid.Reposition();
	}
	
	private void Update()
	{
		// Release edge: pressed last frame, not pressed now. The armed action runs once and is
		// cleared, so a later release does nothing unless Update arms it again.
		if (this.m_wasDragging && !this.m_DragPanel.isPressed)
		{
			if (this.m_onDragRelease != null)
			{
				this.m_onDragRelease();
			}
			this.m_onDragRelease = null;
		}
		this.m_wasDragging = this.m_DragPanel.isPressed;
		// While rebuilding, the refresh node stays where it is and no new refresh can be armed.
		if (!this.m_rebuildingList)
		{
			// The refresh node follows the grid, so dragging the list moves it too.
			this.m_refreshNode.transform.position = this.m_grid.transform.position;
			// Once the grid's y drops below the threshold, the node is pinned there, the arrow
			// sprite turns, and a refresh is armed for release.
			if (this.m_refreshNode.transform.position.y < this.m_refreshThreshold.transform.position.y)
			{
				this.m_refreshNode.transform.position = this.m_refreshThreshold.transform.position;
				this.m_refreshSprite.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
				this.m_onDragRelease = delegate()
				{
					// Online, the list is fetched from the network; otherwise it is rebuilt from
					// cached data.
					GameSession.IfOnline(new Action(this.RefreshListFromNetwork), new Action(this.CreateGameListVisuals), true);
				};
			}
			else
			{
				this.m_refreshSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
				// Not pulled far enough: the arrow is reset, the drag scale's y is restored to 1,
				// and the refresh is disarmed so releasing here does nothing.
				this.m_DragPanel.scale.y = 1f;
				this.m_onDragRelease = null;
			}
			this.m_refreshLabel.gameObject.SetActive(this.m_refreshNode.transform.position.y < this.m_hideLabelThreshold.transform.position.y);
		}
	}
	
	public void RefreshListFromNetwork()
	{
		// Repeated calls during a refresh do nothing; the flag is cleared at the end of
		// CreateGameListVisuals.
		if (!this.m_rebuildingList)
		{
			this.m_rebuildingList = true;
			base.StartCoroutine(this.RefreshListFromNetworkCoroutine());
		}
	}
	
	public void RefreshListFromCachedGames()
	{
		// Skipped while a network refresh is running, because that refresh rebuilds the rows
		// itself when it finishes.
		if (!this.m_rebuildingList)
		{
			this.CreateGameListVisuals();
		}
	}
	
	private IEnumerator RefreshListFromNetworkCoroutine()
	{
		this.m_refreshingSpinnerHolderAnim.gameObject.SetActive(true);
		this.m_refreshingSpinnerHolderAnim.Play("UI_Server_Connect_Pulldown");
		// Runs the fetch on CoroutineKeeper's instance and waits for it to finish. The callback
		// ignores the response; the rows are then built from GameSession.GameList.
		yield return CoroutineKeeper.Instance().StartCoroutine(GameSession.GetGameList(false, true, delegate(BackendGames response)
		{
		}));
		this.CreateGameListVisuals();
		yield break;
	}
	
	private void CreateGameListVisuals()
	{
		// The top-right new-game button is registered again on every rebuild, pointing at
		// OnNewGamePressed.
		Singleton<AobPanelManager>.Instance.ActivateTopRightButtonAndRegisterCallback(this.m_newGameButtonSpriteName, new Action(this.OnNewGamePressed));
		// Checks the pass-and-play save for an unfinished game (no WinnerId). The array holds only
		// that one bundle, which is null when no save exists.
		bool hasUnfinishedPassAndPlay = false;
		foreach (GameDataBundle gameDataBundle in new GameDataBundle[]
		{
			GameSession.GetLocalGameData(GameSession.GetPassAndPlaySavePath())
		})
		{
			if (gameDataBundle != null && gameDataBundle.Header.WinnerId == null)
			{
				hasUnfinishedPassAndPlay = true;
				break;
			}
		}
		// The new-game button is highlighted only when there is nothing else to act on: no
		// unfinished pass-and-play game, no active games and no received challenges.
		Singleton<AobPanelManager>.Instance.SetTopRightButtonHighlight(!hasUnfinishedPassAndPlay && GameSession.NumActiveGamesAvailable() == 0 && GameSession.NumChallengesRecieved() == 0);
		// Rows are rebuilt from scratch: the pass-and-play save, then the skirmish save, then
		// online headers in list order.
		this.ClearGameList();
		this.AddPassAndPlayGame(GameSession.GetPassAndPlaySavePath(), GameModeEnum.PassAndPlay);
		this.AddPassAndPlayGame(GameSession.GetAISavePath(), GameModeEnum.Skirmish);
		foreach (BackendGameHeader header in GameSession.GameList)
		{
			this.AddOnlineGame(header);
		}
		this.m_grid.Reposition();
		// The spinner's retract animation plays only when this rebuild ends a network refresh.
		if (this.m_rebuildingList)
		{
			this.m_refreshingSpinnerHolderAnim.Play("UI_Server_Connect_Up");
		}
		GameSession.CheckPlayerProgression(null);
		// Clearing both flags ends any refresh and unblocks row expansion; any row that was
		// animating has just been destroyed.
		this.m_rebuildingList = false;
		this.m_isExpanding = false;
	}
	
	public void OnNewGamePressed()
	{
		Singleton<AobPanelManager>.Instance.CreateAndPushFlow(Singleton<AobPanelManager>.Instance.PanelPrefabs.Games_New);
	}
	
	/// <summary>
	/// Overload taking a component prefab; it instantiates that component's GameObject.
	/// </summary>
	private T AddGameToList<T>(T prefab) where T : Component
	{
		return this.AddGameToList<T>(prefab.gameObject);
	}
	
	private T AddGameToList<T>(GameObject prefab) where T : Component
	{
		// Instantiates the prefab under the grid, records it, and names it with a zero-padded
		// count: the third row becomes "003 - Game". Name order matches creation order for up to
		// 999 rows, and MoveListDown relies on that.
		GameObject gameObject = NGUITools.AddChild(this.m_grid.gameObject, prefab);
		this.m_Games.Add(gameObject);
		gameObject.name = string.Format("{0:D3} - Game", this.m_Games.Count);
		// GetComponent gives null if the new row lacks T.
		T component = gameObject.GetComponent<T>();
		return component;
	}
	
	private void ClearGameList()
	{
		foreach (GameObject gameObject in this.m_Games)
		{
			// Detaching first takes the row out of the grid at once. Destroy only takes effect at
			// the end of the frame, so the Reposition below would otherwise still see the old
			// rows.
			gameObject.transform.parent = null;
			UnityEngine.Object.Destroy(gameObject);
		}
		this.m_Games.Clear();
		this.m_grid.Reposition();
	}
	
	private void AddPassAndPlayGame(string localDataPath, GameModeEnum mode)
	{
		// A row is added only if a save loads from the path; a missing save adds nothing.
		GameDataBundle bundle = GameSession.GetLocalGameData(localDataPath);
		if (bundle != null)
		{
			// Launches the captured local bundle; the header argument is ignored.
			Action<BackendGameHeader> onPlayClicked = delegate(BackendGameHeader header)
			{
				SceneLoader.LaunchGame(bundle);
			};
			GameListPanel.GameListButtonData playButton = new GameListPanel.GameListButtonData
			{
				Label = LocalizationManager.Instance.GetString("GameListPanel_Play"),
				SpriteName = "Button_Play",
				OnClicked = onPlayClicked
			};
			GameListPanel.GameListButtonData deleteButton = new GameListPanel.GameListButtonData();
			deleteButton.Label = LocalizationManager.Instance.GetString("GameListPanel_DeleteGameButton");
			deleteButton.SpriteName = "Button_Trash";
			// Asks for confirmation, then deletes the save file and rebuilds so the row
			// disappears. If the file is already gone, nothing happens.
			deleteButton.OnClicked = delegate(BackendGameHeader header)
			{
				UI.AlertConfirmCancel("title_avast", "GameListPanel_DeleteGameConfirmationText", "Delete", "Cancel", delegate(bool choice)
				{
					if (choice && File.Exists(localDataPath))
					{
						File.Delete(localDataPath);
						this.CreateGameListVisuals();
					}
				});
			};
			// Unfinished game (no winner): tapping the row plays it, and the menu offers Play and
			// Delete. Finished game: the row itself has no play action, and the menu offers
			// Replay, which relaunches the same bundle, plus Delete.
			if (bundle.Header.WinnerId == null)
			{
				GameVisual gameVisual = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
				gameVisual.Initialize(bundle.Header, mode, onPlayClicked, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
				{
					playButton,
					deleteButton
				});
			}
			else
			{
				// The replay button's default OnPlayPressed fetches an online game, so its action
				// is replaced with the local launch.
				GameListPanel.GameListButtonData gameListButtonData = this.CreateReplayButton();
				gameListButtonData.OnClicked = onPlayClicked;
				GameVisual gameVisual2 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
				gameVisual2.Initialize(bundle.Header, mode, null, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
				{
					gameListButtonData,
					deleteButton
				});
			}
		}
	}
	
	private void AddOnlineGame(BackendGameHeader backendGame)
	{
		// For a pending challenge, the sender can only withdraw it, and withdrawing declines it.
		// The recipient can accept by tapping the row or pressing Accept, or can decline.
		if (backendGame.PendingChallenge)
		{
			if (backendGame.IsChallengerLocal)
			{
				GameVisual gameVisual = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
				gameVisual.Initialize(backendGame, GameModeEnum.FriendMatch, null, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
				{
					this.CreateDeleteChallengeButton()
				});
			}
			else
			{
				GameVisual gameVisual2 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
				gameVisual2.Initialize(backendGame, GameModeEnum.FriendMatch, new Action<BackendGameHeader>(this.OnChallengeAccepted), new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
				{
					this.CreateChallengeAcceptedButton(),
					this.CreateChallengeDeclinedButton()
				});
			}
		}
		else
		{
			// For other games, the mode follows the ranked flag and the layout follows the status
			// as seen by the local account. Statuses not listed below add no row.
			GameModeEnum gameMode = (!backendGame.IsRankedMatch) ? GameModeEnum.FriendMatch : GameModeEnum.RankedMatch;
			BackendGameStatus displayStatus = backendGame.GetDisplayStatus(GameSession.LocalAccountId);
			switch (displayStatus)
			{
			case BackendGameStatus.Open:
				// Open game on the local account's turn: tapping the row plays it. Otherwise, past
				// turn 1 the menu also offers Replay; at turn 1 or earlier it offers only
				// Surrender and Nudge.
				if (backendGame.IsAccountTurnActive(GameSession.LocalAccountId))
				{
					GameVisual gameVisual3 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
					gameVisual3.Initialize(backendGame, gameMode, new Action<BackendGameHeader>(this.OnPlayPressed), new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
					{
						this.CreatePlayButton(),
						this.CreateSurrenderButton()
					});
				}
				else if (backendGame.TurnNumber > 1)
				{
					GameVisual gameVisual4 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
					gameVisual4.Initialize(backendGame, gameMode, null, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
					{
						this.CreateReplayButton(),
						this.CreateSurrenderButton(),
						this.CreateNudgeOpponentButton()
					});
				}
				else
				{
					GameVisual gameVisual5 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
					gameVisual5.Initialize(backendGame, gameMode, null, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
					{
						this.CreateSurrenderButton(),
						this.CreateNudgeOpponentButton()
					});
				}
				break;
			// Finished or surrendered games offer a full replay and a new challenge against the
			// same opponent.
			case BackendGameStatus.Ended:
			case BackendGameStatus.Surrendered:
			{
				GameVisual gameVisual6 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
				gameVisual6.Initialize(backendGame, gameMode, null, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
				{
					this.CreateFullGameReplayButton(),
					this.CreateChallengeButton()
				});
				break;
			}
			// Waiting for a ranked match: the only action is removing the ladder request.
			case BackendGameStatus.WaitingForRankedMatch:
			{
				GameVisual gameVisual7 = this.AddGameToList<GameVisual>(this.m_gameVisualPrefab);
				gameVisual7.Initialize(backendGame, gameMode, null, new Action<GameVisual, BackendGameHeader, IEnumerable<GameListPanel.GameListButtonData>>(this.ExpandGame), new GameListPanel.GameListButtonData[]
				{
					this.CreateRemoveChallengeButton()
				});
				break;
			}
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Every Create*Button call builds a new data object, so rows never share button data.
	/// </summary>
	private GameListPanel.GameListButtonData CreatePlayButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_Play"),
			SpriteName = "Button_Play",
			OnClicked = new Action<BackendGameHeader>(this.OnPlayPressed)
		};
	}
	
	private GameListPanel.GameListButtonData CreateSurrenderButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_SurrenderButton"),
			SpriteName = "Button_Surrender",
			OnClicked = new Action<BackendGameHeader>(this.OnSurrenderPressed)
		};
	}
	
	private GameListPanel.GameListButtonData CreateRemoveChallengeButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_RemoveButton"),
			SpriteName = "Button_Surrender",
			OnClicked = new Action<BackendGameHeader>(this.OnRemoveChallenge)
		};
	}
	
	private GameListPanel.GameListButtonData CreateChallengeAcceptedButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_AcceptButton"),
			SpriteName = "Button_Play",
			OnClicked = new Action<BackendGameHeader>(this.OnChallengeAccepted)
		};
	}
	
	private GameListPanel.GameListButtonData CreateChallengeDeclinedButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_DeclineButton"),
			SpriteName = "Button_Exit",
			OnClicked = new Action<BackendGameHeader>(this.OnChallengeDeclined)
		};
	}
	
	/// <summary>
	/// Withdrawing a sent challenge uses the same decline call as refusing a received one.
	/// </summary>
	private GameListPanel.GameListButtonData CreateDeleteChallengeButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_DeleteButton"),
			SpriteName = "Button_Trash",
			OnClicked = new Action<BackendGameHeader>(this.OnChallengeDeclined)
		};
	}
	
	/// <summary>
	/// Replay goes through OnPlayPressed, so the game loads in friend or ranked mode, not
	/// GameModeEnum.Replay.
	/// </summary>
	private GameListPanel.GameListButtonData CreateReplayButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_CreateReplayButton"),
			SpriteName = "Button_Replay",
			OnClicked = new Action<BackendGameHeader>(this.OnPlayPressed)
		};
	}
	
	/// <summary>
	/// Unlike CreateReplayButton, this button opens the game in GameModeEnum.Replay.
	/// </summary>
	private GameListPanel.GameListButtonData CreateFullGameReplayButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_ViewGameButton"),
			SpriteName = "Button_Replay",
			OnClicked = new Action<BackendGameHeader>(this.OnReplayPressed)
		};
	}
	
	private GameListPanel.GameListButtonData CreateNudgeOpponentButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_NudgeOpponentButton"),
			SpriteName = "Button_Nudge",
			OnClicked = new Action<BackendGameHeader>(this.OnNudgeOpponentPressed)
		};
	}
	
	private GameListPanel.GameListButtonData CreateChallengeButton()
	{
		return new GameListPanel.GameListButtonData
		{
			Label = LocalizationManager.Instance.GetString("GameListPanel_ChallengeButton"),
			SpriteName = "Button_NewGame",
			OnClicked = new Action<BackendGameHeader>(this.OnChallengePressed)
		};
	}
	
	private void OnPlayPressed(BackendGameHeader backendGame)
	{
		// The ranked flag picks the launch mode; GetGame fetches the game data itself.
		GameModeEnum mode = (!backendGame.IsRankedMatch) ? GameModeEnum.FriendMatch : GameModeEnum.RankedMatch;
		base.StartCoroutine(this.GetGame(backendGame, mode));
	}
	
	private void OnReplayPressed(BackendGameHeader backendGame)
	{
		base.StartCoroutine(this.GetGame(backendGame, GameModeEnum.Replay));
	}
	
	private void OnSurrenderPressed(BackendGameHeader backendGame)
	{
		// Nothing is sent unless the player confirms.
		UI.AlertConfirmCancel("title_avast", "GameListPanel_SurrenderConfirmationText", "Surrender", "Cancel", delegate(bool choice)
		{
			if (choice)
			{
				base.StartCoroutine(this.Surrender(backendGame));
			}
		});
	}
	
	private void OnNudgeOpponentPressed(BackendGameHeader backendGame)
	{
		// Targets the first opponent of the local account; a null player entry shows an error
		// alert instead.
		AccountId firstOpponentOf = backendGame.GetFirstOpponentOf(GameSession.LocalAccountId);
		BackendPlayer backendPlayer = backendGame.Players[firstOpponentOf];
		if (backendPlayer != null)
		{
			base.StartCoroutine(this.NudgeOpponent(backendPlayer));
		}
		else
		{
			UI.Alert("title_avast", "GameListPanel_NudgeOpponentErrorText", null);
		}
	}
	
	private void OnChallengePressed(BackendGameHeader backendGame)
	{
		// Starts a new challenge against the first opponent of this game, or shows an error if
		// that player entry is null.
		AccountId firstOpponentOf = backendGame.GetFirstOpponentOf(GameSession.LocalAccountId);
		BackendPlayer backendPlayer = backendGame.Players[firstOpponentOf];
		if (backendPlayer != null)
		{
			MatchBuilder matchBuilder = new ChallengeMatchBuilder(backendPlayer, false);
			matchBuilder.Initialize();
		}
		else
		{
			UI.Alert("title_avast", "GameListPanel_ChallengePlayerErrorText", null);
		}
	}
	
	private IEnumerator NudgeOpponent(BackendPlayer opponent)
	{
		LoadingPrompt loadingPrompt = UI.Loading("title_avast", "GameListPanel_NudgingPromptText");
		BackendImpl.NudgeOpponentResponse responseComponent = null;
		bool isDone = false;
		// The prompt stays open while the coroutine checks once per frame for the backend callback
		// to set isDone.
		GameSession.NudgeOpponent(opponent, delegate(BackendImpl.NudgeOpponentResponse response)
		{
			responseComponent = response;
			isDone = true;
		});
		while (!isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		loadingPrompt.Close();
		// A failed nudge only closes the prompt; success shows a confirmation alert.
		if (!responseComponent.Success)
		{
			yield break;
		}
		UI.Alert("title_yarr", "GameListPanel_NudgeSucceeded", null);
		yield break;
	}
	
	private IEnumerator Surrender(BackendGameHeader backendGame)
	{
		LoadingPrompt surrenderingPromptComponent = UI.Loading("title_avast", "GameListPanel_SurrenderingPromptText");
		// Sends the profile's counters and unreported achievement progress to the backend along
		// with the game id.
		BackendAchievementProgress achievementReport = new BackendAchievementProgress(GameSession.Profile.Backend.Counters, GameSession.Achievements.UnreportedProgress);
		BackendGameResponse surrenderGameResponse = null;
		bool isDone = false;
		GameSession.SurrenderGame(backendGame.GameId, achievementReport, delegate(BackendGameResponse response)
		{
			surrenderGameResponse = response;
			isDone = true;
		});
		while (!isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		surrenderingPromptComponent.Close();
		// Success needs a returned header, whose results update the local profile before the list
		// is fetched again. Any failure shows the backend's error message and skips the refresh.
		if (surrenderGameResponse.Success && surrenderGameResponse.GameHeader != null)
		{
			GameSession.InitProfileFromBackendRedeemGameResponse(surrenderGameResponse.GameHeader.Results);
		}
		else
		{
			UI.Alert("Avast!", surrenderGameResponse.ErrorMessage, null);
			yield break;
		}
		this.RefreshListFromNetwork();
		yield break;
	}
	
	private void OnNotYourTurnPlayPressed(BackendGameHeader backendGame)
	{
		UI.Alert("title_avast", "GameListPanel_NotYourTurnAlertText", null);
	}
	
	private void OnSearchingForRankedMatchPressed(GameVisual gameVisual, BackendGameHeader header, IEnumerable<GameListPanel.GameListButtonData> buttons)
	{
		UI.Alert("title_avast", "GameListPanel_SearchingForMatchAlertText", null);
	}
	
	private void OnWaitingForFriendResponse(BackendGameHeader backendGame)
	{
		UI.Alert("title_avast", "GameListPanel_WaitingForFriendAlertText", null);
	}
	
	private IEnumerator GetGame(BackendGameHeader header, GameModeEnum mode)
	{
		// Shows a loading prompt, waits for the full game from the backend, then launches it from
		// the returned header and blob.
		LoadingPrompt loadingPrompt = UI.Loading("GameListPanel_GameLoadingTitle", "GameListPanel_GameLoadingText");
		BackendGameResponse backendResponse = null;
		yield return StartCoroutine(this.GetGameFromNetwork(header, delegate(BackendGameResponse response)
		{
			backendResponse = response;
		}));
		loadingPrompt.Close();
		// A failed fetch only closes the prompt.
		if (!backendResponse.Success)
		{
			yield break;
		}
		BackendGameHeader headerToUse = backendResponse.GameHeader;
		byte[] rawDataToUse = backendResponse.Blob;
		// Replaces the local player's display name in the fetched header with the profile's
		// current one before launching.
		if (headerToUse.Players.ContainsKey(GameSession.LocalAccountId))
		{
			BackendPlayer backendPlayer = headerToUse.Players[GameSession.LocalAccountId];
			backendPlayer.DisplayName = GameSession.Profile.Backend.DisplayName;
		}
		SceneLoader.LaunchGame(new GameDataBundle(rawDataToUse, headerToUse, mode));
		yield break;
	}
	
	private IEnumerator GetGameFromNetwork(BackendGameHeader header, Action<BackendGameResponse> onGameAcquired)
	{
		BackendGameResponse backendResponse = null;
		// Runs the request on CoroutineKeeper's instance and waits for it to finish, then passes
		// the response captured by the callback to the caller.
		yield return CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetGame(GameSession.SessionId, header.GameId, DateTimeOffset.MinValue, true, delegate(BackendGameResponse response)
		{
			backendResponse = response;
		}));
		onGameAcquired(backendResponse);
		yield break;
	}
	
	private void OnChallengeAccepted(BackendGameHeader gameHeader)
	{
		// AcceptChallengeMatchBuilder takes over acceptance; this panel does nothing further.
		AcceptChallengeMatchBuilder matchBuilder = new AcceptChallengeMatchBuilder(gameHeader);
		matchBuilder.Initialize();
	}
	
	public void OnChallengeDeclined(BackendGameHeader gameHeader)
	{
		LoadingPrompt loadingPrompt = UI.Loading("GameListPanel_DecliningChallengeLoadingTitle", "GameListPanel_DecliningChallengeLoadingText");
		// The result is handled only once the loading prompt is done. Known failure reasons get
		// their own alerts and others get a generic one; the games list is refreshed through the
		// panel manager whether the call succeeded or not.
		GameSession.DeclineChallenge(gameHeader, delegate(bool success, string reason)
		{
			loadingPrompt.PerformWhenDone(delegate
			{
				if (!success)
				{
					if ("AlreadyDeclined" == reason)
					{
						UI.Alert("GameListPanel_AlreadyDeclinedAlertTitle", "GameListPanel_AlreadyDeclinedAlertText", null);
					}
					else if ("AlreadyAccepted" == reason)
					{
						UI.Alert("GameListPanel_AlreadyAcceptedAlertTitle", "GameListPanel_AlreadyAcceptedAlertText", null);
					}
					else
					{
						UI.Alert("title_arrrg", "GameListPanel_UnableToDeclineAlertText", null);
					}
				}
				Singleton<AobPanelManager>.Instance.RefreshGamesList();
			});
		});
	}
	
	public void OnRemoveChallenge(BackendGameHeader gameHeader)
	{
		LoadingPrompt loadingPrompt = UI.Loading("GameListPanel_RemovingLadderRequestLoadingTitle", "GameListPanel_RemovingLadderRequestLoadingText");
		// The ladder request id is the game id's string form. The response is not inspected, and
		// the list is refreshed once the prompt is done.
		LadderRequestId ladderRequestId = new LadderRequestId(gameHeader.GameId.ToString());
		GameSession.RemoveLadderRequest(ladderRequestId, delegate(BackendRemoveLadderMatchResponse response)
		{
			loadingPrompt.PerformWhenDone(delegate
			{
				Singleton<AobPanelManager>.Instance.RefreshGamesList();
			});
		});
	}
	
	private void ShowGameCancelledNotification()
	{
		// CreateGameListVisuals is passed as the alert's callback.
		UI.Alert("GameListPanel_GameCancelledAlertTitle", "GameListPanel_GameCancelledAlertText", new Action(this.CreateGameListVisuals));
	}
	
	private void ExpandGame(GameVisual gameVisual, BackendGameHeader gameHeader, IEnumerable<GameListPanel.GameListButtonData> buttons)
	{
		// Taps are ignored while another open or close is running; onComplete or a list rebuild
		// clears the flag.
		if (this.m_isExpanding)
		{
			return;
		}
		// Press feedback: the row's button offset moves 20 units down over 0.2 seconds, eased by
		// m_gameListPressCurve.
		TweenPosition tweenPosition = TweenPosition.Begin(gameVisual.ButtonOffset, 0.2f, gameVisual.ButtonOffset.transform.position + Vector3.down * 20f);
		tweenPosition.animationCurve = this.m_gameListPressCurve;
		this.m_isExpanding = true;
		Action onComplete = delegate()
		{
			this.m_isExpanding = false;
		};
		// Toggles the row: a closed row opens with the given buttons, an open row closes.
		if (!gameVisual.IsGameExpanded)
		{
			base.StartCoroutine(this.OpenGame(gameVisual, gameHeader, buttons, onComplete));
		}
		else
		{
			base.StartCoroutine(this.CloseGame(gameVisual, onComplete));
		}
	}
	
	private IEnumerator OpenGame(GameVisual gameVisual, BackendGameHeader gameHeader, IEnumerable<GameListPanel.GameListButtonData> buttons, Action onComplete)
	{
		// During a rebuild, opening does nothing and onComplete is not called, so m_isExpanding
		// stays set until CreateGameListVisuals clears it.
		if (!this.m_rebuildingList)
		{
			bool ready = true;
			// Looks for another open row; if there is one, it closes alongside this opening, and
			// ready stays false until that close finishes.
			GameVisual alreadyOpenGame = (from obj in this.m_Games
			select obj.GetComponent<GameVisual>()).FirstOrDefault((GameVisual game) => game != null && game.IsGameExpanded);
			if (alreadyOpenGame != null)
			{
				ready = false;
				base.StartCoroutine(this.CloseGame(alreadyOpenGame, delegate()
				{
					ready = true;
				}));
			}
			// The drop menu is created under the row before the slide, so MoveListDown positions
			// it as the row expands.
			GameListDropMenu dropMenu = NGUITools.AddChild(gameVisual.gameObject, this.m_dropMenuPrefab.gameObject).GetComponent<GameListDropMenu>();
			dropMenu.Initialize(gameHeader, buttons);
			gameVisual.DropMenu = dropMenu;
			// Slides to an expansion of 325 units, then waits for the other row to close before
			// marking this one open and showing the menu labels that MoveListDown hid.
			yield return base.StartCoroutine(this.MoveListDown(gameVisual, 325f));
			while (!ready)
			{
				yield return new WaitForEndOfFrame();
			}
			gameVisual.IsGameExpanded = true;
			// Passing true includes inactive labels, which is needed because MoveListDown
			// deactivated them.
			foreach (UILabel label in dropMenu.GetComponentsInChildren<UILabel>(true))
			{
				label.gameObject.SetActive(true);
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}
		yield break;
	}
	
	private IEnumerator CloseGame(GameVisual gameVisual, Action onComplete)
	{
		if (!this.m_rebuildingList)
		{
			// Collapses to zero first, then marks the row closed and destroys its menu.
			yield return base.StartCoroutine(this.MoveListDown(gameVisual, 0f));
			gameVisual.IsGameExpanded = false;
			if (gameVisual.DropMenu != null)
			{
				UnityEngine.Object.Destroy(gameVisual.DropMenu.gameObject);
			}
			if (onComplete != null)
			{
				onComplete();
			}
		}
		yield break;
	}
	
	private IEnumerator MoveListDown(GameVisual visual, float destination)
	{
		// Menu labels stay hidden for the whole slide; OpenGame turns them back on, and CloseGame
		// destroys the menu.
		if (visual.DropMenu != null)
		{
			foreach (UILabel label in visual.DropMenu.GetComponentsInChildren<UILabel>())
			{
				label.gameObject.SetActive(false);
			}
		}
		// If the row is not among the grid's children, visualIndex stays int.MaxValue and no row
		// is repositioned.
		int visualIndex = int.MaxValue;
		float origin = float.MinValue;
		List<Transform> sortedGames = new List<Transform>();
		foreach (Transform item in this.m_grid.transform)
		{
			sortedGames.Add(item);
		}
		// Sorting by the zero-padded names from AddGameToList puts the rows in creation order,
		// which is their order in the list.
		sortedGames.Sort((Transform a, Transform b) => a.name.CompareTo(b.name));
		for (int i = 0; i < sortedGames.Count; i++)
		{
			if (sortedGames[i] == visual.transform)
			{
				visualIndex = i;
				origin = visual.ExpansionAmount;
				break;
			}
		}
		// Sets the animated row's expansion for progress t, then places each row after it at
		// -(cellHeight * j + expansion of rows 0..j-1). Example: with cellHeight 100 and row 1
		// expanded by 325, row 3 lands at y = -(300 + 325) = -625.
		Action<float> PositionGames = delegate(float t)
		{
			t = Mathf.Clamp01(t);
			// Eased interpolation: going from 0 to 325 with a curve value of 0.5 gives 162.5.
			visual.ExpansionAmount = origin + (destination - origin) * this.m_slideDownCurve.Evaluate(t);
			if (visual.DropMenu != null)
			{
				// Keeps the menu just below the row's expanded area, offset 200 units along z.
				visual.DropMenu.transform.localPosition = Vector3.down * visual.ExpansionAmount + Vector3.forward * 200f;
			}
			float expansionAbove = 0f;
			// Each row's offset includes the expansion of every earlier row, including the one
			// being animated.
			for (int j = 0; j < sortedGames.Count; j++)
			{
				Transform transform = sortedGames[j];
				if (j > visualIndex)
				{
					Vector3 localPosition = transform.localPosition;
					localPosition.y = -(this.m_grid.cellHeight * j + expansionAbove);
					transform.localPosition = localPosition;
				}
				GameVisual gameVisual = transform.GetComponent<GameVisual>();
				if (gameVisual != null)
				{
					expansionAbove += gameVisual.ExpansionAmount;
				}
			}
		};
		// Duration grows with distance at 1000 units per second: opening from 0 to 325 takes 0.325
		// s. A zero-distance move skips the loop and only snaps to the final layout.
		float totalTime = Mathf.Abs(origin - destination) / 1000f;
		for (float timer = 0f; timer < totalTime; timer += Time.deltaTime)
		{
			float t = timer / totalTime;
			PositionGames(t);
			yield return new WaitForEndOfFrame();
		}
		// The final call at t = 1 lands exactly on the destination, however the frame times fell.
		PositionGames(1f);
		yield break;
	}
	
	/// <summary>
	/// One drop-menu button: a localized label, a sprite name, and an action that takes a game
	/// header.
	/// </summary>
	public class GameListButtonData
	{
		public string Label;
		
		public string SpriteName;
		
		public Action<BackendGameHeader> OnClicked;
	}
}
