using System.Linq;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An executor meant to play an effect at a specified tile.
/// 
/// </summary>
[ AddComponentMenu( "AgeOfBooty/Executors/EffectOnTile" ) ]
public class TileEffectExecutor : ActionExecutor_Tile
{
    [ SerializeField ]
    GameObject m_effectPrefab;

    /// <summary>
    /// If this bool is set, SetupTileRoute should leave the avatar out of the framing list
    /// so that we can control when he's in frame here. This is so we can play a celebration
    /// animation only when he's in frame, not the whole time.
    /// </summary>
    [ SerializeField ]
    private bool m_playAvatarCelebrationAnimation;

    #region Sound
    [SerializeField]
    private AudioClip[] m_soundClips = new AudioClip[0];
    #endregion

    float m_timer;
    [ SerializeField ]
    private float m_delay = 1f;

    /// <summary>
    /// The camera frames only this executor's own tile, whatever tiles the actions involve.
    /// </summary>
    public override float SetupCamera(ICollection<GameAction> actions, HashSet<int> tilesInvolved)
    {
        //Setup our camera to focus on the effected tile
        return base.SetupCamera(actions, new HashSet<int> { m_base.Index });
    }

    public override void ExecuteAction(GameAction[] actions)
    {
        //Do sync; everything else is on a delay;
        foreach( var action in actions )
            action.PerformVisualAction();

        Instantiate( m_effectPrefab, m_base.transform.position, m_base.transform.rotation );

        PlayRandomUpgradeSound();

        if( m_playAvatarCelebrationAnimation )
            Singleton<UIManager>.Instance.GetPlayerInfo( Singleton<GameManager>.Instance.PlayerTeamIndex ).PlayCelebrateClip();

        // Completion comes when the timer drops below zero, about m_delay seconds later.
        m_timer = m_delay;
    }

    public override void CustomUpdate()
    {
        m_timer -= Time.deltaTime;

        if( m_timer < 0 )
            m_actionCompleted = true;
    }

    public override void SkipToEnd()
    {
        m_actionCompleted = true;
    }

    private void PlayRandomUpgradeSound()
    {
        // An empty clip list plays nothing.
        if(m_soundClips.Count() < 1)
        {
            return;
        }

        // The int Range overload excludes its upper bound, so any index from 0 to Count - 1 is
        // possible.
        int random = UnityEngine.Random.Range(0, m_soundClips.Count());

        Util.PlaySound(m_soundClips[random]);
    }
}
