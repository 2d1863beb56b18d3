/*
 * Drives a modal overlay for buying and opening packs: assigning an element to
 * PacksStoreElementBehaviour shows the overlay and builds a message box for the current
 * PacksStoreBehaviour.packsStoreMode, and assigning null hides both purchase boxes and the
 * overlay. Elements whose GlobalString is "0" get a quantity counter box. Other elements get a
 * confirm box whose OK, for a non-"0" GlobalString, sends the purchase to a server through
 * buyGlobalPack. Every successful purchase appends pack ids to Initializer.savedData, deducts
 * MenuBehaviour.Coins, saves encrypted, and rewires OK to load the PackOpener scene. A separate
 * slide-in box with Never, Later and Yes buttons is shown by open(), moved up each frame by Update
 * and hidden by close().
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.SceneManagement;

public class PacksStoreMessageBackgroundBehaviour : MonoBehaviour {

    /// <summary>
    /// Assigning null hides MessageBox, CounterMessageBox and this object, but leaves the slide-in
    /// box alone. Assigning an element activates the overlay and then calls buildChildren. The
    /// field is stored first because buildChildren and the PacksToBuy setter read it.
    /// </summary>
    public PacksStoreElementBehaviour PacksStoreElementBehaviour {
        get {
            return packsStoreElementBehaviour;
        } set {
            packsStoreElementBehaviour = value;
            if (packsStoreElementBehaviour == null) {
                MessageBox.gameObject.SetActive(false);
                CounterMessageBox.gameObject.SetActive(false);
                gameObject.SetActive(false);
            } else {
                gameObject.SetActive(true);
                buildChildren();
            }
        }
    }
    /// <summary>
    /// The setter clamps to at least 1 and at most min(affordable count, promo tag value, 999); the
    /// promo limit applies only when the tag exists and is not -1. The minimum of 1 is applied
    /// last, so it wins even when the upper bound is 0. Example: Coins 2500, PackPrice 1000, promo
    /// value 5 gives floor(2.5)=2 and min(2,5,999)=2, so setting 7 yields 2 and setting 0 yields 1.
    /// The clamped value is written back to the input field, and the total cost (2 × 1000 = 2000)
    /// goes into the Coins text.
    /// </summary>
    public int PacksToBuy {
        get {
            return packsToBuy;
        } set {
            packsToBuy = value;
            int maxPacksToBuy = 0;
            IdTagsCollector.IdTag promoPackTag = packsStoreElementBehaviour.getPromoPackTag();
            if (promoPackTag != null && promoPackTag.value != -1) {
                maxPacksToBuy = Mathf.Min(Mathf.FloorToInt(MenuBehaviour.Coins / (float)packsStoreElementBehaviour.PackPrice), packsStoreElementBehaviour.getPromoPackTag().value, 999);
            } else {
                maxPacksToBuy = Mathf.Min(Mathf.FloorToInt(MenuBehaviour.Coins / (float)packsStoreElementBehaviour.PackPrice), 999);
            }
            packsToBuy = Mathf.Max(1, Mathf.Min(packsToBuy, maxPacksToBuy));
            CounterMessageQuantity.Find("InputField").GetComponent<InputField>().text = PacksToBuy.ToString();
            CounterMessageCoins.Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(packsToBuy * packsStoreElementBehaviour.PackPrice);
        }
    }

    /// <summary>
    /// Each of these properties runs Transform.Find by child name on every access, so renaming a
    /// child in the hierarchy makes the matching property return null.
    /// </summary>
    public Transform MessageBox {
        get {
            return transform.Find("MessageBox");
        }
    }
    public Transform MessageText {
        get {
            return MessageBox.Find("Text");
        }
    }
    public Transform MessageCancelButton {
        get {
            return MessageBox.Find("CancelButton");
        }
    }
    public Transform MessageOkButton {
        get {
            return MessageBox.Find("OkButton");
        }
    }
    public Transform CounterMessageBox {
        get {
            return transform.Find("CounterMessageBox");
        }
    }
    public Transform CounterMessageText {
        get {
            return CounterMessageBox.Find("Text");
        }
    }
    public Transform CounterMessageQuantity {
        get {
            return CounterMessageBox.Find("Quantity");
        }
    }
    public Transform CounterMessageCoins {
        get {
            return CounterMessageBox.Find("Coins");
        }
    }
    public Transform CounterMessageCancelButton {
        get {
            return CounterMessageBox.Find("CancelButton");
        }
    }
    public Transform CounterMessageOkButton {
        get {
            return CounterMessageBox.Find("OkButton");
        }
    }

    public Transform ReviewMessageBox {
        get {
            return transform.Find("ReviewMessageBox");
        }
    }

    public Transform ReviewMessageBoxNeverButton {
        get {
            return ReviewMessageBox.Find("NeverButton");
        }
    }

    public Transform ReviewMessageBoxLaterButton {
        get {
            return ReviewMessageBox.Find("LaterButton");
        }
    }

    public Transform ReviewMessageBoxYesButton {
        get {
            return ReviewMessageBox.Find("YesButton");
        }
    }

    PacksStoreElementBehaviour packsStoreElementBehaviour;
    /// <summary>
    /// Resting local position of the slide-in box, captured in open() and restored in close().
    /// </summary>
    Vector3 startPosition;
    /// <summary>
    /// Remaining downward offset of the slide-in box in local units; Update shrinks it to 0.
    /// </summary>
    int deposY;
    /// <summary>
    /// Backing value for the counter box quantity, always written through the PacksToBuy setter so
    /// it stays clamped.
    /// </summary>
    int packsToBuy;

    // Use this for initialization
    void Start () {
        // A background click dismisses the current purchase box only while the slide-in box is
        // hidden. It also resets the OK label, because the purchase flows relabel it "Go open it".
        // buyGlobalPack and the pending-global-pack branch remove this listener with
        // RemoveAllListeners, and Start does not run again to add it back.
        gameObject.GetComponent<Button>().onClick.AddListener(delegate {
            if (!ReviewMessageBox.gameObject.activeSelf) {
                MessageOkButton.Find("Text").GetComponent<Text>().text = "OK";
                PacksStoreElementBehaviour = null;
            }
            return;
        });
        InputField counterInputField = CounterMessageQuantity.Find("InputField").GetComponent<InputField>();
        // Typed text is parsed when editing ends. Unparsable text falls back to the current
        // packsToBuy, so typing "abc" restores the previous number. The setter then clamps the
        // value, so "5000" becomes at most 999, and rewrites the field.
        counterInputField.onEndEdit.AddListener(delegate (string eventData)
        {
            PacksToBuy = int.TryParse(counterInputField.text, out int quantity) ? quantity : packsToBuy;
        });
        // Minus and plus go through the setter, so repeated clicks stop at 1 and at the computed
        // maximum.
        CounterMessageQuantity.Find("MinusButton").GetComponent<Button>().onClick.AddListener(delegate {
            PacksToBuy--;
        });
        CounterMessageQuantity.Find("PlusButton").GetComponent<Button>().onClick.AddListener(delegate {
            PacksToBuy++;
        });
        CounterMessageCancelButton.GetComponent<Button>().onClick.AddListener(delegate {
            PacksStoreElementBehaviour = null;
        });
        // Counter OK adds the pack id once per pack bought, so myPackIds holds one entry for each
        // owned copy. In LightningRounds mode the element's tag is reduced by the quantity, except
        // when its value is -1. Coins are deducted by price × quantity and the data is saved
        // before the UI switches to the result message.
        CounterMessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
            for(int i = 0; i < packsToBuy; i ++) {
                Initializer.savedData.myPackIds.Add(packsStoreElementBehaviour.Pack.Id);
            }
            if (PacksStoreBehaviour.packsStoreMode == PacksStoreBehaviour.PacksStoreModes.LightningRounds
                && Initializer.savedData.lightningRoundTags.itemExistsInList(packsStoreElementBehaviour.Id)
                && Initializer.savedData.lightningRoundTags.getItemById(packsStoreElementBehaviour.Id).value != -1) {
                Initializer.savedData.lightningRoundTags.getItemById(packsStoreElementBehaviour.Id).value -= packsToBuy;
            }
            MenuBehaviour.Coins -= packsStoreElementBehaviour.PackPrice * packsToBuy;
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            CounterMessageBox.gameObject.SetActive(false);
            MessageBox.gameObject.SetActive(true);
            if (packsToBuy == 1) {
                MessageText.GetComponent<Text>().text = "One " + packsStoreElementBehaviour.Pack.Name + " added to \"MyPacks\"";
                MessageOkButton.Find("Text").GetComponent<Text>().text = "Go open it";
            } else {
                MessageText.GetComponent<Text>().text = packsToBuy + " " + packsStoreElementBehaviour.Pack.Name + "s added to \"MyPacks\"";
                MessageOkButton.Find("Text").GetComponent<Text>().text = "Go open";
            }
            // The same OK and Cancel buttons serve every box, so their listeners are cleared
            // before new ones are added; otherwise the old handlers would fire as well.
            MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
            // The id to open is stored in savedData before the overlay is cleared and the
            // PackOpener scene is loaded.
            MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                Initializer.savedData.packIdToOpen = packsStoreElementBehaviour.Pack.Id;
                PacksStoreElementBehaviour = null;
                SceneManager.LoadScene("PackOpener");
            });
            MessageCancelButton.gameObject.SetActive(true);
            MessageCancelButton.Find("Text").GetComponent<Text>().text = "OK";
            MessageCancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
            MessageCancelButton.GetComponent<Button>().onClick.AddListener(delegate {
                PacksStoreElementBehaviour = null;
            });
            // Elements with Id -1 skip the local quantity refresh.
            if (packsStoreElementBehaviour.Id != -1) {
                packsStoreElementBehaviour.refreshLocalLRQuantity();
            }
            return;
        });
        // Never and Yes set the saved flag to false and save before closing; Later closes without
        // changing saved data.
        ReviewMessageBoxNeverButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
            Initializer.savedData.isReviewToShow = false;
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            close();
        });
        ReviewMessageBoxLaterButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
            close();
        });
        ReviewMessageBoxYesButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
            Initializer.savedData.isReviewToShow = false;
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            // Yes also opens Initializer.storeLink with Application.OpenURL before closing.
            Application.OpenURL(Initializer.storeLink);
            close();
        });
        // The component stays enabled only while the slide-in box is active, so Update runs only
        // for the slide started by open().
        if (!ReviewMessageBox.gameObject.activeSelf) {
            enabled = false;
        }
    }

    // Update is called once per frame
    void Update() {
        // Each frame places the box deposY below its resting position, then shrinks deposY by a
        // fifth (integer division) plus one, never below 0. Example: 1000 → 1000-200-1 = 799 →
        // 799-159-1 = 639. The zero check runs before the shrink, so the last frame draws the box
        // exactly at rest before the component disables itself.
        ReviewMessageBox.localPosition = new Vector3(startPosition.x, startPosition.y - deposY, startPosition.z);
        if (deposY == 0) {
            enabled = false;
        }
        deposY = Mathf.Max(0, Mathf.RoundToInt(deposY - (deposY / 5) - 1));
    }

    /// <summary>
    /// The resting position is read before the offset is applied. The offset equals the canvas
    /// height, so the box starts one full canvas height below and Update slides it up.
    /// </summary>
    public void open() {
        enabled = true;
        gameObject.SetActive(true);
        ReviewMessageBox.gameObject.SetActive(true);
        startPosition = ReviewMessageBox.localPosition;
        deposY = Mathf.RoundToInt(PacksStoreBehaviour.current.Canvas.GetComponent<RectTransform>().rect.size.y);
        ReviewMessageBox.localPosition = new Vector3(startPosition.x, startPosition.y - deposY, startPosition.z);
    }
    /// <summary>
    /// Restoring startPosition matters when the box is closed in mid-slide, so the next open()
    /// records the true resting position.
    /// </summary>
    public void close() {
        ReviewMessageBox.localPosition = startPosition;
        ReviewMessageBox.gameObject.SetActive(false);
        gameObject.SetActive(false);
        enabled = false;
    }
    
    /// <summary>
    /// Store and LightningRounds share one purchase flow. This method only activates boxes and
    /// relies on the null assignment in the PacksStoreElementBehaviour setter to hide them again.
    /// </summary>
    void buildChildren() {
        switch (PacksStoreBehaviour.packsStoreMode) {
            case PacksStoreBehaviour.PacksStoreModes.Store:
            case PacksStoreBehaviour.PacksStoreModes.LightningRounds:
                // A purchase box appears only when Coins cover at least one pack; otherwise a
                // notice with a single OK that clears the overlay is shown.
                if (MenuBehaviour.Coins >= packsStoreElementBehaviour.PackPrice) {
                    // PacksToBuy is set to 1 after the counter box is active, so the setter clamps
                    // it against coins and the promo tag and fills the quantity and cost fields.
                    if (packsStoreElementBehaviour.GlobalString == "0") {
                        CounterMessageBox.gameObject.SetActive(true);
                        CounterMessageText.GetComponent<Text>().text = "How many " + packsStoreElementBehaviour.Pack.Name + "s do you want to buy?";
                        PacksToBuy = 1;
                    } else {
                        MessageBox.gameObject.SetActive(true);
                        // A zero price switches to "for free" wording. Otherwise the price is
                        // grouped by thousands using Initializer.currentCultureInfo, for example
                        // 12500 as "12,500" in an English culture.
                        if (packsStoreElementBehaviour.PackPrice != 0) {
                            MessageText.GetComponent<Text>().text = "Do you want to buy a " + packsStoreElementBehaviour.Pack.Name + " for " + packsStoreElementBehaviour.PackPrice.ToString("#,##0", Initializer.currentCultureInfo) + " credits?";
                        } else {
                            MessageText.GetComponent<Text>().text = "Do you want to get a " + packsStoreElementBehaviour.Pack.Name + " for free?";
                        }
                        MessageOkButton.Find("Text").GetComponent<Text>().text = "OK";
                        MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                            // GlobalString is read again when OK is clicked. The "0" path buys one
                            // pack locally and decrements the tag only when it is found and not
                            // -1.
                            if (packsStoreElementBehaviour.GlobalString == "0") {
                                Initializer.savedData.myPackIds.Add(packsStoreElementBehaviour.Pack.Id);
                                if (PacksStoreBehaviour.packsStoreMode == PacksStoreBehaviour.PacksStoreModes.LightningRounds) {
                                    IdTagsCollector.IdTag lrTag = Initializer.savedData.lightningRoundTags.getItemById(packsStoreElementBehaviour.Id);
                                    if (lrTag != null && lrTag.value != -1) {
                                        lrTag.value--;
                                    }
                                }
                                MenuBehaviour.Coins -= packsStoreElementBehaviour.PackPrice;
                                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
                                MessageText.GetComponent<Text>().text = "One " + packsStoreElementBehaviour.Pack.Name + " added to \"MyPacks\"";
                                MessageOkButton.Find("Text").GetComponent<Text>().text = "Go open it";
                                MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                                    Initializer.savedData.packIdToOpen = packsStoreElementBehaviour.Pack.Id;
                                    PacksStoreElementBehaviour = null;
                                    SceneManager.LoadScene("PackOpener");
                                });
                                MessageCancelButton.gameObject.SetActive(true);
                                MessageCancelButton.Find("Text").GetComponent<Text>().text = "OK";
                                MessageCancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                MessageCancelButton.GetComponent<Button>().onClick.AddListener(delegate {
                                    PacksStoreElementBehaviour = null;
                                });
                                if (packsStoreElementBehaviour.Id != -1) {
                                    packsStoreElementBehaviour.refreshLocalLRQuantity();
                                }
                            } else {
                                // A server purchase is allowed only when no global pack is pending
                                // (id -1). Otherwise the background listener is removed and Cancel
                                // is hidden, so the only way out is OK, which opens the pending
                                // pack.
                                if (Initializer.savedData.globalLRPurchasedPackId == -1) {
                                    StartCoroutine(buyGlobalPack());
                                } else {
                                    gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                                    MessageText.GetComponent<Text>().text = "You have to open the purchased pack before to buy other ones from a global Lightning Round";
                                    MessageOkButton.Find("Text").GetComponent<Text>().text = "Go open it";
                                    MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                                    MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                                        Initializer.savedData.packIdToOpen = Initializer.savedData.globalLRPurchasedPackId;
                                        PacksStoreElementBehaviour = null;
                                        SceneManager.LoadScene("PackOpener");
                                    });
                                    MessageCancelButton.gameObject.SetActive(false);
                                }
                            }
                        });
                        MessageCancelButton.gameObject.SetActive(true);
                        MessageCancelButton.Find("Text").GetComponent<Text>().text = "Cancel";
                        MessageCancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        MessageCancelButton.GetComponent<Button>().onClick.AddListener(delegate {
                            PacksStoreElementBehaviour = null;
                        });
                    }
                } else {
                    //Not enough coins message box
                    MessageBox.gameObject.SetActive(true);
                    MessageText.GetComponent<Text>().text = "You don't have enough credits to buy a " + packsStoreElementBehaviour.Pack.Name + ".";
                    MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                        PacksStoreElementBehaviour = null;
                    });
                    MessageCancelButton.gameObject.SetActive(false);
                }
                break;
            // MyPacks mode needs no coin check. OK stores the id to open and loads PackOpener
            // directly, without clearing the element.
            case PacksStoreBehaviour.PacksStoreModes.MyPacks:
                MessageBox.gameObject.SetActive(true);
                MessageText.GetComponent<Text>().text = "Do you want to open a " + packsStoreElementBehaviour.Pack.Name + "?";
                MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                    Initializer.savedData.packIdToOpen = packsStoreElementBehaviour.Pack.Id;
                    SceneManager.LoadScene("PackOpener");
                });
                MessageCancelButton.gameObject.SetActive(true);
                MessageCancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
                MessageCancelButton.GetComponent<Button>().onClick.AddListener(delegate {
                    PacksStoreElementBehaviour = null;
                });
                break;
        }
    }

    /// <summary>
    /// The background, OK and Cancel are disabled during the request so a second click cannot send
    /// another purchase. The element's Id is posted as lightning_round_id, and the coroutine
    /// resumes when the request finishes. A reply of "OK" applies the purchase locally; "NO OK"
    /// shows a sold-out message; any other reply is printed and reported as a deleted round; a
    /// network error shows "Connection error". The buttons are re-enabled in every case.
    /// </summary>
    public IEnumerator buyGlobalPack() {
        GetComponent<Button>().interactable = false;
        MessageOkButton.GetComponent<Button>().interactable = false;
        MessageCancelButton.GetComponent<Button>().interactable = false;
        WWWForm form = new WWWForm();
        form.AddField("lightning_round_id", packsStoreElementBehaviour.Id);
        using WWW w = new WWW(ServerData.editionUrl + "BuyLightningRoundPack.php", form);
        yield return w;
        if (string.IsNullOrEmpty(w.error)) {
            if (w.text == "OK") {
                Initializer.savedData.myPackIds.Add(packsStoreElementBehaviour.Pack.Id);
                if (PacksStoreBehaviour.packsStoreMode == PacksStoreBehaviour.PacksStoreModes.LightningRounds && Initializer.savedData.lightningRoundTags.itemExistsInList(packsStoreElementBehaviour.Id)
                    && Initializer.savedData.lightningRoundTags.getItemById(packsStoreElementBehaviour.Id).value != -1) {
                    Initializer.savedData.lightningRoundTags.getItemById(packsStoreElementBehaviour.Id).value--;
                }
                MenuBehaviour.Coins -= packsStoreElementBehaviour.PackPrice;
                // Recording the bought pack id makes later global purchases take the "open it
                // first" branch of buildChildren until this value is -1 again.
                Initializer.savedData.globalLRPurchasedPackId = packsStoreElementBehaviour.Pack.Id;
                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
                GetComponent<Button>().onClick.RemoveAllListeners();
                MessageText.GetComponent<Text>().text = "One " + packsStoreElementBehaviour.Pack.Name + " added to \"MyPacks\"";
                // The store list is refreshed so counts reflect the server purchase.
                PacksStoreBehaviour.current.refresh();
                MessageOkButton.Find("Text").GetComponent<Text>().text = "Go open it";
                MessageOkButton.GetComponent<Button>().onClick.RemoveAllListeners();
                MessageOkButton.GetComponent<Button>().onClick.AddListener(delegate {
                    Initializer.savedData.packIdToOpen = packsStoreElementBehaviour.Pack.Id;
                    // Saved again because packIdToOpen has just changed.
                    SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
                    PacksStoreElementBehaviour = null;
                    SceneManager.LoadScene("PackOpener");
                });
                MessageCancelButton.gameObject.SetActive(false);
            } else if (w.text == "NO OK") {
                MessageText.GetComponent<Text>().text = "There are no more packs";
            } else {
                print(w.text);
                MessageText.GetComponent<Text>().text = "This lightning round has been deleted";
            }
        } else {
            MessageText.GetComponent<Text>().text = "Connection error";
        }
        GetComponent<Button>().interactable = true;
        MessageOkButton.GetComponent<Button>().interactable = true;
        MessageCancelButton.GetComponent<Button>().interactable = true;
        yield return null;
    }

    public static bool isReviewToShow = false;
}
