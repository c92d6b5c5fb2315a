/*
 * Step that completes when the player taps a chosen tile, or the entity on it, with a single or
 * double tap as configured. ValidateTap is registered with the tutorial state, which checks it
 * before passing any tap on. It marks Complete, removes the indicator and shows or hides the hint
 * bubble. The step can also place an indicator on the tile, clear the selection when done, or fake
 * the tap at once.
 */
using UnityEngine;

public class TutorialTileTap : TutorialTap, ITutorialTileProvider
{
    [SerializeField] private bool m_autoComplete;
    [SerializeField, HideInInspector] private BaseTile m_targetTile;
    [SerializeField] private bool m_deselectAfterTap;
    [SerializeField] private bool m_requireEntityTap;
    [SerializeField] private bool m_requireDoubleTap;
    [SerializeField] private GameObject m_indicatorPrefab;
    private GameObject m_indicatorInstance;

    public override void OnInitializationComplete()
    {
        base.OnInitializationComplete();

        // Only one validator is set, and Reset has cleared both, so the other kind of tap is
        // ignored during this step.
        if (m_requireDoubleTap)
        {
            m_tutorialState.RegisterDoubleTapValidator(ValidateTap);
        }
        else
        {
            m_tutorialState.RegisterTapValidator(ValidateTap);
        }

        //display the indicator item
        if (m_indicatorPrefab != null && m_targetTile != null)
        {
            m_indicatorInstance = (GameObject)Instantiate(m_indicatorPrefab, m_targetTile.transform.position, m_targetTile.transform.rotation);
            TutorialTargetIndicator indicator = m_indicatorInstance.GetComponent<TutorialTargetIndicator>();
            if (indicator != null)
            {
                indicator.Initialize(m_targetTile, m_tutorialState.PointerCamera);
            }
        }

        //deselect immediately after the user completes their action
        if (m_deselectAfterTap)
        {
            RegisterActionOnCompletion((() => Singleton<GameManager>.Instance.Selected = null));
        }

        //fake the tap
        if (m_autoComplete)
        {
            DoFakeTap();
        }
    }

    public override void SkipToEnd()
    {
        if (!Complete)
        {
            DoFakeTap();
        }

        // After the fake tap, the state's own SkipToEnd also runs.
        m_tutorialState.SkipToEnd();
    }

    public bool ValidateTap(BaseTile tile, ISelectable tappedSelectable)
    {
        // With no target, or once complete, every tap is rejected and nothing changes.
        if (m_targetTile == null || Complete) return false;

        if (m_requireEntityTap)
        {
            // Only an entity standing on the target tile counts. For example, tapping a unit on
            // that tile completes the step, while tapping the bare tile does not.
            var clickedEntity = tappedSelectable as BaseBehaviour<BaseEntity>;
            if (clickedEntity != null && clickedEntity.m_base.Tile == m_targetTile)
            {
                Complete = true;
            }
        }
        else
        {
            // For a plain tap, only the exact target tile completes the step.
            Complete = m_targetTile == tile;
        }

        if (Complete && m_indicatorInstance != null) Destroy(m_indicatorInstance);

        // A wrong tap shows a random hint, and the right one hides it.
        if (!Complete)
        {
            ShowTalkBubble();
        }
        else
        {
            HideTalkBubble();
        }

        return Complete;
    }

    private void DoFakeTap()
    {
        ISelectable selectableToUse = null;
        if (m_requireEntityTap)
        {
            // A faked entity tap uses the ISelectable on the tile's static blocker, so the tile
            // needs one.
            selectableToUse = Util.GetInterfaceAsComponent<ISelectable>(m_targetTile.StaticBlocker.gameObject);
        }

        // Goes through HandleTap or HandleDoubleTap, so ValidateTap still decides the result and
        // sets Complete.
        m_tutorialState.SimulateTap(m_targetTile, selectableToUse, m_requireDoubleTap);
    }
}
