/*
 * Records a spawn tile's team and camera node, and tints all child renderers in its team's color.
 */
using UnityEngine;
using System.Linq;

public class SpawnTile : BaseBehaviour<BaseTile>
{
	public int m_teamIndex;
    public GameObject cameraNode;

	[HideInInspector]
	public BaseTile CameraPanToPositionTile;

    void Start()
    {
		if( CameraPanToPositionTile == null )
		{
			// If nothing was assigned, the camera pans to this behaviour's own tile.
			CameraPanToPositionTile = m_base;
		}
    }

	public void SetupTeamColors()
	{
		if (Singleton<GameManager>.Instance.Teams != null)
		{
			// ElementAtOrDefault returns null for an index outside the team list, and in that case
			// the renderers are set to white.
			GameTeam team = Singleton<GameManager>.Instance.Teams.ElementAtOrDefault(m_teamIndex);
			foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
			{
				if (renderer.material != null)
				{
					renderer.material.color = team != null ? team.GetColor() : Color.white;
				}
			}
		}
    }
}
