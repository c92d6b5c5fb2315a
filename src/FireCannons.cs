/*
 * Plays a cannon attack against the combat action's defender. ExecuteAction chooses the center,
 * left or right firing clip from the target's direction and turns the base toward the target.
 * UpdateTurn cuts the turn short once the base is within 24 degrees, and FinishTurning plays the
 * sound and crossfades into the clip once. Animation events on the clip call FireAttack, which
 * launches the shot whose arrival runs FinishAttack and starts attack resolution, or Fire, which
 * launches scattered shots that are only cleaned up. CustomUpdate completes once the attack's
 * visual action is done, and SkipToEnd forces that end state.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Fire Cannons")]
public class FireCannons : ActionExecutor_BaseEntity
{
	/// <summary>
	/// Set in ExecuteAction and read by FinishTurning and SkipToEnd.
	/// </summary>
	protected string m_currentAnimationName = string.Empty;

    [SerializeField]
    private bool m_shouldFireCenter;
	[SerializeField]
	protected AnimationClip m_fireCenter;
	[SerializeField]
	protected AnimationClip m_fireLeft;
	[SerializeField]
	protected AnimationClip m_fireRight;
    [SerializeField]
    protected GameObject m_overrideHitEffect;
    [SerializeField]
    protected bool m_rotateProjectileInAir;
                    
    private GameActionCombat m_attack;
	private Vector3 m_targetRotation;
    /// <summary>
    /// Both UpdateTurn and the rotation's finish callback call FinishTurning, so this flag makes
    /// the sound and crossfade happen only once per attack.
    /// </summary>
    private bool m_isFiring;

	protected virtual BaseEntity GetTarget()
	{
		return BaseEntity.GetEntityFromID(m_attack.m_defenderID);
	}

    protected virtual BaseTile GetTargetTile()
    {
        return m_attack.m_defenderTile;
    }

	public override void Start ()
	{
		base.Start();
		RegisterAnimation(m_fireCenter, 0);
		RegisterAnimation(m_fireLeft, 0);
		RegisterAnimation(m_fireRight, 0);
	}

    public override void ExecuteAction (GameAction[] actions)
    {
        m_actionCompleted = false;
         
        m_isFiring = false;
        m_attack = null;
        GetActionsOfTypeAndStoreOthers(actions, out m_attack);

        BaseEntity target = GetTarget();
        if(m_shouldFireCenter)
        {				
            m_targetRotation = (target.transform.position - m_base.transform.position).normalized;
			m_currentAnimationName = m_fireCenter.name;
        }
        else
        {				
            Vector3 targetDirection = (target.transform.position - m_base.transform.position).normalized;
            // For side fire the base faces perpendicular to the target. The cross product with the
            // base's up vector gives that sideways direction, which points a broadside at the
            // target.
            m_targetRotation = Vector3.Cross(targetDirection, m_base.transform.up);
		
            // Acos of the dot product is the angle between the base's right vector and the target
            // direction. A target straight to the right gives 0 and picks the right clip; a target
            // straight to the left gives pi, which flips the facing and picks the left clip.
            float dot = Mathf.Acos(Vector3.Dot(m_base.transform.right, targetDirection));
            if(dot < (Mathf.PI / 2.0f))
            {
                m_currentAnimationName = m_fireRight.name;
            }
            else
            {
                // Flipping the facing points the left broadside at the target instead of the right
                // one.
                m_targetRotation *= -1.0f;
                m_currentAnimationName = m_fireLeft.name;
            }
        }

        RotateTo(Quaternion.LookRotation(m_targetRotation).eulerAngles, "UpdateTurn", "FinishTurning");        
    }

	public override void SkipToEnd ()
    {
        m_audio.StopAllSounds();

        // Samples frame 0 of the current clip to reset the pose before the clip is stopped.
        m_animation.gameObject.SampleAnimation(m_animation[m_currentAnimationName].clip, 0.0f);
        m_animation.Sample();
        m_animation.Stop(m_currentAnimationName);
		SkipAttackResolution(m_attack);
        CleanupAllProjectiles();

	    //Complete
	    CompleteAdditionalActions();
	    m_attack = null;
        m_actionCompleted = true;

    }
                                    
	protected void FireAttack(AnimationEvent myEvent)
	{
        Transform emitter = GetComponent<ActionHooks>().GetBone(myEvent.stringParameter);

        BaseEntity target = GetTarget();

        //Calculate the end position ( this gets rid of bullet arcing and is supa sick )
        Vector3 projectedNormal = Vector3.Cross(target.GetVisualPosition() - m_base.transform.position, target.GetVisualPosition() - HexWorld.Instance.GetWorldCenter());
        Vector3 targetNormal = projectedNormal.normalized;
        Vector3 destination = Vector3.Dot(emitter.position - m_base.GetVisualPosition(), targetNormal) * targetNormal + target.GetVisualPosition();

        //Fire the shot
        ShotInfo shot = new ShotInfo
        {
            m_lobHeight = 1.3f,
            m_shotTime = 1f,
            m_destination = destination
        };
        shot.m_rotateInAir = m_rotateProjectileInAir;

        ProjectileInfo info = CreateProjectile(emitter, (GameObject)myEvent.objectReferenceParameter);
        // The defender chooses the hit effect based on whether this is a kill shot;
        // m_overrideHitEffect replaces it when set.
        info.hitEffect = BaseEntity.GetEntityFromID(m_attack.m_defenderID).GetAppropriateHitEffect(m_attack.IsKillShot());

        if(m_overrideHitEffect != null)
        {
            info.hitEffect = m_overrideHitEffect;
        }

        ShootProjectile(shot, info.cannonballRoot, "FinishAttack", info);
	}

    protected void Fire(AnimationEvent myEvent)
    {   
        Transform emitter = GetComponent<ActionHooks>().GetBone(myEvent.stringParameter);
        
        BaseEntity target = GetTarget();

        //Calculate the end position ( this gets rid of bullet arcing and is supa sick )
        Vector3 projectedNormal = Vector3.Cross(target.transform.position - m_base.transform.position, target.transform.position - HexWorld.Instance.GetWorldCenter());
        Vector3 targetNormal = projectedNormal.normalized;
        // Scales the base-to-target distance by a random 0.75 to 1.25, so a target 10 units away
        // gets a landing point 7.5 to 12.5 units along that line.
        Vector3 positionTooFar = (target.transform.position - m_base.transform.position) * Random.Range(0.75f, 1.25f) + m_base.transform.position;
        Vector3 destination = Vector3.Dot(emitter.position - m_base.transform.position, targetNormal) * targetNormal + positionTooFar;
                
        //Fire the shot
        ShotInfo shot = new ShotInfo
        {
            m_lobHeight = Random.Range(1.0f, 1.5f),
            m_shotTime = Random.Range(0.75f, 1.25f),
            m_destination = destination
        };
        shot.m_rotateInAir = m_rotateProjectileInAir;
        
        ProjectileInfo info = CreateProjectile(emitter, (GameObject)myEvent.objectReferenceParameter);
        // The integer Random.Range excludes its maximum and returns 0 or 1, so about half of these
        // shots spawn the tile's collateral damage prefab.
        info.hitEffect = Random.Range(0,2) == 0 ? GetTargetTile().GetCollateralDamagePrefab() : null;
        ShootProjectile(shot, info.cannonballRoot, "CleanupProjectile", info);
    }

	public void UpdateTurn()
    {      
        if(!m_isFiring && Vector3.Angle(m_base.transform.forward, m_targetRotation) < 24.0f)
        {
            FinishTurning();
        }
    }

	public void FinishTurning()
	{
		// After completion or a skip, m_attack is null, so a late callback does nothing.
		if(m_attack == null)
		{
			return;
		}
		
        if(!m_isFiring)
        {
			PlaySound("attack");
			m_animation.CrossFade(m_currentAnimationName);
            m_isFiring = true;
        }
	}

    protected virtual void FinishAttack(ProjectileInfo info)
    {
        CleanupProjectile(info);
        // The resolution coroutine is started on the GameManager instance, not on this component.
        GameManager.Instance.StartCoroutine(HandleAttackResolution(m_attack));
    }
	
	public override void CustomUpdate()
	{
        // Completion waits for the attack resolution to finish the combat action's visual step.
        if(m_attack != null && m_attack.VisualActionCompleted)
        {
            CompleteAdditionalActions();
		    m_actionCompleted = true;
            m_attack = null;
        }
    }
}
