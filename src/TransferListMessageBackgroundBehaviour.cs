/*
 * Drives a modal overlay for the card preview, where open(index) activates the overlay plus one
 * box. Index 0 shows a transfer-list error, 1 a prompt to offer the preview's BidAmount, 2 a
 * prompt to buy at the item's buy-now price, and 3 an offer error. Confirming 1 or 2 shows Blocker
 * and runs offer or buyNow. Each fetches the current time into the static timer, posts to
 * MakeAnOffer.php, merges the reply into the saved targets list and saves it. It then either
 * closes everything and rebuilds the overview or shows box 3. Both coroutines read the item
 * through TransferListBehaviour.current's preview, so a preview must be open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransferListMessageBackgroundBehaviour : MonoBehaviour
{
    /// <summary>
    /// Static and shared. Each run of offer or buyNow replaces it, and it is handed to refreshTag
    /// with the reply.
    /// </summary>
    public static Timer timer;

    public Transform TransferListErrorMessageBox
    {
        get
        {
            return
                transform.Find("TransferListErrorMessageBox");
        }
    }
    public Transform TransferListErrorMessageBoxText
    {
        get
        {
            return
                TransferListErrorMessageBox.Find("Text");
        }
    }
    public Transform TransferListErrorMessageBoxOkayButton
    {
        get
        {
            return
                TransferListErrorMessageBox.Find("OkayButton");
        }
    }

    public Transform OfferMessageBox
    {
        get
        {
            return
                transform.Find("OfferMessageBox");
        }
    }
    public Transform OfferMessageBoxText
    {
        get
        {
            return
                OfferMessageBox.Find("Text");
        }
    }
    public Transform OfferMessageBoxCancelButton
    {
        get
        {
            return
                OfferMessageBox.Find("CancelButton");
        }
    }
    public Transform OfferMessageBoxOkayButton
    {
        get
        {
            return
                OfferMessageBox.Find("OkayButton");
        }
    }

    public Transform OfferErrorMessageBox
    {
        get
        {
            return
                transform.Find("OfferErrorMessageBox");
        }
    }
    public Transform OfferErrorMessageBoxOkayButton
    {
        get
        {
            return
                OfferErrorMessageBox.Find("OkayButton");
        }
    }

    public Transform Blocker
    {
        get
        {
            return
                transform.Find("Blocker");
        }
    }

    /// <summary>
    /// Start runs once, so these three close handlers are added a single time. The offer OK and
    /// error OK buttons get their listeners in open instead, because their actions depend on the
    /// mode.
    /// </summary>
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(
            () =>
            {
                close();
            }
        );

        TransferListErrorMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                close();
            }
        );

        OfferMessageBoxCancelButton.GetComponent<Button>().onClick.AddListener(
            () =>
            {
                close();
            }
        );
    }

    void Update()
    {   
    }

    /// <summary>
    /// An index outside 0 to 3 only activates the overlay with no box. Boxes shown by earlier calls
    /// are not hidden here; only close hides them.
    /// </summary>
    public void open(int openingIndex)
    {
        gameObject.SetActive(true);

        switch (openingIndex)
        {
            case 0:

                TransferListErrorMessageBox.gameObject.SetActive(true);

                break;
            case 1:

                OfferMessageBox.gameObject.SetActive(true);

                OfferMessageBoxText.GetComponent<Text>().text =
                    "Do you want to offer " +
                        StringUtls.toCorrectedThousands(TransferListBehaviour.current.TransferListCardPreviewBehaviour.BidAmount) +
                        " credits for this item?";

                // The listeners are replaced on every open, so one click starts only this mode's
                // coroutine. Blocker is shown before the coroutine starts and hidden when it ends.
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    Blocker.gameObject.SetActive(true);

                    StartCoroutine(offer());
                }
                );

                break;
            case 2:

                OfferMessageBox.gameObject.SetActive(true);

                OfferMessageBoxText.GetComponent<Text>().text =
                    "Do you want to buy now this item " +
                        StringUtls.toCorrectedThousands(TransferListBehaviour.current.TransferListCardPreviewBehaviour.TransferListItemBehaviour.
                        TransferTargetTag.transferItemTag.buy_now_price) +
                        " credits?";

                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                OfferMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    Blocker.gameObject.SetActive(true);

                    StartCoroutine(buyNow());
                }
                );

                break;
            case 3:

                OfferErrorMessageBox.gameObject.SetActive(true);

                OfferErrorMessageBoxOkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
                // Closes the overlay and the card preview together.
                OfferErrorMessageBoxOkayButton.GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    close();
                    TransferListBehaviour.current.TransferListCardPreviewBehaviour.close();
                }
                );

                break;
        }
    }

    public void close()
    {
        TransferListErrorMessageBox.gameObject.SetActive(false);

        gameObject.SetActive(false);

        OfferMessageBox.gameObject.SetActive(false);

        OfferErrorMessageBox.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the preview's BidAmount as a bid. It posts only if the time fetch reported no error
    /// and compare against the item's expiration is zero or less; otherwise it goes straight to box
    /// 3.
    /// </summary>
    public IEnumerator offer()
    {
        timer = new Timer();
        StartCoroutine(timer.getCurrentTime());

        // Waits frame by frame until getCurrentTime, running as its own coroutine on this object,
        // clears refreshing.
        while(timer.refreshing)
        {
            yield return null;
        }

        TransferListCardPreviewBehaviour tlcpb = TransferListBehaviour.current.TransferListCardPreviewBehaviour;
        TransferItemTag tit = tlcpb.TransferListItemBehaviour.TransferTargetTag.transferItemTag;

        if ((!timer.error) && (timer.compare(tit.getExpirationTimer()) <= 0))
        {
            WWWForm wwwForm = new WWWForm();


            wwwForm.AddField("owner_device_id", tit.owner_device_id);
            wwwForm.AddField("transfer_list_index", tit.transfer_list_index);

            wwwForm.AddField("bid", tlcpb.BidAmount);
            wwwForm.AddField("bidder_device_id", Initializer.savedData.deviceId);
            wwwForm.AddField("expiration_time", tit.expiration_time);
            wwwForm.AddField("duration", tit.duration);

            // When fewer than 30 seconds remain, extra_time is raised by the shortfall, with the
            // fraction dropped by the int cast. For example, extra_time 10 with 12.7 s left gives
            // 10 + 30 - 12 = 28. With 30 s or more left, 0 is sent.
            double remainingTime = tit.getExpirationTimer().timeDifferenceInSeconds(timer);
            int newExtraTime = 0;

            if (remainingTime < 30)
            {
                newExtraTime = tit.extra_time + 30 - (int)remainingTime;
            }

            wwwForm.AddField("extra_time", newExtraTime);

            using WWW www = new WWW(ServerData.editionUrl + "MakeAnOffer.php", wwwForm);

            yield return www;

            // A transport error shows box 3. A reply containing both '/' and ';' is parsed as an
            // item record. Any other non-empty text closes the preview, rebuilds the overview and
            // shows box 3, and empty text just shows box 3.
            if (!string.IsNullOrEmpty(www.error))
            {
                print(www.error);

                open(3);
            }
            else
            {
                if (!string.IsNullOrEmpty(www.text))
                {
                    if (www.text.Contains("/") && www.text.Contains(";"))
                    {
                        // Semicolons are stripped before parsing. The parsed tag is then merged
                        // into the saved targets list with the fetched time and written to disk at
                        // once.
                        string responseText = www.text.Replace(";", string.Empty);

                        TransferItemTag transferItemTag = new TransferItemTag(responseText);

                        Initializer.savedData.transferTargetsList.refreshTag(transferItemTag, timer);

                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);

                        // If the record's bidder_device_id equals this device's id, the preview
                        // closes, the overview rebuilds from saved data, the data is saved again
                        // and the overlay closes. Otherwise box 3 is shown.
                        if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                        {
                            TransferListBehaviour.current.TransferListCardPreviewBehaviour.close();
                            TransferListOverviewBehaviour.current.reBuild();

                            SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);

                            close();
                        }
                        else
                        {
                            open(3);
                        }
                    }
                    else
                    {
                        print(www.text);

                        TransferListBehaviour.current.TransferListCardPreviewBehaviour.close();
                        TransferListOverviewBehaviour.current.reBuild();

                        open(3);
                    }
                }
                else
                {
                    print(www.text);

                    open(3);
                }
            }
        }
        else
        {
            open(3);
        }

        // Every branch above falls through to here, so Blocker is hidden after success and failure
        // alike.
        Blocker.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Follows the same flow as offer, but the bid sent is the item's buy_now_price rather than
    /// BidAmount, to the same MakeAnOffer.php endpoint.
    /// </summary>
    public IEnumerator buyNow()
    {
        timer = new Timer();
        StartCoroutine(timer.getCurrentTime());

        while (timer.refreshing)
        {
            yield return null;
        }

        TransferListCardPreviewBehaviour tlcpb = TransferListBehaviour.current.TransferListCardPreviewBehaviour;
        TransferItemTag tit = tlcpb.TransferListItemBehaviour.TransferTargetTag.transferItemTag;

        if ((!timer.error) && (timer.compare(tit.getExpirationTimer()) <= 0))
        {
            WWWForm wwwForm = new WWWForm();


            wwwForm.AddField("owner_device_id", tit.owner_device_id);
            wwwForm.AddField("transfer_list_index", tit.transfer_list_index);

            wwwForm.AddField("bid", tit.buy_now_price);
            wwwForm.AddField("bidder_device_id", Initializer.savedData.deviceId);
            wwwForm.AddField("expiration_time", tit.expiration_time);
            wwwForm.AddField("duration", tit.duration);

            // Applies the same 30-second extra_time rule as offer.
            double remainingTime = tit.getExpirationTimer().timeDifferenceInSeconds(timer);
            int newExtraTime = 0;

            if (remainingTime < 30)
            {
                newExtraTime = tit.extra_time + 30 - (int)remainingTime;
            }

            wwwForm.AddField("extra_time", newExtraTime);

            using WWW www = new WWW(ServerData.editionUrl + "MakeAnOffer.php", wwwForm);

            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                print(www.error);

                open(3);
            }
            else
            {
                if (!string.IsNullOrEmpty(www.text))
                {
                    if (www.text.Contains("/") && www.text.Contains(";"))
                    {
                        string responseText = www.text.Replace(";", string.Empty);

                        TransferItemTag transferItemTag = new TransferItemTag(responseText);

                        Initializer.savedData.transferTargetsList.refreshTag(transferItemTag, timer);

                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);

                        // Handles the outcome the same way as offer: success closes the preview
                        // and overlay, and a different bidder shows box 3.
                        if (transferItemTag.bidder_device_id == Initializer.savedData.deviceId)
                        {
                            TransferListBehaviour.current.TransferListCardPreviewBehaviour.close();
                            TransferListOverviewBehaviour.current.reBuild();

                            SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);

                            close();
                        }
                        else
                        {
                            open(3);
                        }
                    }
                    else
                    {
                        print(www.text);

                        TransferListBehaviour.current.TransferListCardPreviewBehaviour.close();
                        TransferListOverviewBehaviour.current.reBuild();

                        open(3);
                    }
                }
                else
                {
                    print(www.text);

                    open(3);
                }
            }
        }
        else
        {
            open(3);
        }

        Blocker.gameObject.SetActive(false);

        yield return null;
    }
}
