/*
 * Chooses a high or low polygon pair of animated and static ship meshes from the platform setting
 * and destroys the unused pair. It then swaps renderers so the animated mesh shows only while its
 * Animation plays, and the static mesh shows otherwise. Awake sorts renderers into three lists,
 * Start sets the first visibility, and Update switches lists whenever Animation.isPlaying changes;
 * other components can add or remove animated and static renderers at runtime.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("AgeOfBooty/Ship Utility/Mesh Manager")]
public class MeshManager : MonoBehaviour 
{
	[SerializeField] private GameObject m_highPolyAnimMesh;
	[SerializeField] private GameObject m_highPolyStaticMesh;
	[SerializeField] private GameObject m_lowPolyAnimMesh;
	[SerializeField] private GameObject m_lowPolyStaticMesh;
	
	List<Renderer> m_animRenderers;
	List<Renderer> m_animationActivatedAnimRenderers;
	List<Renderer> m_staticRenderers;
	
	GameObject m_animMesh;
	GameObject m_staticMesh;
	Animation m_animation;
	
	/// <summary>
	/// Starts true to match Start, which shows the animated renderers first.
	/// </summary>
	bool m_bAnimating = true;

    void Awake()
	{
        // Determine platform quality
        if (PlatformSettingsManager.GetCurrentPlatformSettings().bExpensiveShips == true)
        {
            m_animMesh = m_highPolyAnimMesh;
            m_staticMesh = m_highPolyStaticMesh;
            // The inequality check keeps a mesh assigned to both quality slots from being
            // destroyed.
            if (m_lowPolyAnimMesh != m_animMesh && m_lowPolyAnimMesh != null)
            {
                // Destroy is deferred to the end of the frame, so unparenting first takes the
                // unused mesh out of this hierarchy at once.
                m_lowPolyAnimMesh.transform.parent = null;  // Detach child from parent
                Destroy(m_lowPolyAnimMesh);                 // Destroy.
            }
            if (m_lowPolyStaticMesh != m_staticMesh && m_lowPolyStaticMesh != null)
            {
                m_lowPolyStaticMesh.transform.parent = null; // Detach child from parent
                Destroy(m_lowPolyStaticMesh);                // Destroy.
            }
        }//End if high quality platform
        else
        {
            m_animMesh = m_lowPolyAnimMesh;
            m_staticMesh = m_lowPolyStaticMesh;
            if (m_highPolyAnimMesh != m_animMesh && m_highPolyAnimMesh != null)
            {
                m_highPolyAnimMesh.transform.parent = null;  // Detach child from parent
                Destroy(m_highPolyAnimMesh);                // Destroy.
            }
            if (m_highPolyStaticMesh != m_staticMesh && m_highPolyStaticMesh != null)
            {
                m_highPolyStaticMesh.transform.parent = null;  // Detach child from parent
                Destroy(m_highPolyStaticMesh);                // Destroy.
            }
        }//End if low quality platform

        // Create resources        
		m_animRenderers = new List<Renderer>();
		m_animationActivatedAnimRenderers = new List<Renderer>();
		m_staticRenderers = new List<Renderer>();
		m_animation = m_animMesh.GetComponent<Animation>();
		
		// Inactive children are included, so renderers on disabled objects are managed as well.
		foreach(Renderer r in m_staticMesh.GetComponentsInChildren<Renderer>(true))
		{
			m_staticRenderers.Add(r);
		}
		foreach(Renderer r in m_animMesh.GetComponentsInChildren<Renderer>(true))
		{
			// Renderers on objects with AnimationActivatedMesh are kept apart; this class only
			// ever sets them to disabled.
			if(r.gameObject.GetComponent<AnimationActivatedMesh>() != null)
			{
				m_animationActivatedAnimRenderers.Add(r);
			}
			else
			{
				m_animRenderers.Add(r);
			}
		}
	}

	public Animation GetAnimationComponent()
	{
		return m_animation;
	}

	public GameObject GetAnimMesh()
	{
		return m_animMesh;
	}

	public GameObject GetStaticMesh()
	{
		return m_staticMesh;
	}

	public void AddAnimatedRenderers(Renderer[] renderers)
	{
		m_animRenderers.AddRange(renderers);
	}

	public void AddStaticRenderers(Renderer[] renderers)
	{
		m_staticRenderers.AddRange(renderers);
	}

	/// <summary>
	/// Only one occurrence of each renderer is removed, and AddAnimatedRenderers does not prevent
	/// duplicates.
	/// </summary>
	public void RemoveAnimatedRenderers(Renderer[] renderers)
	{
		foreach(Renderer r in renderers)
		{
			if(m_animRenderers.Contains(r))
			{
				m_animRenderers.Remove(r);
			}
		}
	}

	public void RemoveStaticRenderers(Renderer[] renderers)
	{
		foreach(Renderer r in renderers)
		{
			if(m_staticRenderers.Contains(r))
			{
				m_staticRenderers.Remove(r);
			}
		}
	}

	void Start () 
	{
		EnableRender(m_animRenderers, true);
		EnableRender(m_animationActivatedAnimRenderers, false);
		EnableRender(m_staticRenderers, false);
	}

	void Update () 
	{
		bool bAnimPlaying = m_animation.isPlaying;
		
		// Lists change only when isPlaying flips, so renderers added since the last switch keep
		// their current enabled state until the next one.
		if(m_bAnimating != bAnimPlaying)
		{
			m_bAnimating = bAnimPlaying;
			EnableRender(m_animRenderers, bAnimPlaying);
			EnableRender(m_staticRenderers, !bAnimPlaying);
			EnableRender(m_animationActivatedAnimRenderers, false);
		}
	}

	void EnableRender(List<Renderer> list, bool bSetting )
	{
		foreach(Renderer r in list)
		{
			r.enabled = bSetting;
		}
	}
}
