using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Strikes the first target at once, then arcs lightning to each further target one delay apart.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/ChainLightning")]
public class ChainLightningExecutor : ActionExecutor
{
    // Reference to the lightning bolt prefab
    [SerializeField] 
    private GameObject m_lightningBoltPrefab;
    
    // Reference to the tweenbeam prefab
    [SerializeField] 
    private GameObject m_tweenLightningPrefab;
    
    // Reference to the ball lightning prefab
    [SerializeField] 
    private GameObject m_ballLightningPrefab;
    
    // The delay that we want to have
    [SerializeField] 
    private float m_delay = 0.75f;

    // List of game action combats
    private GameActionCombat[] m_attacks;

    // Index to keep track of the attacks
    private int m_attackIndex;

    // Timer
    private float m_attackTimer;

    public override void ExecuteAction(GameAction[] actions)
    {        
        m_actionCompleted = false;

        // Instantiate a lightning bolt
        GameActionVFX vfxAction;
        m_attacks = GetActionsOfTypeAndStoreOthers<GameActionVFX, GameActionCombat>(actions, out vfxAction);

        // A VFX action means a strike on a tile rather than on ships; it plays and completes at
        // once, leaving the combat list unused.
        if (vfxAction != null)
        {
            BaseTile targettedTile = Singleton<HexWorld>.Instance.Tiles[vfxAction.m_tileIndex];
            Instantiate(m_lightningBoltPrefab, targettedTile.transform.position, targettedTile.transform.rotation);
            vfxAction.PerformVisualAction();
            m_actionCompleted = true;
            CompleteAdditionalActions();
        }
        else
        {
            // Without a VFX action, at least one combat action is required.
            BaseEntity target = BaseEntity.GetEntityFromID(m_attacks[0].m_defenderID);
            m_attackIndex = 0;
            m_attackTimer = m_delay;

            // Create the initial lightning bolt
            Instantiate(m_lightningBoltPrefab, target.transform.position, target.transform.rotation);
            // Run on the GameManager so the resolution keeps going even if this component is
            // disabled or destroyed.
            GameManager.Instance.StartCoroutine(HandleAttackResolution(m_attacks[0]));
            
            m_attackIndex++;
        }
    }
    
    public override void CustomUpdate()
    {
        m_attackTimer -= Time.deltaTime;

        // The completion check below runs only on frames when no new strike fires, so the last
        // strike finishes at least a frame later.
        if (m_attackTimer < 0 && m_attackIndex < m_attacks.Length)
        {
            // Reset timer
            m_attackTimer = m_delay;

            GameManager.Instance.StartCoroutine(HandleAttackResolution(m_attacks[m_attackIndex]));

            // Safe because the index starts at 1 after the first strike.
            BaseEntity previousTarget = BaseEntity.GetEntityFromID(m_attacks[m_attackIndex - 1].m_defenderID);
            BaseEntity target = BaseEntity.GetEntityFromID(m_attacks[m_attackIndex].m_defenderID);

            // Get the direction so we can spawn in the middle
            Vector3 direction = (target.transform.position - Singleton<HexWorld>.Instance.GetWorldCenter()).normalized;

            // Create the chain lightning that strikes from current ship to the next
            Instantiate(m_tweenLightningPrefab, target.transform.position + (direction * 0.5f), Quaternion.LookRotation(-target.transform.position + previousTarget.transform.position));

            // Create the ball lightning that latches onto the ship
            Instantiate(m_ballLightningPrefab, target.transform.position, target.transform.rotation);
            
            m_attackIndex++;
        }
        else
        {
            bool incompleteAction = false;

            foreach (GameActionCombat action in m_attacks)
            {
                if (!action.VisualActionCompleted)
                {
                    incompleteAction = true;
                    break;
                }
            }

            if (!incompleteAction)
            {
                m_actionCompleted = true;
                CompleteAdditionalActions();
            }
        }
    }

    public override void SkipToEnd()
    {
        for (int i = 0; i < m_attacks.Length; i++)
        {
            if(!m_attacks[i].VisualActionCompleted)
                SkipAttackResolution(m_attacks[i]);            
        }

        m_actionCompleted = true;
        CompleteAdditionalActions();
    }
}
