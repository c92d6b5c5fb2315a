/*
 * Fades out an effect entity when it is removed or when its expire action reports that it expired.
 * ExecuteAction chooses the remove action over the expire action. It stops emission, records each
 * renderer's starting alpha and the looping audio volume, and starts a countdown. CustomUpdate
 * scales those values by the fraction of m_delay that remains until the timer goes negative, then
 * restores full values, turns emission back on through the handle and completes. SkipToEnd jumps
 * straight to that same end state.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Emitter Expire")]
[RequireComponent(typeof(FxHandle))]
public class EmitterExpireExecutor : ActionExecutor_BaseEntity 
{
    [SerializeField]
    private FxHandle m_fxHandle;
    [SerializeField]
    private float m_delay = 1.0f;
    [SerializeField]
    private EffectAudioSource m_loopingAudioSource;
    [SerializeField]
    private RendererInfo[] m_renderers = new RendererInfo[0];

    [System.Serializable]
    private class RendererInfo
    {
        public Renderer m_renderer;
        public string m_colorPropertyName = string.Empty;
        public string m_floatPropertyName = string.Empty;

        [HideInInspector]
        public float m_originalAlpha;
    }

    private GameAction m_action;
    private float m_timer;
    private float m_originalVolume;

    public override void ExecuteAction(GameAction[] actions) 
    {
        m_actionCompleted = false;        

        GameActionExpire expireAction;
        GameActionRemoveEntity removeAction;
        GetActionsOfTypeAndStoreOthers(actions, out expireAction, out removeAction);

        bool playDeathSequence = false;

        // A remove always plays the death sequence; otherwise the expire action's m_didExpire flag
        // decides whether to play it.
        if(removeAction != null)
        {
            m_action = removeAction;
            playDeathSequence = true;                      
        }
        else
        {
            m_action = expireAction;
            playDeathSequence = expireAction.m_didExpire;
        }

        if(playDeathSequence)
        {
            m_fxHandle.SetEmit(false, false);
            m_timer = m_delay;

            for(int i = 0; i < m_renderers.Length; ++i)
            {
                RendererInfo rendinfo = m_renderers[i];

                // Entries without a renderer are skipped here and in SetAlphaOnRenderers.
                if(rendinfo.m_renderer == null)
                    continue;

                // The color property takes precedence over the float property, and an entry with
                // both names empty is ignored.
                if(rendinfo.m_colorPropertyName != string.Empty)
                    rendinfo.m_originalAlpha = rendinfo.m_renderer.material.GetColor(rendinfo.m_colorPropertyName).a;
                else if(rendinfo.m_floatPropertyName != string.Empty)
                    rendinfo.m_originalAlpha = rendinfo.m_renderer.material.GetFloat(rendinfo.m_floatPropertyName);
            }
            
            if(m_loopingAudioSource != null)
                m_originalVolume = m_loopingAudioSource.m_audioSource.volume;
        }
        else
        {
            // With nothing to fade, the action completes at once and CustomUpdate's countdown is
            // not needed.
            Complete();
        }
    }

    public override void CustomUpdate()
    {
        m_timer -= Time.deltaTime;

        if(m_timer >= 0.0f)
        {
            // With m_delay 1 and 0.25 seconds left, every stored alpha and the volume are scaled
            // to a quarter.
            SetAlphaOnRenderers(m_timer / m_delay);
        }
        else
        {
            // Scaling by 1 restores the recorded originals, so the entity ends unfaded with
            // emission back on.
            SetAlphaOnRenderers(1.0f);
            m_fxHandle.SetEmit(true, false);

            Complete();
        }
    }

    public override void SkipToEnd()
    {
        SetAlphaOnRenderers(1.0f);
        m_fxHandle.SetEmit(true, false);

        Complete();
    }

    void Complete()
    {
        // m_action is the remove or expire action chosen in ExecuteAction.
        m_action.PerformVisualAction();
        CompleteAdditionalActions();
        m_actionCompleted = true;
    }

    private void SetAlphaOnRenderers(float alpha)
    {
        for(int i = 0; i < m_renderers.Length; ++i)
        {
            RendererInfo rendinfo = m_renderers[i];

            if(rendinfo.m_renderer == null)
                continue;

            if(rendinfo.m_colorPropertyName != string.Empty)
            {
                Color currentColor = rendinfo.m_renderer.material.GetColor(rendinfo.m_colorPropertyName);
                // Keeps the current RGB and replaces only the alpha.
                rendinfo.m_renderer.material.SetColor(rendinfo.m_colorPropertyName, new Color(currentColor.r, currentColor.g, currentColor.b, alpha * rendinfo.m_originalAlpha)); 
            }
            else if(rendinfo.m_floatPropertyName != string.Empty)
            {
                rendinfo.m_renderer.material.SetFloat(rendinfo.m_floatPropertyName, alpha * rendinfo.m_originalAlpha);
            }
        }

        if(m_loopingAudioSource != null)
            m_loopingAudioSource.m_audioSource.volume = alpha * m_originalVolume;        
    }
}
