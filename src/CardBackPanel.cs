/*
 * Fills and runs a card detail popup. Initialize stores the location, info provider, card and
 * quantity, then sets the collection text. It shows either the buy button or, when no store
 * product exists, an earn description, then refreshes the UI and hides the discard button.
 * RegisterDiscardAction must follow Initialize to show that button. OnEnable refreshes again and
 * wires the close and buy buttons. RefreshUI fills the name, description and action points, then
 * shows either the card image with stat pips or a curse explanation texture in their place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/* 
 * A modal popup prompt showing the details of a card: its name, description, image,
 * stats and collection info, with buttons to close, buy and optionally discard it.
 */
public class CardBackPanel : ModalPrompt {
	private const string INDECK_ID = "T_CARD_INDECK";
	private const string INCOLLECTION_ID = "T_CARD_INCOLLECTION";
	private const string INPLAY_ID = "T_CARD_INPLAY";

	// the sections of our prompt
	public UILabel Name;						// the name of this card/item
	public UILabel Description;					// the main body text of the prompt
	public UISprite Image;
	public UITexture Explanation;
	public ButtonDelegate CloseButton;			// the button that closes the popup
	public ButtonDelegate BuyButton;			// the button that opens the store for this card
	[SerializeField] BootyButton m_discardButton = null;			// the button that discards this from our collection
	public GameObject Collection;
	public UILabel CollectionNumber;
	public UILabel DeckText;
	public GameObject ActionPoints;
	public UILabel ActionPointsNumber;
	public GameObject Stats;
	[SerializeField] private UILabel m_earnLabel = null;
	public GameObject[] PipSlots;
	public GameObject PrefabPip0;
	public GameObject PrefabPip1;

	public int PipRows = 2;
	/// <summary>
	/// Pips per row before a stat wraps to a new row; PipSize is the spacing between pips in local
	/// units.
	/// </summary>
	public int PipColumns = 5;
	public float PipSize = 32;

	// sound
	[SerializeField] private AudioClip[] m_doubleTapSFX = new AudioClip[0];

	public enum InitLocation
	{
		StoreNoBuy,
		StoreBuy,
		NoCollectionInfo,
		Config,
		Tutorial
	}

	private ObjectInfoProvider m_info;
	private CardDefinition m_card;
	private int m_quantity;
	/// <summary>
	/// Built once; while non-null, RefreshUI skips pip creation, so the calls from Initialize and
	/// OnEnable do not duplicate pips.
	/// </summary>
	private GameObject[] m_pips;
	private InitLocation m_initLocation;

	void SetCollectionText()
	{
		string locID;
		bool showNumberedCollection = true;
		// Config shows the in-deck text; NoCollectionInfo and Tutorial show the in-play text and
		// hide the count; every other location shows the in-collection text.
		switch (m_initLocation)
		{
			case InitLocation.Config:
				locID = INDECK_ID;
				break;

			case InitLocation.NoCollectionInfo:
			case InitLocation.Tutorial:
				locID = INPLAY_ID;
				showNumberedCollection = false;
				break;
			
			default:
				locID = INCOLLECTION_ID;
				break;
		}

		if (DeckText != null)
		{
			DeckText.text = LocalizationManager.Instance.GetString(locID);
		}

		if (Collection != null)
		{
			Collection.SetActive(m_card != null && showNumberedCollection);
		
			if (CollectionNumber != null)
				CollectionNumber.text = m_quantity.ToString();
		}
	}

	private BackendProduct FindProduct()
	{
		if (m_card != null)
		{
			// A null result means the card has no single-item product to buy.
			return GameSession.Products.FindProductBySingleItem(m_card.Id);
		}

		return null;
	}

	/*
	 * Initializes the prompt UI with the given card and quantity data.
	 */
	public void Initialize(InitLocation location, ObjectInfoProvider infoProvider, CardDefinition card, int quantity, System.Action onExit)
	{
		PlayRandomDoubleTapSound();

		m_initLocation = location;
		if (onExit != null) AddCloseAction(onExit);
		m_info = infoProvider;
		m_card = card;
		m_quantity = quantity;
		SetCollectionText();

		if (m_earnLabel != null)
		{
			m_earnLabel.gameObject.SetActive(false);
		}
		
		if (BuyButton != null)
		{
			// The button shows everywhere except StoreNoBuy and Tutorial, but is hidden anyway
			// when no product exists, and the earn label takes its place.
			BuyButton.gameObject.SetActive(m_initLocation != InitLocation.StoreNoBuy && m_initLocation != InitLocation.Tutorial);
			if (FindProduct() == null)
			{
				BuyButton.gameObject.SetActive(false);
				if (m_earnLabel != null)
				{
					m_earnLabel.gameObject.SetActive(true);
					m_earnLabel.text = infoProvider.GetEarnDescription();
				}
			}
		}
		
		RefreshUI();

		if (m_discardButton != null)
		{
			// Hidden on every Initialize, so a discard button appears only after a later
			// RegisterDiscardAction.
			m_discardButton.gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		RefreshUI();

		// ButtonDelegate.RegisterCallback replaces the stored action, so re-enabling does not
		// stack handlers.
		if (BuyButton != null)
			BuyButton.RegisterCallback(OnBuyButton);
		
		if (CloseButton != null)
			CloseButton.RegisterCallback(OnCloseButton);
	}

	private void OnCloseButton()
	{
		Close();
	}

	private void OnFacebookButton()
	{
		Debug.LogWarning("Todo: Social Media blitz!");
	}

	private void OnTwitterButton()
	{
		Debug.LogWarning("Todo: Social Media blitz!");
	}

	private void OnBuyButton()
	{
		BackendProduct product = FindProduct();
		if (product != null)
		{
			Close();
			StorePanel.Create(product.ProductId, true);
		}
		else
		{
			Debug.LogWarning("Product not found?");
		}
	}

	public void RefreshUI()
	{
		if (m_info != null)
		{
			Name.text = m_info.GetDisplayName().ToUpper();
			Description.text = m_info.GetDescription();
			if (ActionPoints != null)
			{
				int ap = m_info.FindActionPoints();
				// Zero action points hides the whole block.
				if (ap != 0)
				{
					ActionPointsNumber.text = ap.ToString();
					ActionPoints.SetActive(true);
				}
				else
				{
					ActionPoints.SetActive(false);
				}
			}
			if (m_info.GetCurseExplanationTexture() == null)
			{
				Image.atlas = m_info.GetImageAtlas();
				Image.spriteName = m_info.GetSpriteName();
				float originalX = Image.transform.localScale.x;
				float originalY = Image.transform.localScale.y;
				// The image's current scale is passed in as the constraints the sprite is fitted
				// to.
				Util.FitSpriteToConstraints(Image, originalX, originalY);
				if (m_pips == null)
				{
					var statArray = m_info.GetStatInfo(true);

					// Fixed slots in Health, Damage, Movement, Range order match the PipSlots
					// indices; other categories are dropped, and a later stat of the same category
					// overwrites an earlier one.
					var sortedStats = new StatInfo[4];
					int totalSortedStats = 0;
					foreach (var stat in statArray)
					{
						int index = -1;
						switch (stat.Category)
						{
							case BaseObject.Category.Health:
								index = 0;
								break;
							case BaseObject.Category.Damage:
								index = 1;
								break;
							case BaseObject.Category.Movement:
								index = 2;
								break;
							case BaseObject.Category.Range:
								index = 3;
								break;
						}
						if (index != -1)
						{
							sortedStats[index] = stat;
							totalSortedStats++;
						}
					}
					if (Stats != null)
					{
						Stats.SetActive(totalSortedStats != 0);

						var pips = new List<GameObject>();
						for (int statIndex = 0; statIndex < sortedStats.Length; statIndex++)
						{
							StatInfo stat = sortedStats[statIndex];
							if (stat != null)
							{
								// Ceiling division: with 7 TotalPips and 5 columns, prows = (7 +
								// 4) / 5 = 2 and pipColumns = 5, and the second row places pips 5
								// and 6, then breaks at pip 7.
								int prows = (stat.TotalPips + PipColumns - 1) / PipColumns;
								int pipColumns = Mathf.Min(stat.TotalPips, PipColumns);

								// A stat with two or more rows is shifted up by half a pip; a
								// single row stays at 0.
								float yOffset = prows == 1 ? 0.0f : (0.5f * PipSize);
								
								for (int row = 0; row < prows; row++)
								{
									for (int col = 0; col < pipColumns; col++)
									{
										int pip = col + row * PipColumns;
										if (pip < stat.TotalPips)
										{
											// Pips below FullPips use PrefabPip1; the remaining
											// pips up to TotalPips use PrefabPip0.
											GameObject prefab = pip < stat.FullPips ? PrefabPip1 : PrefabPip0;
											GameObject instance = Instantiate(prefab) as GameObject;
											instance.GetComponent<UISprite>().depth = 3;
											instance.transform.parent = PipSlots[statIndex].transform;
											instance.transform.localPosition = new Vector3(col * PipSize, yOffset - row * PipSize, 0.0f);
											// Reparenting keeps the world scale, so the local
											// scale is reset to the prefab's.
											instance.transform.localScale = prefab.transform.localScale;
											pips.Add(instance);
										}
										else
										{
											break;
										}
									}
								}
							}
						}

						m_pips = pips.ToArray();
					}
				}
			}
			else
			{
				if (Image != null)
					Image.gameObject.SetActive(false);
				if (Stats != null)
					Stats.gameObject.SetActive(false);
				Explanation.gameObject.SetActive(true);
				Explanation.mainTexture = m_info.GetCurseExplanationTexture();
			}
		}
	}

	private void PlayRandomDoubleTapSound()
	{
		if (m_doubleTapSFX.Count() < 1)
			return;
		// The integer Random.Range excludes its upper bound, so any clip index can be chosen.
		int index = UnityEngine.Random.Range(0, m_doubleTapSFX.Count());
		Util.PlaySound(m_doubleTapSFX[index]);
	}

	public void RegisterDiscardAction(bool activated, System.Action callback)
	{
		if (m_discardButton != null)
		{
			m_discardButton.gameObject.SetActive(true);
			m_discardButton.RegisterCallback(callback);
			// Set after the callback so the button's enabled state and colors match the caller's
			// flag.
			m_discardButton.Activated = activated;
		}
	}
}
