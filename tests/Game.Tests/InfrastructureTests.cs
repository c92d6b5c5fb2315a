/*
 * Round-trips the game's persistence pieces on a freshly set-up engine: a profile and a game
 * header are encoded into a plain dictionary and decoded into new objects, a save bundle is
 * written to a file and loaded back, disk cache entries are stored and loaded in two categories,
 * and an avatar definition database is filled and searched. xUnit builds a new instance for each
 * fact, so the constructor runs before every test and points the engine at an emptied folder named
 * by the process id.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game's wire format, save file, disk cache and definition databases.
public class InfrastructureTests
{
	/// <summary>
	/// The folder is deleted first and Reset precedes Initialize, so each test begins on an empty
	/// data folder whatever an earlier test left there.
	/// </summary>
	public InfrastructureTests()
	{
		string data = Path.Combine(Path.GetTempPath(), "infra-tests-" + System.Environment.ProcessId);
		if (Directory.Exists(data))
		{
			Directory.Delete(data, true);
		}
		EngineHost.Reset();
		EngineHost.Initialize(data);
	}

	[Fact]
	public void ProfileSurvivesEncodeAndDecode()
	{
		var profile = new BackendPublicProfile { DisplayName = "Salty Sid", AvatarId = new ItemId("avatar.captain_biggs"), Wins = 3, Losses = 2, League = 1 };
		// Inventory is given an empty dictionary before encoding, and Gold is set after the
		// initializer; the copy must still pass Valid.
		profile.Inventory = new Dictionary<ItemId, BackendItem>();
		profile.Gold = 150;
		var values = new Dictionary<string, object>();
		profile.Encode(new JsonEncoder(values));

		var copy = new BackendPublicProfile();
		copy.Decode(new JsonDecoder(values));

		Assert.True(copy.Valid());
		Assert.Equal("Salty Sid", copy.DisplayName);
		Assert.Equal(profile.AvatarId, copy.AvatarId);
		Assert.Equal(3, copy.Wins);
		Assert.Equal(2, copy.Losses);
		Assert.Equal(1, copy.League);
		Assert.Equal(150, copy.Gold);
	}

	[Fact]
	public void GameHeaderSurvivesEncodeAndDecode()
	{
		// The header's ids, player order and players come from CreateOfflineHeader, so the copy is
		// checked against the header's own values rather than fixed ones.
		BackendGameHeader header = BackendGameHeader.CreateOfflineHeader(new MapId(2));
		header.TurnNumber = 4;
		var values = new Dictionary<string, object>();
		header.Encode(new JsonEncoder(values));

		var copy = new BackendGameHeader();
		copy.Decode(new JsonDecoder(values));

		Assert.True(copy.Valid());
		Assert.Equal(header.GameId, copy.GameId);
		Assert.Equal(header.PlayerOrder, copy.PlayerOrder);
		Assert.Equal(new MapId(2), copy.MapId);
		Assert.Equal(4, copy.TurnNumber);
		Assert.Equal(header.LastUpdateTimestamp, copy.LastUpdateTimestamp);
		Assert.Equal(header.Players[header.FirstPlayerId].DisplayName, copy.Players[copy.FirstPlayerId].DisplayName);
		Assert.Equal(header.Players[header.FirstPlayerId].Seed, copy.Players[copy.FirstPlayerId].Seed);
		// DeckConfig is compared through its own Equals, not Assert.Equal.
		Assert.True(header.Players[header.FirstPlayerId].DeckConfig.Equals(copy.Players[copy.FirstPlayerId].DeckConfig));
	}

	[Fact]
	public void SaveFileIsReadBackThroughGameDataBundle()
	{
		string path = Path.Combine(Application.temporaryCachePath, "SkirmishSave.booty");
		BackendGameHeader header = BackendGameHeader.CreateOfflineHeader(new MapId(3));
		// The 250 byte is above 127, so the round trip must keep bytes that do not fit a signed
		// byte.
		byte[] definition = { 1, 2, 3, 250 };
		GameDataBundle.WriteToFile(path, new GameDataBundle(definition, header, GameModeEnum.PassAndPlay));

		GameDataBundle loaded = GameDataBundle.LoadFromFile(path);

		Assert.Equal(definition, loaded.RawDefinitionData);
		Assert.Equal(GameModeEnum.PassAndPlay, loaded.Mode);
		Assert.Equal(header.PlayerOrder, loaded.Header.PlayerOrder);
		Assert.Equal(new MapId(3), loaded.Header.MapId);
	}

	[Fact]
	public void DiskCacheStoresAndLoadsPlainAndEncrypted()
	{
		var owner = new AccountId("Global");
		var backend = new BackendPublicProfile { DisplayName = "Salty Sid", AvatarId = new ItemId("avatar.captain_biggs") };
		backend.Inventory = new Dictionary<ItemId, BackendItem>();
		DiskCache.Store(owner, new PlayerProfile(backend), DiskCache.Category.NotRetainedAfterUpdate);
		// The encrypted entry has its own key and category and is read back only through
		// LoadEncrypted with the same pair.
		DiskCache.StoreEncrypted(owner, "Secret", new ItemId("avatar.bloody_mary"), DiskCache.Category.RetainedAfterUpdate);

		Assert.Equal("Salty Sid", DiskCache.Load<PlayerProfile>(owner, DiskCache.Category.NotRetainedAfterUpdate).Backend.DisplayName);
		Assert.Equal(new ItemId("avatar.bloody_mary"), DiskCache.LoadEncrypted<ItemId>(owner, "Secret", DiskCache.Category.RetainedAfterUpdate));
		// A key that was never stored loads as null instead of throwing.
		Assert.Null(DiskCache.Load<AccountId>(owner, "Missing", DiskCache.Category.NotRetainedAfterUpdate));
	}

	[Fact]
	public void DefinitionDatabaseFindsByIdAndNameWithDefault()
	{
		// Unload is called before Instance and again at the end, bracketing the two definitions
		// merged here.
		ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Unload();
		AvatarDefinitionDB db = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance();
		AvatarDefinition biggs = new GameObject("Biggs").AddComponent<AvatarDefinition>();
		biggs.ItemId = "avatar.captain_biggs";
		AvatarDefinition mary = new GameObject("Mary").AddComponent<AvatarDefinition>();
		mary.ItemId = "avatar.bloody_mary";
		db.Merge(new[] { biggs, mary });
		db.DefaultAvatar = biggs;

		Assert.Same(mary, db.FindById(new ItemId("avatar.bloody_mary")));
		// FindByName matches the GameObject name "Mary", not the item id.
		Assert.Same(mary, db.FindByName("Mary"));
		// An unknown id and an unknown name both fall back to DefaultAvatar, which is biggs.
		Assert.Same(biggs, db.FindByIdOrDefault(new ItemId("avatar.nobody")));
		Assert.Same(biggs, db.FindByNameOrDefault("Nobody"));
		ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Unload();
	}
}
