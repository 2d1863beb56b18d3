/*
 * Runs the pack-opening screen, which reveals a pack, lays out its cards and then either discards
 * or saves them before returning to the pack store or resetting for the next pack. Awake and Start
 * read the saved game to resume a pack that was opened but not settled, and to play a one-time
 * fade-in and menu slide after startup. Update drives several frame-counted animations, and each
 * is started by setting a flag and enabling the component. startTransition swaps the pack for a
 * card layout, and the layout's Discard or Save buttons settle the pack and call startReBuild.
 * startReBuild fades to the next pack or loads the PackStore scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PackOpenerBehaviour : MonoBehaviour
    {
    /// <summary>
    /// Each property looks its child up by name on every access, so it follows whichever object
    /// currently holds that name after objects are swapped and destroyed.
    /// </summary>
    public Transform Canvas { get { return transform.Find("Canvas"); } }
    public Transform Background { get { return Canvas.Find("Background"); } }
    public Transform PackTransform { get { return Canvas.Find("Pack"); } }
    public Transform PackLayout { get { return Canvas.Find("PackLayout"); } }
    public Transform PackLayoutButtons { get { return PackLayout.Find("Buttons"); } }
    public Transform Obscurer { get { return Canvas.Find("Obscurer"); } }
    public Transform CardPreview { get { return Canvas.Find("CardPreview"); } }
    /// <summary>
    /// The obscurer lives on its own canvas and is faded over the whole screen during every
    /// transition.
    /// </summary>
    public Transform ObscurerOnOtherCanvas { get { return transform.Find("ObscurerCanvas").Find("Obscurer"); } }

    /// <summary>
    /// Static, so it stays false for the rest of the run once the first intro finishes, and later
    /// loads of this scene skip the intro.
    /// </summary>
    static bool isAfterInitializing = true;
    /// <summary>
    /// Shared by the intro, transition and rebuild animations and advanced by 0.1 per frame; each
    /// phase resets it to 0 when it ends.
    /// </summary>
    float transitionCounter;
    Vector3 menuStartPosition;

    bool hasTransitionStarted;
    bool hasReBuildStarted;
    bool hasSavedPackAnimationStarted;

    float savedPackCounter;

    public bool hasToReturnToMyPacks;
    public bool hasToReturnToPacksStore;
    public bool hasToReturnToLightningRounds;

    /// <summary>
    /// Counts standard packs settled in this run and wraps to 0 at 25; startReBuild offers a
    /// rewarded video at counts 5, 10, 15 and 20.
    /// </summary>
    public static int packCounter = 0;
    /// <summary>
    /// Cards of the pack currently being shown; it is static so other components can fill it before
    /// startTransition reads it.
    /// </summary>
    public static List<FUTCardInteractable> packOpenedFUTCardInteractables = new List<FUTCardInteractable>();

    /// <summary>
    /// Set in Awake so startReBuild and startTransition can reach the live instance.
    /// </summary>
    public static PackOpenerBehaviour current;

    void Awake()
        {
        current = this;

        // If cards from an opened pack were saved but another pack is now queued, the saved pack
        // is resumed first and the screen will return to My Packs afterwards.
        if (Initializer.savedData.packOpenedFUTCardIds.Count != 0
            && Initializer.savedData.packOpenedId != -1
            && Initializer.savedData.packIdToOpen != Initializer.savedData.packOpenedId)
            {
            Initializer.savedData.packIdToOpen = Initializer.savedData.packOpenedId;
            hasToReturnToMyPacks = true;
            }

        // A value of -1 means nothing is queued, so the standard pack is opened.
        if (Initializer.savedData.packIdToOpen == -1)
            {
            Initializer.savedData.packIdToOpen = Initializer.savedData.standardPackId;
            }

        if (isAfterInitializing)
            {
            // Starts fully opaque white so Update can fade it out during the intro.
            ObscurerOnOtherCanvas.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            ObscurerOnOtherCanvas.gameObject.SetActive(true);
            }

        }

    void Start()
        {
        // Rebuilds card objects from the saved ids; any entry whose FUTCard is null means an id
        // could not be resolved.
        List<FUTCardInteractable> savedFUTCardInteractables = Initializer.savedData.getFCIListFromPOFCIds();

        if (Initializer.savedData.packOpenedFUTCardIds.Count != 0)
            {
            // Only when every saved card resolves is the pack shown as already opened: its
            // trigger, PackBehaviour and store buttons are removed, and the saved-pack animation
            // runs.
            if (!savedFUTCardInteractables.Exists(fci => fci.FUTCard == null))
                {
                PackOpenerBehaviour.packOpenedFUTCardInteractables = Initializer.savedData.getFCIListFromPOFCIds();
                PackTransform.Find("PackTrigger").gameObject.SetActive(false);
                Destroy(PackTransform.GetComponent<PackBehaviour>());
                PackTransform.Find("PackStoreButton").gameObject.SetActive(false);
                PackTransform.Find("MyPacksButton").gameObject.SetActive(false);
                hasSavedPackAnimationStarted = true;
                PackTransform.Find("SavedPackText").gameObject.SetActive(true);
                }
            else
                {
                // Otherwise the unresolvable saved pack is dropped and the cleared state is
                // written at once, so it is not restored again.
                Initializer.savedData.packOpenedFUTCardIds = new List<int>();
                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
                }
            }
        else
            {
            // With nothing to resume Update has no work, unless the intro below turns the
            // component back on.
            enabled = false;
            }

        if (isAfterInitializing)
            {
            RectTransform MenuBarRect = MenuBehaviour.current.transform.Find("Bar").gameObject.GetComponent<RectTransform>();
            menuStartPosition = MenuBarRect.localPosition;
            // Pushes the menu bar up by its own height; Update slides it back to
            // menuStartPosition.
            MenuBarRect.localPosition += new Vector3(0, MenuBarRect.rect.size.y, 0);
            enabled = true;
            }
        }

    void Update()
        {
        if (isAfterInitializing)
            {
            // The intro is paced in 0.1 steps. Up to 3 the obscurer alpha falls from 1 to about
            // 0.01. From 3 to 4.5 the bar drops, for example at 3.5 the multiplier is 0.5 so the
            // bar sits half its height above the start, and it is at rest from 4 on. Past 4.5 the
            // intro ends.
            if (transitionCounter <= 3)
                {
                ObscurerOnOtherCanvas.GetComponent<Image>().color = new Color(1, 1, 1, 1 - transitionCounter * (0.33f));
                }
            else if (transitionCounter <= 4.5f)
                {
                float yMultiplier = Mathf.Max(0, 4f - transitionCounter);
                RectTransform MenuBarRect = MenuBehaviour.current.transform.Find("Bar").gameObject.GetComponent<RectTransform>();
                MenuBarRect.localPosition = new Vector3(0, menuStartPosition.y + MenuBarRect.rect.size.y * yMultiplier, 0);
                }
            else
                {
                ObscurerOnOtherCanvas.gameObject.SetActive(false);
                transitionCounter = 0;
                isAfterInitializing = false;
                }
            transitionCounter += 0.1f;
            }

        if (hasTransitionStarted)
            {
            if (transitionCounter <= 4)
                {
                // Alpha rises 0 to 1 as the counter goes 0 to 2 and falls back to 0 at 4; at 1 it
                // is 0.5. The pack is swapped while the screen is fully covered.
                ObscurerOnOtherCanvas.GetComponent<Image>().color = new Color(1, 1, 1, 1 - Mathf.Abs((transitionCounter - 2) * 0.5f));

                if (transitionCounter >= 2
                    && PackTransform != null)
                    {
                    // The layout takes the pack's place in sibling order before the pack is
                    // destroyed; once it is gone the null check skips this on later frames.
                    PackLayout.SetSiblingIndex(PackTransform.GetSiblingIndex());
                    Destroy(PackTransform.gameObject);
                    }

                // While an ad video plays the counter stops, so the fade holds at its current
                // alpha.
                if (!AdsManager.isWatchingVideo)
                    {
                    transitionCounter += 0.1f;
                    }
                }
            else
                {
                ObscurerOnOtherCanvas.gameObject.SetActive(false);
                transitionCounter = 0;
                hasTransitionStarted = false;
                enabled = false;
                }
            }
        else if (hasReBuildStarted)
            {
            if (transitionCounter <= 4)
                {
                ObscurerOnOtherCanvas.GetComponent<Image>().color = new Color(1, 1, 1, 1 - Mathf.Abs((transitionCounter - 2) * 0.5f));

                if (transitionCounter >= 2)
                    {
                    // Evaluated every frame from 2 to 4. Each branch clears its flag before
                    // loading, so the scene is loaded only once. Lightning Rounds takes priority,
                    // then Store, then My Packs.
                    if (hasToReturnToLightningRounds)
                        {
                        hasToReturnToLightningRounds = false;
                        PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.LightningRounds;
                        SceneManager.LoadScene("PackStore");
                        }
                    else if (hasToReturnToPacksStore)
                        {
                        hasToReturnToPacksStore = false;
                        PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.Store;
                        SceneManager.LoadScene("PackStore");
                        }
                    else if (hasToReturnToMyPacks)
                        {
                        hasToReturnToMyPacks = false;
                        // An empty My Packs list would have nothing to show, so the store tab is
                        // opened instead.
                        if (Initializer.savedData.myPackIds.Count != 0)
                            {
                            PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.MyPacks;
                            }
                        else
                            {
                            PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.Store;
                            }
                        SceneManager.LoadScene("PackStore");
                        }
                    else if (PackLayout != null)
                        {
                        // Returning to the same screen puts the new pack where the layout was and
                        // destroys the layout.
                        PackTransform.SetSiblingIndex(PackLayout.GetSiblingIndex());
                        Destroy(PackLayout.gameObject);
                        }
                    }

                if (!AdsManager.isWatchingVideo)
                    {
                    transitionCounter += 0.1f;
                    }
                }
            else
                {
                ObscurerOnOtherCanvas.gameObject.SetActive(false);
                transitionCounter = 0;
                hasReBuildStarted = false;
                enabled = false;
                }
            }
        else if (hasSavedPackAnimationStarted)
            {
            // The counter stops only while an ad plays during the startup intro.
            if (!AdsManager.isWatchingVideo || !isAfterInitializing)
                {
                savedPackCounter += 0.1f;
                }
            // Text alpha is (5 - min(counter, 5)) * 0.2: 1 at 0, 0.5 at 2.5 and 0 from 5 on. The
            // reveal starts once the counter passes 10, about 100 frames.
            PackTransform.Find("SavedPackText").GetComponent<Text>().color = new Color(1, 1, 1, (5 - Mathf.Min(savedPackCounter, 5)) * (0.2f));

            if (savedPackCounter > 10)
                {
                PackTransform.gameObject.AddComponent<PackAnimationBehaviour>();
                enabled = false;
                }
            }
        }

    /// <summary>
    /// Called from the Discard and Save handlers after the pack is settled and saved. It resets the
    /// card list and begins the fade that Update completes.
    /// </summary>
    public void startReBuild()
        {
        // Measured before the list is cleared on the next line.
        bool isUserPack = packOpenedFUTCardInteractables.Count == 1;
        packOpenedFUTCardInteractables = new List<FUTCardInteractable>(); // Clear

        current.enabled = true;
        current.hasReBuildStarted = true;
        ObscurerOnOtherCanvas.gameObject.SetActive(true);

        // A new pack is built only when staying on this screen, and not for a one-card pack;
        // Update later puts it in place of the layout.
        if (!hasToReturnToPacksStore
            && !hasToReturnToLightningRounds
            && !hasToReturnToMyPacks
            && !isUserPack)
            {
            Transform newPack = Instantiate(Resources.Load<GameObject>("Prefabs/PackOpener/Pack")).transform;
            newPack.SetParent(PackLayout.parent);
            newPack.gameObject.name = "Pack";
            PackTransform.localScale = new Vector3(1, 1, 1);
            PackTransform.localPosition = new Vector3(0, 0, 0);
            PackTransform.SetSiblingIndex(Background.GetSiblingIndex());
            }

        if (Initializer.savedData.videoToShowToday > 0)
            {
            // The video button appears only when today's video allowance is left, the counter is
            // at one of these points and an ad is ready.
            if (packCounter == 5 || packCounter == 10 || packCounter == 15 || packCounter == 20)
                {
                if (PlayAd.IsReady && PackTransform != null)
                    {
                    Transform watchVideoButton = PackTransform.Find("WatchVideoButton");
                    watchVideoButton.gameObject.SetActive(true);
                    watchVideoButton.GetComponent<Button>().onClick.AddListener(delegate {
                        watchVideoButton.gameObject.SetActive(false);
                        PlayAd.showAd("rewardedVideo");
                        });
                    }
                }
            }
        }

    /// <summary>
    /// Called to reveal the opened cards, with packOpenedFUTCardInteractables already filled. It
    /// builds the new layout now and lets Update fade to it and destroy the pack.
    /// </summary>
    public void startTransition()
        {
        current.enabled = true;
        current.hasTransitionStarted = true;
        ObscurerOnOtherCanvas.gameObject.SetActive(true);

        // The new layout takes the name "PackLayout" so the properties find it after the old pack
        // is destroyed.
        Transform NewPackLayout = Instantiate(Resources.Load<GameObject>("Prefabs/PackOpener/PackLayout")).transform;
        NewPackLayout.SetParent(PackTransform.parent);
        NewPackLayout.gameObject.name = "PackLayout";
        PackLayout.localScale = new Vector3(1, 1, 1);
        PackLayout.localPosition = new Vector3(0, -8, 0);
        PackLayout.SetSiblingIndex(Background.GetSiblingIndex());

        foreach (FUTCardInteractable fci in packOpenedFUTCardInteractables)
            {
            Transform PackLayoutCard = Instantiate(Resources.Load<GameObject>("Prefabs/PackOpener/PackLayoutCard")).transform;
            PackLayoutCard.SetParent(NewPackLayout.Find("Layout"));
            PackLayoutCard.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            PackLayoutCard.localPosition = new Vector3(0, 0, 0);
            PackLayoutCard.GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = fci;

            // Tapping a card opens the preview for that card; fci is declared inside the foreach,
            // so each delegate keeps its own card.
            PackLayoutCard.GetComponent<Button>().onClick.AddListener(delegate { CardPreview.gameObject.SetActive(true); CardPreview.GetComponent<CardPreviewBehaviour>().FUTCardNormalBehaviour.FUTCardInteractable = fci; });

            // Cards whose id is not yet in the club get a "new" tag at a corner offset.
            if (!Initializer.savedData.myFutCardsIds.itemExistsInList(fci.FUTCard.Id))
                {
                Transform NewCardTag = Instantiate(Resources.Load<GameObject>("Prefabs/PackOpener/NewCardTag")).transform;
                NewCardTag.SetParent(PackLayoutCard);
                NewCardTag.localScale = new Vector3(1, 1, 1);
                NewCardTag.localPosition = new Vector3(300, 300, 0);
                }

            }

        // Forces layout to run now so the Layout rect has its real height before that height is
        // copied into preferredHeight.
        UnityEngine.Canvas.ForceUpdateCanvases();

        Transform LayoutRect = NewPackLayout.Find("Layout");
        LayoutRect.GetComponent<LayoutElement>().preferredHeight = LayoutRect.GetComponent<RectTransform>().rect.height;

        // Only duplicates pay out, for example owned cards worth 200 and 500 plus one new card
        // give 700. With 0 the Discard button is disabled and its coin label hidden.
        int coins = 0;
        foreach (FUTCardInteractable fci in packOpenedFUTCardInteractables)
            {
            if (Initializer.savedData.myFutCardsIds.itemExistsInList(fci.FUTCard.Id))
                {
                coins += fci.FUTCard.DiscardPrice;
                }
            }

        if (coins == 0)
            {
            PackLayoutButtons.Find("DiscardButton").Find("Coins").gameObject.SetActive(false);
            PackLayoutButtons.Find("DiscardButton").GetComponent<Button>().interactable = false;
            }
        else
            {
            PackLayoutButtons.Find("DiscardButton").Find("Coins").Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(coins);

            // Discard adds cards not yet owned to the club and pays each duplicate's DiscardPrice.
            // The sum is recomputed against the club at click time.
            PackLayoutButtons.Find("DiscardButton").GetComponent<Button>().onClick.AddListener(delegate
                {
                PackLayoutButtons.Find("DiscardButton").Find("Text").GetComponent<Text>().text = "DISCARDING";

                int discardedCoins = 0;

                foreach (FUTCardInteractable fci in packOpenedFUTCardInteractables)
                    {
                    if (!Initializer.savedData.myFutCardsIds.itemExistsInList(fci.FUTCard.Id))
                        {
                        Initializer.savedData.addFutCardToClub(fci.FUTCard);
                        }
                    else
                        {
                        discardedCoins += fci.FUTCard.DiscardPrice;
                        }
                    }

                // Clears the opened-pack record and removes the pack from the owned list before
                // packIdToOpen is reset, because Remove reads the old id.
                Initializer.savedData.packOpenedFUTCardIds = new List<int>();
                Initializer.savedData.packOpenedId = -1;
                Initializer.savedData.myPackIds.Remove(Initializer.savedData.packIdToOpen);

                int thisPackId = Initializer.savedData.packIdToOpen;
                Initializer.savedData.packIdToOpen = Initializer.savedData.standardPackId;

                // A pack bought from Lightning Rounds sends the player back there on the rebuild.
                if (Initializer.savedData.globalLRPurchasedPackId == thisPackId)
                    {
                    Initializer.savedData.globalLRPurchasedPackId = -1;
                    hasToReturnToLightningRounds = true;
                    }

                // Coins are added before the save so both are stored together.
                MenuBehaviour.Coins += discardedCoins;

                SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

                // Only standard packs advance the ad counter. Any other pack returns to My Packs,
                // since its next opening is not the standard pack.
                if (System.Array.Exists(Pack.standardPackIds, pId => pId == thisPackId))
                    {
                    packCounter++;
                    }
                else
                    {
                    hasToReturnToMyPacks = true;
                    }

                if (packCounter == 25)
                    {
                    packCounter = 0;
                    }

                startReBuild();
                });
            }

        // Save adds every card to the club, duplicates included, without paying coins. Apart from
        // that it settles the pack the same way Discard does.
        PackLayoutButtons.Find("SaveButton").GetComponent<Button>().onClick.AddListener(delegate
            {
            PackLayoutButtons.Find("SaveButton").Find("Text").GetComponent<Text>().text = "SAVING";

            foreach (FUTCardInteractable fci in packOpenedFUTCardInteractables)
                {
                Initializer.savedData.addFutCardToClub(fci.FUTCard);
                }

            Initializer.savedData.packOpenedFUTCardIds = new List<int>();
            Initializer.savedData.packOpenedId = -1;
            Initializer.savedData.myPackIds.Remove(Initializer.savedData.packIdToOpen);

            int thisPackId = Initializer.savedData.packIdToOpen;
            Initializer.savedData.packIdToOpen = Initializer.savedData.standardPackId;

            if (Initializer.savedData.globalLRPurchasedPackId == thisPackId)
                {
                Initializer.savedData.globalLRPurchasedPackId = -1;
                hasToReturnToLightningRounds = true;
                }

            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);

            if (System.Array.Exists(Pack.standardPackIds, pId => pId == thisPackId))
                {
                packCounter++;
                }
            else
                {
                hasToReturnToMyPacks = true;
                }

            if (packCounter == 25)
                {
                packCounter = 0;
                }

            startReBuild();
            });
        }
    }
