/*
 * Plays a whirlpool that spins entities and drags them to new tiles. Swap, teleport and VFX
 * actions are sorted into their own lists, other actions are stored, and a VFX object appears at
 * the first VFX action's tile. After m_DelayBeforePush, DelayBeforePushing starts an iTween spin
 * and move for each moving entity and counts the moves in m_movingEntityTotal. Each move calls
 * FinishVortex when done, and once all callbacks have arrived it performs the visual actions and
 * marks completion. SetOffHitReactions plays hit reactions shortly after the push starts, and
 * SkipToEnd stops coroutines and tweens by name and completes everything at once.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("AgeOfBooty/Executors/Dark Vortex")]
public class DarkVortexExecutor : ActionExecutor
{
    [SerializeField]
    private GameObject m_vfxPrefab;

    /// <summary>
    /// Seconds between spawning the VFX and the entities starting to move.
    /// </summary>
    [SerializeField]
    private float m_DelayBeforePush = 1.25f;

    /// <summary>
    /// Seconds after the moves start before hit reactions play.
    /// </summary>
    [SerializeField]
    private float m_DelayBeforeHitReacts = 0.4f;

    private List<GameActionMultipleSwaps> m_multiSwapActions;
    private List<GameActionTeleport> m_teleportActions;
    private List<GameActionVFX> m_vfxActions;

    /// <summary>
    /// Moves started versus FinishVortex calls received; both are reset per action, and the run
    /// completes when the calls reach the total.
    /// </summary>
    private int m_movingEntityTotal = 0;
    private int m_completedEntityMoves = 0;

    private GameObject m_vfxObject;

    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;
        m_movingEntityTotal = 0;
        m_completedEntityMoves = 0;

        m_multiSwapActions = new List<GameActionMultipleSwaps>();
        m_teleportActions = new List<GameActionTeleport>();
        m_vfxActions = new List<GameActionVFX>();

        List<GameAction> otherActions = new List<GameAction>();

        // Set the actions to their respective lists
        foreach (GameAction action in actions)
        {
            if (action is GameActionMultipleSwaps)
                m_multiSwapActions.Add(action as GameActionMultipleSwaps);
            else if (action is GameActionTeleport)
                m_teleportActions.Add(action as GameActionTeleport);
            else if (action is GameActionVFX)
                m_vfxActions.Add(action as GameActionVFX);
            else
                otherActions.Add(action);
        }

        // Other actions do what they usually do
        StoreAdditionalActions(otherActions.ToArray());

        // Instatiate the vfx
        if (m_vfxPrefab != null)
        {
            // Needs at least one VFX action whenever a prefab is assigned; m_vfxActions[0] throws
            // on an empty list.
            BaseTile tile = Singleton<HexWorld>.Instance.Tiles[m_vfxActions[0].m_tileIndex];
            m_vfxObject = Instantiate(m_vfxPrefab, tile.transform.position, tile.transform.rotation) as GameObject;
        }
        
        // Kick off delay before pushing
        StartCoroutine("DelayBeforePushing");
    }
    
    public override void SkipToEnd()
    {
        // Both coroutines were started by name, which is what lets them be stopped by name here.
        StopCoroutine("DelayBeforePushing");
        StopCoroutine("SetOffHitReactions");

        CompleteAdditionalActions();

        // Complete all the actions

        // Teleport
        foreach (GameActionTeleport action in m_teleportActions)
        {
            // Stopping the "flush" tweens halts the spin and slide, so no move callback arrives
            // after the skip.
            iTween.StopByName(BaseEntity.GetEntityFromID(action.m_targetID).gameObject, "flush");

            if (!action.VisualActionCompleted)
                action.PerformVisualAction();
        }

        // Multi swap
        foreach (GameActionMultipleSwaps action in m_multiSwapActions)
        {
            // Only the first two rearrangement entries are stopped, matching the two moves per
            // swap counted in DelayBeforePushing.
            iTween.StopByName(BaseEntity.GetEntityFromID(action.m_rearrangementIDs[0].First).gameObject, "flush");
            iTween.StopByName(BaseEntity.GetEntityFromID(action.m_rearrangementIDs[1].First).gameObject, "flush");

            if (!action.VisualActionCompleted)
                action.PerformVisualAction();
        }
        
        // Vfx
        foreach (GameActionVFX action in m_vfxActions)
        {
            if (!action.VisualActionCompleted)
                action.PerformVisualAction();
        }

        // Kill the VFX
        if (m_vfxObject != null)
        {
            Destroy(m_vfxObject);
            m_vfxObject = null;
        }        

        m_actionCompleted = true;
        // Clearing the lists leaves nothing for a later FinishVortex to replay.
        m_teleportActions.Clear();
        m_multiSwapActions.Clear();
    }

    public void FinishVortex()
    {
        // Called by iTween when each move tween ends, and once directly when nothing moves.
        m_completedEntityMoves++;

        // All complete, so fire all of our other actions off
        if (m_completedEntityMoves >= m_movingEntityTotal)
        {
            CompleteAdditionalActions();

            // Teleport
            foreach (GameActionTeleport action in m_teleportActions)
            {
                if (!action.VisualActionCompleted)
                    action.PerformVisualAction();
            }

            // Multi swap
            foreach (GameActionMultipleSwaps action in m_multiSwapActions)
            {
                if (!action.VisualActionCompleted)
                    action.PerformVisualAction();
            }

            // VFX
            foreach(GameActionVFX action in m_vfxActions)
            {
                if (!action.VisualActionCompleted)
                    action.PerformVisualAction();
            }

            m_actionCompleted = true;
            m_teleportActions.Clear();
            m_multiSwapActions.Clear();
        }
    }

    // Used to delay the pushing 
    private System.Collections.IEnumerator DelayBeforePushing()
    {
        // The total below is fully built in this frame, before any one-second move can finish, so
        // FinishVortex never compares against a partial count.
        yield return new WaitForSeconds(m_DelayBeforePush);

        // Do the multi-swap first and make the swaps spin
        foreach (GameActionMultipleSwaps swap in m_multiSwapActions)
        {
            // Move each tuple
            foreach (Tuple<int, int> rearrangePair in swap.m_rearrangementIDs)
            {
                BaseEntity target = BaseEntity.GetEntityFromID(rearrangePair.First);
                BaseTile targetDestination = Singleton<HexWorld>.Instance.Tiles[rearrangePair.Second];

                Hashtable rotateHash = new Hashtable();
                rotateHash.Add("time", 1.0f);
                rotateHash.Add("y", 1440); // 360 x 4
                rotateHash.Add("easetype", iTween.EaseType.easeInQuad);
                rotateHash.Add("name", "flush");

                // Spin and move share duration and easing, so the entity turns while it slides.
                iTween.RotateAdd(target.gameObject, rotateHash);

                Hashtable moveHash = new Hashtable();
                moveHash.Add("time", 1.0f);
                moveHash.Add("position", targetDestination.transform.position);
                moveHash.Add("name", "flush");
                // iTween sends FinishVortex to onCompleteTarget, this executor's GameObject, when
                // the move ends.
                moveHash.Add("onComplete", "FinishVortex");
                moveHash.Add("onCompleteTarget", this.gameObject);
                moveHash.Add("easetype", iTween.EaseType.easeInQuad);

                iTween.MoveTo(target.gameObject, moveHash);
            }

            // Two entities move per swap
            m_movingEntityTotal += 2;
        }

        // Do the teleportations secondly
        foreach (GameActionTeleport teleport in m_teleportActions)
        {
            BaseEntity target = BaseEntity.GetEntityFromID(teleport.PrimaryEntityID);
            BaseTile targetDestination = Singleton<HexWorld>.Instance.Tiles[teleport.EndTileIndex];

            Hashtable rotateHash = new Hashtable();
            rotateHash.Add("time", 1.0f);
            rotateHash.Add("y", 1440); // 360 x 4
            rotateHash.Add("easetype", iTween.EaseType.easeInQuad);
            rotateHash.Add("name", "flush");

            iTween.RotateAdd(target.gameObject, rotateHash);

            Hashtable moveHash = new Hashtable();
            moveHash.Add("time", 1.0f);
            moveHash.Add("position", targetDestination.transform.position);
            moveHash.Add("name", "flush");
            moveHash.Add("onComplete", "FinishVortex");
            moveHash.Add("onCompleteTarget", this.gameObject);
            moveHash.Add("easetype", iTween.EaseType.easeInQuad);

            iTween.MoveTo(target.gameObject, moveHash);

            // One move per teleport, so one callback is expected.
            m_movingEntityTotal++;
        }

        // Nothing moves, so no tween will call back; complete straight away
        if (m_movingEntityTotal == 0)
            FinishVortex();

        // Set off hit reactions next
        StartCoroutine("SetOffHitReactions");
    }

    // Used to delay the hit reactions after the whirlpool has started being visible
    private System.Collections.IEnumerator SetOffHitReactions()
    {
        // With the defaults this fires 0.4 s into the one-second moves, while entities are still
        // travelling.
        yield return new WaitForSeconds(m_DelayBeforeHitReacts);

        // The swapping ones first
        if (m_multiSwapActions.Count > 0)
        {
            foreach (GameActionMultipleSwaps swap in m_multiSwapActions)
            {
                // Uses the first two entries of each swap, the two entities counted per swap.
                BaseEntity firstEntity = BaseEntity.GetEntityFromID(swap.m_rearrangementIDs[0].First);
                BaseEntity secondEntity = BaseEntity.GetEntityFromID(swap.m_rearrangementIDs[1].First);

                TryHitReactOnEntity(firstEntity);
                TryHitReactOnEntity(secondEntity);
            }
        }

        // Sending other action types off
        if (m_teleportActions.Count > 0)
        {
            foreach (GameActionTeleport teleport in m_teleportActions)
            {
                BaseEntity entity = BaseEntity.GetEntityFromID(teleport.m_targetID);

                TryHitReactOnEntity(entity);
            }
        }
    }

    // Used to try and hit react the given entity
    private void TryHitReactOnEntity(BaseEntity entity)
    {
        HitReactComponent hitReactComponent = null;

        // Just check the null, the indexes would be false for it to occur anyway
        if (entity != null)
        {
            // An entity without a HitReactComponent is skipped without error.
            hitReactComponent = entity.GetComponent<HitReactComponent>();

            // Should not be null, but just to be safe
            if (hitReactComponent != null)
            {
                hitReactComponent.HitReact(false);
            }
        }
    }
}
