/*
 * Plays a sentry action. It spawns an alert effect above the unit, turns the unit to the action's
 * new rotation and applies the visual result when the turn ends. CustomUpdate completes once that
 * result is applied; SkipToEnd stops the turn, removes the effect and applies the result directly.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Sentry")]
public class SentryExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private GameObject m_alertEffectPrefab;

    private GameActionSentry m_sentryAction;
    private GameObject m_alertEffect;

    /**********************************************************/
    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;

        GetActionsOfTypeAndStoreOthers<GameActionSentry>(actions, out m_sentryAction);

        m_alertEffect = Instantiate(m_alertEffectPrefab, m_base.GetTopHardpoint().position, m_base.transform.rotation) as GameObject;
        RotateTo(m_sentryAction.m_newRotation.eulerAngles, string.Empty, "OnRotationComplete");

        PlaySound("blockade");
    }

    private void OnRotationComplete()
    {
      // A turn callback that arrives after a skip doesn't apply the result a second time.
      if (!m_actionCompleted)
      {
        m_sentryAction.PerformVisualAction();
      }
    }

    /**********************************************************/
    public override void CustomUpdate()
    {
        if (m_sentryAction.VisualActionCompleted)
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
        }
    }

    /**********************************************************/
    public override void SkipToEnd()
    {
        m_audio.StopAllSounds();
        
        if (m_alertEffect != null)
        {
            Destroy(m_alertEffect);
        }

        StopRotation(m_base.gameObject);

        // Applied unconditionally here, unlike in OnRotationComplete.
        m_sentryAction.PerformVisualAction();
        CompleteAdditionalActions();
        m_actionCompleted = true;

        m_sentryAction = null;
        m_alertEffect = null;
    }
}
