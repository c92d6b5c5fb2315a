using UnityEngine;

/// <summary>
/// Executor that performs the move actions of a multi-move and spawns a tidal wave
/// effect on the tile of the accompanying VFX action.
/// </summary>
[AddComponentMenu("AgeOfBooty/Executors/Tidal Wave")]
public class TidalWaveExecutor : MultiMoveExecutor
{
    [SerializeField]
    private GameObject m_tidalWavePrefab = null;
    private GameObject m_tidalWaveInstance;

    public override void ExecuteAction(GameAction[] actions)
    {
        m_actionCompleted = false;

        GameActionVFX vfxAction = null;
        // The single VFX action is pulled out and every other action goes to the base multi-move.
        var moveActions = GetActionsOfTypeAndStoreOthers<GameActionVFX,GameAction>(actions, out vfxAction);

        // This executor doesn't care about vfx actions yet, so we've stored it in the storage created above.
        // We need to grab a reference so we can perform its visual action before we call CompleteAdditionalActions()
        base.ExecuteAction(moveActions);

        // Requires a VFX action; its tile index decides where the wave appears.
        var tile = Singleton<HexWorld>.Instance.Tiles[vfxAction.m_tileIndex];
        m_tidalWaveInstance = (GameObject)Instantiate(m_tidalWavePrefab, tile.transform.position, tile.transform.rotation);

        // The VFX action's visual is applied here because the base executor never sees it.
        vfxAction.PerformVisualAction();
    }

    public override void SkipToEnd()
    {
        base.SkipToEnd();

        // Only the wave object is removed; the base skip finishes the moves.
        if (m_tidalWaveInstance != null)
            Destroy(m_tidalWaveInstance);
    }
}
