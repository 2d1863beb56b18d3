/*
 * Builds a pack-opening screen: on wake it picks the pack to open from saved data and generates
 * its cards, either by weighted random draws from the configured pack lists or by copying a fixed
 * content list, then sorts them by overall and publishes them to PackOpenerBehaviour. The tap
 * target stays disabled until that list is published, and PointerUp ignores taps while a draw
 * runs. A press and release on the trigger hides the navigation buttons, waits 15 frames, saves
 * the drawn card ids and the opened pack id, then adds PackAnimationBehaviour and destroys this
 * component. Start wires the pointer handlers, the pack art and two buttons that load the store
 * scene in different modes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the pack object and finds every child it drives by name, so the hierarchy must keep the
/// names used in the accessors below.
/// </summary>
public class PackBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set on PointerDown over the trigger and cleared on PointerExit and PointerUp; a release
    /// counts as a tap only if the press began on the trigger and the pointer never left it.
    /// </summary>
    bool isClicking = false;
    /// <summary>
    /// True from the start of openPack until its results are published; Awake starts a draw only
    /// while it is false, and PointerUp ignores taps while it is true.
    /// </summary>
    bool isOpeningPack = false;
    /// <summary>
    /// Handle of the draw coroutine started in Awake.
    /// </summary>
    Coroutine lastPackOpeningCoroutine;

    /// <summary>
    /// Each child accessor here runs transform.Find on every read and caches nothing, so a renamed
    /// or moved child makes it return null and its callers fail.
    /// </summary>
    Transform CardNormal {
        get {
            return transform.Find("CardNormal");
        }
    }

    Transform Lightning {
        get {
            return transform.Find("Lightning");
        }
    }

    /// <summary>
    /// Builds a new two-element array on every read; Start gives index 0 and 1 the first two
    /// sprites of the pack.
    /// </summary>
    Transform[] PackSides {
        get {
            return new Transform[] {
                transform.Find("PackSideA"),
                transform.Find("PackSideB")
            };
        }
    }

    Transform PackTrigger {
        get {
            return transform.Find("PackTrigger");
        }
    }

    Transform TouchText {
        get {
            return transform.Find("TouchText");
        }
    }

    Transform SavedPackText {
        get {
            return transform.Find("SavedPackText");
        }
    }

    Transform PackStoreButton
    {
        get
        {
            return transform.Find("PackStoreButton");
        }
    }

    Transform MyPacksButton
    {
        get
        {
            return transform.Find("MyPacksButton");
        }
    }

    Transform WatchVideoButton
    {
        get
        {
            return transform.Find("WatchVideoButton");
        }
    }

    Transform SavePackButton {
        get {
            return transform.Find("SavePackButton");
        }
    }

    /// <summary>
    /// The pointer handlers added in Start live in this component's triggers list, and enabling it
    /// decides whether taps are processed.
    /// </summary>
    EventTrigger PackEventTrigger {
        get {
            return PackTrigger.GetComponent<EventTrigger>();
        }
    }

    /// <summary>
    /// Runs before Start, so the cards are drawn before the pointer handlers exist; the trigger is
    /// switched off first and openPack switches it back on once the list is published.
    /// </summary>
    void Awake ()
    {
        PackEventTrigger.enabled = false;


        if (!isOpeningPack)
        {
            // A requested id found in Pack.standardPackIds is replaced by
            // savedData.standardPackId, but only while no opened card ids are saved; with saved
            // ids the requested id is kept.
            if (System.Array.Exists(Pack.standardPackIds, pId => pId == Initializer.savedData.packIdToOpen) && Initializer.savedData.packOpenedFUTCardIds.Count == 0)
                Initializer.savedData.packIdToOpen = Initializer.savedData.standardPackId;
            // StartCoroutine runs openPack up to its first yield at once, so every draw happens
            // inside this call; sorting and publishing follow one frame later.
            lastPackOpeningCoroutine = StartCoroutine(openPack(Pack.getById(Initializer.savedData.packIdToOpen)));
        }
    }

    /// <summary>
    /// Reads packIdToOpen after Awake may have rewritten it, so the art matches the pack that was
    /// actually drawn.
    /// </summary>
    void Start ()
    {
        // The pack must supply at least two sprites; indexes 0 and 1 go to the two sides.
        Sprite[] packSprites = Pack.getById(Initializer.savedData.packIdToOpen).Sprites;
        PackSides[0].GetComponent<Image>().sprite = packSprites[0];
        PackSides[1].GetComponent<Image>().sprite = packSprites[1];

        // The PointerEnter entry has an empty callback and changes nothing.
        EventTrigger.Entry firstEntry = new EventTrigger.Entry();
        firstEntry.eventID = EventTriggerType.PointerEnter;
        firstEntry.callback.AddListener((eventData) => { });
        PackEventTrigger.triggers.Add(firstEntry);

        EventTrigger.Entry secondEntry = new EventTrigger.Entry();
        secondEntry.eventID = EventTriggerType.PointerDown;
        // Marks a press on the trigger and tints it black at 25% alpha as press feedback.
        secondEntry.callback.AddListener((eventData) => { isClicking = true; PackTrigger.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.25f); });
        PackEventTrigger.triggers.Add(secondEntry);

        EventTrigger.Entry thirdEntry = new EventTrigger.Entry();
        thirdEntry.eventID = EventTriggerType.PointerExit;
        // Leaving the trigger cancels the press and clears the tint, so a later release is not
        // treated as a tap.
        thirdEntry.callback.AddListener((eventData) => { isClicking = false; PackTrigger.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f); });
        PackEventTrigger.triggers.Add(thirdEntry);

        EventTrigger.Entry fourthEntry = new EventTrigger.Entry();
        fourthEntry.eventID = EventTriggerType.PointerUp;
        // A release ends a tap only when isClicking is still set and no draw is running; the
        // store, my-packs and video buttons are then hidden and the hand-over coroutine starts.
        // Without a live press only the tint is cleared. isClicking is reset in every case.
        fourthEntry.callback.AddListener((eventData) => { if (isClicking) { if (!isOpeningPack) { PackStoreButton.gameObject.SetActive(false); MyPacksButton.gameObject.SetActive(false); WatchVideoButton.gameObject.SetActive(false); StartCoroutine(waitForTimeAndPack()); } } else { PackTrigger.GetComponent<Image>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f); } isClicking = false; });
        PackEventTrigger.triggers.Add(fourthEntry);

        // Uses the canvas rect width to pin both buttons to the side edges, 8 units inside, at
        // height 432; with a 1080-wide canvas the store button sits at x = -540 + 8 = -532 and the
        // my-packs button at x = 532.
        Vector2 canvasSizeDelta = PackOpenerBehaviour.current.Canvas.GetComponent<RectTransform>().rect.size;
        PackStoreButton.localPosition = new Vector3(canvasSizeDelta.x * -0.5f + 8.0f, 432.0f, 0.0f);
        MyPacksButton.localPosition = new Vector3(canvasSizeDelta.x * 0.5f - 8.0f, 432.0f, 0.0f);

        // Both buttons load the same PackStore scene; the static packsStoreMode set just before
        // decides which view it opens in.
        PackStoreButton.GetComponent<Button>().onClick.AddListener(()=>{ PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.Store; SceneManager.LoadScene("PackStore"); });
        MyPacksButton.GetComponent<Button>().onClick.AddListener(()=>{ PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.MyPacks; SceneManager.LoadScene("PackStore"); });
    }

    /// <summary>
    /// Fills a local list with the pack's cards and, one frame later, sorts it, publishes it to
    /// PackOpenerBehaviour.packOpenedFUTCardInteractables and re-enables the opener and the tap
    /// trigger. Store packs are drawn through chained extractListFUTCards calls; other packs copy
    /// pack.PackContent as it stands.
    /// </summary>
    public IEnumerator openPack (Pack pack)
    {
        this.isOpeningPack = true;

        // Integer ratio of normal-gold entries to special-gold entries, truncated: 610 and 40
        // entries give 15. The special odds below scale with it, so a higher ratio makes special
        // draws rarer.
        int normalWeightOnSpecials = Initializer.packListsCollection.getIndexesListByPackListType(PackListsCollector.PackListTypes.NormalGolds).Length /
            Initializer.packListsCollection.getIndexesListByPackListType(PackListsCollector.PackListTypes.SpecialGolds).Length;

        // The opener stays disabled while the list is built and is enabled again after it is
        // published.
        if (PackOpenerBehaviour.current != null)
            PackOpenerBehaviour.current.enabled = false;

        List<FUTCardInteractable> toReturn = new List<FUTCardInteractable>();

        // Each chances value N gives 1-in-N odds per extra card in extractListFUTCards, and 1
        // fills a draw straight to its cap. With 500 one icon turns up in 1 of 500 packs, and a
        // second needs another 1-in-500 hit.
        int iconsChances = 500;
        // With a ratio of 15 this is 300, so a 1-in-300 roll per special card.
        int specialsChances = 20 * normalWeightOnSpecials;

        // 33 divided by the TOTY list size, truncated: 11 entries give 3, which is 1-in-3 odds,
        // and 40 entries give 0. It stays 0 when the list is empty.
        int totyQuantity = Initializer.packListsCollection.getIndexesListByPackListType(PackListsCollector.PackListTypes.TOTY).Length;
        int totyRatio = 0;
        if (totyQuantity > 0)
            totyRatio = 33 / totyQuantity;

        // With a ratio of 15 this is 45, the 1-in-45 odds used by most promo packs below.
        int specialsOptimizedChances = 3 * normalWeightOnSpecials;

        // maxCards in every call below caps the whole pack so far, not that one list: a call stops
        // adding once toReturn reaches it. Calls therefore run rarest first, and the last one,
        // with chances 1 and pack.Size, fills the rest. Case 0 with size 12: if the icon hits, the
        // special draw adds nothing, normal golds bring the pack to 3, silvers to 6 and bronzes to
        // 12.
        if(pack.IsStorePack)
        {
            switch(pack.Id)
            {
                case 0: //S O Bronze
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances*2, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances*2, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.NormalGolds, 1, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.AllSilvers, 1, 6, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.AllBronzes, 1, pack.Size, toReturn);
                    break;
                // With no icon or special hit, exactly three rare golds come first and non-rare
                // golds fill the rest; a hit leaves room for two rare golds.
                case 1: //Iberic
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.NonRareGolds, 1, pack.Size, toReturn);
                    break;
                case 2: //France #103
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 3: //Ex River #108
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Specials, specialsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus82Normals, 1, pack.Size, toReturn);
                    break;
                // A chances-1 draw capped at 1 guarantees one Plus83Specials card first, so the
                // Icons draw can add at most one more card and the specials bring the total to at
                // most 3.
                case 4: //Platinum
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Specials, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                // One icon is guaranteed; the second Icons call can add up to two more at 1-in-500
                // each, specials fill up to 5 in total, and Plus83Normals complete the pack.
                case 5: //Gold Top
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Specials, specialsOptimizedChances, 5, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Normals, 1, pack.Size, toReturn);
                    break;
                case 6: //All Silvers
                    extractListFUTCards(PackListsCollector.PackListTypes.AllSilvers, 1, pack.Size, toReturn);
                    break;
                case 7: //All Bronzes
                    extractListFUTCards(PackListsCollector.PackListTypes.AllBronzes, 1, pack.Size, toReturn);
                    break;
                // Both calls cap at pack.Size: TOTS cards keep coming while successive 1-in-25
                // rolls succeed, and Plus86Normals fill the rest. Two TOTS cards need two hits in
                // a row, 1 in 625 packs.
                case 8: //86 TOTS Promise
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus86TOTSs, 25, pack.Size, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus86Normals, 1, pack.Size, toReturn);
                    break;
                // This and most cases below share one pattern: one guaranteed card from the promo
                // list, at most one more card from Icons because of the cap of 2, specials up to 3
                // in total, then RareGolds to pack.Size.
                case 9: //TOTG
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTGS, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 10: //Special Golds
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                // The first draw uses totyRatio, so unlike the promo packs the TOTY card is not
                // guaranteed; with 11 TOTY entries it lands in 1 of 3 packs.
                case 66: //TOTY
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTY, totyRatio, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Specials, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Normals, 1, pack.Size, toReturn);
                    break;
                case 67: //FUTMAS
                    extractListFUTCards(PackListsCollector.PackListTypes.FUTmas, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                // The TOTY roll here uses totyRatio * 3, 1-in-9 with 11 entries. The first three
                // draws share a cap of 1, so exactly one card from the TOTY, icon or chances-1
                // special draw ends up in the pack.
                case 68: //TOTY+
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTY, totyRatio * 3, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                // Same shape as case 68, with Plus83Specials as the chances-1 fallback when
                // neither the TOTY nor the icon roll hits.
                case 69: //TOTY++
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTY, totyRatio * 3, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus83Specials, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 70: //EUMOTM
                    extractListFUTCards(PackListsCollector.PackListTypes.EUMOTMs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 71: //MOTM
                    extractListFUTCards(PackListsCollector.PackListTypes.MOTMs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 72: //Summer OTW
                    extractListFUTCards(PackListsCollector.PackListTypes.SummerOTWs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 73: //Winter OTW
                    extractListFUTCards(PackListsCollector.PackListTypes.WinterOTWs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 74: //Heroes
                    extractListFUTCards(PackListsCollector.PackListTypes.Heroes, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 75: //ScarInfs
                    extractListFUTCards(PackListsCollector.PackListTypes.Screams, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 76: //PTGs
                    extractListFUTCards(PackListsCollector.PackListTypes.PTGs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 77: //RBEs
                    extractListFUTCards(PackListsCollector.PackListTypes.RatingRefreshes, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 78: //OTW
                    extractListFUTCards(PackListsCollector.PackListTypes.OTWs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                // The rare gold is capped at 1 total, so it is guaranteed only when neither the
                // icon nor the special roll hit; non-rare golds fill the rest.
                case 79: //Team #102
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.NonRareGolds, 1, pack.Size, toReturn);
                    break;
                case 80: //FUT Birthday
                    extractListFUTCards(PackListsCollector.PackListTypes.FUTBirthday, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 81: //St Patrick Day
                    extractListFUTCards(PackListsCollector.PackListTypes.StPatrick, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 82: //The Swap Market #104
                    extractListFUTCards(PackListsCollector.PackListTypes.Swap, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 83: //TOTS #106 Guaranteed 1 SPG
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSGolds, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 84: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSCGolds, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 85: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSENGs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 86: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSGERs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 87: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSFRAs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 88: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSESPs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 89: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSITAs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 90: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSUSAs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 91: //TOTS #106
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSEAs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 92: //86 TOTS Promo Top Tier
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus86TOTSs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 93: //The Midnight Sun #106 Silvers
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSSilvers, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSSilvers, specialsOptimizedChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.AllSilvers, 1, pack.Size, toReturn);
                    break;
                case 94: //The Midnight Sun #106 Bronzes
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSBronzes, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.TOTSBronzes, specialsOptimizedChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.AllBronzes, 1, pack.Size, toReturn);
                    break;
                // No special draw here: one 1-in-500 world cup icon roll, then WorldCup cards to
                // pack.Size.
                case 95: //World Cup
                    extractListFUTCards(PackListsCollector.PackListTypes.WorldCupIcons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.WorldCup, 1, pack.Size, toReturn);
                    break;
                case 96: //the big 8-6
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus86WorldCup, 1, pack.Size, toReturn);
                    break;
                case 97: //middle Icon
                    extractListFUTCards(PackListsCollector.PackListTypes.WorldCupIcons, iconsChances, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus82WorldCup, 1, pack.Size, toReturn);
                    break;
                // One world cup icon is guaranteed, up to two more come at 1-in-500 each, and
                // Plus82WorldCup fills the rest.
                case 98: //Icon Mania
                    extractListFUTCards(PackListsCollector.PackListTypes.WorldCupIcons, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.WorldCupIcons, iconsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Plus82WorldCup, 1, pack.Size, toReturn);
                    break;
                case 99: //Flashback
                    extractListFUTCards(PackListsCollector.PackListTypes.FOFs, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                case 100: //Futties
                    extractListFUTCards(PackListsCollector.PackListTypes.Futties, 1, 1, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsChances, 3, toReturn);
                    extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    break;
                // Ids 11 to 65 map onto consecutive PackListTypes values from TOTW1: id 11 gives
                // TOTW1 and id 14 the value three past it, so the enum members after TOTW1 must
                // stay in that order. Any other unmatched store id draws nothing and the pack
                // comes out empty.
                default: //TOTS
                    if(pack.Id >= 11 && pack.Id <= 65)
                    {
                        extractListFUTCards((PackListsCollector.PackListTypes)((int)PackListsCollector.PackListTypes.TOTW1 + pack.Id - 11), 1, 1, toReturn);
                        extractListFUTCards(PackListsCollector.PackListTypes.Icons, iconsChances, 2, toReturn);
                        extractListFUTCards(PackListsCollector.PackListTypes.SpecialGolds, specialsOptimizedChances, 3, toReturn);
                        extractListFUTCards(PackListsCollector.PackListTypes.RareGolds, 1, pack.Size, toReturn);
                    }
                    break;
            }
        }
        else
        {
            // Packs outside the store carry a fixed card list; each card is wrapped as it is, with
            // no random draw.
            foreach (FUTCard card in pack.PackContent)
                toReturn.Add(new FUTCardInteractable(null, card));
        }

        // Pauses one frame before publishing; until then the trigger and opener stay disabled.
        yield return null;

        // Sorts by Overall, highest first, since y is compared with x, so the best card leads the
        // list.
        toReturn.Sort(delegate (FUTCardInteractable x, FUTCardInteractable y) { return y.FUTCard.Overall.CompareTo(x.FUTCard.Overall); });

        // Publishes the finished list where waitForTimeAndPack and the opener read it.
        PackOpenerBehaviour.packOpenedFUTCardInteractables = toReturn;

        if (PackOpenerBehaviour.current != null)
            PackOpenerBehaviour.current.enabled = true;
        // Only from here can taps reach the PointerUp handler.
        PackEventTrigger.enabled = true;
        isOpeningPack = false;

        yield return null;
    }

    /// <summary>
    /// Adds between zero and maxCards minus toReturn.Count cards drawn from one pack list. The
    /// count is rolled first; each card then picks a player bio tag by weight, skipping tags whose
    /// player already has a card anywhere in toReturn, and then picks one card of that player from
    /// the list.
    /// </summary>
    public void extractListFUTCards (PackListsCollector.PackListTypes packListTypes, int chances, int maxCards, List<FUTCardInteractable> toReturn)
    {
        // cardIndexes point into futCardsCollection; weightListIndexes point into
        // playerBiosIdTagsCollection, whose tags carry the draw weights.
        int[] cardIndexes = Initializer.packListsCollection.getIndexesListByPackListType(packListTypes);
        int[] weightListIndexes = Initializer.packListsCollection.getChancesListByPackListType(packListTypes);
        int weightsSum = 0;
        // Total weight of every tag in the list, before exclusions.
        for (int t = 0; t < weightListIndexes.Length; t++)
            weightsSum += Initializer.playerBiosIdTagsCollection.list[weightListIndexes[t]].Weight;
        int totalFUTCards = 0;
        // Counts cards by repeated 1-in-chances rolls: the loop goes on while Random.Range(0,
        // chances) returns 0 and stops at the first miss or at the cap. With chances 1 the roll is
        // always 0, so it fills straight to the cap; with chances 45 one card needs one hit and
        // two need two in a row, 1 in 2025.
        for (; Random.Range(0, chances) == 0 && totalFUTCards + toReturn.Count < maxCards; totalFUTCards++) { }
        // Excluded weight ranges stored as {start, length} on the cumulative weight axis,
        // beginning with a zero-length entry at 0.
        List<long[]> toExclude = new List<long[]>(new long[][] { new long[2] });
        long previousValuesSum = 0;
        long runningWeightsSum = 0;
        for (int i = 0; i < totalFUTCards; i++)
        {
            // Rebuilds the exclusions from toReturn on each pass, so a card added by the previous
            // pass or by an earlier call blocks its player now.
            removeExistentsFromToReturn(ref toExclude, ref previousValuesSum, ref runningWeightsSum, weightListIndexes, chances, maxCards, toReturn);
            long totalToExclude = 0;
            foreach (long[] tti in toExclude)
                totalToExclude += tti[1];
            // Draws over the weight still available, the total weight minus every excluded length.
            float random = Random.Range(0f, (float)(weightsSum - totalToExclude));
            // Maps the roll back onto the full axis by walking ranges in start order and skipping
            // past each that starts at or below it. Weights A 10, B 5, C 20 with B excluded give a
            // roll in [0, 30); a roll of 12 passes B's start 10, becomes 17 and lands in C, while
            // a roll of 8 stops before B and stays in A.
            foreach (long[] incl in toExclude)
                if (random >= incl[0])
                    random += incl[1];
                else
                    break;
            IdTagsCollector.IdTag chosenTag = null;
            previousValuesSum = 0;
            runningWeightsSum = 0;
            // Finds the tag whose cumulative range from previousValuesSum up to runningWeightsSum
            // holds the mapped value; ranges follow the order of weightListIndexes.
            foreach (int j in weightListIndexes)
            {
                previousValuesSum = runningWeightsSum;
                IdTagsCollector.IdTag tag = Initializer.playerBiosIdTagsCollection.list[j];
                runningWeightsSum += tag.Weight;
                if (random < runningWeightsSum)
                {
                    // Inserts the chosen range at its position by start, keeping toExclude ordered
                    // as the walk above needs.
                    toExclude.Insert(toExclude.FindLastIndex(ii => ii[0] < previousValuesSum) + 1,
                        new long[] { previousValuesSum, runningWeightsSum - previousValuesSum });
                    chosenTag = tag;
                    break;
                }
            }
            FUTCard exportedPlayer = null;
            previousValuesSum = 0;
            runningWeightsSum = 0;
            // Collects every non-null card in this list that belongs to the chosen player.
            List<int> availableFUTCards = new List<int>();
            for (int f = 0; f < cardIndexes.Length; f++)
            {
                FUTCard futc = Initializer.futCardsCollection.list[cardIndexes[f]];
                if (futc != null)
                    if (futc.playerBioId == chosenTag.id)
                        availableFUTCards.Add(cardIndexes[f]);
            }
            // Tags of type 2 pick among the player's versions sorted by overall, lowest first: a
            // roll of 0 to 8, 9 in 15, takes the lowest, 9 to 13, 5 in 15, the second, and 14 the
            // third. With one version the lowest is taken; with two, any roll of 9 or more takes
            // the second. Other tags take one of the player's cards uniformly at random.
            if (chosenTag.type == 2)
            {
                availableFUTCards.Sort((int x, int y) => Initializer.futCardsCollection.list[x].overall.CompareTo(Initializer.futCardsCollection.list[y].overall));
                int versionRoll = Random.Range(0, 15);

                if (versionRoll < 9 || availableFUTCards.Count == 1)
                    exportedPlayer = Initializer.futCardsCollection.list[availableFUTCards[0]];
                else if (versionRoll < 14 || availableFUTCards.Count == 2)
                    exportedPlayer = Initializer.futCardsCollection.list[availableFUTCards[1]];
                else
                    exportedPlayer = Initializer.futCardsCollection.list[availableFUTCards[2]];
            }
            else
                exportedPlayer = Initializer.futCardsCollection.list[availableFUTCards[Random.Range(0, availableFUTCards.Count)]];
            // The card joins toReturn, so the next pass's exclusions cover its player.
            toReturn.Add(new FUTCardInteractable(null, exportedPlayer));
        }
    }

    /// <summary>
    /// Resets toExclude to its zero-length start entry and adds one {start, length} range for each
    /// tag whose player already has a card in toReturn. Ranges come out in the order of
    /// availableIdTags, which is ascending by start, the order the walk in extractListFUTCards
    /// relies on. The two sums are written back to the caller, which resets them before reuse.
    /// </summary>
    void removeExistentsFromToReturn(ref List<long[]> toExclude, ref long previousValuesSum, ref long weightsSum, int[] availableIdTags, int chances, int maxCards, List<FUTCardInteractable> toReturn)
    {
        toExclude = new List<long[]>(new long[][] { new long[2] });
        previousValuesSum = 0;
        weightsSum = 0;
        foreach (int i in availableIdTags)
        {
            // previousValuesSum holds this tag's start and weightsSum its end on the cumulative
            // axis.
            previousValuesSum = weightsSum;
            IdTagsCollector.IdTag tag = Initializer.playerBiosIdTagsCollection.list[i];
            weightsSum += tag.Weight;
            if (toReturn.Exists(fci => fci.FUTCard.playerBioId == tag.id))
                toExclude.Add(new long[] { previousValuesSum, weightsSum - previousValuesSum });
        }
    }

    /// <summary>
    /// Runs the hand-over after a tap: waits 15 frames, removes the tap target, saves the drawn
    /// cards and passes the object to PackAnimationBehaviour.
    /// </summary>
    public IEnumerator waitForTimeAndPack ()
    {
        int time = 0;
        // Counts frames, not seconds, so the delay depends on frame rate: 15 frames is 0.25 s at
        // 60 fps.
        while (time < 15)
        {
            time++;
            yield return null;
        }

        // Deactivating the trigger keeps further taps from starting a second hand-over.
        transform.Find("PackTrigger").gameObject.SetActive(false);

        // Stores the ids in the order of the published list, highest overall first.
        List<int> idsList = new List<int>();
        foreach(FUTCardInteractable fut in PackOpenerBehaviour.packOpenedFUTCardInteractables)
        {
            idsList.Add(fut.FUTCard.Id);
        }
        Initializer.savedData.packOpenedFUTCardIds = idsList;
        // Marks the requested pack as opened and writes the whole save data to its encrypted file
        // before the animation starts.
        Initializer.savedData.packOpenedId = Initializer.savedData.packIdToOpen;
        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);

        // PackAnimationBehaviour is added to the same object, and Destroy(this) removes only this
        // component, leaving the object and its children in place.
        gameObject.AddComponent<PackAnimationBehaviour>();

        Destroy(this);

        yield return null;
    }
}
