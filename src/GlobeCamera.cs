/*
 * Moves the camera over the spherical hex world by keeping a root transform on the sphere's
 * surface, facing outward, with the camera as its child. Drag callbacks registered with
 * InputHandler rotate the root so the touched point on the sphere stays under the finger. Two
 * touches pinch-zoom the camera along its line to the look-at point. On release, LateUpdate
 * carries the root on with decaying momentum. DoBounds holds the look-at direction inside arcs set
 * by OriginTile, TopTile and RightTile. The pan methods run a slerp coroutine that any drag update
 * cancels, and they rely on m_cameraRoot, which Start creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class GlobeCamera : MonoBehaviour
{
    /// <summary>
    /// Caps the drag-derived velocity in world units per second; the momentum in LateUpdate starts
    /// from this clamped value.
    /// </summary>
    const float MaxCameraVelocity = 50.0f;
    /// <summary>
    /// A sphere hit whose ray direction and surface normal have an absolute dot product at or below
    /// this value grazes the silhouette, and UpdateDrag ends the drag there.
    /// </summary>
    const float MaxDragSteepness = 0.2f;
    /// <summary>
    /// Fraction of speed lost per second in LateUpdate: at 60 fps each frame removes 3/60, so 5% of
    /// the speed.
    /// </summary>
    const float Drag = 3.0f;
	
	/// <summary>
	/// Start dereferences these three tiles to build unit bound directions, so all three must be
	/// assigned before Start runs.
	/// </summary>
	[HideInInspector] public BaseTile OriginTile;
	[HideInInspector] public BaseTile TopTile;
	[HideInInspector] public BaseTile RightTile;
	
	public bool AllowCameraPanning
	{
		get;
		set;
	}
	
	/// <summary>
	/// Maps the overshoot fraction t (degrees past a bound divided by m_maxDegreesPastBound) to how
	/// far past the bound a drag may hold the camera.
	/// </summary>
	[SerializeField] private AnimationCurve m_boundingCurve = new AnimationCurve();
	[SerializeField] private float m_maxDegreesPastBound = 5.0f;
	[SerializeField] private float m_minZoom = 6.0f;
	
	/// <summary>
	/// Start replaces any null entry with the tile at the middle index of HexWorld's tile array.
	/// </summary>
	[HideInInspector] public BaseTile[] StartPositions = new BaseTile[2];
	
	Transform m_cameraRoot;
	Vector3 m_firstTouchPosition;
	/// <summary>
	/// Root position when the current drag first hit the sphere; each drag frame rotates this
	/// position instead of adding up per-frame deltas.
	/// </summary>
	Vector3 m_firstCameraParentPosition;
	Vector3 m_lastCameraParentPosition;
	float m_radius;
	Vector3 m_center;
	Vector3 m_velocity;
	/// <summary>
	/// Root position minus the sphere point at screen centre, so root minus offset is the point the
	/// camera looks at.
	/// </summary>
	Vector3 m_offset = Vector3.zero;
	bool m_touchingSphere = false;
	float m_panTime;
	
	Vector3 m_localWorldOrigin;
	Vector3 m_localWorldTop;
	Vector3 m_localWorldRight;
	
	bool m_isZooming;
	float m_maxZoom;
	float m_initialFingerDistance;
	float m_initialZoomDistance;

    /// <summary>
    /// Pans the camera to position using distance and a speed.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="speed"></param>
    public void PanToPositionAtSpeed (Vector3 position, float speed)
    {
        // Get the angle from the local camera position to the desired position
        Vector3 cameraPosition = m_cameraRoot.transform.position - m_offset - m_center;
        // Arc length is 2πr·angle/360: with radius 10 and 90° between the two directions it is
        // about 15.7 units, so at speed 5 the pan takes about 3.14 s.
        Vector3 desiredPosition = position - m_center;
        float pathAngle = Vector3.Angle(cameraPosition, desiredPosition);
        float globeCircumference = 2 * Mathf.PI * m_radius * (pathAngle / 360.0f);

        //we got the distance we need to move
        //we got the speed
        m_panTime = globeCircumference / speed;

        // The coroutine is started by name, so it must be stopped by the same name; stopping first
        // leaves only one pan driving the root.
        StopCoroutine("SlerpCameraToPosition");
        StartCoroutine("SlerpCameraToPosition", position);
    }

    /// <summary>
    /// Pans the camera to position within a time frame.
    /// </summary>
    /// <param name="position"></param>
    /// <param name="time"></param>
    public void PanToPositionInTime( Vector3 position, float time)
    {
        m_panTime = time;

        StopCoroutine("SlerpCameraToPosition");
        StartCoroutine("SlerpCameraToPosition", position);
    }

    /// <summary>
    /// Pans for 1 second to the camera target of the team's spawn tile. If the team has several
    /// spawn tiles with different targets, it picks the one closest to the current look-at point.
    /// At least one spawn tile must carry teamIndex, since index 0 is read in every branch.
    /// </summary>
    public void PanToStartPosition( int teamIndex)
    {

        List<SpawnTile> allSpawnTiles = new List<SpawnTile>((IEnumerable<SpawnTile>)Singleton<HexWorld>.Instance.GetTilesWithComponent<SpawnTile>());

        List<SpawnTile> teamSpawnTile = allSpawnTiles.FindAll(tile => tile.m_teamIndex == teamIndex );

        if(teamSpawnTile.Count > 1)
        {
            var allAtSamePosition = true;

            var firstPanTo = teamSpawnTile[0].CameraPanToPositionTile.transform.position;
            for(int i = 1; i < teamSpawnTile.Count; i++)
            {
                if(teamSpawnTile[i].CameraPanToPositionTile.transform.position != firstPanTo)
                {
                    allAtSamePosition = false;
                    break;
                }
            }

            if(allAtSamePosition)
            {
                PanToPositionInTime( teamSpawnTile[0].CameraPanToPositionTile.transform.position, 1.0f);
            }
            else
            {
                //what is the desired angle of this thing?
                //it needs to be the closest angle.
                Vector3 cameraPosition = m_cameraRoot.transform.position - m_offset - m_center;
                Vector3 desiredPosition = teamSpawnTile[0].CameraPanToPositionTile.transform.position - m_center;
                
                //calculate closest position
                var angleDiff = (cameraPosition - desiredPosition).magnitude;
                var closestPosition = teamSpawnTile[0].CameraPanToPositionTile.transform.position ;

                for(var i = 1; i < teamSpawnTile.Count;i++)
                {
                    desiredPosition = teamSpawnTile[i].CameraPanToPositionTile.transform.position - m_center;

                    var tempDiff = (cameraPosition - desiredPosition).magnitude;

                    if(tempDiff < angleDiff)
                    {
                        angleDiff = tempDiff;
                        closestPosition =teamSpawnTile[i].CameraPanToPositionTile.transform.position;
                    }
                }

                PanToPositionInTime( closestPosition, 1.0f );
            }

        }
        else
        {
            PanToPositionInTime( teamSpawnTile[0].CameraPanToPositionTile.transform.position, 1.0f );
        }
    }
	
	void Start()
	{
		for( int i = 0; i < StartPositions.Length; ++i)
		{
			if(StartPositions[i] == null)
			{
				StartPositions[i] = Singleton<HexWorld>.Instance[ Singleton<HexWorld>.Instance.Tiles.Length / 2];
			}
		}
		
		m_radius = Singleton<HexWorld>.Instance.GetWorldRadius();
		m_center = Singleton<HexWorld>.Instance.GetWorldCenter();
		
		m_cameraRoot = new GameObject().transform;
		m_cameraRoot.name = "Main Camera Root";
		// Snaps the new root onto the sphere along the centre-to-camera line before the camera is
		// parented, so the camera keeps its world pose as a child.
		OrientParent(transform.position);
		transform.parent = m_cameraRoot;
		m_lastCameraParentPosition = m_cameraRoot.position;
		
		Singleton<InputHandler>.Instance.BeginDrag = BeginDragging;
		Singleton<InputHandler>.Instance.UpdateDrag = UpdateCamera;
		Singleton<InputHandler>.Instance.EndDrag = StopDragging;
		
		// Copies m_lastCameraParentPosition into m_firstCameraParentPosition so the first drag
		// frame has a valid base position.
		StopDragging();
		
		Vector3 intersection = Vector3.zero;
		// The screen-centre ray must hit the sphere; otherwise m_offset stays zero and the look-at
		// point is taken to be the root itself.
		if( Util.IntersectRayWithSphere( camera.ScreenPointToRay( new Vector2( Screen.width * 0.5f, Screen.height * 0.5f)),
			m_center, m_radius, ref intersection))
		{
			m_offset = m_cameraRoot.position - intersection;
		}
		else
		{
			Debug.LogError( "The camera is not set up correctly! You need to point it at the sphere!");
		}
		
		m_localWorldOrigin = (OriginTile.transform.position - m_center).normalized;
		m_localWorldTop = (TopTile.transform.position - m_center).normalized;
		m_localWorldRight = (RightTile.transform.position - m_center).normalized;
		
		// The starting camera distance becomes the zoom ceiling, so a pinch can zoom in from the
		// start view and back out to it, never further.
		m_maxZoom = GetZoomDistance();

        // Keeps the divisor used for the overshoot fraction in DoBound at 1 degree or more.
        m_maxDegreesPastBound = Mathf.Max(1.0f, m_maxDegreesPastBound);
	}
	
	private void BeginDragging()
	{
		m_isZooming = false;
		m_velocity = Vector3.zero;
	}
	
	private void UpdateCamera( Vector2 touchPos)
	{

        if (!AllowCameraPanning)
            return;

		// Any drag update cancels a running pan so user input and the slerp never move the root at
		// the same time.
		StopCoroutine("SlerpCameraToPosition");
	
		// Mouse input reports zero touches, so it and three-or-more touches take the drag path;
		// only exactly two touches zoom.
		if(Input.touchCount != 2) // single touch or 1 mouse click
		{
			UpdateDrag( touchPos);
			m_isZooming = false;
		}
		else // two touches!
		{
			UpdateZoom();
		}
	}
	
	private void UpdateDrag(Vector2 touchPos)
	{
		// Resets the root, and with it the camera, to the drag's starting pose before casting the
		// ray, so the touch point is measured in the same frame as m_firstTouchPosition.
		m_lastCameraParentPosition = m_cameraRoot.transform.position;
		OrientParent( m_firstCameraParentPosition);
		
		Ray ray = camera.ScreenPointToRay( touchPos);
		Vector3 touchOnSphere = Vector3.zero;
		if(Util.IntersectRayWithSphere(ray, m_center, m_radius, ref touchOnSphere))
		{			
			if(Mathf.Abs(Vector3.Dot( ray.direction.normalized, (touchOnSphere - m_center).normalized)) > MaxDragSteepness)
			{
				if(m_touchingSphere)
				{
					
					Vector3 swipeVectorWorldSphere = m_firstTouchPosition - m_center;
					Vector3 touchFromCenter = touchOnSphere - m_center;
					Vector3 parentFromCenter = m_firstCameraParentPosition - m_center;

					// Rotates the current touch direction back onto the first touch direction;
					// applying it to the starting root position keeps the grabbed point under the
					// finger.
					Quaternion rotation = Quaternion.FromToRotation( touchFromCenter, swipeVectorWorldSphere);
					
					OrientParent( rotation * parentFromCenter + m_center);
			
					DoBounds();
					
					// Velocity is this frame's root displacement over deltaTime, which LateUpdate
					// uses as momentum once the touch ends.
					m_velocity = (m_cameraRoot.position - m_lastCameraParentPosition) / Time.deltaTime;
					m_velocity = Vector3.ClampMagnitude( m_velocity, MaxCameraVelocity);
				}
				else
				{
					m_touchingSphere = true;
					m_firstTouchPosition = touchOnSphere;
					m_firstCameraParentPosition = m_lastCameraParentPosition;
				}
			}
			else
			{
				// A grazing hit ends the drag and returns the root to where the drag began.
				StopDragging();
				OrientParent( m_firstCameraParentPosition);
			}
		}
		else
		{
			StopDragging();
			OrientParent( m_firstCameraParentPosition);	
		}
	}
	
	private void StopDragging()
	{
		m_isZooming = false;
		m_touchingSphere = false;
		m_firstCameraParentPosition = m_lastCameraParentPosition;
	}
	
	/// <summary>
	/// Projects a point onto the sphere and turns the root's forward outward: centre (0,0,0),
	/// radius 10 and point (0,3,4) give (0,6,8). World forward is the up hint.
	/// </summary>
	private void OrientParent( Vector3 parentPosition)
	{
		Vector3 localToCenter = parentPosition - m_center;
		localToCenter = localToCenter.normalized * m_radius;
		
		m_cameraRoot.position = localToCenter + m_center;
		m_cameraRoot.rotation = Quaternion.LookRotation( localToCenter, Vector3.forward);
	}
	
	/// <summary>
	/// Momentum runs only while no drag holds the sphere. The root moves in a straight line, is
	/// pushed back onto the sphere, and velocity takes the direction of the actual move so it
	/// follows the curve. Below 0.001 it snaps to zero.
	/// </summary>
	private void LateUpdate()
	{
		if(m_velocity.magnitude > 0.0f && !m_touchingSphere)
		{
			m_lastCameraParentPosition = m_cameraRoot.position;
			m_cameraRoot.position += m_velocity * Time.deltaTime;
			
			OrientParent( m_cameraRoot.position);
			
			m_firstCameraParentPosition = m_cameraRoot.position;
			
			float speed = m_velocity.magnitude;
			speed -= speed * Drag * Time.deltaTime;
			m_velocity = (m_cameraRoot.position - m_lastCameraParentPosition).normalized * speed;
			if(m_velocity.magnitude < 0.001f)
			{
				m_velocity = Vector3.zero;
			}
		}
		
		if(!m_touchingSphere)
		{
			DoBounds();
		}
	}
	
	/// <summary>
	/// Rotates the look-at direction, without the offset, from its start to the target with
	/// SmoothStep easing, then adds the offset back. A pan time of zero skips the loop. Drag state
	/// and velocity are cleared every frame so momentum cannot carry on afterwards.
	/// </summary>
	IEnumerator SlerpCameraToPosition( Vector3 position)
	{
		Vector3 originalPosition = m_cameraRoot.transform.position - m_offset - m_center;
		Vector3 finalPosition = position - m_center;
		
		Quaternion delta = Quaternion.FromToRotation( originalPosition, finalPosition);
		
		float t = 0;
		
		while(t < m_panTime)
		{
			// The clamp makes the final step land exactly on m_panTime: with a 1 s pan, t = 0.98
			// plus a 0.033 s frame becomes 1.0.
			t = Mathf.Clamp( t + Time.deltaTime, 0, m_panTime);
			
			Quaternion angle = Quaternion.Slerp( Quaternion.identity, delta, Mathf.SmoothStep( 0, 1, t / m_panTime));
			OrientParent(angle * originalPosition + m_center + m_offset);
			
			m_lastCameraParentPosition = m_cameraRoot.transform.position;
			
			StopDragging();
			m_velocity = Vector3.zero;
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	private void DoBounds()
	{
		// A lambda rather than a stored value, because each DoBound call may move the root and the
		// next check must see the new position.
		Func<Vector3> targetToBound = () => (m_cameraRoot.position - m_center - m_offset).normalized;
		// The four calls limit the look-at direction on both sides of the origin-right arc and of
		// the origin-top arc.
		DoBound( targetToBound(), m_localWorldOrigin, m_localWorldRight);
		DoBound( targetToBound(), m_localWorldRight, m_localWorldOrigin);
		DoBound( targetToBound(), m_localWorldOrigin, m_localWorldTop);
		DoBound( targetToBound(), m_localWorldTop, m_localWorldOrigin);
	}
	
	/// <summary>
	/// Measures how far the target lies along the origin-to-bound arc, scaled by 0.9, and acts past
	/// a 0.1° margin. With a 30° arc, GetCoord 40 gives 36°, 6° over, so t = 1.2 when the maximum
	/// is 5. During a drag it sets the root directly and rebases the drag; otherwise it adds
	/// velocity back toward origin.
	/// </summary>
	private void DoBound(Vector3 target, Vector3 origin, Vector3 bound)
	{
		target.Normalize();
		origin.Normalize();
		bound.Normalize();
		
        float desiredDegrees = Vector3.Angle( origin, bound);
        float originDegrees = GetCoord( target, origin, bound) * 0.9f;
        if(originDegrees > desiredDegrees + 0.1f )
        {
			float extraDegrees = originDegrees - desiredDegrees;
			float t = extraDegrees / m_maxDegreesPastBound;
			
			if( m_touchingSphere)
			{
				float curveT = m_boundingCurve.Evaluate( t);
				float degreeCorrection = desiredDegrees + curveT * m_maxDegreesPastBound;
				// alignToTarget carries the target's sideways offset from the arc, so the clamp
				// moves the camera only along the arc.
				Quaternion fullRotation = Quaternion.FromToRotation( origin, bound);
				Quaternion partialRotation = Slerp( Quaternion.identity, fullRotation, originDegrees / desiredDegrees);
				Quaternion alignToTarget = Quaternion.FromToRotation(partialRotation * origin, target);
				Vector3 result = alignToTarget * Slerp( Quaternion.identity, fullRotation, degreeCorrection / desiredDegrees) * origin;
				result = result.normalized * m_radius + m_center + m_offset;
				OrientParent( result);
				m_lastCameraParentPosition = m_cameraRoot.transform.position;
				m_firstCameraParentPosition = m_lastCameraParentPosition;
				m_velocity = Vector3.zero;
			}
			else
			{
				// The push grows with the square of the overshoot: t = 0.5 and a 0.02 s frame add
				// 500·0.25·0.02 = 2.5 units/s.
				m_velocity += (origin - bound).normalized * 500 * (t*t) * Time.deltaTime;
			}
        }
	}
	
	/// <summary>
	/// Slerp formula with no clamp on t, so ratios above 1, such as originDegrees/desiredDegrees,
	/// rotate past fullRotation. Unity's Quaternion.Slerp clamps t to [0,1].
	/// </summary>
	private Quaternion Slerp(Quaternion p0, Quaternion p1, float t)
	{
		Vector4 q0 = new Vector4( p0.x, p0.y, p0.z, p0.w);
		Vector4 q1 = new Vector4( p1.x, p1.y, p1.z, p1.w);
		float fCos = Mathf.Acos( Vector4.Dot(q0 / q0.magnitude, q1 / q1.magnitude));
		float fSin = Mathf.Sin(fCos);
		Vector4 q2 = Mathf.Sin((1.0f - t) * fCos) / fSin * q0 + Mathf.Sin(t * fCos) / fSin * q1;
		return new Quaternion( q2.x, q2.y, q2.z, q2.w);
	}
	
	/// <summary>
	/// Projects the target onto the great circle from origin to bound and returns its distance from
	/// origin in degrees. h is the cosine of the spherical angle at origin, from the law of
	/// cosines, and atan(h·tan(phi2)) solves the right spherical triangle. A target on the arc
	/// gives h = 1 and returns phi2; a target at 90° to the arc returns 0.
	/// </summary>
	private float GetCoord( Vector3 target, Vector3 origin, Vector3 bound)
	{
        double phi2 = Vector3.Angle(origin, target) * Mathf.Deg2Rad; 
        double phi = Vector3.Angle(origin, bound) * Mathf.Deg2Rad; 

        double a = Vector3.Angle(target, bound) * Mathf.Deg2Rad;

        double h = (Math.Cos(a) - Math.Cos(phi2) * Math.Cos(phi)) / (Math.Sin(phi2) * Math.Sin(phi));

        double answer = Math.Atan(h * Math.Tan(phi2));

        double result = answer * Mathf.Rad2Deg;

        return (float)result;
	}
	
	private float GetZoomDistance()
	{
		Vector3 lookAt = m_cameraRoot.position - m_offset;
		return (transform.position - lookAt).magnitude;
	}
	
	/// <summary>
	/// Moves the camera along its current line to the look-at point, clamped between m_minZoom and
	/// m_maxZoom.
	/// </summary>
	private void SetZoomDistance( float zoomDistance)
	{
		Vector3 lookAt = m_cameraRoot.position - m_offset;
		Vector3 pointToLookAtNormal = transform.position - lookAt;
		
		zoomDistance = Mathf.Clamp( zoomDistance, m_minZoom, m_maxZoom);
		
		transform.position = lookAt + (zoomDistance * pointToLookAtNormal.normalized);
	}
	
	private void UpdateZoom()
	{
		Vector2 touchZero = Input.GetTouch(0).position;
		Vector2 touchOne = Input.GetTouch(1).position;
		float fingerDelta = Vector2.Distance( touchZero, touchOne);
		
		if(!m_isZooming)
		{
			m_isZooming = true;
			m_initialFingerDistance = fingerDelta;
			m_initialZoomDistance = GetZoomDistance();
		}
		
		// Distance scales by the inverse of the finger spread: fingers going from 100 px to 200 px
		// apart turn 20 units into 10. A zero spread yields infinity, which the clamp turns into
		// m_maxZoom.
		SetZoomDistance( (m_initialFingerDistance / fingerDelta) * m_initialZoomDistance);
	}
}
