/*
 * Controls a set of particle systems and a timed self-destruct. SetEmit starts or stops every
 * non-null system and can clear live particles. The two Die methods start a countdown that Update
 * runs down before destroying the whole object.
 */
using UnityEngine;

public class FxHandle : MonoBehaviour
{
    public const float DEFAULT_DEATH_ANIMATION_TIME = 5.0f;

    [SerializeField]
    private ParticleSystem[] m_systems = new ParticleSystem[1];

    private bool m_doDie = false;
    private float m_deathTime = 0.0f;

    public void SetEmit(bool state, bool killParticles)
    {
        if (state)
        {
            foreach (ParticleSystem psys in m_systems)
            {
                if (psys != null)
                {
                    psys.Play();
                }
            }
        }
        else
        {
            foreach (ParticleSystem psys in m_systems)
            {
                if (psys != null)
                {
                    psys.Stop();
                    if (killParticles)
                    {
                        psys.Clear();
                    }
                }
            }
        }
    }

    public void DieGracefully(float time)
    {
        // Stops emission without clearing, so existing particles can fade out during the
        // countdown. DieForcefully leaves emission as it is.
        SetEmit(false, false);
        m_deathTime = time;
        m_doDie = true;
    }

    public void DieForcefully(float time)
    {
        m_deathTime = time;
        m_doDie = true;
    }

    public void Update()
    {
        if (m_doDie)
        {
            m_deathTime -= Time.deltaTime;
            // The test is strictly below zero, so a time of 0 destroys the object on the first
            // Update after the countdown starts.
            if (m_deathTime < 0.0f)
            {
                Destroy(gameObject);
            }
        }
    }

}
