/*
 * Keeps the game's catalog in memory and runs store purchases against the backend. Item
 * definitions from the local definition databases go into one item table. Products, recipes, store
 * pages and badges come from the backend product list. Initialize loads the local definitions,
 * then requests the product list, then runs the inventory step, which sets the ready flags and
 * raises the static initialized event. Purchase, AwardPurchase and the UpdateIfAvailable polling
 * loop all end the same way: they check whether the product list is available, re-request it,
 * rerun the inventory step and raise OnProductsChanged. AccountAgeRestriction measures how long
 * ago a profile was created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductManager {
	/// <summary>
	/// Pairs an item id with its definition. InsertProductItem can create an entry before any
	/// definition is attached, so Definition may stay null, and IsDisplayable reports whether one
	/// is set.
	/// </summary>
	[Serializable]
	private class Item
	{
		public ItemId Id;
		public InventoryItemDefinition Definition;
	
		public Item() {}
		
		public bool IsDisplayable() {
			return (this.Definition != null);
		}
	}
	

	/// <summary>
	/// Keyed by product id. It is cleared and refilled each time a product list arrives, so it only
	/// holds the latest response.
	/// </summary>
	private Dictionary<ProductId, BackendProduct> m_productTable = new Dictionary<ProductId, BackendProduct>();
	/// <summary>
	/// Holds purchasable products grouped under their id up to the last '.'. For example,
	/// "pack.gold.1" is filed under "pack.gold". FindPurchasableProducts reads this table.
	/// </summary>
	private Dictionary<ProductId, List<BackendProduct>> m_parentProductTable = new Dictionary<ProductId, List<BackendProduct>>();
	/// <summary>
	/// Replaced as a whole by the response's page map, but only when that map is non-empty.
	/// </summary>
	private Dictionary<string, BackendStorePage> m_storePageTable = new Dictionary<string, BackendStorePage>();
	private BackendBadgeList m_storeBadgeList = new BackendBadgeList();
	/// <summary>
	/// Filled both by local definitions and by the item ids inside products. Entries that come only
	/// from products keep a null Definition.
	/// </summary>
	private Dictionary<ItemId, Item> m_itemTable = new Dictionary<ItemId, Item>();

	/// <summary>
	/// Keyed by each recipe's RecipeHash. GetRecipeProduct looks a card list up here through
	/// Recipe.GenerateHash, so the two hashes must agree for a match.
	/// </summary>
	private Dictionary<string, Recipe> m_itemsToRecipe = new Dictionary<string, Recipe>();
	/// <summary>
	/// Maps each partial hash to every recipe whose PartialRecipeHashes contain it. RecipeCount
	/// reports the size of that list.
	/// </summary>
	private Dictionary<string, List<Recipe>> m_partialRecipesToRecipes = new Dictionary<string, List<Recipe>>();
	/// <summary>
	/// Keyed by each recipe's ResultantProductId. Purchase uses it to resolve a product id when
	/// paying with the recipe currency.
	/// </summary>
	private Dictionary<ProductId, Recipe> m_productIdToRecipe = new Dictionary<ProductId, Recipe>();

	private InAppPurchasing m_InAppPurchasing = new InAppPurchasing();

    /// <summary>
    /// When a recipe's resultant item id has this text, Purchase skips the product lookup and the
    /// purchase metrics.
    /// </summary>
    public const string kRandomRecipe = "random";

    //A static variable is needed here since we want to let classes register for the event instead of group them into a list
    //and invoke at the last observer call. This way we can invoke without the risk of an object possibly being registered more than once.
	private static event System.Action OnInventoryInitialized = delegate { };
	
    /// <summary>
    /// Raised with a null sender and null args after a successful refresh in the polling loop and
    /// after purchases. Initialize does not raise it.
    /// </summary>
    public event System.EventHandler OnProductsChanged;

	/// <summary>
	/// Set by RequestStoreInformation on any successful response and by ProcessInventory
	/// respectively. Clear resets both.
	/// </summary>
	public bool ProductInfoReady;
	public bool InventoryInfoReady;
	
	/// <summary>
	/// Lazily yields faction definitions from the item table. Entries with a null Definition fail
	/// the type test and are skipped.
	/// </summary>
	private IEnumerable<FactionDefinition> GetDecks()
	{
		foreach (Item it in m_itemTable.Values)
		{
			if (it.Definition is FactionDefinition)
			{
				yield return (it.Definition as FactionDefinition);
			}
		}
	}

	/// <summary>
	/// Enumerates all items in the catalog that are CardDefinitions.
	/// </summary>
	private IEnumerable<CardDefinition> GetCards()
	{
		foreach (Item it in m_itemTable.Values)
		{
			CardDefinition candidate = it.Definition as CardDefinition;
			if (candidate != null)
			{
				yield return candidate;
			}
		}
	}

	/// <summary>
	/// Assigned only when a response carries recipes, and keyed by the text of a product's Cost. It
	/// stays null until the first recipe list arrives.
	/// </summary>
	private Dictionary<string, int> m_recipeGoldCosts;

	/// <summary>
	/// Loop that checks whether or not IAP products are available.
	/// </summary>
	public IEnumerator UpdateIfAvailable()
	{
		// The loop wakes every 30 seconds, but it sends a request only while connected to the live
		// backend and once Time.time has passed nextCheck. Because nextCheck starts at the current
		// time and the test is strict, the first request goes out after the first wait. Later
		// requests come roughly every 60 seconds.
		float nextCheck = Time.time;
		while (true)
		{
			if (GameSession.IsConnectedToLiveBackend() && Time.time > nextCheck)
			{
				CoroutineKeeper.Instance().StartCoroutine(
					Backend.Op.GetProductListAvailable(GameSession.SessionId, false, 
						response =>
						{
							// Passing true asks the store request to ignore a no-internet error.
							// ProcessInventory calls its callback before returning, so
							// ApplyUserSettings runs before OnProductsChanged is raised.
							if (true == response.Available)
							{
								this.RequestStoreInformation(
									true
									, (requestStoreInfoError) =>
									{
										if (requestStoreInfoError == BackendError.None)
										{
											this.ProcessInventory(GameSession.Profile.Inventory
												, (requestInventoryError) =>
												{
													this.ApplyUserSettings();
												}
											);

											//invoke the event that performed the update
											if (null != this.OnProductsChanged)
											{
												this.OnProductsChanged(null, null);
											}
										}
									}
								);
							}
						}
					)
				);
				// This is set as soon as the request starts, not when its response arrives, so a
				// slow response does not cause another request 30 seconds later.
				nextCheck = Time.time + 60.0f;
			}
			yield return new WaitForSeconds(30.0f);
		}
	}

	/// <summary>
	/// Yields every avatar definition in the item table, whether the player owns it or not.
	/// </summary>
	public IEnumerable<AvatarDefinition> Avatars
	{
		get
		{
			foreach (Item it in m_itemTable.Values)
			{
				AvatarDefinition avatar = it.Definition as AvatarDefinition;
				if (avatar != null)
				{
					yield return avatar;
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the profile's unlocked items. Avatar-typed items with no table entry, or whose
	/// definition is not an AvatarDefinition, are skipped.
	/// </summary>
	public IEnumerable<AvatarDefinition> UnlockedAvatars
	{
		get
		{
			foreach (BackendItem backendItem in GameSession.Profile.UnlockedItems)
			{
				if (backendItem.GetItemType() == BackendItemType.Avatar)
				{
					Item item = null;
					if (m_itemTable.TryGetValue(backendItem.ItemId, out item))
					{
						AvatarDefinition avatar = item.Definition as AvatarDefinition;
						if (avatar != null)
						{
							yield return avatar;
						}
					}
				}
			}
		}
	}

	public List<BackendProduct> GetAvatarProducts()
	{
		List<BackendProduct> avatarProducts = GetProducts(BackendProduct.ProductType.Avatar, "purchasable");
		return avatarProducts;
	}

	public ProductId GetAvatarProductId(AvatarDefinition avatarDefinition)
	{
		// Takes the first avatar product tagged purchasable whose associated item is this avatar.
		// Null is returned when none exists.
		BackendProduct product = GetAvatarProducts()
			.FirstOrDefault(entry => entry.AssociatedItemId == avatarDefinition.Id);
		if (product != null)
		{
			return product.ProductId;
		}
		return null;
	}
	
	/// <summary>
	/// Reports three states. If the player owns the avatar, both flags are false and the result is
	/// null. If it is unowned but a purchasable product exists, unowned is true, locked is false
	/// and that product is returned. If it is unowned with no product, both flags are true and the
	/// result is null. A missing inventory entry counts the same as a count below 1.
	/// </summary>
	public BackendProduct GetAvatarUsageStatus(AvatarDefinition avatarDefinition, out bool unowned, out bool locked)
	{
		var inventory = GameSession.Profile.Inventory;
		BackendItem item = null;
		inventory.TryGetValue(avatarDefinition.Id, out item);
		unowned = (item == null || item.Count < 1);
		BackendProduct product = FindPurchasableProductByItemId(avatarDefinition.Id, BackendProduct.ProductType.Avatar);
		locked = unowned && (product == null);
		return (unowned && !locked) ? product : null;
	}
	
	/// <summary>
	/// Product type Unknown matches every product. A product is kept only if its Tags contain every
	/// requested tag. Intersect drops duplicates, so a call such as ("purchasable", "purchasable")
	/// gives a count of 1 against a length of 2 and matches nothing.
	/// </summary>
	public List<BackendProduct> GetProducts(BackendProduct.ProductType productType, params string[] tags)
	{
		List<BackendProduct> products = new List<BackendProduct>();
		foreach(BackendProduct product in m_productTable.Values)
		{
			if (productType == BackendProduct.ProductType.Unknown || product.Type == productType)
			{
				if (tags == null
					|| tags.Length == 0
					|| product.Tags.Intersect(tags).Count() == tags.Length)
				{
					products.Add(product);
				}
			}
		}
		return products;
	}

	/// <summary>
	/// Returns all products that are purchasable, whether it be from gold or real-world currency. 
	/// </summary>
	public List<BackendProduct> GetPurchasableProducts(BackendProduct.ProductType productType, params string[] tags)
	{
		// Appends "purchasable" to the caller's tags. For example, {"featured"} becomes
		// {"featured", "purchasable"}. Both null and empty tags become just {"purchasable"}.
		string[] finalTags = null;
		if (tags != null)
		{
			finalTags = new string[tags.Length + 1];
			System.Array.Copy(tags, finalTags, tags.Length);
		}
		else
		{
			finalTags = new string[1];
		}
		finalTags[finalTags.Length - 1] = "purchasable";

		return GetProducts(productType, finalTags);
	}

	public List<BackendProduct> GetNonPurchasableProducts(BackendProduct.ProductType productType, params string[] tags)
	{
		// Same as GetPurchasableProducts, but the appended tag is "nonpurchasable".
		string[] finalTags = null;
		if (tags != null)
		{
			finalTags = new string[tags.Length + 1];
			System.Array.Copy(tags, finalTags, tags.Length);
		}
		else
		{
			finalTags = new string[1];
		}
		finalTags[finalTags.Length - 1] = "nonpurchasable";

		return GetProducts(productType, finalTags);
	}
	
	public InventoryItemDefinition FindItemDefinition(ItemId id)
	{
		if (id != null)
		{
			Item item;
			if (m_itemTable.TryGetValue(id, out item))
			{
				return item.Definition;
			}
		}
		return null;
	}
	
	/// <summary>
	/// First tries any product whose associated item is this id. If none matches, it falls back to
	/// the product whose id text equals the item id's text.
	/// </summary>
	public BackendProduct FindRecipeProduct(ItemId id)
	{
		BackendProduct product = null;
		if (id != null)
		{
			product = FindProductBySingleItem(id);
			if (product == null)
			{
				 product = FindProduct(new ProductId(id.ToString()));
			}
		}
		return product;
	}

	public BackendProduct FindProduct(ProductId id)
	{
		BackendProduct product;
		if (id != null)
		{
			if (m_productTable.TryGetValue(id, out product))
			{
				return product;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the purchasable children filed under this id as their parent, filtered lazily by
	/// type. An empty list comes back when the id is null or has no children.
	/// </summary>
	public IEnumerable<BackendProduct> FindPurchasableProducts(ProductId id, BackendProduct.ProductType type)
	{
		List<BackendProduct> products = null;
		if (id != null)
		{
			if (m_parentProductTable.TryGetValue(id, out products))
			{
				return products.Where(item => item.Type == type);
			}
		}
		return new List<BackendProduct>();
	}
	
	public BackendProduct FindProductBySingleItem(ItemId id, BackendProduct.ProductType type)
	{
		if (id != null)
		{
			// With several matching products, the one returned depends on the dictionary's
			// enumeration order.
			return m_productTable.Values.FirstOrDefault(entry => entry.AssociatedItemId == id && entry.Type == type);
		}
		return null;
	}
	
	public BackendProduct FindProductBySingleItem(ItemId id)
	{
		if (id != null)
		{
			return m_productTable.Values.FirstOrDefault(entry => entry.AssociatedItemId == id);
		}
		return null;
	}

	/// <summary>
	/// Goes from the item to its product of the given type, then to the first purchasable child
	/// filed under that product's id. For example, item X gives product "P", which gives "P.1".
	/// </summary>
	public BackendProduct FindPurchasableProductByItemId(ItemId itemId, BackendProduct.ProductType type)
	{
		BackendProduct product = FindProductBySingleItem(itemId, type);
		if (product != null)
		{
			return FindPurchasableProducts(product.ProductId, type).FirstOrDefault();
		}
		return null;
	}

	/// <summary>
	/// Tags must match exactly. The result is lazy, so it reflects the table at the time it is
	/// enumerated.
	/// </summary>
	public IEnumerable<BackendProduct> FindProductsByTag(string tag)
	{
		return m_productTable.Values.Where(product => product.Tags.Contains(tag));
	}
	
	public bool IsInAppPurchase(ProductId productId)
	{
		BackendProduct product = FindProduct(productId);
		return (product != null) ? product.InAppPurchase : false;
	}

	public IEnumerable<BackendProduct> GetInAppPurchaseProducts()
	{
		return m_productTable.Values.Where(product => IsInAppPurchase(product.ProductId));
	}

	public List<string> GetInAppPurchaseProductIds()
	{
		IEnumerable<BackendProduct> iapProducts = GetInAppPurchaseProducts();
		List<string> productIds = new List<string>();
		if (iapProducts != null)
		{
			foreach (BackendProduct p in iapProducts)
			{
				if (null != p.ProductId)
				{
					productIds.Add(p.ProductId.ToString());
				}
				else
				{
				}
			}

		}
		else
		{
		}

		return productIds;
	}

	/// <summary>
	/// Returns -1 for an unknown product so that a missing product can be told apart from a zero
	/// cost.
	/// </summary>
	public int GetGoldCost(ProductId id)
	{
		BackendProduct product = FindProduct(id);
		return (product != null) ? product.GoldCost : -1;
	}
	
	public int GetGemCost(ProductId id)
	{
		BackendProduct product = FindProduct(id);
		return (product != null) ? product.GemCost : -1;
	}

	/// <summary>
	/// True only after both the store step and the inventory step have run since the last Clear.
	/// </summary>
	public bool IsReady
	{
		get
		{
			return ProductInfoReady && InventoryInfoReady;
		}
	}

	/// <summary>
	/// A substring test over the recipe hash keys. The result depends on the hash text containing
	/// the id, so "card1" also matches a key that contains "card12".
	/// </summary>
	public bool IsCardInRecipes(string cardItemId)
	{
		List<string> keys = m_itemsToRecipe.Keys.ToList();
		foreach(string key in keys)
		{
			if (key.Contains(cardItemId) == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts the recipes that list the hash of these cards among their partial hashes. Returns 0
	/// when none do.
	/// </summary>
	public int RecipeCount(List<string> cards)
	{
		int recipeCount = 0;
		string recipeHash = Recipe.GenerateHash(cards);
		List<Recipe> recipes = null;
		if (m_partialRecipesToRecipes.TryGetValue(recipeHash, out recipes))
		{
			recipeCount = recipes.Count;
		}
		return recipeCount;
	}

	/// <summary>
	/// Looks for the exact card set. Returns null when no recipe has that hash.
	/// </summary>
	public Recipe GetRecipeProduct(List<string> cards)
	{
		Recipe recipe = null;
		string recipeHash = Recipe.GenerateHash(cards);
		m_itemsToRecipe.TryGetValue(recipeHash, out recipe);
		return recipe;
	}

    /// <summary>
    /// Turns a recipe's product id into the product for the item the recipe makes. Returns null if
    /// either lookup fails.
    /// </summary>
    public BackendProduct GetRecipeResultantProduct(ProductId recipeProductId)
    {
        BackendProduct resultantProduct = null;
        Recipe recipe = null;
        if (m_productIdToRecipe.TryGetValue(recipeProductId, out recipe))
        {
            resultantProduct = FindRecipeProduct(recipe.ResultantItemId);
        }
        return resultantProduct;
    }

    public int GetRecipeGoldCostForProduct(ProductId recipeProductId)
    {
        // Returns 0 when the product id has no recipe.
        int goldCost = 0;
        Recipe recipe = null;
        if (m_productIdToRecipe.TryGetValue(recipeProductId, out recipe))
        {
            goldCost = recipe.GoldCost;
        }
    
        return goldCost;
    }

	/// <summary>
	/// Finds the product for the item, then uses that product's Cost text as the key into
	/// m_recipeGoldCosts. TryGetValue leaves goldCost at 0 when the key is missing.
	/// </summary>
	public int GetRecipeGoldCost(ItemId cardUsedId)
	{
		int goldCost = 0;

		BackendProduct recipeProduct = FindRecipeProduct(cardUsedId);
		if (recipeProduct != null)
		{
			m_recipeGoldCosts.TryGetValue(recipeProduct.Cost.ToString(), out goldCost);
		}

		return goldCost;
	}

	/// <summary>
	/// Resets the ready flags and drops the definition database references. The product, item and
	/// recipe tables are left as they are.
	/// </summary>
	public void Clear()
	{
		ProductInfoReady = false;
		InventoryInfoReady = false;

		DeckDefinitions = null;
		AvatarDefinitions = null;
		LootTableDefinitions = null;
		ConsumableDefinitions = null;
	}

	/// <summary>
	/// Local definitions are loaded first, without waiting. Then the store request runs without
	/// ignoring a no-internet error. On a store error the callback receives that error and the
	/// inventory step is skipped. On success the callback receives the inventory result, and
	/// ApplyUserSettings runs after it.
	/// </summary>
	public void Initialize(
		Dictionary<ItemId, BackendItem> inventory
		, Action<BackendError> callback)
	{
		this.ApplyGameData();

		this.RequestStoreInformation(
			false
			, (requestStoreInfoError) =>
			{
				if (requestStoreInfoError == BackendError.None)
				{
					this.ProcessInventory(inventory
						, (requestInventoryError) =>
						{
							callback(requestInventoryError);

							this.ApplyUserSettings();
						}
					);
				}
				else
				{
					callback(requestStoreInfoError);
				}
			}
		);
	}
	
	/// <summary>
	/// Insert an InventoryItemDefinition into our item table,
	/// keyed by its item id.
	///
	/// If the definition is null, no insertion will take place.
	/// </summary>
	private void InsertDefinition(InventoryItemDefinition item)
	{
		// Creates the entry if needed, otherwise reuses it. A later definition with the same id
		// replaces the earlier one.
		if (item != null)
		{
			Item storeItem = null;
			ItemId itemId = item.Id;
			if (!m_itemTable.TryGetValue(itemId, out storeItem))
			{
				storeItem = new Item();
				storeItem.Id = itemId;
				m_itemTable[itemId] = storeItem;
			}
			storeItem.Definition = item;
		}
	}
	
	/// <summary>
	/// Only makes sure an entry exists and never touches Definition. Items without a local
	/// definition therefore stay invisible to GetCards, GetDecks and Avatars.
	/// </summary>
	private void InsertProductItem(BackendItem backItem)
	{
		if (backItem != null)
		{
			Item storeItem = null;
			ItemId itemId = backItem.ItemId;
			if (!m_itemTable.TryGetValue(itemId, out storeItem))
			{
				storeItem = new Item();
				storeItem.Id = itemId;
				m_itemTable[itemId] = storeItem;
			}
		}
	}
	
	/// <summary>
	/// A product with the same id overwrites the earlier one. Purchasable ids with no '.' are not
	/// filed under any parent.
	/// </summary>
	private void InsertProduct(BackendProduct product)
	{
		if (product != null)
		{
			m_productTable[product.ProductId] = product;
			if (product.Tags.Contains("purchasable"))
			{
				//'tis okay if this fails
				string rawProductId = product.ProductId.ToString();
				int lastPart = rawProductId.LastIndexOf('.');
				if (lastPart >= 0)
				{
					ProductId parentProduct = new ProductId(rawProductId.Substring(0, lastPart));
					List<BackendProduct> parentList;
					if (!m_parentProductTable.TryGetValue(parentProduct, out parentList))
					{
						parentList = new List<BackendProduct>();
						m_parentProductTable[parentProduct] = parentList;
					}
					parentList.Add(product);
				}
			}
		}
	}

	public FactionDefinitionDB DeckDefinitions;
	public AvatarDefinitionDB AvatarDefinitions;
	public LootTableDefinitionDB LootTableDefinitions;
	public ConsumableDefinitionDB ConsumableDefinitions;

	/// <summary>
	/// Loads four singleton definition databases into the item table. Cards come from each
	/// faction's deck, found by the faction's ItemId. A card that appears in several decks is
	/// inserted again under the same id.
	/// </summary>
	private void ApplyGameData()
	{
		// convert faction definitions
		this.DeckDefinitions = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance();
		if (null != this.DeckDefinitions && null != this.DeckDefinitions.DefinitionList)
		{
			foreach (FactionDefinition faction in this.DeckDefinitions.DefinitionList)
			{
				this.InsertDefinition(faction);

				FactionInstance deck = this.DeckDefinitions.FindByItem(faction.ItemId);
				foreach (CardDefinition card in deck.Cards)
				{
					this.InsertDefinition(card);
				}
			}
		}
		else
		{
		}

		// convert avatar definitions
		this.AvatarDefinitions = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance();
		if (null != this.AvatarDefinitions && null != this.AvatarDefinitions.DefinitionList)
		{
			foreach (AvatarDefinition avatar in this.AvatarDefinitions.DefinitionList)
			{
				this.InsertDefinition(avatar);
			}
		}
		else
		{
		}

		// convert loot definitions
		this.LootTableDefinitions = ResourceDefinitionDB<LootTableDefinition, LootTableDefinitionDB>.Instance();
		if (null != this.LootTableDefinitions && null != this.LootTableDefinitions.DefinitionList)
		{
			foreach (LootTableDefinition loot in this.LootTableDefinitions.DefinitionList)
			{
				this.InsertDefinition(loot);
			}
		}
		else
		{
		}

		// convert consumable definitions
		this.ConsumableDefinitions = ResourceDefinitionDB<ConsumableDefinition, ConsumableDefinitionDB>.Instance();
		if (null != this.ConsumableDefinitions && null != this.ConsumableDefinitions.DefinitionList)
		{
			foreach (ConsumableDefinition consumable in this.ConsumableDefinitions.DefinitionList)
			{
				this.InsertDefinition(consumable);
			}
		}
		else
		{
		}
	}
	
	private void ApplyUserSettings()
	{
	}

	// update store information
	private void RequestStoreInformation(
		bool ignoreNoInternetConnectionError
		, Action<BackendError> callback)
	{
		// Each group of tables is rebuilt only when its part of the response is non-null;
		// otherwise the earlier contents are kept. On failure the ready flag is not touched, but
		// the callback still receives response.Error.
		CoroutineKeeper.Instance().StartCoroutine(
			Backend.Op.GetProductsList(GameSession.SessionId, ignoreNoInternetConnectionError, false, response=>
			{
				if (response.Success)
				{
					//regardless of the product result, we're ready to proceed - but we need to check if item and recipe are null

					if (response.Products != null)
					{
						m_productTable.Clear();

						// process product list
						m_parentProductTable.Clear();
						foreach (BackendProduct product in response.Products)
						{
							InsertProduct(product);

							// Products without items add nothing to the item table, but they were
							// already added to the product table above.
							if (product.Items == null || product.Items.Length == 0)
							{
								continue;
							}
						
							foreach (BackendItem productItem in product.Items)
							{
								InsertProductItem(productItem);
							}
						}
					}

					if (response.Recipes != null)
					{
						// Like the product tables, the recipe tables are rebuilt from scratch when
						// the response carries a recipe list.
						m_itemsToRecipe.Clear();
						m_partialRecipesToRecipes.Clear();
						m_productIdToRecipe.Clear();
						// Replaced as a whole, so costs from an earlier response are dropped even
						// when this one has fewer.
						m_recipeGoldCosts = response.RecipeGoldCosts;
					
						// process recipe list
						foreach(string recipeKey in response.Recipes.Keys)
						{
							BackendRecipe recipeValue = response.Recipes[recipeKey];
						
							// insert recipe
							Recipe recipe = new Recipe(new ProductId(recipeKey), recipeValue, this);

							// insert recipe (by recipe hash)
							m_itemsToRecipe[recipe.RecipeHash] = recipe;

							// update partial recipes table with recipe
							foreach(string partialHash in recipe.PartialRecipeHashes)
							{
								List <Recipe> partialList = null;
								if (!m_partialRecipesToRecipes.TryGetValue(partialHash, out partialList))
								{
									partialList = new List<Recipe>();
									m_partialRecipesToRecipes[partialHash] = partialList;
								}
								partialList.Add(recipe);
							}
							// Recipes with the same resultant product overwrite one another, and
							// the last one read wins.
							m_productIdToRecipe[recipe.ResultantProductId] = recipe;
						}
					}
		
					// process store page/badge
					if (response.Pages != null && response.Pages.Count > 0)
					{
						m_storePageTable = response.Pages;
					}
					if (response.Badges != null && response.Badges.BadgePaths != null)
					{
						m_storeBadgeList = response.Badges;
					}

					// Set on any successful response, even one with a null product list.
					ProductInfoReady = true;
					if (this.IsReady)
					{
						ProductManager.OnInventoryInitialized();
					}
				}

				callback(response.Error);
			})
		);
	}
	
	public BackendStorePage GetStorePage(string pageid)
	{
		BackendStorePage page = null;
		// Returns null for an unknown page id.
		m_storePageTable.TryGetValue(pageid, out page);
		return page;
	}
	
	public BackendBadgeList GetBadgeList()
	{
		return m_storeBadgeList;
	}

	// update user inventory information
	private void ProcessInventory(
		Dictionary<ItemId, BackendItem> inventory
		, Action<BackendError> callback)
	{
		// Marks inventory as ready and raises the initialized event if the product side is also
		// ready. It then calls the callback with no error before returning.
		this.InventoryInfoReady = true;
		if (this.IsReady)
		{
			ProductManager.OnInventoryInitialized();
		}

		// settle mightily into the callback (ProductInfoReady should be true by now)
		callback(BackendError.None);
	}
	
	/// <summary>
	/// Requests with a null id, a non-positive quantity or an unknown product get NoMatchingProduct
	/// at once, without a backend call. Otherwise the profile is reloaded and metrics are logged on
	/// success. Whatever the result, the store is then refreshed, and only after that does the
	/// caller get the original purchase response.
	/// </summary>
	public void AwardPurchase(ProductId productId, int quantity, VirtualCurrency costType, Action<BackendPurchaseResponse> callback)
	{
		if (productId == null || quantity <= 0)
		{
			Debug.Log(string.Format("No ProductId or Amount specified for purchase: {0} x {1}", productId, quantity));
			callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.NoMatchingProduct));
			return;
		}
		
		BackendProduct product = null;
		if (!m_productTable.TryGetValue(productId, out product))
		{
			Debug.Log(string.Format("Invalid ProductId specified for purchase: {0}", productId));
			callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.NoMatchingProduct));
			return;
		}

        // Every path after this point closes the prompt before calling back, including a failed
        // store refresh.
        LoadingPrompt lp = UI.Loading("Downloading...", "Please wait while we process your reward!");

		CoroutineKeeper.Instance().StartCoroutine(
		Backend.Op.PurchaseProduct(productId, quantity, costType, GameSession.SessionId, false, response => {
			if (response.Success)
			{
				GameSession.InitFromServer(response.BackendProfile);
				
				// log metrics for the buy
				DataMetricPurchase metric = new DataMetricPurchase(product, quantity, costType);
				MetricsManager.Log(metric);
				foreach (DataMetricPurchase lineItemMetric in metric.LineItemMetrics)
				{
					MetricsManager.Log(lineItemMetric);
				}		
			}

			CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetProductListAvailable(GameSession.SessionId, false, 
				availableResponse =>
				{
					if (true == availableResponse.Available)
					{
						this.RequestStoreInformation(
							false
							, (requestStoreInfoError) =>
							{
								if (requestStoreInfoError == BackendError.None)
								{
									this.ProcessInventory(GameSession.Profile.Inventory
										, (requestInventoryError) =>
										{
											this.ApplyUserSettings();
										}
									);

									//invoke the event that performed the update
									if (null != this.OnProductsChanged)
									{
										this.OnProductsChanged(null, null);
									}
								}
								lp.Close();
								callback(response);
							}
						);
					}
					else
					{
						lp.Close();
						callback(response);
					}
				}
			));
		}));
	}
	
	public void Purchase(ProductId productId, int quantity, VirtualCurrency costType, Action<BackendPurchaseResponse> callback, string loadingText)
	{
		if (productId == null || quantity <= 0)
		{
			Debug.Log(string.Format("No ProductId or Amount specified for purchase: {0} x {1}", productId, quantity));
			callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.NoMatchingProduct));
			return;
		}
		
		BackendProduct product = null;
        bool randomOnlyRecipe = false;
		// Paying with the recipe currency resolves the product through the recipe table. Any other
		// currency uses the product id directly.
		if (costType == VirtualCurrency.recipe)
		{
            Recipe recipe = null;
            if (m_productIdToRecipe.TryGetValue(productId, out recipe))
            {
                // For a random recipe the product stays null. The !randomOnlyRecipe checks below
                // keep the code from reading it.
                randomOnlyRecipe = recipe.ResultantItemId.ToString() == kRandomRecipe;
                if( !randomOnlyRecipe )
                {
                    product = FindRecipeProduct(recipe.ResultantItemId);
                    if (product == null)
                    {
                        Debug.Log(string.Format("Product could not be found from associated item id: {0}", recipe.ResultantItemId));
                        callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.NoMatchingProduct));
                        return;
                    }
                }
            }
            else
            {
                Debug.Log(string.Format("Recipe could not be found from product id: {0}", productId));
                callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.NoMatchingProduct));
                return;
            }
		}
        else if (!m_productTable.TryGetValue(productId, out product))
		{
			Debug.Log(string.Format("Invalid ProductId specified for purchase: {0}", productId));
			callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.NoMatchingProduct));
			return;
		}

		LoadingPrompt lp = UI.Loading(loadingText, "T_STORE_PURCHASE_BODY");

		// In-app products go through m_InAppPurchasing and skip the store refresh. Random recipes
		// always take the backend path.
		if (!randomOnlyRecipe && product.InAppPurchase == true)
		{
			if (m_InAppPurchasing.CanMakePurchases)
			{
				m_InAppPurchasing.Purchase(product, response => {
					lp.Close();

					//apply the new backend profile if the purchase was successful
					if (response.Success)
					{
						GameSession.InitFromServer(response.BackendProfile);
					}

					callback(response);
				});
			}
			else
			{
				// The alert and the Cancelled response are run through the prompt's
				// PerformWhenDone rather than being sent right away.
				lp.PerformWhenDone(
					delegate()
					{
						UI.Alert("Oops", "Your parental control settings do not permit you to make purchases on this device.", null);
						callback(new BackendPurchaseResponse(BackendError.None, PurchaseError.Cancelled));
					}
				);
			}
		}
		else
		{
			// Follows the same reload, metrics and refresh sequence as AwardPurchase, except that
			// metrics are skipped for random recipes.
			CoroutineKeeper.Instance().StartCoroutine(Backend.Op.PurchaseProduct(productId, quantity, costType, GameSession.SessionId, false, response => {
				if (response.Success)
				{
					GameSession.InitFromServer(response.BackendProfile);
					
					// log metrics for the buy
                    if( !randomOnlyRecipe )
                    {
                        DataMetricPurchase metric = new DataMetricPurchase(product, quantity, costType);
                        MetricsManager.Log(metric);
                        foreach (DataMetricPurchase lineItemMetric in metric.LineItemMetrics)
                        {
                            MetricsManager.Log(lineItemMetric);
                        }
                    }
				}

				CoroutineKeeper.Instance().StartCoroutine(Backend.Op.GetProductListAvailable(GameSession.SessionId, false, 
					availableResponse =>
					{
						if (true == availableResponse.Available)
						{
							this.RequestStoreInformation(
								false
								, (requestStoreInfoError) =>
								{
									if (requestStoreInfoError == BackendError.None)
									{
										this.ProcessInventory(GameSession.Profile.Inventory
											, (requestInventoryError) =>
											{
												this.ApplyUserSettings();
											}
										);

										//invoke the event that performed the update
										if (null != this.OnProductsChanged)
										{
											this.OnProductsChanged(null, null);
										}
									}
									lp.Close();
									callback(response);
								}
							);
						}
						else
						{
							lp.Close();
							callback(response);
						}
					}
					));
			}));
		}
	}
	
	/// <summary>
	/// Writes each total straight into the profile's inventory by item id, skipping null ids, then
	/// reloads the session from that profile. A null array does nothing.
	/// </summary>
	private void UpdateItemTotals(BackendItem[] itemTotals)
	{
		if (itemTotals != null)
		{
			// HACK: Apply these changes directly to the profile
			BackendPublicProfile profile = GameSession.Profile.Backend;
			foreach (BackendItem item in itemTotals)
			{
				if (item.ItemId != null)
				{
					profile.Inventory[item.ItemId] = item;
				}
			}
			// for a snappier user experience - initialize the profile that we have immediate figured out
			GameSession.InitFromServer(profile);
		}
	}
	
	/// <summary>
	/// In-app products always count as affordable. The gem currency compares against Gems, and
	/// every other currency, recipe included, compares against Gold. For example, a GoldCost of 100
	/// with 150 Gold gives true.
	/// </summary>
	public bool CanUserAffordProduct(BackendProduct product, VirtualCurrency costType)
	{
		if (product.InAppPurchase)
		{
			return true;
		}
		else if (costType == VirtualCurrency.gem)
		{
			return product.GemCost <= GameSession.Profile.Backend.Gems;
		}
		else
		{
			return product.GoldCost <= GameSession.Profile.Backend.Gold;
		}
	}

	/// <summary>
	/// Gems are tried before gold. A cost of zero never counts, so a free product returns false and
	/// leaves theCurrency unchanged. For example, a GemCost of 0 and a GoldCost of 50 with 50 Gold
	/// picks gold.
	/// </summary>
	public bool CanUserAffordProductWithAnyCurrency(BackendProduct product, ref VirtualCurrency theCurrency)
	{
		if (product.GemCost > 0 && product.GemCost <= GameSession.Profile.Backend.Gems)
		{
			theCurrency = VirtualCurrency.gem;
			return true;
		}
		else if (product.GoldCost > 0 && product.GoldCost <= GameSession.Profile.Backend.Gold)
		{
			theCurrency = VirtualCurrency.gold;
			return true;
		}

		return false;
	}
}

/// <summary>
/// Restricts on account age in seconds. The comparison string is passed to the base constructor
/// unchanged.
/// </summary>
class AccountAgeRestriction : ComparableRestriction<long>
{
	public AccountAgeRestriction(string comparableValue)
		: base(comparableValue)
	{
	}
		
	/// <summary>
	/// The cast truncates the fraction, so a profile created 90.7 seconds ago gives 90.
	/// </summary>
	protected override long GetComparableValue(BackendPublicProfile profile)
	{
		return (long)(DateTimeOffset.UtcNow - profile.CreatedAt).TotalSeconds;
	}
}
