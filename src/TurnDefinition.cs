/*
 * Holds one player's turn and moves it to and from a binary stream: nested groups of action
 * bundles, the player index, leftover points carried over, cards used and an in-progress flag. The
 * stream constructor reads the fields in the same order WriteToStream writes them, then a group
 * count and, for each group, a bundle count and its bundles. Both constructors run Validate to set
 * Valid. A turn whose read fails is blanked and has null actions, which the flat enumerators guard
 * against.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class TurnDefinition
{
    /// <summary>
    /// Format version written at the head of every turn; a stream holding any other value fails
    /// Validate.
    /// </summary>
    private const int Version = 2;

    public const int MAXIMUM_STORED_GAME_ACTION_BUNDLE_GROUPS = 128;
    public const int MAXIMUM_STORED_GAME_ACTION_BUNDLES_PER_BUNDLE_GROUP = 128;

    /// <summary>
    /// Read from the stream, or the current Version for a turn built in code; it is also handed to
    /// each GameActionBundle being read.
    /// </summary>
    public readonly int m_version;
    /// <summary>
    /// -1 means no player, and it is also the value after a failed read.
    /// </summary>
    public readonly int m_playerIndex = -1;
    /// <summary>
    /// Outer sequence is bundle groups, inner is bundles; null only after a failed stream read.
    /// </summary>
    public readonly IEnumerable<IEnumerable<GameActionBundle>> m_actions;
    public readonly int PointsToCarryOver;
    public readonly int m_cardsUsedLastTurn;
    public bool m_turnInProgress;
    public readonly bool Valid;

    public TurnDefinition(IEnumerable<IEnumerable<GameActionBundle>> actions, int playerIndex, int cardsUsed, int leftoverPoints)
    {
        m_version = Version;
        m_actions = actions;
        m_playerIndex = playerIndex;
        m_cardsUsedLastTurn = cardsUsed;
        m_turnInProgress = false;
        PointsToCarryOver = leftoverPoints;
        Valid = Validate(log: true);
    }

    /// <summary>
    /// serializerVersion is not checked here and is only passed on to each bundle.
    /// </summary>
    internal TurnDefinition(int serializerVersion, BinaryReader reader)
    {
        m_version = reader.ReadInt32();
        m_playerIndex = reader.ReadInt32();
        PointsToCarryOver = reader.ReadInt32();
        m_cardsUsedLastTurn = reader.ReadInt32();
        m_turnInProgress = reader.ReadBoolean();

        var bundleGroupCount = reader.ReadInt32();
        var actions = new List<IEnumerable<GameActionBundle>>();
        var streamBroken = false;
        // The group loop also stops once a bundle breaks, so no further counts are read from a
        // misaligned stream.
        for (int i = 0; i < bundleGroupCount && !streamBroken; i++)
        {
            var bundleCount = reader.ReadInt32();
            var bundles = new List<GameActionBundle>();
            for (int j = 0; j < bundleCount; j++)
            {
                var bundle = new GameActionBundle(serializerVersion, m_version, reader);
                if (bundle.Valid)
                {
                    bundles.Add(bundle);
                }
                else
                {
                    // An invalid bundle left its action data unread, so nothing after it can be
                    // read in the right place: reading stops and the turn is invalid.
                    streamBroken = true;
                    break;
                }
            }
            // A group cut short is still added, but the reset below discards it.
            actions.Add(bundles);
        }
        m_actions = actions;

        // A broken stream skips Validate, so no rule message is logged for it.
        Valid = !streamBroken && Validate(log: true);
        if (!Valid)
        {
            // Readonly fields may still be reassigned inside a constructor; m_version keeps the
            // value that was read.
            m_playerIndex = -1;
            m_actions = null;
            PointsToCarryOver = 0;
            m_cardsUsedLastTurn = 0;
            this.m_turnInProgress = false;
        }
    }

    public static TurnDefinition CreateEmptyTurn(int playerIndex, int leftoverPoints)
    {
        // Zero groups and zero cards used; Valid still depends on playerIndex and leftoverPoints.
        return new TurnDefinition(new IEnumerable<GameActionBundle>[] { }, playerIndex, 0, leftoverPoints);
    }

    public void WriteToStream(BinaryWriter writer)
    {
        // Writes the Version constant, not m_version, so a rewritten turn is always stamped as
        // current.
        writer.Write(Version);
        writer.Write(m_playerIndex);
        writer.Write(PointsToCarryOver);
        writer.Write(m_cardsUsedLastTurn);
        writer.Write(m_turnInProgress);

        writer.Write(m_actions.Count());
        foreach (var bundleGroup in m_actions)
        {
            writer.Write(bundleGroup.Count());
            foreach (var bundle in bundleGroup)
            {
                bundle.WriteToStream(writer);
            }
        }
    }

    internal void UndoAllActions()
    {
        // Undoes the last group first and, within each group, the last bundle first; bundles that
        // are not LogicallyComplete are skipped.
        foreach (var bundleGroup in m_actions.Reverse())
        {
            foreach (var bundle in bundleGroup.Reverse())
            {
                if (bundle.LogicallyComplete)
                {
                    bundle.Undo();
                }
            }
        }
    }

    private bool Validate(bool log)
    {
        // Checks are chained with &&, so after the first failure none of the later checks run and
        // only one message is logged. For example, version 1 with player index 5 logs only the
        // version message.
        var valid = (GameDefinition.Validate(m_version == Version, log, "Invalid turn definition version '{0}' read from game stream (expected '{1}') - perhaps you're loading an outdated game?", m_version, Version));
        valid = valid && GameDefinition.Validate(MathUtil.Enum.InRange(m_playerIndex, 0, 1) || m_playerIndex.Equals(-1), log, "Invalid player index '{0}' read from game stream", m_playerIndex);

        var maximumPointLeftover = 10;
        valid = valid && GameDefinition.Validate(MathUtil.Enum.InRange(PointsToCarryOver, 0, maximumPointLeftover), log, "Invalid value for carry over points '{0}' read from game stream", PointsToCarryOver);

        var MaximumCardsEarnedInTurn = 6;
        valid = valid && GameDefinition.Validate(MathUtil.Enum.InRange(m_cardsUsedLastTurn, 0, MaximumCardsEarnedInTurn), log, "Invalid value for cards used last turn '{0}' read from game stream", m_cardsUsedLastTurn);

        var actionBundleGroupCount = m_actions.Count();
        valid = valid && GameDefinition.Validate(MathUtil.Enum.InRange(actionBundleGroupCount, 0, MAXIMUM_STORED_GAME_ACTION_BUNDLE_GROUPS), log, "Invalid number of stored action bundles: {0}", actionBundleGroupCount);

        int groupId = 0;
        // The loop keeps running after a failure, but short-circuiting keeps its messages silent.
        foreach (var bundles in m_actions)
        {
            var bundleCount = bundles.Count();
            valid = valid && GameDefinition.Validate(MathUtil.Enum.InRange(bundleCount, 0, MAXIMUM_STORED_GAME_ACTION_BUNDLES_PER_BUNDLE_GROUP), log, "Invalid number of bundles ({0}) in bundle group '{1}' read from game stream", bundleCount, groupId);
            ++groupId;
        }

        return valid;
    }

    internal IEnumerable<GameActionBundle> GetFlatGameActionBundleList()
    {
        if (m_actions != null)
        {
            foreach (var bundles in m_actions)
            {
                foreach (var bundle in bundles)
                {
                    yield return bundle;
                }
            }
        }
    }

    /// <summary>
    /// Pairs each action with the bundle that owns it, in group, bundle and action order.
    /// </summary>
    internal IEnumerable<Tuple<GameActionBundle, GameAction>> GetFlatGameActionList()
    {
        if (m_actions != null)
        {
            foreach (var bundles in m_actions)
            {
                foreach (var bundle in bundles)
                {
                    foreach (var action in bundle.GetActions())
                    {
                        yield return new Tuple<GameActionBundle, GameAction>(bundle, action);
                    }
                }
            }
        }
    }
}
