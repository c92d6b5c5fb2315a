/*
 * Animates one unit's move action. It turns the tile path into a spline, tweens the mover along it
 * with iTween, plays start, loop and end clips, and then applies the move's game-side visual
 * result. ExecuteAction either starts the tween at once or, when the move destroyed a rumjet,
 * enters a Rumjet state that CustomUpdate counts down for one second before calling DoActualMove.
 * iTween calls MoveUpdate on each update and FinishMove at the end, which may run a final turn
 * tween before FinishFinalRotation marks the action complete. SkipToEnd jumps straight to that end
 * state and stops the tweens by the names given to them here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/MoveEntity")]
public class MoveExecutor : ActionExecutor_BaseEntity
{
    /// <summary>
    /// Only the Rumjet state has behaviour in CustomUpdate; DoActualMove sets Moving when the tween
    /// starts.
    /// </summary>
    private MoveExecutionState m_state;
    protected GameActionMove m_moveAction;

    [SerializeField]
    private AnimationClip m_startMove;
    [SerializeField]
    private AnimationClip m_moveLoop;
    [SerializeField]
    private AnimationClip m_endMove;

    [SerializeField]
    private float m_secondsPerTileTravelled = 0.5f;

    private ParticleSystem m_wakeParticleSystem;
    /// <summary>
    /// Seconds left until the last tile's segment begins, counted down in MoveUpdate to trigger the
    /// end clip.
    /// </summary>
    private float m_startEndMoveAnimTime;

    private float m_rumjetTimer; 

    /// <summary>
    /// Spline helper GameObjects created in DoActualMove; path tile transforms are never added
    /// here, so cleanup destroys only the generated nodes.
    /// </summary>
    private List<Transform> m_disposableSplineTransforms = new List<Transform>();

    public override void Start()
    {
        base.Start();

        // Clips are registered only when the entity has an Animation component.
        if(m_animation != null)
        {
            RegisterAnimation(m_startMove);
            RegisterAnimation(m_moveLoop);
            RegisterAnimation(m_endMove);
        }
    }

    public override float SetupCamera(ICollection<GameAction> actions, HashSet<int> tilesInvolved)
    {
        // The returned value matches the one-second pan duration.
        Singleton<GameManager>.Instance.GlobeCam.PanToPositionInTime(m_base.GetVisualPosition(), 1.0f);
        return 1.0f;
    }

    /**********************************************************/
    public override void ExecuteAction(GameAction[] actions)
    {
        // Do the move action!
        m_actionCompleted = false;
        m_moveAction = null;

        PlaySound("begin move");
        // Extracts the move action into m_moveAction, which every later step reads.
        GetActionsOfTypeAndStoreOthers<GameActionMove>(actions, out m_moveAction);

        BobbingComponent bob = GetComponent<BobbingComponent>();
        if(bob != null)
        {
            // Wake emission stays off during the move and is turned back on in FinishFinalRotation
            // or SkipToEnd.
            bob.SetWakeEmission(false);
        }

        if (m_moveAction.m_destroyedRumjetComponent)
        {
            BaseTile[] path = new BaseTile[m_moveAction.m_currentPath.Count];
            m_moveAction.m_currentPath.CopyTo(path, 0);
            // The unit first faces the first path tile, so the rumjet effects play pointing along
            // the move.
            Quaternion wantedRotation = Quaternion.LookRotation(path[0].transform.position - m_base.transform.position);
            RotateTo(wantedRotation.eulerAngles, string.Empty, string.Empty);

            m_state = MoveExecutionState.Rumjet;
            m_base.GetComponent<RumjetComponent>().DoRumjetEffects();
            // CustomUpdate counts this second down and then starts DoActualMove.
            m_rumjetTimer = 1.0f;
        }
        else
        {
            DoActualMove();
        }

        if(m_wakeParticleSystem != null)
        {
            // A wake left from an earlier move is destroyed here, since FinishMove only stops it.
            Destroy(m_wakeParticleSystem.gameObject);
        }
        m_wakeParticleSystem = (Instantiate(Singleton<PrefabManager>.Instance.m_shipMovingWake.gameObject, m_base.transform.position, m_base.transform.rotation) as GameObject).GetComponent<ParticleSystem>();
        // Parenting keeps the wake on the ship while the tween moves it.
        m_wakeParticleSystem.transform.parent = m_base.transform;
        m_wakeParticleSystem.Play();
    }

    /// <summary>
    /// Builds the spline, starts the move tween, clips and camera pan, and returns the total tween
    /// time; the callers shown ignore the return value.
    /// </summary>
    protected virtual float DoActualMove()
    {
        m_state = MoveExecutionState.Moving;

        // First, determine all points
        BaseTile[] path = new BaseTile[m_moveAction.m_currentPath.Count];
        m_moveAction.m_currentPath.CopyTo(path, 0);

        List<Transform> splinePoints = new List<Transform>();

        for (int i = 0; i < path.Length; i++)
        {
            // A step counts as a two-space move only for a normal move, neither rumjet nor push,
            // into a tile whose basic cost for this movement type is above 1.
            bool isTwoSpaceMove = !m_moveAction.m_destroyedRumjetComponent &&
                                  !m_moveAction.m_pushMovement &&
                                  path[i].GetBasicMovementCost(m_moveAction.m_movementInfo.m_type) > 1;

            Transform midpointTransform = null;

            // Two space moves need extra spline points to keep the path smooth
            if (isTwoSpaceMove)
            {
                // we need a point at the halfway point
                // find the position for where the half way point should go
                Transform startTransform = i == 0 ? Singleton<HexWorld>.Instance.Tiles[m_moveAction.m_source].transform : path[i - 1].transform;
                // The midpoint sits halfway between the previous tile (or the source tile for the
                // first step) and this tile, facing along that step.
                midpointTransform = new GameObject().transform;
                midpointTransform.transform.position = (startTransform.position + path[i].transform.position) * 0.5f;
                midpointTransform.transform.rotation = path[i].transform.rotation;
                midpointTransform.transform.forward = path[i].transform.position - startTransform.position;
                midpointTransform.name = "SplineNode";
                splinePoints.Add(midpointTransform);
                m_disposableSplineTransforms.Add(midpointTransform);
            }

            // Buffers around the tile are added only when another tile follows; for a last tile
            // the else branch adds the tile alone after its midpoint. Example: a three-tile path
            // whose middle tile costs 2 yields t0, midpoint, left buffer, t1, right buffer, t2,
            // which is six spline points.
            if (isTwoSpaceMove && i + 1 != path.Length)
            {
                // if this is a two space move, also need to add points around the path transform, perpendicular
                // to the line from this point to the next

                // get the vector from the current point to the next point
                Vector3 deltaVector = path[i].transform.position - midpointTransform.position;

                Transform leftBuffer = new GameObject().transform;
                // The left buffer lies halfway between the midpoint and the tile, pushed sideways
                // along the cross product of the step and the tile's up vector.
                leftBuffer.position = midpointTransform.position + deltaVector * 0.5f + (Vector3.Cross(deltaVector, path[i].transform.up) * 0.8660254f) * 0.25f;
                leftBuffer.rotation = path[i].transform.rotation;
                leftBuffer.forward = leftBuffer.position - midpointTransform.position;
                leftBuffer.name = "SplineNode";

                Vector3 rightVector = (path[i + 1].transform.position + path[i].transform.position) / 2.0f;
                Vector3 deltaVectore2 = rightVector - path[i].transform.position;
                Transform rightBuffer = new GameObject().transform;
                // The right buffer lies a quarter of the way toward the next tile, pushed to the
                // opposite side, so the curve bends through the tile.
                rightBuffer.position = path[i].transform.position + deltaVectore2 * 0.5f - (Vector3.Cross(deltaVectore2, path[i].transform.up) * 0.8660254f) * 0.25f;
                rightBuffer.rotation = path[i].transform.rotation;
                rightBuffer.forward = rightBuffer.position - leftBuffer.position;
                rightBuffer.name = "SplineNode";

                splinePoints.Add(leftBuffer);
                splinePoints.Add(path[i].transform);
                splinePoints.Add(rightBuffer);

                m_disposableSplineTransforms.Add(leftBuffer);
                m_disposableSplineTransforms.Add(rightBuffer);

            }
            else
            {
                splinePoints.Add(path[i].transform);
            }
        }

        Hashtable params1 = new Hashtable();
        // The name lets SkipToEnd stop this tween with iTween.StopByName.
        params1.Add("name", "move");
        params1.Add("easetype", iTween.EaseType.easeInOutSine);
        // Push moves don't turn to face the path; they spin instead.
        if (!m_moveAction.m_pushMovement)
        {
            params1.Add("orienttopath", true);
        }
        params1.Add("lookahead", 0.05f);
        params1.Add("looktime", 1.0f);
        // iTween sends these callbacks by name to this executor's GameObject: MoveUpdate on each
        // update and FinishMove at the end.
        params1.Add("onComplete", "FinishMove");
        params1.Add("onCompleteTarget", gameObject);
        params1.Add("onUpdate", "MoveUpdate");
        params1.Add("onUpdateTarget", gameObject);

        float time = m_secondsPerTileTravelled;

        if (m_moveAction.m_destroyedRumjetComponent)
        {
            time = 0.2f;
        }

        // This is checked after the rumjet case, so a push keeps 0.5 seconds per tile even when
        // both flags are set.
        if(m_moveAction.m_pushMovement)
        {
            time = 0.5f;
        }

        // Time scales with path tiles, not spline points. Three tiles at 0.5 seconds give 1.5
        // seconds, however many helper nodes were added.
        float totalTime = path.Length * time;

        // A single point is passed as a plain position target rather than as a path.
        if (splinePoints.Count == 1)
        {
            params1.Add("position", splinePoints[0]);
            params1.Add("time", totalTime);
        }
        else
        {
            params1.Add("path", splinePoints.ToArray());
            params1.Add("time", totalTime);
        }

		if (m_base.IsBlocking())
		{
			// A blocking entity clears the impending upgrade effect on the tile it leaves.
			Singleton<HexWorld>.Instance.Tiles[m_moveAction.m_source].DestroyImpendingUpgradeEffect();
		}

        BaseEntity moveActor = BaseEntity.GetEntityFromID(m_moveAction.m_moverID);
        // The tween moves the entity found by the action's mover ID, which is looked up separately
        // from m_base.
        iTween.MoveTo(moveActor.gameObject, params1);

        if(m_moveAction.m_pushMovement)
        {
            Hashtable params2 = new Hashtable();
            // The spin adds one full turn per spline point, over the same time and easing as the
            // move.
            params2.Add("y", 360.0f * splinePoints.Count);
            params2.Add("time", totalTime);
            params2.Add("easetype", iTween.EaseType.easeInOutSine);
            params2.Add("name", "spin");
            iTween.RotateAdd(BaseEntity.GetEntityFromID(m_moveAction.m_moverID).gameObject, params2);
        }

        // MoveUpdate crossfades to the end clip when the last tile's segment starts. With three
        // tiles at 0.5 seconds this is 1.0 second in; a one-tile move gives 0.
        m_startEndMoveAnimTime = totalTime - time;

        if (m_animation != null)
        {

			// Start and loop play only if a segment comes before the last one and the whole move
			// outlasts the start clip. A one-tile move, or a start clip longer than the move,
			// plays the end clip alone.
			if ((m_startEndMoveAnimTime > 0.0f) && (m_startMove == null || totalTime > m_startMove.length))
			{
				if (m_startMove != null && m_moveLoop != null)
				{
					m_animation.Play(m_startMove.name);
					m_animation.PlayQueued(m_moveLoop.name);
				}
			}
			else
			{
				if (m_endMove != null)
				{
					m_animation.Play(m_endMove.name);
				}
			}
		
        }

        // Push moves leave the camera where it is; other moves pan to the destination over the
        // full tween time.
        if(!m_moveAction.m_pushMovement)
        {
            // Pan to the destination, we're done so we can skip animations right away
            Singleton<GameManager>.Instance.GlobeCam.PanToPositionInTime(Singleton<HexWorld>.Instance.Tiles[m_moveAction.m_destination].transform.position, totalTime);
        }
        
        return totalTime;
    }

    /// <summary>
    /// Runs on each tween update. The outer check stops the crossfade from repeating once the
    /// countdown has passed zero.
    /// </summary>
    private void MoveUpdate()
    {
        //play end move animation
        if (m_startEndMoveAnimTime > 0.0f)
        {
            m_startEndMoveAnimTime -= Time.deltaTime;
            if (m_startEndMoveAnimTime <= 0.0f)
            {
                // The end clip crossfades in only when the loop clip exists, matching the
                // start-and-loop pair begun in DoActualMove.
                if (m_animation != null && m_moveLoop != null && m_endMove != null)
                {
                    m_animation.CrossFade(m_endMove.name, 0.15f);
                }
            }
        }
    }
    /**********************************************************/
    private void FinishMove()
    {
        // The wake is stopped, not destroyed; the next ExecuteAction destroys it.
        m_wakeParticleSystem.Stop();
        CleanupDisposableTransforms();

        if (m_moveAction.m_destroyedRumjetComponent)
        {
            RumjetComponent rumjet = m_base.GetComponent<RumjetComponent>();
            rumjet.PopOffRumjets();
        }

        // Within 5 degrees of the final facing, the turn tween is skipped and the move finishes at
        // once; otherwise a 0.5-second turn named "turn" runs first.
        if (Quaternion.Angle(m_base.transform.rotation, m_moveAction.m_finalRotation) < 5.0f)
        {
            FinishFinalRotation();
        }
        else
        {
            Hashtable finalRotationParameters = new Hashtable();
            finalRotationParameters.Add("name", "turn");
            finalRotationParameters.Add("rotation", m_moveAction.m_finalRotation.eulerAngles);
            finalRotationParameters.Add("time", 0.5f);
            finalRotationParameters.Add("easetype", iTween.EaseType.easeInOutSine);
            finalRotationParameters.Add("onComplete", "FinishFinalRotation");
            finalRotationParameters.Add("onCompleteTarget", gameObject);

            iTween.RotateTo(m_base.gameObject, finalRotationParameters);
        }
    }

    private void FinishFinalRotation()
    {

        BobbingComponent bob = GetComponent<BobbingComponent>();
        if (bob != null)
        {
            bob.SetWakeEmission(true);
        }

        // The move's game-side result is applied only after the tween and any final turn have
        // finished.
        m_moveAction.PerformVisualAction();

        CompleteAdditionalActions();
        m_actionCompleted = true;
    }

    private void LoopMoveSound()
    {
        PlaySound("move loop");
    }

    /**********************************************************/
    public override void CustomUpdate()
    {
        // Only the Rumjet pause is driven from here; the movement itself is driven by iTween
        // callbacks.
        switch (m_state)
        {
            case MoveExecutionState.Rumjet:
                m_rumjetTimer -= Time.deltaTime;
                if (m_rumjetTimer <= 0.0f)
                {
                    m_state = MoveExecutionState.Moving;
                    DoActualMove();
                }
                break;
            default:
                break;
        }
    }

    /**********************************************************/
    public override void SkipToEnd()
    {
        // Skip order is: stop audio and the wake, drop helper nodes, halt all three named tweens,
        // then apply whatever result is still pending.
        m_audio.StopAllSounds();
        m_wakeParticleSystem.Clear();
        m_wakeParticleSystem.Stop();
        CleanupDisposableTransforms();

        iTween.StopByName(m_base.gameObject, "turn");
        iTween.StopByName(m_base.gameObject, "move");
        iTween.StopByName(m_base.gameObject, "spin");

        // stop the rumjet effects
        if (m_moveAction.m_destroyedRumjetComponent)
        {
            m_base.GetComponent<RumjetComponent>().StopRumjetEffects();
        }
        
        // Perform the visual action, we're done :>
        if (!m_moveAction.VisualActionCompleted)
        {
            // Clips are stopped only while the move's visual action is still pending, and the
            // result is then applied once.
            if (m_animation != null)
            {
                if (m_startMove != null)
                {
                    m_animation.Stop(m_startMove.name);
                }
                if (m_moveLoop != null)
                {
                    m_animation.Stop(m_moveLoop.name);
                }
                if (m_endMove != null)
                {
                    m_animation.Stop(m_endMove.name);
                }

            }
            m_moveAction.PerformVisualAction();
        }

        BobbingComponent bob = GetComponent<BobbingComponent>();
        if (bob != null)
        {
            bob.SetWakeEmission(true);
        }

        CompleteAdditionalActions();
        m_actionCompleted = true;
        // Cleared after completion, so this executor holds no move until the next ExecuteAction.
        m_moveAction = null;
    }

    private void CleanupDisposableTransforms()
    {
        foreach(Transform t in m_disposableSplineTransforms)
        {
            Destroy(t.gameObject);
        }
        // Cleared so that FinishMove followed by SkipToEnd doesn't destroy the same nodes twice.
        m_disposableSplineTransforms.Clear();
    }
    private enum MoveExecutionState
    {
        None,
        Rumjet,
        Moving,
        TriggeredAction
    }
}
