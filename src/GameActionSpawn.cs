/*
 * Creates a new unit of a team's faction on a tile as an undoable action. The entity ID is
 * dispensed at construction and serialized, so every perform, preview or replay of the same action
 * registers the same GUID, and later actions can refer to it. PerformLogicalAction instantiates
 * and registers the unit with its meshes, labels and renderers disabled, and PerformVisualAction
 * shows them. The logical undo unregisters and destroys the object. A CRC of the card definition
 * is cached as a hint and written with the action.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class GameActionSpawn : GameAction, IEntityAction
{
    private readonly int m_tileIndex;
    private readonly int m_teamIndex;
    private readonly int m_spawnableUnitIndex;
    /// <summary>
    /// Fixed for the life of the action, so repeated performs after an undo register the same ID.
    /// </summary>
    private readonly int m_spawnedEntityID;
    private uint m_hintSpawnedItemIdCRC;
    public BaseEntity m_spawnedEntity;
    public BaseTile m_spawnTile;

    public GameActionSpawn(int tileIndex, int teamIndex, int spawnableUnitIndex) : base(-1, -1, null)
    {
        this.m_tileIndex = tileIndex;
        this.m_teamIndex = teamIndex;
        this.m_spawnableUnitIndex = spawnableUnitIndex;
        this.m_spawnedEntityID = BaseEntity.DispenseID();
        this.m_hintSpawnedItemIdCRC = this.EnsureSpawnedItemCRC();
    }

    public GameActionSpawn(int serializerVersion, int turnSaveVersion, BinaryReader reader) : base(serializerVersion, turnSaveVersion, reader)
    {
        // Format 0x1f and later packs the tile, unit and entity IDs into 16 bits and the team into
        // 8 bits, and adds the CRC. Older streams hold 32-bit values plus a string that is read
        // and skipped, and they leave the CRC to be computed on demand.
        if (serializerVersion >= 0x1f)
        {
            this.m_tileIndex = reader.ReadUInt16();
            this.m_teamIndex = reader.ReadByte();
            this.m_spawnableUnitIndex = reader.ReadUInt16();
            this.m_spawnedEntityID = reader.ReadUInt16();
            this.m_hintSpawnedItemIdCRC = reader.ReadUInt32();
        }
        else
        {
            this.m_tileIndex = reader.ReadInt32();
            this.m_teamIndex = reader.ReadInt32();
            reader.ReadString();
            this.m_spawnableUnitIndex = reader.ReadInt32();
            this.m_spawnedEntityID = reader.ReadInt32();
        }
    }

    public int PrimaryEntityID
    {
        get
        {
            return this.m_spawnedEntityID;
        }
    }

    public override System.Collections.Generic.IEnumerable<int> GetEffectedBaseEntities()
    {
        yield return m_spawnedEntityID;
    }

    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream(writer);
        // These casts keep only the low bits, so the tile, unit and entity IDs must lie in 0 to
        // 65535 and the team index in 0 to 255 to survive a round trip.
        writer.Write((ushort)this.m_tileIndex);
        writer.Write((byte)this.m_teamIndex);
        writer.Write((ushort)this.m_spawnableUnitIndex);
        writer.Write((ushort)this.m_spawnedEntityID);
        writer.Write(this.EnsureSpawnedItemCRC());
    }

    public override int[] PerformLogicalAction()
    {
        this.EnsureSpawnedItemCRC();
        this.m_spawnTile = Singleton<HexWorld>.Instance.Tiles[this.m_tileIndex];
        // Even team indices start facing south and odd ones north, before the facing helper
        // adjusts for the team.
        Quaternion rotation = Quaternion.LookRotation(HexWorld.GetCorrectFinalFacing((
            this.m_teamIndex % 2 == 0) ? HexDirection.South : HexDirection.North,
            false, this.m_teamIndex),
            this.m_spawnTile.transform.up);
        GameObject prefab = null;
        FactionInstance factionInstance = this.LookupFaction();
        if (factionInstance != null)
        {
            // The prefab comes from the team's deck faction, looked up by spawnable index; if no
            // faction is found it stays null.
            prefab = factionInstance.GetPrefabFromSpawnableIndex(this.m_spawnableUnitIndex);
        }
        GameObject spawned = (GameObject)UnityEngine.Object.Instantiate(prefab, Singleton<HexWorld>.Instance.Tiles[this.m_tileIndex].transform.position, rotation);
        this.m_spawnedEntity = spawned.GetComponent<BaseEntity>();
        this.m_spawnedEntity.SetVerticalOffsetPosition(this.m_spawnTile);
        this.m_spawnedEntity.SetTeamIndex(this.m_teamIndex);
        this.m_spawnedEntity.Tile = this.m_spawnTile;
        // Some entities start aligned with the tile's own rotation instead. This changes only the
        // transform, while m_logicalRotation still gets the team facing.
        if (this.m_spawnedEntity.InitiallyUseTileRotation())
        {
            spawned.transform.rotation = this.m_spawnTile.transform.rotation;
        }
        this.m_spawnedEntity.Register(this.m_spawnedEntityID);
        this.m_spawnedEntity.m_logicalRotation = rotation;
        Singleton<GameManager>.Instance.Teams[this.m_teamIndex].Ships.Add(spawned);
        // The unit exists logically but stays invisible until PerformVisualAction enables these
        // parts again.
        Util.SetEnabledOnComponentsIfAvailable<MeshManager>(spawned, false);
        Util.SetEnabledOnComponentsIfAvailable<LabelComponent2>(spawned, false);
        Util.SetEnabledOnRendererRecursively(this.m_spawnedEntity.gameObject, false, false);
        // PostAwakeInitialize and OnTurnStart run only after the entity is registered, placed on
        // its tile and given a team.
        spawned.BroadcastMessage("PostAwakeInitialize", SendMessageOptions.DontRequireReceiver);
        this.m_spawnedEntity.OnTurnStart();
        base.ActionCompleted = true;
        return new int[] { this.m_tileIndex };
    }

    public override void PerformVisualAction()
    {
        BaseEntity entityFromID = BaseEntity.GetEntityFromID(this.m_spawnedEntityID);
        Util.SetEnabledOnComponentsIfAvailable<MeshManager>(entityFromID.gameObject, true);
        Util.SetEnabledOnComponentsIfAvailable<LabelComponent2>(entityFromID.gameObject, true);
        Util.SetEnabledOnRendererRecursively(entityFromID.gameObject, true, false);
        base.VisualActionCompleted = true;
    }

    public override void UndoLogicalAction()
    {
        BaseEntity entityFromID = BaseEntity.GetEntityFromID(this.m_spawnedEntityID);
        // The selection is cleared unconditionally before the object is destroyed.
        Singleton<GameManager>.Instance.Selected = null;
        GameTeam team = entityFromID.Team;
        if (team != null)
        {
            team.Ships.Remove(entityFromID.gameObject);
        }
        entityFromID.Unregister();
        Object.Destroy(entityFromID.gameObject);
        entityFromID = null;
        base.ActionCompleted = false;
    }

    private uint EnsureSpawnedItemCRC()
    {
        // A stored value of 0 means not yet computed. Once a card definition yields a CRC, it is
        // cached and returned on later calls.
        if (this.m_hintSpawnedItemIdCRC == 0u)
        {
            FactionInstance factionInstance = this.LookupFaction();
            if (factionInstance != null)
            {
                CardDefinition cardDefinition = factionInstance.FindMatchingCardDefinition(this.m_spawnableUnitIndex);
                if (cardDefinition != null && cardDefinition.Id != null)
                {
                    this.m_hintSpawnedItemIdCRC = cardDefinition.Id.ComputeCRC();
                }
            }
        }
        return this.m_hintSpawnedItemIdCRC;
    }

    private FactionInstance LookupFaction()
    {
        FactionInstance result = null;
        if (Singleton<GameManager>.Instance != null && Singleton<GameManager>.Instance.Teams != null)
        {
            // ElementAtOrDefault returns null for an out-of-range team index, so a bad index
            // yields a null faction instead of an exception.
            GameTeam gameTeam = Singleton<GameManager>.Instance.Teams.ElementAtOrDefault(this.m_teamIndex);
            if (gameTeam != null && gameTeam.Deck != null)
            {
                result = gameTeam.Deck.Faction;
            }
        }
        return result;
    }
}
