// Stand-in for the game's HTTP server (see Server.cs). This part: accounts, devices and sessions, names, deck
// configs, achievements, the leaderboard, acknowledgements, notifications, association tokens, social networks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>
		/// An account: its profile in the game's own class, and what the server keeps beside it.
		/// </summary>
		sealed class Account
		{
			public BackendPublicProfile Profile;
			public readonly HashSet<string> Coupons = new HashSet<string>();
			public readonly Dictionary<string, DateTimeOffset> Nudged = new Dictionary<string, DateTimeOffset>();
			public int PreviousRank;
			public bool ListChanged = true;

			public string Id
			{
				get { return Profile.CertainAccountId.ToString(); }
			}
		}

		readonly Dictionary<string, Account> m_Accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, string> m_Devices = new Dictionary<string, string>();
		readonly Dictionary<string, Account> m_Sessions = new Dictionary<string, Account>();
		readonly Dictionary<string, Account> m_AssociationTokens = new Dictionary<string, Account>();
		readonly Random m_Random = new Random();
		int[] m_LevelXp;

		Account NewAccount()
		{
			var profile = new BackendPublicProfile();
			profile.CertainAccountId = new AccountId(Guid.NewGuid().ToString("N"));
			string name = PirateNameGenerator.GenerateCompletelyRandomName(PirateNameGenerator.PirateSex.FemaleOrMale);
			profile.DisplayName = name.Length > 0 ? name : BackendPublicProfile.DEFAULT_SERVER_DISPLAY_NAME;
			profile.AvatarId = new ItemId(Str(m_Data, "starting_avatar_id"));
			profile.Achievements = new BackendAchievement[0];
			profile.Inventory = new Dictionary<ItemId, BackendItem>();
			profile.Division = "1";
			profile.CreatedAt = DateTimeOffset.UtcNow;
			var account = new Account { Profile = profile };
			foreach (Dictionary<string, object> item in Arr(m_Data, "starting_items"))
			{
				Give(account, Str(item, "item_id"), Int(item, "count"));
			}
			m_Accounts[account.Id] = account;
			return account;
		}

		/// <summary>
		/// The profile as the game reads it; version 2 carries the social network ids.
		/// </summary>
		Dictionary<string, object> Profile(Account account)
		{
			Dictionary<string, object> profile = Encode(account.Profile);
			profile["v"] = BackendPublicProfile.EXPECTED_VERSION;
			return profile;
		}

		static int Count(Account account, string item)
		{
			return account.Profile.GetItemCount(new ItemId(item));
		}

		static void Give(Account account, string item, int count)
		{
			account.Profile.Inventory[new ItemId(item)] = new BackendItem(new ItemId(item), Count(account, item) + count);
		}

		/// <summary>
		/// A new session for the account, answered as BackendAuthResponse reads it.
		/// </summary>
		Dictionary<string, object> Login(Account account, bool created, object[] receiptResults = null)
		{
			string token = Guid.NewGuid().ToString("N");
			m_Sessions[token] = account;
			return new Dictionary<string, object>
			{
				{ "success", true },
				{ "session_id", token },
				{ "id", account.Id },
				{ "in_game_metrics", false },
				{ "created", created },
				{ "redeem_receipt_results", receiptResults ?? new object[0] },
				{ "profile", Profile(account) },
			};
		}

		static Dictionary<string, object> LoginRefused(string reason)
		{
			return new Dictionary<string, object> { { "success", false }, { "reason", reason } };
		}

		/// <summary>
		/// The device's account (or the account holding the social network id sent), a new one for a new device.
		/// </summary>
		object Auth(Call call)
		{
			string device = Str(call.Body, "id");
			if (string.IsNullOrEmpty(device))
			{
				throw new Refusal("NoDevice");
			}
			Account account = Holder(Str(call.Body, "social_network"), Str(call.Body, "social_network_id"));
			if (account == null && m_Devices.TryGetValue(device, out string id))
			{
				account = m_Accounts[id];
			}
			bool created = account == null;
			account = account ?? NewAccount();
			m_Devices[device] = account.Id;
			foreach (var value in Dict(call.Body, "client_values") ?? Empty())
			{
				account.Profile.ClientValues.TryGetValue(value.Key, out int known);
				account.Profile.ClientValues[value.Key] = Math.Max(known, Convert.ToInt32(value.Value));
			}
			object[] receiptResults = Arr(call.Body, "unredeemed_store_receipts").Select(r => (object)Failed("ReceiptInvalid")).ToArray();
			return Login(account, created, receiptResults);
		}

		object SetDisplayName(Call call)
		{
			string name = Str(call.Body, "display_name");
			bool valid = PirateNameGenerator.IsValidNickname(name);
			if (valid)
			{
				call.Account.Profile.DisplayName = name;
			}
			return new Dictionary<string, object> { { "name_set", valid }, { "reason", valid ? null : "InvalidName" } };
		}

		object UpdateDeckConfig(Call call)
		{
			string avatar = Str(call.Body, "avatar_id");
			var config = new DeckConfig();
			config.Decode(new JsonDecoder(Dict(call.Body, "deck_config") ?? Empty()));
			string refusal = Count(call.Account, avatar) < 1 ? "AvatarNotOwned" : !((IValidatable)config).Valid() ? "InvalidDeck" : null;
			if (refusal != null)
			{
				return new Dictionary<string, object> { { "profile_updated", false }, { "reason", refusal } };
			}
			AvatarStats(call.Account, avatar).Config = config;
			return new Dictionary<string, object> { { "profile_updated", true }, { "reason", null }, { "profile", Profile(call.Account) } };
		}

		/// <summary>
		/// The avatar's stats, started at the level the game gives an avatar it has no stats for.
		/// </summary>
		BackendAvatarData AvatarStats(Account account, string avatar)
		{
			var id = new ItemId(avatar);
			BackendAvatarData stats = account.Profile.FindAvatarData(id);
			if (stats == null)
			{
				int level = Math.Max(1, Int(Dict(m_Data, "avatar_levels"), avatar));
				stats = account.Profile.AvatarStats[id] = new BackendAvatarData { Id = id, XP = LevelXp()[Math.Min(level, LevelXp().Length) - 1] };
			}
			return stats;
		}

		/// <summary>
		/// The XP each level starts at, from the game's Resources/Shared/avatar_data_json.json.
		/// </summary>
		int[] LevelXp()
		{
			if (m_LevelXp == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Shared", "avatar_data_json.json");
				var levels = File.Exists(path) ? Arr(JsonReader.Deserialize<Dictionary<string, object>>(File.ReadAllText(path)), "levels") : new object[0];
				m_LevelXp = levels.Select(l => Int((Dictionary<string, object>)l, "total_xp")).DefaultIfEmpty(0).ToArray();
			}
			return m_LevelXp;
		}

		int LevelFor(int xp)
		{
			return Math.Max(1, LevelXp().Count(total => xp >= total));
		}

		object Achievements(Call call)
		{
			return Rewards(call.Account, Dict(call.Body, "achievement_progress") ?? Empty());
		}

		/// <summary>
		/// Takes the counters and progress sent; an achievement reaching 100 is earned once, with its gold.
		/// </summary>
		Dictionary<string, object> Rewards(Account account, Dictionary<string, object> report)
		{
			BackendPublicProfile profile = account.Profile;
			foreach (var counter in Dict(report, "counters") ?? Empty())
			{
				profile.Counters[counter.Key] = Convert.ToInt32(counter.Value);
			}
			var earned = new List<object>();
			var achievements = profile.Achievements.ToList();
			foreach (Dictionary<string, object> entry in Arr(report, "progress"))
			{
				string name = Str(entry, "name");
				BackendAchievement known = achievements.FirstOrDefault(a => a.Name == name);
				int before = known != null ? known.Progress : 0;
				int progress = Math.Clamp(Int(entry, "progress"), before, 100);
				achievements.Remove(known);
				achievements.Add(new BackendAchievement(name, progress, DateTimeOffset.UtcNow));
				if (progress == 100 && before < 100)
				{
					int gold = Int(m_Data, "achievement_gold");
					Give(account, "gold", gold);
					earned.Add(new Dictionary<string, object> { { "name", name }, { "rewards", new Dictionary<string, object> { { "gold", gold } } } });
				}
			}
			profile.Achievements = achievements.ToArray();
			return new Dictionary<string, object> { { "earned_achievements", earned.ToArray() }, { "profile", Profile(account) } };
		}

		/// <summary>
		/// The accounts of the caller's league by skill points.
		/// </summary>
		object Leaderboard(Call call)
		{
			BackendPublicProfile mine = call.Account.Profile;
			var players = m_Accounts.Values.Where(a => a.Profile.League == mine.League).OrderBy(Rank).ThenBy(a => a.Id, StringComparer.Ordinal).Select(a => new Dictionary<string, object>
			{
				{ "v", 1 },
				{ "account_id", a.Id },
				{ "rank", Rank(a) },
				{ "name", a.Profile.DisplayName },
				{ "previous_rank", a.PreviousRank > 0 ? a.PreviousRank : Rank(a) },
				{ "skill_points", a.Profile.SkillPoints },
				{ "wins", a.Profile.Wins },
				{ "losses", a.Profile.Losses },
			});
			return new Dictionary<string, object> { { "players", players.ToArray() }, { "league", LeagueInfo.GetLeagueInfoByIndex(mine.League).Id }, { "division", mine.Division } };
		}

		int Rank(Account account)
		{
			return 1 + m_Accounts.Values.Count(a => a.Profile.League == account.Profile.League && a.Profile.SkillPoints > account.Profile.SkillPoints);
		}

		/// <summary>
		/// A new nine-digit code (the length the link panel takes) standing for the account.
		/// </summary>
		string NewAssociationToken(Account account)
		{
			string token;
			do
			{
				token = m_Random.Next(100000000, 1000000000).ToString();
			}
			while (m_AssociationTokens.ContainsKey(token));
			m_AssociationTokens[token] = account;
			return token;
		}

		object AssociationToken(Call call)
		{
			return new Dictionary<string, object> { { "device_association_token", NewAssociationToken(call.Account) } };
		}

		/// <summary>
		/// Moves the device onto the account the code stands for; the code is used up.
		/// </summary>
		object AssociateDevicePlayerToken(Call call)
		{
			string token = Str(call.Body, "device_association_token") ?? string.Empty;
			if (!m_AssociationTokens.Remove(token, out Account account))
			{
				return LoginRefused("TokenExpiredOrInvalid");
			}
			m_Devices[Str(call.Body, "device_id")] = account.Id;
			return Login(account, false);
		}

		object AssociateDevice(Call call)
		{
			string token = Str(call.Body, "device_association_token") ?? string.Empty;
			if (!m_AssociationTokens.TryGetValue(token, out Account account))
			{
				return LoginRefused("TokenExpiredOrInvalid");
			}
			if (account.Id != Str(call.Body, "associated_player_id"))
			{
				return LoginRefused("MismatchingUsers");
			}
			m_AssociationTokens.Remove(token);
			m_Devices[Str(call.Body, "device_id")] = account.Id;
			return Login(account, false);
		}

		/// <summary>
		/// Only the social network ids merge: into the caller's account, or (from_session) into the code's account,
		/// which the device then moves to.
		/// </summary>
		object MergePlayers(Call call)
		{
			if (!m_AssociationTokens.Remove(Str(call.Body, "association_token") ?? string.Empty, out Account other))
			{
				return LoginRefused("TokenExpiredOrInvalid");
			}
			bool intoOther = Convert.ToBoolean(call.Body.GetValueOrDefault("from_session"));
			Account from = intoOther ? call.Account : other;
			Account into = intoOther ? other : call.Account;
			foreach (SocialNetwork.Brand brand in new[] { SocialNetwork.Brand.Facebook, SocialNetwork.Brand.GameCenter, SocialNetwork.Brand.GooglePlay, SocialNetwork.Brand.WindowsLive })
			{
				string id = from.Profile.GetAccountId(brand);
				if (id.Length > 0)
				{
					into.Profile.SetAccountId(brand, new AccountId(id));
					from.Profile.SetAccountId(brand, new AccountId(string.Empty));
				}
			}
			m_Devices[Str(call.Body, "device_id")] = into.Id;
			return Login(into, false);
		}

		static SocialNetwork.Brand Brand(string abbreviation)
		{
			return AbbreviationAttribute.GetEnum<SocialNetwork.Brand>(abbreviation);
		}

		Account Holder(string network, string id)
		{
			return string.IsNullOrEmpty(network) || string.IsNullOrEmpty(id) ? null : m_Accounts.Values.FirstOrDefault(a => a.Profile.GetAccountId(Brand(network)) == id);
		}

		object AddSocialNetwork(Call call)
		{
			string network = Str(call.Body, "network");
			string id = Str(call.Body, "network_id");
			Account holder = Holder(network, id);
			string known = call.Account.Profile.GetAccountId(Brand(network));
			var answer = new Dictionary<string, object> { { "added", false } };
			if (holder == call.Account)
			{
				answer["reason"] = "PlayerWasAlreadyAssociated";
			}
			else if (holder != null)
			{
				answer["reason"] = "AlreadyAssociatedWithAnotherPlayer";
				answer["associated_profile"] = Profile(holder);
				answer["device_association_token"] = NewAssociationToken(holder);
			}
			else if (known.Length > 0)
			{
				answer["reason"] = "PlayerAlreadyHasNetworkAssociation";
			}
			else
			{
				call.Account.Profile.SetAccountId(Brand(network), new AccountId(id));
				answer["added"] = true;
				answer["reason"] = "AddedAssociation";
			}
			return answer;
		}

		object RemoveSocialNetwork(Call call)
		{
			SocialNetwork.Brand brand = Brand(Str(call.Body, "network"));
			bool removed = call.Account.Profile.GetAccountId(brand) == Str(call.Body, "network_id") && Str(call.Body, "network_id") != null;
			if (removed)
			{
				call.Account.Profile.SetAccountId(brand, new AccountId(string.Empty));
			}
			return new Dictionary<string, object> { { "removed", removed }, { "reason", removed ? "PlayerAssociated" : "PlayerIsNotAssociated" } };
		}
	}
}
