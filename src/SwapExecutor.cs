using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwapExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    protected AnimationClip m_startAttackAnim = null;
    [SerializeField]
    protected AnimationClip m_endAttackAnim = null;
    [SerializeField]
    private GameObject m_vfxPrefab = null;
    [SerializeField]
    private float m_DelayBeforeWhaleRaise = 1.0f;

    private GameActionBaseEntityCombat m_combatAction;
    private GameActionMultipleSwaps m_swapsAction;
    private GameObject m_vfxObject;

    private Vector3 m_targetRotation;
    private bool m_isTurning;
    private bool m_isSwapping;
    private bool m_loweredWhale;
    private bool m_raisedWhale;
    private bool m_isKillShot;
    private bool m_targetIsAnchored;
    private bool m_startedSound;

    public override void Start()
    {
        base.Start();

        RegisterAnimation(m_startAttackAnim);
        RegisterAnimation(m_endAttackAnim);
    }

    /// <summary>
    /// Resets every phase flag, because one executor instance is reused for each action batch.
    /// </summary>
    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;
        m_isTurning = false;
        m_isSwapping = false;
        m_loweredWhale = false;
        m_raisedWhale = false;
        m_isKillShot = false;
        m_targetIsAnchored = false; 
        m_startedSound = false;
        m_combatAction = null;
        m_swapsAction = null;

        //Pull out the combat and swap actions for now, since we need other information
        //from those actions to process the others first.
        m_combatAction = GetActionOfType<GameActionBaseEntityCombat>(actions);
        m_swapsAction = GetActionOfType<GameActionMultipleSwaps>(actions);
        List<GameAction> storedactions = new List<GameAction>();
        foreach (var a in actions)
        {
            if (!(a is GameActionBaseEntityCombat || a is GameActionMultipleSwaps))
                storedactions.Add(a);
        }

        // Everything except the combat and swap actions is held back until completion.
        StoreAdditionalActions(storedactions.ToArray());

        // With no swap action, a kill-shot takes the kill-shot path and anything else is treated
        // as an anchored target; m_combatAction must be present either way.
        if (m_swapsAction == null)
        {
            //If there's no swap, this is either a kill-shot or it's targeting an anchored
            //opponent (in the case of the candle)
            if (m_combatAction.IsKillShot())
                m_isKillShot = true;
            else
                m_targetIsAnchored = true;
        }

        m_targetRotation = (m_combatAction.m_defenderTile.transform.position - m_base.transform.position).normalized;
        RotateTo(Quaternion.LookRotation(m_targetRotation).eulerAngles, "UpdateTurn", "FinishTurning");
    }

    public override void SkipToEnd()
    {
        // Stops a pending raise so its delayed end animation cannot play after the skip.
        StopCoroutine("RaiseWhale");
        m_audio.StopAllSounds();

        if (m_animation.IsPlaying(m_startAttackAnim.name))
            m_animation.Stop(m_startAttackAnim.name);
        else if (m_animation.IsPlaying(m_endAttackAnim.name))
            m_animation.Stop(m_endAttackAnim.name);

        if (m_combatAction != null && !m_combatAction.VisualActionCompleted)
            SkipAttackResolution(m_combatAction);

        if (m_swapsAction != null)
        {
            // Index 1 of m_rearrangementIDs is the swapped target entity and its original tile;
            // the "flush" tweens on it are stopped before the swap is applied.
            var target = BaseEntity.GetEntityFromID(m_swapsAction.m_rearrangementIDs[1].First);
            iTween.StopByName(target.gameObject, "flush");
            if (!m_swapsAction.VisualActionCompleted)
                m_swapsAction.PerformVisualAction();
        }

        if (m_vfxObject != null)
            Destroy(m_vfxObject);
        // Both actions are cleared afterwards, so a late FinishTurning call returns without
        // lowering the whale.
        CompleteAdditionalActions();
        m_combatAction = null;
        m_swapsAction = null;
        m_actionCompleted = true;
    }

    public override void CustomUpdate()
    {
        //Once all the whale do is swap positions, we can return right away.
        if (!m_isSwapping && m_loweredWhale)
        {
            if (!m_animation.IsPlaying(m_startAttackAnim.name))
            {
                StartPlumeAndSwap();
                m_isSwapping = true;
            }
        }
        //If this is a kill-shot, we should hold off on raising the whale until
        //its victim has finished sinking.
        //If it's a swap, we should hold off raising the whale until the swapped
        //unit is done moving.
        else if (m_isSwapping && !m_raisedWhale)
        {
            if (m_isKillShot)
            {
                //Raise the whale once the victim has finished sinking
                if (BaseEntity.GetEntityFromID(m_combatAction.m_defenderID).GetComponent<SinkingComponent>().IsSank)
                {
                    StartCoroutine("RaiseWhale");
                    m_raisedWhale = true;
                }
            }
            else if (m_targetIsAnchored)
            {
                //If our target is anchored, raise the whale once it's done being attacked
                if (!BaseEntity.GetEntityFromID(m_combatAction.m_defenderID).GetComponent<HitReactComponent>().IsHitReacting)
                {
                    StartCoroutine("RaiseWhale");
                    m_raisedWhale = true;
                }
            }
        }
    }

    public void LowerWhale()
    {
        if (!m_startedSound)
        {
            //Start the attack animation once we stop turning
            PlaySound("attack");
            m_startedSound = true;
        }
        m_animation.Play(m_startAttackAnim.name);
        m_loweredWhale = true;
    }

    public void StartPlumeAndSwap()
    {
        //Instantiate the VFX object that glorifies what is going on here.
        if (m_vfxPrefab != null)
        {
            m_vfxObject = (GameObject)Instantiate(m_vfxPrefab, m_combatAction.m_defenderTile.transform.position, m_combatAction.m_defenderTile.transform.rotation);
            m_vfxObject.GetComponentInChildren<Animator>().Play(0);
        }

        // Only a plain swap moves the target; in the kill-shot and anchored cases it stays where
        // it is.
        if (!m_isKillShot && !m_targetIsAnchored)
        {
            //Since transform.position = x,y,z doesn't update collider positions,
            //we need to cycle through the rotation and update the position.
            var target = BaseEntity.GetEntityFromID(m_swapsAction.m_rearrangementIDs[1].First);
            BaseTile originalTile = Singleton<HexWorld>.Instance.Tiles[m_swapsAction.m_rearrangementIDs[1].Second];

            //Rotate it a bit.
            Hashtable rotateArgs = new Hashtable();
            rotateArgs.Add("time", 1f);
            // 1440 degrees is four full spins over the one-second tween.
            rotateArgs.Add("y", 1440);
            rotateArgs.Add("easetype", iTween.EaseType.easeInQuad);
            rotateArgs.Add("name", "flush");
            iTween.RotateAdd(target.gameObject, rotateArgs);

            //Move it out of the way...
            Hashtable moveArgs = new Hashtable();
            moveArgs.Add("time", 1f);
            moveArgs.Add("position", originalTile.transform.position);
            moveArgs.Add("name", "flush");
            // The raise is chained to the end of the move, so the whale surfaces only after the
            // swapped unit arrives.
            moveArgs.Add("onComplete", "RaiseWhale");
            moveArgs.Add("onCompleteTarget", this.gameObject);
            moveArgs.Add("easetype", iTween.EaseType.easeInQuad);
            iTween.MoveTo(target.gameObject, moveArgs);
        }

        //move the whale out of the way too
        StartCoroutine(HandleAttackResolution(m_combatAction));

        var base_ = BaseEntity.GetEntityFromID(m_combatAction.m_attackerID);
        // Pushes the whale 2 units toward the world centre, out of the target's path;
        // RepositionWhaleEnd later puts it on its final tile.
        var offset = (Singleton<HexWorld>.Instance.GetWorldCenter() - base_.transform.position).normalized;
        base_.transform.position = base_.transform.position + offset * 2;
    }

    public IEnumerator RaiseWhale()
    {
        // The wait lets the plume play before it is destroyed and the end animation starts.
        yield return new WaitForSeconds(m_DelayBeforeWhaleRaise);
        if (m_vfxObject != null)
        {
            Destroy(m_vfxObject);
        }

        m_animation.Play(m_endAttackAnim.name);
    }

    public void UpdateTurn()
    {
        if (!m_isTurning)
        {
            // Ends the turn early once within 24 degrees of the target instead of waiting for the
            // full rotation.
            if (Vector3.Angle(m_base.transform.forward, m_targetRotation) < 24)
                FinishTurning();
        }
    }

    public void FinishTurning()
    {
        // Guards against the tween callback arriving after SkipToEnd or FinishSwap has cleared the
        // action.
        if (m_combatAction == null)
            return;
        //Start the attack animation once we stop turning
        LowerWhale();
    }

    public void RepositionWhaleEnd()
    {
        var base_ = BaseEntity.GetEntityFromID(m_combatAction.m_attackerID);
        BaseTile whaleTile, targetTile;
        // After a swap the whale ends on the defender's tile facing its old tile; when anchored it
        // stays home and faces the defender.
        if (!m_targetIsAnchored)
        {
            whaleTile = m_combatAction.m_defenderTile;
            targetTile = m_combatAction.AttackerTile;
        }
        else
        {
            whaleTile = m_combatAction.AttackerTile;
            targetTile = m_combatAction.m_defenderTile;
        }

        base_.transform.position = whaleTile.transform.position;
        base_.SetVerticalOffsetPosition(whaleTile);
        base_.transform.rotation = Quaternion.LookRotation((targetTile.transform.position - base_.transform.position).normalized);
    }

    /// <summary>
    /// The animation-driven finish; each action is applied only if its visual has not already run.
    /// </summary>
    public void FinishSwap()
    {
        if (m_combatAction != null && !m_combatAction.VisualActionCompleted)
            SkipAttackResolution(m_combatAction);

        if (m_swapsAction != null && !m_swapsAction.VisualActionCompleted)
            m_swapsAction.PerformVisualAction();

        if (m_vfxObject != null)
            Destroy(m_vfxObject);
        CompleteAdditionalActions();
        m_combatAction = null;
        m_swapsAction = null;
        m_actionCompleted = true;
    }
}
