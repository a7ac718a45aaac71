/*
 * Runs the shop screen. When the game state switches to SHOP_VIEW it instantiates the shop prefab
 * under the canvas group, wires the quit button and three category buttons, and may open a
 * category view straight away, depending on the state the player came from. Each category view is
 * loaded from Resources. Its buy buttons pass a fixed product ID to the purchase manager, and its
 * labels are filled from store metadata. Flags shared by the click handlers record which view is
 * open and whether quitting should leave the shop or return to the main view. Purchase events
 * update owned buttons and raise a popup that Update dismisses on input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

/// <summary>
/// The canvasGroup used throughout and the state hook overridden below come from ButtonManager;
/// every shop element is searched for beneath canvasGroup.
/// </summary>
class ShopViewManager : ButtonManager
{
    #region Fields

    /// <summary>
    /// Starts null and is fetched from WorldScript.instance.purchaseManager on the first shop
    /// entry, then kept for later entries.
    /// </summary>
    private PurchaseManager purchaser;

    /// <summary>
    /// Instantiated prefab for one shop visit; every category view is parented under it, so
    /// destroying it on exit takes them along.
    /// </summary>
    private GameObject shopPanel;
    private GameObject quitButton;

    private GameObject btnBackMain;
    /// <summary>
    /// Parent of the ciLeft and ciRight arrows that the scroll listeners show and hide.
    /// </summary>
    private GameObject contentIndicator;
    /// <summary>
    /// Popup used for purchase results and for the wait message; purchaseResultText is its Text
    /// child.
    /// </summary>
    private GameObject purchaseResult;
    private Text purchaseResultText;
    private Animator ciAnimator;
    private GameObject ciLeft;
    private GameObject ciRight;
    /// <summary>
    /// Shown when a category opens from the main view and hidden by every quit path.
    /// </summary>
    private GameObject loadingPanel;

    /// <summary>
    /// Category menu; hidden while any category view is open.
    /// </summary>
    private GameObject mainView;
    /// <summary>
    /// Category views created by CreateInnerView and destroyed when closed, so each reopening
    /// builds and wires a fresh copy.
    /// </summary>
    private GameObject skipView;
    private GameObject colorView;
    private GameObject galaxiesView;

    private GameObject ftViewButton, nwViewButton, ctViewButton, restorePurchases;

    /// <summary>
    /// Buy buttons of the open galaxy or colour view, checked by CheckAllButtonStatuses. Set to
    /// null while the shop is closed.
    /// </summary>
    private List<ItemBuyButton> productButtons;

    private bool buyingProduct;

    private bool shopOpened;
    private bool IsEnteredFromGalaxyPortal;
    /// <summary>
    /// Exactly one of these three flags is set by each create*ViewUI method. The quit handler reads
    /// them to decide what to close.
    /// </summary>
    private bool IsInFastTravelView;
    private bool IsInGalaxyView;
    private bool IsInColorView;
    /// <summary>
    /// True when the open category view was opened directly on entering the shop rather than from
    /// the main view.
    /// </summary>
    private bool EnteredFromIngame;

    private float lastViewScrollValue;

    private ShopViews currentViewInShop;

    /// <summary>
    /// Time.time after which a touch may close the popup; a mouse click closes it at once.
    /// </summary>
    private float waitForSecond;

    #endregion
    
    #region Constructors

    /// <summary>
    /// Handlers are attached to the static GameEvents at construction, before the shop is ever
    /// opened, which is why the handlers below guard on game state or on skipView.
    /// </summary>
    public ShopViewManager()
    {
        GameEvents.PurchaseCompleted += HandlePurchaseCompleted;
        GameEvents.ToShopFromGalaxyPortal += HandleEnteringFromGalaxyPortal;
        GameEvents.PurchaseFailed += HandlePurchaseFailed;

        // Left null so HandleEnteredGameState fetches it on entry.
        purchaser = null;
    }
    #endregion

    #region UI

    /// <summary>
    /// Name of the canvas group the ButtonManager base works with; the shop prefab is parented to
    /// canvasGroup.
    /// </summary>
    protected override string CanvasGroupName { get { return "CG_ShopScreen"; } }

    /// <summary>
    /// Must run after shopPanel is parented under canvasGroup, because every lookup goes by name
    /// beneath canvasGroup. Must also run before any create*ViewUI method, which use the
    /// productButtons list made at its end. The buttons belong to the new prefab instance, so
    /// listeners do not stack across visits.
    /// </summary>
    private void CreateUIElements()
    {
        mainView = canvasGroup.FindDescendantObject("mainView");
        contentIndicator = canvasGroup.FindDescendantObject("contentIndicators");
        purchaseResult = canvasGroup.FindDescendantObject("purchaseResult");
        purchaseResultText = purchaseResult.GetComponentInChildren<Text>();
        loadingPanel = canvasGroup.FindDescendantObject("LoadingPanel");
        ciAnimator = contentIndicator.GetComponent<Animator>();
        ciLeft = contentIndicator.FindDescendantObject("Left");
        ciRight = contentIndicator.FindDescendantObject("Right");


        quitButton = canvasGroup.FindDescendantObject("btnQuit");
        quitButton.GetComponent<Button>().onClick.AddListener(
          () =>
          {
              // Leaves the shop when the main view is showing or when the open view was entered
              // directly from play. Example: entering from GAME_REGULAR opens the skip view with
              // EnteredFromIngame true, so quit exits the shop instead of showing the menu.
              if (mainView.activeSelf
                  || (IsInGalaxyView && EnteredFromIngame)
                  || (IsInFastTravelView && EnteredFromIngame)
                  || (IsInColorView && EnteredFromIngame))
              {
                  loadingPanel.SetActive(false);
                  IsInFastTravelView = false;
                  IsInGalaxyView = false;
                  IsInColorView = false;
                  EnteredFromIngame = false;
                  // Leaves the shop state; HandleEnteredGameState then destroys shopPanel and
                  // drops the button list.
                  GameStateManager.ExitStatus();
              }
              else
              {
                    // The view was opened from the main view, so only that view is closed and the
                    // category menu comes back.
                    if (IsInFastTravelView && !EnteredFromIngame)
                  {
                        GameEvents.SignalNavigationEvent("fastTravel_close");
                        loadingPanel.SetActive(false);
                      // Flips the restore button back, pairing with the flip made when the
                      // category opened.
                      ToggleRestoreButton();
                      IsInFastTravelView = false;
                      mainView.SetActive(true);
                      // Destroying the view makes skipView compare equal to null under Unity's
                      // overloaded equality, which stops the purchase popups tied to it.
                      Destroy(skipView);
                      // The main view has no scrollbar, so both arrows are hidden.
                      ciLeft.SetActive(false);
                      ciRight.SetActive(false);
                  }
                  if (IsInGalaxyView && !EnteredFromIngame)
                  {
                        GameEvents.SignalNavigationEvent("newWorlds_close");
                        loadingPanel.SetActive(false);
                      ToggleRestoreButton();
                      IsInGalaxyView = false;
                      mainView.SetActive(true);
                      Destroy(galaxiesView);

                  }
                  if (IsInColorView && !EnteredFromIngame)
                  {
                        GameEvents.SignalNavigationEvent("colorTheme_close");
                        loadingPanel.SetActive(false);
                      ToggleRestoreButton();
                      IsInColorView = false;
                      mainView.SetActive(true);
                      Destroy(colorView);
                      ciLeft.SetActive(false);
                      ciRight.SetActive(false);
                  }
              }
          }
       );


        // Each category button follows the same order. CreateInnerView must run first, because it
        // fills the skipView, galaxiesView or colorView field that the create*ViewUI call reads.
        // The false argument makes quit return to the main view.
        ftViewButton = mainView.FindDescendantObject("ftPanel");
        ftViewButton.GetComponent<Button>().onClick.AddListener(
          () =>
          {
                GameEvents.SignalNavigationEvent("fastTravel_open");
                loadingPanel.SetActive(true);
              ToggleRestoreButton();
              mainView.SetActive(false);
              CreateInnerView(ShopViews.SKIP_VIEW, GameConstants.SHOP_SKIP_VIEW);
              createSkipViewUI( false);
          }
       );

        nwViewButton = mainView.FindDescendantObject("nwPanel");
        nwViewButton.GetComponent<Button>().onClick.AddListener(
          () =>
          {
                GameEvents.SignalNavigationEvent("newWorlds_open");
                loadingPanel.SetActive(true);
              ToggleRestoreButton();
              mainView.SetActive(false);
              CreateInnerView(ShopViews.GALAXY_VIEW, GameConstants.SHOP_GALAXIES_VIEW);
              createNewWorldViewUI( false);
          }
       );

        ctViewButton = mainView.FindDescendantObject("ctPanel");
        ctViewButton.GetComponent<Button>().onClick.AddListener(
          () =>
          {
                GameEvents.SignalNavigationEvent("colorTheme_open");
                loadingPanel.SetActive(true);
              ToggleRestoreButton();
              mainView.SetActive(false);
              CreateInnerView(ShopViews.COLOR_VIEW, GameConstants.SHOP_COLORS_VIEW);
              createColorThemeViewUI(false);
          }
       );

        productButtons = new List<ItemBuyButton>();
        shopOpened = true;
    }

    /// <summary>
    /// Flips the current state instead of setting one, so every open must be paired with one close
    /// to keep it visible on the main view.
    /// </summary>
    private void ToggleRestoreButton()
    {
      if (restorePurchases != null) {
        restorePurchases.SetActive(!restorePurchases.activeSelf);
      }
    }

    /// <summary>
    /// Loads the prefab at path and stretches it over shopPanel: anchors 0 to 1 with zero offsets
    /// fill the parent. z and scale are reset because SetParent keeps world position by default,
    /// which can leave a scaled or offset local transform.
    /// </summary>
    private void CreateInnerView(ShopViews view, string path)
    {
        GameObject innerView = Instantiate(Resources.Load(path) as GameObject);

        RectTransform rect = innerView.GetComponent<RectTransform>();
        rect.SetParent(shopPanel.GetComponent<RectTransform>());
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;

        Vector3 position = rect.localPosition;
        position.z = 0.0f;
        rect.localPosition = position;
        rect.localScale = Vector3.one;

        // Stores the instance where the matching create*ViewUI method and the quit handler look
        // for it.
        switch (view)
        {
            case ShopViews.SKIP_VIEW:
                skipView = innerView;
                break;
            case ShopViews.GALAXY_VIEW:
                galaxiesView = innerView;
                break;
            case ShopViews.COLOR_VIEW:
                colorView = innerView;
                break;
        }

        currentViewInShop = view;

        // Later siblings draw on top in Unity UI, so the arrows and the popup are moved last to
        // stay above views added before them.
        contentIndicator.transform.SetAsLastSibling();
        purchaseResult.transform.SetAsLastSibling();
    }
    /// <summary>
    /// Needs colorView already set by CreateInnerView and purchaser already fetched. It wires six
    /// buy buttons, fills their price labels and the bundle description, registers the buttons, and
    /// marks owned ones.
    /// </summary>
    private void createColorThemeViewUI( bool enteredFromIngame)
    {
        if (mainView.activeSelf)
        {
            mainView.SetActive(false);
        }
        IsInFastTravelView = false;
        IsInGalaxyView = false;
        IsInColorView = true;

        Scrollbar scroll = colorView.FindDescendantObject("Scrollbar").GetComponent<Scrollbar>();

        GameObject IOT = colorView.FindDescendantObject("IOT");
        IOT.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              // While a purchase is still in progress, a click shows the wait popup instead of
              // starting a second purchase.
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("IOT_color_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text IOT_price = IOT.FindDescendantObject("price").GetComponent<Text>();

        GameObject Exojungle = colorView.FindDescendantObject("Exojungle");
        Exojungle.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("Exojungle_color_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text Exojungle_price = Exojungle.FindDescendantObject("price").GetComponent<Text>();

        GameObject SpaceCandy = colorView.FindDescendantObject("SpaceCandy");
        SpaceCandy.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("SpaceCandy_color_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text SpaceCandy_price = SpaceCandy.FindDescendantObject("price").GetComponent<Text>();

        GameObject SIV = colorView.FindDescendantObject("SIV");
        SIV.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("SIV_color_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text SIV_price = SIV.FindDescendantObject("price").GetComponent<Text>();

        GameObject VR_BG = colorView.FindDescendantObject("VR_BG");
        VR_BG.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("VR_color_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text VR_BG_price = VR_BG.FindDescendantObject("price").GetComponent<Text>();

        GameObject BUNDLE = colorView.FindDescendantObject("BUNDLE");
        BUNDLE.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("Bundle_color_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text BUNDLE_price = BUNDLE.FindDescendantObject("price").GetComponent<Text>();
        Text BUNDLE_description = BUNDLE.FindDescendantObject("middle").GetComponent<Text>();

        // The scrollbar starts at one end, so only the right arrow is shown until it moves.
        lastViewScrollValue = 0.0f;
        ciLeft.SetActive(false);
        ciRight.SetActive(true);
        scroll.onValueChanged.AddListener(
          (value) =>
          {
              // Example: value 0.5 shows both arrows, 0.01 hides the left one and 0.99 hides the
              // right one. Exactly 0.03 or 0.97 matches no branch and leaves the arrows as they
              // were.
              if (value > 0.03f
                  && value < 0.97f)
              {
                  ciLeft.SetActive(true);
                  ciRight.SetActive(true);
              }
              else
              {
                  if (value < 0.03f)
                  {
                      ciLeft.SetActive(false);
                      ciRight.SetActive(true);
                  }
                  if (value > 0.97f)
                  {
                      ciRight.SetActive(false);
                      ciLeft.SetActive(true);
                  }
              }
          }
       );

        // A null label is skipped, so these five set only a price; the bundle also gets its
        // description.
        SetProductInfo(null, null, IOT_price, purchaser.GetProductInfo("IOT_color_pack"));
        SetProductInfo(null, null, Exojungle_price, purchaser.GetProductInfo("Exojungle_color_pack"));
        SetProductInfo(null, null, SpaceCandy_price, purchaser.GetProductInfo("SpaceCandy_color_pack"));
        SetProductInfo(null, null, SIV_price, purchaser.GetProductInfo("SIV_color_pack"));
        SetProductInfo(null, null, VR_BG_price, purchaser.GetProductInfo("VR_color_pack"));
        SetProductInfo(null, BUNDLE_description, BUNDLE_price, purchaser.GetProductInfo("Bundle_color_pack"));

        ItemBuyButton IOTButton = new ItemBuyButton();
        IOTButton.itemID = "IOT_color_pack";
        IOTButton.button = IOT.FindDescendantObject("bottom");

        ItemBuyButton ExojungleButton = new ItemBuyButton();
        ExojungleButton.itemID = "Exojungle_color_pack";
        ExojungleButton.button = Exojungle.FindDescendantObject("bottom");

        ItemBuyButton SpaceCandyButton = new ItemBuyButton();
        SpaceCandyButton.itemID = "SpaceCandy_color_pack";
        SpaceCandyButton.button = SpaceCandy.FindDescendantObject("bottom");

        ItemBuyButton SIVButton = new ItemBuyButton();
        SIVButton.itemID = "SIV_color_pack";
        SIVButton.button = SIV.FindDescendantObject("bottom");

        ItemBuyButton VR_BGButton = new ItemBuyButton();
        VR_BGButton.itemID = "VR_color_pack";
        VR_BGButton.button = VR_BG.FindDescendantObject("bottom");

        ItemBuyButton BUNDLEButton = new ItemBuyButton();
        BUNDLEButton.itemID = "Bundle_color_pack";
        BUNDLEButton.button = BUNDLE.FindDescendantObject("bottom");

        // Emptied first so that CheckAllButtonStatuses sees only this view's buttons, not those of
        // a view opened earlier in the same visit.
        if (productButtons.Count > 0)
        {
            productButtons.Clear();
        }
        productButtons.AddIfMissing(IOTButton);
        productButtons.AddIfMissing(ExojungleButton);
        productButtons.AddIfMissing(SpaceCandyButton);
        productButtons.AddIfMissing(SIVButton);
        productButtons.AddIfMissing(VR_BGButton);
        productButtons.AddIfMissing(BUNDLEButton);

        // Runs after the buttons are registered, since it only walks productButtons.
        CheckAllButtonStatuses();

        // Set last; the quit handler reads it together with the flags set above.
        EnteredFromIngame = enteredFromIngame;
    }
    /// <summary>
    /// Same pattern as the colour view, for three galaxy products. Each shows a description from
    /// the middle label and a price.
    /// </summary>
    private void createNewWorldViewUI( bool enteredFromIngame)
    {
        if (mainView.activeSelf)
        {
            mainView.SetActive(false);
        }
        IsInFastTravelView = false;
        IsInGalaxyView = true;
        IsInColorView = false;

        // Listeners go onto buttons of the freshly instantiated galaxiesView, so earlier visits
        // leave nothing attached to them.
        GameObject Episode2 = galaxiesView.FindDescendantObject("episode2");
        Episode2.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("meditative_galaxy");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text Episode2_description = Episode2.FindDescendantObject("middle").GetComponent<Text>();
        Text Episode2_price = Episode2.FindDescendantObject("price").GetComponent<Text>();

        GameObject Episode3 = galaxiesView.FindDescendantObject("episode3");
        Episode3.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("vr_galaxy");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text Episode3_description = Episode3.FindDescendantObject("middle").GetComponent<Text>();
        Text Episode3_price = Episode3.FindDescendantObject("price").GetComponent<Text>();

        GameObject Episode4 = galaxiesView.FindDescendantObject("episode4");
        Episode4.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("antagonist_galaxy");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );
        Text Episode4_description = Episode4.FindDescendantObject("middle").GetComponent<Text>();
        Text Episode4_price = Episode4.FindDescendantObject("price").GetComponent<Text>();

        // A product the store does not return gets the placeholder text from SetProductInfo
        // instead of metadata.
        SetProductInfo(null, Episode2_description, Episode2_price, purchaser.GetProductInfo("meditative_galaxy"));
        SetProductInfo(null, Episode3_description, Episode3_price, purchaser.GetProductInfo("vr_galaxy"));
        SetProductInfo(null, Episode4_description, Episode4_price, purchaser.GetProductInfo("antagonist_galaxy"));

        ItemBuyButton Episode2Button = new ItemBuyButton();
        Episode2Button.itemID = "meditative_galaxy";
        Episode2Button.button = Episode2.FindDescendantObject("bottom");

        ItemBuyButton Episode3Button = new ItemBuyButton();
        Episode3Button.itemID = "vr_galaxy";
        Episode3Button.button = Episode3.FindDescendantObject("bottom");

        ItemBuyButton Episode4Button = new ItemBuyButton();
        Episode4Button.itemID = "antagonist_galaxy";
        Episode4Button.button = Episode4.FindDescendantObject("bottom");

        // Emptied first so that CheckAllButtonStatuses sees only this view's buttons.
        if (productButtons.Count > 0)
        {
            productButtons.Clear();
        }
        productButtons.AddIfMissing(Episode2Button);
        productButtons.AddIfMissing(Episode3Button);
        productButtons.AddIfMissing(Episode4Button);

        CheckAllButtonStatuses();

        EnteredFromIngame = enteredFromIngame;
    }
    /// <summary>
    /// Wires seven pack buttons and fills a title and price for each. Unlike the other two views,
    /// it registers nothing in productButtons and does not call CheckAllButtonStatuses, so its
    /// buttons keep their prefab state.
    /// </summary>
    private void createSkipViewUI( bool enteredFromIngame)
    {
        if (mainView.activeSelf)
        {
            mainView.SetActive(false);
        }
        IsInFastTravelView = true;
        IsInGalaxyView = false;
        IsInColorView = false;

        Scrollbar scroll = skipView.FindDescendantObject("Scrollbar").GetComponent<Scrollbar>();

        GameObject oneStar_1pack = skipView.FindDescendantObject("1Star_1Pack");
        oneStar_1pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("1_star_1_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

        GameObject twoStar_1pack = skipView.FindDescendantObject("2Star_1Pack");
        twoStar_1pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("2_star_1_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

        GameObject oneStar_3Pack = skipView.FindDescendantObject("1Star_3Pack");
        oneStar_3Pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("1_star_3_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

        GameObject twoStar_3Pack = skipView.FindDescendantObject("2Star_3Pack");
        twoStar_3Pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("2_star_3_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

        GameObject oneStar_5Pack = skipView.FindDescendantObject("1Star_5Pack");
        oneStar_5Pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("1_star_5_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

        GameObject twoStar_5Pack = skipView.FindDescendantObject("2Star_5Pack");
        twoStar_5Pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("2_star_5_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

        GameObject twoStar_10Pack = skipView.FindDescendantObject("2Star_10Pack");
        twoStar_10Pack.FindDescendantObject("bottom").GetComponent<Button>().onClick.AddListener(
          () =>
          {
              if (!purchaser.IsPurchaseInProgress())
              {
                  purchaser.BuyProductID("2_star_10_pack");
              }
              else
              {
                  ShowValidationPopup();
              }
          }
       );

     
        // Same arrow start state as the colour view; the listener below uses the same 0.03 and
        // 0.97 thresholds.
        ciLeft.SetActive(false);
        ciRight.SetActive(true);
        
        scroll.onValueChanged.AddListener(
          (value) =>
          {
              if (value > 0.03f
                  && value < 0.97f)
              {
                  ciLeft.SetActive(true);
                  ciRight.SetActive(true);
              }
              else
              {
                  if (value < 0.03f)
                  {
                      ciLeft.SetActive(false);
                      ciRight.SetActive(true);
                  }
                  if (value > 0.97f)
                  {
                      ciRight.SetActive(false);
                      ciLeft.SetActive(true);
                  }
              }
          }
       );

        // Here the middle label receives the product title, whereas the galaxy and colour views
        // put the description there.
        Text oneStar_1Pack_title = oneStar_1pack.FindDescendantObject("middle").GetComponent<Text>();
        Text oneStar_1Pack_price = oneStar_1pack.FindDescendantObject("price").GetComponent<Text>();

        Text twoStar_1Pack_title = twoStar_1pack.FindDescendantObject("middle").GetComponent<Text>();
        Text twoStar_1Pack_price = twoStar_1pack.FindDescendantObject("price").GetComponent<Text>();

        Text oneStar_3Pack_title = oneStar_3Pack.FindDescendantObject("middle").GetComponent<Text>();
        Text oneStar_3Pack_price = oneStar_3Pack.FindDescendantObject("price").GetComponent<Text>();

        Text twoStar_3Pack_title = twoStar_3Pack.FindDescendantObject("middle").GetComponent<Text>();
        Text twoStar_3Pack_price = twoStar_3Pack.FindDescendantObject("price").GetComponent<Text>();

        Text oneStar_5Pack_title = oneStar_5Pack.FindDescendantObject("middle").GetComponent<Text>();
        Text oneStar_5Pack_price = oneStar_5Pack.FindDescendantObject("price").GetComponent<Text>();

        Text twoStar_5Pack_title = twoStar_5Pack.FindDescendantObject("middle").GetComponent<Text>();
        Text twoStar_5Pack_price = twoStar_5Pack.FindDescendantObject("price").GetComponent<Text>();

        Text twoStar_10Pack_title = twoStar_10Pack.FindDescendantObject("middle").GetComponent<Text>();
        Text twoStar_10Pack_price = twoStar_10Pack.FindDescendantObject("price").GetComponent<Text>();

        SetProductInfo(null, oneStar_1Pack_title, oneStar_1Pack_price, purchaser.GetProductInfo("1_star_1_pack"));
        SetProductInfo(null, twoStar_1Pack_title, twoStar_1Pack_price, purchaser.GetProductInfo("2_star_1_pack"));
        SetProductInfo(null, oneStar_3Pack_title, oneStar_3Pack_price, purchaser.GetProductInfo("1_star_3_pack"));
        SetProductInfo(null, twoStar_3Pack_title, twoStar_3Pack_price, purchaser.GetProductInfo("2_star_3_pack"));
        SetProductInfo(null, oneStar_5Pack_title, oneStar_5Pack_price, purchaser.GetProductInfo("1_star_5_pack"));
        SetProductInfo(null, twoStar_5Pack_title, twoStar_5Pack_price, purchaser.GetProductInfo("2_star_5_pack"));
        SetProductInfo(null, twoStar_10Pack_title, twoStar_10Pack_price, purchaser.GetProductInfo("2_star_10_pack"));

        EnteredFromIngame = enteredFromIngame;
    }


    /// <summary>
    /// Touches cannot close the popup until one second has passed, so the tap that triggered it
    /// cannot dismiss it at once; a mouse click still can.
    /// </summary>
    private void ShowValidationPopup()
    {
        purchaseResult.SetActive(true);
        purchaseResultText.text = "Validating previous purchase, please wait.";
        waitForSecond = Time.time + 1.0f;
    }

    /// <summary>
    /// The state check also keeps purchaseResult from being read before the first shop visit has
    /// created it.
    /// </summary>
    public void Update()
    {
        if (GameStateManager.currentState != GameState.SHOP_VIEW)
        {
            return;
        }
        if (purchaseResult.activeSelf)
        {
            // Example: popup raised at Time.time 10.0 sets waitForSecond to 11.0. A touch at 10.5
            // is ignored, a touch at 11.2 closes it, and a mouse click at 10.5 closes it.
            // touchCount counts held fingers too, so a finger still down closes it once the second
            // passes.
            if ( Input.GetMouseButtonDown(0) || ( Input.touchCount > 0 && Time.time > waitForSecond ) )
            {
                purchaseResult.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each null label is skipped. A null product writes fixed placeholder text instead of reading
    /// metadata, so store lookups that return nothing do not throw here.
    /// </summary>
    private void SetProductInfo(Text title, Text description, Text price, Product product)
    {
        if (title != null)
        {
            title.text = product == null ? "NO_TITLE" : product.metadata.localizedTitle;
        }
        if (description != null)
        {
            description.text = product == null ? "NO_DESCRIPTION" : product.metadata.localizedDescription;
        }
        if (price != null)
        {
            price.text = product == null ? "0 €" : product.metadata.localizedPriceString;
        }
    }

    /// <summary>
    /// Switches the Button component itself on or off, not its interactable flag. A null or empty
    /// list, such as while the shop is closed, does nothing.
    /// </summary>
    private void SetBuyButtonsEnabled(bool enabled)
    {
        if (productButtons != null && productButtons.Count > 0)
        {
            foreach (ItemBuyButton item in productButtons)
            {
                if (item.button != null)
                {
                    item.button.GetComponent<Button>().enabled = enabled;
                }
            }
        }
    }

    /// <summary>
    /// Needs purchaser set. If purchasedProducts is null or no buttons are registered, nothing
    /// changes.
    /// </summary>
    private void CheckAllButtonStatuses()
    {
        if (purchaser.purchasedProducts != null && productButtons.Count > 0)
        {
            foreach (ItemBuyButton item in productButtons)
            {
                if (item.button != null)
                {
                    // Galaxy packs under ALLOW_PLAY_ON_ALL_GALAXIES and colour packs under
                    // OWN_ALL_COLOR_THEMES are shown as owned whatever the purchase record says.
                    if ((purchaser.galaxyPackIDs.Contains(item.itemID) && GameConstants.ALLOW_PLAY_ON_ALL_GALAXIES)
                           || (purchaser.connectorPackIDs.Contains(item.itemID) && GameConstants.OWN_ALL_COLOR_THEMES))
                    {
                        item.button.GetComponent<Button>().interactable = false;
                        item.button.GetComponentInChildren<Text>().text = "OWNED";
                        continue;
                    }

                    // Interactable exactly when not bought. The label is switched to OWNED for
                    // bought items but never switched back, so an unbought button keeps its prefab
                    // text.
                    item.button.GetComponent<Button>().interactable = !purchaser.IsProductBought(item.itemID);
                    if (purchaser.IsProductBought(item.itemID))
                    {
                        item.button.GetComponentInChildren<Text>().text = "OWNED";
                    }

                }
            }
        }
    }

    #endregion


    #region GameState

    /// <summary>
    /// Teardown of the old shop runs before setup, so leaving and re-entering SHOP_VIEW in one call
    /// rebuilds everything.
    /// </summary>
    protected override void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        if (oldState == GameState.SHOP_VIEW)
        {
            // Destroys every category view parented beneath it.
            Destroy(shopPanel);
            GameEvents.SignalNavigationEvent("shop_close");
            if (productButtons != null)
            {
                // Nulled so that SetBuyButtonsEnabled skips the list while the shop is closed;
                // CreateUIElements makes a new list on the next entry.
                productButtons.Clear();
                // Nulled so that SetBuyButtonsEnabled skips the list while the shop is
                // closed. CreateUIElements makes a new list on the next entry.
                productButtons = null;
            }
            shopOpened = false;
        }

        if (newState != GameState.SHOP_VIEW)
        {
            return;
        }
        GameEvents.SignalNavigationEvent("shop_open");

        // Fetched only once; later visits reuse it.
        if (purchaser == null)
        {
            purchaser = WorldScript.instance.purchaseManager;
        }

        GameObject prefab = Resources.Load(GameConstants.SHOP_PREFAB_LOCATION) as GameObject;
        shopPanel = Instantiate(prefab);

        // Same stretch-to-fill and transform reset as in CreateInnerView, here against the canvas
        // group.
        RectTransform rect = shopPanel.GetComponent<RectTransform>();
        rect.SetParent(canvasGroup.GetComponent<RectTransform>());
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;

        Vector3 position = rect.localPosition;
        position.z = 0.0f;
        rect.localPosition = position;
        rect.localScale = Vector3.one;

        // Must come before the direct-entry branches below, which rely on mainView, the arrows and
        // productButtons.
        CreateUIElements();

        // Entering from normal play opens the skip view directly, and quit will leave the shop.
        if (oldState == GameState.GAME_REGULAR)
        {
            CreateInnerView(ShopViews.SKIP_VIEW, GameConstants.SHOP_SKIP_VIEW);
            createSkipViewUI( true);
        }
        // The flag is set by the portal event before the state change and cleared here, so the
        // next visit does not reopen the galaxy view.
        if (IsEnteredFromGalaxyPortal)
        {
            IsEnteredFromGalaxyPortal = false;
            CreateInnerView(ShopViews.GALAXY_VIEW, GameConstants.SHOP_GALAXIES_VIEW);
            createNewWorldViewUI( true);
        }
        // Entering from GAME_OPTIMIZATION opens the colour view directly.
        if (oldState == GameState.GAME_OPTIMIZATION)
        {
            CreateInnerView(ShopViews.COLOR_VIEW, GameConstants.SHOP_COLORS_VIEW);
            createColorThemeViewUI( true);
        }

        GameEvents.SignalGamePaused(false);
    }

    /// <summary>
    /// Only records the request; HandleEnteredGameState acts on it on the next entry to SHOP_VIEW.
    /// </summary>
    private void HandleEnteringFromGalaxyPortal()
    {
        IsEnteredFromGalaxyPortal = true;
    }

    //Update our Store based on its status. 
    private void HandlePurchaseCompleted(Product product)
    {
        // Outside the shop, productButtons is null and CheckAllButtonStatuses reads its Count
        // without a check, so events in other states must stop here.
        if (GameStateManager.currentState != GameState.SHOP_VIEW)
        {
            return;
        }
        // Only subscriptions and non-consumables change ownership, so only they need the buttons
        // re-checked.
        if (product.definition.type==ProductType.Subscription || product.definition.type == ProductType.NonConsumable )
        {
            CheckAllButtonStatuses();
        }
        //If we are amidst buying skips, we show a little pop up indicating
        //we have bought something
        if (skipView != null && skipView.activeSelf)
        {
            purchaseResult.SetActive(true);
            purchaseResultText.text = "Purchasing product \n"
                + product.metadata.localizedTitle
                + "\n has completed succesfully.";
            // Same one-second touch delay as ShowValidationPopup.
            waitForSecond = Time.time + 1.0f;
        }
    }

    private void HandlePurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        // There is no state guard here; a destroyed skipView compares equal to null under Unity's
        // overloaded equality, so the popup appears only while a live skip view is showing.
        if (skipView != null && skipView.activeSelf)
        {
            purchaseResult.SetActive(true);
            // The failure reason enum is written out by its ToString name.
            purchaseResultText.text = "Purchasing product \n"
                + product.metadata.localizedTitle
                + "\n has failed for " + reason + " reason."
                + "\n Please try again later.";

            waitForSecond = Time.time + 1.0f;
        }
    }

    #endregion

    /// <summary>
    /// Pairs a buy button object with its product ID. It is a struct, so the list holds copies of
    /// the values.
    /// </summary>
    private struct ItemBuyButton
    {
        public GameObject button;
        public string itemID;
    }
}
