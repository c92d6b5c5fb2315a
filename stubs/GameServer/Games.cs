// Stand-in for the game's HTTP server (see Server.cs). This part: ladder requests, challenges, games and their
// turns, results and nudges. Game headers and players are kept as the JSON the game sends and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		sealed class Ladder
		{
			public string Id;
			public string Account;
			public string Partner;
			public int Type;
			public Dictionary<string, object> Player;
		}

		sealed class Challenge
		{
			public string Id;
			public string From;
			public string To;
			public int Type;
			public bool Friend;
			public bool Declined;
			public Dictionary<string, object> Players;
		}

		sealed class Game
		{
			public string Id;
			public string Blob;
			public DateTimeOffset Updated;
			public Dictionary<string, object> Header;

			public string[] Order
			{
				get { return (string[])Header["players"]; }
			}

			/// <summary>
			/// Whose turn it is, by the game's own rule (GameMode.CurrentPlayerIndexFromTurnNumber).
			/// </summary>
			public string Current
			{
				get { return Order[Math.Max(Int(Header, "turn") - 1, 0) % Order.Length]; }
			}
		}

		readonly Dictionary<string, Ladder> m_Ladders = new Dictionary<string, Ladder>();
		readonly Dictionary<string, Challenge> m_Challenges = new Dictionary<string, Challenge>();
		readonly Dictionary<string, Game> m_Games = new Dictionary<string, Game>();

		void Changed(IEnumerable<string> accounts)
		{
			foreach (string id in accounts)
			{
				m_Accounts[id].ListChanged = true;
			}
		}

		static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// A matching request of another account pairs with this one (the caller then creates the game), else
		/// this one waits in the games list.
		/// </summary>
		object FindLadderMatch(Call call)
		{
			string me = call.Account.Id;
			int type = Int(call.Body, "game_type");
			if (m_Ladders.Values.Any(l => l.Account == me && l.Partner == null))
			{
				return new Dictionary<string, object> { { "found", false }, { "reason", "TooManyLadderRequests" } };
			}
			var mine = new Ladder { Id = NewId(), Account = me, Type = type, Player = Dict(call.Body, "player_meta_data") };
			mine.Player["account_id"] = me;
			mine.Player["status"] = "waiting";
			Ladder other = m_Ladders.Values.FirstOrDefault(l => l.Partner == null && l.Account != me && l.Type == type);
			m_Ladders[mine.Id] = mine;
			if (other == null)
			{
				Changed(new[] { me });
				return new Dictionary<string, object> { { "found", false }, { "reason", "NoMatch" } };
			}
			mine.Partner = other.Id;
			other.Partner = mine.Id;
			Changed(new[] { me, other.Account });
			return new Dictionary<string, object> { { "found", true }, { "ladder_requests", new[] { other.Id, mine.Id } } };
		}

		object RemoveLadderMatch(Call call)
		{
			string id = Str(call.Body, "ladder_request_id") ?? string.Empty;
			if (!m_Ladders.TryGetValue(id, out Ladder ladder) || ladder.Account != call.Account.Id || ladder.Partner != null)
			{
				return new Dictionary<string, object> { { "removed", false }, { "reason", ladder == null ? "NoSuchRequest" : "AlreadyMatched" } };
			}
			m_Ladders.Remove(id);
			Changed(new[] { ladder.Account });
			return new Dictionary<string, object> { { "removed", true } };
		}

		/// <summary>
		/// A new open game, the caller's turn first.
		/// </summary>
		Game NewGame(Call call, string[] order, Dictionary<string, object> players, string creator, int type, bool ranked)
		{
			var scores = order.ToDictionary(id => id, id => (object)new Dictionary<string, object> { { "score", 0 } });
			var game = new Game { Id = NewId(), Blob = Str(call.Body, "game_data"), Updated = DateTimeOffset.UtcNow };
			string now = game.Updated.ToString("o");
			game.Header = new Dictionary<string, object>
			{
				{ "game_id", game.Id },
				{ "created_at", now },
				{ "updated_at", now },
				{ "players", order },
				{ "created_by", creator },
				{ "map_id", Int(call.Body, "map_id") },
				{ "points_to_win", Int(call.Body, "points_to_win") },
				{ "game_type", type },
				{ "ranked", ranked },
				{ "acked", false },
				{ "game_status", "open" },
				{ "turn", 0 },
				{ "player_meta_data", players },
				{ "game_data_version", Int(call.Body, "game_data_version") },
				{ "pending_challenge", false },
				{ "chat_messages", 0 },
				{ "previous_mutable_values", scores },
				{ "mutable_values", scores.ToDictionary(s => s.Key, s => (object)new Dictionary<string, object> { { "score", 0 } }) },
			};
			Dict(players, order[0])["status"] = "active";
			Dict(players, order[1])["status"] = "waiting";
			m_Games[game.Id] = game;
			Changed(order);
			return game;
		}

		object CreateGame(Call call)
		{
			string[] ids = Arr(call.Body, "ladder_requests").Select(Convert.ToString).ToArray();
			Ladder[] ladders = ids.Where(m_Ladders.ContainsKey).Select(id => m_Ladders[id]).ToArray();
			Ladder mine = ladders.FirstOrDefault(l => l.Account == call.Account.Id);
			Ladder other = ladders.FirstOrDefault(l => l != mine);
			if (ladders.Length != 2 || mine == null || other == null || mine.Partner != other.Id)
			{
				throw new Refusal("NoMatch");
			}
			m_Ladders.Remove(mine.Id);
			m_Ladders.Remove(other.Id);
			var players = new Dictionary<string, object> { { mine.Account, mine.Player }, { other.Account, other.Player } };
			return Reply(NewGame(call, new[] { mine.Account, other.Account }, players, mine.Account, mine.Type, true), call);
		}

		/// <summary>
		/// The game as BackendGameResponse reads it, with the results' profiles as they are now and the rewards of
		/// the achievement progress sent with the call.
		/// </summary>
		Dictionary<string, object> Reply(Game game, Call call)
		{
			var reply = new Dictionary<string, object> { { "outcome", "OK" }, { "game_header", Header(game) }, { "game_data", game.Blob ?? string.Empty } };
			Dictionary<string, object> report = Dict(call.Body, "achievement_progress");
			if (report != null && report.Count > 0)
			{
				reply["achievement_rewards"] = Rewards(call.Account, report);
			}
			return reply;
		}

		Dictionary<string, object> Header(Game game)
		{
			foreach (var result in Dict(game.Header, "results") ?? Empty())
			{
				((Dictionary<string, object>)result.Value)["profile"] = Profile(m_Accounts[result.Key]);
			}
			return game.Header;
		}

		Game Find(string id, Account account)
		{
			if (id == null || !m_Games.TryGetValue(id, out Game game) || !game.Order.Contains(account.Id))
			{
				throw new Refusal("NoSuchGame");
			}
			return game;
		}

		void Touch(Game game)
		{
			game.Updated = DateTimeOffset.UtcNow;
			game.Header["updated_at"] = game.Updated.ToString("o");
			Changed(game.Order);
		}

		object GetGame(Call call)
		{
			Game game = Find(call.Query["game_id"], call.Account);
			if (game.Updated <= Time(call.Query["last_known_update"], DateTimeOffset.MinValue))
			{
				return new Dictionary<string, object> { { "outcome", "OK_UpToDate" } };
			}
			return Reply(game, call);
		}

		/// <summary>
		/// Whether the account still has to acknowledge the end (BackendGameHeader.NeedsToAcknowledge).
		/// </summary>
		static bool NeedsToAcknowledge(Game game, string account)
		{
			Dictionary<string, object> header = game.Header;
			string status = Str(header, "game_status");
			string winner = Str(header, "winner_id");
			if (Convert.ToBoolean(header["acked"]))
			{
				return false;
			}
			if (Int(header, "turn") > 50)
			{
				return game.Current == account;
			}
			return status == "ended" && winner != account || status == "surrendered" && winner == account;
		}

		/// <summary>
		/// A turn of the player whose turn it is (the scores before it kept as the previous ones), or the
		/// acknowledgement of a finished game; anything else is refused.
		/// </summary>
		object UpdateGame(Call call)
		{
			Dictionary<string, object> sent = Dict(call.Body, "game_header");
			Game game = Find(Str(sent, "game_id"), call.Account);
			string me = call.Account.Id;
			if (Str(game.Header, "game_status") != "open")
			{
				if (!NeedsToAcknowledge(game, me) || !Convert.ToBoolean(sent["acked"]))
				{
					throw new Refusal("GameFinished");
				}
				game.Header["acked"] = true;
				Touch(game);
				return Reply(game, call);
			}
			if (game.Current != me || Int(sent, "turn") < Int(game.Header, "turn"))
			{
				throw new Refusal("NotYourTurn");
			}
			game.Header["previous_mutable_values"] = game.Header["mutable_values"];
			foreach (string key in new[] { "turn", "game_status", "winner_id", "acked", "player_meta_data", "mutable_values" })
			{
				if (sent.ContainsKey(key))
				{
					game.Header[key] = sent[key];
				}
			}
			game.Blob = Str(call.Body, "game_data") ?? game.Blob;
			if (Str(game.Header, "game_status") != "open")
			{
				Finish(game);
			}
			Touch(game);
			return Reply(game, call);
		}

		object SurrenderGame(Call call)
		{
			Game game = Find(Str(call.Body, "game_id"), call.Account);
			if (Str(game.Header, "game_status") != "open")
			{
				throw new Refusal("GameFinished");
			}
			game.Header["game_status"] = "surrendered";
			game.Header["winner_id"] = game.Order.First(id => id != call.Account.Id);
			Finish(game);
			Touch(game);
			return Reply(game, call);
		}

		/// <summary>
		/// Settles a finished game: outcomes, wins and losses, gold, avatar XP and (ranked) skill points, kept as
		/// the header's results.
		/// </summary>
		void Finish(Game game)
		{
			Dictionary<string, object> header = game.Header;
			string winner = Str(header, "winner_id");
			bool decided = winner != null && winner != BackendGameHeader.TieGameAccountId.ToString();
			var results = new Dictionary<string, object>();
			var startRanks = game.Order.ToDictionary(id => id, id => Rank(m_Accounts[id]));
			header["acked"] = false;
			foreach (string id in game.Order)
			{
				Account account = m_Accounts[id];
				BackendPublicProfile profile = account.Profile;
				bool won = id == winner;
				Dictionary<string, object> rule = Dict(Dict(m_Data, "results"), won ? "win" : "loss");
				Dictionary<string, object> player = Dict(Dict(header, "player_meta_data"), id);
				player["outcome"] = won ? "won" : decided ? "lost" : "none";
				BackendAvatarData stats = AvatarStats(account, Str(player, "avatar"));
				int startXp = stats.XP;
				int startSkill = profile.SkillPoints;
				account.PreviousRank = startRanks[id];
				stats.XP += Int(rule, "xp");
				Give(account, "gold", Int(rule, "gold"));
				if (decided)
				{
					profile.Wins += won ? 1 : 0;
					profile.Losses += won ? 0 : 1;
					stats.Wins += won ? 1 : 0;
					stats.Losses += won ? 0 : 1;
					profile.SkillPoints = Convert.ToBoolean(header["ranked"]) ? Math.Max(0, startSkill + Int(rule, "skill")) : startSkill;
				}
				results[id] = new Dictionary<string, object>
				{
					{ "is_winner", won },
					{ "xp", Int(rule, "xp") },
					{ "gold", Int(rule, "gold") },
					{ "start_skill_points", startSkill },
					{ "finish_skill_points", profile.SkillPoints },
					{ "start_rank", account.PreviousRank },
					{ "start_league", profile.League },
					{ "finish_league", profile.League },
					{ "start_avatar_level", LevelFor(startXp) },
					{ "finish_avatar_level", LevelFor(stats.XP) },
				};
			}
			foreach (string id in game.Order)
			{
				((Dictionary<string, object>)results[id])["finish_rank"] = Rank(m_Accounts[id]);
			}
			header["results"] = results;
		}

		object Nudge(Call call)
		{
			string id = Str(call.Body, "id") ?? string.Empty;
			DateTimeOffset now = DateTimeOffset.UtcNow;
			if (!m_Accounts.TryGetValue(id, out Account opponent) || opponent == call.Account)
			{
				return new Dictionary<string, object> { { "nudged", false }, { "reason", "UnknownPlayer" } };
			}
			if (call.Account.Nudged.TryGetValue(id, out DateTimeOffset last) && now < last.AddHours(1))
			{
				return new Dictionary<string, object> { { "nudged", false }, { "reason", "TooSoon" }, { "time_for_nudge", last.AddHours(1).ToString("o") } };
			}
			call.Account.Nudged[id] = now;
			return new Dictionary<string, object> { { "nudged", true }, { "reason", null } };
		}

		object ChallengeMatch(Call call)
		{
			string me = call.Account.Id;
			string to = Str(call.Body, "opponent_id") ?? string.Empty;
			Dictionary<string, object> players = Dict(call.Body, "player_meta_data");
			if (to == me || !m_Accounts.ContainsKey(to) || Dict(players, me) == null || Dict(players, to) == null)
			{
				return new Dictionary<string, object> { { "created", false }, { "reason", "UnknownPlayer" } };
			}
			Dict(players, me)["status"] = "waiting";
			Dict(players, to)["status"] = "invited";
			var challenge = new Challenge { Id = NewId(), From = me, To = to, Type = Int(call.Body, "game_type"), Friend = Convert.ToBoolean(call.Body.GetValueOrDefault("is_friend_request")), Players = players };
			m_Challenges[challenge.Id] = challenge;
			Changed(new[] { me, to });
			return new Dictionary<string, object> { { "created", true }, { "reason", "None" } };
		}

		/// <summary>
		/// The challenged player accepts: a friendly game, the accepter's turn first, with the deck seed the
		/// challenger gave them.
		/// </summary>
		object AcceptChallenge(Call call)
		{
			string me = call.Account.Id;
			if (!m_Challenges.TryGetValue(Str(call.Body, "challenge_id") ?? string.Empty, out Challenge challenge) || challenge.To != me)
			{
				throw new Refusal("NoSuchChallenge");
			}
			if (challenge.Declined)
			{
				return new Dictionary<string, object> { { "outcome", "AlreadyDeclined" } };
			}
			m_Challenges.Remove(challenge.Id);
			Dictionary<string, object> player = Dict(call.Body, "player_meta_data");
			player["seed"] = Dict(challenge.Players, me).GetValueOrDefault("seed");
			challenge.Players[me] = player;
			return Reply(NewGame(call, new[] { me, challenge.From }, challenge.Players, challenge.From, challenge.Type, false), call);
		}

		object DeclineChallenge(Call call)
		{
			string me = call.Account.Id;
			if (!m_Challenges.TryGetValue(Str(call.Body, "challenge_id") ?? string.Empty, out Challenge challenge) || challenge.Declined || challenge.To != me && challenge.From != me)
			{
				return new Dictionary<string, object> { { "declined", false }, { "reason", "NoSuchChallenge" } };
			}
			challenge.Declined = true;
			Changed(new[] { challenge.From, challenge.To });
			return new Dictionary<string, object> { { "declined", true } };
		}

		/// <summary>
		/// The caller's games, waiting ladder requests and open challenges.
		/// </summary>
		object GameList(Call call)
		{
			string me = call.Account.Id;
			call.Account.ListChanged = false;
			var games = m_Games.Values.Where(g => g.Order.Contains(me)).Select(Header);
			var ladders = m_Ladders.Values.Where(l => l.Account == me).Select(l => new Dictionary<string, object>
			{
				{ "ladder_request_id", l.Id },
				{ "player_meta_data", new Dictionary<string, object> { { me, l.Player } } },
			});
			var challenges = m_Challenges.Values.Where(c => !c.Declined && (c.From == me || c.To == me)).Select(c => new Dictionary<string, object>
			{
				{ "challenge_id", c.Id },
				{ "is_friend_match", c.Friend },
				{ "player_meta_data", c.Players },
				{ "players", new[] { c.From, c.To } },
			});
			return new Dictionary<string, object> { { "games", games.ToArray() }, { "ladder_match_requests", ladders.ToArray() }, { "challenge_requests", challenges.ToArray() } };
		}

	}
}
