/*
 * Runs a modal card preview for the transfer screens. open() picks which child layouts to show
 * from TransferListBehaviour.mode and the item's Status. The listeners wired in Start() start
 * coroutines that post to ServerData.editionUrl, update Initializer.savedData, save it encrypted,
 * rebuild the overview and close the panel. While a coroutine runs, the Blocker child is shown,
 * and each of these coroutines hides it again when it finishes. Prices and the bid live in
 * instance fields; the refresh methods pull them into range and write them back to the input
 * fields. The chosen auction duration is static, so it carries over between openings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransferListCardPreviewBehaviour : MonoBehaviour
{
    // Private member variables
    TransferListItemBehaviour transferListItemBehaviour;
    /// <summary>
    /// Working values for the listing and the bid. They are set by setAsPlaceable/setAsActive,
    /// changed by the input listeners, and clamped only inside the refresh methods. Read these
    /// after a refresh, not before.
    /// </summary>
    int startPrice, buyNowPrice, bidAmount;
    /// <summary>
    /// Static, so every instance shares the last dropdown choice and it survives close/open.
    /// duration is the number of hours sent to the server and passed to the expiry Timer; 1 matches
    /// index 0, the dropdown's first entry.
    /// </summary>
    static int durationIndex = 0, duration = 1;
    /// <summary>
    /// Caches for the status icons, filled lazily by VSprite and XSprite.
    /// </summary>
    static Sprite vSprite, xSprite;

    // Getters/Setters
    public TransferListItemBehaviour TransferListItemBehaviour => transferListItemBehaviour;
    public int StartPrice => startPrice;
    public int BuyNowPrice => buyNowPrice;
    public int BidAmount => bidAmount;

    /// <summary>
    /// Loads the checkmark sprite from Resources on first use and reuses it afterwards. If the load
    /// returns null, the cache stays null and the next access tries again.
    /// </summary>
    public static Sprite VSprite
    {
        get
        {
            if (vSprite == null)
            {
                vSprite = Resources.Load<Sprite>("Sprites/Checkmark");
            }
            return vSprite;
        }
    }

    /// <summary>
    /// Same lazy load-and-cache pattern as VSprite, for the cross icon shown on expired items.
    /// </summary>
    public static Sprite XSprite
    {
        get
        {
            if (xSprite == null)
            {
                xSprite = Resources.Load<Sprite>("Sprites/XIcon");
            }
            return xSprite;
        }
    }

    /// <summary>
    /// This property and the ones after it call Transform.Find on every access instead of caching
    /// the result. Find only searches the named direct child, so renaming or moving a child in the
    /// prefab makes the property return null.
    /// </summary>
    public Transform CardMini
    {
        get { return transform.Find("CardMini"); }
    }

    public Transform StatusImage
    {
        get { return transform.Find("StatusImage"); }
    }

    public Transform Blocker
    {
        get { return transform.Find("Blocker"); }
    }

    public Transform PlaceOnMarketLayout
    {
        get { return transform.Find("PlaceOnMarketLayout"); }
    }
    /// <summary>
    /// Nested lookups go through the parent property, so each access runs two or three Find calls.
    /// A missing parent makes the whole chain fail.
    /// </summary>
    public Transform SendToDuplicatesButton
    {
        get { return PlaceOnMarketLayout.Find("SendToDuplicatesButton"); }
    }
    public Transform StartPriceLayout
    {
        get { return PlaceOnMarketLayout.Find("StartPriceLayout"); }
    }
    public Transform StartPriceInputField
    {
        get { return StartPriceLayout.Find("InputField"); }
    }
    public Transform StartPriceMinusButton
    {
        get { return StartPriceLayout.Find("MinusButton"); }
    }
    public Transform StartPricePlusButton
    {
        get { return StartPriceLayout.Find("PlusButton"); }
    }
    public Transform BuyNowLayout
    {
        get { return PlaceOnMarketLayout.Find("BuyNowLayout"); }
    }
    public Transform BuyNowInputField
    {
        get { return BuyNowLayout.Find("InputField"); }
    }
    public Transform BuyNowMinusButton
    {
        get { return BuyNowLayout.Find("MinusButton"); }
    }
    public Transform BuyNowPlusButton
    {
        get { return BuyNowLayout.Find("PlusButton"); }
    }
    public Transform DurationDropdown
    {
        get { return PlaceOnMarketLayout.Find("DurationDropdown"); }
    }
    public Transform PlaceOnMarketButton
    {
        get { return PlaceOnMarketLayout.Find("PlaceOnMarketButton"); }
    }
    public Transform OnMarketLayout
    {
        get { return transform.Find("OnMarketLayout"); }
    }
    public Transform OMRemoveButton
    {
        get { return OnMarketLayout.Find("RemoveButton"); }
    }
    public Transform OMStartPriceLayout
    {
        get { return OnMarketLayout.Find("StartPriceLayout"); }
    }
    public Transform OMCurrentBidLayout
    {
        get { return OnMarketLayout.Find("CurrentBidLayout"); }
    }
    public Transform OMBuyNowPriceLayout
    {
        get { return OnMarketLayout.Find("BuyNowPriceLayout"); }
    }
    public Transform OMRemainingTimeLayout
    {
        get { return OnMarketLayout.Find("RemainingTimeLayout"); }
    }
    public Transform ExpiredTargetLayout
    {
        get { return transform.Find("ExpiredTargetLayout"); }
    }
    public Transform ETRemoveButton
    {
        get { return ExpiredTargetLayout.Find("RemoveButton"); }
    }
    public Transform ETStartPriceLayout
    {
        get { return ExpiredTargetLayout.Find("StartPriceLayout"); }
    }
    public Transform ETCurrentBidLayout
    {
        get { return ExpiredTargetLayout.Find("CurrentBidLayout"); }
    }
    public Transform ETBuyNowPriceLayout
    {
        get { return ExpiredTargetLayout.Find("BuyNowPriceLayout"); }
    }
    public Transform ETSendToClubButton
    {
        get { return ExpiredTargetLayout.Find("SendToClubButton"); }
    }
    public Transform ActiveTargetLayout
    {
        get { return transform.Find("ActiveTargetLayout"); }
    }
    public Transform ATRemoveButton
    {
        get { return ActiveTargetLayout.Find("RemoveButton"); }
    }
    public Transform ATBidLayout
    {
        get { return ActiveTargetLayout.Find("BidLayout"); }
    }
    public Transform ATBidOfferButton
    {
        get { return ATBidLayout.Find("OfferButton"); }
    }
    public Transform ATBidInputField
    {
        get { return ATBidLayout.Find("InputField"); }
    }
    public Transform ATBidMinusButton
    {
        get { return ATBidLayout.Find("MinusButton"); }
    }
    public Transform ATBidPlusButton
    {
        get { return ATBidLayout.Find("PlusButton"); }
    }
    public Transform ATBuyNowLayout
    {
        get { return ActiveTargetLayout.Find("BuyNowLayout"); }
    }
    public Transform ATBuyNowButton
    {
        get { return ATBuyNowLayout.Find("BuyNowButton"); }
    }
    /// <summary>
    /// Fetched on every access. open() assigns its FUTCardInteractable to show the previewed card.
    /// </summary>
    public FUTCardMiniBehaviour FUTCardMiniBehaviour
    {
        get { return CardMini.GetComponent<FUTCardMiniBehaviour>(); }
    }

    // RUNTIME METHODS
    void Start()
    {
        // Close button setup

        GetComponent<Button>().onClick.AddListener(() =>
        {
            // Clicking the panel's own Button (the background) closes the preview, the same as
            // Escape in Update.
            close();
        });

        // Place On Market button setup

        PlaceOnMarketButton.GetComponent<Button>().onClick.AddListener(() =>
        {

            // Shows the Blocker before the network work starts so no other button can be pressed;
            // the coroutine hides it again.
            Blocker.gameObject.SetActive(true);

            // Appel de l'URL string d'edition selon le mode
			
            if (transferListItemBehaviour.TransferListTag.transferItemTag == null)
            {
                // The item has no server listing yet, so it can be inserted directly.
                StartCoroutine(insertIntoMarket());
            }
			else
			{
                // The item already has a server listing, so it must be removed first.
                // removeFromList(true) starts insertIntoMarket itself, but only after the removal
                // returned DONE.
                StartCoroutine(removeFromList(true)); // insertIntoMarket() appele a la fin
            }

        });

        // Durationdropdown setup
        Dropdown durationDropdown = DurationDropdown.GetComponent<Dropdown>();

        // The option order must match the switch below. Index n maps to the hours shown in label
        // n.
        durationDropdown.AddOptions(new List<string>() {"1 HOUR", "3 HOURS", "6 HOURS", "12 HOURS", "1 DAY", "3 DAYS"});
        // Keeps the static duration in step with the dropdown. For example, choosing "1 DAY" gives
        // index 4 and duration 24. Indexes outside 0–5 leave duration unchanged.
        durationDropdown.onValueChanged.AddListener((int eventData) =>
        {
            durationIndex = durationDropdown.value;
            switch (durationIndex) // default 0
            {
                case 0: duration = 1; break;
                case 1: duration = 3; break;
                case 2: duration = 6; break;
                case 3: duration = 12; break;
                case 4: duration = 24; break;
                case 5: duration = 72; break;
                default: break;
            }
        });
        // Restores the previous choice. Setting value after the listener is attached fires
        // onValueChanged whenever the value changes, which re-derives duration.
        durationDropdown.value = durationIndex;

        // Send To Duplicates button setup

        SendToDuplicatesButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Blocks input while sendToDuplicates talks to the server.
            Blocker.gameObject.SetActive(true);

            StartCoroutine(sendToDuplicates());

        });

        // StartPrice setup
        InputField startPriceInputField = StartPriceInputField.GetComponent<InputField>();
        Button startPriceMinusButton = StartPriceMinusButton.GetComponent<Button>();
        Button startPricePlusButton = StartPricePlusButton.GetComponent<Button>();

        // Caps the typed text at 8 characters. Writing the shortened text fires this listener
        // again, but the length is then 8 or less, so it stops.
        startPriceInputField.onValueChanged.AddListener((string eventData) =>
        {
            if (startPriceInputField.text.Length > 8)
            {
                startPriceInputField.text = startPriceInputField.text.Substring(0, 8);
            }
        });

        // Commits the typed value only when editing ends. Empty text counts as 0, which
        // refreshStartPrice then raises to the minimum price.
        startPriceInputField.onEndEdit.AddListener((string eventData) =>
        {
            if (string.IsNullOrEmpty(startPriceInputField.text))
            {
                startPrice = 0;
            }
			else
			{
                startPrice = Convert.ToInt32(startPriceInputField.text);
            }

            // The edited start price is clamped first and the buy-now price is then adjusted
            // around it. The buy-now listeners call the two refreshes in the opposite order, so
            // the field just edited wins.
            refreshStartPrice();
            refreshBuyNowPrice();
        });

        startPriceMinusButton.onClick.AddListener(() =>
        {
            // Changes startPrice in place through PriceRange. The refreshes then clamp it and
            // update the buttons and text.
            PriceRange.decrease(ref startPrice);

            refreshStartPrice();
            refreshBuyNowPrice();
        });

        startPricePlusButton.onClick.AddListener(() =>
        {
            PriceRange.increase(ref startPrice);

            refreshStartPrice();
            refreshBuyNowPrice();
        });

        // BuyNow setup
        InputField buyNowInputField = BuyNowInputField.GetComponent<InputField>();
        Button buyNowMinusButton = BuyNowMinusButton.GetComponent<Button>();
        Button buyNowPlusButton = BuyNowPlusButton.GetComponent<Button>();

        // Same 8-character cap as the start price field.
        buyNowInputField.onValueChanged.AddListener((string eventData) =>
        {
            if (buyNowInputField.text.Length > 8)
            {
                buyNowInputField.text = buyNowInputField.text.Substring(0, 8);
            }
        });

        // Empty text counts as 0. refreshBuyNowPrice then lifts it to the minimum buy-now price.
        buyNowInputField.onEndEdit.AddListener((string eventData) =>
        {
            if (string.IsNullOrEmpty(buyNowInputField.text))
            {
                buyNowPrice = 0;
            }
			else
			{
                buyNowPrice = Convert.ToInt32(buyNowInputField.text);
            }

            // Buy-now is refreshed first here, so any conflict is resolved by moving the start
            // price rather than the buy-now price.
            refreshBuyNowPrice();
            refreshStartPrice();
        });

        buyNowMinusButton.onClick.AddListener(() =>
        {
            PriceRange.decrease(ref buyNowPrice);

            refreshBuyNowPrice();
            refreshStartPrice();
        });

        buyNowPlusButton.onClick.AddListener(() =>
        {
            PriceRange.increase(ref buyNowPrice);

            refreshBuyNowPrice();
            refreshStartPrice();
        });

        // OnMarket setup

        OMRemoveButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Removes a listed or sold item. false means it is deleted from the local transfer
            // list instead of being re-listed.
            Blocker.gameObject.SetActive(true);

            StartCoroutine(removeFromList(false));

        });

        // ExpiredTarget setup

        ETRemoveButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Blocker.gameObject.SetActive(true);

            // removeFromTargets only changes local data, so the Blocker is on for a single frame
            // at most.
            StartCoroutine(removeFromTargets());

        });

        ETSendToClubButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Blocker.gameObject.SetActive(true);

            StartCoroutine(sendToClub());

        });

        // ActiveTarget setup

        ATRemoveButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Removes the target locally with no server call, then rebuilds the overview before
            // saving and closing. This button is only made visible when this device is not the
            // current bidder (see open()).
            Initializer.savedData.transferTargetsList.remove(transferListItemBehaviour.TransferTargetTag.transferItemTag);
            TransferListOverviewBehaviour.current.reBuild();

            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

            close();

        });

        ATBidOfferButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Both the bid and buy-now buttons hand off to the shared message panel with different
            // codes. Code 0 is the one this class uses on every error path.
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(1);
        });

        // BidAmount setup
        InputField atBidInputField = ATBidInputField.GetComponent<InputField>();
        Button atBidMinusButton = ATBidMinusButton.GetComponent<Button>();
        Button atBidPlusButton = ATBidPlusButton.GetComponent<Button>();

        // Same 8-character cap as the price fields.
        atBidInputField.onValueChanged.AddListener((string eventData) =>
        {
            if (atBidInputField.text.Length > 8)
            {
                atBidInputField.text = atBidInputField.text.Substring(0, 8);
            }
        });

        // An empty bid becomes 0. refreshBidAmount then raises it to the minimum allowed bid.
        atBidInputField.onEndEdit.AddListener((string eventData) =>
        {
            if (string.IsNullOrEmpty(atBidInputField.text))
            {
                bidAmount = 0;
            }
			else
			{
                bidAmount = Convert.ToInt32(atBidInputField.text);
            }

            refreshBidAmount();
        });

        atBidMinusButton.onClick.AddListener(() =>
        {
            // Changes bidAmount in place through PriceRange. refreshBidAmount then clamps it
            // between the minimum and maximum bid.
            PriceRange.decrease(ref bidAmount);

            refreshBidAmount();
        });

        atBidPlusButton.onClick.AddListener(() =>
        {
            PriceRange.increase(ref bidAmount);

            refreshBidAmount();
        });

        // BuyNow setup

        ATBuyNowButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(2);
        });

    }

    void Update()
    {
        // Escape closes the panel. Update only runs while the panel is active, so this has no
        // effect while it is hidden.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            close();
        }

        // The overview sets timeToRefresh on its own schedule; this just follows it to redraw the
        // remaining time.
        if (TransferListOverviewBehaviour.timeToRefresh)
        {
            setTime();
        }
    }

    // Methods
    public void open(TransferListItemBehaviour tlib)
    {
        // Hides the main menu back button while the preview is open; close() shows it again.
        MenuBehaviour.setBackButtonActive(false);
        gameObject.SetActive(true);

        transferListItemBehaviour = tlib;

        // -1 is the "no card" sentinel. If the mode matches neither case, no card is shown below.
        TransferItemTag transferItemTag = null;
        int futCardId = -1;
        switch (TransferListBehaviour.mode)
        {
            case TransferListBehaviour.Modes.TransferList:
                {
                    transferItemTag = transferListItemBehaviour.TransferListTag.transferItemTag;
                    futCardId = transferListItemBehaviour.TransferListTag.futCardId;

                    // For a listed item on the transfer list, Active and Sold show the read-only
                    // OnMarket layout, while Expired and Listed show the editable PlaceOnMarket
                    // layout. No branch enables StatusImage's icon for Active or Listed.
                    switch (transferListItemBehaviour.Status)
                    {
                        case TransferListItemBehaviour.Statuses.Active:
                            {
                                StatusImage.gameObject.SetActive(false);
                                setAsNotPlaceable();
                                // An item still on auction can't be removed here, so the Remove
                                // button is hidden and only the countdown is filled in.
                                OMRemoveButton.gameObject.SetActive(false);
                                // setAsNotPlaceable blanks the remaining-time text, so setTime
                                // must run after it to fill the text in.
                                setTime();
                                break;
                            }
                        case TransferListItemBehaviour.Statuses.Sold:
                            {
                                StatusImage.gameObject.SetActive(true);
                                // Green background with a checkmark marks a finished sale. Expired
                                // uses red with a cross.
                                StatusImage.GetComponent<Image>().color = new Color(0f, 0.75f, 0f);
                                StatusImage.Find("Image").GetComponent<Image>().sprite = VSprite;
                                setAsNotPlaceable();
                                OMRemoveButton.gameObject.SetActive(true);
                                break;
                            }
                        case TransferListItemBehaviour.Statuses.Expired:
                            {
                                StatusImage.gameObject.SetActive(true);
                                StatusImage.GetComponent<Image>().color = new Color(0.75f, 0f, 0f);
                                StatusImage.Find("Image").GetComponent<Image>().sprite = XSprite;
                                setAsPlaceable();
                                break;
                            }
                        case TransferListItemBehaviour.Statuses.Listed:
                            {
                                StatusImage.gameObject.SetActive(false);
                                setAsPlaceable();
                                break;
                            }
                    }
                    break;
                }
            case TransferListBehaviour.Modes.TransferTargets:
                {
                    // Hide Remove buttons
                    ETRemoveButton.gameObject.SetActive(false);
                    ETSendToClubButton.gameObject.SetActive(false);
                    ATRemoveButton.gameObject.SetActive(false);

                    transferItemTag = transferListItemBehaviour.TransferTargetTag.transferItemTag;
                    futCardId = transferItemTag.fut_card_id;

                    switch (transferListItemBehaviour.Status)
                    {
                        case TransferListItemBehaviour.Statuses.Active:
                            {
                                StatusImage.gameObject.SetActive(false);
                                setAsActive();
                                // The Remove button is offered only when someone other than this
                                // device holds the current bid.
                                if (transferItemTag.bidder_device_id != Initializer.savedData.deviceId)
                                {
                                    ATRemoveButton.gameObject.SetActive(true);
                                }
                                break;
                            }
                        case TransferListItemBehaviour.Statuses.Purchased:
                            {
                                StatusImage.gameObject.SetActive(true);
                                StatusImage.GetComponent<Image>().color = new Color(0f, 0.75f, 0f);
                                StatusImage.Find("Image").GetComponent<Image>().sprite = VSprite;
                                // setAsNotActive hides both ET buttons again, so the button for
                                // this status must be enabled after it, not before.
                                setAsNotActive();
                                ETSendToClubButton.gameObject.SetActive(true);
                                break;
                            }
                        case TransferListItemBehaviour.Statuses.Expired:
                            {
                                StatusImage.gameObject.SetActive(true);
                                StatusImage.GetComponent<Image>().color = new Color(0.75f, 0f, 0f);
                                StatusImage.Find("Image").GetComponent<Image>().sprite = XSprite;
                                setAsNotActive();
                                ETRemoveButton.gameObject.SetActive(true);
                                break;
                            }
                    }

                    break;
                }
        }

        if (futCardId != -1)
        {
            // Builds the mini card display from the collection entry. The first argument to
            // FUTCardInteractable is null.
            FUTCardMiniBehaviour.FUTCardInteractable = new FUTCardInteractable(null, Initializer.futCardsCollection.getItemById(futCardId));
        }
    }

    /// <summary>
    /// Hides every layout so the next open() starts from a blank panel and shows only what its
    /// status case enables.
    /// </summary>
    public void close()
    {
        PlaceOnMarketLayout.gameObject.SetActive(false);
        OnMarketLayout.gameObject.SetActive(false);
        ExpiredTargetLayout.gameObject.SetActive(false);
        ActiveTargetLayout.gameObject.SetActive(false);

        MenuBehaviour.setBackButtonActive(true);
        gameObject.SetActive(false);
    }

    // SET by MODES
    void setAsPlaceable()
    {
        // Reads the card through TransferListTag, so this is only used in TransferList mode.
        PlaceOnMarketLayout.gameObject.SetActive(true);

        FUTCard futCard = Initializer.futCardsCollection.getItemById(transferListItemBehaviour.TransferListTag.futCardId);
        startPrice = 0;
        // Suggested buy-now price is the rounded-down base price times 20. For example,
        // DiscardPrice 950 gives 950*100/95 = 1000, then 20000. DiscardPrice 100 gives 10000/95 =
        // 105 (integer division), then 2100. startPrice 0 is raised to the minimum by the refresh
        // below.
        buyNowPrice = (futCard.DiscardPrice * 100 / 95) * 20;

        refreshStartPrice();
        refreshBuyNowPrice();
    }
	
	// Status Active+Sold
    void setAsNotPlaceable()
    {
        // Shows the fixed values of an existing listing; nothing here is editable.
        OnMarketLayout.gameObject.SetActive(true);

        TransferItemTag tit = transferListItemBehaviour.TransferListTag.transferItemTag;

        OMStartPriceLayout.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.start_price);

        // A current_bid of 0 means no bids, shown as "-" in white. Otherwise the bid is shown in
        // green.
        if (tit.current_bid != 0)
        {
            OMCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.current_bid);
            OMCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().color = new Color(0f, 0.75f, 0f);
        }
        else
        {
            OMCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().text = "-";
            OMCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().color = Color.white;
        }

        OMBuyNowPriceLayout.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.buy_now_price);

        // Cleared here; setTime fills it in for Active items only.
        OMRemainingTimeLayout.Find("Value").GetComponent<Text>().text = "";

    }

    void setAsActive()
    {
        // Reads through TransferTargetTag, so this is only used in TransferTargets mode.
        ActiveTargetLayout.gameObject.SetActive(true);

        TransferItemTag tit = transferListItemBehaviour.TransferTargetTag.transferItemTag;

        // BuyNow
        if (tit.buy_now_price < MenuBehaviour.Coins + transferListItemBehaviour.TransferTargetTag.deposit)
        {
            ATBuyNowButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            ATBuyNowButton.GetComponent<Button>().interactable = false;
        }
        ATBuyNowButton.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.buy_now_price);

        // BidAmount

        bidAmount = 0;

        // Starting from 0 makes refreshBidAmount lift the bid to the lowest allowed offer.
        refreshBidAmount();
    }

    void setAsNotActive()
    {
        // Both ET buttons start hidden here; open() then enables the one that fits the status.
        ExpiredTargetLayout.gameObject.SetActive(true);

        ETRemoveButton.gameObject.SetActive(false);
        ETSendToClubButton.gameObject.SetActive(false);

        TransferItemTag tit = transferListItemBehaviour.TransferTargetTag.transferItemTag;

        ETStartPriceLayout.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.start_price);

        // The bid is green only when this device is the winning bidder; other bids are white. No
        // bid shows "-".
        if (tit.current_bid != 0)
        {
            ETCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.current_bid);
            if (tit.bidder_device_id == Initializer.savedData.deviceId)
            {
                ETCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().color = new Color(0f, 0.75f, 0f);
            }
            else
            {
                ETCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().color = Color.white;
            }
        }
        else
        {
            ETCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().text = "-";
            ETCurrentBidLayout.Find("Coins").Find("Text").GetComponent<Text>().color = Color.white;
        }

        ETBuyNowPriceLayout.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.buy_now_price);


    }

    /// <summary>
    /// Only an Active item in TransferList mode gets a live countdown. It is computed from the
    /// item's ExpirationTimer against the overview's shared CurrentTimer.
    /// </summary>
    public void setTime()
    {
        switch (TransferListBehaviour.mode)
        {
            case TransferListBehaviour.Modes.TransferList:
                {
                    if (transferListItemBehaviour.Status == TransferListItemBehaviour.Statuses.Active)
                    {
                        OMRemainingTimeLayout.Find("Value").GetComponent<Text>().text = transferListItemBehaviour.ExpirationTimer.roundedTimeDifferenceDoubleString(TransferListOverviewBehaviour.CurrentTimer);
                    }

                    break;
                }
            case TransferListBehaviour.Modes.TransferTargets:
                {
                    // Not auto-refresh anywhere else than Transfert List
                    break;
                }
        }
    }



    // Start Section

    public IEnumerator insertIntoMarket()
    {
        // Get server time
        Timer timer = new Timer();
        // Runs the time request as a separate coroutine and polls its refreshing flag once per
        // frame until it finishes.
        StartCoroutine(timer.getCurrentTime());
        while (timer.refreshing)
        {
            yield return null;
        }

        // The expiry is derived from the fetched time. If fetching failed, nothing is sent and the
        // panel stays open with an error message.
        if (!timer.error)
        {
            // Create Timer
            Timer expTimer = new Timer(timer, Timer.Precision.Hour, duration);

            TransferList.TransferListTag tlt = transferListItemBehaviour.TransferListTag;
            FUTCard futCard = Initializer.futCardsCollection.getItemById(tlt.futCardId);

            // Create the listing's values
            string rows = tlt.id + "/" + futCard.id + "/" + futCard.Card.Id + "/" + futCard.Role.Id + "/" + futCard.PlayerBio.nationId + "/" + futCard.leagueId + "/" + futCard.clubId + "/" + startPrice + "/" + buyNowPrice + "/" + duration + "/" + expTimer.getTimerString();
            
			// Create POST form
            WWWForm wwwForm = new WWWForm();
            // Identifies this device as the listing's owner on the server.
            wwwForm.AddField("owner_device_id", Initializer.savedData.deviceId);
            wwwForm.AddField("rows", rows);

            // Send POST to InsertIntoMarket.php
            using WWW www = new WWW(ServerData.editionUrl + "InsertIntoMarket.php", wwwForm);
            yield return www;

            // A transport error and any reply other than "DONE" both show message 0 and leave
            // local data unchanged.
            if (!string.IsNullOrEmpty(www.error)) // Error Connection to Server
			{
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
            }
			else if (www.text == "DONE")
            {
                // Create TransferItemTag for insertion
                TransferItemTag tit = new TransferItemTag();
                tit.owner_device_id = Initializer.savedData.deviceId;
                tit.transfer_list_index = tlt.id;
                tit.fut_card_id = futCard.id;
                tit.card_id = futCard.Card.Id;
                tit.role_id = futCard.Role.Id;
                tit.nation_id = futCard.PlayerBio.nationId;
                tit.league_id = futCard.leagueId;
                tit.club_id = futCard.clubId;
                tit.start_price = startPrice;
                tit.buy_now_price = buyNowPrice;
                tit.duration = duration;
                tit.expiration_time = expTimer.getTimerString();

                // Stores the new listing against its transfer list entry, then saves so the local
                // copy matches the server.
                Initializer.savedData.transferList.refreshTag(tit);

                // Save changes locally
                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            }
			else
			{
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
            }
            
			// Waits one frame before rebuilding the overview. Close and rebuild happen whatever
			// the server replied, as long as the time fetch worked.
			yield return null;
            TransferListOverviewBehaviour.current.reBuild();

            close();

        }
		else
		{
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
        }

        // Reached on every path, so the Blocker is always released after an insert attempt.
        Blocker.gameObject.SetActive(false);

        yield return null;

    }

    public IEnumerator removeFromList(bool reInserting)
    {
        TransferList.TransferListTag tlt = transferListItemBehaviour.TransferListTag;
        FUTCard futCard = Initializer.futCardsCollection.getItemById(tlt.futCardId);

        // Create the listing's identity
        string listings = tlt.transferItemTag.getIdentityString();

        // Create POST form
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("listings", listings);

        // Send POST to RemoveFromList.php
        using WWW www = new WWW(ServerData.editionUrl + "RemoveFromList.php", wwwForm);
        yield return www;

        // done marks a confirmed removal and decides whether the re-insert may follow.
        bool done = false;
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
        }
		else if (www.text == "DONE")
        {
            // When re-listing, the entry is cleared rather than deleted so insertIntoMarket can
            // still find it through the same TransferListTag. A plain removal deletes it.
            if (reInserting)
            {
                Initializer.savedData.transferList.clear(tlt);
            }
			else
			{
                Initializer.savedData.transferList.remove(tlt);
            }

            // Save changes locally
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

            done = true;
        }
		else
		{
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
        }
            
        yield return null;

        // On success while re-listing, insertIntoMarket takes over rebuilding, closing and
        // releasing the Blocker. In every other case, including a failed removal during a re-list,
        // this method does it itself.
        if (done && reInserting)
        {
            StartCoroutine(insertIntoMarket());
        }
		else
		{
            TransferListOverviewBehaviour.current.reBuild();

            close();

            Blocker.gameObject.SetActive(false);
        }
            
        yield return null;

    }



    public IEnumerator sendToDuplicates()
    {
        TransferList.TransferListTag tlt = transferListItemBehaviour.TransferListTag;
        FUTCard futCard = Initializer.futCardsCollection.getItemById(tlt.futCardId);

        // A non-null transferItemTag means the item has a server listing, which must be removed
        // before the card leaves the list. Otherwise only local data changes.
        if (tlt.transferItemTag != null)
        {
            // Create the listing's identity
            string listings = tlt.transferItemTag.getIdentityString();

            // Create POST form
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("listings", listings);

            // Send POST to RemoveFromList.php
            using WWW www = new WWW(ServerData.editionUrl + "RemoveFromList.php", wwwForm);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                print(www.error);
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
            }
			else if (www.text == "DONE")
            {
                // After the server confirms, the card is added to the club and its transfer list
                // entry is deleted.
                Initializer.savedData.addFutCardToClub(futCard);
                Initializer.savedData.transferList.remove(tlt);

                // Save changes locally
                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            }
			else
			{
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
            }
        }
		else
		{
            // Same local change as the server path, but no request is needed because nothing was
            // listed.
            Initializer.savedData.addFutCardToClub(futCard);
            Initializer.savedData.transferList.remove(tlt);

            // Save changes locally
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
        }
            
        // Runs even after an error message, so the panel closes and the Blocker is released on
        // every path.
        TransferListOverviewBehaviour.current.reBuild();

        close();

        Blocker.gameObject.SetActive(false);

        yield return null;
    }

    public IEnumerator sendToClub()
    {
        TransferTargetsList.TransferTargetTag ttt = transferListItemBehaviour.TransferTargetTag;
        // Looks up the card through the target's stored card id before the listing is removed.
        FUTCard futCard = Initializer.futCardsCollection.getItemById(ttt.transferItemTag.fut_card_id);

        // Create the listing's identity
        string listings = ttt.transferItemTag.getIdentityString();
            
        // Create POST form
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("listings", listings);
        // Extra field sent only from here, alongside the same listing identity used by the
        // seller-side removals.
        wwwForm.AddField("buyer", 1);

        // Send POST to RemoveFromList.php
        using WWW www = new WWW(ServerData.editionUrl + "RemoveFromList.php", wwwForm);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error);
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
        }
		else if (www.text == "DONE")
        {
            // After the server confirms, the card is added to the club and the target entry is
            // removed from the list directly.
            Initializer.savedData.addFutCardToClub(futCard);
            Initializer.savedData.transferTargetsList.list.Remove(ttt);

            // Save changes locally
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
        }
		else
		{
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open(0);
        }
            
        // Rebuild, close and Blocker release happen whether the request succeeded or not.
        TransferListOverviewBehaviour.current.reBuild();

        close();

        Blocker.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Purely local removal with no request. It runs to completion before its only yield.
    /// </summary>
    public IEnumerator removeFromTargets()
    {
        TransferTargetsList.TransferTargetTag ttt = transferListItemBehaviour.TransferTargetTag;

        // Delete Data
        Initializer.savedData.transferTargetsList.list.Remove(ttt);

        // Save changes locally
        SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

        // Rebuild the Transfer List Overview
        TransferListOverviewBehaviour.current.reBuild();

        close();

        Blocker.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Keeps startPrice between a floor derived from DiscardPrice and one step below buyNowPrice.
    /// If startPrice has caught up with buyNowPrice, buyNowPrice is pushed above it first, so the
    /// range is never empty.
    /// </summary>
    public void refreshStartPrice()
    {
        PriceRange.round(ref startPrice);

        FUTCard futCard = Initializer.futCardsCollection.getItemById(transferListItemBehaviour.TransferListTag.futCardId);

        // Floor base is DiscardPrice*100/95 with integer division, then applied to
        // PriceRange.increase. For example, DiscardPrice 950 gives a base of 1000.
        int MINPRICE = (futCard.DiscardPrice * 100 / 95) ;
        PriceRange.increase(ref MINPRICE);
        // Raising buyNowPrice here changes the other field's value; callers then run
        // refreshBuyNowPrice to show and re-clamp it.
        if (startPrice >= buyNowPrice)
        {
            buyNowPrice = startPrice;
            PriceRange.increase(ref buyNowPrice);
        }

        int MAXPRICE = buyNowPrice;
        PriceRange.decrease(ref MAXPRICE);

        // Clamps to [MINPRICE, MAXPRICE]. Mathf.Max is applied last, so MINPRICE wins if the
        // bounds ever cross.
        startPrice = Mathf.Max(MINPRICE, Mathf.Min(startPrice, MAXPRICE));

        // MinusButton
        if (startPrice == MINPRICE)
        {
            StartPriceMinusButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            StartPriceMinusButton.GetComponent<Button>().interactable = true;
        }

        // PlusButton
        if (buyNowPrice == 15000000 && startPrice == MAXPRICE)
        {
            StartPricePlusButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            StartPricePlusButton.GetComponent<Button>().interactable = true;
        }

        StartPriceInputField.GetComponent<InputField>().text = StringUtls.toCorrectedThousands(startPrice);
    }

    /// <summary>
    /// Keeps buyNowPrice between one PriceRange step above the start-price floor and 15000000. It
    /// first moves startPrice below buyNowPrice if the two have met.
    /// </summary>
    public void refreshBuyNowPrice()
    {
        PriceRange.round(ref buyNowPrice);

        // Protection purposes
        if (buyNowPrice <= startPrice)
        {
            startPrice = buyNowPrice;
            PriceRange.decrease(ref startPrice);
        }

        FUTCard futCard = Initializer.futCardsCollection.getItemById(transferListItemBehaviour.TransferListTag.futCardId);

        // Same floor formula as refreshStartPrice, so the two methods agree on the lowest start
        // price.
        int MINPRICE = (futCard.DiscardPrice * 100 / 95) ;
        PriceRange.increase(ref MINPRICE);

        int MINBUYNOWPRICE = MINPRICE;
        // Raises startPrice to the floor after it may have been lowered above. The start field
        // text is rewritten only by refreshStartPrice.
        startPrice = Mathf.Max(startPrice, MINPRICE);


        PriceRange.increase(ref MINBUYNOWPRICE);

        int MAXPRICE = 15000000;

        // Clamps buy-now to [MINBUYNOWPRICE, 15000000]. For example, an entry of 99999999 becomes
        // 15000000 after rounding.
        buyNowPrice = Mathf.Max(MINBUYNOWPRICE, Mathf.Min(buyNowPrice, MAXPRICE));

        // MinusButton
        if (startPrice == MINPRICE && buyNowPrice == MINBUYNOWPRICE)
        {
            BuyNowMinusButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            BuyNowMinusButton.GetComponent<Button>().interactable = true;
        }

        // PlusButton
        if (buyNowPrice == MAXPRICE)
        {
            BuyNowPlusButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            BuyNowPlusButton.GetComponent<Button>().interactable = true;
        }

        BuyNowInputField.GetComponent<InputField>().text = StringUtls.toCorrectedThousands(buyNowPrice);

    }

    /// <summary>
    /// Works out the allowed bid range from the target's listing. The lowest bid is the actual bid,
    /// moved one PriceRange step up when a bid exists; the highest is one step below buy-now. It
    /// then clamps bidAmount and enables controls to match.
    /// </summary>
    public void refreshBidAmount()
    {
        TransferItemTag tit = transferListItemBehaviour.TransferTargetTag.transferItemTag;

        int MINBID = tit.getActualBid();
        if (tit.thereIsABid()) // Si enchere existante, la monter d'un palier
        {
            PriceRange.increase(ref MINBID);
        }

        int MAXBID = tit.buy_now_price;
        PriceRange.decrease(ref MAXBID);

        // If the lowest bid already exceeds the highest, no valid bid exists. Every bid control is
        // disabled, and the field just shows the minimum.
        if (MINBID > MAXBID)
        {
            bidAmount = MINBID;

            // Buttons
            ATBidOfferButton.GetComponent<Button>().interactable = false;
            ATBidInputField.GetComponent<InputField>().interactable = false;
            ATBidMinusButton.GetComponent<Button>().interactable = false;
            ATBidPlusButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Clamps first, then rounds. The result of the rounding is what the minus/plus checks
            // below compare against.
            bidAmount = Mathf.Max(MINBID, Mathf.Min(bidAmount, MAXBID));
            PriceRange.round(ref bidAmount);

            // Buttons
            if (bidAmount <= MenuBehaviour.Coins + transferListItemBehaviour.TransferTargetTag.deposit)
            {
                ATBidOfferButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                ATBidOfferButton.GetComponent<Button>().interactable = false;
            }

            ATBidInputField.GetComponent<InputField>().interactable = true;

            if (bidAmount == MINBID)
            {
                ATBidMinusButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                ATBidMinusButton.GetComponent<Button>().interactable = true;
            }

            if (bidAmount == MAXBID)
            {
                ATBidPlusButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                ATBidPlusButton.GetComponent<Button>().interactable = true;
            }

        }
        // Written on both branches, so the field always shows the value the controls were set for.
        ATBidInputField.GetComponent<InputField>().text = StringUtls.toCorrectedThousands(bidAmount);
    }
}
