/*
 * Gives a behaviour typed access to a sibling component T derived from BaseObject, and exposes T's
 * stats through virtual getters that subclasses can override. The component is looked up in Awake,
 * and m_base looks it up again lazily while the cache is still null, so the getters work even
 * before Awake runs. Each Base getter returns the raw stat, and each Total getter adds the current
 * modifier to it.
 */
using UnityEngine;

public class BaseBehaviour<T> : MonoBehaviour where T : BaseObject
{
    T m_cachedBase = null;

    public virtual void Awake()
    {
        if (m_cachedBase == null)
        {
            m_cachedBase = gameObject.GetComponent<T>();
        }
    }

    public T m_base
    {
        get
        {
            // This is Unity's null check, so it also fetches again once a cached component has
            // been destroyed.
            if (m_cachedBase == null)
            {
                m_cachedBase = GetComponent<T>();
            }
            return m_cachedBase;
        }
    }

    public virtual int GetHealthBase()
    {
        // A category with no stat entry reads as 0.
        return m_base.GetStatBase(BaseObject.Category.Health);
    }

    public virtual int GetHealthTotal()
    {
        return m_base.GetStatTotal(BaseObject.Category.Health);
    }

    public virtual int GetHealthCurrent()
    {
        // No damage is tracked here, so current health equals total health unless overridden.
        return GetHealthTotal();
    }

    public virtual int GetMoveBase()
    {
        return m_base.GetStatBase(BaseObject.Category.Movement);
    }

    public virtual int GetMoveTotal()
    {
        return m_base.GetStatTotal(BaseObject.Category.Movement);
    }

    public virtual int GetDamageBase()
    {
        return m_base.GetStatBase(BaseObject.Category.Damage);
    }

    public virtual int GetDamageTotal()
    {
        return m_base.GetStatTotal(BaseObject.Category.Damage);
    }

    public virtual int GetRangeBase()
    {
        return m_base.GetStatBase(BaseObject.Category.Range);
    }

    public virtual int GetRangeTotal()
    {
        return m_base.GetStatTotal(BaseObject.Category.Range);
    }

    public virtual int GetPushBase()
    {
        return m_base.GetStatBase(BaseObject.Category.Push);
    }

    public virtual int GetPushTotal()
    {
        return m_base.GetStatTotal(BaseObject.Category.Push);
    }
}
