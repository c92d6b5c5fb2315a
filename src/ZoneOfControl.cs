/*
 * A zone that stops entities using a listed movement type, sailing or flying by default. It
 * applies only while the owner has a tile.
 */
using UnityEngine;


public class ZoneOfControl : ZoneEmitter, IAttributeInfo {

	[SerializeField] private bool							m_teamIsImmune										= false;
	[SerializeField] private bool							m_vulnerableEvenIfIgnoresZoneOfControl				= false;
	[SerializeField] private MovementType[]					m_vulnerableMovementTypes							= new MovementType[] {
		MovementType.Sailing,
		MovementType.Flying,

	};


	/// <summary>
	/// The checks run in order. A target that ignores zones of control passes unless
	/// m_vulnerableEvenIfIgnoresZoneOfControl is set, and teammates pass when m_teamIsImmune is
	/// set. Only then does the movement type decide.
	/// </summary>
	public override bool EntityMustStop(PathfindingInfo targetPathfindingInfo) {
		if (m_base.Tile == null) {
			return false;
		}

		if (m_vulnerableEvenIfIgnoresZoneOfControl == false && targetPathfindingInfo.m_ignoreZoneOfControl == true) {
			return false;
		}

		if (m_teamIsImmune == true && targetPathfindingInfo.m_teamIndex == m_base.GetTeamIndex()) {
			return false;
		}

		foreach(MovementType vulnerableMovementType in m_vulnerableMovementTypes) {
			if (targetPathfindingInfo.m_type == vulnerableMovementType) {
				return true;
			}
		}

		return false;
	}

	public string GetAttribute() {
		// Reports "BLOCKADE" only for a team-immune zone, otherwise an empty string.
		return m_teamIsImmune ? "BLOCKADE" : string.Empty;
	}
}
