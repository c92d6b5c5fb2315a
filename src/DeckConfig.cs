/*
 * Describes a deck as a faction item ID plus a list of per-card equipped counts, and holds the
 * static rules and builders around it. Decks travel through NetworkEncoder and NetworkDecoder with
 * versioned fields, and they are compared and cloned card by card. ValidateDeck checks them
 * against ship and curse minimums, sorting each card by looking up its BaseCard.
 * BuildDefaultDeckConfig turns an avatar's ordered ship and curse preferences into a deck limited
 * by the player's inventory, falling back to CreateDefaultDeckConfig when that fails.
 * ValidateDeckConfigUpdate rechecks a saved deck against the current inventory before it is used.
 */
#pragma warning disable 0660, 0661
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValidationExtensions;

/// <summary>
/// Defines the cards that can be pulled out of a particular deck.
/// </summary>
[System.Serializable]
public class DeckConfig : IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned, ICloneable<DeckConfig>, System.IEquatable<DeckConfig>
{
	/// <summary>
	/// One deck entry: an item ID string and how many copies are equipped; it always encodes at
	/// version 1, whatever version the outer deck uses.
	/// </summary>
	[Serializable]
	public class CardConfig : IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned, ICloneable<CardConfig>, System.IEquatable<CardConfig>
	{
		public CardConfig() { }

		public CardConfig(ItemId itemId, int numEquipped)
		{
			ItemID = itemId.ToString();
			NumEquipped = numEquipped;
		}

		/// <summary>
		/// Valid when the ID gives a non-empty string and the count is zero or more; a zero count
		/// passes here even though CountTypes ignores zero-count entries.
		/// </summary>
		bool IValidatable.Valid()
		{
			bool ret = (Id != (AlphanumericIdentifier)null && !string.IsNullOrEmpty(Id.ToString()) && 0 <= NumEquipped);

			return ret;
		}

		/// <summary>
		/// Builds a fresh ItemId from ItemID on every read, so edits to ItemID show up at once.
		/// </summary>
		public ItemId Id { get { return new ItemId(ItemID); } }
		public string ItemID = string.Empty;

		public int NumEquipped;

		/// <summary>
		/// Copies through the constructor, giving a separate entry with the same ID and count.
		/// </summary>
		public CardConfig Clone()
		{
			return new CardConfig(Id, NumEquipped);
		}

		public void Encode(NetworkEncoder encoder)
		{
			encoder.WriteVersion(this);
			encoder.Write("itemId", ItemID);
			encoder.Write("num_equipped", NumEquipped);
		}

		/// <summary>
		/// Only version 1 is read; any other version leaves ItemID and NumEquipped as they were.
		/// </summary>
		public void Decode(NetworkDecoder decoder)
		{
			int version = decoder.ReadVersion();
			if (version == 1)
			{
				ItemID = decoder.ReadString("itemId");
				NumEquipped = decoder.ReadInt("num_equipped");
			}
		}

		public bool IsVersioned(out int version)
		{
            version = 1;
			return true;
		}

		/// <summary>
		/// Equal only when both the IDs and the counts match; a null other is never equal.
		/// </summary>
		public bool Equals(CardConfig other)
		{
			if (other == null)
			{
				return false;
			}

			return Id == other.Id && NumEquipped == other.NumEquipped;
		}
	}

	/// <summary>
	/// Limits enforced by ValidateShips and ValidateCurses and aimed at by GatherCards in
	/// BuildDefaultDeckConfig: ships need exactly 5 types, curses need 4 to 5 types, and each side
	/// needs at least 20 cards.
	/// </summary>
	public const int TotalMinimumShipCards = 20;
	public const int TotalMinimumShipTypes = 5;
	public const int TotalMinimumCurseCards = 20;
	public const int TotalMinimumCurseTypes = 4;
	/// <summary>
	/// Product ID that GetStarterDeckConfigFromServer looks up.
	/// </summary>
	public const string StarterPackString = "starter.freebooters";//!!hard-coded for this version to force the starter pack

	public DeckConfig() { }

	public DeckConfig(string factionItemID, List<CardConfig> selectedCards)
	{
		FactionItemID = factionItemID;
		SelectedCards = selectedCards;
	}

	/// <summary>
	/// Requires a faction and a non-null card list; the per-card IsValidList check only decides the
	/// result for Customized decks, since any other Type passes once those two hold.
	/// </summary>
	bool IValidatable.Valid()
	{
		bool ret = (!string.IsNullOrEmpty(FactionItemID) &&
					SelectedCards != null &&
					(SelectedCards.IsValidList() || Type != ConfigType.Customized));

		return ret;
	}

	/// <summary>
	/// Returns NumEquipped of the first entry whose Id matches the definition's Id, or 0 for a null
	/// card or a card not in the deck.
	/// </summary>
	public int GetCardCount(CardDefinition card)
	{
		if(card != null)
		{
			foreach(CardConfig conf in SelectedCards)
			{
				if(conf.Id == card.Id)
				{
					return conf.NumEquipped;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Deep copy: each entry is cloned, so edits to the copy's counts leave this deck alone, and
	/// Type is carried over.
	/// </summary>
	public DeckConfig Clone()
	{
		List<DeckConfig.CardConfig> newCards = new List<CardConfig>();
		foreach (CardConfig card in SelectedCards)
		{
			newCards.Add(card.Clone());
		}
		return new DeckConfig(FactionItemID, newCards) { Type = Type };
	}

	/// <summary>
	/// A summary of the preferred deck settings.
	/// Deck configs range as basic -> fast to power.
	/// </summary>
	public enum ConfigType { Basic, Fast, Balanced, Power, Customized, Unknown, }

	/// <summary>
	/// Represents the ConfigType of how the DeckConfig was built.
	/// </summary>
	[HideInInspector] public ConfigType Type;

	/// <summary>
	/// This is the ItemId of faction this deck is built on.
	/// </summary>
	public string FactionItemID;

	/// <summary>
	/// These are the cards that are in this deck.
	/// </summary>
	public List<CardConfig> SelectedCards;

	/// <summary>
	/// Writes version 2 (taken from IsVersioned), the Type name, the faction under the key deck,
	/// and each entry as its own versioned record.
	/// </summary>
	public void Encode(NetworkEncoder encoder)
	{
		encoder.WriteVersion(this);
		encoder.Write("type", Type.ToString());
		encoder.Write("deck", FactionItemID);
		encoder.WriteArray("cards", (IEncodable[])SelectedCards.ToArray());
	}

	/// <summary>
	/// Version -1 yields placeholder values. Version 1 data has no type field, so Type is inferred:
	/// any cards mean Customized, none means Basic. Version 2 reads Type back from its name, and
	/// other versions change nothing.
	/// </summary>
	public void Decode(NetworkDecoder decoder)
	{
		var version = decoder.ReadVersion();
		
		if(version == -1)
		{
			FactionItemID = "notset";
			SelectedCards = new List<CardConfig>();
			Type = ConfigType.Basic;
		}
		else if(version == 1)
		{
			FactionItemID = decoder.ReadString("deck");		
			SelectedCards = new List<CardConfig>(decoder.ReadArray<CardConfig>("cards"));

			Type = SelectedCards.Count > 0 ? ConfigType.Customized : ConfigType.Basic;
		}
		else if(version == 2)
		{
			FactionItemID = decoder.ReadString("deck");		
			SelectedCards = new List<CardConfig>(decoder.ReadArray<CardConfig>("cards"));
			MathUtil.Enum.TryParse(decoder.ReadString("type"),ref Type);
		}
	}

	public bool IsVersioned(out int version)
	{
        version = 2;
	    return true;
	}

	#region Equals
	/// <summary>
	/// Order does not matter: every entry here must have a same-ID, same-count match in other, and
	/// the reverse; Find takes the first same-ID match. Type is not compared.
	/// </summary>
	public bool Equals(DeckConfig other)
	{
		if(other == null)
		{
			return false;
		}
		
		if(string.Compare(FactionItemID,other.FactionItemID) != 0)
		{
			return false;
		}
		
		foreach(CardConfig card in SelectedCards)
		{
			CardConfig otherCard = other.SelectedCards.Find(config=>(config.Id == card.Id));
			
			if(otherCard == null || !card.Equals(otherCard))
			{
				return false;
			}
		}
		
		foreach(CardConfig otherCard in other.SelectedCards)
		{
			CardConfig card = SelectedCards.Find(config=>(config.Id == otherCard.Id));
			
			if(card == null || !otherCard.Equals(card))
			{
				return false;
			}
		}
		
		return true;
	}
	#endregion

    /// <summary>
    /// Scans every faction's card definitions and returns the first whose prefab's Card component
    /// Info matches the given card's Info, or null when nothing matches or card is null.
    /// </summary>
    public static CardDefinition FindCardDefinition(Card card)
    {
        if (card != null)
        {
            FactionDefinitionDB factions = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance();

            foreach (FactionInstance faction in factions.Factions)
            {
                foreach (CardDefinition cardDef in faction.Cards)
                {
                    Card itemCard = cardDef.Card.GetComponent<Card>();
                    if (itemCard != null && itemCard.Info.Matches(card.Info))
                    {
                        return cardDef;
                    }
                }
            }
        }

        return null;
    }

    #region Validation

	/// <summary>
	/// Fixed freebooters deck returned by BuildDefaultDeckConfig whenever it cannot produce a valid
	/// deck.
	/// </summary>
	public static DeckConfig CreateDefaultDeckConfig()
	{
		List<CardConfig> cardConfigs = new List<CardConfig>();

		cardConfigs.Add(new CardConfig(new ItemId("card.bouncin_bonnie"), 8));
		cardConfigs.Add(new CardConfig(new ItemId("card.powder_keg"), 8));
		cardConfigs.Add(new CardConfig(new ItemId("card.royal_flush"), 8));
		cardConfigs.Add(new CardConfig(new ItemId("card.facebreaker"), 8));
		cardConfigs.Add(new CardConfig(new ItemId("card.zephyr"), 5));
		cardConfigs.Add(new CardConfig(new ItemId("card.keelhauler"), 5));
		cardConfigs.Add(new CardConfig(new ItemId("card.man_o_war"), 5));
		cardConfigs.Add(new CardConfig(new ItemId("card.rum_runner"), 5));
		cardConfigs.Add(new CardConfig(new ItemId("card.sub_o_matic"), 5));

		return new DeckConfig("faction.freebooters", cardConfigs);
	}

	public static DeckConfig CreateAIDeckConfig()
	{
		List<CardConfig> cardConfigs = new List<CardConfig>();

		cardConfigs.Add(new CardConfig(new ItemId("card.powder_keg"), 6));
		cardConfigs.Add(new CardConfig(new ItemId("card.royal_flush"), 6));
		cardConfigs.Add(new CardConfig(new ItemId("card.facebreaker"), 6));
		cardConfigs.Add(new CardConfig(new ItemId("card.bouncin_bonnie"), 4));
		cardConfigs.Add(new CardConfig(new ItemId("card.zephyr"), 4));
		cardConfigs.Add(new CardConfig(new ItemId("card.keelhauler"), 4));
		cardConfigs.Add(new CardConfig(new ItemId("card.man_o_war"), 4));
		cardConfigs.Add(new CardConfig(new ItemId("card.sub_o_matic"), 4));

		return new DeckConfig("faction.freebooters", cardConfigs);
	}

	public static DeckConfig BuildDefaultDeckConfig(AvatarDefinition avatarDefinition)
	{
		// Preferred count capped by what the player owns; for example, preferring 6 while owning 4
		// gives 4, and unowned cards give 0.
		System.Func<CardConfig, int> GetNumAvailable = (preference) =>
		{
			BackendItem deckItem;
			if (GameSession.Profile.Inventory.TryGetValue(preference.Id, out deckItem))
			{
				return Mathf.Min(preference.NumEquipped, deckItem.Count);
			}
			return 0;
		};

		// Full owned count, ignoring the preferred count.
		System.Func<CardConfig, int> GetOwnedAvailable = (preference) =>
		{
			BackendItem deckItem;
			if (GameSession.Profile.Inventory.TryGetValue(preference.Id, out deckItem))
			{
				return deckItem.Count;
			}
			return 0;
		};

		// Picks numTypes cards from the ordered preferences, then pads the total up to
		// minimumTotal; returns null when too few of the preferred cards are owned at all.
		System.Func<List<CardConfig>, int, int, List<CardConfig>> GatherCards = (preferences, numTypes, minimumTotal) =>
		{ // NOTE: preferences are assumed to be sorted.
            
			List<CardConfig> selectedCards = new List<CardConfig>();

			foreach (CardConfig config in preferences)
			{
				int amountAvailable = GetNumAvailable(config);
				if (amountAvailable > 0)
				{
					selectedCards.Add(new CardConfig(config.Id, amountAvailable));
				}

				if (selectedCards.Count == numTypes)
				{
					break;
				}
			}

			// Fewer than numTypes owned preferences means no deck can be formed from them, so the
			// caller falls back to the default deck.
			if (CountTypes(selectedCards) < numTypes)
			{
				Debug.LogError("Error building deck for avatar: " + avatarDefinition.Id);
				return null;
			}

			int totalCards = CountCards(selectedCards);

			// if we still don't have enough cards, pull extras.
			while (totalCards < minimumTotal)
			{
				// start by equipping a couple extras, up to the cards we actually own.
				foreach (CardConfig config in selectedCards)
				{
					int amountOwned = GetOwnedAvailable(config);
					int availableForEquipping = amountOwned - config.NumEquipped;
					if (availableForEquipping > 0)
					{
						// Adds one copy per entry per pass and keeps going through the list after
						// the minimum is reached, so the total can end above it.
						config.NumEquipped++;
						totalCards = CountCards(selectedCards);
					}
				}

				if (totalCards >= minimumTotal)
				{
					break;
				}

				// we need more! find a place to insert.
				int leastAmount = Int32.MaxValue;
				foreach (CardConfig config in selectedCards)
				{
					if (leastAmount > config.NumEquipped)
					{
						leastAmount = config.NumEquipped; // find the lowest each time to make sure we insert in the right spot.
					}
				}

				// find the last config having that minimum number.
				CardConfig bumpDown = selectedCards.Last(config => (config.NumEquipped == leastAmount));
				// Example: counts 4,4,4,4,3 that are all fully owned total 19 against 20. The 3 is
				// bumped, remaining is 16, and the first unselected preference with 4 available
				// makes 20, so it replaces the 3 at the same index.
				int bumpDownIndex = selectedCards.IndexOf(bumpDown);
				int remainingCount = totalCards - bumpDown.NumEquipped; //total without the bumpdown;
				// if the equipped value can be different, also try to match the remaining count.
				
				CardConfig bumpInConfig = null;
				int bumpInAmount = Int32.MaxValue;
                // Scans unselected preferences in order: the first that reaches the minimum wins
                // at once; otherwise the first that would still raise the total is kept as a
                // fallback.
                foreach (CardConfig preferenceConfig in preferences.Where(config => !selectedCards.Any(selectedConfig => selectedConfig.Id == config.Id))) //don't pick up cards that are already in the list
				{
					int amountAvailable = GetNumAvailable(preferenceConfig);
					int combinedAmount = remainingCount + amountAvailable;
					if (combinedAmount >= minimumTotal) // if it doesn't pass this, it's a waste of time.
					{
						// found one! yay.
						bumpInConfig = preferenceConfig;
						bumpInAmount = amountAvailable;
						break;
					}
					else if (combinedAmount > totalCards
						&& bumpInConfig == null)
					{
						bumpInConfig = preferenceConfig;
						bumpInAmount = amountAvailable;
					}
				}

				// must not have enough cards to even pull out max, let's just take the most that we actually have.
				if (bumpInConfig != null)
				{
					// Replaces the bumped entry in place, keeping the type count at numTypes.
					selectedCards[bumpDownIndex] = new CardConfig(bumpInConfig.Id, bumpInAmount);
					totalCards = CountCards(selectedCards);
				}
				else
				{
					// no more cards at all over the total and we're still under, move to plan B, which is to just grab the maximum cards we have.
					selectedCards.Clear();
					// The preference objects themselves are inserted, so their NumEquipped are the
					// preferred counts, not capped by inventory; the loop then ends whatever the
					// total.
					selectedCards.InsertRange(0, preferences.OrderByDescending(config => GetOwnedAvailable(config)).Take(numTypes));
					break;
				}
			}

			return selectedCards;
		};

		// Ship and curse halves are built separately; if either returns null, or the merged deck
		// fails ValidateDeck, the default deck is returned instead.
		List<CardConfig> shipCards = GatherCards(avatarDefinition.ShipPreferences, TotalMinimumShipTypes, TotalMinimumShipCards);
		List<CardConfig> curseCards = GatherCards(avatarDefinition.CursePreferences, TotalMinimumCurseTypes, TotalMinimumCurseCards);

		if (shipCards != null && curseCards != null)
		{
			DeckConfig config = new DeckConfig(avatarDefinition.Deck.ItemId, new List<CardConfig>(shipCards.Union(curseCards)));

			string error = string.Empty;
			if (ValidateDeck(config, out error))
			{
				return config;
			}
			else
			{
				Debug.LogError("Generated invalid deck for avatar: " + avatarDefinition.ItemId);
				return CreateDefaultDeckConfig();
			}
		}
		else
		{
			Debug.LogError("Couldn't generate deck for avatar: " + avatarDefinition.ItemId);
			return CreateDefaultDeckConfig();
		}
	}

	/// <summary>
	/// Returns false whenever a card is missing from inventory or equipped beyond the owned count,
	/// for example 6 equipped with 4 owned; with updateDeck set, the card list in the caller's deck
	/// is then replaced. Otherwise the result is ValidateDeck's.
	/// </summary>
	public static bool ValidateDeckConfigUpdate(AvatarDefinition avatarDefinition, ref DeckConfig deck, bool updateDeck = true)
	{
		if (deck == null)
		{
			// A null deck is replaced with the profile's saved deck for the avatar, and ref passes
			// it back to the caller.
			deck = GameSession.Profile.GetDeckConfigForAvatar(avatarDefinition);
		}

		List<CardConfig> updatedCardList = new List<CardConfig>();
		bool needsToUpdate = false;
		foreach (CardConfig config in deck.SelectedCards)
		{
			BackendItem item;
			if (GameSession.Profile.Inventory.TryGetValue(config.Id, out item) && item.Count > 0)
			{
				// The rebuilt entry takes the full owned count, not the old equipped count;
				// unowned or zero-count cards are dropped.
				updatedCardList.Add(new CardConfig(item.ItemId, item.Count));
			}

			// TryGetValue leaves item null when the card is not in inventory, which also marks the
			// deck for update.
			if (item == null || item.Count < config.NumEquipped)
			{
				needsToUpdate = true;
			}
		}

		if (needsToUpdate)
		{
			if (updateDeck)
			{
				deck.SelectedCards = updatedCardList;
			}
			return false; // do not proceed with battle until they can fix up the deck.
		}

		string message = string.Empty;
		return ValidateDeck(deck, out message);
	}

	/// <summary>
	/// Sorts entries into ship and curse lists by each definition's BaseCard.IsCurse; an unknown
	/// definition or a missing BaseCard fails at once with a message naming the ID. Ships are
	/// checked before curses, so only the first failing message is returned.
	/// </summary>
	public static bool ValidateDeck(DeckConfig deck, out string errorMessage)
	{
		// Make sure you've got the right amount of cards
		List<CardConfig> shipCards = new List<CardConfig>();
		List<CardConfig> curseCards = new List<CardConfig>();

		foreach (CardConfig card in deck.SelectedCards)
		{
			CardDefinition def = GameSession.Products.FindItemDefinition(card.Id) as CardDefinition;
			if (def == null)
			{
				errorMessage = string.Format("Invalid Deck. Could not find definition for: {0}", card.Id);
				return false;
			}

			BaseCard baseCard = def.Card.GetComponent<BaseCard>();
			if (baseCard == null)
			{
				errorMessage = string.Format("Invalid Deck. Could not find asset for: {0}", card.Id);
				return false;
			}

			if (baseCard.IsCurse)
			{
				curseCards.Add(card);
			}
			else
			{
				shipCards.Add(card);
			}
		}

		if (!ValidateShips(shipCards, out errorMessage))
		{
			return false;
		}

		if (!ValidateCurses(curseCards, out errorMessage))
		{
			return false;
		}

		errorMessage = string.Empty;
		return true;
	}

	public static bool ValidateShips(IEnumerable<CardConfig> shipCards, out string errorMessage)
	{
		errorMessage = string.Empty;

		// Exactly five types are required, counting only entries with NumEquipped above zero.
		if (CountTypes(shipCards) != TotalMinimumShipTypes)
		{
			errorMessage = string.Format("You must equip {0} different ship cards!", TotalMinimumShipTypes);
			return false;
		}

		if (CountCards(shipCards) < TotalMinimumShipCards)
		{
			errorMessage = string.Format("You must equip at least {0} total ship cards! You only have {1} equipped."
				, TotalMinimumShipCards, CountCards(shipCards));
			return false;
		}

		return true;
	}

	public static bool ValidateCurses(IEnumerable<CardConfig> curseCards, out string errorMessage)
	{
		errorMessage = string.Empty;

		int types = CountTypes(curseCards);
		// Curse types must fall between four and five inclusive.
		if (types < TotalMinimumCurseTypes || types > 5)
		{
			errorMessage = "You must equip at least four different curse cards!";
			return false;
		}

		if (CountCards(curseCards) < TotalMinimumCurseCards)
		{
			errorMessage = "You must equip at least twenty total curse cards!";
			return false;
		}

		return true;
	}

	#endregion

	/// <summary>
	/// Uses only the first item of the product, with its count as the equipped number.
	/// </summary>
	public static CardConfig GetCardConfigFromProductId(ProductId productId)
	{
		BackendProduct product = GameSession.Products.FindProduct(productId);
		BackendItem item = product.Items[0];

		return new CardConfig(item.ItemId, item.Count);
	}

	/// <summary>
	/// Returns an empty list when the starter product is not found; otherwise keeps only the
	/// product's items that belong to the default avatar's deck faction.
	/// </summary>
	public static List<CardConfig> GetStarterDeckConfigFromServer()
	{
		BackendProduct product = GameSession.Products.FindProduct(new ProductId(StarterPackString));
		List<CardConfig> ret = new List<CardConfig>();
		
		if(product == null)
		{
			return ret;
		}
		
		FactionInstance factionDef = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(
			ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().DefaultAvatar.Deck.ItemId);
		foreach (BackendItem item in product.Items)
		{
			if (factionDef.GetCardDefinitionFromId(item.ItemId) == null) // only keep the items in this faction's cards
			{
				continue;
			}
			
			ret.Add(new CardConfig(item.ItemId,item.Count));
		}

		return ret;
	}

	/// <summary>
	/// Counts the number of different types of cards in a stack of decks.
	/// </summary>
	/// <param name="cards">The cards to use to count the types</param>
	/// <returns>The number of types of cards in the card list.</returns>
	private static int CountTypes(IEnumerable<CardConfig> cards)
	{
		// Counts entries, not distinct IDs: two entries that share an ID and both have positive
		// counts count as two types.
		return cards.Count(card => card != null && card.NumEquipped > 0);
	}

	/// <summary>
	/// Counts the total number of cards stacked in a stack of decks.
	/// </summary>
	/// <param name="cards">The cards to use to count</param>
	private static int CountCards(IEnumerable<CardConfig> cards)
	{
		int retCard = 0;
		// Null entries are skipped, and zero counts add nothing.
		foreach (CardConfig card in cards.Where(obj => !(obj == null)))
		{
			retCard += card.NumEquipped;
		}
		return retCard;
	}

	/// <summary>
	/// Tallies repeated IDs into counts; for example, a, b, a gives a with 2 and b with 1. The
	/// faction is fixed and Type keeps its default, Basic.
	/// </summary>
	public static DeckConfig CreateDeckConfigFromItemIds(IEnumerable<string> cards)
	{
		Dictionary<string, int> cardCounts = new Dictionary<string, int>();
		foreach (string cardId in cards)
		{
			if (cardCounts.ContainsKey(cardId))
			{
				cardCounts[cardId]++;
			}
			else
			{
				cardCounts[cardId] = 1;
			}
		}

		List<CardConfig> skinnyCards = new List<CardConfig>();
		foreach(KeyValuePair<string, int> kvp in cardCounts)
		{
			skinnyCards.Add(new CardConfig(new ItemId(kvp.Key), kvp.Value));
		}
		return new DeckConfig("faction.freebooters", skinnyCards);
	}
}
