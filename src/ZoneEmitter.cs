/*
 * Places pooled marker entities on the tiles within m_range of the owning entity, and moves them
 * whenever the owner's tile changes. Each change detaches every marker and queues it for reuse,
 * then places one marker per tile in range. Queued markers are reused before new dummy entities
 * are instantiated, and each new one carries a ZoneMarker pointing back here. Awake also collects
 * the inspector-assigned behaviours that implement ITriggeredAbility.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ZoneEmitter : BaseBehaviour<BaseEntity> {

	/// <summary>
	/// Entries that do not implement ITriggeredAbility are ignored in Awake.
	/// </summary>
	[SerializeField] private MonoBehaviour[]		m_triggeredAbilityMonoBehaviors;
	[SerializeField] private int					m_range							= 1;
	
	public int Range {
		get { return m_range; }
	}
	
	private List<ITriggeredAbility> m_triggeredAbilities = new List<ITriggeredAbility>();
	private List<BaseEntity> m_markers = new List<BaseEntity>();
	private Queue<BaseEntity> m_unusedMarkers = new Queue<BaseEntity>();


	public override void Awake() {
		base.Awake();
		
		m_base.OnTileChanged += OnTileChanged;
		
		foreach(MonoBehaviour triggeredAbilityMonoBehavior in m_triggeredAbilityMonoBehaviors) {
			ITriggeredAbility triggeredAbility = triggeredAbilityMonoBehavior as ITriggeredAbility;
			if(triggeredAbility != null) {
				m_triggeredAbilities.Add(triggeredAbility);
			}
		}
	}


	public void OnTileChanged(BaseTile newTile) {
		foreach(BaseEntity marker in m_markers) {
			// A marker is detached by clearing its Tile and is kept for reuse. Markers are never
			// destroyed here.
			marker.Tile = null;
			m_unusedMarkers.Enqueue(marker);
		}
		m_markers.Clear();
		
		// With no tile, every marker stays pooled and none are placed.
		if(newTile == null) {
			return;
		}
		
		foreach(BaseTile tile in PathfindingUtil.FindTilesInRange(newTile, PathfindingUtil.DirectPathfindingInfo(m_range), null, null, true)) {
			BaseEntity marker = null;
			
			// For example, with 3 pooled markers and 7 tiles in range, 3 markers are reused and 4
			// are instantiated under the owner.
			if(m_unusedMarkers.Count > 0) {
				marker = m_unusedMarkers.Dequeue();
			}
			else {
				GameObject markerObject = (GameObject)GameObject.Instantiate(Singleton<PrefabManager>.Instance.m_dummyBaseEntity.gameObject);
				markerObject.transform.parent = m_base.transform;
				
				ZoneMarker zoneMarker = markerObject.AddComponent<ZoneMarker>();
				zoneMarker.m_zone = this;
				
				marker = markerObject.GetComponent<BaseEntity>();
			}
			
			marker.Tile = tile;
			m_markers.Add(marker);
		}
	}
	
	
	/// <summary>
	/// Returns a new array, so callers cannot change the internal list.
	/// </summary>
	public ITriggeredAbility[] GetTriggeredAbilities() {
		return m_triggeredAbilities.ToArray();
	}
	
	
	/// <summary>
	/// Base hook that never stops an entity. Subclasses override it.
	/// </summary>
	public virtual bool EntityMustStop(PathfindingInfo targetPathfindingInfo) {
		return false;
	}
}
