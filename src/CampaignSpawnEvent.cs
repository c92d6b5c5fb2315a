/*
 * Campaign event that spawns one entity from a faction onto a tile for a team. Start looks up the
 * entity prefab and its spawnable index in the faction, queues a spawn action and applies the
 * stored stats to the spawned entity when there is one. It completes straight away, so Update has
 * nothing to do.
 */
using UnityEngine;

public class CampaignSpawnEvent : CampaignEvent
{
	private string m_factionItemId = "faction.freebooters";

	private string m_entityItemId;

	/// <summary>
	/// Team index 1 by default, and -1 for the tile means unset until Decode runs.
	/// </summary>
	private int m_teamIndex = 1;

	private int m_tileIndex = -1;

	private CampaignEvent_SpawnedEntityStats m_stats = new CampaignEvent_SpawnedEntityStats();

	public override string Description
	{
		get
		{
			return GetDescription();
		}
	}

	public static string GetDescription()
	{
		return "Spawn Entity";
	}

	public override void Start()
	{
		FactionInstance factionInstance = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(m_factionItemId);
		GameObject spawnableUnitFromId = factionInstance.GetSpawnableUnitFromId(new ItemId(m_entityItemId));
		GameActionSpawn gameActionSpawn = new GameActionSpawn(m_tileIndex, m_teamIndex, factionInstance.GetSpawnableIndexForPrefab(spawnableUnitFromId));
		m_gameState.QueueAction(new GameActionBundle(gameActionSpawn));
		// The spawned entity is read right after queueing, so stats apply only if queueing already
		// produced it.
		if (null != gameActionSpawn.m_spawnedEntity)
		{
			m_stats.ModifyStats(gameActionSpawn.m_spawnedEntity);
		}
		Complete = true;
	}

	public override void Update()
	{
	}

	public override void Encode(NetworkEncoder encoder)
	{
		encoder.Write("FactionItemId", m_factionItemId);
		encoder.Write("EntityItemId", m_entityItemId);
		encoder.Write("TeamIndex", m_teamIndex);
		encoder.Write("TileIndex", m_tileIndex);
		encoder.Write("Stats", m_stats);
	}

	public override void Decode(NetworkDecoder decoder)
	{
		m_factionItemId = decoder.ReadString("FactionItemId");
		m_entityItemId = decoder.ReadString("EntityItemId");
		m_teamIndex = decoder.ReadInt("TeamIndex");
		m_tileIndex = decoder.ReadInt("TileIndex");
		// Missing stats decode as null, so a default stats object replaces them and Start never
		// receives null.
		m_stats = decoder.Read<CampaignEvent_SpawnedEntityStats>("Stats");
		if (m_stats == null)
		{
			m_stats = new CampaignEvent_SpawnedEntityStats();
		}
	}
}
