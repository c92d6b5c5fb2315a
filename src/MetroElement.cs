/*
 * Displays one store tile. From a backend store element definition it sets the label, owned
 * counter, sale banner, purchase costs and image, then sends clicks back through caller-supplied
 * callbacks that receive the element's link. Initialize stores the definition and callbacks and
 * calls InitializeVisuals, and OnEnable repeats that call each time the object is re-enabled.
 * Images come either from a local atlas sprite or, for http/https strings, from ImageCache through
 * a coroutine that keeps the texture on the element. SetRealDimensions sizes the collider, image
 * and background, and clicks pass through StorePanel so a single click can be held back for a
 * possible double click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


/**
 * MetroElement represents an individual item in the Store.  Items include everything from individual cards to items.
 * Every MetroElement has a link, a name, and an image.
 * These elements are the foundation of the Store hierarchy.
 */
public class MetroElement : MonoBehaviour
{
	private const string COMING_SOON_KEY = "T_STORE_COMING_SOON";
	private const string LOADING_KEY = "T_STORE_LOADING";
	private const string IMAGE_FAILED_KEY = "T_STORE_IMAGE_FAILED";
	/// <summary>
	/// Delay in seconds before a single click is acted on, but only when a double-click callback is
	/// set.
	/// </summary>
	private const float DoubleClickTime = 0.35f;

	[SerializeField] protected UILabel		m_label;
	[SerializeField] private UITexture		m_image;

	[SerializeField] protected UISprite	m_bg;
	[SerializeField] protected UISprite	m_sprite;

	[SerializeField] protected UISprite	m_avatarSprite;

	[SerializeField] protected UISprite m_labelScrollBg;

	[SerializeField] protected GameObject	m_saleBanner;
	
	[SerializeField] protected GameObject	m_ownedCounter;
	[SerializeField] protected UILabel		m_ownedLabelCounter;

	[SerializeField] protected GameObject m_badgeAlertObject;

	[SerializeField] protected UISprite		m_sprBinaryOwned;
	
	[SerializeField] protected UIAtlas	SharedAtlasReference;
	[SerializeField] protected UIAtlas	FrontendAtlasReference;
	
	public int ElementWidth = 1;
	public int ElementHeight = 1;

	[SerializeField] protected PurchaseMethodsContainer m_purchaseMethodsContainer;

	[SerializeField] protected BootyButton		m_buyButton;
	[SerializeField] protected GameObject		m_ownedObject;
	
	private BackendStoreElement m_elementDefinition;

	public BackendStoreElement ElementDefinition 
	{
		get { return m_elementDefinition; }
	}

	public MetroElementPosition Position;

	protected Action<string>	m_singleClickCallback;
	protected Action<string>	m_doubleClickCallback;

	private bool				m_productIsComingSoon;

	/// <summary>
	/// Texture from an earlier web load. Once it is set, DoWebImageLoad skips the fetch and applies
	/// it straight away.
	/// </summary>
	private Texture m_cachedTexture;

	/// <summary>
	/// Set from the product's restrictions in InitializeVisuals. Costs and the sale banner are only
	/// set up when this is true.
	/// </summary>
	private bool m_meetsRestrictions = true;
	private string m_oldLabelText = string.Empty;

	protected void SetCallbacks(Action<string> singleClick, Action<string> doubleClick)
	{
		m_singleClickCallback = singleClick;
		m_doubleClickCallback = doubleClick;
	}

	public virtual void InitializeWithProduct(BackendStoreElement backendStoreElement, BackendProduct product, Action<string> singleClick=null, Action<string> doubleClick=null) { }

	protected void InitializeCosts(BackendProduct product)
	{
		// A null product hides the sale banner and returns early, so the owned object, buy button
		// and cost display keep their previous state.
		bool owned = product != null && product.Tags.Contains("owned");

		if (product == null)
		{
			m_saleBanner.SetActive(false);
			return;
		}

		// The sale banner shows only for a product tagged "sale" whose element has no custom
		// image. Ownership then hides it again, and it also hides the buy button.
		if (m_elementDefinition == null || string.IsNullOrEmpty(m_elementDefinition.Image))
		{
			m_saleBanner.SetActive(product.Tags.Contains("sale"));
		}
		else
		{
			m_saleBanner.SetActive(false);
		}

		if (owned)
		{
			m_saleBanner.SetActive(false);
		}

		if (m_ownedObject != null)
		{
			m_ownedObject.SetActive(owned);
		}

		if (m_buyButton != null)
		{
			m_buyButton.gameObject.SetActive(!owned);
		}

		if (m_purchaseMethodsContainer != null)
		{
			m_purchaseMethodsContainer.Initialize(product.GemCost, product.GoldCost, product.OriginalGemCost, product.OriginalGoldCost);
		}
	}

	private bool m_wasLabelEnabled;
	/// <summary>
	/// Passing true saves the label's enabled flag and text and shows the loading text. Passing
	/// false restores the saved text only if the label was enabled before; otherwise the label and
	/// its backing are hidden, and the loading text stays behind the hidden label.
	/// </summary>
	private void SetLoadingLabel(bool setActive)
	{
		if (setActive)
		{
			m_wasLabelEnabled = m_label.enabled;
			m_oldLabelText = m_label.text;
			m_labelScrollBg.enabled = true;
			m_label.enabled = true;
			m_label.text = LocalizationManager.Instance.GetString(LOADING_KEY);
		}
		else
		{
			if (m_wasLabelEnabled)
				m_label.text = m_oldLabelText;
			else
			{
				m_label.enabled = false;
				m_labelScrollBg.enabled = false;
			}
		}
	}

	/**
	 * Coroutine (Unity-approved async method) to load a texture and apply it to the
	 * m_image UITexture in the prefab
	 */
	public IEnumerator DoWebImageLoad( string imgURL )
	{
		if (m_cachedTexture == null)
		{
			bool done = false;
			SetLoadingLabel(true);

			// The fetch runs as a coroutine on the panel manager, not on this element, so stopping
			// this element's coroutines does not stop it. The callback checks "this == null"
			// because Unity reports a destroyed component as null, and the texture can arrive
			// after the tile is gone.
			Singleton<AobPanelManager>.Instance.StartCoroutine(ImageCache.Instance.GetImageAsync("store", imgURL, null, ImageCache.LoadType.Store, null, (Texture gottenTexture) =>
			{
				// "done" is set before the destroyed check so the waiting loop below always ends
				// once the callback runs.
				done = true;

				if (this == null)
					return;

				if (gameObject != null)
				{
					//if the texture is requested twice, its possible that we could actually hit this twice
					//no biggie, the cached texture falls through.
					m_cachedTexture = gottenTexture;
				}
			}));

			while (!done)
				yield return new WaitForEndOfFrame();

			SetLoadingLabel(false);
		}

		// A null texture, whether from a failed fetch or an empty result, shows the background
		// with the failed-image text instead.
		if (m_cachedTexture != null)
		{
			m_image.enabled = true;
			m_image.mainTexture = m_cachedTexture;
			m_image.color = Color.white;
			m_bg.enabled = false;
			// The image takes the background's scale, so SetRealDimensions should already have
			// sized the background.
			m_image.transform.localScale = m_bg.transform.localScale;
		}
		else
		{
			m_image.enabled = false;
			m_bg.enabled = true;

			m_label.text = LocalizationManager.Instance.GetString(IMAGE_FAILED_KEY);
			m_label.enabled = true;
			m_labelScrollBg.enabled = true;
		}
	}

	protected void ShowAndSetOwned(int number, BackendProduct product = null)
	{
		// A count of zero or less hides the counter. Products with a RoomInStackRestriction(true)
		// show a single owned sprite in place of the number.
		m_ownedCounter.SetActive(number > 0);
		if (number > 0)
		{
			m_ownedLabelCounter.text = number.ToString();

			bool isBinary = product != null && product.Restrictions.HasRestriction( new RoomInStackRestriction(true) );
			m_sprBinaryOwned.enabled = isBinary;
			m_ownedLabelCounter.enabled = !isBinary;
		}
	}

	/**
	 * Determines what the height adjust should be on heights greater than 1
	 */
	private float AspectRatioAdjustHeight( float aspectRatio, float height )
	{
		// The adjustment is chosen by width/height ratio. For example, a 300x100 tile has ratio 3,
		// which is above 2.5, so the height becomes 300. A 200x100 tile has ratio 2, above 1.5, so
		// the height becomes 200. At a ratio of 1.5 or less the height stays the same.
		return 
			( aspectRatio > ( 5f / 2f ) )
			? 3 * height
			: ( aspectRatio > ( 3f / 2f ) )
				? 2 * height
				: height;
	}

	/**
	 * Attempts to set the sprite in the element using a given passed atlas reference and the sprite name.
	 * 
	 * @param atlas The atlas to get the sprite from
	 * @param spritename The name of the sprite
	 */
	private void SetAtlasAndSprite(UIAtlas atlas, string spritename)
	{
		// The avatar sprite is always hidden here. The main sprite stays hidden unless both the
		// atlas and the sprite name are valid.
		if(m_avatarSprite != null) m_avatarSprite.enabled = false;

		if(m_sprite != null)
		{
			m_sprite.enabled = false;
			if(atlas != null && !string.IsNullOrEmpty(spritename))
			{
				m_sprite.atlas = atlas;
				m_sprite.spriteName = spritename;

				// A coming-soon product is tinted black at 75% alpha, so only its silhouette
				// shows.
				if (m_productIsComingSoon)
				{
					m_sprite.color = Color.black;
					m_sprite.alpha = 0.75f;
				}

				m_sprite.enabled = true;
				// The sprite is fitted to the background's current scale. SetRealDimensions later
				// fits it again at 90% of the adjusted size.
				Util.FitSpriteToConstraints(m_sprite, m_bg.transform.localScale.x, m_bg.transform.localScale.y);
			}
		}
	}

	private void SetAvatarAtlasAndSprite(UIAtlas atlas, string spritename)
	{
		// Both m_sprite and m_avatarSprite are used without null checks, so both must be assigned
		// for avatar products.
		m_sprite.enabled = false;
		m_avatarSprite.enabled = false;

		if(atlas != null && !string.IsNullOrEmpty(spritename))
		{
			m_avatarSprite.atlas = atlas;
			m_avatarSprite.spriteName = spritename;

			if (m_productIsComingSoon)
			{
				m_avatarSprite.color = Color.black;
				m_avatarSprite.alpha = 0.75f;
			}

			m_avatarSprite.enabled = true;
		}
	}
	
	/**
	 * Initializes the MetroElement using the definition object
	 * 
	 * @param element The definition of the element from the game's CDN
	 * @param singleClickCallback The callback for clicks of the element
	 * @param doubleClickCallback The callback for double-clicks of the element--this will
	 * 		be ignored on all "purchase" type elements and only processed for cards
	 */
	public void Initialize(BackendStoreElement element, Action<string> singleClickCallback, Action<string> doubleClickCallback)
	{
		m_saleBanner.SetActive(false);

		m_elementDefinition = element;
	
		SetCallbacks(singleClickCallback, doubleClickCallback);		
		
		InitializeVisuals();
	}

	protected void InitializeVisuals()
	{
		// Everything here reads m_elementDefinition, so this must only run after Initialize has
		// stored a definition. OnEnable checks for that.
		Position = new MetroElementPosition(m_elementDefinition.Position.x, m_elementDefinition.Position.y);

		ShowAndSetOwned(0, null);

		bool productAndSpriteSet = false;

		// A link such as "product/abc" becomes ProductId "abc". The length check of more than 8
		// ensures the id after the prefix is not empty.
		if (m_elementDefinition.Link.Length > 8 && m_elementDefinition.Link.Substring(0, 8) == "product/")
		{
			BackendProduct product = GameSession.Products.FindProduct(new ProductId(m_elementDefinition.Link.Substring(8)));

			if (product != null)
			{
				BackendItem owned = null;
				// The owned count is looked up only when the element has no custom image. The
				// nested ifs have no braces, so both conditions must hold.
				if (string.IsNullOrEmpty(m_elementDefinition.Image))
				if (GameSession.Profile.Inventory.TryGetValue(product.AssociatedItemId, out owned))
					ShowAndSetOwned(owned.Count, product);

				IEnumerable<IProductRestriction> failedRestrictions = null;
				m_meetsRestrictions = product.Restrictions.MeetsRestrictions(out failedRestrictions);
				// Any failed TodayRestriction marks the product as coming soon. That flag later
				// swaps the label text, darkens the sprite and blocks clicks with an alert.
				foreach (var failure in failedRestrictions)
				{
					if (failure.GetType() == typeof(TodayRestriction))
						m_productIsComingSoon = true;
				}

				if (m_meetsRestrictions)
					InitializeCosts(product);

				InventoryItemDefinition definition = GameSession.Products.FindItemDefinition(product.AssociatedItemId);
				ObjectInfoProvider infoProvider = ObjectInfoProvider.GetInfoForCardDef(definition);

				if (infoProvider != null)
				{
					// A product name goes on the label only for image-less, available products.
					// Image-less coming-soon products get the coming-soon text instead. In both
					// cases productAndSpriteSet stops the fallback to the element's own Name
					// below.
					if (!string.IsNullOrEmpty(infoProvider.GetDisplayName()) && string.IsNullOrEmpty(m_elementDefinition.Image) && !m_productIsComingSoon)
					{
						m_label.text = infoProvider.GetDisplayName();
						productAndSpriteSet = true;
					}
					else if (m_productIsComingSoon && string.IsNullOrEmpty(m_elementDefinition.Image))
					{
						m_label.text = LocalizationManager.Instance.GetString(COMING_SOON_KEY);
						productAndSpriteSet = true;
					}

					SetAtlasAndSprite(infoProvider.GetImageAtlas(), infoProvider.GetSpriteName());
				}
				else if(definition != null && definition.GetType() == typeof(AvatarDefinition))
				{
					AvatarDefinition avatarDefinition = definition as AvatarDefinition;

					if(!string.IsNullOrEmpty(definition.DisplayName) && string.IsNullOrEmpty(m_elementDefinition.Image) && !m_productIsComingSoon)
					{
						m_label.text = LocalizationManager.Instance.GetString(definition.DisplayName);
						productAndSpriteSet = true;
					}
					else if (m_productIsComingSoon && string.IsNullOrEmpty(m_elementDefinition.Image))
					{
						m_label.text = LocalizationManager.Instance.GetString(COMING_SOON_KEY);
						productAndSpriteSet = true;
					}

					SetAvatarAtlasAndSprite(avatarDefinition.Atlas, avatarDefinition.SpriteName);
				}
			}
		}

		// The fallback uses the element's localized Name. With no Name, or for a coming-soon
		// product, the label and its backing are hidden.
		if (!productAndSpriteSet)
		{
			if (!string.IsNullOrEmpty(m_elementDefinition.Name) && !m_productIsComingSoon)
			{
				m_label.text = LocalizationManager.Instance.GetString(m_elementDefinition.Name);
			}
			else
			{
				m_label.text = string.Empty;
				m_label.enabled = false;
				m_labelScrollBg.enabled = false;
			}
		}

		// This runs last, so a custom image string can replace any product sprite set above.
		SetSpriteFromString(m_elementDefinition.Image);
	}

	/**
	 * Set the element dimensions from a passed width and height
	 * 
	 * @param width The width of the element you're trying to size
	 * @param height The height of the element you're trying to size
	 */
	public virtual void SetRealDimensions(float width, float height)
	{
		Vector3 realDimensions = new Vector3(width, height, 1);
		// The collider uses the true size, while the image and background use the height from
		// AspectRatioAdjustHeight, so wide tiles get taller visuals than their hit area.
		Vector3 spriteDimensions = new Vector3(width, AspectRatioAdjustHeight( (width / height), height ), 1);
								
		BoxCollider collider = this.gameObject.GetComponent<BoxCollider>();
		collider.size = realDimensions;
		// The center at (w/2, -h/2) makes the collider extend right and down from the element's
		// origin.
		collider.center = new Vector2(realDimensions.x/2, -realDimensions.y/2);
		
		m_image.transform.localScale = spriteDimensions;
		m_bg.transform.localScale = spriteDimensions;
		
		// For example, an element defined as 2 by 1 uses the background sprite "Tile_2x1".
		m_bg.spriteName = "Tile_" + m_elementDefinition.Width + "x" + m_elementDefinition.Height;

		if (m_labelScrollBg.enabled)
		{
			// The new width is the tile width plus 10% of the current x scale. For example, width
			// 200 with a current scale of 100 gives 210.
			m_labelScrollBg.transform.localScale = new Vector3(width + m_labelScrollBg.transform.localScale.x * 0.1f, m_labelScrollBg.transform.localScale.y, 1);
		}

		if (m_sprite.enabled)
		{
			Util.FitSpriteToConstraints(m_sprite, spriteDimensions.x * 0.9f, spriteDimensions.y * 0.9f);
			m_sprite.depth = 10;
		}
	}

	public void SetBadgeAlert(Tuple<bool, int> alertInfo)
	{
		m_badgeAlertObject.SetActive(alertInfo.First);
	}

	private bool WantsDoubleClick()
	{
		return m_doubleClickCallback != null;
	}

	/**
	 * Forwards the OnClick event to clicked MetroElements.
	 */
	public virtual void OnClick()
	{
		StorePanel.RegisterClick(this);

		if (WantsDoubleClick())
		{
			// With a double-click handler, the single click is delayed through Unity's Invoke by
			// name. TryClick then runs DoubleClickTime seconds later.
			Invoke("TryClick", DoubleClickTime);
		}
		else
		{
			TryClick();
		}
	}

	/**
	 * Checks the StorePanel to see if we're still relevant, and performs the click if necessary
	 */
	private void TryClick()
	{
		// The single click goes ahead only if StorePanel.ConfirmClick(this) returns true at the
		// moment the delayed or direct call runs.
		if (StorePanel.ConfirmClick(this))
		{
			PerformSingleClick();
		}
	}

	private void OnDoubleClick()
	{
		if (WantsDoubleClick())
		{
			if (StorePanel.ConfirmClick(this))
			{
				PerformDoubleClick();
			}
			else
			{
				Debug.LogWarning("Late double-click ignored!");
			}
		}
	}

	public virtual void PerformSingleClick()
	{
		if (m_singleClickCallback != null)
		{
			if (m_productIsComingSoon)
			{
				UI.Alert("Coming soon...", "Sorry, this product is not currently available for purchase!", null);
			}
			else
			{
				// A missing definition passes an empty link instead of failing.
				string clickLink = m_elementDefinition != null ? m_elementDefinition.Link : string.Empty;
				m_singleClickCallback(clickLink);
			}
		}
	}

	public virtual void PerformDoubleClick()
	{
		if (m_doubleClickCallback != null)
		{
			if (m_productIsComingSoon)
			{
				UI.Alert("Coming soon...", "Sorry, this product is not currently available for purchase!", null);
			}
			else
			{
				m_doubleClickCallback(m_elementDefinition.Link);
			}
		}
	}

	private void OnEnable()
	{
		// Before Initialize the definition is null, so enabling a fresh element does nothing here.
		if (m_elementDefinition != null)
			InitializeVisuals();
	}

	protected void SetSpriteFromString(string imgStr)
	{
		if (!string.IsNullOrEmpty(imgStr))
		{
			if (imgStr.Length > 7)
			{
				if (imgStr.Substring(0, 7) == "http://" || imgStr.Substring(0, 8) == "https://")
				{
					//We do the asynchronous web request here. We tell Unity to execute asynchronously.
					m_image.enabled = false;
					m_sprite.enabled = false;

					// The coroutine runs on this element, so deactivating the tile stops the wait,
					// even though the fetch itself keeps running on the panel manager.
					StartCoroutine(DoWebImageLoad(imgStr));
					
					return; //skip the atlas and sprite estabilishment
				}
			}
			
			string atlasName, spritename;
						
			if(imgStr.IndexOf("/") != -1)
			{
				// Only the first slash splits the string, so "shared/a/b" selects atlas "shared"
				// and sprite "a/b". Both parts are trimmed.
				string[] split = imgStr.Split("/".ToCharArray(), 2); // "atlasname/spritename" -> ["atlasname", "spritename"]
				atlasName = split[0].Trim();
				spritename = split[1].Trim();
			}
			else
			{
				// A string with no slash names a sprite in the frontend atlas.
				atlasName = "frontend";
				spritename = imgStr;
			}
			
			if(!string.IsNullOrEmpty(atlasName) && !string.IsNullOrEmpty(spritename))
			{
				if(m_image != null) m_image.enabled = false;

				if(atlasName.ToLower() == "frontend"){
					SetAtlasAndSprite(FrontendAtlasReference, spritename);
				}
				else if(atlasName.ToLower() == "shared"){
					SetAtlasAndSprite(SharedAtlasReference, spritename);
				}
				else
				{
					// Atlas names other than frontend and shared are looked up as a faction item.
					// The faction's deck atlas is used if one is found, and the sprite is hidden
					// if none is.
					FactionInstance factionInstance = ResourceDefinitionDB<FactionDefinition, FactionDefinitionDB>.Instance().FindByItem(atlasName);
					
					if(factionInstance != null){
						SetAtlasAndSprite(factionInstance.DeckAtlas, spritename);
					}else{
						m_sprite.enabled = false;
					}
				}
			}
			else
			{
				m_sprite.enabled = false;
			}
		}
	}
}
