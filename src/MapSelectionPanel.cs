/*
 * Fills a fixed set of node objects with map items and selects one of them at random. On play, it
 * writes the selected map's id into the shared map data and then moves to the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapSelectionPanel : Panel
{
	[SerializeField]
	private GameObject[] m_nodes = new GameObject[0];

	[SerializeField]
	private MapDescriptionList m_mapDescriptionList;

	[SerializeField]
	private MapListItem m_mapListItemPrefab;

	private IMapData m_mapData;
	private Action m_onNextStep;

	private List<MapListItem> m_maps = new List<MapListItem>();

	private MapListItem m_currentSelection;

	public void Initialize(IMapData mapData, Action onNextStep)
	{
		m_mapData = mapData;
		m_onNextStep = onNextStep;

		List<MapDescription> playableMaps = new List<MapDescription>(m_mapDescriptionList.m_maps.Where(map => map.IsPlayable));

		foreach(GameObject node in m_nodes)
		{
			MapListItem map = NGUITools.AddChild(node, m_mapListItemPrefab.gameObject).GetComponent<MapListItem>();

			// m_maps.Count doubles as the next map index, so the first nodes take the playable
			// maps in list order. Any remaining nodes get disabled placeholders, which are never
			// added to m_maps.
			if(m_maps.Count < playableMaps.Count)
			{
				map.Initialize(playableMaps[m_maps.Count], Select);
				m_maps.Add(map);
			}
			else
			{
				map.InitializeDisabled("Coming Soon", null);
			}
		}

		// select a random map
        int i = UnityEngine.Random.Range(0, m_maps.Count);
		// Integer Random.Range excludes its upper bound, so i runs from 0 to m_maps.Count - 1.
		Select(m_maps[i]);
	}

	private void Select(MapListItem mapListItem)
	{
		foreach(MapListItem map in m_maps)
		{
			map.Selected = false;
		}
		mapListItem.Selected = true;

		m_currentSelection = mapListItem;
	}

	private void OnPlayPressed()
	{
		m_mapData.Map = new MapId(m_currentSelection.Map.UniqueId);
		m_onNextStep();
	}
}
