// Stand-in for the game's HTTP server (see Server.cs). This part: the product catalogue (the game's own
// Resources/products_json.json), purchases with gold, gems or a recipe, store receipts, coupons, client values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;

namespace GameServer
{
	public partial class Server
	{
		readonly HashSet<string> m_ProductReaders = new HashSet<string>();
		readonly HashSet<string> m_UsedCoupons = new HashSet<string>();
		Dictionary<string, object> m_Catalogue;

		void LoadCatalogue()
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "products_json.json");
			m_Catalogue = File.Exists(path) ? Dict(JsonReader.Deserialize<Dictionary<string, object>>(File.ReadAllText(path)), "p") : null;
			m_Catalogue = m_Catalogue ?? new Dictionary<string, object> { { "products", new object[0] } };
		}

		/// <summary>
		/// The catalogue; product_update_available stays true for a session until it has read it.
		/// </summary>
		object Products(Call call)
		{
			m_ProductReaders.Add(call.Token);
			return m_Catalogue;
		}

		Dictionary<string, object> Product(string id)
		{
			return Arr(m_Catalogue, "products").Cast<Dictionary<string, object>>().FirstOrDefault(p => Str(p, "id") == id);
		}

		static Dictionary<string, object> Item(string id, int count)
		{
			return new Dictionary<string, object> { { "item_id", id }, { "count", count } };
		}

		static Dictionary<string, object> Failed(string error)
		{
			return new Dictionary<string, object> { { "items_granted", new object[0] }, { "item_totals", new object[0] }, { "purchase_error", error } };
		}

		/// <summary>
		/// Grants and charges, answered as BackendPurchaseResponse reads it: the changes, the new totals, the profile.
		/// </summary>
		Dictionary<string, object> Apply(Account account, Dictionary<string, int> grant, Dictionary<string, int> cost)
		{
			var changes = new Dictionary<string, int>(grant);
			foreach (var price in cost.Where(p => p.Value != 0))
			{
				changes[price.Key] = changes.GetValueOrDefault(price.Key) - price.Value;
			}
			foreach (var change in changes)
			{
				Give(account, change.Key, change.Value);
			}
			return new Dictionary<string, object>
			{
				{ "items_granted", changes.Select(c => Item(c.Key, c.Value)).ToArray() },
				{ "item_totals", changes.Keys.Select(k => Item(k, Count(account, k))).ToArray() },
				{ "profile", Profile(account) },
			};
		}

		/// <summary>
		/// cost_name is "currency.variant": the catalogue's cost of that name (with the product's adders and
		/// multipliers for the currency) buys the product's items times the variant; "recipe.x" crafts a recipe.
		/// </summary>
		object PurchaseProduct(Call call)
		{
			Account account = call.Account;
			string id = Str(call.Body, "product_id");
			int quantity = Math.Max(1, Int(call.Body, "quantity"));
			string[] costName = (Str(call.Body, "cost_name") ?? string.Empty).Split('.', 2);
			var grant = new Dictionary<string, int>();
			var cost = new Dictionary<string, int>();
			if (costName[0] == "recipe")
			{
				if (!Recipe(id, grant, cost))
				{
					return Failed("NoMatchingProduct");
				}
			}
			else
			{
				Dictionary<string, object> product = Product(id);
				Dictionary<string, object> price = Dict(Dict(Dict(m_Catalogue, "costs"), Str(product, "cost_id")), string.Join(".", costName));
				if (product == null || price == null || costName.Length < 2)
				{
					return Failed("NoMatchingProduct");
				}
				int variant = int.TryParse(costName[1], out int n) ? n : 1;
				foreach (var item in Dict(product, "items") ?? Empty())
				{
					grant[item.Key] = grant.GetValueOrDefault(item.Key) + Convert.ToInt32(item.Value) * variant * quantity;
				}
				int adder = Int(Dict(product, "cost_adders"), costName[0]);
				object multiplier = Dict(product, "cost_multipliers")?.GetValueOrDefault(costName[0]);
				foreach (var amount in price)
				{
					int count = Convert.ToInt32(amount.Value) + adder;
					count = multiplier == null ? count : (int)Math.Ceiling(Convert.ToDouble(multiplier) * count);
					cost[amount.Key] = cost.GetValueOrDefault(amount.Key) + count * quantity;
				}
				if (!MeetsRestrictions(account, product, grant))
				{
					return Failed("DoesNotMeetNeeds");
				}
			}
			if (cost.Any(c => Count(account, c.Key) < c.Value))
			{
				return Failed("TransactionError");
			}
			return Apply(account, grant, cost);
		}

		/// <summary>
		/// Recipe "item.rarity" of the catalogue's recipes: its three cards for the item, at the gold cost the game
		/// shows (the dearest of the cards' recipe costs).
		/// </summary>
		bool Recipe(string id, Dictionary<string, int> grant, Dictionary<string, int> cost)
		{
			int dot = (id ?? string.Empty).LastIndexOf('.');
			Dictionary<string, object> recipe = dot < 0 ? null : Dict(Dict(Dict(m_Catalogue, "recipes"), id.Substring(0, dot)), id.Substring(dot + 1));
			if (recipe == null || id.Substring(0, dot) == ProductManager.kRandomRecipe)
			{
				return false;
			}
			grant[id.Substring(0, dot)] = 1;
			int gold = 0;
			foreach (string card in Arr(recipe, "cards").Select(Convert.ToString))
			{
				cost[card] = cost.GetValueOrDefault(card) + 1;
				Dictionary<string, object> product = Arr(m_Catalogue, "products").Cast<Dictionary<string, object>>()
					.FirstOrDefault(p => Dict(p, "items")?.Keys.SequenceEqual(new[] { card }) == true) ?? Product(card);
				gold = Math.Max(gold, Int(Dict(m_Catalogue, "recipe_costs"), Str(product, "cost_id")));
			}
			cost["gold"] = gold;
			return true;
		}

		/// <summary>
		/// The product's restrictions the server can judge: items the player must own, and room for the items.
		/// </summary>
		bool MeetsRestrictions(Account account, Dictionary<string, object> product, Dictionary<string, int> grant)
		{
			foreach (string id in Arr(product, "restrictions").Select(Convert.ToString))
			{
				Dictionary<string, object> restriction = Dict(Dict(m_Catalogue, "restrictions"), id);
				if (Arr(restriction, "has_item").Cast<Dictionary<string, object>>().Any(item => Count(account, Str(item, "item_id")) < Int(item, "count")))
				{
					return false;
				}
				if (true.Equals(restriction?.GetValueOrDefault("room_in_stack")) && grant.Any(g => g.Key != "gold" && g.Key != "gem" && Count(account, g.Key) + g.Value > 1))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A code of the server's data: unknown, expired, already redeemed by this account, or (single use) by
		/// another are refused the way the coupon panel maps them.
		/// </summary>
		object RedeemCoupon(Call call)
		{
			string code = (Str(call.Body, "coupon_id") ?? string.Empty).Trim().ToUpperInvariant();
			Dictionary<string, object> coupon = Dict(Dict(m_Data, "coupons"), code);
			if (coupon == null)
			{
				return Failed("InvalidCoupon");
			}
			if (Time(Str(coupon, "expires"), DateTimeOffset.MaxValue) < DateTimeOffset.UtcNow)
			{
				return Failed("ExpiredCoupon");
			}
			if (call.Account.Coupons.Contains(code))
			{
				return Failed("AlreadyRedeemedCoupon");
			}
			if (true.Equals(coupon.GetValueOrDefault("single_use")) && m_UsedCoupons.Contains(code))
			{
				return Failed("CouponAlreadyUsed");
			}
			call.Account.Coupons.Add(code);
			m_UsedCoupons.Add(code);
			return Apply(call.Account, (Dict(coupon, "items") ?? Empty()).ToDictionary(i => i.Key, i => Convert.ToInt32(i.Value)), new Dictionary<string, int>());
		}

		/// <summary>
		/// Keeps the value; the answer names it as the one item set, since the game counts a purchase answer
		/// without items as failed (and then goes offline).
		/// </summary>
		object SetClientValue(Call call)
		{
			string key = Str(call.Body, "value_name");
			int value = Int(call.Body, "value");
			call.Account.Profile.ClientValues[key] = value;
			var item = new[] { Item(key, value) };
			return new Dictionary<string, object> { { "items_granted", item }, { "item_totals", item }, { "profile", Profile(call.Account) } };
		}
	}
}
