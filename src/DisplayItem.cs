/*
 * Pairs an inventory definition with an optional product ID. It reads unlock state from
 * GameSession.Profile, and reads gold cost and sale state from GameSession.Products. When no
 * product is found, those fall back to 0 and false.
 */
using System;
using Json;

public class DisplayItem
{
	public InventoryItemDefinition Definition;
	public ProductId ProductId;

	public DisplayItem()
	{
	}

	public bool HasProductId()
	{
		return ProductId != null;
	}

	public ProductId GetProductId()
	{
		if( ProductId == null ) throw new Exception("Invalid call?");
		return ProductId;
	}

	public bool IsUnlocked
	{
		get { return GameSession.Profile.IsUnlocked( Definition.Id );}
	}

	public int GoldCost
	{
		get
		{
			// A null ProductId is passed to the lookup as is; the log fires only when a set ID
			// finds no product.
			BackendProduct product = GameSession.Products.FindProduct( ProductId );
			if ( ProductId != null && product == null )
			{
				UnityEngine.Debug.Log("GoldCost Product=null " + ProductId.ToString());
			}
			return product != null ? product.GoldCost : 0;
		}
	}

	public bool OnSale
	{
		get
		{
			BackendProduct product = GameSession.Products.FindProduct( ProductId );
			return product != null ? product.OnSale : false;
		}
	}
}
