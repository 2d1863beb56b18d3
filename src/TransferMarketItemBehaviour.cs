/*
 * Renders one transfer market listing. A build overload stores a TransferItemTag, either parsed
 * from a string or passed in, and the shared private build then spawns a mini card, fills the name
 * and price texts, wires a click to open the card preview and colours the State image from the
 * saved transfer targets. The expiration timer taken from the tag is kept so setTime can redraw
 * the countdown, which Update does only while the searcher's static timeToRefresh flag is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TransferMarketItemBehaviour : MonoBehaviour
{
    private TransferItemTag transferItemTag;

    /// <summary>
    /// Set in build and read by setTime, so setTime must not run before a build call.
    /// </summary>
    private Timer expirationTimer;

    public TransferItemTag TransferItemTag { get => transferItemTag; }

    public Transform CardMiniRect { get => transform.Find("CardMiniRect"); }

    public Transform TextsLayout { get => transform.Find("TextsLayout"); }

    public Transform State { get => transform.Find("State"); }

    public Transform StateTime { get => State.Find("Time"); }

    public Transform StateTimeText { get => StateTime.Find("Text"); }

    void Start()
    {
    }

    void Update()
    {
        if (TransferMarketFilterSearcherBehaviour.timeToRefresh)
        {
            setTime();
        }
    }

    public void build(string builder)
    {
        transferItemTag = new TransferItemTag(builder);
        build();
    }

    public void build(TransferItemTag tit)
    {
        transferItemTag = tit;
        build();
    }

    private void build()
    {
        // The card is loaded and created fresh on every build call.
        Transform cardMini = Instantiate(Resources.Load<GameObject>("Prefabs/CardMini")).transform;
        FUTCardMiniBehaviour futCardMiniBehaviour = cardMini.GetComponent<FUTCardMiniBehaviour>();
        cardMini.SetParent(CardMiniRect);
        // Scale and position are reset after parenting so the card sits at the slot's origin at
        // unit scale.
        cardMini.localScale = new Vector3(1f, 1f, 1f);
        cardMini.localPosition = new Vector3(0f, 0f, 0f);
        futCardMiniBehaviour.FUTCardInteractable = new FUTCardInteractable(null, Initializer.futCardsCollection.getItemById(transferItemTag.fut_card_id));
        TextsLayout.Find("PlayerName").GetComponent<Text>().text = futCardMiniBehaviour.FUTCardInteractable.FUTCard.PlayerBio.CardName;
        // With no bid yet the start price is shown. For example, start_price 500 with current_bid
        // 0 shows 500, while current_bid 750 shows 750.
        int currentPrice = 0;
        if (transferItemTag.current_bid == 0)
        {
            currentPrice = transferItemTag.start_price;
        }
        else
        {
            currentPrice = transferItemTag.current_bid;
        }
        TextsLayout.Find("CurrentBid").Find("Value").GetComponent<Text>().text = StringUtls.toCorrectedThousands(currentPrice);
        TextsLayout.Find("BuyNowPrice").Find("Value").GetComponent<Text>().text = StringUtls.toCorrectedThousands(transferItemTag.buy_now_price);
        // Listeners are cleared first so that rebuilding the same item does not stack a second
        // click listener.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(
        delegate
        {
            TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour.open(this);
        });
        // A null result means the item is not among the saved transfer targets, which gives the
        // ignored colour.
        TransferTargetsList.TransferTargetTag ttt = Initializer.savedData.transferTargetsList.getByTransferItemTag(transferItemTag);
        if (ttt != null)
        {
            Initializer.savedData.transferTargetsList.refreshTag(transferItemTag, TransferMarketFilterSearcherBehaviour.timer);
            // The saved device id as bidder means this device holds the top bid. A bid equal to
            // the buy-now price counts as bought rather than winning.
            if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
            {
                if (transferItemTag.current_bid == transferItemTag.buy_now_price)
                {
                    State.GetComponent<Image>().color = new Color(0f, .75f, 0f);//bought
                }
                else
                {
                    State.GetComponent<Image>().color = new Color(0f, .5f, 0f);//winning
                }
            }
            else if (ttt.offered == true)
            {
                State.GetComponent<Image>().color = new Color(1f, .5f, 0f);//rejected
            }
            else
            {
                State.GetComponent<Image>().color = new Color(.375f, .4375f, .5f);//outbidded
            }
        }
        else
        {
            State.GetComponent<Image>().color = new Color(.0625f, .0625f, .125f);//ignored
        }
        expirationTimer = transferItemTag.getExpirationTimer();
        setTime();
    }

    public void setTime()
    {
        // Once the current bid equals the buy-now price, the countdown is hidden. Otherwise it
        // shows the time left against CurrentTimer.
        if (transferItemTag.current_bid != transferItemTag.buy_now_price)
        {
            StateTime.gameObject.SetActive(true);
            StateTimeText.GetComponent<Text>().text = expirationTimer.roundedTimeDifferenceDoubleShortString(TransferMarketFilterSearcherBehaviour.CurrentTimer);
        }
        else
        {
            StateTime.gameObject.SetActive(false);
        }
    }
}
