/*
 * Hands every action straight to the MultiMoveExecutor base, adding nothing.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Cyclone")]
public class CycloneExecutor : MultiMoveExecutor
{
    public override void ExecuteAction(GameAction[] actions)
    {
        base.ExecuteAction(actions);
    }
}
