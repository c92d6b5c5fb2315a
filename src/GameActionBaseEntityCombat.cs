/*
 * Records a combat action with exactly one attacker and one defender, adding the attacker's ID and
 * tile index to the defender data kept by GameActionCombat. The attacker tile is written as a
 * ushort after the base fields. It is read back only from streams of serializer version 30 or
 * later; older streams leave it unknown, and it is then resolved lazily from the live entity.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// This is an action specifically for combat between two entities. It's important that this action
/// doesn't allow for multiple attackers and multiple targets. This action form is too complex otherwise.
/// </summary>
public class GameActionBaseEntityCombat : GameActionCombat
{
    /// <summary>
    /// Marks an unresolved tile index (65535).
    /// </summary>
    internal const ushort UNKNOWN_TILE_INDEX = ushort.MaxValue;
    public readonly int m_attackerID;
    int m_attackerTileIndex;

    public GameActionBaseEntityCombat( int attackerID, int attackerTileIndex, int defenderID, int defenderTileIndex, int damage ) : base( defenderID, defenderTileIndex, damage )
    {
        m_attackerID = attackerID;
        m_attackerTileIndex = attackerTileIndex;
    }

    public GameActionBaseEntityCombat(int serializerVersion, int turnSaveVersion, BinaryReader reader) : base( serializerVersion, turnSaveVersion, reader )
    {
        m_attackerID = reader.ReadInt32();
        m_attackerTileIndex = UNKNOWN_TILE_INDEX;
        if( serializerVersion >= 30 )
            m_attackerTileIndex = reader.ReadUInt16();
    }

    internal BaseTile AttackerTile { get { return Singleton<HexWorld>.Instance[EnsureAttackerTileIndex()]; } }

    //////////////////////////////////////////////////
    //                SERIALIZATION                 //
    public override void WriteToStream(BinaryWriter writer)
    {
        base.WriteToStream( writer );
        writer.Write( m_attackerID );
        // An unresolved index is written as 65535, which reads back as UNKNOWN_TILE_INDEX.
        writer.Write( (ushort)EnsureAttackerTileIndex() );
    }

    public override int[] PerformLogicalAction()
    {
        base.PerformLogicalAction();
        return new int[] { EnsureAttackerTileIndex(), m_defenderTile.Index };
    }

    /// <summary>
    /// Caches the attacker entity's current tile once found; if the entity or its tile is missing,
    /// the sentinel is returned unchanged.
    /// </summary>
    int EnsureAttackerTileIndex()
    {
        if( m_attackerTileIndex == UNKNOWN_TILE_INDEX )
        {
            BaseEntity entity = BaseEntity.GetEntityFromID( m_attackerID );
            if( null != entity && null != entity.Tile )
                m_attackerTileIndex = entity.Tile.TileIndex;
        }
        return m_attackerTileIndex;
    }
}
