/*
 * Holds a unit's movement settings for pathfinding, with a copy constructor and a binary round
 * trip. The stream constructor must read the fields in the order WriteToStream writes them. Fields
 * marked NonSerialized are left out of Unity serialization but still go into the stream.
 * m_useTileFilter travels inside the filter's Int32.
 */
using System.IO;
using UnityEngine;

[System.Serializable]
public class PathfindingInfo
{
	/// <summary>
	/// The stream constructor takes m_useTileFilter from this bit of the packed filter value that
	/// WriteToStream produces through ToInt32.
	/// </summary>
	private const int UseTileFilterFlag = 0x40000000;

	public MovementType m_type = MovementType.Sailing;
	public bool m_ignoreZoneOfControl = false;
	[System.NonSerialized] public bool m_ignoreTerrainCost = false;
	public bool m_canMoveOntoBlockers = false;
	public bool m_useTileFilter = false;
	public TileFilters.SpecialTiles m_filter = new TileFilters.SpecialTiles();

	[System.NonSerialized] public int m_movementRange = 0;
	[System.NonSerialized] public bool m_isImmobilized = false;
	[System.NonSerialized] public int m_teamIndex = -1;

	public PathfindingInfo() 
	{
	}

	public PathfindingInfo(PathfindingInfo other)
	{
		m_type = other.m_type;
		m_ignoreTerrainCost = other.m_ignoreTerrainCost;
		m_canMoveOntoBlockers = other.m_canMoveOntoBlockers;
		m_useTileFilter = other.m_useTileFilter;
		// Builds a new filter from the other one instead of sharing the reference, so changes to
		// the copy's filter do not reach the original.
		m_filter = new TileFilters.SpecialTiles( other.m_filter);
		m_movementRange = other.m_movementRange;
		m_ignoreZoneOfControl = other.m_ignoreZoneOfControl;
		m_isImmobilized = other.m_isImmobilized;
		m_teamIndex = other.m_teamIndex;
	}

	public PathfindingInfo(int serializerVersion, int turnSaveVersion, BinaryReader reader)
	{
		m_type = (MovementType)reader.ReadInt32();
		m_movementRange = reader.ReadInt32();
		m_ignoreZoneOfControl = reader.ReadBoolean();
		m_ignoreTerrainCost = reader.ReadBoolean();
		m_isImmobilized = reader.ReadBoolean();
		m_teamIndex = reader.ReadInt32();
		m_canMoveOntoBlockers = reader.ReadBoolean();
		TileDescriptor tileFilter = (TileDescriptor)reader.ReadInt32();
		m_useTileFilter = 0 != ((int)tileFilter & UseTileFilterFlag);
		m_filter = new TileFilters.SpecialTiles(tileFilter);
	}

	public void WriteToStream(BinaryWriter writer)
	{
		writer.Write((int)m_type);
		writer.Write(m_movementRange);
		writer.Write(m_ignoreZoneOfControl);
		writer.Write(m_ignoreTerrainCost);
		writer.Write(m_isImmobilized);
		writer.Write(m_teamIndex);
		writer.Write(m_canMoveOntoBlockers);
		writer.Write(m_filter.ToInt32(m_useTileFilter));
	}
}
