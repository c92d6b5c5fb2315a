using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tile overlay for a move or card target. It takes the water or land look, marks tiles that stop
/// movement, dims when the action cannot be performed, and shows an edge on each side whose
/// neighbour is outside the highlighted tiles, so that the set is outlined.
/// </summary>
public class MoveIndicator : MonoBehaviour
{
	[SerializeField] private GameObject m_waterIndicator = null;
	[SerializeField] private GameObject m_landIndicator = null;
	[SerializeField] private GameObject m_badTileIndicator = null;
	[SerializeField] private Color m_activeColor = Color.white;
	[SerializeField] private Color m_inactiveColor = Color.gray;
	/// <summary>
	/// One edge per HexDirection, in the enum's order.
	/// </summary>
	[SerializeField] private GameObject[] m_edges = new GameObject[6];

	public void Initialize(bool isWater, bool badTile, bool canPerform, BaseTile tile, HashSet<BaseTile> highlightedTiles)
	{
		m_waterIndicator.SetActive(isWater);
		m_landIndicator.SetActive(!isWater);
		m_badTileIndicator.SetActive(badTile);
		foreach (Renderer indicatorRenderer in GetComponentsInChildren<Renderer>(true))
		{
			indicatorRenderer.material.color = canPerform ? m_activeColor : m_inactiveColor;
		}

		for (int i = 0; i < m_edges.Length; i++)
		{
			BaseTile neighbor;
			m_edges[i].SetActive(!tile.Neighbors.TryGetValue((HexDirection)i, out neighbor) || !highlightedTiles.Contains(neighbor));
		}
	}
}
