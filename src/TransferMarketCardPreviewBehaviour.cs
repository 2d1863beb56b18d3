/*
 * Runs the preview panel for one market listing. open fills the mini card and the buy-now price
 * from the listing's TransferItemTag, resets bidAmount to 0 and calls refreshBidAmount, which
 * clamps and rounds the bid and decides which controls can be used. Minus, plus and typed input
 * each change bidAmount and then go back through refreshBidAmount, so every bid shown has passed
 * that clamp. Both affordability checks count the player's coins plus Deposit, the coins already
 * held on this item. open must run before any refresh, because refreshBidAmount and Deposit both
 * read the listing it stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The market's card preview: the card, a bid stepped by PriceRange and buy now, confirmed by
/// TransferMarketMessageBackgroundBehaviour. It keeps to what TransferListCardPreviewBehaviour does
/// for an active transfer target.
/// </summary>
public class TransferMarketCardPreviewBehaviour : MonoBehaviour
{
    /// <summary>
    /// Null until open runs, and both Deposit and refreshBidAmount dereference it.
    /// </summary>
    TransferMarketItemBehaviour transferMarketItemBehaviour;
    int bidAmount;

    public TransferMarketItemBehaviour TransferMarketItemBehaviour => transferMarketItemBehaviour;
    public int BidAmount => bidAmount;

    public Transform CardMini { get { return transform.Find("CardMini"); } }
    public Transform BidLayout { get { return transform.Find("BidLayout"); } }
    public Transform BidOfferButton { get { return BidLayout.Find("OfferButton"); } }
    public Transform BidInputField { get { return BidLayout.Find("InputField"); } }
    public Transform BidMinusButton { get { return BidLayout.Find("MinusButton"); } }
    public Transform BidPlusButton { get { return BidLayout.Find("PlusButton"); } }
    public Transform BuyNowButton { get { return transform.Find("BuyNowLayout").Find("BuyNowButton"); } }

    // Coins this device already holds on the item as its top bidder.
    int Deposit
    {
        get
        {
            TransferTargetsList.TransferTargetTag ttt = Initializer.savedData.transferTargetsList.getByTransferItemTag(transferMarketItemBehaviour.TransferItemTag);
            // With no transfer target for this item, nothing is held, so only MenuBehaviour.Coins
            // counts.
            return ttt == null ? 0 : ttt.deposit;
        }
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => close());

        BidOfferButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The offer and buy-now buttons only open the confirmation message: 0 for the bid and
            // 1 for buy now.
            TransferMarketBehaviour.current.TransferMarketMessageBackgroundBehaviour.open(0);
        });

        InputField bidInputField = BidInputField.GetComponent<InputField>();
        bidInputField.onValueChanged.AddListener((string eventData) =>
        {
            // Eight digits at most is 99,999,999, which stays inside int for Convert.ToInt32 when
            // the edit ends.
            if (bidInputField.text.Length > 8)
            {
                bidInputField.text = bidInputField.text.Substring(0, 8);
            }
        });
        bidInputField.onEndEdit.AddListener((string eventData) =>
        {
            // Empty text becomes 0, which refreshBidAmount then lifts to the lowest allowed bid.
            bidAmount = string.IsNullOrEmpty(bidInputField.text) ? 0 : Convert.ToInt32(bidInputField.text);
            refreshBidAmount();
        });
        BidMinusButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            PriceRange.decrease(ref bidAmount);
            refreshBidAmount();
        });
        BidPlusButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            PriceRange.increase(ref bidAmount);
            refreshBidAmount();
        });

        BuyNowButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            TransferMarketBehaviour.current.TransferMarketMessageBackgroundBehaviour.open(1);
        });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            close();
        }
    }

    public void open(TransferMarketItemBehaviour tmib)
    {
        MenuBehaviour.setBackButtonActive(false);
        gameObject.SetActive(true);

        transferMarketItemBehaviour = tmib;
        TransferItemTag tit = tmib.TransferItemTag;

        CardMini.GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = new FUTCardInteractable(null, Initializer.futCardsCollection.getItemById(tit.fut_card_id));

        // The test is strictly less than: with buy now at 10,000, 9,000 coins and a 1,000 deposit,
        // the button stays off.
        BuyNowButton.GetComponent<Button>().interactable = tit.buy_now_price < MenuBehaviour.Coins + Deposit;
        BuyNowButton.Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(tit.buy_now_price);

        // Starting from 0 makes refreshBidAmount show the lowest allowed bid.
        bidAmount = 0;
        refreshBidAmount();
    }

    public void close()
    {
        MenuBehaviour.setBackButtonActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The bid lies between the next step above the current bid (the start price when there is
    /// none) and the step below buy now. When those cross, only buy now is left.
    /// </summary>
    public void refreshBidAmount()
    {
        TransferItemTag tit = transferMarketItemBehaviour.TransferItemTag;

        int MINBID = tit.getActualBid();
        if (tit.thereIsABid())
        {
            // A bid already placed must be beaten by one step; with no bid, the actual bid itself
            // is allowed.
            PriceRange.increase(ref MINBID);
        }

        int MAXBID = tit.buy_now_price;
        // One step below buy now, so a bid never reaches the buy-now price.
        PriceRange.decrease(ref MAXBID);

        if (MINBID > MAXBID)
        {
            // All bid controls are locked here, and the bid is only shown.
            bidAmount = MINBID;

            BidOfferButton.GetComponent<Button>().interactable = false;
            BidInputField.GetComponent<InputField>().interactable = false;
            BidMinusButton.GetComponent<Button>().interactable = false;
            BidPlusButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Clamp, then snap: with MINBID 200 and MAXBID 900, 0 becomes 200 and 5000 becomes 900
            // before PriceRange.round.
            bidAmount = Mathf.Max(MINBID, Mathf.Min(bidAmount, MAXBID));
            PriceRange.round(ref bidAmount);

            // An offer may match the available coins exactly (<=), unlike the strict test for buy
            // now.
            BidOfferButton.GetComponent<Button>().interactable = bidAmount <= MenuBehaviour.Coins + Deposit;
            BidInputField.GetComponent<InputField>().interactable = true;
            BidMinusButton.GetComponent<Button>().interactable = bidAmount != MINBID;
            BidPlusButton.GetComponent<Button>().interactable = bidAmount != MAXBID;
        }
        BidInputField.GetComponent<InputField>().text = StringUtls.toCorrectedThousands(bidAmount);
    }
}
