/*
 * Plays an entity's sinking death and can undo it. Sink hides labels, spawns particle systems on
 * water tiles, turns off damage effects and the wake, and plays a sound. It then plays the clip
 * and calls FinishSinking after the clip's length, or calls it at once when there is no clip.
 * FinishSinking sets the sank flag and releases the particles. UnSink reverses all of this,
 * stopping a pending wait and resetting the pose. Start must run first so the clip is registered.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("AgeOfBooty/SinkingComponent")]
[RequireComponent(typeof(MeshManager))]
public class SinkingComponent : BaseBehaviour<BaseEntity> {
	// =================================================
	//		MEMBERS
	// =================================================		
	#region HINT_INIT_MEMBERS
	[SerializeField] private GameObject m_sinkingParticleSystemPrefab = null;
	/// <summary>
	/// An optional second prefab, spawned alongside the first one and only on water tiles.
	/// </summary>
	[SerializeField] private GameObject m_additionalSinkingParticleSystemPrefab = null;
	[SerializeField] private AnimationClip m_clip					  = null;
	#endregion
		
	/// <summary>
	/// Taken from MeshManager in Start. It may be null, and every use checks for that.
	/// </summary>
	private Animation m_animation = null;
	private GameObject m_sinkingParticleSystem = null;
	private GameObject m_additionalSinkingParticleSystem = null;
	
	private bool m_sank = false;
	/// <summary>
	/// Holds the running wait so UnSink can stop that exact coroutine before it calls
	/// FinishSinking.
	/// </summary>
	private IEnumerator m_waitRoutine = null;
	
	// =================================================
	//		TRIVIAL PROPERTIES
	// =================================================		
	#region TrivialProperties
	public bool IsSank {
		get { return m_sank; }
	}
	
	public bool IsSinking {
		get { return m_clip != null && m_animation.IsPlaying(m_clip.name); }
	}
	#endregion
	
	
	
	/// <summary>
	/// The clip is registered by name, which IsSinking and Sink both rely on. IsSinking throws if
	/// the animation is missing, and is false without a clip.
	/// </summary>
	void Start() {
		m_animation = GetComponent<MeshManager>().GetAnimationComponent();
		if(m_animation != null && m_clip != null) {
			m_animation.AddClip(m_clip, m_clip.name);
		}
	}

	/// <summary>
	/// deathTile must be non-null, since IsWater is called on it first. Particles spawn at the
	/// tile's position and rotation.
	/// </summary>
	public void Sink(BaseTile deathTile) {	
		Util.SetEnabledOnComponentsIfAvailable<LabelComponent2>(gameObject, false);
		
		if(deathTile.IsWater()) {
			if(m_sinkingParticleSystemPrefab != null) {
				m_sinkingParticleSystem = (GameObject) GameObject.Instantiate(m_sinkingParticleSystemPrefab, 
				                                                              deathTile.transform.position,
				                                                              deathTile.transform.rotation);
			}
			
			if(m_additionalSinkingParticleSystemPrefab != null) {
				m_additionalSinkingParticleSystem = (GameObject) GameObject.Instantiate(m_additionalSinkingParticleSystemPrefab,
				                                                                        deathTile.transform.position,
				                                                                        deathTile.transform.rotation);
			}
		}
		
		HealthFacet healthFacet = GetComponent<HealthFacet>();
		if(healthFacet != null) {
			healthFacet.HideDamageFX();
		}
		
		BobbingComponent bobber = GetComponent<BobbingComponent>();
		if(bobber != null) {
			bobber.SetWakeEmission(false);
		}
		
		AudioComponent audio = GetComponent<AudioComponent>();
		if(audio != null) {
			audio.PlaySound("destroyed");
		}
		
		if(m_animation != null && m_clip != null) {
			m_animation.Play(m_clip.name);
			// The wait equals the clip length. For example, a 2.5 s clip calls FinishSinking 2.5 s
			// after Sink.
			m_waitRoutine = WaitForAnimation(m_clip.length);
			StartCoroutine(m_waitRoutine);
		}
		else {
			FinishSinking();
		}
	}
		
	IEnumerator WaitForAnimation(float seconds) {
		yield return new WaitForSeconds(seconds);
		FinishSinking();
	}
		
	void FinishSinking() {
		// IsSank becomes true only when there is no animation or clip, or when the clip still reports
		// playing at the moment of the call.
		if(m_animation == null || m_clip == null || m_animation.IsPlaying(m_clip.name)) {			
			m_sank = true;
		}

		// A particle object with an FxHandle gets 5 seconds to fade, and one without is destroyed
		// at once. The fields keep their references afterwards.
		if(m_sinkingParticleSystem != null) {
			FxHandle handle = m_sinkingParticleSystem.GetComponent<FxHandle>();
			if(handle != null) {
				handle.DieGracefully(5.0f);
			}
			else {
				GameObject.Destroy(m_sinkingParticleSystem);
			}
		}
		
		if(m_additionalSinkingParticleSystem != null) {
			FxHandle handle = m_additionalSinkingParticleSystem.GetComponent<FxHandle>();
			if(handle != null) {
				handle.DieGracefully(5.0f);
			}
			else {
				GameObject.Destroy(m_additionalSinkingParticleSystem);
			}
		}
	}
	
	/// <summary>
	/// Particles are destroyed immediately here rather than faded, and every sound on the entity is
	/// stopped.
	/// </summary>
	public void UnSink() {		
		Util.SetEnabledOnComponentsIfAvailable<LabelComponent2>(gameObject, true);
		
		AudioComponent audio = GetComponent<AudioComponent>();
		if(audio != null) {
			audio.StopAllSounds();
		}
		
		if(m_sinkingParticleSystem != null) {
			GameObject.Destroy(m_sinkingParticleSystem);
		}
		
		if(m_additionalSinkingParticleSystem != null) {
			GameObject.Destroy(m_additionalSinkingParticleSystem);
		}
		
		BobbingComponent bobber = GetComponent<BobbingComponent>();
		if(bobber != null) {
			bobber.SetWakeEmission(true);
		}
		
		if(m_waitRoutine != null) {
			StopCoroutine(m_waitRoutine);
			m_waitRoutine = null;
		}
		
		if(m_animation != null && m_clip != null) {
			m_animation.Stop(m_clip.name);
			// Sampling the clip at time 0 puts the object back in the clip's first-frame pose.
			m_animation.gameObject.SampleAnimation(m_clip, 0.0f);
		}
		
		// Reset in every case, whether or not the sinking had finished.
		m_sank = false;
	}
}
