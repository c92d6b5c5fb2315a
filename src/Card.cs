/*
 * Drives one playable card in the card dock: it builds the card visual, raises and lowers the card
 * on selection, marks the tiles its ability can act on, and tints the card by whether the ability
 * can be afforded. Select reads m_overlay and m_actions, which come from the Selectable<BaseCard>
 * base and are filled by CreateActionOverlay just before. Setup goes through either
 * InitializeInCardDock or InitializeInReplay, and each one builds the visual, offsets widget depth
 * and attaches CardInput. CardInput forwards NGUI click, double-click, drag and drop events to the
 * InputHandler singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Card : Selectable<BaseCard>, IAttributeInfo
{
    [SerializeField]
    GameplayAchievements.CardType m_achievementCardType;

    [SerializeField]
    ObjectInfoProvider m_infoProvider;
    public ObjectInfoProvider Info { get { return m_infoProvider; } }

    /// <summary>
    /// Assigned in the inspector or by the Setup context menu. Awake casts it to IPrimaryAbility,
    /// and the cast gives null if the component does not implement it.
    /// </summary>
    [SerializeField]
    MonoBehaviour m_primaryAbilityComponent;
    IPrimaryAbility m_primaryAbility;

    [SerializeField]
    TrashAbility m_trashAbility;

    UIColoredElement m_coloredElement = null;

    float m_originalHeight = 0.0f;

    /// <summary>
    /// Tween time in seconds for raising and lowering the card, and the default scale for its
    /// visual.
    /// </summary>
    const float duration = 0.2f;
    const float scale = 0.12f;

    public override void Awake()
    {
        base.Awake();
        m_primaryAbility = m_primaryAbilityComponent as IPrimaryAbility;
        Compiler.Unused(m_trashAbility);
    }

    /// <summary>
    /// The only place m_coloredElement is created, so UpdateUsability needs this path to have run
    /// first.
    /// </summary>
    public void InitializeInCardDock(float originalHeight, int depth)
    {
        m_originalHeight = originalHeight;
        CreateVisual(gameObject, scale, false, true);

        m_coloredElement = gameObject.AddComponent<UIColoredElement>();
        m_coloredElement.Initialize(GetComponentsInChildren<UIWidget>());

        gameObject.AddComponent<CardInput>();
        SetupDepth(depth);
        SetupAP();
    }

    /// <summary>
    /// Re-enables a colored element only if one already exists rather than adding one, and also
    /// plays a deal sound.
    /// </summary>
    public void InitializeInReplay(int depth)
    {
        if (m_coloredElement != null)
        {
            m_coloredElement.isEnabled = true;
        }

        CreateVisual(gameObject, scale, false, true);
        gameObject.AddComponent<CardInput>();
        SetupDepth(depth);
        SetupAP();
        PlayDealSFX();
    }

    /// <summary>
    /// Sound plays only in interactive mode, but the overlay and the raise run either way. The
    /// overlay is built with a filter that accepts every ability, only when the card can be
    /// afforded. tilesWithUpgradableEntities holds the tiles whose overlay object came from the
    /// movement-indicator prefab, and this set goes to every MoveIndicator. The card rises to 20
    /// units above its original height over duration seconds.
    /// </summary>
    public override void Select()
    {
        bool canCast = CanAffordAbility();

        if (Singleton<GameManager>.Instance.Mode.InteractiveMode)
        {
            Util.PlaySound(canCast ? Singleton<UIManager>.Instance.CardDockUI.m_selectedSound : Singleton<UIManager>.Instance.CardDockUI.m_notEnoughAPSound);
        }
        
        if (canCast)
        {
            CreateActionOverlay(ability => true);

            HashSet<BaseTile> tilesWithUpgradableEntities = new HashSet<BaseTile>(m_overlay
                .Where(kvp => kvp.Value.Prefab == Singleton<EffectsDatabase>.Instance.GetMovementIndicatorPrefab())
                .Select(kvp => kvp.Key));

            foreach(KeyValuePair<BaseTile, PooledGameObject> kvp in m_overlay)
            {
                BaseTile tile = kvp.Key;
                MoveIndicator indicator = kvp.Value.GetComponent<MoveIndicator>();

                if (indicator != null)
                {
                    indicator.Initialize(tile.IsWater(), false, m_actions[tile].m_action.CanPerformAbility(), tile, tilesWithUpgradableEntities);
                }
            }

            SpawnShip spawnShip = GetComponent<SpawnShip>();

            if (spawnShip != null)
            {
                Singleton<GameManager>.Instance.GlobeCam.PanToStartPosition(Singleton<GameManager>.Instance.PlayerTeamIndex);
            }
        }

        Vector3 endPosition = new Vector3(transform.localPosition.x, m_originalHeight, transform.localPosition.z) + Vector3.up * 20.0f;
        TweenPosition tween = TweenPosition.Begin(gameObject, duration, endPosition);
        tween.method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Returns the card to m_originalHeight with the same ease-in-out tween that Select uses.
    /// </summary>
    public override void Deselect()
    {
        base.Deselect();
        Vector3 endPosition = new Vector3(transform.localPosition.x, m_originalHeight, transform.localPosition.z);
        TweenPosition tween = TweenPosition.Begin(gameObject, duration, endPosition);
        tween.method = UITweener.Method.EaseInOut;

        if (Singleton<GameManager>.Instance.Mode.InteractiveMode)
        {
            Util.PlaySound(Singleton<UIManager>.Instance.CardDockUI.m_deselectedSound);
        }
    }

    public void UpdateUsability()
    {
        m_coloredElement.isEnabled = CanAffordAbility();
    }

    public GameplayAchievements.CardType GetAchievementCardType()
    {
        return m_achievementCardType;
    }

    /// <summary>
    /// Uses m_base.IndexWithinShuffledDeck as a CardInstance sequential id. An id not in the
    /// registry throws KeyNotFoundException.
    /// </summary>
    public override bool CanPerformAbilities()
    {
        return !CardInstance.GetCardInstanceFromID(m_base.IndexWithinShuffledDeck).m_used;
    }

    bool CanAffordAbility()
    {
        return m_primaryAbility.CanPerformAbility();
    }

    /// <summary>
    /// Returns "INSTANT" only when the info provider sits on the card's own game object, otherwise
    /// an empty string.
    /// </summary>
    public string GetAttribute()
    {
        return (m_infoProvider.gameObject == gameObject ? "INSTANT" : string.Empty);
    }

    void SetupAP()
    {

    }

    /// <summary>
    /// Shifts each child widget's depth by depth * 5, so with depth 2 a widget at depth 3 moves to
    /// 13.
    /// </summary>
    void SetupDepth(int depth)
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
        {
            widget.depth = widget.depth + depth * 5;
        }
    }

    /// <summary>
    /// Editor helper that stores the first MonoBehaviour implementing IPrimaryAbility; later
    /// matches are ignored.
    /// </summary>
    [ContextMenu("Setup")]
    void GrabStuffInEditor()
    {
        foreach (MonoBehaviour component in GetComponents<MonoBehaviour>())
        {
            if (component is IPrimaryAbility)
            {
                m_primaryAbilityComponent = component;
                break;
            }
        }
    }

    /// <summary>
    /// The parameter scale hides the class constant of the same name. The visual is loaded from
    /// Resources as "UI/CardVisual" and added as a child of parent. When parent is not null, its
    /// layer is copied to the whole visual hierarchy. Only x and y are scaled. The counter shows
    /// only when showCounter is true, and the unowned look is set when owned is false.
    /// </summary>
    public DragDropItemVisual CreateVisual(GameObject parent, float scale, bool showCounter, bool owned)
    {
        GameObject visualPrefab = Resources.Load("UI/CardVisual") as GameObject;
        GameObject go = NGUITools.AddChild(parent, visualPrefab);
        DragDropItemVisual ddv = go.GetComponent<DragDropItemVisual>();
        ddv.Initialize(m_infoProvider);

        if (parent != null)
        {
            Util.ApplyToHierarchy(ddv.gameObject, element => element.layer = parent.layer);
        }

        ddv.transform.localScale = new Vector3(scale, scale, 1.0f);
        ddv.Counter.gameObject.SetActive(showCounter);
        ddv.CounterBackground.gameObject.SetActive(showCounter);
        ddv.ShowUnowned(!owned);
        return ddv;
    }

    /// <summary>
    /// Picks a random clip with Random.Range over int bounds, which excludes the upper bound, so
    /// any index from 0 to Length-1. Does nothing when the array is null or empty.
    /// </summary>
    public static void PlayDealSFX()
    {
        if (Singleton<UIManager>.Instance.CardDealSounds != null
            && 0 < Singleton<UIManager>.Instance.CardDealSounds.Length)
        {
            Util.PlaySound(Singleton<UIManager>.Instance.CardDealSounds[Random.Range(0, Singleton<UIManager>.Instance.CardDealSounds.Length)]);
        }
    }
}

public class CardInput : MonoBehaviour
{
    public void OnClick()
    {
        Singleton<InputHandler>.Instance.OnCardTap(GetComponent<Card>());
    }

    public void OnDoubleClick()
    {
        Singleton<InputHandler>.Instance.OnCardDoubleTap(GetComponent<Card>());
    }

    /// <summary>
    /// While dragging across the dock, taps whichever card is under the pointer if it is not
    /// already selected. It returns early when nothing is hovered or the hovered object has no
    /// Card.
    /// </summary>
    public void OnDrag(Vector2 ignored)
    {
        if (UICamera.hoveredObject == null)
        {
            return;
        }

        Card card = UICamera.hoveredObject.GetComponent<Card>();

        if (card == null)
        {
            return;
        }

        if (Singleton<GameManager>.Instance.Selected != card)
        {
            Singleton<InputHandler>.Instance.OnCardTap(card);
        }
    }

    void OnDrop(GameObject drag)
    {
        Singleton<InputHandler>.Instance.OnClick();
    }
}
