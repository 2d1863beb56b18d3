/*
 * Drives the confirmation and error dialogs for bidding on, or buying, the item shown in the card
 * preview. open picks a mode by index (0 bid confirm, 1 buy-now confirm, 2 error) and rewires the
 * Okay button each time. The two confirms start the offer or buyNow coroutine, which posts the bid
 * to the server's MakeAnOffer script, parses the reply into a TransferItemTag, stores it in the
 * saved transfer targets and saves. Success closes the preview and this dialog, and any failure
 * reopens this object in error mode. The Blocker overlay is shown while a request is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class TransferMarketMessageBackgroundBehaviour : MonoBehaviour
{
    public Transform OfferMessageBox { get => transform.Find("OfferMessageBox"); }
    public Transform OfferMessageBoxText { get => OfferMessageBox.Find("Text"); }
    public Transform OfferMessageBoxCancelButton { get => OfferMessageBox.Find("CancelButton"); }
    public Transform OfferMessageBoxOkayButton { get => OfferMessageBox.Find("OkayButton"); }

    public Transform OfferErrorMessageBox { get => transform.Find("OfferErrorMessageBox"); }
    public Transform OfferErrorMessageBoxOkayButton { get => OfferErrorMessageBox.Find("OkayButton"); }

    public Transform Blocker { get => transform.Find("Blocker"); }

    void Start()
    {
        // Clicking the background itself or the Cancel button both close the dialog.
        GetComponent<Button>().onClick.AddListener(
        delegate
        {
            close();
        });
        OfferMessageBoxCancelButton.GetComponent<Button>().onClick.AddListener(
        delegate
        {
            close();
        });
    }

    void Update()
    {
    }

    public void open(int index)
    {
        gameObject.SetActive(true);
        // Both boxes are hidden first so only the chosen box shows. An index other than 0, 1 or 2
        // leaves the background active with no box.
        OfferMessageBox.gameObject.SetActive(false);
        OfferErrorMessageBox.gameObject.SetActive(false);
        switch (index)
        {
            case 0:
                OfferMessageBox.gameObject.SetActive(true);
                OfferMessageBoxText.GetComponent<Text>().text = "Do you want to offer " + StringUtls.toCorrectedThousands(TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour.BidAmount) + " credits for this item?";
                // Listeners are cleared before adding because open is called repeatedly and both
                // confirm modes share this Okay button.
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
                delegate
                {
                    // Blocker is enabled before the request and is switched off at the end of the
                    // coroutine, whichever branch it takes.
                    Blocker.gameObject.SetActive(true);
                    StartCoroutine(offer());
                });
                break;
            case 1:
                OfferMessageBox.gameObject.SetActive(true);
                OfferMessageBoxText.GetComponent<Text>().text = "Do you want to buy now this item " + StringUtls.toCorrectedThousands(TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour.TransferMarketItemBehaviour.TransferItemTag.buy_now_price) + " credits?";
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
                delegate
                {
                    Blocker.gameObject.SetActive(true);
                    StartCoroutine(buyNow());
                });
                break;
            case 2:
                OfferErrorMessageBox.gameObject.SetActive(true);
                OfferErrorMessageBoxOkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                OfferErrorMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
                delegate
                {
                    // Acknowledging an error closes both this dialog and the card preview.
                    close();
                    TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour.close();
                });
                break;
        }
    }

    public void close()
    {
        // Both boxes are hidden along with the background, so the next open starts with neither
        // visible.
        OfferMessageBox.gameObject.SetActive(false);
        OfferErrorMessageBox.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The bid amount comes from the preview's BidAmount. Apart from that value, the request is
    /// built and handled as in buyNow.
    /// </summary>
    public IEnumerator offer()
    {
        TransferMarketCardPreviewBehaviour tmcpb = TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour;
        TransferItemTag tit = tmcpb.TransferMarketItemBehaviour.TransferItemTag;
        // The request is sent only when CurrentTimer.compare against the item's expiration timer
        // returns zero or less. Any other result goes straight to the error box.
        if (TransferMarketFilterSearcherBehaviour.CurrentTimer.compare(tit.getExpirationTimer()) <= 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("owner_device_id", tit.owner_device_id);
            form.AddField("transfer_list_index", tit.transfer_list_index);
            form.AddField("bid", tmcpb.BidAmount);
            form.AddField("bidder_device_id", Initializer.savedData.deviceId);
            form.AddField("expiration_time", tit.expiration_time);
            form.AddField("duration", tit.duration);
            // Seconds left, measured from the expiration timer against CurrentTimer.
            double remainingTime = tit.getExpirationTimer().timeDifferenceInSeconds(TransferMarketFilterSearcherBehaviour.CurrentTimer);
            int newExtraTime = 0;
            // A bid in the last 30 seconds asks for extra time. For example, extra_time 5 with
            // 12.7 seconds left gives 5 + 30 - 12 = 23, because the cast truncates 12.7 to 12.
            // With 30 or more seconds left, the field is sent as 0.
            if (remainingTime < 30d)
            {
                newExtraTime = tit.extra_time + 30 - (int)remainingTime;
            }

            form.AddField("extra_time", newExtraTime);

            using WWW www = new WWW(ServerData.editionUrl + "MakeAnOffer.php", form);
            // Waits until the request finishes. A transport error, an empty body, or a body
            // lacking either '/' or ';' each end in the error box.
            yield return www;
            if (!String.IsNullOrEmpty(www.error))
            {
                print(www.error);
                open(2);
            }
            else if (String.IsNullOrEmpty(www.text))
            {
                print(www.text);
                open(2);
            }
            else if (www.text.Contains("/") && www.text.Contains(";"))
            {
                // Semicolons are stripped and the rest is parsed as the item's tag as returned by
                // the server.
                string buildString = www.text.Replace(";", String.Empty);
                TransferItemTag transferItemTag = new TransferItemTag(buildString);
                // The tag is refreshed and saved before the outcome is checked, so it is kept even
                // when this device is not the reported bidder.
                Initializer.savedData.transferTargetsList.refreshTag(transferItemTag, TransferMarketFilterSearcherBehaviour.CurrentTimer);
                SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                // Success requires the server to report this device as the current bidder.
                // Otherwise the error box is shown.
                if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                {
                    TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour.close();
                    // ResultsPage is reassigned to its own value, so any refresh of the result
                    // list comes from that property's setter.
                    TransferMarketBehaviour.current.TransferMarketFilterSearcherBehaviour.ResultsPage = TransferMarketBehaviour.current.TransferMarketFilterSearcherBehaviour.ResultsPage;
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    close();
                }
                else
                {
                    open(2);
                }
            }
            else
            {
                print(www.text);
                open(2);
            }
        }
        else
        {
            open(2);
        }
        // This runs after every branch, so the overlay is removed whatever the outcome.
        Blocker.gameObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Follows the same flow as offer, but sends the item's buy_now_price as the bid. A successful
    /// reply then has current_bid equal to buy_now_price, which the listing shows as bought.
    /// </summary>
    public IEnumerator buyNow()
    {
        TransferMarketCardPreviewBehaviour tmcpb = TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour;
        TransferItemTag tit = tmcpb.TransferMarketItemBehaviour.TransferItemTag;
        if (TransferMarketFilterSearcherBehaviour.CurrentTimer.compare(tit.getExpirationTimer()) <= 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("owner_device_id", tit.owner_device_id);
            form.AddField("transfer_list_index", tit.transfer_list_index);
            form.AddField("bid", tit.buy_now_price);
            form.AddField("bidder_device_id", Initializer.savedData.deviceId);
            form.AddField("expiration_time", tit.expiration_time);
            form.AddField("duration", tit.duration);
            // The same 30-second extra-time rule as in offer applies to buy-now.
            double remainingTime = tit.getExpirationTimer().timeDifferenceInSeconds(TransferMarketFilterSearcherBehaviour.CurrentTimer);
            int newExtraTime = 0;
            if (remainingTime < 30d)
            {
                newExtraTime = tit.extra_time + 30 - (int)remainingTime;
            }

            form.AddField("extra_time", newExtraTime);

            using WWW www = new WWW(ServerData.editionUrl + "MakeAnOffer.php", form);
            yield return www;
            if (!String.IsNullOrEmpty(www.error))
            {
                print(www.error);
                open(2);
            }
            else if (String.IsNullOrEmpty(www.text))
            {
                print(www.text);
                open(2);
            }
            else if (www.text.Contains("/") && www.text.Contains(";"))
            {
                string buildString = www.text.Replace(";", String.Empty);
                TransferItemTag transferItemTag = new TransferItemTag(buildString);
                Initializer.savedData.transferTargetsList.refreshTag(transferItemTag, TransferMarketFilterSearcherBehaviour.CurrentTimer);
                SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                {
                    TransferMarketBehaviour.current.TransferMarketCardPreviewBehaviour.close();
                    TransferMarketBehaviour.current.TransferMarketFilterSearcherBehaviour.ResultsPage = TransferMarketBehaviour.current.TransferMarketFilterSearcherBehaviour.ResultsPage;
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    close();
                }
                else
                {
                    open(2);
                }
            }
            else
            {
                print(www.text);
                open(2);
            }
        }
        else
        {
            open(2);
        }
        Blocker.gameObject.SetActive(false);
        yield return null;
    }
}
