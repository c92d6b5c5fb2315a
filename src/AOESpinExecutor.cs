/*
 * Turns the entity toward its first target, then plays one spin animation that resolves every
 * combat action at once. ExecuteAction resets state, collects the combat actions and starts an
 * iTween turn. UpdateTurn or the turn's completion callback then starts the spin, and
 * FinishTurning guards against starting it twice. HitEnemies starts a resolution coroutine for
 * each attack. CustomUpdate completes the action when none remain pending, and SkipToEnd forces
 * that end state at once.
 */
using System.Linq;
using UnityEngine;

public class AOESpinExecutor : ActionExecutor_BaseEntity
{
  [SerializeField]
  protected AnimationClip m_spinAnimClip;

  private GameActionCombat[] m_attacks;
  private Vector3 m_targetRotation;
  private bool m_isSpinAttacking;

  public override void Start()
  {
    base.Start();
    // The spin clip is added on layer 0 so it can be played by name later.
    this.RegisterAnimation(m_spinAnimClip, 0);
  }

  public override void ExecuteAction(GameAction[] actions)
  {
    m_actionCompleted = false;
    m_attacks = null;
    m_isSpinAttacking = false;
    m_attacks = GetActionsOfTypeAndStoreOthers<GameActionCombat>(actions);
    GameActionCombat attack = m_attacks.FirstOrDefault();
    // Stores a normalized direction from the entity to the first defender's tile, not a rotation.
    // UpdateTurn compares facing against it and the turn converts it to Euler angles.
    m_targetRotation = (attack.m_defenderTile.transform.position - m_base.transform.position).normalized;

    RotateTo(Quaternion.LookRotation(m_targetRotation).eulerAngles, "UpdateTurn", "FinishTurning");
  }

  public override void SkipToEnd()
  {
    m_audio.StopAllSounds();
    // The spin is stopped before unresolved attacks are applied so the entity does not keep
    // spinning after the skip.
    if (m_animation.IsPlaying(m_spinAnimClip.name))
    {
      m_animation.Stop(m_spinAnimClip.name);
    }
    foreach (GameActionCombat attack in m_attacks.Where(atk => !atk.VisualActionCompleted))
    {
      SkipAttackResolution(attack);
    }
    CleanupAllProjectiles();
    CompleteAdditionalActions();
    m_attacks = null;
    m_actionCompleted = true;
  }

  public override void CustomUpdate()
  {
    // The flag is set when any attack is still unresolved. The action completes only when the flag
    // stays false.
    bool finished = false;
    foreach (GameActionCombat attack in m_attacks)
    {
      if (!attack.VisualActionCompleted)
      {
        finished = true;
      }
    }
    if (!finished)
    {
      CompleteAdditionalActions();
      m_attacks = null;
      m_actionCompleted = true;
    }
  }

  public void UpdateTurn()
  {
    // The spin starts once facing is within 24 degrees of the target, before the turn tween
    // finishes.
    if (!m_isSpinAttacking && Vector3.Angle(m_base.transform.forward, m_targetRotation) < 24.0f)
    {
      FinishTurning();
    }
  }

  public void FinishTurning()
  {
    // The turn's completion callback can arrive after the action has already been completed or
    // skipped, which nulls m_attacks.
    if (m_attacks == null)
    {
      return;
    }

    if (!m_isSpinAttacking)
    {
      PlaySound("attack");
      m_animation.Play(m_spinAnimClip.name);
      m_isSpinAttacking = true;
    }
  }

  private void HitEnemies()
  {
    foreach (GameActionCombat atk in m_attacks)
    {
      // The coroutines run on the GameManager rather than on this component, so they are not tied
      // to this object's lifetime.
      Singleton<GameManager>.Instance.StartCoroutine(HandleAttackResolution(atk));
    }
  }
}
