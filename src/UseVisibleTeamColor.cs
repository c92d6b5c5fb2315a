/*
 * Tints each listed renderer with the visible current player's color on Awake and on pooled reuse,
 * skipping when no visible player exists.
 */
using UnityEngine;

public class UseVisibleTeamColor : MonoBehaviour
{
	[SerializeField] private Renderer[] m_renderers;

	public void Awake()
	{
		UseColor();
	}

	private void OnPooledInstantiate()
	{
		UseColor();
	}

	private void UseColor()
	{
		foreach( Renderer r in m_renderers )
		{
			if( r.material != null && Singleton<GameManager>.Instance.VisibleCurrentPlayer != null )
			{
				r.material.color = Singleton<GameManager>.Instance.VisibleCurrentPlayer.GetColor();
			}
		}
	}
}
