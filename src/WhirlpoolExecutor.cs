/*
 * Animates a teleport action as a whirlpool made of chained iTween callbacks. ExecuteAction spins
 * the target and moves it 2 units toward the world centre; on completion FinishFlush places it 2
 * units in from the destination tile, spawns a surfacing effect, pans the camera, and starts the
 * rise back onto the tile. When the rise finishes, FinishUnFlush applies the teleport's visual
 * action and completes the executor. The teleport action and target are shared across these
 * callbacks, and m_target is nulled once the sequence ends. Every tween is named "flush", so
 * SkipToEnd can stop them all together.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("AgeOfBooty/Executors/WhirlpoolExecutor")]
public class WhirlpoolExecutor : ActionExecutor
{
    [SerializeField]
    private GameObject m_surfacingEffectPrefab;

    private GameActionTeleport m_teleportAction;
    private BaseEntity m_target;
    private GameObject m_surfacingEffectInstance;

    public override float SetupCamera(System.Collections.Generic.ICollection<GameAction> actions, System.Collections.Generic.HashSet<int> tilesInvolved)
    {
        var teleport = GetActionOfType<GameActionTeleport>(actions);
        Singleton<GameManager>.Instance.GlobeCam.PanToPositionInTime(Singleton<HexWorld>.Instance[teleport.StartTileIndex].transform.position, 1f);
        // Returns the same 1 second used for the pan.
        return 1f;
    }

    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;

        GetActionsOfTypeAndStoreOthers<GameActionTeleport>(actions, out m_teleportAction);
        m_target = BaseEntity.GetEntityFromID(m_teleportAction.m_targetID);

        //Since transform.position = x,y,z doesn't update collider positions,
        //we need to cycle through the rotation and update the position.
        var offset = (Singleton<HexWorld>.Instance.GetWorldCenter() - m_target.transform.position).normalized;

        //Rotate it a bit.
        Hashtable rotateArgs = new Hashtable();
        rotateArgs.Add("time", 1f);
        // 1440 degrees is four full turns over the 1-second tween.
        rotateArgs.Add("y", 1440);
        // Ease-in speeds the target up as it goes under; the rise uses ease-out to slow it as it
        // surfaces.
        rotateArgs.Add("easetype", iTween.EaseType.easeInQuad);
        rotateArgs.Add("name", "flush");
        iTween.RotateAdd(m_target.gameObject, rotateArgs);

        //Move it out of the way...
        Hashtable moveArgs = new Hashtable();
        moveArgs.Add("time", 1f);
        moveArgs.Add("position", m_target.transform.position + offset * 2);
        moveArgs.Add("name", "flush");
        // iTween calls this method by name on onCompleteTarget, so renaming FinishFlush breaks the
        // chain.
        moveArgs.Add("onComplete", "FinishFlush");
        moveArgs.Add("onCompleteTarget", this.gameObject);
        moveArgs.Add("easetype", iTween.EaseType.easeInQuad);
        iTween.MoveTo(m_target.gameObject, moveArgs);
    }

    private void FinishFlush()
    {
        // A callback that arrives after SkipToEnd or FinishUnFlush has nulled m_target does
        // nothing.
        if (m_target == null)
            return;

        //First, we need to instantly teleport the whale from one tile to another.
        var destTile = Singleton<HexWorld>.Instance.Tiles[m_teleportAction.m_destinationTileID];
        var offset = (Singleton<HexWorld>.Instance.GetWorldCenter() - destTile.transform.position).normalized;
        // Uses the same 2-unit depth as the sink, so the rise below ends exactly on the
        // destination tile.
        m_target.transform.position = destTile.transform.position + offset * 2;
        m_target.transform.rotation = destTile.transform.rotation;

        //Second, create a "surfacing effect" VFX particle for the whale to break the water to.
        m_surfacingEffectInstance = (GameObject)Instantiate(m_surfacingEffectPrefab, destTile.transform.position, destTile.transform.rotation);

        //Third, we want to bring the whale back "up" to the surface.
        //Rotate it a bit.
        Hashtable rotateArgs = new Hashtable();
        rotateArgs.Add("time", 1f);
        rotateArgs.Add("y", 1440);
        rotateArgs.Add("name", "flush");
        rotateArgs.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.RotateAdd(m_target.gameObject, rotateArgs);

        //Move it back up...
        Hashtable moveArgs = new Hashtable();
        moveArgs.Add("time", 1f);
        moveArgs.Add("position", destTile.transform.position);
        moveArgs.Add("name", "flush");
        moveArgs.Add("onComplete", "FinishUnFlush");
        moveArgs.Add("onCompleteTarget", this.gameObject);
        moveArgs.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(m_target.gameObject, moveArgs);

        // Pans the camera to the end tile over the same second as the rise.
        Singleton<GameManager>.Instance.GlobeCam.PanToPositionInTime(Singleton<HexWorld>.Instance[m_teleportAction.EndTileIndex].transform.position, 1f);
    }

    private void FinishUnFlush()
    {
        if (m_target == null)
            return;

        if(m_surfacingEffectInstance != null)
        {
            // With an FxHandle the effect fades out over 5 seconds; without one it is destroyed at
            // once.
            var handle = m_surfacingEffectInstance.GetComponent<FxHandle>();
            if(handle != null)
            {
                handle.DieGracefully(5.0f);
            }    
            else
            {
                Destroy(m_surfacingEffectInstance);
                m_surfacingEffectInstance = null;
            }
        }

        // The logical teleport is shown only after both tweens finish, so the target doesn't snap
        // into place mid-animation.
        m_teleportAction.PerformVisualAction();
        m_actionCompleted = true;
        CompleteAdditionalActions();
        m_target = null;
    }

    public override void SkipToEnd()
    {
        // Stops both the rotation and movement tweens, so neither completion callback fires
        // afterwards.
        iTween.StopByName(m_target.gameObject, "flush");

        if(m_surfacingEffectInstance != null)
        {
            Destroy(m_surfacingEffectInstance);
            m_surfacingEffectInstance = null;
        }

        m_teleportAction.PerformVisualAction();
        m_actionCompleted = true;
        CompleteAdditionalActions();
        m_target = null;
    }
}
