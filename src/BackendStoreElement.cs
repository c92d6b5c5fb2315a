public class BackendStoreElement : IValidatable, IDecodable, IVersioned
{
	/// Prefix for sub pages.
	private const string PagePrefix = "page/";

	private const string ProductPrefix = "product/";

	/// Prefix for image URIs that are relative to the online base URI.
	public readonly string OnlineDefinesDefined = "OnlineDefines://";

	/// Default value for an element's width. (Columns)
	private readonly int DEFAULT_WIDTH = 1;

	/// Default value for an element's height. (Rows)
	private readonly int DEFAULT_HEIGHT = 1;

	/// Default value for an element's position x/y.
	private readonly int DEFAULT_POSITION = 1;

	/// Default value for an element's name.
	private readonly string DEFAULT_NAME = string.Empty;

	/// Default value for an element's image.
	private readonly string DEFAULT_IMAGE = string.Empty;

	/// Default value for an element's link.
	private readonly string DEFAULT_LINK = string.Empty;

	/// Default value for an element's dynamic_typ/product type.
	private readonly string DEFAULT_DYNAMIC_TYPE = string.Empty;

	/// Width in columns.
	public int Width = 1;

	/// Height in rows.
	public int Height = 1;

	/// Name of the element.
	public string Name = string.Empty;

	/// URI pointing to an image.
	public string Image = string.Empty;

	/// API path.
	public string Link = string.Empty;

	/// Typed tag, indicating special content: (product/category, dynamic: toptrending/new/forCharacter)
	public string Dynamic_ProductType = string.Empty;

	/// x/y
	public MetroElementPosition Position;

	/// Keyword tags, indicating special content ("monster", "epic", "light", "home")
	public string[] Dynamic_Tags;

	/// Indicates if a touch on a store element must be performed twice before execution
	public bool DoubleTapReminder;

    /// Decode a blob received from the server.
    void IDecodable.Decode(NetworkDecoder decoder)
	{
		// The decoder's -1 is treated as "missing"; each field falls back to its default so a
		// sparse server entry still yields a 1x1 tile.
		this.Width = decoder.ReadInt("width");
		if (this.Width == -1)
		{
			this.Width = this.DEFAULT_WIDTH;
		}
		this.Height = decoder.ReadInt("height");
		if (this.Height == -1)
		{
			this.Height = this.DEFAULT_HEIGHT;
		}
		this.Name = decoder.ReadString("name");
		if (this.Name == null)
		{
			this.Name = this.DEFAULT_NAME;
		}
		this.Image = decoder.ReadString("image");
		if (this.Image == null)
		{
			this.Image = this.DEFAULT_IMAGE;
		}
		if (!string.IsNullOrEmpty(this.Image) && this.Image.StartsWith(this.OnlineDefinesDefined))
		{
			this.Image = string.Format("{0}{1}", OnlineDefines.GetUri(), this.Image.Substring(this.OnlineDefinesDefined.Length));
		}
		this.Link = decoder.ReadString("link");
		if (this.Link == null)
		{
			this.Link = this.DEFAULT_LINK;
		}
		// Position defaults to (1,1) per axis, so a missing x with a present y gives (1, y).
		int x = decoder.ReadInt("position_x");
		if (x == -1)
		{
			x = this.DEFAULT_POSITION;
		}
		int y = decoder.ReadInt("position_y");
		if (y == -1)
		{
			y = this.DEFAULT_POSITION;
		}
		this.Position = new MetroElementPosition(x, y);
		this.Dynamic_ProductType = decoder.ReadString("dynamic_producttype");
		if (this.Dynamic_ProductType == null)
		{
			this.Dynamic_ProductType = this.DEFAULT_DYNAMIC_TYPE;
		}
		// Tags are stored exactly as the decoder returns them, with no default substituted.
		this.Dynamic_Tags = decoder.ReadStringArray("dynamic_tags");
		DoubleTapReminder = decoder.ReadBool("double tap");
	}

    /// Ensure the integrity of this element.
    bool IValidatable.Valid()
	{
		return true;
	}

    /// The current version.
    bool IVersioned.IsVersioned(out int version)
	{
		version = 1;
		return true;
	}

	/// Initialize the element settings to represent values of a BackendProduct.
	public void InitializeFromProduct(BackendProduct product, MetroElementPosition pos)
	{
		// Size is always reset to 1x1 here, and image, type and tags are left unchanged from
		// before.
		this.Width = 1;
		this.Height = 1;
		this.Name = product.Name;
		this.Link = ProductPrefix + product.ProductId.ToString();
		// A new position is built from the coordinates so this element does not share the caller's
		// object.
		this.Position = new MetroElementPosition(pos.x, pos.y);
	}

	/// Parse an element's link so that it points to product and return that product id.
	public static ProductId GetProductIdFromLink(string linkText)
	{
		// If this link is for a product, parse out the id.
		if (linkText != null && linkText.StartsWith(ProductPrefix))
		{
			// For "product/123" the text after the prefix, "123", becomes the id; no check is made
			// that it is non-empty.
			string productIdText = linkText.Substring(ProductPrefix.Length);
			return new ProductId(productIdText);
		}

		// Links without the product prefix, including page links and null, yield null, so callers
		// must test for it.
		return null;
	}

	/// Return the element's ProductId (if it exists).
	public ProductId GetProductId()
	{
		return GetProductIdFromLink(this.Link);
	}
}
