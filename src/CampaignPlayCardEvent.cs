/*
 * A scripted campaign event that plays a named card from a faction onto one hex tile on the player
 * team's behalf. Start adds the card to the player's deck, and then spawns its prefab only long
 * enough to reach its primary ability. It queues that ability's action bundle on the game state.
 * Update then waits for the bundle to finish visually before marking the event complete. A card
 * that cannot target the tile is marked used and completes the event at once, unless m_alwaysPlay
 * forces the play.
 */
using System.Linq;
using UnityEngine;

public class CampaignPlayCardEvent : CampaignEvent
{
	private string m_factionItemId = "faction.freebooters";

	private string m_cardItemId;

	/// <summary>
	/// -1 means no tile has been set, and Decode fills the real index.
	/// </summary>
	private int m_tileIndex = -1;

	private bool m_alwaysPersists;

	private bool m_hideCard;

	private bool m_alwaysPlay;

	private GameActionBundle m_gameActionBundle;

	public override string Description
	{
		get
		{
			return GetDescription();
		}
	}

	public static string GetDescription()
	{
		return "Play Card";
	}

	public override void Start()
	{
		BaseTile baseTile = Singleton<HexWorld>.Instance[m_tileIndex];
		FactionInstance factionInstance = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(m_factionItemId);
		CardDefinition cardDefinitionFromId = factionInstance.GetCardDefinitionFromId(new ItemId(m_cardItemId));
		CardInstance cardInstance = Singleton<GameManager>.Instance.PlayerTeam.Deck.AddCard(cardDefinitionFromId);
		// The instantiated card exists only to perform its ability, and it is destroyed at the end
		// of Start in both branches.
		GameObject gameObject = Object.Instantiate(cardInstance.m_prefab) as GameObject;
		BaseCard baseCard = gameObject.GetComponent<BaseCard>();
		baseCard.IndexWithinShuffledDeck = cardInstance.SequentialId;
		IPrimaryAbility primaryAbility = Util.GetInterfaceAsComponent<IPrimaryAbility>(gameObject);
		primaryAbility.Selectable.Select();
		if (primaryAbility.Selectable.CanPerformAbilityOnTile(baseTile) || m_alwaysPlay)
		{
			m_gameActionBundle = primaryAbility.PerformAction(baseTile);
			if (m_hideCard)
			{
				// Rebuilds the bundle from its action list alone.
				m_gameActionBundle = new GameActionBundle(m_gameActionBundle.GetActions().ToArray());
			}
			m_gameState.QueueAction(m_gameActionBundle);
			// Removes the ExpireAbility component from every spawned entity in the bundle, so that
			// component's behavior never applies to them.
			if (m_alwaysPersists)
			{
				foreach (GameAction action in m_gameActionBundle.GetActions())
				{
					GameActionSpawn gameActionSpawn = action as GameActionSpawn;
					if (gameActionSpawn != null)
					{
						ExpireAbility expireAbility = gameActionSpawn.m_spawnedEntity.GetComponent<ExpireAbility>();
						if (null != expireAbility)
						{
							Object.Destroy(expireAbility);
						}
					}
				}
			}
		}
		else
		{
			cardInstance.m_used = true;
			Complete = true;
		}
		primaryAbility.Selectable.Deselect();
		Object.Destroy(gameObject);
	}

	/// <summary>
	/// Completion here depends on the queued bundle, and the bundle is dropped once it reports that
	/// it is visually complete.
	/// </summary>
	public override void Update()
	{
		if (m_gameActionBundle != null && m_gameActionBundle.VisuallyComplete)
		{
			Complete = true;
			m_gameActionBundle = null;
		}
	}

	/// <summary>
	/// The keys must match those read in Decode, one for one.
	/// </summary>
	public override void Encode(NetworkEncoder encoder)
	{
		encoder.Write("FactionItemId", m_factionItemId);
		encoder.Write("CardItemId", m_cardItemId);
		encoder.Write("TileIndex", m_tileIndex);
		encoder.Write("AlwaysPersists", m_alwaysPersists);
		encoder.Write("HideCard", m_hideCard);
		encoder.Write("AlwaysPlay", m_alwaysPlay);
	}

	public override void Decode(NetworkDecoder decoder)
	{
		m_factionItemId = decoder.ReadString("FactionItemId");
		m_cardItemId = decoder.ReadString("CardItemId");
		m_tileIndex = decoder.ReadInt("TileIndex");
		m_alwaysPersists = decoder.ReadBool("AlwaysPersists");
		m_hideCard = decoder.ReadBool("HideCard");
		m_alwaysPlay = decoder.ReadBool("AlwaysPlay");
	}
}
