/*
 * Fills one row of the transfer overview from either a TransferList.TransferListTag or a
 * TransferTargetsList.TransferTargetTag. Each build overload creates a mini card, writes the
 * player name and prices, and works out a Statuses value from the bid, buy-now price, expiry and
 * bidder. It then colours the State badge, reveals the matching separator and optional bulk button
 * on TransferListOverviewBehaviour.current, and moves the row just under that separator. setTime
 * shows a countdown only for Active rows, and Update calls it again whenever the overview raises
 * its static timeToRefresh flag. Clicking a row opens the shared card preview with this row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransferListItemBehaviour : MonoBehaviour
{
    /// <summary>
    /// Chosen once per build and never recomputed. It selects the separator group, the badge colour
    /// and whether a countdown shows. Listed is only set by the list-tag overload and Purchased
    /// only by the target-tag overload.
    /// </summary>
    public enum Statuses
    {
        Active,
        Sold,
        Purchased,
        Expired,
        Listed
    }

    /// <summary>
    /// Set whenever an item tag exists. A list tag with no transferItemTag leaves it unset, but
    /// such rows are Listed, and setTime reads the timer only for Active rows.
    /// </summary>
    Timer expirationTimer;

    /// <summary>
    /// build(TransferListTag) fills this field and build(TransferTargetTag) fills the next one.
    /// Readers of TransferTargetTag, such as the message box, rely on the target overload having
    /// been used.
    /// </summary>
    TransferList.TransferListTag tranferListTag;
    TransferTargetsList.TransferTargetTag transferTargetTag;

    Statuses status;

    public Timer ExpirationTimer
    {
        get
        {
            return
                expirationTimer;
        }
    }

    public TransferList.TransferListTag TransferListTag
    {
        get
        {
            return
                tranferListTag;
        }
    }
    public TransferTargetsList.TransferTargetTag TransferTargetTag
    {
        get
        {
            return
                transferTargetTag;
        }
    }

    public Statuses Status
    {
        get
        {
            return
                status;
        }
    }

    /// <summary>
    /// Each access searches the children by name again, so the row prefab must contain these
    /// children. StateTime and StateTimeText chain their lookups through State.
    /// </summary>
    public Transform CardMiniRect
    {
        get
        {
            return
                transform.Find("CardMiniRect");
        }
    }

    public Transform TextsLayout
    {
        get
        {
            return
                transform.Find("TextsLayout");
        }
    }

    public Transform State
    {
        get
        {
            return
                transform.Find("State");
        }
    }
    public Transform StateTime
    {
        get
        {
            return
                State.Find("Time");
        }
    }
    public Transform StateTimeText
    {
        get
        {
            return
                StateTime.Find("Text");
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Only the countdown text is redrawn, not the status, so a row keeps its group and badge until
    /// it is built again.
    /// </summary>
    void Update()
    {
        if (TransferListOverviewBehaviour.timeToRefresh)
        {
            setTime();
        }
    }

    /// <summary>
    /// With no transferItemTag the row is Listed, with dashed prices. Otherwise it is Sold when
    /// current_bid equals buy_now_price, and Active while CurrentTimer.compare(expirationTimer) is
    /// zero or less. After that it is Sold if any bid exists, else Expired. For example, bid 0,
    /// buy-now 1000 and a positive compare give Expired.
    /// </summary>
    public void build(TransferList.TransferListTag source)
    {
        tranferListTag = source;

        TransferItemTag transferItemTag = tranferListTag.transferItemTag;

        // The card is parented with its world position kept, then scale and local position are
        // reset so it sits at the rect's origin at unit scale.
        Transform cardMini = Instantiate(Resources.Load<GameObject>("Prefabs/CardMini")).transform;
        FUTCardMiniBehaviour futCardMiniBehaviour = cardMini.GetComponent<FUTCardMiniBehaviour>();

        cardMini.SetParent(CardMiniRect);
        cardMini.localScale = new Vector3(1, 1, 1);
        cardMini.localPosition = new Vector3(0, 0, 0);

        // The player name below is read through this lookup, so the id must resolve to a card in
        // the collection.
        futCardMiniBehaviour.FUTCardInteractable =
            new FUTCardInteractable(null, Initializer.futCardsCollection.getItemById(tranferListTag.futCardId));

        TextsLayout.Find("PlayerName").GetComponent<Text>().text =
            futCardMiniBehaviour.FUTCardInteractable.FUTCard.PlayerBio.CardName;

        if (transferItemTag == null)
        {
            status = Statuses.Listed;

            // Both prices are shown as dashes at quarter alpha when the tag carries no item data.
            TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().text = "-";
            TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().color = new Color(1, 1, 1, .25f);
            TextsLayout.Find("BuyNowPrice").Find("Value").GetComponent<Text>().text = "-";
            TextsLayout.Find("BuyNowPrice").Find("Value").GetComponent<Text>().color = new Color(1, 1, 1, .25f);
        }
        else
        {
            expirationTimer = transferItemTag.getExpirationTimer();

            if (transferItemTag.current_bid != transferItemTag.buy_now_price)
            {
                if (TransferListOverviewBehaviour.CurrentTimer.compare(expirationTimer) <= 0)
                {
                    status = Statuses.Active;
                }
                else if (transferItemTag.current_bid != 0)
                {
                    status = Statuses.Sold;
                }
                else
                {
                    status = Statuses.Expired;
                }
            }
            else
            {
                status = Statuses.Sold;
            }

            // With no bid, the start price is shown dimmed in the bid slot. A real bid is shown
            // bright, or green when the row is Sold. For example, start_price 1500 with
            // current_bid 0 shows the formatted 1500 at alpha .25.
            if (transferItemTag.current_bid == 0)
            {
                TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().text =
                    StringUtls.toCorrectedThousands(transferItemTag.start_price);
                TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().color = new Color(1, 1, 1, .25f);
            }
            else
            {
                TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().text =
                    StringUtls.toCorrectedThousands(transferItemTag.current_bid);

                if (status == Statuses.Sold)
                {
                    TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().color = new Color(0, .9f, 0, 1);
                }
                else
                {
                    TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().color = new Color(1, 1, 1, 1);
                }
            }

            TextsLayout.Find("BuyNowPrice").Find("Value").GetComponent<Text>().text =
                StringUtls.toCorrectedThousands(transferItemTag.buy_now_price);
        }

        // Clearing the listeners first means rebuilding the same row does not stack extra open
        // calls.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(
            () =>
            {
                TransferListBehaviour.current.TransferListCardPreviewBehaviour.open(this);
            });

        Transform separatorItem = null;
        Transform removeItemsButton = null;

        // Active and Listed rows turn StateTime on and share the dark badge. Sold and Expired rows
        // get green and red badges plus their group's bulk button.
        switch (status)
        {
            case Statuses.Active:

                StateTime.gameObject.SetActive(true);

                separatorItem = TransferListOverviewBehaviour.current.ActiveItemsSeparator;

                State.GetComponent<Image>().color = new Color(.0625f, .0625f, .125f, 1);

                break;
            case Statuses.Sold:

                separatorItem = TransferListOverviewBehaviour.current.SoldItemsSeparator;
                removeItemsButton = TransferListOverviewBehaviour.current.SoldItemsRemoveAllButton;

                State.GetComponent<Image>().color = new Color(0, .75f, 0, 1);


                break;
            case Statuses.Expired:

                separatorItem = TransferListOverviewBehaviour.current.ExpiredItemsSeparator;
                removeItemsButton = TransferListOverviewBehaviour.current.ExpiredItemsRemoveAllButton;

                State.GetComponent<Image>().color = new Color(.75f, 0, 0, 1);

                break;
            case Statuses.Listed:

                StateTime.gameObject.SetActive(true);

                separatorItem = TransferListOverviewBehaviour.current.ListedItemsSeparator;
                removeItemsButton = TransferListOverviewBehaviour.current.ListedItemsStoreAllButton;

                State.GetComponent<Image>().color = new Color(.0625f, .0625f, .125f, 1);

                break;
        }

        separatorItem.gameObject.SetActive(true);

        if (removeItemsButton != null)
        {
            removeItemsButton.gameObject.SetActive(true);
        }

        // Each built row is inserted directly after its separator, so a row built later sits above
        // earlier rows of the same group. This index only has that meaning if the row and the
        // separator share a parent.
        transform.SetSiblingIndex(separatorItem.GetSiblingIndex() + 1);

        // setTime first hides StateTime, so the Listed case's SetActive(true) is turned back off
        // and only Active rows keep a visible countdown.
        setTime();
    }

    /// <summary>
    /// A deleted tag is Expired. Otherwise, when current_bid differs from buy_now_price, the row is
    /// Active while compare is zero or less. After that, and whenever the two prices are equal, the
    /// row is Purchased if bidder_device_id equals the saved deviceId, else Expired.
    /// </summary>
    public void build(TransferTargetsList.TransferTargetTag source)
    {
        transferTargetTag = source;

        TransferItemTag transferItemTag = transferTargetTag.transferItemTag;

        Transform cardMini = Instantiate(Resources.Load<GameObject>("Prefabs/CardMini")).transform;
        FUTCardMiniBehaviour futCardMiniBehaviour = cardMini.GetComponent<FUTCardMiniBehaviour>();

        expirationTimer = transferItemTag.getExpirationTimer();

        cardMini.SetParent(CardMiniRect);
        cardMini.localScale = new Vector3(1, 1, 1);
        cardMini.localPosition = new Vector3(0, 0, 0);

        futCardMiniBehaviour.FUTCardInteractable = new FUTCardInteractable(null, 
            Initializer.futCardsCollection.getItemById(transferItemTag.fut_card_id));

        TextsLayout.Find("PlayerName").GetComponent<Text>().text = 
            futCardMiniBehaviour.FUTCardInteractable.FUTCard.PlayerBio.CardName;

        if (!transferTargetTag.deleted)
        {
            if (transferItemTag.current_bid != transferItemTag.buy_now_price)
            {
                if (TransferListOverviewBehaviour.CurrentTimer.compare(expirationTimer) <= 0)
                {
                    status = Statuses.Active;
                }
                else if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                {
                    status = Statuses.Purchased;
                }
                else
                {
                    status = Statuses.Expired;
                }
            }
            else
            {
                if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                {
                    status = Statuses.Purchased;
                }
                else
                {
                    status = Statuses.Expired;
                }
            }
        }
        else
        {
            status = Statuses.Expired;
        }

        // Unlike the list overload, a nonzero bid is never drawn green here; the badge colour
        // carries the outcome instead.
        if (transferItemTag.current_bid == 0)
        {
            TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().text =
                StringUtls.toCorrectedThousands(transferItemTag.start_price);
            TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().color = new Color(1, 1, 1, .25f);
        }
        else
        {
            TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().text =
                StringUtls.toCorrectedThousands(transferItemTag.current_bid);
            TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        }

        TextsLayout.Find("BuyNowPrice").Find("Value").GetComponent<Text>().text =
            StringUtls.toCorrectedThousands(transferItemTag.buy_now_price);

        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(
            () =>
            {
                TransferListBehaviour.current.TransferListCardPreviewBehaviour.open(this);
            });

        Transform separatorItem = null;
        Transform removeItemsButton = null;

        switch (status)
        {
            case Statuses.Active:

                StateTime.gameObject.SetActive(true);

                separatorItem = TransferListOverviewBehaviour.current.ActiveItemsSeparator;

                // Active targets split three ways. If this device holds the bid, the badge is dark
                // green; if the target is marked offered, it is orange. Otherwise the row moves
                // under the Listed separator with the Listed store-all button, yet keeps its
                // Active status and countdown.
                if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                {
                    State.GetComponent<Image>().color = new Color(0, .5f, 0, 1);
                }
                else if (transferTargetTag.offered)
                {
                    State.GetComponent<Image>().color = new Color(.75f, .5f, 0, 1);
                }
                else
                {
                    separatorItem = TransferListOverviewBehaviour.current.ListedItemsSeparator;
                    removeItemsButton = TransferListOverviewBehaviour.current.ListedItemsStoreAllButton;

                    State.GetComponent<Image>().color = new Color(.375f, .4375f, .5f);
                }

                break;
            case Statuses.Purchased:

                separatorItem = TransferListOverviewBehaviour.current.PurchasedItemsSeparator;
                removeItemsButton = TransferListOverviewBehaviour.current.PurchasedItemsStoreAllButton;

                State.GetComponent<Image>().color = new Color(0, .75f, 0, 1);

                break;
            case Statuses.Expired:

                separatorItem = TransferListOverviewBehaviour.current.ExpiredItemsSeparator;
                removeItemsButton = TransferListOverviewBehaviour.current.ExpiredItemsRemoveAllButton;

                State.GetComponent<Image>().color = new Color(.75f, 0, 0, 1);

                break;
        }

        separatorItem.gameObject.SetActive(true);

        if (removeItemsButton != null)
        {
            removeItemsButton.gameObject.SetActive(true);
        }

        transform.SetSiblingIndex(separatorItem.GetSiblingIndex() + 1);

        setTime();
    }

    /// <summary>
    /// Hides the time block, then shows it again with the rounded remaining time against
    /// CurrentTimer, but only for Active rows; every other status ends with it hidden.
    /// </summary>
    public void setTime()
    {
        StateTime.gameObject.SetActive(false);

        switch (status)
        {
            case Statuses.Active:

                StateTime.gameObject.SetActive(true);

                StateTimeText.GetComponent<Text>().text = 
                    expirationTimer.roundedTimeDifferenceDoubleShortString(TransferListOverviewBehaviour.CurrentTimer);

                break;
        }
    }
}
