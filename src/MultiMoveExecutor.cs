/*
 * Runs several move actions at once by handing each one to its mover entity's own executor
 * registered under the "move" key, then polls them every frame. The batch completes once no child
 * reports unfinished, and SkipToEnd first forces any unfinished child to its end.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Executors/Multi Move Executor")]
public class MultiMoveExecutor : ActionExecutor
{
    GameActionMove[] m_moves;
    ActionExecutor[] m_executers;

    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;
        m_moves = GetActionsOfTypeAndStoreOthers<GameActionMove>(actions);

        CRCString moveCRCString = new CRCString("move");
        uint moveCRC = moveCRCString.CRC;
        m_executers = new ActionExecutor[m_moves.Length];
        for (int i = 0; i < m_executers.Length; i++)
        {
            BaseEntity entity = BaseEntity.GetEntityFromID(m_moves[i].m_moverID);
            // Each child gets a one-action batch, so it sees only its own move.
            ActionExecutor executor = Util.GetActionExecutorFromGameObject(entity.gameObject, moveCRC);
            
            m_executers[i] = executor;
            executor.ExecuteAction(new GameAction[] { m_moves[i] });
        }
    }

    public override void CustomUpdate()
    {
        // Completion is judged before this frame's child updates, so it is noticed one frame after
        // the last child finishes; an empty batch completes on the first call.
        bool completed = true;
        for (int i = 0; i < m_executers.Length; i++)
        {
            if (!m_executers[i].ActionCompleted)
            {
                completed = false;
                m_executers[i].CustomUpdate();
            }
        }

        if (completed)
        {
            CompleteAdditionalActions();
            m_actionCompleted = true;
            m_moves = null;
            m_executers = null;
        }
    }

    public override void SkipToEnd()
    {
        foreach (ActionExecutor executer in m_executers)
        {
            if (!executer.ActionCompleted)
            {
                executer.SkipToEnd();
            }
        }
        CompleteAdditionalActions();
        m_actionCompleted = true;
        m_moves = null;
        m_executers = null;
    }
}
