/*
 * Marks a card instance as used and hides its card object in the dock, and undo reverses both. The
 * card is looked up by IndexWithinShuffledDeck, and no tiles are reported.
 */
using System.IO;
using UnityEngine;

public sealed class GameActionCard : GameAction
{
  /// <summary>
  /// uint.MaxValue when no item ID was given, or when the data predates serializer version 28.
  /// </summary>
  private readonly uint ItemIdCRC;

  public readonly int IndexWithinShuffledDeck;
  public readonly bool m_isCurse;

  private CardInstance m_card;


  public GameActionCard(ItemId cardItemId, int indexWithinShuffledDeck, bool isCurse)
    : base(-1, -1, null)
  {
    this.ItemIdCRC = uint.MaxValue;
    if (cardItemId != null)
    {
      this.ItemIdCRC = cardItemId.ComputeCRC();
    }
    this.IndexWithinShuffledDeck = indexWithinShuffledDeck;
    this.m_isCurse = isCurse;
  }


  public GameActionCard(int serializerVersion, int turnSaveVersion, BinaryReader reader)
    : base(serializerVersion, turnSaveVersion, reader)
  {
    this.ItemIdCRC = uint.MaxValue;
    // Data from serializer versions below 28 has no CRC field, while WriteToStream always writes
    // one, so saved data always carries it.
    if (serializerVersion >= 28)
    {
      this.ItemIdCRC = reader.ReadUInt32();
    }
    this.IndexWithinShuffledDeck = reader.ReadInt32();
    this.m_isCurse = reader.ReadBoolean();
  }


  /// <summary>
  /// The card instance is cached here, and UndoLogicalAction depends on it, so undo must follow a
  /// perform.
  /// </summary>
  public override int[] PerformLogicalAction()
  {
    this.m_card = CardInstance.GetCardInstanceFromID(this.IndexWithinShuffledDeck);
    this.m_card.m_used = true;
    if (this.m_card.m_card != null)
    {
      this.m_card.m_card.gameObject.SetActive(false);
      Singleton<UIManager>.Instance.CardDockUI.ForceReposition();
    }
    this.ActionCompleted = true;
    return new int[0];
  }


  public override void PerformVisualAction()
  {
    this.VisualActionCompleted = true;
  }


  public override void UndoVisualAction()
  {
    this.VisualActionCompleted = false;
  }


  /// <summary>
  /// Assumes PerformLogicalAction already ran; m_card is set only there.
  /// </summary>
  public override void UndoLogicalAction()
  {
    this.m_card.m_used = false;
    if (this.m_card.m_card != null)
    {
      this.m_card.m_card.gameObject.SetActive(true);
      Singleton<UIManager>.Instance.CardDockUI.ForceReposition();
    }
    this.ActionCompleted = false;
  }


  public override void WriteToStream(BinaryWriter writer)
  {
    base.WriteToStream(writer);
    writer.Write(this.ItemIdCRC);
    writer.Write(this.IndexWithinShuffledDeck);
    writer.Write(this.m_isCurse);
  }
}
