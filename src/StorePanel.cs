/*
 * Shows one store page inside a panel pushed onto the AobPanelManager flow. The static Create
 * overloads push a new StorePanel, whose Initialize splits an address such as "page/home" or
 * "product/<id>" into a type and a content. It then fills a newly built MetroInterface with
 * elements for a backend page, the currency list or a card's purchasables, or shows an avatar
 * sheet. Element clicks come back through GotNavigationRequest, which pushes another StorePanel,
 * and GotDetailsRequest, which opens a card back. A player who still needs the store tutorial is
 * sent to home and then offered a one-time chance page. A static timestamp, set when products
 * change, makes panels older than it reload on a refresh broadcast or when they are uncovered.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

public class StorePanel : Panel
{
    private const string CURRENCY_PAGE_ADDRESS = "page/currency";
    private const string HOME_PAGE_ADDRESS = "page/home";
    /// <summary>
    /// Address that Initialize maps to SpoofChancePage; PoppedBackAfterSuccessfulPurchase also
    /// compares against it to decide whether the tutorial reward alert is shown.
    /// </summary>
    private const string SPOOF_CHANCE_PACK_PAGE_ADDRESS = "page/spoofchancetutorialpage";

    private const string CAPTAIN_RAP_SHEET = "T_AVATAR_RAP_SHEET"; // MUST MATCH WITH FLOW IN AOBPANELMANAGER!

    /// <summary>
    /// Static so it outlives the panel that sets it: holds this panel's address at the moment the
    /// tutorial alert is accepted, and is read back after a successful purchase on the spoof page
    /// to reopen it.
    /// </summary>
    private static string s_storeTutorialFinalDestination = string.Empty;

    /// <summary>
    /// New MetroInterface instances are parented to this marker, and its local position, together
    /// with MetroInterfaceBottomRight, gives the size of the metro area.
    /// </summary>
    [SerializeField]
    private GameObject MetroInterfaceTopLeft;

    [SerializeField]
    private GameObject MetroInterfaceBottomRight;

    [SerializeField]
    private GameObject MetroInterfacePrefab;

    [SerializeField]
    private MetroElement MetroElementCardPrefab;

    [SerializeField]
    private MetroElement MetroElementCurrencyPrefab;

    [SerializeField]
    private MetroElement MetroElementChancePrefab;

    [SerializeField]
    private MetroElement MetroElementCouponPrefab;

    [SerializeField]
    private string
    m_closeStoreButtonSpriteName="Button_Exit";

    /// <summary>
    /// Shared by all store panels: RegisterClick stores an element and ConfirmClick consumes it
    /// only for that same element.
    /// </summary>
    private static MetroElement ClickedElement = null;
    /// <summary>
    /// UTC tick count of the latest products change; any panel whose m_lastRefreshedTime is older
    /// reloads its page. Zero means no change has been recorded yet.
    /// </summary>
    public static long StorePagesLastRequiredRefresh = 0;
    /// <summary>
    /// Guards RegisterRefreshEventHandler so that the static handler is added to OnProductsChanged
    /// once, not once per panel.
    /// </summary>
    public static bool IHaveRegisteredWithTheProductsManager = false;

    private MetroInterface m_interface;

    /// <summary>
    /// Page index passed to MetroInterface.Initialize and updated through PageChangedCallback, so
    /// an interface rebuilt on refresh reopens the page the player was on.
    /// </summary>
    private int m_page = 1;

    /// <summary>
    /// Full address of what this panel shows, for example "page/home"; a refresh re-runs Initialize
    /// with it.
    /// </summary>
    private string m_storeAddress = string.Empty;

    /// <summary>
    /// False when the panel was opened from a direct link. UpdateTopHeader then hides the back
    /// button, and a refresh passes !m_showBackButton back as isDirectLink.
    /// </summary>
    private bool m_showBackButton = true;

    /// <summary>
    /// Cached so that UpdateTopHeader can restore this panel's header when the panel becomes top
    /// again.
    /// </summary>
    private string m_title = string.Empty;

    /// <summary>
    /// Set in Awake and after each refresh, then compared with StorePagesLastRequiredRefresh in
    /// OnFlowPopped.
    /// </summary>
    private long m_lastRefreshedTime = 0;

    /// <summary>
    /// Created the first time an avatar product is shown and reused on later refreshes.
    /// </summary>
    private AvatarRapSheet m_avatarRapSheet;

    private void SetTitle(string title)
    {
        m_title = title;

        AobPanelManager.Instance.SetHeaderTitle(title);
    }

    /// <summary>
    /// Width and height of the metro area, taken from the two corner markers. Y is negated because
    /// the bottom marker has the smaller y; for example, top-left (0, 0) and bottom-right (800,
    /// -480) give (800, 480).
    /// </summary>
    private Vector2 GetMetroScreenDimensions()
    {
        return new Vector2(MetroInterfaceBottomRight.transform.localPosition.x - MetroInterfaceTopLeft.transform.localPosition.x,
                           -(MetroInterfaceBottomRight.transform.localPosition.y - MetroInterfaceTopLeft.transform.localPosition.y));
    }

    public void PageChangedCallback(int page)
    {
        m_page = page;
    }

    /// <summary>
    /// Lists each purchasable variant of a ship or curse product as a card element, then titles the
    /// panel with the card's display name, or with product.Name when no info provider is found.
    /// </summary>
    private void PopulateCardPurchaseInterface(BackendProduct product)
    {
        CreateMetroInterface();

        Vector2 metroScreenDimensions = GetMetroScreenDimensions();

        // Initialize comes before any element is added and SetReadyToMove after the last one; each
        // populate method keeps this order.
        m_interface.Initialize(GotNavigationRequest, GotDetailsRequest, PageChangedCallback, m_page, metroScreenDimensions.x, metroScreenDimensions.y);

        IEnumerable<BackendProduct> purchasableProducts = GameSession.Products.FindPurchasableProducts(product.ProductId, product.Type);

        // On a null result the method returns early, so neither SetReadyToMove nor SetTitle runs.
        if (purchasableProducts == null)
        {
            Debug.LogError("Product has no purchasables: " + product.ProductId);

            return;
        }

        foreach (BackendProduct purchasableProduct in purchasableProducts)
        {
            if (purchasableProduct != null)
            {
                m_interface.AddElementWithPrefab(null, purchasableProduct, MetroElementCardPrefab);
            }
        }

        m_interface.SetReadyToMove();

        InventoryItemDefinition cardDef = GameSession.Products.FindItemDefinition(product.AssociatedItemId);
        ObjectInfoProvider cardInfo = ObjectInfoProvider.GetInfoForCardDef(cardDef);

        SetTitle(cardInfo != null ? cardInfo.GetDisplayNameUnlocalized() : product.Name);
    }

    /// <summary>
    /// Builds the currency page asynchronously. It asks the in-app purchase service for sku details
    /// of the backend's in-app products, then adds a currency element for each backend product
    /// whose id matches a returned sku and attaches that sku to it.
    /// </summary>
    private void PopulateCurrencyPurchaseInterface()
    {
        CreateMetroInterface();

        Vector2 metroScreenDimensions = GetMetroScreenDimensions();

        m_interface.Initialize(GotNavigationRequest, GotDetailsRequest, PageChangedCallback, m_page, metroScreenDimensions.x, metroScreenDimensions.y);

        IEnumerable<BackendProduct> inAppPurchasingProducts = GameSession.Products.GetInAppPurchaseProducts();

        SetTitle("T_STORE_CURRENCY");

        // With no backend in-app products only an error is logged, and the interface is never
        // marked ready to move.
        if (inAppPurchasingProducts == null)
        {
            Debug.LogError("No in-app purchasable products!");
        }
        else
        {
            InAppPurchasing iap = new InAppPurchasing();
            LoadingPrompt loader = UI.Loading("Contacting server...", "Please wait while we check the Play Store.");
            List<GoogleSkuInfo> yesHaveAllSkus = null;

            // The callback runs later, after this method has returned, which is why SetReadyToMove
            // sits inside it rather than at the end of the method.
            iap.GetProductInfo(inAppPurchasingProducts,
                (List<GoogleSkuInfo> SkuProducts) =>
                {
                    // The work is handed to the loading prompt's PerformWhenDone instead of
                    // running directly in the purchase callback.
                    loader.PerformWhenDone(() =>
                    {
                        // There are three outcomes. A non-empty sku list is matched against
                        // backend products, a null list gets the not-responding alert, and an
                        // empty list gets the no-products alert; SetReadyToMove still runs after
                        // each of them.
                        if (SkuProducts != null && 0 < SkuProducts.Count)
                        {
                            yesHaveAllSkus = new List<GoogleSkuInfo>();
                            foreach (GoogleSkuInfo work in SkuProducts)
                            {
                                yesHaveAllSkus.Add(work);
                            }

                            bool foundAtLeastOnePlayStoreProduct = false;

                            foreach (BackendProduct iappProduct in inAppPurchasingProducts)
                            {
                                if (iappProduct != null && yesHaveAllSkus != null)
                                {
                                    foreach (GoogleSkuInfo workSku in yesHaveAllSkus)
                                    {
                                        // Matching compares the sku productId with the string form
                                        // of the backend ProductId. A backend product matching
                                        // several skus gets one element per match.
                                        if (workSku.productId == iappProduct.ProductId.ToString())
                                        {
                                            MetroElement_Currency metroElement = m_interface.AddElementWithPrefab(null, iappProduct, MetroElementCurrencyPrefab) as MetroElement_Currency;

                                            if (metroElement != null)
                                            {
                                                metroElement.SetPlayStoreProduct(workSku);
                                                foundAtLeastOnePlayStoreProduct = true;
                                            }
                                        }
                                    }
                                }
                            }

                            // Shown when no match produced a currency element, for example when
                            // skus came back but none shares an id with a backend product.
                            if (foundAtLeastOnePlayStoreProduct == false)
                            {
                                UI.Alert("Ahoy!", "No gem products currently available!", null);
                            }
                        }
                        else if (SkuProducts == null)
                        {
                            UI.Alert("Argh!", "Play Store not responding!", null);
                        }
                        else
                        {
                            // No products to sell from store!
                            UI.Alert("Reef Ahead!", "No products defined in the store!", null);
                        }

                        m_interface.SetReadyToMove();
                    });
                });
        }
    }

    /// <summary>
    /// Expands one dynamic page element into the products it describes. Dynamic_ProductType is
    /// parsed case-insensitively, so "chance" becomes Chance, and any text that fails to parse
    /// becomes Unknown.
    /// </summary>
    private void PushDynamicElements(BackendStoreElement backendElement)
    {
        BackendProduct.ProductType productType;

        try
        {
            productType = (BackendProduct.ProductType)Enum.Parse(typeof(BackendProduct.ProductType), backendElement.Dynamic_ProductType, true);
        }
        catch
        {
            productType = BackendProduct.ProductType.Unknown;
        }

        List<BackendProduct> foundProducts;

        // Coupon gives a single synthetic redeem product built here rather than looked up. Chance
        // queries purchasable products by tags, and every other type, Unknown included, queries
        // non-purchasable ones.
        if (productType == BackendProduct.ProductType.Coupon)
        {
            foundProducts = new List<BackendProduct>(1);

            BackendProduct redeemCouponProduct = new BackendProduct();
            redeemCouponProduct.ProductId = new ProductId("Store_Icon_Redeem");
            redeemCouponProduct.Type = BackendProduct.ProductType.Coupon;

            foundProducts.Add(redeemCouponProduct);
        }
        else if (productType == BackendProduct.ProductType.Chance)
        {
            foundProducts = GameSession.Products.GetPurchasableProducts(productType, backendElement.Dynamic_Tags);
        }
        else
        {
            foundProducts = GameSession.Products.GetNonPurchasableProducts(productType, backendElement.Dynamic_Tags);
        }

        // Coupons and chances are added with the backend element and their own prefabs. Other
        // products get a fresh element at the first free slot, so they fill in after whatever is
        // already placed.
        foreach (BackendProduct product in foundProducts)
        {
            if (product.Type == BackendProduct.ProductType.Coupon)
            {
                m_interface.AddElementWithPrefab(backendElement, product, MetroElementCouponPrefab);
            }
            else if (product.Type == BackendProduct.ProductType.Chance)
            {
                m_interface.AddElementWithPrefab(backendElement, product, MetroElementChancePrefab);
            }
            else
            {
                // Make a copy of the definition, but overwrite position so we fill in relative to the dynamic element position
                BackendStoreElement copiedElement = new BackendStoreElement();
                copiedElement.InitializeFromProduct(product, m_interface.GetFirstFreePosition());

                // (false, 0) is the same value GetBadgeAlertInfo returns when no badge entry
                // exists, so generated elements show no badge.
                m_interface.AddElement(copiedElement, new Tuple<bool, int>(false, 0));
            }
        }
    }

    /// <summary>
    /// Each populate call starts here. Any previous interface is detached and destroyed, and a new
    /// one is instantiated under the top-left marker, so a refresh never adds to old elements.
    /// Detaching first removes it from the hierarchy at once, because Destroy only takes effect at
    /// the end of the frame.
    /// </summary>
    private void CreateMetroInterface()
    {
        if (m_interface != null)
        {
            m_interface.transform.parent = null;
            Destroy(m_interface.gameObject);
        }

        GameObject instance = NGUITools.AddChild(MetroInterfaceTopLeft, MetroInterfacePrefab);

        m_interface = instance.GetComponent<MetroInterface>();
    }

    /// <summary>
    /// Fills the interface from a backend page. Elements with a dynamic product type or non-empty
    /// tags are expanded by PushDynamicElements; the others are added as they are, with their news
    /// badge. Each element flagged DoubleTapReminder asks for the reminder for this page name.
    /// </summary>
    private void PopulateStandardInterface(BackendStorePage page)
    {
        CreateMetroInterface();

        float screenWidth = MetroInterfaceBottomRight.transform.localPosition.x - MetroInterfaceTopLeft.transform.localPosition.x;
        float screenHeight = -(MetroInterfaceBottomRight.transform.localPosition.y - MetroInterfaceTopLeft.transform.localPosition.y);

        m_interface.Initialize(GotNavigationRequest, GotDetailsRequest, PageChangedCallback, m_page, screenWidth, screenHeight);

        // Populate the interface
        for (int i = 0; i < page.Elements.Count; ++i)
        {
            BackendStoreElement backendElement = page.Elements[i];

            if (!string.IsNullOrEmpty(backendElement.Dynamic_ProductType) || (backendElement.Dynamic_Tags != null && backendElement.Dynamic_Tags.Length > 0))
            {
                PushDynamicElements(backendElement);
            }
            else
            {
                m_interface.AddElement(backendElement, GetBadgeAlertInfo(backendElement));
            }

            if (backendElement.DoubleTapReminder == true)
            {
                AobPanelManager.Instance.ShowDoubleTapReminder(page.Name);
            }
        }

        m_interface.SetReadyToMove();

        SetTitle(page.Name);
    }

    /// <summary>
    /// Resets the scale to one and stamps the creation time, so product changes recorded before
    /// this panel existed do not trigger a refresh.
    /// </summary>
    public void Awake()
    {
        base.Awake();

        transform.localScale = Vector3.one;

        m_lastRefreshedTime = DateTimeOffset.UtcNow.Ticks;
    }

    /// <summary>
    /// Builds a one-element page in memory, a 1x1 dynamic chance element at (1, 1) with a single
    /// faction tag, and runs it through PopulateStandardInterface like a backend page. This happens
    /// only while the player needs the store tutorial. The top-right button that Initialize
    /// registered for closing is then deactivated. Otherwise nothing is built.
    /// </summary>
    private void SpoofChancePage()
    {
        // Spoof the backend
        if (GameSession.DoesPlayerNeedStoreTutorial())
        {
            BackendStoreElement element = new BackendStoreElement();

            element.Dynamic_ProductType = "chance";
            element.Dynamic_Tags = new string[] { "faction.freebooters" };
            element.Position = new MetroElementPosition(1, 1);
            element.Width = 1;
            element.Height = 1;

            BackendStorePage fakePage = new BackendStorePage();
            fakePage.Elements = new List<BackendStoreElement>();
            fakePage.Elements.Add(element);
            fakePage.Name = LocalizationManager.Instance.GetString("T_STORE_ONETIMEOFFER");

            PopulateStandardInterface(fakePage);
            AobPanelManager.Instance.DeactivateTopRightButton();
        }
    }

    /// <summary>
    /// Pops the whole flow rooted at TemporaryRootPanel, the first store panel of this flow; it
    /// does nothing when no root is set.
    /// </summary>
    public void OnCloseButtonPressed()
    {
        if (AobPanelManager.Instance.TemporaryRootPanel != null)
        {
            AobPanelManager.Instance.PopFlow(AobPanelManager.Instance.TemporaryRootPanel, true); // Destroy the entire store flow
        }
    }

    private void RegisterCloseButton()
    {
        AobPanelManager.Instance.ActivateTopRightButtonAndRegisterCallback(m_closeStoreButtonSpriteName, OnCloseButtonPressed);
    }

    /// <summary>
    /// An empty target means the home page. The first store panel of a flow becomes
    /// TemporaryRootPanel, which the close button pops. With isRefresh set, the tutorial redirect,
    /// the spoof page rebuild and the tutorial alert are all skipped.
    /// </summary>
    public void Initialize(string target = "", bool isDirectLink = false, bool isRefresh = false)
    {
        if (target == string.Empty)
        {
            m_storeAddress = HOME_PAGE_ADDRESS;
        }
        else
        {
            m_storeAddress = target;
        }
        m_showBackButton = !isDirectLink;

        if (AobPanelManager.Instance.TemporaryRootPanel == null)
        {
            AobPanelManager.Instance.TemporaryRootPanel = this;
        }

        RegisterRefreshEventHandler();

        UpdateTopHeader();

        // Parse target (From AobPanelManager URL::GOTO)
        string targetType = m_storeAddress.IndexOf("/") == -1 ? string.Empty : m_storeAddress.Substring(0, m_storeAddress.IndexOf("/"));
        // The address splits at its first slash: "page/home" gives type "page" and content "home".
        // With no slash both parts are empty, and a trailing slash, as in "page/", gives empty
        // content.
        string targetContent = targetType == string.Empty || m_storeAddress.IndexOf("/") == m_storeAddress.Length - 1 ? string.Empty : m_storeAddress.Substring(m_storeAddress.IndexOf("/") + 1);

        // On a first open, any target except the spoof page is replaced with home while the
        // tutorial is pending; the alert at the end of this method then moves the player on to the
        // spoof page.
        if (!isRefresh)
        {
            if ((targetType == "page" && targetContent == "spoofchancetutorialpage") == false)
            {
                if (GameSession.DoesPlayerNeedStoreTutorial())
                {
                    targetType = "page";
                    targetContent = "home";
                    m_storeAddress = HOME_PAGE_ADDRESS;
                    target = string.Empty;
                }
            }
        }

        Debug.Log("TARGETTYPE = " + targetType);
        Debug.Log("TARGETCONTENT = " + targetContent);

        // A content of "currency" in any case builds the currency list, and the spoof page is
        // built only on a first open. Any other name is looked up as a backend page using the
        // content in its original case, not the lowercased one.
        if (targetType == "page")
        {
            string pageTarget = targetContent.ToLower();
            if (pageTarget == "currency")
            {
                PopulateCurrencyPurchaseInterface();
            }
            else if (pageTarget == "spoofchancetutorialpage")
            {
                if (!isRefresh)
                {
                    SpoofChancePage();
                }
            }
            else
            {
                BackendStorePage storePage = GameSession.Products.GetStorePage(targetContent);

                if (storePage != null)
                {
                    PopulateStandardInterface(storePage);
                }
                else
                {
                    Debug.Log("Page received back was null for '" + targetContent + "'!");

                    // If the missing page is not home, closing the alert replaces this panel with
                    // the home page; a missing home page only shows the alert.
                    UI.Alert("Page does not exist!", "You followed a link to a page which currently doesn't exist. Sorry!" + (m_storeAddress != HOME_PAGE_ADDRESS ? " Rerouting back to the store home page." : string.Empty),
                             () =>
                             {
                                 if (m_storeAddress != HOME_PAGE_ADDRESS)
                                 {
                                     AobPanelManager.Instance.PopFlow();
                                     Create(HOME_PAGE_ADDRESS);
                                 }
                             });
                }
            }

            // Runs for any page target, on refresh as well and even when the page was missing: a
            // page that has a badge entry is recorded as viewed and the news state is saved.
            if (NewsManager.Instance.News.BadgeAlertInfoIsValid && NewsManager.Instance.News.StorePageBadgeAlerts.ContainsKey(targetContent))
            {
                NewsManager.Instance.News.AddViewedBadgePage(targetContent);
                NewsManager.Instance.Save();
            }
        }
        else if (targetType == "product")
        {
            BackendProduct product = GameSession.Products.FindProduct(new ProductId(targetContent));

            if (product == null)
            {
                UI.Alert("Product Not Found", "Sorry, I couldn't find that product! That product may have been discontinued, or may not yet have been released.", null);
            }
            else
            {
                // Ship and Curse open the card purchase list and Avatar opens the rap sheet; any
                // other type shows nothing beyond the header set earlier.
                switch (product.Type)
                {
                    case BackendProduct.ProductType.Ship:
                    case BackendProduct.ProductType.Curse:
                        PopulateCardPurchaseInterface(product);
                        break;

                    case BackendProduct.ProductType.Avatar:
                        {
                            SetTitle(CAPTAIN_RAP_SHEET); // Forcing this since flow needs/uses it to show panel - USED BY AOBPANELMANAGER!

                            if (m_avatarRapSheet == null)
                            {
                                m_avatarRapSheet = NGUITools.AddChild(gameObject, AobPanelManager.Instance.PanelPrefabs.AvatarRapSheetVisual.gameObject).GetComponent<AvatarRapSheet>();
                            }

                            AvatarDefinition avatarDefinition = ResourceDefinitionDB<AvatarDefinition, AvatarDefinitionDB>.Instance().FindByIdOrDefault(product.AssociatedItemId);

                            // The sheet is filled through the callback handed to its Initialize.
                            // CreateAndInitializeAvatarProductPage logs and stops if no definition
                            // was found.
                            m_avatarRapSheet.Initialize((AvatarRapSheet rapSheet) => { CreateAndInitializeAvatarProductPage(rapSheet, avatarDefinition); });
                            break;
                        }
                }
            }
        }
        else
        {
            // Reached for an empty type, meaning the address has no slash, or for any type other
            // than page or product.
            UI.Alert("Unexpected link format!", "The link you followed (" + m_storeAddress + ") appears to have been malformatted. Please log out and in and try again.", null);
        }

        // Shown only on a first open of a non-spoof page while the tutorial is pending, which
        // after the redirect above means over the home page. Accepting it saves this address as
        // the destination, pops this panel and pushes the spoof chance page.
        if (!isRefresh)
        {
            if ((targetType == "page" && targetContent == "spoofchancetutorialpage") == false)
            {
                if (GameSession.DoesPlayerNeedStoreTutorial())
                {
                    UI.Alert("CONGRATULATIONS!", "Ye be arrr millionth visitor. Now come wi' me for some booty that's cheaper than week-old grog, 'fore I changes me mind!",
                         () =>
                         {
                             s_storeTutorialFinalDestination = m_storeAddress;

                             AobPanelManager.Instance.PopFlow();
                             Create(SPOOF_CHANCE_PACK_PAGE_ADDRESS);
                         });
                }
            }
        }
    }

    /// <summary>
    /// Empty targets are ignored. Any other target pushes a new store panel on top of this one,
    /// which stays beneath it in the flow.
    /// </summary>
    public void GotNavigationRequest(string navigationTarget)
    {
        if (navigationTarget != string.Empty)
        {
            Create(navigationTarget);
        }
    }

    /// <summary>
    /// Resolves the link to a product and its item definition and opens the card back for it. A
    /// link without a product id, or an unknown product, does nothing, and a missing info provider
    /// only logs. cardDef is null when the item is not a CardDefinition.
    /// </summary>
    public void GotDetailsRequest(string navigationTarget)
    {
        ProductId productId = BackendStoreElement.GetProductIdFromLink(navigationTarget);

        if (productId != null)
        {
            BackendProduct product = GameSession.Products.FindProduct(productId);

            if (product != null)
            {
                InventoryItemDefinition itemDef = GameSession.Products.FindItemDefinition(product.AssociatedItemId);
                ObjectInfoProvider infoProvider = ObjectInfoProvider.GetInfoForCardDef(itemDef);

                CardDefinition cardDef = itemDef as CardDefinition;

                if (infoProvider != null)
                {
                    CardBackPanel cardBackPanel = AobPanelManager.Instance.CreateBackOfCard(infoProvider);
                    cardBackPanel.Initialize(CardBackPanel.InitLocation.StoreBuy, infoProvider, cardDef, GameSession.Profile.GetNumCardsInCollection(cardDef), null);
                }
                else
                {
                    Debug.LogError("Product associated item has no info provider => " + product.AssociatedItemId);
                }
            }
        }
    }

    public void BackClicked()
    {
        AobPanelManager.Instance.PopFlow();
    }

    /// <summary>
    /// Wraps a product id into a "product/&lt;id&gt;" address.
    /// </summary>
    public static void Create(ProductId product, bool isDirectLink = false)
    {
        Create("product/" + product.ToString(), isDirectLink);
    }

    /// <summary>
    /// Every Create ends here: a panel is pushed as a new flow entry and Initialize runs in the
    /// creation callback with isRefresh left false.
    /// </summary>
    public static void Create(string target, bool isDirectLink = false)
    {
        AobPanelManager.Instance.CreateAndPushFlow<StorePanel>(AobPanelManager.Instance.PanelPrefabs.Store, (StorePanel panel) => { panel.Initialize(target, isDirectLink); });
    }

    public static void Create()
    {
        Create(HOME_PAGE_ADDRESS);
    }

    public static void RegisterClick(MetroElement element)
    {
        ClickedElement = element;
    }

    /// <summary>
    /// Returns true only for the element registered last, and clears it, so a repeated confirm
    /// returns false until the element is registered again.
    /// </summary>
    public static bool ConfirmClick(MetroElement element)
    {
        if (element == ClickedElement)
        {
            ClickedElement = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Re-applies this panel's title and close button to the shared header, which other panels may
    /// have changed, and hides the back button for direct links.
    /// </summary>
    private void UpdateTopHeader()
    {
        SetTitle(m_title);
        RegisterCloseButton();

        if (!m_showBackButton)
        {
            AobPanelManager.Instance.DeactivateBackButton();
        }
    }

    /// <summary>
    /// Runs when this panel is top again. If products changed since its last refresh it reloads
    /// entirely; otherwise only the news badges of its existing elements are updated.
    /// </summary>
    public void OnFlowPopped()
    {
        UpdateTopHeader();

        if (m_lastRefreshedTime < StorePagesLastRequiredRefresh)
        {
            RefreshThisStorePanelPage();
        }

        // [NEWS] -> OnFlowPopped
        else if (m_interface != null)
        {
            foreach (MetroElement element in m_interface.Elements)
            {
                if (element.ElementDefinition != null) // null if is coupon or is ticket
                {
                    element.SetBadgeAlert(GetBadgeAlertInfo(element.ElementDefinition));
                }
            }
        }
    }

    /// <summary>
    /// Handler for OnProductsChanged: stamps the change time and asks the top panel, by message, to
    /// run RefreshThisStorePanelPage. DontRequireReceiver lets the broadcast pass when the top
    /// panel is not a store. Lower store panels catch up in OnFlowPopped through the timestamp.
    /// </summary>
    public static void RegisterRefreshRequired(object sender, EventArgs e)
    {
        StorePagesLastRequiredRefresh = DateTimeOffset.UtcNow.Ticks;
        AobPanelManager.Instance.BroadcastTop("RefreshThisStorePanelPage", null, SendMessageOptions.DontRequireReceiver);
    }

    protected static void RegisterRefreshEventHandler()
    {
        if (IHaveRegisteredWithTheProductsManager == false)
        {
            GameSession.Products.OnProductsChanged += RegisterRefreshRequired;
            IHaveRegisteredWithTheProductsManager = true;
        }
    }

    /// <summary>
    /// Re-runs Initialize with the stored address and direct-link state as a refresh, which keeps
    /// m_page, then adopts the change timestamp so that OnFlowPopped does not reload again.
    /// </summary>
    public void RefreshThisStorePanelPage()
    {
        Initialize(m_storeAddress, !m_showBackButton, true);
        m_lastRefreshedTime = StorePagesLastRequiredRefresh;
    }

    /// <summary>
    /// Acts only on the spoof chance page. After the alert it pops this panel and, unless the new
    /// current panel is a CraftConfigPanel, reopens the saved tutorial destination.
    /// </summary>
    public void PoppedBackAfterSuccessfulPurchase()
    {
        if (m_storeAddress == SPOOF_CHANCE_PACK_PAGE_ADDRESS)
        {
            UI.Alert("Great Kraken's Tentacle!", "Ain't ye the lucky one! Them new goodies will come in handy... Now go about yer business!",
                     () =>
                     {
                         AobPanelManager.Instance.PopFlow();

                         if (typeof(CraftConfigPanel) != AobPanelManager.Instance.CurrentPanel.GetType())
                         {
                             Create(s_storeTutorialFinalDestination);
                         }
                     });
        }
    }

    public static bool IsShowingCurrencyPanel()
    {
        StorePanel currentPanel = AobPanelManager.Instance.CurrentPanel as StorePanel;
        // True only for an exact match on the currency address, so "page/Currency" does not count
        // even though Initialize shows the currency list for it.
        return currentPanel != null && currentPanel.m_storeAddress == CURRENCY_PAGE_ADDRESS;
    }

    public static void CreateCurrencyPanel()
    {
        Create(CURRENCY_PAGE_ADDRESS);
    }

    /// <summary>
    /// Sets the rap sheet up as a store page. Play-related widgets and the close button are hidden.
    /// The buy button appears only when GetAvatarUsageStatus returns a purchasable product, labeled
    /// with its gem cost. The multiplayer-ownership marker and level gauge show only when the
    /// avatar is not owned for single player.
    /// </summary>
    public static void CreateAndInitializeAvatarProductPage(AvatarRapSheet avatarRapSheet, AvatarDefinition avatarDefinition)
    {
        if (avatarDefinition == null)
        {
            Debug.LogError("Cannot open page for unknown avatar!");
            return;
        }

        avatarRapSheet.AvatarVisual.Initialize(avatarDefinition);
        avatarRapSheet.StartingFleet.Initialize(avatarDefinition, AvatarRapSheet.OnStartingShipDoubleTap);

        avatarRapSheet.CardsInPlay.gameObject.SetActive(false);
        avatarRapSheet.NextButton.gameObject.SetActive(false);
        avatarRapSheet.CustomizeButton.gameObject.SetActive(false);
        avatarRapSheet.SetupSinglePlayerWidget(avatarDefinition, null);

        avatarRapSheet.CloseButton.gameObject.SetActive(false);

        bool singleplayerOwnership, multiplayerOwnership;
        BackendProduct purchaseableAvatarProduct = GameSession.Products.GetAvatarUsageStatus(avatarDefinition, out singleplayerOwnership, out multiplayerOwnership);

        avatarRapSheet.BuyButton.gameObject.SetActive(purchaseableAvatarProduct != null);

        if (purchaseableAvatarProduct != null)
        {
            avatarRapSheet.BuyButton.SetPrimaryLabel(purchaseableAvatarProduct.GemCost.ToString());
            avatarRapSheet.BuyButton.RegisterCallback(() => { AvatarRapSheet.BuyAvatarProductAndShowSalebration(purchaseableAvatarProduct.ProductId); });
        }

        avatarRapSheet.MultiplayerOwnership.SetActive(!singleplayerOwnership);

        avatarRapSheet.LeagueWidget.gameObject.SetActive(false);
        avatarRapSheet.SetupLevelWidget(avatarDefinition);
        avatarRapSheet.LevelGauge.gameObject.SetActive(!singleplayerOwnership);
    }

    // [NEWS] ->
    private Tuple<bool, int> GetBadgeAlertInfo(BackendStoreElement element)
    {
        bool foundable = false;
        int value = 0;

        // The link is split at every slash, and for "page/<name>" the second part is looked up in
        // the store badge alerts. For example, "page/ships" with a stored value of 3 gives (true,
        // 3); anything not found gives (false, 0).
        string[] target = element.Link.Split('/');

        if (target[0] == "page" && NewsManager.Instance.News.BadgeAlertInfoIsValid && NewsManager.Instance.News.StorePageBadgeAlerts.ContainsKey(target[1]))
        {
            foundable = true;
            value = NewsManager.Instance.News.StorePageBadgeAlerts[target[1]];
        }

        return new Tuple<bool, int>(foundable, value);
    }
}
