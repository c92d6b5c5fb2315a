/*
 * Moves cloud instances across the sky from this object's position to m_target's position along an
 * arc around the world center, spawning them at random intervals and destroying each one after
 * m_travelTime seconds. Start computes the shared rotation axis, sweep angle and begin/end
 * orientations once. SpawnCloud and Update then place each cloud by interpolating those values
 * with the cloud's own elapsed fraction of the trip. Start back-dates the spawn clock by one
 * travel time, so the sky begins already populated with clouds at different points along the path.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudGenerator : MonoBehaviour
{

	private class CloudInMotion
	{
		public float m_startTime;
		public Vector3 m_offset;

		public GameObject m_cloudObj;
		public Transform m_cloudTransform;
	}

	List<CloudInMotion> m_clouds = new List<CloudInMotion>();

	public Transform m_target;
	public Transform m_world;
	private Vector3 m_worldCenterPos = Vector3.zero;

	public GameObject m_cloudPrefab;

	public float m_travelTime = 10.0f;
	public float m_minSpaceTime = 2.0f;
	public float m_maxSpaceTime = 5.0f;
	public float m_positionNoise = 1.0f;

	private float m_nextCloudTime;
	
	// rotation info
	private float m_totalAngle;
	private Vector3 m_startOffset;
	private Vector3 m_rotationAxis;
	private Quaternion m_beginMoveRotation;
	private Quaternion m_endMoveRotation;
	private Quaternion m_beginLookRotation;
	private Quaternion m_endLookRotation;

	private Transform m_MainCameraTransform;

	void Start()
	{
		m_MainCameraTransform = Camera.main.transform;

		Vector3 beginPos = transform.position;
		Vector3 endPos = m_target.position;

		// we cache the world center because it doesn't change and it's expensive
		m_worldCenterPos = (m_world == null) ? Singleton<HexWorld>.Instance.GetWorldCenter() : m_world.transform.position;

		// Both ends are stored as offsets from the world center, so rotating m_startOffset keeps
		// every cloud at the start's distance from the center.
		m_startOffset = beginPos - m_worldCenterPos;
		Vector3 destOffset = endPos - m_worldCenterPos;
		Vector3 normStart = m_startOffset.normalized;
		Vector3 normDest = destOffset.normalized;

		m_rotationAxis = Vector3.Cross( normStart, normDest );
		m_rotationAxis.Normalize();

		// to get from normStart to normDest, we need to rotate m_rotationAxis by this number
		m_totalAngle = Mathf.Acos( Vector3.Dot(normStart, normDest) ) * Mathf.Rad2Deg;
		
		m_beginMoveRotation = Quaternion.AngleAxis( 0, m_rotationAxis );
		m_endMoveRotation = Quaternion.AngleAxis( m_totalAngle, m_rotationAxis );

		m_beginLookRotation = GetLookRotation( beginPos);
		m_endLookRotation = GetLookRotation(endPos);

		// With m_travelTime 10 and spacing 2 to 5, the loop creates about two to five clouds whose
		// start times fall in the last ten seconds, so each one appears partway along its path.
		m_nextCloudTime = Time.time - m_travelTime;

		// instantiate all the clouds that we want in the sky at the start
		while( m_nextCloudTime < Time.time )
		{
			SpawnCloud();
			m_nextCloudTime += Random.Range( m_minSpaceTime, m_maxSpaceTime );
		}

	}
	
	// Update is called once per frame
	void Update()
	{
		// On Cheap sky settings clouds freeze in place and no new ones spawn, but the ones created
		// in Start stay visible.
		if (PlatformSettingsManager.GetCurrentPlatformSettings().Sky == PlatformSettingsManager.FeatureSetting.Cheap)
		{
			return;
		}

		// At most one cloud spawns per frame, even if several spacing intervals have passed.
		if( m_nextCloudTime < Time.time )
		{
			SpawnCloud();
			m_nextCloudTime += Random.Range( m_minSpaceTime, m_maxSpaceTime );
		}

		int i = 0;
		while( i < m_clouds.Count )
		{
			CloudInMotion cloud = m_clouds[i];

			// A cloud expires once its elapsed time exceeds m_travelTime. After Remove, i is not
			// advanced because the next cloud shifts into slot i.
			if( cloud.m_startTime + m_travelTime < Time.time )
			{
				GameObject.Destroy( cloud.m_cloudObj );
				m_clouds.Remove( cloud );
			}
			else
			{
				UpdateCloudPos( cloud );
				++i;
			}
		}
	}

	void SpawnCloud()
	{
		CloudInMotion cloud = new CloudInMotion();

		cloud.m_cloudObj = GameObject.Instantiate(m_cloudPrefab) as GameObject;
		// The scheduled time is used rather than Time.time, so back-dated clouds from Start are
		// placed mid-trip.
		cloud.m_startTime = m_nextCloudTime;
		// Noise only shifts each cloud along world Z.
		cloud.m_offset = new Vector3( 0, 0, Random.Range( -m_positionNoise, m_positionNoise ));

		// initialize the cloud transform
		cloud.m_cloudTransform = cloud.m_cloudObj.transform;
		cloud.m_cloudTransform.parent = transform;

		m_clouds.Add( cloud );
		UpdateCloudPos( cloud );
	}


	void UpdateCloudPos( CloudInMotion cloud )
	{
		// normT runs from 0 at spawn to 1 at arrival, e.g. 4 seconds into a 10 second trip gives
		// 0.4.
		float normT = (Time.time - cloud.m_startTime)/m_travelTime;
		Quaternion rotation = Quaternion.Slerp( m_beginMoveRotation, m_endMoveRotation, normT );

		// first, change the position
		cloud.m_cloudTransform.position = (rotation * m_startOffset) + m_worldCenterPos + cloud.m_offset;
		cloud.m_cloudTransform.rotation = Quaternion.Slerp( m_beginLookRotation, m_endLookRotation, normT );

	}

	/// <summary>
	/// Faces along the camera's forward. The up vector is the direction from the world center to
	/// pos, made perpendicular to that forward by the double cross product. This relies on
	/// m_MainCameraTransform, which Start sets before calling it.
	/// </summary>
	Quaternion GetLookRotation( Vector3 pos )
	{
		Vector3 normPosToCenter = (pos - m_worldCenterPos).normalized;
		Vector3 normCamLook = m_MainCameraTransform.forward;
        
		Vector3 axis = Vector3.Cross( normPosToCenter, normCamLook );
		normPosToCenter = Vector3.Cross( normCamLook, axis );
			
		return Quaternion.LookRotation( normCamLook, normPosToCenter );
	}
}
