/*
 * Animates a rumjet action from this entity to a receiver entity. The attacker and the receiver
 * both turn to the same heading, and then the attacker plays its clip. ShootBarrels launches one
 * projectile per attachment point on the receiver; the first landing applies the action's visual
 * result, destroys all projectiles and plays a hit reaction. CustomUpdate completes once that
 * result is applied, while SkipToEnd stops everything and applies it directly.
 */
using System.Linq;
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Units/RumjetActionExecutor")]
public class RumjetActionExecutor : ActionExecutor_BaseEntity
{
    [SerializeField]
    private AnimationClip m_clip;
    [SerializeField]
    private Transform[] m_barrelOriginBones = new Transform[2];   // barrel originate from these locations
    [SerializeField]
    private GameObject m_barrelProjectilePrefab;    // I know, it's not really a barrel, but it's kind of an easter egg

    private GameActionRumjet m_rumjetAction;
    private BaseEntity m_target;
    private GameObject[] m_barrelProjectileInstances;
    /// <summary>
    /// Counts finished turns; both the attacker's and the receiver's rotations report to
    /// RotationComplete.
    /// </summary>
    private int m_numObjectsWithCorrectRotation;

    public override void Start()
    {
        base.Start();
        RegisterAnimation(m_clip);
    }

    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;
        m_rumjetAction = null;

        GetActionsOfTypeAndStoreOthers<GameActionRumjet>(actions, out m_rumjetAction);
        m_target = BaseEntity.GetEntityFromID(m_rumjetAction.m_rumjetReceiverEntityID);

        m_numObjectsWithCorrectRotation = 0;

        Vector3 wantedRotation = Quaternion.LookRotation(m_target.transform.position - m_base.transform.position).eulerAngles;
        RotateTo(wantedRotation, "", "RotationComplete");
        // The receiver is turned to the same heading as the attacker, not toward it.
        RotateObjectTo(m_target.gameObject, wantedRotation, "", "RotationComplete");
    }

    void RotationComplete()
    {
        // Ignores callbacks that arrive after the action has been skipped or completed.
        if (m_target == null) return;

        m_numObjectsWithCorrectRotation++;
        // The clip starts only when the second of the two turns ends.
        if (m_numObjectsWithCorrectRotation == 2)
        {
            PlaySound("special");
            m_animation.Play(m_clip.name);
        }
    }

    void ShootBarrels()
    {
        Transform[] targetTransforms = GetTargetTransforms(m_target);
        m_barrelProjectileInstances = new GameObject[targetTransforms.Length];
        for (int i = 0; i < targetTransforms.Length; i++)
        {
            // Target point i pairs with origin bone i, so each target point needs a bone at the
            // same index.
            m_barrelProjectileInstances[i] = Instantiate(m_barrelProjectilePrefab, m_barrelOriginBones[i].position, m_barrelOriginBones[i].rotation) as GameObject;
            ShotInfo info = new ShotInfo();
            info.m_destination = targetTransforms[i].position;
            info.m_shotTime = 1;
            info.m_lobHeight = 1.5f;
            info.m_rotateInAir = true;
            info.m_useEndRotation = true;
            info.m_finalRotation = targetTransforms[i].rotation;
            // Only the first projectile gets the completion callback, so the visual result is
            // applied once.
            ShootProjectile(info, m_barrelProjectileInstances[i], i == 0 ? "BarrelShotComplete" : "", new object());
        }
    }

    void BarrelShotComplete(object foo)
    {
        m_rumjetAction.PerformVisualAction();
        // Destroys every projectile, including any still in flight.
        DestroyProjectiles();

        // hit react the target
        HitReactComponent hitReact = m_target.GetComponent<HitReactComponent>();
        bool bAttack = true;
        hitReact.HitReact(bAttack);
    }

    Transform[] GetTargetTransforms(BaseEntity target)
    {
        RumjetComponent rComp = target.GetComponent<RumjetComponent>();
        if (rComp != null)
        {
            return rComp.GetAttachmentPoints();
        }
        else
        {
            // Without a rumjet component, both shots aim at the target's own transform; the two
            // entries match the default length of m_barrelOriginBones.
            return new Transform[2] { target.transform, target.transform };
        }
    }

    public override void CustomUpdate()
    {
        if (m_rumjetAction.VisualActionCompleted)
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
            m_rumjetAction = null;
            m_target = null;
        }
    }

    public override void SkipToEnd()
    {
        m_audio.StopAllSounds();
        StopRotation(m_base.gameObject);
        StopRotation(m_target.gameObject);
        StopAnimation(m_clip.name);

        DestroyProjectiles();

        // Applies the result only if the first landing hasn't already done so.
        if (m_rumjetAction != null && !m_rumjetAction.VisualActionCompleted) { m_rumjetAction.PerformVisualAction(); }
        CompleteAdditionalActions();
        m_actionCompleted = true;
        m_rumjetAction = null;
        m_target = null;
    }

    void DestroyProjectiles()
    {
        if(m_barrelProjectileInstances != null)
        {
            foreach (GameObject instance in m_barrelProjectileInstances)
            {
                Destroy(instance);
            }
            m_barrelProjectileInstances = null;
        }
    }

}
