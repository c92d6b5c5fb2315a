/*
 * Empty receivers so the Fire and FireAttack animation events on this object do nothing.
 */
using UnityEngine;

public class ActionStubs : MonoBehaviour
{
  private void Fire(AnimationEvent myEvent)
  {
  }

  private void FireAttack(AnimationEvent myEvent)
  {
  }
}
