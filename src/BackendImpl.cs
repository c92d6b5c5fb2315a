/*
 * Declares the abstract server client contract and the response types its requests produce. Each
 * nested response passes the raw text and error to BackendResponse, then decodes its payload with
 * a JsonDecoder only when Success holds and a Payload exists, so a failed call leaves its fields
 * at their defaults; NudgeOpponentResponse and CreateChallengeResponse instead decode whenever
 * error is None. Every abstract request returns an IEnumerator, takes a blockUntilComplete flag
 * and reports through a typed callback. HandleBackendRESTErrorState maps a transport error to a
 * GameSession state and escalates it before a response factory builds the result.
 * GetProductsResponse does the heaviest work, expanding catalog products into purchasable variants
 * from cost tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;

using ICSharpCode.SharpZipLib.Zip;

using UnityEngine;

/// <summary>
/// Subclasses supply ServerType and every request; the base keeps only the host, the protocol
/// version and the shared error handler.
/// </summary>
public abstract class BackendImpl
{
	// == Inner Classes ========================================================
	public class AddSocialNetworkResponse : BackendResponse
	{
		public static readonly int ADD_SOCIAL_NETWORK_RESPONSE_VERSION = 1;
		public bool Added = false;

		public enum ResponseReason
		{
			UnknownError = 0,
			InvalidToken,
			PlayerAlreadyHasNetworkAssociation,
			AlreadyAssociatedWithAnotherPlayer,
			AddedAssociation,
			PlayerWasAlreadyAssociated
		}
		public ResponseReason Reason = ResponseReason.UnknownError;
		public BackendPublicProfile Profile = null;
		public string DeviceAssociationToken = null;

		public AddSocialNetworkResponse(string responseText, BackendError error)
			: base(responseText, error, ADD_SOCIAL_NETWORK_RESPONSE_VERSION)
		{
			// Decoding runs only for a successful response with a payload; otherwise Added stays
			// false, Reason stays UnknownError, and Profile and the token stay null.
			if (Success && Payload != null)
			{
				JsonDecoder decoder = new JsonDecoder(Payload);
				this.Decode(decoder);
			}
		}

		#region IDecodable

		public virtual void Decode(NetworkDecoder decoder)
		{
			Added = decoder.ReadBool("added");
			// The reason string goes to MathUtil.Enum.TryParse with Reason passed by reference, so
			// Reason begins this call as UnknownError.
			MathUtil.Enum.TryParse(decoder.ReadString("reason"), false, ref Reason);

			// The other account's profile and a device association token are read only when the
			// network was not added because it belongs to another player; in every other case both
			// stay null.
			if (!Added && Reason == ResponseReason.AlreadyAssociatedWithAnotherPlayer)
			{
				this.Profile = decoder.Read<BackendPublicProfile>("associated_profile");
				this.DeviceAssociationToken = decoder.ReadString("device_association_token");
			}
		}
		#endregion
	}

	public class RemoveSocialNetworkResponse : BackendResponse
	{
		public static readonly int REMOVE_SOCIAL_NETWORK_RESPONSE_VERSION = 1;

		public enum ResponseReason
		{
			UnknownError = 0,
			InvalidToken,
			PlayerIsNotAssociated,
			PlayerAssociated
		}
		public bool Removed = false;
		public ResponseReason Reason = ResponseReason.UnknownError;

		public RemoveSocialNetworkResponse(string responseText, BackendError error)
			: base(responseText, error, REMOVE_SOCIAL_NETWORK_RESPONSE_VERSION)
		{
			if (Success && Payload != null)
			{
				JsonDecoder decoder = new JsonDecoder(Payload);
				this.Decode(decoder);
			}
		}

		#region IDecodable

		public virtual void Decode(NetworkDecoder decoder)
		{
			Removed = decoder.ReadBool("removed");
			MathUtil.Enum.TryParse(decoder.ReadString("reason"), false, ref Reason);
		}
		#endregion
	}

	/// <summary>
	/// Holds profiles of the accounts found for the given transaction ids, with one device
	/// association token per found account.
	/// </summary>
	public class FindAccountsByTransactionsResponse : BackendResponse
	{
		public static readonly int FIND_ACCOUNTS_BY_TRANSACTIONS_VERSION = 1;
		public bool PlayersFound = false;
		public BackendPublicProfile[] PublicProfiles = null;
		public Dictionary<AccountId, string> DeviceAssociationTokens = null;

		public FindAccountsByTransactionsResponse(string responseText, BackendError error)
			: base(responseText, error, FIND_ACCOUNTS_BY_TRANSACTIONS_VERSION)
		{
			if (Success && Payload != null)
			{
				JsonDecoder decoder = new JsonDecoder(Payload);
				this.Decode(decoder);
			}
		}

		#region IDecodable

		public virtual void Decode(NetworkDecoder decoder)
		{
			PlayersFound = decoder.ReadBool("found");
			PublicProfiles = decoder.ReadArray<BackendPublicProfile>("public_profiles");
			// The token map is created before the section check, so a payload without the section
			// yields an empty dictionary rather than null.
			DeviceAssociationTokens = new Dictionary<AccountId, string>();
			if (decoder.ReadSection("device_association_tokens"))
			{
				foreach (BackendPublicProfile p in PublicProfiles)
				{
					// Inside the section each token is read under the account id's string form, so
					// profiles for accounts A and B read keys A and B and store them under each
					// profile's CertainAccountId.
					DeviceAssociationTokens[p.CertainAccountId] = decoder.ReadString(p.CertainAccountId.ToString());
				}
				decoder.CloseSection();
			}
		}
		#endregion
	}

	public class GetAssociationTokenResponse : BackendResponse
	{
		public static readonly int GET_ASSOCIATION_TOKEN_RESPONSE_VERSION = 1;
		public string DeviceAssociationToken = null;

		public GetAssociationTokenResponse(string responseText, BackendError error)
			: base(responseText, error, GET_ASSOCIATION_TOKEN_RESPONSE_VERSION)
		{
			// DeviceAssociationToken stays null when the call failed or returned no payload.
			if (Success && Payload != null)
			{
				JsonDecoder decoder = new JsonDecoder(Payload);
				this.Decode(decoder);
			}
		}

		#region IDecodable

		public virtual void Decode(NetworkDecoder decoder)
		{
			DeviceAssociationToken = decoder.ReadString("device_association_token");
		}
		#endregion
	}

	public class SetDisplayNameResponse : BackendResponse
	{
		public static readonly int BACKEND_SET_DISPLAY_NAME_VERSION = 1;
		public bool NameSet = false;
		public string Reason = null;

		public SetDisplayNameResponse(string responseText, BackendError error)
			: base(responseText, error, BACKEND_SET_DISPLAY_NAME_VERSION)
		{
			if (Success && Payload != null)
			{
				JsonDecoder decoder = new JsonDecoder(Payload);
				this.Decode(decoder);
			}
		}

		#region IDecodable

		public virtual void Decode(NetworkDecoder decoder)
		{
			NameSet = decoder.ReadBool("name_set");
			// Reason is read whether or not the name was set.
			Reason = decoder.ReadString("reason");
		}
		#endregion
	}

	public class UpdateDeckConfigResponse : BackendResponse
	{
		public static readonly int BACKEND_UPDATE_DECK_CONFIG_VERSION = 1;
		public bool ProfileUpdated = false;
		public string Reason = null;
		public BackendPublicProfile Profile = null;

		public UpdateDeckConfigResponse(string responseText, BackendError error)
			: base(responseText, error, BACKEND_UPDATE_DECK_CONFIG_VERSION)
		{
			if (Success && Payload != null)
			{
				JsonDecoder decoder = new JsonDecoder(Payload);
				this.Decode(decoder);
			}
		}

		#region IDecodable

		public virtual void Decode(NetworkDecoder decoder)
		{
			ProfileUpdated = decoder.ReadBool("profile_updated");
			Reason = decoder.ReadString("reason");

			// The profile is read only when the update succeeded; otherwise Profile stays null
			// while Reason still holds the server's explanation.
			if (ProfileUpdated)
			{
				Profile = decoder.Read<BackendPublicProfile>("profile");
			}
		}
		#endregion
	}

	/// <summary>
	/// Decodes inline in the constructor under response version 2, with readonly fields instead of
	/// a Decode method.
	/// </summary>
	public class NudgeOpponentResponse : BackendResponse
	{
		public readonly string Reason;
		public readonly bool Nudged;
		public readonly System.DateTimeOffset TimeForNudge;

		public NudgeOpponentResponse(string responseText, BackendError error)
			: base(responseText, error, 2)
		{
			// Gated on error == None rather than Success, so the payload is decoded whenever the
			// transport reported no error.
			if (error == BackendError.None)
			{
				var decoder = new JsonDecoder(Payload);

				Reason = decoder.ReadString("reason");
				Nudged = decoder.ReadBool("nudged");

				// The next allowed nudge time is parsed only for a refused nudge with reason
				// TooSoon; in any other case, or for a string DateTimeOffset.TryParse cannot read,
				// TimeForNudge stays default(DateTimeOffset).
				if (!Nudged && "TooSoon" == Reason)
				{
					System.DateTimeOffset.TryParse(decoder.ReadString("time_for_nudge"), out TimeForNudge);
				}
			}
		}
	}

	public class CreateChallengeResponse : BackendResponse
	{
		public readonly string Reason;
		public readonly bool Created;

		public CreateChallengeResponse(string responseText, BackendError error)
			: base(responseText, error, 2)
		{
			// Same gating as NudgeOpponentResponse: Reason and Created are read whenever the error
			// is None.
			if (error == BackendError.None)
			{
				var decoder = new JsonDecoder(Payload);

				Reason = decoder.ReadString("reason");
				Created = decoder.ReadBool("created");
			}
		}
	}

	public class GetGameListAvailableResponse : BackendResponse
	{
		internal GetGameListAvailableResponse(string responseText, BackendError error)
			: base(responseText, error, 1)
		{
			// Set first so a failed or empty response reports false.
			Available = false;

			if (Success && Payload != null)
			{
				object available = null;
				if (Payload.TryGetValue("available", out available))
				{
					// Only a boxed bool true counts: a missing key, a null value, or a non-bool
					// value such as the string "true" all leave Available false.
					Available = available as bool? == true;
				}
			}
		}

		public readonly bool Available;
	}

	public class GetGameChatMessagesResponse : BackendResponse
	{
		internal GetGameChatMessagesResponse(string responseText, BackendError error)
			: base(responseText, error, 1)
		{
			if (Success && Payload != null)
			{
				var decoder = new JsonDecoder(Payload);

				var chatMessages = decoder.ReadArray<BackendChatMessage>("messages");
				// The decoded array is copied into a list and wrapped read-only; on a failed
				// response ChatMessages stays null rather than empty.
				ChatMessages = chatMessages.ToList().AsReadOnly();
			}
		}

		internal readonly System.Collections.Generic.IEnumerable<BackendChatMessage> ChatMessages;
	}

	public class AddGameChatMessageResponse : BackendResponse
	{
		/// <summary>
		/// Adds no fields; only the base response state is available.
		/// </summary>
		internal AddGameChatMessageResponse(string responseText, BackendError error)
			: base(responseText, error, 1)
		{
		}
	}
	
	public class GetProductsResponse : BackendResponse
	{
		public readonly IEnumerable<BackendProduct> Products;
		public readonly Dictionary<string, BackendStorePage> Pages;
		/// <summary>
		/// Cost tables by cost id, each mapping a key of the form type.suffix, such as vc.2, to a
		/// BackendCost; CreateActualProducts builds variants from them.
		/// </summary>
		public readonly Dictionary<CostId, Dictionary<string, BackendCost>> Costs;
		public readonly Dictionary<string, ProductRestrictions> Restrictions;
		public readonly Dictionary<string, int> RecipeGoldCosts;
		public readonly Dictionary<string, BackendRecipe> Recipes;
		public readonly BackendBadgeList Badges;

		/// <summary>
		/// Sections are decoded in a fixed order: costs and restrictions come before products
		/// because CreateActualProducts reads Costs and passes Restrictions to each product's Init,
		/// and each dictionary is created even when its section is absent.
		/// </summary>
		internal GetProductsResponse(string responseText, BackendError error)
			: base(responseText, error, 1)
		{
			if (Success && Payload != null)
			{
				var decoder = new JsonDecoder(Payload);

				Costs = new Dictionary<CostId, Dictionary<string, BackendCost>>();
				if (decoder.ReadSection("costs"))
				{
					var costKeys = decoder.GetSectionKeys();
					foreach (var costKey in costKeys)
					{
						var costId = new CostId(costKey);
						Costs[costId] = new Dictionary<string, BackendCost>();
						if (decoder.ReadSection(costKey))
						{
							var subKeys = decoder.GetSectionKeys();
							foreach (var subKey in subKeys)
							{
								// The sub-key is copied onto the cost as its Name, so each
								// BackendCost carries the key it was listed under.
								Costs[costId][subKey] = decoder.Read<BackendCost>(subKey);
								Costs[costId][subKey].Name = subKey;
							}

							decoder.CloseSection();
						}
					}

					decoder.CloseSection();
				}

				Restrictions = new Dictionary<string, ProductRestrictions>();
				if (decoder.ReadSection("restrictions"))
				{
					var restrictionTypes = decoder.GetSectionKeys();
					foreach (var restrictionType in restrictionTypes)
					{
						Restrictions[restrictionType] = decoder.Read<ProductRestrictions>(restrictionType);
					}

					decoder.CloseSection();
				}

				// When the array comes back null no variants are built and Products stays null.
				Products = decoder.ReadArray<BackendProduct>("products");
				if (Products != null)
				{
					var finalProducts = new List<BackendProduct>();
					foreach (var product in Products)
					{
						CreateActualProducts(product, finalProducts);
					}
					// Concat is deferred, so enumeration walks the decoded products, now marked
					// non-purchasable where variants were made, and then the finished variant
					// list.
					Products = Products.Concat(finalProducts);
				}

				RecipeGoldCosts = new Dictionary<string, int>();
				if (decoder.ReadSection("recipe_costs"))
				{
					var costKeys = decoder.GetSectionKeys();
					foreach (var costKey in costKeys)
					{
						RecipeGoldCosts[costKey] = decoder.ReadInt(costKey);
					}

					decoder.CloseSection();
				}

				Recipes = new Dictionary<string, BackendRecipe>();
				if (decoder.ReadSection("recipes"))
				{
					var recipeKeys = decoder.GetSectionKeys();
					foreach (var recipeKey in recipeKeys)
					{
						if (decoder.ReadSection(recipeKey))
						{
							var recipeRarities = decoder.GetSectionKeys();
							foreach (var recipeRarity in recipeRarities)
							{
								// Recipes are flattened to one entry per rarity: item sword with
								// rarity rare gives key sword.rare, and ResultantItemId records
								// sword.
								string recipeId = string.Format("{0}.{1}", recipeKey, recipeRarity);
								Recipes[recipeId] = decoder.Read<BackendRecipe>(recipeRarity);
								Recipes[recipeId].ResultantItemId = recipeKey;
							}

							decoder.CloseSection();
						}
					}

					decoder.CloseSection();
				}

				// Both are created before the layout check, so a layout without a badges key
				// leaves an empty BackendBadgeList.
				Pages = new Dictionary<string, BackendStorePage>();
				Badges = new BackendBadgeList();
				if (decoder.ReadSection("store_layout"))
				{
					var pages = decoder.GetSectionKeys();

					foreach (var page in pages)
					{
						// The badges key is not a page: it becomes the badge list and is passed to
						// the news alerts, while every other key becomes a page that is given its
						// own key as path name.
						if (page == "badges")
						{
							Badges = decoder.Read<BackendBadgeList>(page);
							NewsManager.Instance.News.CreateBadgeAlertDict(Badges.BadgePaths);
						}
						else
						{
							Pages[page] = decoder.Read<BackendStorePage>(page);
							Pages[page].SetPagePathName(page);
						}
					}

					decoder.CloseSection();
				}
			}
		}

		/// <summary>
		/// Builds a response straight from a product list with no decoding; Pages, Costs,
		/// Restrictions, RecipeGoldCosts, Recipes and Badges stay null.
		/// </summary>
		internal GetProductsResponse(IEnumerable<BackendProduct> products)
		{
			Products = products;
		}

		/// <summary>
		/// Expands one catalog product into one variant per distinct cost suffix, appends the
		/// variants to productList and marks the source product non-purchasable.
		/// </summary>
		protected void CreateActualProducts(BackendProduct product, List<BackendProduct> productList)
		{
			// A product with no cost id, or whose cost id has no table in Costs, is returned
			// untouched: no variants and no nonpurchasable tag.
			if ((AlphanumericIdentifier)product.Cost == null)
			{
				return;
			}

			Dictionary<string, BackendCost> costs = null;
			if (!Costs.TryGetValue(product.Cost, out costs))
			{
				return;
			}

			// Set up the restrictions on the product.
			product.Init(Restrictions);

			// Variants are keyed by product id, so cost keys that share a suffix, such as vc.2 and
			// gold.2, fill one variant with two cost types.
			var listOfItems = new Dictionary<ProductId, BackendProduct>();
			foreach (var kvPair in costs)
			{
				/*
				 *  The key contains both the cost type (vc or gold) and the Count
				 *  VC_2 -> Type == vc    Count == 2
				 */
				var parts = kvPair.Key.Split(new Char[] { '.' });
				// For key vc.2 on product id pack, parts is [vc, 2] and the variant id is pack.2.
				var selectedProductId = new ProductId(string.Format("{0}.{1}", product.ProductId.ToString(), parts[1]));
				BackendProduct finalProduct;
				if (!listOfItems.TryGetValue(selectedProductId, out finalProduct))
				{
					finalProduct = product.Clone();
					finalProduct.ProductId = selectedProductId;

					// multiply all item counts
					int multiplier = 1;
					// Item counts are scaled only when the suffix parses as an integer: suffix 3
					// turns an item count of 5 into 15, while a non-numeric suffix leaves the
					// cloned items as they were.
					if (finalProduct.Items != null && int.TryParse(parts[1], out multiplier))
					{
						finalProduct.Items = finalProduct.Items.Select(bi =>
							{ 
								return new BackendItem(bi.ItemId, bi.Count * multiplier); 
							}).ToArray();
					}

					// Clear out the cost because its supposed to be an illegal price, but was required because the product has to have a cost
					finalProduct.Costs.Clear();

					// Each variant is made purchasable; the source product is tagged the opposite
					// way after the loop.
					finalProduct.Tags.Add("purchasable");
					finalProduct.Purchasable = true;

					listOfItems.Add(selectedProductId, finalProduct);
				}

				var costType = parts[0];

				// Each cost type gets its own array, replacing any earlier one of that type,
				// filled from the BackendCost's item-to-count pairs in enumeration order.
				finalProduct.Costs[costType] = new BackendItem[kvPair.Value.Costs.Count()];
				var i = 0;
				foreach (var pair in kvPair.Value.Costs)
				{
					finalProduct.Costs[costType][i] = new BackendItem(new ItemId(pair.Key), pair.Value);
					i += 1;
				}
				
				// Finally, after all that, fix the prices for money on sale.
				finalProduct.SetupOriginalCosts();

				// Acutally fix the costs here!
				float mult = 1.0f;
				// These start values are never applied: each is overwritten by TryGetValue, and
				// only a successful lookup uses the result.
				int additive = 1;
				// This pass runs after SetupOriginalCosts and adjusts every cost array on the
				// variant using the adder and multiplier found under costType, adder first: count
				// 10 with adder 2 and multiplier 0.75 becomes 12, then CeilToInt(9.0) gives 9.
				foreach(var pair in finalProduct.Costs)
				{
					foreach(var item in pair.Value)
					{
						int count = item.Count;
						if (finalProduct.CostAdders != null && finalProduct.CostAdders.TryGetValue(costType, out additive))
						{
							count += additive;
						}

						if (finalProduct.CostMultipliers != null && finalProduct.CostMultipliers.TryGetValue(costType, out mult))
						{
							count = (int)Mathf.CeilToInt(mult * count);
						}

						item.Count = count;
					}
				}
			}

			// Reached whenever a cost table exists, even an empty one that produced no variants.
			product.Tags.Add("nonpurchasable");
			product.Purchasable = false;

			// SetupDefinedCosts runs once per variant, after all its cost types are filled, and
			// then the variant joins productList.
			foreach (var item in listOfItems)
			{
				item.Value.SetupDefinedCosts();
				productList.Add(item.Value);
			}
		}
	}

	public class GetProductListAvailableResponse : BackendResponse
	{
		/// <summary>
		/// Reports no update without any response text or decoding.
		/// </summary>
		internal GetProductListAvailableResponse()
		{
			Available = false;
		}

		internal GetProductListAvailableResponse(string responseText, BackendError error)
			: base(responseText, error, 1)
		{
			if (Success && Payload != null)
			{
				var decoder = new JsonDecoder(Payload);

				// Stays false when the response failed or had no payload.
				Available = decoder.ReadBool("update_available");
			}
		}

		internal readonly bool Available;
	}

	public class DebugForceFailureResponse : BackendResponse
	{
		internal DebugForceFailureResponse(string responseText, BackendError error)
			: base(responseText, error, 1)
		{
		}
	}

	// == Methods ==============================================================

	public BackendImpl(string host, string protocolVersion)
	{
		// A null host is stored as an empty string; the protocol version is stored as given, null
		// included.
		m_Host = host ?? string.Empty;
		m_ProtocolVersion = protocolVersion;
	}

	internal abstract Backend.ServerType ServerType { get; }

	/// <summary>
	/// Each request below returns an IEnumerator, takes a blockUntilComplete flag and delivers its
	/// typed response through callback; subclasses implement all of them.
	/// </summary>
	public abstract IEnumerator CreateSession(
		SocialNetwork.Brand socialBrand,
		AccountId socialNetworkId,
		SessionId session,
		BackendPublicProfile profile,
		bool blockUntilComplete,
		Action<BackendAuthResponse>  callback
	);

	public abstract IEnumerator AddSocialNetwork(
		SocialNetwork.Brand network,
		AccountId networkId,
		string networkToken,
		SessionId session,
		bool blockUntilComplete,
		Action<AddSocialNetworkResponse>  callback
	);

	public abstract IEnumerator RemoveSocialNetwork(
		SocialNetwork.Brand network,
		AccountId networkId,
		string networkToken,
		SessionId session,
		bool blockUntilComplete,
		Action<RemoveSocialNetworkResponse>  callback
	);

	public abstract IEnumerator MoveSocialNetwork(
		SocialNetwork.Brand network,
		AccountId networkId,
		string networkToken,
		string associationToken,
		bool fromSession,  // true if the player has this account already loaded on another device
		SessionId session,
		bool blockUntilComplete,
		Action<BackendAuthResponse>  callback
	);

	public abstract IEnumerator MergePlayers(
		string associationToken,
		bool fromSession,  // true if the player has this account already loaded on another device
		SessionId session,
		bool blockUntilComplete,
		Action<BackendAuthResponse>  callback
	);

	public abstract IEnumerator FindAccountsByTransactions(
		string[] transactionIds,
		SessionId session,
		bool blockUntilComplete,
		Action<FindAccountsByTransactionsResponse> callback
	);

	public abstract IEnumerator GetAssociationToken(
		SessionId session,
		bool blockUntilComplete,
		Action<GetAssociationTokenResponse>  callback
	);

	public abstract IEnumerator AssociateDeviceWithPlayerToken(
		string deviceAssociationToken,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendAuthResponse> callback
	);

	public abstract IEnumerator AssociateDevice(
		string deviceAssociationToken,
		AccountId associatedPlayerId,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendAuthResponse> callback
	);

	public abstract IEnumerator DisassociateDevice(
		SessionId session,
		bool blockUntilComplete,
		Action<BackendAuthResponse> callback
	);

	public abstract IEnumerator SetDisplayName(
		string displayName,
		SessionId session,
		bool blockUntilComplete,
		Action<SetDisplayNameResponse>  callback
	);

	public abstract IEnumerator UpdateDeckConfig(
		ItemId avatarId,
		DeckConfig deckConfig,
		SessionId session,
		bool blockUntilComplete,
		Action<UpdateDeckConfigResponse> callback
	);

	public abstract IEnumerator CreateGame(
		LadderRequestId[] ladderRequests,
		MapId mapId,
		int pointsToWin,
		GameDefinition gameDef,
		BackendAchievementProgress achievementProgress,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendGameResponse>  callback
	);

	public abstract IEnumerator NudgeOpponent(
		BackendPlayer opponent,
		SessionId session,
		bool blockUntilComplete,
		Action<NudgeOpponentResponse> callback
	);

	public abstract IEnumerator CreateChallenge(
		BackendPlayer opponent,
		BackendPlayer localPlayer,
		BackendGameType gameType,
		bool isFriendChallenge,
		SessionId session,
		bool blockUntilComplete,
		Action<CreateChallengeResponse> callback
	);

	public abstract IEnumerator AcceptChallenge(
		ChallengeRequestId challengeId,
		BackendPlayer localPlayer,
		MapId mapId,
		int pointsToWin,
		GameDefinition gameDef,
		BackendAchievementProgress achievementProgress,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendGameResponse>  callback
	);

	public abstract IEnumerator DeclineChallenge(
		ChallengeRequestId challengeId,
		SessionId sessionId,
		bool blockUntilComplete,
		Action<BackendDeclineChallengeResponse> callback
	);

	public abstract IEnumerator GetGameListAvailable(SessionId session, bool blockUntilComplete, Action<GetGameListAvailableResponse> callback);
	/// <summary>
	/// GetGameList and GetProductsList take ignoreNoInternetConnectionError, the same flag
	/// HandleBackendRESTErrorState uses to keep a lost connection from escalating the session
	/// state.
	/// </summary>
	public abstract IEnumerator GetGameList(SessionId session, bool ignoreNoInternetConnectionError, bool blockUntilComplete, Action<BackendGames> callback);

	public abstract IEnumerator GetGame(
		SessionId session,
		GameId gameId,
		System.DateTimeOffset lastKnownUpdate,
		bool blockUntilComplete,
		Action<BackendGameResponse>  callback
	);

	public abstract IEnumerator UpdateGame(
		GameDefinition gameDefinition,
		BackendGameHeader gameHeader,
		BackendPlayer latestLocalPlayerData,
		BackendGameStatus status,
		BackendAchievementProgress achievementProgress,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendGameResponse>  callback
	);

	public abstract IEnumerator SurrenderGame(
		GameId gameId,
		BackendAchievementProgress achievementProgress,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendGameResponse>  callback
	);

	public abstract IEnumerator FindLadderMatch(
		BackendPlayer requester,
		BackendGameType gameType,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendLadderMatch> callback
	);

	public abstract IEnumerator RemoveLadderMatch(
		LadderRequestId ladderRequest,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendRemoveLadderMatchResponse> callback
	);

	public abstract IEnumerator GetGameChatMessages(
		GameId gameId,
		int skipCount,
		SessionId session,
		bool blockUntilComplete,
		Action<GetGameChatMessagesResponse> callback
	);

	public abstract IEnumerator AddGameChatMessage(
		GameId gameId,
		string message,
		SessionId session,
		bool blockUntilComplete,
		Action<AddGameChatMessageResponse> callback
	);

	public abstract IEnumerator UpdateAchievements(
		SessionId session,
		Dictionary<string, System.Object> counters,
		Dictionary<string, System.Object> progress,
		bool blockUntilComplete,
		Action<BackendAchievementRewards> callback
	);

	public abstract IEnumerator GetProductsList(SessionId session, bool ignoreNoInternetConnectionError, bool blockUntilComplete, Action<GetProductsResponse> callback);
	public abstract IEnumerator GetProductListAvailable(SessionId session, bool blockUntilComplete, Action<GetProductListAvailableResponse> callback);

	public abstract IEnumerator PurchaseProduct(
		ProductId productId,
		int quantity,
		VirtualCurrency costType,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendPurchaseResponse> callback
	);

	public abstract IEnumerator RedeemCoupon(
		string couponId,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendPurchaseResponse> callback
	);

	public abstract IEnumerator RedeemProduct(
		string receipt,
		ProductId productId,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendPurchaseResponse> callback
	);

	public abstract IEnumerator SetClientValue(
		string key,
		int value,
		SessionId session,
		bool blockUntilComplete,
		Action<BackendPurchaseResponse> callback
	);

	public abstract IEnumerator GetLeaderboard(
		SessionId session,
		bool blockUntilComplete,
		Action<BackendLeaderboard>  callback
	);

	public abstract IEnumerator ClearNotifications(
		SessionId session,
		bool blockUntilComplete,
		Action<JsonResponse> callback
	);

	public abstract IEnumerator Acknowledge(
		SessionId session,
		string ackToken,
		bool blockUntilComplete,
		Action<JsonResponse> callback
	);

	public abstract IEnumerator DebugForceFailure(
		string method,
		int failureValue,
		SessionId session,
		bool blockUntilComplete,
		Action<DebugForceFailureResponse> callback
	);

	// == Statics === Private implementations ==================================

	protected static T HandleBackendRESTErrorState<T>(string responseData, BackendError error, bool ignoreNoInternetConnectionError, Func<string, BackendError, T> callback)
	{
		// Any error other than None is logged before it is mapped.
		if (error != BackendError.None)
		{
			Debug.Log(string.Concat("HandleBackendRESTErrorState: error: ", error));
		}

		// set the game session state
		GameSession.SessionState newState = GameSession.SessionState.OK;
		// None and BadRequest leave the state at OK; InvalidSessionOrPlayer asks for
		// reauthentication; ParsingFailed, WrongVersion and InvalidatedSession invalidate the
		// session; Unknown and every other value, InternetConnectionFailed included, mark the
		// network call as failed.
		switch (error)
		{
			case BackendError.None:
				break;
			case BackendError.BadRequest:
				break;
			case BackendError.InvalidSessionOrPlayer:
				newState = GameSession.SessionState.ReauthenticateUser;
				break;
			case BackendError.ParsingFailed:
			case BackendError.WrongVersion:
			case BackendError.InvalidatedSession:
				newState = GameSession.SessionState.SessionInvalid;
				break;
			case BackendError.Unknown:
			default:
				newState = GameSession.SessionState.NetworkCallFailed;
				break;
		}

		
		// Escalation is skipped only when the caller chose to ignore a lost connection and the
		// error is exactly InternetConnectionFailed; every other case escalates, OK included for a
		// clean response.
		if( !ignoreNoInternetConnectionError || error != BackendError.InternetConnectionFailed)
		{
			GameSession.EscalateSessionState(newState, error);
		}

		// The factory runs whatever the error, so a response object is built in every case and
		// receives the error itself.
		return callback(responseData, error);
	}

	// == Members ==============================================================

	protected readonly string m_Host = string.Empty;
	/// <summary>
	/// Both are readonly, set only by the constructor, and protected for subclasses.
	/// </summary>
	protected readonly string m_ProtocolVersion = string.Empty;
}
