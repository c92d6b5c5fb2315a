/*
 * Human-turn state for the tutorial. It builds card instances from item ids, keeps music silent
 * while active and passes every tap and double tap through a validator that the current step
 * registers. Reset runs before each step and clears both validators, so taps are dropped until the
 * new step registers one. Reset also locks camera panning and binds the menu button to an exit
 * prompt. SimulateTap lets steps send taps through the same checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialState : HumanTurn
{
    public delegate bool TapValidationDelegate(BaseTile tile, ISelectable tappedSelectable);

    protected TapValidationDelegate m_tapValidator;
    protected TapValidationDelegate m_doubleTapValidator;
    protected readonly string[] m_cardItemIDs;

    public TutorialState(string[] cardItemIDs, Camera pointerCamera)
        : base(TurnDefinition.CreateEmptyTurn(0, 0), TurnDefinition.CreateEmptyTurn(0, 0), null, null)
    {
        m_cardItemIDs = cardItemIDs;
        PointerCamera = pointerCamera;
    }

    public int PlayerIndex { get; set; }
    public List<CardInstance> Cards { get; private set; }
    public Camera PointerCamera { get; private set; }

    public override void Initialize()
    {
        base.Initialize();

        Singleton<UIManager>.Instance.CardDockUI.ClearDock();
        // The card dispenser is reset before the cards are rebuilt. Each id is looked up in the
        // faction database's default deck in order, so Cards[i] matches m_cardItemIDs[i].
        CardInstance.ResetCardDispenser();
        Cards = new List<CardInstance>();

        for (int i = 0; i < m_cardItemIDs.Length; i++)
        {
            Cards.Add(new CardInstance(ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().DefaultDeck.GetCardDefinitionFromId(new ItemId(m_cardItemIDs[i]))));
        }

        // Balanced by PopLoopingSilence in OnStateEnded.
        Singleton<MusicManager>.Instance.PushLoopingSilence();
    }

    public void Reset()
    {
        PlayerIndex = 0; //the first player index is whoever the tutorial begins as

        InGameUIWidget.DeregisterUICallbacks();
        // Both validators are cleared so each step registers its own.
        m_tapValidator = null;
        m_doubleTapValidator = null;

        Singleton<GameManager>.Instance.GlobeCam.AllowCameraPanning = false;
        // Only choosing "Exit" in the confirmation loads the frontend; "Continue" leaves the
        // tutorial running.
        Singleton<UIManager>.Instance.MenuButton.RegisterCallback(() =>
        {
            UI.AlertConfirmCancel("Exit Tutorial?", "Are you sure you want to exit the tutorial?  You can play it again at any time from the help menu.",
                "Exit", "Continue", (choice) =>
                {
                    if (choice)
                    {
                        SceneLoader.LoadFrontend(Frontend.PanelTypes.None);
                    }
                });
        });
    }

    public override void OnStateEnded()
    {
        Singleton<MusicManager>.Instance.PopLoopingSilence();

        base.OnStateEnded();
    }

    public void RegisterTapValidator(TapValidationDelegate tapValidator)
    {
        m_tapValidator = tapValidator;
    }

    protected override void HandleTap(BaseTile tappedTile, ISelectable tappedSelectable)
    {
        // A tap reaches the base handler only when a validator exists and accepts it; with none
        // registered every tap is ignored.
        if (m_tapValidator != null && m_tapValidator(tappedTile, tappedSelectable))
        {
            base.HandleTap(tappedTile, tappedSelectable);
        }
    }

    public void RegisterDoubleTapValidator(TapValidationDelegate tapValidator)
    {
        m_doubleTapValidator = tapValidator;
    }

    protected override void HandleDoubleTap(BaseTile tappedTile, ISelectable tappedSelectable)
    {
        if (m_doubleTapValidator != null && m_doubleTapValidator(tappedTile, tappedSelectable))
        {
            base.HandleDoubleTap(tappedTile, tappedSelectable);
        }
    }

    /// <summary>
    /// Left empty, so avatar double taps do nothing here.
    /// </summary>
    protected override void HandleAvatarDoubleTap(BackendPlayer player)
    {
    }

    public void SimulateTap(BaseTile tappedTile, ISelectable tappedSelectable, bool doubleTap)
    {
        if (doubleTap)
        {
            HandleDoubleTap(tappedTile, tappedSelectable);
        }
        else
        {
            HandleTap(tappedTile, tappedSelectable);
        }
    }

    public void UndoAction()
    {
        Undo();
    }

    /// <summary>
    /// Left empty so the base UI refresh does not run.
    /// </summary>
    protected override void UpdateUI()
    {
    }

    /// <summary>
    /// Hiding interactive UI raises the screen blocker and hides the menu button; ShowInteractiveUI
    /// reverses both.
    /// </summary>
    protected override void HideInteractiveUI()
    {
        Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(true);
        Singleton<UIManager>.Instance.MenuButton.gameObject.SetActive(false);
    }

    protected override void ShowInteractiveUI()
    {
        ActivateUI<InGameUIWidget>(Singleton<UIManager>.Instance.MenuButton);
        Singleton<UIManager>.Instance.ScreenBlocker.gameObject.SetActive(false);
    }
}
