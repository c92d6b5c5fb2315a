using UnityEngine;
using System.Collections;
using System.Collections.Generic;



// If this script exist we are attempting a hit reaction
[RequireComponent(typeof(MeshManager))]
public class HitReactComponent : MonoBehaviour 
{
	[SerializeField]private AnimationClip	m_clip;
	[SerializeField]private GameObject		m_optionalSplashEffect;

	// Find animation on the animated child mesh.
	Animation		m_animation;
	
	bool			m_hitReacting = false;
	int				m_hitReactSerial = 0;
	
	// Properties
	public bool		IsHitReacting	{ get { return m_hitReacting; } }



	// ------------------------------
	// Methods
	// ------------------------------
	// Use this for initialization
	void Start () 
	{
		// Get our animation
		m_animation = GetComponent<MeshManager>().GetAnimationComponent();

		// Add the clip as a possible animation
		if (m_animation != null && m_clip != null)
		{
			// Registered under its own name so HitReact and StopHitReacting can address the clip
			// by m_clip.name.
			m_animation.AddClip( m_clip, m_clip.name );
		}
	}
	

	// Hit react this unit
	public void HitReact(bool doMakeSplash = false)
	{
		// Set before the branches so a unit with no animation still passes through true and is
		// cleared at once by FinishHitReacting.
		m_hitReacting = true;

		// Make the fx.
		if(doMakeSplash && m_optionalSplashEffect != null)
		{
			GameObject temp;
			temp = Instantiate(m_optionalSplashEffect, transform.position, transform.rotation) as GameObject;
			FXHolder.AddFX(temp.transform);
		}

		// Play the hit react animation.
		if (m_animation != null && m_clip != null)
		{
			m_animation.Play( m_clip.name );
			m_hitReactSerial++;
			// The flag clears after the clip's length in seconds, not when the animation actually
			// stops, so an early Stop leaves it true until the timer ends.
			StartCoroutine(WaitForAnimation(m_clip.length));
		}
		else // No animation, just act like the animation is already over.
		{
			FinishHitReacting();
		}

		AudioComponent lAudio = GetComponent<AudioComponent>();
		if(lAudio != null)
			lAudio.PlaySound("hit reaction");
	}//End HitReact().
	


	private IEnumerator WaitForAnimation(float seconds)
	{
		int serial = m_hitReactSerial;
		yield return new WaitForSeconds(seconds);
		if (serial == m_hitReactSerial)
			FinishHitReacting();
	}//End WaitForAnimation().
	
	

	private void FinishHitReacting()
	{
		m_hitReacting = false;
	}//End FinishHitReacting().
	


	// Stop ALL current hitreacts on this unit!
	public void StopHitReacting()
	{
		AudioComponent lAudio = GetComponent<AudioComponent>();
		if(lAudio != null)
			lAudio.StopAllSounds();

		// Reset the hit react pose.
		if (m_animation != null && m_clip != null)
		{
			// Sampling frame zero first puts the mesh back in its rest pose; stopping alone would
			// leave it frozen mid-reaction.
			m_animation.gameObject.SampleAnimation(m_clip, 0);
			m_animation.Sample();
			m_animation.Stop( m_clip.name );
		}

		// Coroutines started by HitReact are not stopped here, but a pending WaitForAnimation
		// no longer clears the flag once this has run.
		m_hitReactSerial++;
		m_hitReacting = false;
	}//End StopHitReacting().

}//End HitReactComponent.
