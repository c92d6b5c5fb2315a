using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A turn played by one team, human or AI: it deals the hand, grants the turn's action points,
/// runs the automatic start-of-turn abilities and applies every queued action with the actions it
/// sets off (triggered and death abilities).
/// </summary>
public abstract class PlayerTurn : GameTurn
{
    /// <summary>
    /// Points granted each turn; anything left above the carry-over cap is lost.
    /// </summary>
    public const int ActionPointsPerTurn = 6;

    protected readonly TurnDefinition m_previousTurn;
    protected readonly GameTeam m_player;

    protected PlayerTurn(TurnDefinition previousTurn, TurnDefinition currentTurn, AnimatorCreationDelegate creator)
        : base(currentTurn, creator)
    {
        m_previousTurn = previousTurn;
        m_player = Singleton<GameManager>.Instance.Teams[currentTurn.m_playerIndex];
    }

    public int TeamIndex
    {
        get { return m_turn.m_playerIndex; }
    }

    /// <summary>
    /// A resumed turn redoes its saved actions on top of the fresh hand and points; a new turn
    /// starts with the start-of-turn abilities. The tutorial sets its own points.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        m_player.Deck.RefillHand();
        if (Mode.GetGameMode() != GameModeEnum.Tutorial)
        {
            m_player.m_actionPoints = ActionPointsPerTurn + m_previousTurn.PointsToCarryOver + m_player.Handicap;
        }

        if (m_turn.m_turnInProgress)
        {
            foreach (IEnumerable<GameActionBundle> bundles in m_actions)
            {
                foreach (GameActionBundle bundle in bundles)
                {
                    bundle.PerformLogicalActions();
                }
            }
        }
        else
        {
            m_actions.AddRange(DoAndSkipNextAutomaticActions<IStartOfTurnAbility>());
        }
    }

    public virtual void QueueAction(GameActionBundle actionBundle)
    {
        if (actionBundle != null)
        {
            m_actions.Add(GetGameActionBundleSequence(actionBundle));
        }
    }

    public TurnDefinition CreateDefinition()
    {
        int cardsUsed = m_actions.SelectMany(bundles => bundles).SelectMany(bundle => bundle.GetActions()).OfType<GameActionCard>().Count();
        int pointsToCarryOver = Mathf.Clamp(m_player.m_actionPoints, 0, m_player.MaxActionPoints - ActionPointsPerTurn);
        return new TurnDefinition(new List<IEnumerable<GameActionBundle>>(m_actions), m_turn.m_playerIndex, cardsUsed, pointsToCarryOver);
    }

    public void AddEndOfTurnActions()
    {
        m_actions.AddRange(DoAndSkipNextAutomaticActions<IEndOfTurnAbility>());
    }

    /// <summary>
    /// Applies the bundle and everything it sets off: death abilities of the entities it sinks and
    /// triggered abilities on the tiles it touches, each ability at most once.
    /// </summary>
    protected GameActionBundle[] GetGameActionBundleSequence(GameActionBundle actionBundle)
    {
        List<GameActionBundle> sequence = new List<GameActionBundle>();
        HashSet<IAbility> usedAbilities = new HashSet<IAbility>();

        actionBundle.PerformLogicalActions();
        sequence.Add(actionBundle);

        for (int i = 0; i < sequence.Count; ++i)
        {
            foreach (GameActionCombat combat in sequence[i].GetActions().OfType<GameActionCombat>().Where(combat => combat.IsKillShot()))
            {
                BaseEntity entity = BaseEntity.GetEntityFromID(combat.m_defenderID);
                AddFollowUps(sequence, usedAbilities, Util.GetComponentsWithInterface<IDeathAbility>(entity.gameObject).Cast<IAbility>(), entity.Tile);
            }

            foreach (int tileIndex in sequence[i].GetTilesInvolved())
            {
                BaseTile tile = Singleton<HexWorld>.Instance[tileIndex];
                AddFollowUps(sequence, usedAbilities, tile.GetTriggeredActions().Cast<IAbility>(), tile);
            }
        }

        return sequence.ToArray();
    }

    private void AddFollowUps(List<GameActionBundle> sequence, HashSet<IAbility> usedAbilities, IEnumerable<IAbility> abilities, BaseTile tile)
    {
        foreach (IAbility ability in abilities.ToArray())
        {
            if (!usedAbilities.Contains(ability) && ability.CanPerformAbility())
            {
                GameActionBundle bundle = ability.PerformAction(tile);
                if (bundle != null)
                {
                    usedAbilities.Add(ability);
                    bundle.PerformLogicalActions();
                    sequence.Add(bundle);
                }
            }
        }
    }

    /// <summary>
    /// Applies, without animating, the automatic abilities of type T of every tile and of the
    /// current team's entities, one group per ability, so they can be queued or undone.
    /// </summary>
    protected GameActionBundle[][] DoAndSkipNextAutomaticActions<T>() where T : class, IAbility
    {
        List<GameActionBundle[]> result = new List<GameActionBundle[]>();
        int teamIndex = Singleton<GameManager>.Instance.PlayerTeamIndex;

        foreach (BaseTile tile in Singleton<HexWorld>.Instance.Tiles.Where(tile => tile != null))
        {
            List<T> abilities = new List<T>(Util.GetComponentsWithInterface<T>(tile.gameObject));
            foreach (BaseEntity occupant in tile.Occupants.Where(occupant => occupant.GetTeamIndex() == teamIndex))
            {
                abilities.AddRange(Util.GetComponentsWithInterface<T>(occupant.gameObject));
            }

            foreach (T ability in abilities)
            {
                if (ability.CanPerformAbility())
                {
                    GameActionBundle bundle = ability.PerformAction(tile);
                    if (bundle != null)
                    {
                        result.Add(GetGameActionBundleSequence(bundle));
                    }
                }
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// Shows the back of the card of what was double tapped: the selectable, else the ship or the
    /// tile under the tap. The interactive UI is hidden while it is open.
    /// </summary>
    protected void ShowBackOfCard(BaseTile tappedTile, ISelectable tappedSelectable)
    {
        ObjectInfoProvider info = null;
        Component selectable = tappedSelectable as Component;
        if (selectable != null)
        {
            info = selectable.GetComponent<ObjectInfoProvider>();
        }
        else if (tappedTile != null)
        {
            info = tappedTile.StaticBlocker != null ? tappedTile.StaticBlocker.GetComponent<ObjectInfoProvider>() : tappedTile.GetComponent<ObjectInfoProvider>();
        }

        if (info == null)
        {
            return;
        }

        HideInteractiveUI();
        CardBackPanel cardBackPanel = Singleton<AobPanelManager>.Instance.CreateBackOfCard(info);
        cardBackPanel.Initialize(Mode.BackOfCardInitLocation, info, null, 0, ShowInteractiveUI);
        AdditionalBackOfCardInitialization(cardBackPanel, tappedSelectable);
    }

    protected virtual void AdditionalBackOfCardInitialization(CardBackPanel cardBackPanel, ISelectable selectable)
    {
    }

    /// <summary>
    /// Tapping a ship makes its captain react.
    /// </summary>
    protected void TryPokeAvatar(ISelectable tappedSelectable)
    {
        Unit unit = tappedSelectable as Unit;
        if (unit != null && unit.m_base.GetTeamIndex() >= 0 && unit.m_base.GetTeamIndex() < Mode.Teams.Length)
        {
            Singleton<UIManager>.Instance.GetPlayerInfo(unit.m_base.GetTeamIndex()).PokeAvatar();
        }
    }

    protected virtual void ShowAvatarInfo(Prompt avatarRapSheetPrompt, AvatarRapSheet avatarRapSheet, BackendPlayer player)
    {
        avatarRapSheet.CloseButton.RegisterCallback(avatarRapSheetPrompt.Close);
        avatarRapSheet.SetupLeagueWidget(player);
        avatarRapSheet.SetupLevelWidget(ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(player.AvatarId));
    }

    protected virtual void HideInteractiveUI()
    {
    }

    protected virtual void ShowInteractiveUI()
    {
    }
}
