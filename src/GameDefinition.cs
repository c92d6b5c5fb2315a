/*
 * Holds one game's settings and its list of turns, and converts them to and from a versioned
 * binary or base64 form. Each constructor ends by calling Validate, which sets Valid and logs a
 * warning for every check that fails. The byte reader fills the same fields in the order that
 * ToByteArray writes them. The two factory methods build a new game with no winner recorded yet.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class GameDefinition 
{
	// Parameters that get gathered before game creation
	public readonly int PointsToWin = 0;
	public readonly MapId MapId = null;
	public readonly GameId GameId = null;
	
	// These are client only right now, but if we need to implement a GetStatus(GameDefinition currentState) path this is the data we'd use
	private readonly int WinningTeamIndex;
	private readonly bool GameWasATie;
	
	// Main core of the game, this is what the game logic reads the game rules from
	public readonly List<TurnDefinition> Turns = new List<TurnDefinition>();
	
	// If the game definition is invalid for some reason (unsupported version or corrupt)
	public readonly bool Valid;
	
	// Additional client only information, this is set by the game ending process of the client
	public readonly object Tag = null;
	
	// This is set at instantiation time, but don't assume this value has a meaningful / intended value.
	internal readonly int DispenserValueOnLoad;
	
	/// <summary>
	/// Written as the stream version. When reading, any version up to this value is accepted.
	/// </summary>
	public const int PreferredVersion = 31;
	public const int InvalidIndex = -1;
	public const int DefaultPointsToWin = 12;
	public const int MaximumPointsToWin = 100;
	
	public static readonly Color[] ShipColors = new Color[]{new Color(255/255.0f,20/255.0f,15/255.0f), new Color(0/255.0f,36/255.0f,255/255.0f)};
	
	public static readonly Color[] UIColors = new Color[]{new Color(255/255.0f,20/255.0f,15/255.0f), new Color(0/255.0f,100/255.0f,255/255.0f)};
	
	
	public static GameDefinition CreateOfflineGame(MapId offlineGameMapID, object tag)
	{
		GameDefinition game = new GameDefinition(DefaultPointsToWin, offlineGameMapID, new GameId("offline_game"), InvalidIndex, tag);
		return game;
	}

	public static GameDefinition Create(BackendGameHeader gameHeader)
	{
		GameDefinition game = new GameDefinition(gameHeader.PointsToWin, gameHeader.MapId, gameHeader.GameId, InvalidIndex, null);
		return game;
	}

	public GameDefinition(int pointsToWin, MapId mapId, GameId gameId, int winningTeamIndex, object tag)
	{
		PointsToWin = pointsToWin;
		this.MapId = mapId;
		this.GameId = gameId;
		WinningTeamIndex = winningTeamIndex;
		GameWasATie = false;
		Tag = tag;
		// A new game passes the WinningTeamIndex check because the factories pass InvalidIndex.
		Valid = this.Validate(true);
	}

	/// <summary>
	/// Decodes base64 text and then parses the bytes like the byte-array constructor.
	/// </summary>
	public GameDefinition(string base64Data) : this(Convert.FromBase64String(base64Data)) {}

	public GameDefinition(byte[] bytes)
	{
		BinaryReader br = Util.CreateBinaryReader(bytes);
		if( br != null )
		{
			int version = br.ReadInt32();
			// A newer version leaves PointsToWin at its initializer of 0, so Validate fails the
			// points check and Valid becomes false.
			if (version <= PreferredVersion)
			{
				DispenserValueOnLoad = br.ReadInt32();
				PointsToWin = br.ReadInt32();
				MapId = new MapId(br.ReadInt32());
				GameId = new GameId(br.ReadString());
				WinningTeamIndex = br.ReadInt32();
				GameWasATie = br.ReadBoolean();
				int turnCount = br.ReadInt32();
				// Turns is replaced here, which is allowed because readonly fields can be assigned
				// inside a constructor.
				Turns = new List<TurnDefinition>();
				for (int turnNumber = 0; turnNumber < turnCount; ++turnNumber)
				{
					TurnDefinition turn = new TurnDefinition(version,br);
					Turns.Add(turn);
					// A turn that fails is still added before the loop stops, so Validate reports
					// it by its index.
					if (!turn.Valid)
						break;
				}
			}
			else
				Debug.LogError("Using an invalid game definition version ("+version+")!");
		}

		Valid = this.Validate(true);
	}

	public byte[] ToByteArray(MapId mapOverride)
	{
		byte[] returnValue = null;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			BinaryWriter bw = new BinaryWriter(memoryStream);
			bw.Write(PreferredVersion);
			// This writes the current BaseEntity.DispenserValue, not the value read into
			// DispenserValueOnLoad.
			bw.Write(BaseEntity.DispenserValue);
			bw.Write(PointsToWin);
			// A non-null mapOverride changes only the written map id, while this object keeps its
			// own MapId.
			int mapIdValue = this.MapId.Id;
			if( mapOverride != null )
				mapIdValue = mapOverride.Id;
			bw.Write(mapIdValue);
			bw.Write(GameId.ToString());
			bw.Write(WinningTeamIndex);
			bw.Write(GameWasATie);
			bw.Write(Turns.Count);
			foreach(TurnDefinition turn in Turns)
				turn.WriteToStream(bw);
			returnValue = memoryStream.ToArray();
		}
		
		return returnValue;
	}

	public string ToBase64String(MapId mapOverride)
	{
		return Convert.ToBase64String(this.ToByteArray(mapOverride));
	}

	private bool Validate(bool log)
	{
		bool retVal = true;
		// The &= operator keeps evaluating every check after a failure, so each problem gets
		// logged.
		retVal &= Validate(MathUtil.Enum.InRange(this.PointsToWin, 1, MaximumPointsToWin), log, "Read invalid points to win '{0}' from game stream", this.PointsToWin);
		// A value of -1 (InvalidIndex) is accepted for games that have no winner yet.
		retVal &= Validate(MathUtil.Enum.InRange(this.WinningTeamIndex, 0, 1) || this.WinningTeamIndex.Equals(InvalidIndex), log, "Read invalid WinningTeamIndex '{0}' from game stream", this.WinningTeamIndex);
		// The turn count is checked against 0 and 51.
		retVal &= Validate(MathUtil.Enum.InRange(this.Turns.Count, 0, 51), log, "Read invalid NumberOfTurns '{0}' from game stream", this.Turns.Count);
		
		int index = 0;
		foreach(TurnDefinition turn in this.Turns)
		{
			retVal &= Validate(turn.Valid, log, "Read invalid TurnDefinition at index '{0}' from game stream", index);
			index++;
		}
		
		return retVal;
	}

	/// <summary>
	/// Returns condition unchanged and logs the formatted warning only when the condition is false
	/// and log is true.
	/// </summary>
	internal static bool Validate(bool condition, bool log, string failureMessageFormat, params object[] formatArgs)
	{
		if (!condition && log)
		{
			Debug.LogWarning(string.Format(failureMessageFormat, formatArgs));
		}

		return condition;
	}
}
