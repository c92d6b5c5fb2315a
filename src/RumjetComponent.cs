/*
 * Manages the two barrels an entity carries on its animated and static meshes, both taken from
 * MeshManager. PostAwakeInitialize must run first so the Rumjet_L and Rumjet_R attachment points
 * are found in both meshes. The Visually methods create or destroy barrel instances and register
 * or unregister their renderers with MeshManager. The Logically methods only toggle HasRumjets, so
 * the visual state and the logical state change separately. DoRumjetEffects, StopRumjetEffects and
 * PopOffRumjets drive particles, barrel animations and a thrown-barrel tween, and
 * DestroyPoppedOffBarrel is that tween's completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(HitReactComponent))]
[RequireComponent(typeof(MeshManager))]
public class RumjetComponent : BaseBehaviour<BaseEntity> {
	
	
	// =================================================
	//		MEMBERS
	// =================================================		
	#region HINT_INIT_MEMBERS
	
	[SerializeField] private GameObject m_rumjetPrefab				= null;
	/// <summary>
	/// Instantiated once per animated attachment point by DoRumjetEffects.
	/// </summary>
	[SerializeField] private GameObject m_rumjetParticlePrefab		= null;

	/// <summary>
	/// Changed only by LogicallyAddRumjets and LogicallyRemoveRumjets. The barrel methods leave it
	/// alone.
	/// </summary>
	private bool m_hasRumjets = false;
	/// <summary>
	/// Set by DoRumjetEffects and reset to null by StopRumjetEffects or PopOffRumjets.
	/// </summary>
	private GameObject[] m_particles = null;

	/// <summary>
	/// Index 0 holds the point named Rumjet_L and index 1 the point named Rumjet_R, both filled by
	/// PostAwakeInitialize.
	/// </summary>
	private Transform[] m_animatedAttachmentPoints = new Transform[2];
	private Transform[] m_staticAttachmentPoints = new Transform[2];
	/// <summary>
	/// Barrels are added in attachment-point order, so index i pairs with attachment point i in the
	/// effect methods.
	/// </summary>
	private List<GameObject> m_animatedBarrels = new List<GameObject>();
	private List<GameObject> m_staticBarrels = new List<GameObject>();
	#endregion
	
	
	public bool HasRumjets {
		get { return m_hasRumjets; }
	}
	
	
	public void PostAwakeInitialize() {
		GameObject animMesh = GetComponent<MeshManager>().GetAnimMesh();
		m_animatedAttachmentPoints[0] = Util.RecursivelyFindChildByName(animMesh.transform, "Rumjet_L");
		m_animatedAttachmentPoints[1] = Util.RecursivelyFindChildByName(animMesh.transform, "Rumjet_R");
		
		GameObject staticMesh = GetComponent<MeshManager>().GetStaticMesh();
		m_staticAttachmentPoints[0] = Util.RecursivelyFindChildByName(staticMesh.transform, "Rumjet_L");
		m_staticAttachmentPoints[1] = Util.RecursivelyFindChildByName(staticMesh.transform, "Rumjet_R");
	}
	
	
	/// <summary>
	/// Returns the internal array itself, so callers share it.
	/// </summary>
	public Transform[] GetAttachmentPoints() {
		return m_animatedAttachmentPoints;
	}
	
	
	/// <summary>
	/// Barrels on the animated mesh get their renderers enabled and those on the static mesh get
	/// them disabled, and MeshManager receives each set. Calling this again without
	/// VisuallyRemoveRumjets adds a second set of barrels.
	/// </summary>
	public void VisuallyGiveRumjets() {
		foreach(Transform attachmentPoint in m_animatedAttachmentPoints) {
			GameObject barrelGo = (GameObject)GameObject.Instantiate(m_rumjetPrefab,
						                                        attachmentPoint.position,
						                                        attachmentPoint.rotation);
			barrelGo.transform.parent = attachmentPoint;
			
			Util.SetEnabledOnRendererRecursively(barrelGo, true);
			m_animatedBarrels.Add(barrelGo);
			GetComponent<MeshManager>().AddAnimatedRenderers(barrelGo.GetComponentsInChildren<MeshRenderer>());
		}
		
		foreach(Transform attachmentPoint in m_staticAttachmentPoints) {
			GameObject barrelGo = (GameObject)GameObject.Instantiate(m_rumjetPrefab,
						                                        attachmentPoint.position,
						                                        attachmentPoint.rotation);
			barrelGo.transform.parent = attachmentPoint;
			
			Util.SetEnabledOnRendererRecursively(barrelGo, false);
			m_staticBarrels.Add(barrelGo);
			GetComponent<MeshManager>().AddStaticRenderers(barrelGo.GetComponentsInChildren<MeshRenderer>());
		}
	}
	
	
	public void LogicallyAddRumjets() {
		m_hasRumjets = true;
	}
	
	
	public void LogicallyRemoveRumjets() {
		m_hasRumjets = false;
	}
	
	
	/// <summary>
	/// Renderers are unregistered from MeshManager before each barrel is destroyed. The lists are
	/// cleared after the loops rather than inside them.
	/// </summary>
	public void VisuallyRemoveRumjets() {
		foreach(GameObject barrelGo in m_animatedBarrels) {
			GetComponent<MeshManager>().RemoveAnimatedRenderers(barrelGo.GetComponentsInChildren<MeshRenderer>());
			GameObject.Destroy(barrelGo);
		}
		
		m_animatedBarrels.Clear();
		
		foreach(GameObject barrelGo in m_staticBarrels) {
			GetComponent<MeshManager>().RemoveStaticRenderers(barrelGo.GetComponentsInChildren<MeshRenderer>());
			GameObject.Destroy(barrelGo);
		}
		
		m_staticBarrels.Clear();
	}
	
	
	public void DoRumjetEffects() {
		m_particles = new GameObject[m_animatedAttachmentPoints.Length];
		
		for(int i = 0; i < m_animatedAttachmentPoints.Length; i++) {
			if(m_particles.Length > i) {
				m_particles[i] = (GameObject) GameObject.Instantiate(m_rumjetParticlePrefab,
				                                                  m_animatedAttachmentPoints[i].position,
				                                                  m_animatedAttachmentPoints[i].rotation);
				m_particles[i].transform.parent = m_animatedAttachmentPoints[i];
			}
			
			// Plays the Animation found in each existing barrel's children, pairing barrel i with
			// attachment point i.
			if(m_staticBarrels.Count > i) {
				m_staticBarrels[i].GetComponentInChildren<Animation>().Play();
			}
			
			if(m_animatedBarrels.Count > i) {
				m_animatedBarrels[i].GetComponentInChildren<Animation>().Play();
			}
		}
		
		// The sound goes through the AudioComponent on m_base, if one exists.
		AudioComponent audio = m_base.GetComponent<AudioComponent>();
		if(audio != null) {
			audio.PlaySound("rumjet");
		}
	}
	
	
	public void StopRumjetEffects() {
		// The loop is bounded by the animated barrel count, so a static barrel at a higher index
		// is not stopped.
		for(int i = 0; i < m_animatedBarrels.Count; i++) {
			if(m_staticBarrels.Count > i) {
				m_staticBarrels[i].GetComponentInChildren<Animation>().Stop();
			}
			
			if(m_animatedBarrels.Count > i) {
				m_animatedBarrels[i].GetComponentInChildren<Animation>().Stop();
			}
		}
		
		// Particles are destroyed at once here, whereas PopOffRumjets lets them fade out.
		if(m_particles != null) {
			foreach(GameObject go in m_particles) {
				GameObject.Destroy(go);
			}
			
			m_particles = null;
		}
	}
	
	
	public void PopOffRumjets() {	
		// A particle object with an FxHandle gets 5 seconds to die. The array is cleared in every
		// case.
		if(m_particles != null) {
			foreach(GameObject go in m_particles) {
				FxHandle handle = go.GetComponent<FxHandle>();
				if(handle != null) {
					handle.DieGracefully(5.0f);
				}
			}
			
			m_particles = null;
		}
		
		// A fresh, unparented barrel is thrown from each animated attachment point, and the
		// attached barrels are removed at the end of the method.
		foreach(Transform attachmentPoint in m_animatedAttachmentPoints) {
			GameObject barrelGO = (GameObject) GameObject.Instantiate(m_rumjetPrefab,
				                                                  	attachmentPoint.position,
				                                               		attachmentPoint.rotation);
			
			// dot is a side sign: -1 when the barrel lies on the negative side of transform.right
			// from the entity's centre, otherwise +1. It chooses which way the barrel flies and
			// which way it rolls.
			float dot = Vector3.Dot((barrelGO.transform.position - m_base.transform.position).normalized,
			                        transform.right) < 0.0f ?
				-1.0f : 1.0f;
			
			// The path runs from the attachment point, through the midpoint lifted 1.5 units along
			// transform.up, to one unit sideways. Only the end point is snapped to the surface,
			// and the midpoint is computed before that snap.
			Vector3 outEnd = attachmentPoint.position + transform.right * dot;
			Vector3 outMid = ((attachmentPoint.position + outEnd) / 2.0f) + transform.up * 1.5f;
			outEnd = Singleton<HexWorld>.Instance.GetPointOnSurface(outEnd);
			
			Hashtable outHash = new Hashtable();
			outHash.Add("path", new Vector3[] { attachmentPoint.position, outMid, outEnd });
			outHash.Add("time", 1.0f);
			outHash.Add("easeType", iTween.EaseType.linear);
			outHash.Add("movetopath", false);
			// After one second iTween calls DestroyPoppedOffBarrel on this object, passing the
			// thrown barrel.
			outHash.Add("onComplete", "DestroyPoppedOffBarrel");
			outHash.Add("onCompleteTarget", gameObject);
			outHash.Add("onCompleteParams", barrelGO);
			iTween.MoveTo(barrelGO, outHash);
			
			Hashtable rotHash = new Hashtable();
			// Spins the barrel 720 degrees around z and 360 degrees around x, with the x direction
			// following the side sign.
			rotHash.Add("z", 720.0f);
			rotHash.Add("x", 360.0f * dot);
			rotHash.Add("time", 1.0f);
			rotHash.Add("easetype", iTween.EaseType.linear);
			iTween.RotateAdd(barrelGO, rotHash);
		}
		
		AudioComponent baseAudio = m_base.GetComponent<AudioComponent>();
		if(baseAudio != null) {
			baseAudio.PlaySound("rumjet pop off");
		}
		
		// Removes only the attached barrel visuals. HasRumjets stays as it was.
		VisuallyRemoveRumjets();
	}
	
	
	/// <summary>
	/// Spawns the landing tile's collateral-damage prefab at the barrel's position, using the
	/// tile's rotation, then destroys the barrel. If no tile is found there, it only destroys the
	/// barrel.
	/// </summary>
	public void DestroyPoppedOffBarrel(GameObject obj) {
		BaseTile tile = Singleton<HexWorld>.Instance.TileFromFieldCoord(obj.transform.position);
		if(tile != null) {
			GameObject.Instantiate(tile.GetCollateralDamagePrefab(), obj.transform.position, tile.transform.rotation);
		}
		
		GameObject.Destroy(obj);
	}
}
