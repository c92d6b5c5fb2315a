/*
 * Adds a vertical hop to the base class's movement. After the base move is started, one tween
 * raises the vertical offset transform by verticalMovement over the first quarter of the move
 * time. A second tween then moves it to the destination tile's vertical offset over the remaining
 * three quarters. Both tweens share one name, so SkipToEnd can stop them and snap to the
 * destination height.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("AgeOfBooty/Executors/Flying Movement Executor")]
public class FlyingMovementExecutor : MoveExecutor 
{
    private Transform m_flyingTransform;

    private float verticalMovement = 1.0f;

    public override void Start ()
    {
        base.Start();
        m_flyingTransform = m_base.GetVerticalOffsetTransform();
    }

    /// <summary>
    /// Perform the actual move
    /// </summary>
    protected override float DoActualMove()
    {                
        float totalTime = base.DoActualMove();

        float destinationZ = HexWorld.Instance.Tiles[m_moveAction.m_destination].GetVerticalOffset();

        //Hop up and then tween back down to the correct height
        Hashtable takeOff = new Hashtable();        
        takeOff.Add("y", verticalMovement);
        // With a totalTime of 2 seconds, the rise takes 0.5 seconds and the landing starts at 0.5
        // seconds and lasts 1.5 seconds.
        takeOff.Add("time", totalTime * 0.25f);
        takeOff.Add("name", "verticalMovement");
        takeOff.Add("easeType", iTween.EaseType.easeOutSine);
        takeOff.Add("isLocal", true);     
        iTween.MoveBy(m_flyingTransform.gameObject, takeOff);
        
        Hashtable land = new Hashtable();
        land.Add("y", destinationZ);
        land.Add("time", totalTime * 0.75f);
        land.Add("delay", totalTime * 0.25f);
        land.Add("name", "verticalMovement");
        land.Add("easeType", iTween.EaseType.easeInOutSine);
        land.Add("isLocal", true);        
        iTween.MoveTo(m_flyingTransform.gameObject, land);

        return totalTime;
    }

    public override void SkipToEnd()
    {
        // Read before base.SkipToEnd clears m_moveAction.
        BaseTile destination = HexWorld.Instance.Tiles[m_moveAction.m_destination];
        base.SkipToEnd();
        // Stops both named tweens before the final offset is set, so a tween still running cannot
        // move the transform afterwards.
        iTween.StopByName(m_flyingTransform.gameObject, "verticalMovement");        
        m_base.SetVerticalOffsetPosition(destination);
    }
}
