/*
 * Scales the configured turn count by the number of teams in Awake, turning zero into one, and
 * reports the attribute "PERSISTS".
 */
using UnityEngine;

public class ExpireComponent : BaseBehaviour<BaseEntity>, IAttributeInfo
{
    public int m_numTurns = 1;

    public override void Awake()
    {
        base.Awake();
        m_numTurns *= Singleton<GameManager>.Instance.Teams.Length;
        if (m_numTurns == 0)
        {
            m_numTurns = 1;
        }
    }

    public string GetAttribute()
    {
        return "PERSISTS";
    }
}
