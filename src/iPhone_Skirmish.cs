/*
 * Declares enums, constant tables and interfaces shared across the game. These cover achievement
 * and game-mode identifiers, backend, purchase and currency codes, tile and movement flags, and
 * sprite and card ID strings. The interfaces are the contracts that abilities, selectable objects,
 * stat providers, validators, product restrictions and social-network logins implement. Nothing
 * here holds state or runs logic; the values matter only because other code compares or combines
 * them. Several enums rely on implicit numbering or bit flags, so reordering or inserting members
 * changes the numbers other code sees.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Hashtable = System.Collections.Hashtable;

/// <summary>
/// Only APPRENTICE is numbered explicitly; each later member takes the previous value plus one, so
/// CRAFTY_CORSAIR is 1 and AHOY_MATEY is 2, and inserting a member shifts every value after it.
/// </summary>
public enum AchievementEnum
{
	// GENERIC
	APPRENTICE = 0,
	CRAFTY_CORSAIR,
	AHOY_MATEY,

	SHARP_LOOKOUT,
	WALK_THE_PLANK,
	ARR,

	JOLLY_ROGER,
	RAPSCALLION,

	CLOSE_CALL,
	OLD_SALT,
	SHUT_OUT,

	BOOTY_BRAG,
	RUN_A_SHOT_ACROSS_THE_BOW,
	PIRATE_FRIENDS_FOREVER,

	BRETHREN_OF_THE_COAST,
	WITH_FRIENDS_LIKE_THESE,
	KEELHAULIN,

	WHERE_THE_WIND_TAKES_ME,
	HANG_IM_FROM_THE_YARDARM,
	ARMED_TO_THE_TEETH,
	DEAD_MEN_TELL_NO_TALES,
	STOCKED_ARMORY,
	
	THAR_SHE_BLOWS,
	GET_OFF_ME_BOOTY,
	SHIPWRECKED,
	FINISH_HIM,
	MULTITASKING,
	
	DAS_BOOTY,
	SUPPLY_DROP,
	RAGING_TYPHOON,
	BROADSIDE,
	SILENT_RUNNING,

	WITH_GREAT_POWER,
	SLOOP_RACE,
	SINKING_OF_THE_TITANIC,
	DRINKS_ON_THE_HOUSE,
	ALL_YOUR_BASE,
	
	ITS_A_TRAP,
	SET_SAIL,
	SMOOTH_SAILOR,
	CAPN_ON_DECK,
	OLD_MAN_AND_THE_SEA,
	BOOTY_DOMINATION,
	BOOST_ME_UP,
	ADAPT_AND_OVERCOME,
	CIRCUMNAVIGATION,
	THE_CALL_OF_BOOTY,
	
	THATS_MINE,
	FIRE_IN_THE_HOLE,
	WALKING_AWAY_SLOWLY,
};

/// <summary>
/// None is 0, so a default ActionExecutorType means no executor.
/// </summary>
public enum ActionExecutorType
{
	None,
	Entity,
	Tile,
	Card,
	Avatar,
}

/// <summary>
/// Unknown is 0 and None is 1, so a default or uninitialised BackendError reads as Unknown rather
/// than as no error.
/// </summary>
public enum BackendError
{
	Unknown,
	None,
	InternetConnectionFailed,
	BadRequest,
	ParsingFailed,
	WrongVersion,
	AppIsNotAllowed,
	BackendServerUnresponsive,
	AuthNetworkCredentials,
	InvalidSessionOrPlayer,
	InvalidatedSession,
}

/// <summary>
/// Unknown is 0, so a default status reads as Unknown rather than Open.
/// </summary>
public enum BackendGameStatus
{
	Unknown,
	Open,
	Ended,
	Surrendered,
	Declined,
	WaitingForRankedMatch,
}

public enum BackendGameType
{
	DefaultAsync,
	TimedAsync,
}

public enum BackendItemType
{
	Unknown,

	//Virtual currency
	Gold,
	Gem,

	//Cards
	Faction,
	Avatar,
	Card,
	
	Flag,
	Prize,
	Deck,
	Booster,
}

/// <summary>
/// Sprite names for buttons, checkboxes and other widgets, gathered as constants so every use
/// shares one spelling.
/// </summary>
public static class ButtonSpriteNames
{
	public const string SurrenderSprite = "Button_Surrender";
	public const string TrashSprite = "Button_Trash";
	public const string ReplaySprite = "Button_Replay";
	public const string NewGameSprite = "Button_NewGame";
	public const string CloseSprite =	"Button_Exit";
	public const string PlaySprite	= "Button_Play";
	public const string NextSprite	= "Button_Next";
	public const string NudgeSprite	= "Button_Nudge";
	public const string HomeSprite	= "Button_Home";
	public const string HelpSprite = "Button_Help";
	public const string UndoSprite = "HUD_Undo";

	public const string GamesListSprite	= "Button_GamesList";

	// menu
	public const string Checkbox_Checked = "fe_button_checkbox_checked";
	public const string Checkbox_Unchecked = "fe_button_checkbox_unchecked";
	
	public const string Whirligig = "Whirly-gig";
}

public enum ComboAbilityType
{
	None,
	Move,
	Push,
	Damage,
	Flying,
	Finisher
}

public enum CurveType
{
	Logarithmic,
	Linear
}

/// <summary>
/// Each named person member owns one distinct bit, so members combine with | into a mask; Nobody is
/// the empty mask and Everybody sets all 64 bits, so a mask test against Everybody matches any
/// member.
/// </summary>
[Flags]
enum Developer : ulong
{
	Nobody = 0UL,
	
	[Workstations("WORKSTATION01")]
	Cleaveland = 1UL,
	
	[Workstations("WORKSTATION02")]
	Sstevens = 2UL,

	[Workstations("WORKSTATION03")]
	Pisaac = 4UL,

	[Workstations("WORKSTATION04")]
	Dmidgley = 8UL,
	
	[Workstations("WORKSTATION05")]
	JLyons = 16UL,

	[Workstations("WORKSTATION06")]
	MMcShaffry = 32UL,
	
	[Workstations("WORKSTATION07")]
	Stefan = 64UL,
	
	[Workstations("WORKSTATION08")]
	Casey = 128UL,

	[Workstations("WORKSTATION09")]
	BMauer = 256UL,

	[Workstations("WORKSTATION10")]
	BHudson = 512UL,

	SGreen = 1024UL,

	[Workstations("WORKSTATION11", "WORKSTATION12")]
	WWalker = 2048UL,

	Everybody	= ulong.MaxValue,
} 

/// <summary>
/// None is 0, so a default GameModeEnum is None.
/// </summary>
public enum GameModeEnum
{
	None = 0,
	PassAndPlay,
	RankedMatch,
	FriendMatch,
	Tutorial,
	Replay,
	Skirmish,
	Validate,
	AITest,
	Campaign
}

/// <summary>
/// Values are stored as a byte, and adding 3 modulo 6 gives the opposite side: South 0 and North 3,
/// SouthEast 1 and NorthWest 4, NorthEast 2 and SouthWest 5.
/// </summary>
public enum HexDirection : byte
{
	South = 0,
	SouthEast = 1,
	NorthEast = 2,
	North = 3,
	NorthWest = 4,
	SouthWest = 5,
}

public interface IAbility
{
	bool CanPerformAbility();
	GameActionBundle PerformAction(BaseTile location);

	uint GetActionExecutorTokenCRC();
}

public interface IAttributeInfo
{
	string GetAttribute();
}

public interface IDamageInfo : IStatInfo
{
	int GetDamageBase();
	int GetDamageTotal();
}

public interface IEntityAction
{
	int PrimaryEntityID { get; }
}

public interface IEntityValidator
{
	bool ValidateEntity(BaseEntity entity);
}

/// <summary>
/// Yields metric parameters paired with their values as an enumerable that the caller walks.
/// </summary>
internal interface IGoogleMetricProvider
{
	IEnumerable<KeyValuePair<Measurement.Parameter,object>> GetEntries();
}

public interface IHealthInfo : IStatInfo
{
	int GetHealthBase();
	int GetHealthTotal();
	int GetHealthCurrent();
}

public interface IMapData
{
	MapId Map { get; set; }
}

public interface IMoveAction : IEntityAction
{
	int StartTileIndex { get; }
	int EndTileIndex { get; }
}

public interface IMoveInfo : IStatInfo
{
	int GetMoveBase();
	int GetMoveTotal();
}

public interface IPersistantCurseAbility
{
	int GetNumberOfTurns();
}

/// <summary>
/// MeetsRestriction answers true or false for a BackendPublicProfile against the BackendProduct
/// given to Init; Clone returns another IProductRestriction.
/// </summary>
public interface IProductRestriction
{
	bool MeetsRestriction(BackendPublicProfile profile);
	void Init(BackendProduct associatedProduct);
	string GetPrettyPrintString();
	
	IProductRestriction Clone();
}

/// <summary>
/// Besides base and total push, CanPushType reports per MovementType whether a target of that kind
/// can be pushed.
/// </summary>
public interface IPushInfo : IStatInfo
{
	int GetPushBase();
	int GetPushTotal();
	bool CanPushType(MovementType movementType);
}

public interface IRangeInfo : IStatInfo
{
	int GetRangeBase();
	int GetRangeTotal();
}

public enum ISOCurrency
{
	UNKNOWN,
	USD,
	AED,
	ARS,
	AUD,
	BGN,
	BOB,
	BRL,
	CAD,
	CHF,
	CLP,
	CNY,
	COP,
	CZK,
	DKK,
	EGP,
	EUR,
	FRF,
	GBP,
	HKD,
	HRK,
	HUF,
	IDR,
	ILS,
	INR,
	JPY,
	KRW,
	LTL,
	MAD,
	MXN,
	MYR,
	NOK,
	NZD,
	PEN,
	PHP,
	PKR,
	PLN,
	RON,
	RSD,
	RUB,
	SAR,
	SEK,
	SGD,
	THB,
	TRL,
	TWD,
	UAH,
	VEF,
	VND,
	ZAR
}

/// <summary>
/// GetActions and GetAbilities both take a predicate over IUserAbility, so callers choose which
/// abilities are returned.
/// </summary>
public interface ISelectable
{
	void Select();
	void Deselect();

	GameActionBundle Click(BaseTile tile);

	bool CanPerformAbilities();
	bool CanPerformAbilityOnTile(BaseTile tile);
	
	List<ActionUseInstance> GetActions(Func<IUserAbility, bool> validator);
	IEnumerable<IUserAbility> GetAbilities(Func<IUserAbility, bool> validator);
}

/// <summary>
/// Login, Logout and EnumerateSocialContacts return IEnumerator, so their work advances only as the
/// caller iterates them. Login and Logout report back through the string callback, and
/// GetSocialContacts filters contacts by the given requirement array.
/// </summary>
public interface ISocialNetwork
{
	SocialNetwork.Brand GetBrand();
	string GetBrandName();
	
	IEnumerator Login(string cachedAuthenticationToken, Action<string> completionHandler);
	bool CanLogout();
	IEnumerator Logout(Action<string> completionHandler);
	void UpdateAchievements();
	bool Active();
	
	string GetAccessToken();
	string GetUsername();
	AccountId GetAccountId();
	Texture2D GetProfilePicture();
	
	IEnumerator EnumerateSocialContacts();
	List<BackendFriend> GetSocialContacts(SocialNetwork.ContactsFilterParameter[] requirements);
}

public interface IStatCategoryInfo : IStatInfo
{
	BaseObject.Category GetStatCategory();
	int GetStatAmount();
}

public interface ISupportAction : IEntityAction
{
	int SupportingEntityID { get; }
}

public interface ITileValidator
{
	bool ValidateTile(BaseTile tile, int teamIndex);
}

public interface ITriggeredAbility : IAbility
{
	int Priority { get; }
}

/// <summary>
/// GetTargets picks targets from a caller-supplied set of tiles. ShouldAIBranch and
/// GetAIBonusPoints take PossibleMove data for AI decisions, and ActionPointCost gives the
/// ability's cost as an int.
/// </summary>
public interface IUserAbility : IAbility
{
	IEnumerable<BaseTile> GetTargets(HashSet<BaseTile> targetTiles);
	GameObject GetIndicator();
	
	int ActionPointCost { get; }
	ISelectable Selectable { get; }

	bool ShouldAIBranch(PossibleMove previousMove, IUserAbility otherAbility, HashSet<BaseTile> targetTiles);
	float GetAIBonusPoints(PossibleMove possibleMove);
}

/// <summary>
/// Card IDs all use the "card." prefix followed by a lower-case name.
/// </summary>
public static class IdConstants
{
	public const string DefaultCardId_BouncinBonnie = "card.bouncin_bonnie";
	public const string DefaultCardId_PowderKeg = "card.powder_keg";
	public const string DefaultCardId_RoyalFlush = "card.royal_flush";
	public const string DefaultCardId_Facebreaker = "card.facebreaker";
	public const string DefaultCardId_Zephyr = "card.zephyr";
	public const string DefaultCardId_Keelhauler = "card.keelhauler";
	public const string DefaultCardId_ManOWar = "card.man_o_war";
	public const string DefaultCardId_Rumrunner = "card.rum_runner";
	public const string DefaultCardId_Subomatic = "card.sub_o_matic";
}

public enum MovementType
{
	None,
	Sailing,
	Flying,
	Submerged,
	Cannonball,
}

enum OnlineStoreFront
{
	TeldeTor,
	DallaLioWebsite,
	AppleITunes,
	GooglePlay,
}

/// <summary>
/// None is set to -1 so that Unknown takes 0, making a default PurchaseError read as Unknown rather
/// than as no error.
/// </summary>
public enum PurchaseError
{
	None = -1,

	Unknown,
	Cancelled,
	ProductListUnavailable,
	AlreadyOwns,
	CannotExceedMax,
	DoesNotMeetNeeds,
	NoMatchingProduct,
	ReceiptDuplicate,
	ReceiptInvalid,
	ReceiptUnredeemed,
	UnknownStore,
	TransactionError,
	ServerError,
	InvalidCoupon,
	ExpiredCoupon,
	AlreadyRedeemedCoupon,
	CouponAlreadyUsed,
}

/// <summary>
/// Land is 1, Occupied 2, Upgrade 4, Victory 8, Spawn 16 and Harbor 32. For example, a harbor land
/// tile with EnableFiltering is 1073741824 + 32 + 1 = 1073741857.
/// </summary>
[Flags]
public enum TileDescriptor
{
	EnableFiltering = 1 << 30, //always denoted, so we know we don't have default values.

	Spawn	= 1 << 4,
	Victory = 1 << 3,
	Upgrade = 1 << 2,
	Occupied = 1 << 1,
	Land = 1 << 0,
	Harbor = 1 << 5,
}

public enum UnitActionCategory
{
	Move,
	Attack,
	Special,
	Perk
}

/// <summary>
/// gold is 16777216 and gem is 33554432, while recipe is 3 &lt;&lt; 24 = 50331648, which equals
/// gold | gem. A recipe value therefore tests true for both the gold and the gem flag.
/// </summary>
[Flags]
public enum VirtualCurrency
{
	[Measurement.MeasurementOf(Measurement.CustomMetric.GoldSpent)]
	gold = 1 << 24,

	[Measurement.MeasurementOf(Measurement.CustomMetric.GemsSpent)]
	gem = 1 << 25,

	[Measurement.MeasurementOf(Measurement.CustomMetric.RecipeSpent)]
	recipe = 3 << 24
}

/// <summary>
/// Low 0 &lt; Medium 1 &lt; High 2, so numeric comparison ranks quality and a default WaterQuality
/// is Low.
/// </summary>
public enum WaterQuality
{
	High = 2,
	Medium = 1,
	Low = 0
}
