/*
 * Animates a cosmetic child transform with a sine bob and a cosine roll. The bob and roll settings
 * depend on whether the unit still has moves and belongs to the player team. On platforms flagged
 * for expensive ships it also owns two wake particle systems, one for ready and one for done.
 * Awake creates the wakes, falling back to PrefabManager prefabs. Start randomizes the phases and
 * applies the first state. UpdateVisibleStatus must be called again whenever move availability or
 * team changes, and Update applies the motion each frame.
 */
using UnityEngine;

public class BobbingComponent : BaseBehaviour<BaseEntity>
{
    const float m_readyBobHeight = 0.08f;
    const float m_readyBobsPerSecond = 5f;
    const float m_doneBobHeight = 0.02f;
    const float m_doneBobsPerSecond = 3f;
    /// <summary>
    /// With zero rocks per second, Update skips the rotation step in the ready state, so the last
    /// rotation stays in place.
    /// </summary>
    const float m_readyRocksPerSecond = 0f;
    const float m_readyMaximumRockDegrees = 0f;
    const float m_doneRocksPerSecond = 0.5f;
    const float m_doneMaximumRockDegrees = 5f;
    [SerializeField]
    private ParticleSystem m_readyWakeParticlePrefab;
    [SerializeField]
    private ParticleSystem m_doneWakeParticlePrefab;
    private float m_bobbingTimer;
    private float m_rockTimer;

    private float m_bobHeight;
    private float m_bobsPerSecond;
    private float m_rocksPerSecond;
    private float m_maximumRockDegrees;
    
    public Transform m_cosmeticTransform;
    private ParticleSystem m_readyWakeParticle;
    private ParticleSystem m_doneWakeParticle;

    public override void Awake()
    {
        base.Awake();
        if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveShips)
        {
            if (m_readyWakeParticlePrefab == null)
            {
                m_readyWakeParticlePrefab = Singleton<PrefabManager>.Instance.m_shipReadyWake;
            }
            // Each wake is spawned at the ship and parented to it so it follows the ship.
            m_readyWakeParticle = ((GameObject)Instantiate(m_readyWakeParticlePrefab.gameObject, transform.position, transform.rotation)).GetComponent<ParticleSystem>();
            m_readyWakeParticle.transform.parent = gameObject.transform;

            if (m_doneWakeParticlePrefab == null)
            {
                m_doneWakeParticlePrefab = Singleton<PrefabManager>.Instance.m_shipDoneWake;
            }
            m_doneWakeParticle = ((GameObject)Instantiate(m_doneWakeParticlePrefab.gameObject, transform.position, transform.rotation)).GetComponent<ParticleSystem>();
            m_doneWakeParticle.transform.parent = gameObject.transform;
        }
    }

    public void Start()
    {
        // The random starting phase of 0 to 10 radians keeps ships from bobbing in step.
        m_bobbingTimer = Random.Range(0f, 10f);
        m_rockTimer = Random.Range(0f, 10f);
        // The wakes exist only when bExpensiveShips is set, so every access to them sits behind
        // the same check.
        if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveShips)
        {
            m_readyWakeParticle.enableEmission = false;
            m_doneWakeParticle.enableEmission = false;
        }
        UpdateVisibleStatus();
    }

    public void UpdateVisibleStatus()
    {
        // The wake choice depends only on readiness, but the motion also needs the player team. A
        // ready enemy ship shows the ready wake yet bobs 0.02 high at rate 3 and rocks up to 5
        // degrees.
        bool bIsReady = m_base.m_currentActionAvailability[UnitActionCategory.Move] > 0;
        bool bIsPlayerTeam = (Singleton<GameManager>.Instance.PlayerTeam == m_base.Team);
        if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveShips)
        {
            m_readyWakeParticle.enableEmission = (bIsReady);
            m_doneWakeParticle.enableEmission = !(bIsReady);
        }

        m_bobHeight = (bIsReady && bIsPlayerTeam) ? m_readyBobHeight : m_doneBobHeight;
        m_bobsPerSecond = (bIsReady && bIsPlayerTeam) ? m_readyBobsPerSecond : m_doneBobsPerSecond;
        m_rocksPerSecond = (bIsReady && bIsPlayerTeam) ? m_readyRocksPerSecond : m_doneRocksPerSecond;
        m_maximumRockDegrees = (bIsReady && bIsPlayerTeam) ? m_readyMaximumRockDegrees : m_doneMaximumRockDegrees;
    }
    
	public virtual void Update()
    {
        if (m_cosmeticTransform != null)
        {
            if (m_bobsPerSecond > 0f)
            {
                // The timer advances in radians scaled by the rate. At 5 one sine cycle takes
                // 2π/5, about 1.26 s.
                m_bobbingTimer += Time.deltaTime * m_bobsPerSecond;
                // The whole local position is replaced, so any x or z offset on the cosmetic
                // transform becomes zero.
                m_cosmeticTransform.localPosition = Vector3.up * (Mathf.Sin(m_bobbingTimer) * m_bobHeight);
            }

            if (m_rocksPerSecond > 0f)
            {
                m_rockTimer += Time.deltaTime * m_rocksPerSecond;
                // Rolls only about z, between minus and plus the maximum degrees.
                m_cosmeticTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Mathf.Cos(m_rockTimer) * m_maximumRockDegrees));
            }
        }
    }

    public Transform getCosmeticTransform()
    {
        return m_cosmeticTransform;
    }

    public void SetWakeEmission(bool doEmit)
    {
        // Passing false turns both wakes off; passing true restores the readiness-based choice.
        bool bIsReady = m_base.m_currentActionAvailability[UnitActionCategory.Move] > 0;
        if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveShips)
        {
            m_readyWakeParticle.enableEmission = (bIsReady && doEmit);
            m_doneWakeParticle.enableEmission = (!bIsReady && doEmit);
        }
    }
}
