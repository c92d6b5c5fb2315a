/*
 * Implements the backend interface locally, without any network traffic. Session creation succeeds
 * at once with a guest session and either the given profile or one built from the bundled offline
 * items resource. Achievements echo the current profile, and the product list comes from the disk
 * cache or a bundled resource. Nearly every other operation immediately hands its callback a
 * response carrying BadRequest, and two complete without calling back at all. Each method is an
 * iterator, so nothing runs, not even the callback, until the caller starts or advances the
 * returned enumerator.
 */
using System;
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OfflineBackend : BackendImpl
{
    /// <summary>
    /// Host and protocol version are handed to BackendImpl unchanged; this class adds no state of
    /// its own.
    /// </summary>
    public OfflineBackend(string host, string protocolVersion)
        : base(host, protocolVersion)
    {
    }

    internal override Backend.ServerType ServerType { get { return Backend.ServerType.Offline; } }

    /// <summary>
    /// One entry of the "starting_items" array in the offline items resource, decoded through
    /// NetworkDecoder and checked through IValidatable.
    /// </summary>
    public class StartingItem : IValidatable, IDecodable, IVersioned
    {
        public int Count;
        public string ItemId;

        public StartingItem() { ; }

        bool IValidatable.Valid()
        {
            // Zero counts pass and negatives fail; an item id that is null or empty fails
            // regardless of count, e.g. Count 0 with id "x" is valid while Count 3 with an empty
            // id is not.
            bool result = 0 <= Count && !string.IsNullOrEmpty(ItemId);
            return result;
        }

        public void Decode(NetworkDecoder decoder)
        {
            int version = decoder.ReadVersion();
            // Version 1 and -1 are read the same way; any other version leaves Count at 0 and
            // ItemId null, which Valid then rejects.
            if (version == 1 || version == -1)
            {
                Count = decoder.ReadInt("count");
                ItemId = decoder.ReadString("item_id");
            }
        }

        public bool IsVersioned(out int version)
        {
            // Reports no explicit version, with -1 as the out value.
            version = -1;
            return false;
        }
    }

    /// <summary>
    /// Builds a fresh guest profile from the JSON resource: random display name, avatar from
    /// "starting_avatar_id", zero wins and losses, and an inventory filled from the starting items.
    /// </summary>
    public static BackendPublicProfile GenerateDefaultBackendPublicProfile()
    {
        // If the resource is missing or not a TextAsset, textAsset is null and the next line
        // throws a NullReferenceException, which this method does not catch.
        var textAsset = Resources.Load("Shared/offline_items_json") as TextAsset;
        JsonReader reader = new JsonReader(textAsset.text);
        JsonDecoder decoder = new JsonDecoder(reader.Deserialize<Dictionary<string, object>>());

        var startingItems = decoder.ReadArray<StartingItem>("starting_items");

        var profile = new BackendPublicProfile();
        profile.CertainAccountId = AccountId.Default;
        profile.DisplayName = PickRandomName();
        profile.AvatarId = new ItemId(decoder.ReadString("starting_avatar_id"));
        profile.Wins = 0;
        profile.Losses = 0;
        profile.Inventory = new Dictionary<ItemId, BackendItem>();

        // Each starting item becomes a BackendItem keyed by its ItemId; the indexer assignment
        // means a repeated id keeps only its last entry, e.g. two entries for one id with counts 2
        // then 5 leave a single item with count 5.
        BackendItem[] items = Array.ConvertAll<StartingItem, BackendItem>(startingItems, input => new BackendItem(new ItemId(input.ItemId), input.Count));
        foreach (var i in items)
        {
            profile.Inventory[i.ItemId] = i;
        }
        return profile;
    }

    public override IEnumerator CreateSession(SocialNetwork.Brand socialBrand, AccountId socialNetworkId, SessionId session, BackendPublicProfile profile, bool blockUntilComplete, Action<BackendAuthResponse> callback)
    {
        // The session id is always the fixed "Guest" value and the account id is the last one
        // stored in player settings; the social-network, account and session arguments do not
        // affect the result.
        var response = new BackendAuthResponse(new SessionId("Guest"),
            PlayerGameSettingsManager.Instance.LastAccountId, false, false, BackendError.None);

        // A caller-supplied profile is returned as given; only a null profile triggers loading the
        // default from resources.
        if (profile != null)
        {
            response.Profile = profile;
        }
        else
        {
            response.Profile = GenerateDefaultBackendPublicProfile();
        }
        // The callback runs synchronously inside the first MoveNext, so it has fired by the time
        // the enumerator reports it is finished.
        callback(response);
        yield break;
    }

    private static string PickRandomName()
    {
        string name = PirateNameGenerator.GenerateCompletelyRandomName(PirateNameGenerator.PirateSex.Invalid);
        // Only an exact empty string is replaced by "Matey"; a null name from the generator would
        // be returned as null.
        if (name == string.Empty)
        {
            name = "Matey";
        }
        return name;
    }

    public override IEnumerator AddSocialNetwork(SocialNetwork.Brand network, AccountId networkId, string networkToken, SessionId session, bool blockUntilComplete, Action<AddSocialNetworkResponse> callback)
    {
        // Social-network linking always answers BadRequest with null content; the same pattern
        // covers the other account operations below.
        var response = new AddSocialNetworkResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator RemoveSocialNetwork(SocialNetwork.Brand network, AccountId networkId, string networkToken, SessionId session, bool blockUntilComplete, Action<RemoveSocialNetworkResponse> callback)
    {
        var response = new RemoveSocialNetworkResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator MoveSocialNetwork(SocialNetwork.Brand network, AccountId networkId, string networkToken, string associationToken, bool fromSession, SessionId session, bool blockUntilComplete, Action<BackendAuthResponse> callback)
    {
        // The (string) cast selects the string-content constructor overload for the null argument.
        var response = new BackendAuthResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator MergePlayers(string associationToken, bool fromSession, SessionId session, bool blockUntilComplete, Action<BackendAuthResponse> callback)
    {
        var response = new BackendAuthResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator FindAccountsByTransactions(string[] transactionIds, SessionId session, bool blockUntilComplete, Action<FindAccountsByTransactionsResponse> callback)
    {
        var response = new FindAccountsByTransactionsResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator GetAssociationToken(SessionId session, bool blockUntilComplete, Action<GetAssociationTokenResponse> callback)
    {
        var response = new GetAssociationTokenResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator AssociateDeviceWithPlayerToken(string deviceAssociationToken, SessionId session, bool blockUntilComplete, Action<BackendAuthResponse> callback)
    {
        // Device association, like the moves and merges above, always yields a BadRequest auth
        // response, the same error a non-OK server status maps to in CoroutineWebRequest.
        var response = new BackendAuthResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator AssociateDevice(string deviceAssociationToken, AccountId associatedPlayerId, SessionId session, bool blockUntilComplete, Action<BackendAuthResponse> callback)
    {
        var response = new BackendAuthResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator DisassociateDevice(SessionId session, bool blockUntilComplete, Action<BackendAuthResponse> callback)
    {
        var response = new BackendAuthResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    /// <summary>
    /// Display name and deck changes are answered with BadRequest, so any change made while offline
    /// is not confirmed by this backend.
    /// </summary>
    public override IEnumerator SetDisplayName(string displayName, SessionId session, bool blockUntilComplete, Action<SetDisplayNameResponse> callback)
    {
        var response = new SetDisplayNameResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator UpdateDeckConfig(ItemId avatarId, DeckConfig deckConfig, SessionId session, bool blockUntilComplete, Action<UpdateDeckConfigResponse> callback)
    {
        var response = new UpdateDeckConfigResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    /// <summary>
    /// Online game creation, nudges and challenges all report BadRequest; none of the game or
    /// ladder arguments are read.
    /// </summary>
    public override IEnumerator CreateGame(LadderRequestId[] ladderRequests, MapId mapId, int pointsToWin, GameDefinition gameDef, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, Action<BackendGameResponse> callback)
    {
        var response = new BackendGameResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator NudgeOpponent(BackendPlayer opponent, SessionId session, bool blockUntilComplete, Action<NudgeOpponentResponse> callback)
    {
        var response = new NudgeOpponentResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator CreateChallenge(BackendPlayer opponent, BackendPlayer localPlayer, BackendGameType gameType, bool isFriendChallenge, SessionId session, bool blockUntilComplete, Action<CreateChallengeResponse> callback)
    {
        var response = new CreateChallengeResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator AcceptChallenge(ChallengeRequestId challengeId, BackendPlayer localPlayer, MapId mapId, int pointsToWin, GameDefinition gameDef, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, Action<BackendGameResponse> callback)
    {
        var response = new BackendGameResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    /// <summary>
    /// Uses the same (string) cast as the auth responses to choose the string-content constructor.
    /// </summary>
    public override IEnumerator DeclineChallenge(ChallengeRequestId challengeId, SessionId sessionId, bool blockUntilComplete, Action<BackendDeclineChallengeResponse> callback)
    {
        var response = new BackendDeclineChallengeResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator GetGameListAvailable(SessionId session, bool blockUntilComplete, Action<GetGameListAvailableResponse> callback)
    {
        var response = new GetGameListAvailableResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    /// <summary>
    /// The BackendGames result is built inline and passed straight to the callback, still with
    /// BadRequest.
    /// </summary>
    public override IEnumerator GetGameList(SessionId session, bool ignoreError, bool blockUntilComplete, Action<BackendGames> callback)
    {
        callback(new BackendGames(null, BackendError.BadRequest));
        yield break;
    }

    /// <summary>
    /// Fetching, updating and surrendering a game all answer BadRequest, regardless of
    /// lastKnownUpdate or status.
    /// </summary>
    public override IEnumerator GetGame(SessionId session, GameId gameId, DateTimeOffset lastKnownUpdate, bool blockUntilComplete, Action<BackendGameResponse> callback)
    {
        var response = new BackendGameResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator UpdateGame(GameDefinition gameDefinition, BackendGameHeader gameHeader, BackendPlayer latestLocalPlayerData, BackendGameStatus status, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, Action<BackendGameResponse> callback)
    {
        var response = new BackendGameResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator SurrenderGame(GameId gameId, BackendAchievementProgress achievementProgress, SessionId session, bool blockUntilComplete, Action<BackendGameResponse> callback)
    {
        var response = new BackendGameResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    /// <summary>
    /// Ladder matching and its removal answer BadRequest, as do the chat calls below.
    /// </summary>
    public override IEnumerator FindLadderMatch(BackendPlayer requester, BackendGameType gameType, SessionId session, bool blockUntilComplete, Action<BackendLadderMatch> callback)
    {
        var response = new BackendLadderMatch((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator RemoveLadderMatch(LadderRequestId ladderRequestId, SessionId session, bool blockUntilComplete, Action<BackendRemoveLadderMatchResponse> callback)
    {
        var response = new BackendRemoveLadderMatchResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator GetGameChatMessages(GameId gameId, int skipCount, SessionId session, bool blockUntilComplete, Action<GetGameChatMessagesResponse> callback)
    {
        var response = new GetGameChatMessagesResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator AddGameChatMessage(GameId gameId, string message, SessionId session, bool blockUntilComplete, Action<AddGameChatMessageResponse> callback)
    {
        var response = new AddGameChatMessageResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator UpdateAchievements(SessionId session, Dictionary<string, object> counters, Dictionary<string, object> progress, bool blockUntilComplete, Action<BackendAchievementRewards> callback)
    {
        // The only result content is MyProfile, taken from Clone() of the current session profile;
        // counters and progress are not read, and GameSession.Profile must be non-null or this
        // throws before the callback.
        BackendAchievementRewards response = null;
        response = new BackendAchievementRewards();
        response.MyProfile = GameSession.Profile.Backend.Clone();
        callback(response);
        yield break;
    }

    public override IEnumerator GetProductsList(SessionId session, bool ignoreNoInternetConnectionError, bool blockUntilComplete, Action<GetProductsResponse> callback)
    {
        // Starts from an empty product array, which is what the callback receives if loading below
        // throws.
        var response = new GetProductsResponse(new BackendProduct[0]);
        try
        {
            // The disk cache is tried first; its text representation is used as the encoded
            // product list when an entry exists.
            var cacheFile = DiskCache.Load<AlphanumericIdentifier>(AccountId.Default, "Products", DiskCache.Category.NotRetainedAfterUpdate);
            string encodedProducts;

            if (cacheFile != null)
            {
                encodedProducts = cacheFile.ToString();
            }
            else
            {
                // Without a cache entry the bundled products resource is used; a missing resource
                // makes the cast yield null and .text throw, and a non-TextAsset throws on the
                // cast, both caught below.
                encodedProducts = ((TextAsset)Resources.Load("products_json")).text;
            }
            response = new GetProductsResponse(encodedProducts, BackendError.None);
        }
        catch (Exception e)
        {
            // Any failure is only logged, and execution continues to deliver the empty default
            // response.
            UnityEngine.Debug.LogError(e.Message + e.StackTrace);
        }

        callback(response);
        yield break;
    }

    public override IEnumerator GetProductListAvailable(SessionId session, bool blockUntilComplete, Action<GetProductListAvailableResponse> callback)
    {
        // Built with the parameterless constructor, like the achievement rewards above, so its
        // error state is whatever that constructor sets.
        var response = new GetProductListAvailableResponse();
        callback(response);
        yield break;
    }

    public override IEnumerator PurchaseProduct(ProductId productId, int quantity, VirtualCurrency costType, SessionId session, bool blockUntilComplete, Action<BackendPurchaseResponse> callback)
    {
        // Purchases, coupon and receipt redemption and client values all answer BadRequest through
        // BackendPurchaseResponse.
        var response = new BackendPurchaseResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator RedeemCoupon(string couponId, SessionId session, bool blockUntilComplete, Action<BackendPurchaseResponse> callback)
    {
        var response = new BackendPurchaseResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator RedeemProduct(string receipt, ProductId productId, SessionId session, bool blockUntilComplete, Action<BackendPurchaseResponse> callback)
    {
        var response = new BackendPurchaseResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator SetClientValue(string key, int value, SessionId session, bool blockUntilComplete, Action<BackendPurchaseResponse> callback)
    {
        var response = new BackendPurchaseResponse((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator GetLeaderboard(SessionId session, bool blockUntilComplete, Action<BackendLeaderboard> callback)
    {
        // The leaderboard likewise reports BadRequest.
        BackendLeaderboard response = new BackendLeaderboard((string)null, BackendError.BadRequest);
        callback(response);
        yield break;
    }

    public override IEnumerator ClearNotifications(SessionId session, bool blockUntilComplete, Action<JsonResponse> callback)
    {
        // Ends without calling the callback, so a caller waiting on a JsonResponse gets none;
        // Acknowledge below behaves the same.
        yield break;
    }

    public override IEnumerator Acknowledge(SessionId session, string ackToken, bool blockUntilComplete, Action<JsonResponse> callback)
    {
        yield break;
    }

    public override IEnumerator DebugForceFailure(string method, int failureValue, SessionId session, bool blockUntilComplete, Action<DebugForceFailureResponse> callback)
    {
        // Forced debug failures are not simulated here; the call just reports BadRequest.
        var response = new DebugForceFailureResponse(null, BackendError.BadRequest);
        callback(response);
        yield break;
    }
}
