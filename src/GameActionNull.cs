/*
 * Abstract with a private constructor, so it serves only as a placeholder type argument for unused
 * action slots.
 */
using UnityEngine;

public abstract class GameActionNull : GameAction
{
  private GameActionNull()
    : base(-1, -1, null)
  {
    
  }
}
