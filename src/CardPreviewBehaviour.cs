/*
 * Shows a full-size preview of one owned card over the card list. In the duplicates view it also
 * offers to sell copies for coins or move them to the transfer list. build fills in the card and
 * then assigns IdTagsCollection, whose setter rebuilds the discard and transfer buttons from the
 * card's id tag; the tag's value counts the copies held. Each action changes the saved data,
 * writes it encrypted to disk, and then either refreshes the preview in place or closes it and
 * redraws the page held by MyCardsBehaviour.current. Clicking the preview background closes it and
 * restores the back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class CardPreviewBehaviour : MonoBehaviour
{
    private IdTagsCollector idTagsCollection;
    public Transform CardNormal { get { return transform.Find("CardNormal"); } }
    public FUTCardNormalBehaviour FUTCardNormalBehaviour { get { return CardNormal.GetComponent<FUTCardNormalBehaviour>(); } }
    public Transform SendToTransferListButton { get { return transform.Find("SendToTransferListButton"); } }
    public Transform DiscardButtons { get { return transform.Find("DiscardButtons"); } }
    /// <summary>
    /// Setting this rebuilds the buttons as a side effect, so the card must already be set on the
    /// displayed card behaviour.
    /// </summary>
    public IdTagsCollector IdTagsCollection { get { return idTagsCollection; } set { idTagsCollection = value; refreshDiscardButtons(); } }

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate { close(); });
    }

    public void build(FUTCardInteractable futCardInteractable, IdTagsCollector idTagsCollection)
    {
        MenuBehaviour.setBackButtonActive(false);
        gameObject.SetActive(true);
        FUTCardNormalBehaviour.gameObject.SetActive(true);
        // Must come before the collection is assigned on the next line, since
        // refreshDiscardButtons reads the card from FUTCardNormalBehaviour.
        FUTCardNormalBehaviour.FUTCardInteractable = futCardInteractable;
        IdTagsCollection = idTagsCollection;
        // The transfer list button shows only when the duplicates collection is on display and the
        // card is not a World Cup card.
        if (MyCardsBehaviour.current.ReferenceIdTagsCollection == Initializer.savedData.duplicateFutCardsIds && !futCardInteractable.FUTCard.Card.IsWorldCupCard)
        {
            SendToTransferListButton.gameObject.SetActive(true);
        } else {
            SendToTransferListButton.gameObject.SetActive(false);
        }
    }

    public void close() {
        MenuBehaviour.setBackButtonActive(true);
        gameObject.SetActive(false);
    }

    private void refreshDiscardButtons() {
        if (MyCardsBehaviour.current.ReferenceIdTagsCollection == Initializer.savedData.duplicateFutCardsIds) {
            FUTCard futCard = FUTCardNormalBehaviour.FUTCardInteractable.FUTCard;
            IdTagsCollector.IdTag idTag = idTagsCollection.getItemById(futCard.Id);
            DiscardButtons.gameObject.SetActive(true);
            Transform discardButton = DiscardButtons.Find("DiscardButton");
            // Italian grouping uses dots, so a price of 12500 reads "12.500".
            discardButton.Find("Coins").Find("Text").GetComponent<Text>().text = futCard.DiscardPrice.ToString("#,##0", new CultureInfo("it-IT"));
            Transform discardAllButton = DiscardButtons.Find("DiscardAllButton");
            string childNameToCheck = "NewCardTag";
            // This method runs again after each single-copy action, so old listeners are removed
            // before new ones bind to the current tag.
            discardButton.GetComponent<Button>().onClick.RemoveAllListeners();
            discardAllButton.GetComponent<Button>().onClick.RemoveAllListeners();
            SendToTransferListButton.GetComponent<Button>().onClick.RemoveAllListeners();
            // Only one copy: the count badge is removed, discarding deletes the whole tag, and
            // discard-all is disabled.
            if (idTag.value == 1) {
                if (CardNormal.Find(childNameToCheck) != null) {
                    Destroy(CardNormal.Find(childNameToCheck).gameObject);
                }
                discardButton.GetComponent<Button>().onClick.AddListener(delegate {
                    MenuBehaviour.Coins += futCard.DiscardPrice;
                    idTagsCollection.list.Remove(idTag);
                    // When the preview's collection is not the reference list, the same tag is
                    // removed from both lists.
                    if (idTagsCollection != MyCardsBehaviour.current.ReferenceIdTagsCollection)
                        MyCardsBehaviour.current.ReferenceIdTagsCollection.list.Remove(idTag);
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    close();
                    // Reassigns the page through its own setter before the page is redrawn without
                    // the removed card.
                    MyCardsBehaviour.current.Page = MyCardsBehaviour.current.Page;
                    MyCardsBehaviour.current.refreshCardsPage();
                });
                discardAllButton.GetComponent<Button>().interactable = false;
                discardAllButton.Find("Coins").gameObject.SetActive(false);
            } else {
                if (CardNormal.Find(childNameToCheck) != null) {
                    Destroy(CardNormal.Find(childNameToCheck).gameObject);
                }
                // Several copies: a fresh badge showing the count is placed at local offset (300,
                // 400) on the card, replacing any earlier one.
                Transform newCardTag = Instantiate(Resources.Load<GameObject>("Prefabs/PackOpener/NewCardTag")).transform;
                newCardTag.gameObject.name = childNameToCheck;
                newCardTag.SetParent(CardNormal);
                newCardTag.localScale = new Vector3(1f, 1f, 1f);
                newCardTag.localPosition = new Vector3(300f, 400f, 0f);
                newCardTag.Find("Text").GetComponent<Text>().text = idTag.value.ToString();
                discardButton.GetComponent<Button>().onClick.AddListener(delegate {
                    MenuBehaviour.Coins += futCard.DiscardPrice;
                    // Sells one copy. With 3 copies the count drops to 2 and the badge shows 2.
                    // From 2 it drops to 1, the badge is destroyed, and the rebuild below switches
                    // to the single-copy branch.
                    idTag.value--;
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    if (idTag.value > 1) {
                        CardNormal.Find("NewCardTag").Find("Text").GetComponent<Text>().text = idTag.value.ToString();
                    } else {
                        Destroy(CardNormal.Find("NewCardTag").gameObject);
                    }
                    MyCardsBehaviour.current.refreshNewTags(idTag.id, idTag.value);
                    refreshDiscardButtons();
                });
                discardAllButton.GetComponent<Button>().onClick.AddListener(delegate {
                    // Pays for every copy at once: a price of 500 with 3 copies gives 1500 coins.
                    MenuBehaviour.Coins += futCard.DiscardPrice * idTag.value;
                    idTagsCollection.list.Remove(idTag);
                    if (idTagsCollection != MyCardsBehaviour.current.ReferenceIdTagsCollection)
                        MyCardsBehaviour.current.ReferenceIdTagsCollection.list.Remove(idTag);
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    close();
                    MyCardsBehaviour.current.Page = MyCardsBehaviour.current.Page;
                    MyCardsBehaviour.current.refreshCardsPage();
                });
                discardAllButton.GetComponent<Button>().interactable = true;
                discardAllButton.Find("Coins").Find("Text").GetComponent<Text>().text = (futCard.DiscardPrice * idTag.value).ToString("#,##0", new CultureInfo("it-IT"));
                discardAllButton.Find("Coins").gameObject.SetActive(true);
            }
            // A full transfer list disables the button and binds no listener to it.
            if (Initializer.savedData.transferList.isFull())
            {
                SendToTransferListButton.GetComponent<Button>().interactable = false;
            } else {
                SendToTransferListButton.GetComponent<Button>().interactable = true;
                SendToTransferListButton.GetComponent<Button>().onClick.AddListener(delegate {
                    // With spare copies, one copy moves and the count drops as in a single
                    // discard; moving the last copy takes the whole tag out and closes the
                    // preview.
                    if (idTag.value > 1) {
                        Initializer.savedData.transferList.insert(futCard);
                        idTag.value--;
                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                        if (idTag.value > 1) {
                            CardNormal.Find("NewCardTag").Find("Text").GetComponent<Text>().text = idTag.value.ToString();
                        } else {
                            Destroy(CardNormal.Find("NewCardTag").gameObject);
                        }
                        MyCardsBehaviour.current.refreshNewTags(idTag.id, idTag.value);
                        refreshDiscardButtons();
                    } else {
                        Initializer.savedData.transferList.insert(futCard);
                        idTagsCollection.list.Remove(idTag);
                        if (idTagsCollection != MyCardsBehaviour.current.ReferenceIdTagsCollection)
                            MyCardsBehaviour.current.ReferenceIdTagsCollection.list.Remove(idTag);
                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                        close();
                        MyCardsBehaviour.current.Page = MyCardsBehaviour.current.Page;
                        MyCardsBehaviour.current.refreshCardsPage();
                    }
                });
            }
        } else {
            // Outside the duplicates view there are no discard buttons and no count badge.
            DiscardButtons.gameObject.SetActive(false);
            string childNameToCheck = "NewCardTag";
            if (CardNormal.Find(childNameToCheck) != null) {
                Destroy(CardNormal.Find(childNameToCheck).gameObject);
            }
        }
    }
}
