/*
 * Keeps actual health apart from the visible health shown to the player. It drives a fire effect
 * that burns while visible health is exactly 1. Awake sets all three values to the base health and
 * creates the effect on the ship's cosmetic transform. Setting either visible value broadcasts
 * "UpdateHealth" through the object's hierarchy and refreshes the effect.
 */
using UnityEngine;

public class HealthFacet : BaseBehaviour<BaseEntity>, IStatInfo, IHealthInfo
{
    private FxHandle m_currentDamageFX;
    [SerializeField]
    private GameObject m_overrideDamagePrefab;

    private int m_currentHealth;
    private int m_visibleHealth;
    private int m_visibleMaxHealth;
    
    public int Health
    {
        get
        {
            return m_currentHealth;
        }
        set
        {
            // Clamped to 0..total, so setting 12 with a total of 10 stores 10. Visible health is
            // not clamped.
            m_currentHealth = Mathf.Clamp(value, 0, GetHealthTotal());
        }
    }

    public int VisibleHealth
    {
        get
        {
            return m_visibleHealth;
        }
        set
        {
            m_visibleHealth = value;
            OnHealthChanged();
        }
    }

    public int VisibleMaxHealth
    {
        get
        {
            return m_visibleMaxHealth;
        }
        set
        {
            // Visible health shifts by the same amount as the max, so 3 of 5 raised to max 8
            // becomes 6 of 8.
            m_visibleHealth += value - m_visibleMaxHealth;
            m_visibleMaxHealth = value;
            OnHealthChanged();
        }
    }

    public override int GetHealthCurrent()
    {
        // Once the entity has left the game, full total health is reported.
        if (m_base.IsStillInGame())
        {
            return m_currentHealth;
        }
        else
        {
            return GetHealthTotal();
        }
    }
    
    public override void Awake()
    {
        base.Awake();
        m_currentHealth = m_visibleHealth = m_visibleMaxHealth = GetHealthBase();

        GameObject prefab = null;

        if (m_overrideDamagePrefab != null)
        {
            prefab = (GameObject)Instantiate(m_overrideDamagePrefab);
        }
        else
        {
            prefab = (GameObject)Instantiate(Singleton<EffectsDatabase>.Instance.ShipOnFireDefault);
        }

        // The effect is parented to the BobbingComponent's cosmetic transform, 0.5 units up, so it
        // moves with the hull; that component must be on the same object.
        BobbingComponent bobber = GetComponent<BobbingComponent>();
        prefab.transform.parent = bobber.getCosmeticTransform();
        prefab.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        prefab.transform.localRotation = Quaternion.identity;
        m_currentDamageFX = prefab.GetComponent<FxHandle>();
        m_currentDamageFX.SetEmit(false, false);
    }

    public void OnEnable()
    {
        UpdateDamageFX();
    }

    public bool IsDamaged()
    {
        return m_currentHealth < GetHealthTotal();
    }

    private void OnHealthChanged()
    {
        gameObject.BroadcastMessage("UpdateHealth", SendMessageOptions.DontRequireReceiver);
        UpdateDamageFX();
    }

    public void HideDamageFX()
    {
        m_currentDamageFX.SetEmit(false, false);
    }

    private void UpdateDamageFX()
    {
        // Only exactly 1 lights the fire; 0 or 2 do not.
        m_currentDamageFX.SetEmit(m_visibleHealth == 1, true);
    }
}
