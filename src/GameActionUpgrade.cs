/*
 * Raises an entity's stat modifier in one category by a fixed amount as an undoable action.
 * PerformLogicalAction looks up the entity and captures its previous modifier. For Health it also
 * captures the facet and its health values. The visual and undo steps reuse those captures, so the
 * logical step must run first. Only ID, tile index, category and amount go to the stream.
 */
using UnityEngine;
using System.IO;


public class GameActionUpgrade : GameAction
{
    protected int m_shipID;
    protected int m_tileIndex;
    protected BaseObject.Category m_upgradeCategory;
    protected int m_amount;

    private BaseEntity m_targetEntity;
    private int m_previousLevel;
    private HealthFacet m_healthFacet;
    private int m_previousHealth;
    private int m_previousMaxHealth;

    private int m_newHealth;
    private int m_newMaxHealth;

    public GameActionUpgrade(int shipID, int tileIndex, BaseObject.Category upgradeCategory, int amount):base(-1,-1,null)
    {
        m_shipID = shipID;
        m_tileIndex = tileIndex;
        m_upgradeCategory = upgradeCategory;
        m_amount = amount;
    }

    public GameActionUpgrade(int serializerVersion, int turnSaveVersion, BinaryReader reader)
        :base(serializerVersion, turnSaveVersion, reader)
    {
        m_shipID = reader.ReadInt32();
        m_tileIndex = reader.ReadInt32();
        // The category travels as its int value, in the same position WriteToStream writes it.
        m_upgradeCategory = (BaseObject.Category)reader.ReadInt32();
        m_amount = reader.ReadInt32();
    }

    public int EntityID
    {
        get { return m_shipID; }
    }

    public int TileIndex
    {
        get { return m_tileIndex; }
    }

    public BaseObject.Category UpgradeCategory
    {
        get { return m_upgradeCategory; }
    }

	public override void WriteToStream(BinaryWriter writer)
	{
		base.WriteToStream(writer);
        writer.Write(m_shipID);
        writer.Write(m_tileIndex);
        writer.Write((int)m_upgradeCategory);
        writer.Write(m_amount);
	}

	public override int[] PerformLogicalAction()
    {
        m_targetEntity       = BaseEntity.GetEntityFromID(m_shipID);
        m_previousLevel      = m_targetEntity.GetStatModifier(m_upgradeCategory);
        if(m_upgradeCategory==BaseObject.Category.Health)
        {
            m_healthFacet       = m_targetEntity.GetComponent<HealthFacet>();
            m_previousMaxHealth = m_healthFacet.GetHealthTotal();
            m_previousHealth    = m_healthFacet.GetHealthCurrent();
        }

        // The new level is the previous modifier plus m_amount, for example 1 + 2 = 3.
        m_targetEntity.SetStatModifier(m_upgradeCategory, m_previousLevel + m_amount);

        if (m_upgradeCategory == BaseObject.Category.Health)
        {
            m_newMaxHealth = m_healthFacet.GetHealthTotal();
            // Current health rises by the change in maximum but is capped at the new maximum. Max
            // 10 to 12 with 7 current gives min(9, 12) = 9; max 10 to 8 with 10 current gives
            // min(8, 8) = 8.
            m_newHealth    = Mathf.Min(m_previousHealth+(m_newMaxHealth-m_previousMaxHealth), m_newMaxHealth);
            m_healthFacet.Health = m_newHealth;
        }
        ActionCompleted = true;
        // Reports the entity's current tile, not m_tileIndex.
        return new int[] { m_targetEntity.Tile.Index };
    }

    public override void PerformVisualAction()
    {
        if (m_upgradeCategory == BaseObject.Category.Health)
        {
            // Only the visible maximum is set here; other components react to the OnUpgrade
            // broadcast, which undo sends as well.
            m_healthFacet.VisibleMaxHealth = m_newMaxHealth;
        }
        m_targetEntity.BroadcastMessage("OnUpgrade", SendMessageOptions.DontRequireReceiver);
        VisualActionCompleted = true;
    }

    public override void UndoVisualAction()
    {
        if (m_upgradeCategory == BaseObject.Category.Health)
        {
            m_healthFacet.VisibleMaxHealth = m_previousMaxHealth;
        }
        m_targetEntity.BroadcastMessage("OnUpgrade", SendMessageOptions.DontRequireReceiver);
        VisualActionCompleted = false;
    }

    public override void UndoLogicalAction()
    {
        // Restoring the modifier brings back the old maximum; current health is reset to the
        // captured value.
        m_targetEntity.SetStatModifier( m_upgradeCategory , m_previousLevel );
        if (m_upgradeCategory == BaseObject.Category.Health)
        {
            m_healthFacet.Health = m_previousHealth;
        }
        ActionCompleted = false;
    }
}
