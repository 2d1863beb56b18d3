/*
 * Drives the transfer list screen in one of two modes, picked from TransferListBehaviour.mode: the
 * player's own listings or the players they target. Each rebuild runs as a coroutine that clears
 * the item rows and fetches the current time through a Timer. It then posts the identity strings
 * of open entries to the market server, folds the reply into the saved data, saves it encrypted
 * and instantiates one row prefab per entry under ItemsLayout. The bulk buttons pick their entries
 * by sibling position between a separator and its button, call the server, update and save the
 * saved data, and then start a new rebuild. The static timer, startTime and prevSecs are shared
 * state: refresh and refreshTimer reset them, while Update turns them into a whole-seconds count
 * and refetches the time once it passes 30.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;


/// <summary>
/// Awake stores each instance in current, overwriting any earlier one, so the static state below is
/// shared by whichever instance ran last.
/// </summary>
public class TransferListOverviewBehaviour : MonoBehaviour
{
    /// <summary>
    /// Last instance to run Awake; it is replaced, not cleared, when another one wakes.
    /// </summary>
    public static TransferListOverviewBehaviour current = null;
    /// <summary>
    /// Time fetched by the last successful refresh or refreshTimer; null until the first rebuild's
    /// fetch completes, so CurrentTimer must not be read before then.
    /// </summary>
    public static Timer timer;
    /// <summary>
    /// Realtime-since-startup value taken when timer was fetched; Update measures elapsed seconds
    /// from it.
    /// </summary>
    public static float startTime;
    /// <summary>
    /// Whole seconds since startTime, as of the last Update that did not return early; reset to 0
    /// with each new fetch.
    /// </summary>
    public static int prevSecs;
    /// <summary>
    /// Set for a single frame each time prevSecs changes; see Update.
    /// </summary>
    public static bool timeToRefresh;

    /// <summary>
    /// Handle of the running refresh, kept so reBuild can stop it before starting another and two
    /// rebuilds never interleave their row creation.
    /// </summary>
    Coroutine activeRefreshCoroutine;
    /// <summary>
    /// Non-null while refreshTimer runs; Update checks it so at most one time fetch is in flight.
    /// </summary>
    Coroutine activeTimerCoroutine;

    #region properties

    /// <summary>
    /// Builds a fresh Timer on every read by passing the fetched time string and prevSecs to the
    /// Timer constructor; timer must already be set.
    /// </summary>
    public static Timer CurrentTimer
    {
        get { return new Timer(timer.getTimerString(), prevSecs); }
    }
    /// <summary>
    /// Each of these getters calls Transform.Find on every access with no caching, so the names
    /// must match the hierarchy exactly; a renamed child makes the getter return null and its first
    /// use throw. The section separators and bulk buttons are looked up as direct children of
    /// ItemsLayout.
    /// </summary>
    public Transform TitleLayout
    {
        get { return transform.Find("TitleLayout"); }
    }
    public Transform ListRect
    {
        get { return transform.Find("ListRect"); }
    }
    public Transform ItemsRect
    {
        get { return ListRect.Find("ItemsRect"); }
    }
    public Transform ItemsLayout
    {
        get { return ItemsRect.Find("ItemsLayout"); }
    }
    public Transform ActiveItemsSeparator
    {
        get { return ItemsLayout.Find("ActiveItemsSeparator"); }
    }
    public Transform SoldItemsSeparator
    {
        get { return ItemsLayout.Find("SoldItemsSeparator"); }
    }
    public Transform SoldItemsRemoveAllButton
    {
        get { return ItemsLayout.Find("SoldItemsRemoveAllButton"); }
    }
    public Transform PurchasedItemsSeparator
    {
        get { return ItemsLayout.Find("PurchasedItemsSeparator"); }
    }
    public Transform PurchasedItemsStoreAllButton
    {
        get { return ItemsLayout.Find("PurchasedItemsStoreAllButton"); }
    }
    public Transform ExpiredItemsSeparator
    {
        get { return ItemsLayout.Find("ExpiredItemsSeparator"); }
    }
    public Transform ExpiredItemsRemoveAllButton
    {
        get { return ItemsLayout.Find("ExpiredItemsRemoveAllButton"); }
    }
    public Transform ListedItemsSeparator
    {
        get { return ItemsLayout.Find("ListedItemsSeparator"); }
    }
    public Transform ListedItemsStoreAllButton
    {
        get { return ItemsLayout.Find("ListedItemsStoreAllButton"); }
    }
    public Transform StatusText
    {
        get { return ItemsRect.Find("StatusText"); }
    }
    public Transform RefreshButton
    {
        get { return ListRect.Find("RefreshButton"); }
    }

    #endregion properties

    #region Unity methods

    /// <summary>
    /// Awake runs before Start, so current is set before the first rebuild begins.
    /// </summary>
    void Awake()
    {
        current = this;
    }

    void Start()
    {
        // Only the title changes by mode here; the list content is chosen per mode inside refresh.
        if (TransferListBehaviour.mode == TransferListBehaviour.Modes.TransferTargets)
        {
            var sprite = Resources.Load <Sprite>("Sprites/Target");

            TitleLayout.Find("Text").GetComponent<Text>().text = "TRANSFER TARGETS";
            TitleLayout.Find("Image0").GetComponent<Image>().sprite = sprite;
            TitleLayout.Find("Image1").GetComponent<Image>().sprite = sprite;
        }

        // The refresh button reuses reBuild, which cancels any rebuild still running; refresh
        // itself disables this button until it finishes.
        RefreshButton.GetComponent<Button>().onClick.AddListener
        (
            delegate
            {
                reBuild();
            }
        );
        reBuild();
    }

    /// <summary>
    /// Counts whole seconds since the last fetch and raises timeToRefresh for one frame when the
    /// count changes. Worked through: startTime 10.0 and realtime 11.3 give currSecs 1; prevSecs
    /// was 0, so the flag is set and prevSecs becomes 1. On the next frame the flag is cleared and
    /// the method returns before counting, so that frame also skips the 30-second check.
    /// </summary>
    void Update()
    {
        if (timeToRefresh)
        {
            timeToRefresh = false;
            return;
        }

        // The cast truncates toward zero, so 30.9 seconds counts as 30.
        var currSecs = (int) (Time.realtimeSinceStartup - startTime);
        if (prevSecs != currSecs)
        {
            timeToRefresh = true;
        }
        prevSecs = currSecs;

        // Past 30 seconds the time is fetched again. If that fetch fails, refreshTimer leaves
        // prevSecs above 30 and clears activeTimerCoroutine, so another fetch starts on the
        // following frame.
        if (prevSecs > 30 && null == activeTimerCoroutine)
        {
            activeTimerCoroutine = StartCoroutine (refreshTimer());
        }
    }

    #endregion Unity methods

    #region ways in

    /// <summary>
    /// Entry point for every rebuild: stops a refresh that is part-way through, so its rows and
    /// button wiring do not mix with the new run, then starts a new one. Coroutines that the
    /// stopped refresh started on its own, such as the time fetch, are not stopped by this.
    /// </summary>
    public void reBuild()
    {
        if (null != activeRefreshCoroutine)
        {
            StopCoroutine(activeRefreshCoroutine);
        }
        activeRefreshCoroutine = StartCoroutine(refresh());
    }

    #endregion ways in

    #region coroutines

    /// <summary>
    /// Rebuilds the visible list from saved data in the current mode, with the refresh button
    /// disabled until the end. Both modes first fetch the time; a failed fetch skips the server
    /// query and leads to a connection error message instead of rows, unless the saved list is
    /// empty.
    /// </summary>
    IEnumerator refresh()
    {
        // Only spawned rows are destroyed; separators and bulk buttons, whose names lack this
        // text, stay and are hidden below. Instantiated prefabs keep the prefab name plus a clone
        // suffix, which is why Contains is used.
        foreach (Transform child in ItemsLayout)
        {
            if (child.name.Contains("TransferListItem"))
            {
                Destroy(child.gameObject);
            }
        }
        ActiveItemsSeparator.gameObject.SetActive(false);
        SoldItemsSeparator.gameObject.SetActive(false);
        SoldItemsRemoveAllButton.gameObject.SetActive(false);
        PurchasedItemsSeparator.gameObject.SetActive(false);
        PurchasedItemsStoreAllButton.gameObject.SetActive(false);
        ExpiredItemsSeparator.gameObject.SetActive(false);
        ExpiredItemsRemoveAllButton.gameObject.SetActive(false);
        ListedItemsSeparator.gameObject.SetActive(false);
        ListedItemsStoreAllButton.gameObject.SetActive(false);
        RefreshButton.GetComponent<Button>().interactable = false;

        // Destroy takes effect at the end of the frame, so waiting one frame lets the old rows
        // leave the layout before new ones are added.
        yield return null;

        StatusText.gameObject.SetActive(true);
        // Cleared while loading; each branch below either sets a message or hides the text once
        // rows are built.
        StatusText.GetComponent<Text>().text = string.Empty;

        switch (TransferListBehaviour.mode)
        {
            case TransferListBehaviour.Modes.TransferList:
            {
                // A new Timer per rebuild; the loop waits until its fetch clears refreshing, and
                // only then are startTime and prevSecs reset so Update counts from the moment the
                // time arrived.
                timer = new Timer();
                StartCoroutine (timer.getCurrentTime());
                while (timer.refreshing)
                {
                    yield return null;
                }
                startTime = Time.realtimeSinceStartup;
                prevSecs = 0;

                // The server is queried only when the time is known and at least one created,
                // unclaimed slot holds a tag; otherwise the saved data is shown as it is.
                if (!timer.error && Array.Exists(Initializer.savedData.transferList.list, tlt => null != tlt && tlt.hasBeenCreated && !tlt.claimed && null != tlt.transferItemTag))
                {
                    // Identity strings are joined with ';' and no trailing separator: two tags A
                    // and B give "A;B", a single tag gives "A".
                    var listings = "";

                    var isMoreThanOne = false;
                    foreach(var transferListTag in Initializer.savedData.transferList.list)
                    {
                        if (null != transferListTag &&
                            transferListTag.hasBeenCreated && !transferListTag.claimed &&
                            null != transferListTag.transferItemTag)
                        {
                            if (isMoreThanOne)
                            {
                                listings += ";" + transferListTag.transferItemTag.getIdentityString();
                            }
                            else
                            {
                                listings += transferListTag.transferItemTag.getIdentityString();
                            }
                            isMoreThanOne = true;
                        }
                    }

                    WWWForm form = new WWWForm();
                    form.AddField("listings", listings);
                    form.AddField("updated", 1);
                    // Sent with updated set to 1; the code below treats the reply as a
                    // ';'-separated list of item records.
                    WWW w = new WWW(ServerData.editionUrl + "SearchCardsInMarket.php", form);
                    yield return w;

                    // On a network error the saved data is neither changed nor saved.
                    if (!string.IsNullOrEmpty(w.error))
                    {
                        print(w.error);
                        StatusText.GetComponent<Text>().text = "Connection error";
                    }
                    else
                    {
                        // Empty pieces, such as one after a trailing ';' or the whole of an empty
                        // reply, are dropped before parsing, so an empty reply changes nothing but
                        // still reaches the save.
                        var items = w.text.Split(';').ToList();
                        items.RemoveAll(string.IsNullOrEmpty);
                        foreach(var item in items)
                        {
                            // Each record is parsed into a TransferItemTag and handed to
                            // refreshTag.
                            Initializer.savedData.transferList.refreshTag(new TransferItemTag(item));
                        }
                        // Saved right after the merge, so the refreshed data is stored even if
                        // this rebuild is later stopped by reBuild.
                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    }
                }

                // Checked whether or not the server call happened.
                if (Initializer.savedData.transferList.isEmpty())
                {
                    StatusText.GetComponent<Text>().text = "No items in Transfer List";
                }
                else
                {
                    if (!timer.error)
                    {
                        StatusText.gameObject.SetActive(false);

                        var transferListItemPrefab = Resources.Load("Prefabs/TransferList/TransferListItem") as GameObject;
                        // Slots with a tag are sorted by their expiration timers through
                        // Timer.compare; slots without a tag are appended after them unsorted.
                        var filteredList = Array.FindAll<TransferList.TransferListTag>(
                                                   Initializer.savedData.transferList.list,
                                                   delegate(TransferList.TransferListTag tlt)
                                                   {
                                                       return null != tlt.transferItemTag;
                                                   }
                                               ).ToList();
                        filteredList.Sort
                        (
                            delegate (TransferList.TransferListTag x, TransferList.TransferListTag y)
                            {
                                return (x.transferItemTag.getExpirationTimer()).compare(
                                        (y.transferItemTag.getExpirationTimer()));
                            }
                        );
                        filteredList.AddRange(Array.FindAll<TransferList.TransferListTag>(
                                                  Initializer.savedData.transferList.list,
                                                  delegate(TransferList.TransferListTag tlt)
                                                  {
                                                      return null == tlt.transferItemTag;
                                                  }
                                              )
                              );
                        // Rows are created from the end of the list backwards, so the slots
                        // without a tag are instantiated first and the sorted slots follow in
                        // reverse compare order. Each new row becomes the last child of
                        // ItemsLayout and build receives its slot. Slots not yet created get no
                        // row.
                        for (var i = filteredList.Count - 1; 0 <= i; --i)
                        {
                            var transferListTag = filteredList [i];
                            if (null != transferListTag && transferListTag.hasBeenCreated)
                            {
                                var newItem = Instantiate(transferListItemPrefab).transform;
                                newItem.SetParent(ItemsLayout);
                                // SetParent keeps the world transform by default, so scale and
                                // position are reset to sit normally inside the layout.
                                newItem.localScale = new Vector3(1, 1, 1);
                                newItem.localPosition = new Vector3(0, 0, 0);

                                newItem.GetComponent<TransferListItemBehaviour>().build(transferListTag);
                            }
                        }
                    }
                    else
                    {
                        StatusText.GetComponent<Text>().text = "Connection error";
                    }

                    // Listeners are cleared before adding because refresh runs many times on the
                    // same buttons; without this each rebuild would add one more handler and a
                    // single click would start the coroutine once per past rebuild.
                    SoldItemsRemoveAllButton.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    // Each handler wired in this mode disables its own button and shows the menu
                    // blocker first; the coroutine it starts re-enables both when it ends.
                    SoldItemsRemoveAllButton.Find("Button").GetComponent<Button>().onClick.AddListener
                    (
                        delegate ()
                        {
                            SoldItemsRemoveAllButton.Find("Button").GetComponent<Button>().interactable = false;
                            MenuBehaviour.current.Blocker.gameObject.SetActive(true);
                            StartCoroutine (removeAllFromList(false));
                        }
                    );

                    // In list mode the expired section has two buttons: Button (1) relists every
                    // expired entry and Button stores them all; targets mode hides Button (1).
                    ExpiredItemsRemoveAllButton.Find("Button (1)").gameObject.SetActive(true);

                    ExpiredItemsRemoveAllButton.Find("Button (1)").GetComponent<Button>().onClick.RemoveAllListeners();
                    ExpiredItemsRemoveAllButton.Find("Button (1)").GetComponent<Button>().onClick.AddListener
                    (
                        delegate ()
                        {
                            ExpiredItemsRemoveAllButton.Find("Button (1)").GetComponent<Button>().interactable = false;
                            MenuBehaviour.current.Blocker.gameObject.SetActive(true);
                            // Removal with reInserting true chains into reinsertAllIntoMarket once
                            // the server confirms.
                            StartCoroutine (removeAllFromList(true));
                        }
                    );

                    ExpiredItemsRemoveAllButton.Find("Button").Find("Text").GetComponent<Text>().text = "STORE ALL";
                    ExpiredItemsRemoveAllButton.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    ExpiredItemsRemoveAllButton.Find("Button").GetComponent<Button>().onClick.AddListener
                    (
                        delegate ()
                        {
                            ExpiredItemsRemoveAllButton.Find("Button").GetComponent<Button>().interactable = false;
                            MenuBehaviour.current.Blocker.gameObject.SetActive(true);
                            // sendAllToDuplicates(true) first removes the listings from the market
                            // server, then moves the cards into the club.
                            StartCoroutine (sendAllToDuplicates(true));
                        }
                    );

                    ListedItemsStoreAllButton.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    ListedItemsStoreAllButton.Find("Button").GetComponent<Button>().onClick.AddListener
                    (
                        delegate ()
                        {
                            ListedItemsStoreAllButton.Find("Button").GetComponent<Button>().interactable = false;
                            MenuBehaviour.current.Blocker.gameObject.SetActive(true);
                            // Listed rows are moved to the club locally, without a server call.
                            StartCoroutine (sendAllToDuplicates(false));
                        }
                    );
                }
                break;
            }
            case TransferListBehaviour.Modes.TransferTargets:
            {
                // Same time fetch and count reset as in list mode.
                timer = new Timer();
                StartCoroutine (timer.getCurrentTime());
                while (timer.refreshing)
                {
                    yield return null;
                }
                startTime = Time.realtimeSinceStartup;
                prevSecs = 0;

                // Queried only when the time is known and at least one target is unclaimed.
                if (!timer.error && Initializer.savedData.transferTargetsList.list.Exists(ttt => !ttt.claimed))
                {
                    var listings = "";
                    var isMoreThanOne = false;
                    foreach(var ttt in Initializer.savedData.transferTargetsList.list)
                    {
                        if (!ttt.claimed)
                        {
                            if (isMoreThanOne)
                            {
                                listings += ";" + ttt.transferItemTag.getIdentityString();
                            }
                            else
                            {
                                listings += ttt.transferItemTag.getIdentityString();
                            }
                            isMoreThanOne = true;
                        }
                    }

                    WWWForm form = new WWWForm();
                    form.AddField("listings", listings);
                    form.AddField("updated", 1);
                    WWW w = new WWW(ServerData.editionUrl + "SearchCardsInMarket.php", form);
                    yield return w;

                    if (!string.IsNullOrEmpty(w.error))
                    {
                        print(w.error);
                        StatusText.GetComponent<Text>().text = "Connection error";
                    }
                    else
                    {
                        // Parsing of the reply is left to refreshTags, which also receives the
                        // fetched timer.
                        Initializer.savedData.transferTargetsList.refreshTags (w.text, timer);

                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    }
                }

                // An empty list takes priority over a time error; rows are built only when both
                // checks pass.
                if (Initializer.savedData.transferTargetsList.isEmpty())
                {
                    StatusText.GetComponent<Text>().text = "No items in Transfer Targets";
                }
                else if (timer.error)
                {
                    StatusText.GetComponent<Text>().text = "Connection error";
                }
                else
                {
                    StatusText.gameObject.SetActive(false);

                    var transferListItemPrefab = Resources.Load("Prefabs/TransferList/TransferListItem") as GameObject;
                    // FindAll with an always-true predicate returns a new list, so the sort below
                    // orders only this copy and not the saved targets.
                    var filteredList = Initializer.savedData.transferTargetsList.list.FindAll(
                                               delegate(TransferTargetsList.TransferTargetTag ttt)
                                               {
                                                   return true;
                                               }
                                           );
                    filteredList.Sort
                    (
                        delegate (TransferTargetsList.TransferTargetTag x, TransferTargetsList.TransferTargetTag y)
                        {
                            return (x.transferItemTag.getExpirationTimer()).compare(
                                    (y.transferItemTag.getExpirationTimer()));
                        }
                    );
                    // Built back to front as in list mode; every target gets a row, with no
                    // created-flag check.
                    for (var i = filteredList.Count - 1; 0 <= i; --i)
                    {
                        var transferTargetTag = filteredList [i];
                        var newItem = Instantiate(transferListItemPrefab).transform;
                        newItem.SetParent(ItemsLayout);
                        newItem.localScale = new Vector3(1, 1, 1);
                        newItem.localPosition = new Vector3(0, 0, 0);

                        newItem.GetComponent<TransferListItemBehaviour>().build(transferTargetTag);
                    }
                }

                // Purchased targets go to the club through sendAllToClub, which waits for the
                // server to confirm first.
                PurchasedItemsStoreAllButton.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                PurchasedItemsStoreAllButton.Find("Button").GetComponent<Button>().onClick.AddListener
                (
                    delegate ()
                    {
                        PurchasedItemsStoreAllButton.Find("Button").GetComponent<Button>().interactable = false;
                        MenuBehaviour.current.Blocker.gameObject.SetActive(true);
                        StartCoroutine (sendAllToClub());
                    }
                );

                // Relisting is not offered for targets, so only the single expired button stays
                // visible.
                ExpiredItemsRemoveAllButton.Find("Button (1)").gameObject.SetActive(false);

                ExpiredItemsRemoveAllButton.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                ExpiredItemsRemoveAllButton.Find("Button").GetComponent<Button>().onClick.AddListener
                (
                    delegate ()
                    {
                        // Expired targets are dropped locally without a server call. A row counts
                        // as expired when its sibling index lies strictly between the expired
                        // separator and its button: with the separator at 5 and the button at 9,
                        // rows at 6, 7 and 8 are removed. Saving and the rebuild follow the loop.
                        foreach(Transform child in ItemsLayout)
                        {
                            if (ExpiredItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                                ExpiredItemsRemoveAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                                null != child.GetComponent<TransferListItemBehaviour>())
                            {
                                Initializer.savedData.transferTargetsList.remove(
                                    child.GetComponent<TransferListItemBehaviour>().TransferTargetTag.transferItemTag);
                            }
                        }
                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                        reBuild();
                    }
                );

                // In targets mode the listed section is relabelled for targeted items and its
                // button removes them instead of storing them.
                ListedItemsSeparator.Find("Text").GetComponent<Text>().text = "TARGETED ITEMS";
                ListedItemsStoreAllButton.Find("Button").Find("Text").GetComponent<Text>().text = "REMOVE ALL";
                ListedItemsStoreAllButton.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                ListedItemsStoreAllButton.Find("Button").GetComponent<Button>().onClick.AddListener
                (
                    delegate ()
                    {
                        // Same sibling-window selection, bounded by the listed separator and its
                        // button.
                        foreach(Transform child in ItemsLayout)
                        {
                            if (ListedItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                                ListedItemsStoreAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                                null != child.GetComponent<TransferListItemBehaviour>())
                            {
                                Initializer.savedData.transferTargetsList.remove(
                                    child.GetComponent<TransferListItemBehaviour>().TransferTargetTag.transferItemTag);
                            }
                        }
                        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                        reBuild();
                    }
                );
                break;
            }
        }

        // Reached in both modes whatever the outcome, so the refresh button is usable again once
        // rows are in place. A refresh stopped by reBuild never gets here, but the one that
        // replaced it does.
        RefreshButton.GetComponent<Button>().interactable = true;

        yield return null;
    }

    /// <summary>
    /// Fetches the time into a separate Timer so a failed fetch leaves the shared timer and its
    /// count untouched; success swaps it in and restarts the seconds count from now.
    /// </summary>
    public IEnumerator refreshTimer()
    {
        var refreshedTimer = new Timer();
        StartCoroutine (refreshedTimer.getCurrentTime());
        while (refreshedTimer.refreshing)
        {
            yield return null;
        }

        if (!refreshedTimer.error)
        {
            timer = refreshedTimer;
            startTime = Time.realtimeSinceStartup;
            prevSecs = 0;
        }

        // Cleared on both outcomes, letting Update start the next fetch once prevSecs is again
        // above 30.
        activeTimerCoroutine = null;
    }

    /// <summary>
    /// Relists the expired entries after removeAllFromList has removed them from the server. A
    /// fresh time is needed to compute new expiration times; if the fetch fails it only opens the
    /// message panel and releases the controls.
    /// </summary>
    public IEnumerator reinsertAllIntoMarket()
    {
        // This local timer hides the static one, so the shared timer and its count are not touched
        // here.
        var timer = new Timer();
        StartCoroutine (timer.getCurrentTime());
        while (timer.refreshing)
        {
            yield return null;
        }

        if (!timer.error)
        {
            var tltsList = new List <TransferList.TransferListTag>();
            var futCardsList = new List <FUTCard>();

            // Collected from the rows still on screen; removeAllFromList skips its own rebuild
            // when it chains here, so these are the same rows it just sent.
            foreach (Transform child in ItemsLayout)
            {
                if (ExpiredItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                    ExpiredItemsRemoveAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                    null != child.GetComponent<TransferListItemBehaviour>())
                {
                    var tlt = child.GetComponent<TransferListItemBehaviour>().TransferListTag;
                    tltsList.Add(tlt);
                }
            }

            var rows = "";

            var isMoreThanOne = false;
            foreach(var transferListTag in tltsList)
            {
                var transferItemTag = transferListTag.transferItemTag;
                var futCard = Initializer.futCardsCollection.getItemById(transferListTag.transferItemTag.fut_card_id);
                futCardsList.Add(futCard);
                // The new expiration is built from the fetched time at hour precision and the
                // listing's own duration.
                var newExpirationTimer = new Timer(timer, Timer.Precision.Hour, transferItemTag.duration);

                if (isMoreThanOne)
                {
                    rows += ";";
                }

                // Each row is eleven '/'-separated fields: slot id, the FUTCard, card and role
                // ids, nation, league and club ids, start price, buy-now price, duration and new
                // expiration. Rows are joined with ';' and no trailing separator, so two entries
                // give "row1;row2".
                rows += transferListTag.id.ToString()                                 + "/"                        +
                             futCard.id.ToString()                                            + "/"                        +
                             futCard.Card.Id.ToString()                                       + "/"                        +
                             futCard.Role.Id.ToString()                                       + "/"                        +
                             futCard.PlayerBio.nationId.ToString()                            + "/"                        +
                             futCard.leagueId.ToString()                                      + "/"                        +
                             futCard.clubId.ToString()                                        + "/"                        +
                             transferItemTag.start_price.ToString()                           + "/"                        +
                             transferItemTag.buy_now_price.ToString()                         + "/"                        +
                             transferItemTag.duration.ToString()                              + "/"                        +
                             newExpirationTimer.getTimerString();
                isMoreThanOne = true;
            }

            WWWForm form = new WWWForm();
            // The owner device id is sent alongside the rows.
            form.AddField("owner_device_id", Initializer.savedData.deviceId);
            form.AddField("rows", rows);
            WWW w = new WWW(ServerData.editionUrl + "InsertIntoMarket.php", form);
            yield return w;

            if (!string.IsNullOrEmpty(w.error))
            {
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
            }
            else
            {
                // Only the exact reply DONE counts as success; anything else, including an empty
                // reply, opens the message panel and leaves saved data unchanged.
                if (w.text == "DONE")
                {
                    foreach(var tlt in tltsList)
                    {
                        // Each slot is cleared and then refreshed with a new tag that copies the
                        // prices and duration, sets transfer_list_index to the slot id and carries
                        // an expiration computed from the same inputs as in the request.
                        var transferItemTag = new TransferItemTag();
                        var futCard = Initializer.futCardsCollection.getItemById(tlt.transferItemTag.fut_card_id);
                        var newExpirationTimer = new Timer(timer, Timer.Precision.Hour, tlt.transferItemTag.duration);
                        transferItemTag.owner_device_id = Initializer.savedData.deviceId;
                        transferItemTag.transfer_list_index = tlt.id;
                        transferItemTag.fut_card_id = futCard.id;
                        transferItemTag.card_id = futCard.Card.Id;
                        transferItemTag.role_id = futCard.Role.Id;
                        transferItemTag.nation_id = futCard.PlayerBio.nationId;
                        transferItemTag.league_id = futCard.leagueId;
                        transferItemTag.club_id = futCard.clubId;
                        transferItemTag.start_price = tlt.transferItemTag.start_price;
                        transferItemTag.buy_now_price = tlt.transferItemTag.buy_now_price;
                        transferItemTag.duration = tlt.transferItemTag.duration;
                        transferItemTag.expiration_time = newExpirationTimer.getTimerString();
                        Initializer.savedData.transferList.clear(tlt);
                        Initializer.savedData.transferList.refreshTag (transferItemTag);
                    }
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                }
                else
                {
                    TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
                }
            }

            // Waits a frame before rebuilding; reBuild runs on both server outcomes as long as the
            // time fetch succeeded.
            yield return null;

            reBuild();
        }
        else
        {
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
        }
        // Re-enabled on every path, ending the lock taken by the relist button's handler.
        ExpiredItemsRemoveAllButton.Find("Button (1)").GetComponent<Button>().interactable = true;
        MenuBehaviour.current.Blocker.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Removes the listings in one section from the market server: the expired section when
    /// reInserting, the sold section otherwise. If no rows sit in the section the request still
    /// goes out with an empty listings field.
    /// </summary>
    public IEnumerator removeAllFromList(bool reInserting)
    {
        var tltsList = new List <TransferList.TransferListTag>();

        foreach (Transform child in ItemsLayout)
        {
            if (reInserting)
            {
                if (ExpiredItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                    ExpiredItemsRemoveAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                    null != child.GetComponent<TransferListItemBehaviour>())
                {
                    var tlt = child.GetComponent<TransferListItemBehaviour>().TransferListTag;
                    tltsList.Add(tlt);
                }
            }
            else
            {
                if (SoldItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                    SoldItemsRemoveAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                    null != child.GetComponent<TransferListItemBehaviour>())
                {
                    var tlt = child.GetComponent<TransferListItemBehaviour>().TransferListTag;
                    tltsList.Add(tlt);
                }
            }
        }

        var listings = "";

        var isMoreThanOne = false;
        foreach(var transferListTag in tltsList)
        {
            if (isMoreThanOne)
            {
                listings += ";";
            }
            listings += transferListTag.transferItemTag.getIdentityString();
            isMoreThanOne = true;
        }

        WWWForm form = new WWWForm();
        form.AddField("listings", listings);
        WWW w = new WWW(ServerData.editionUrl + "RemoveFromList.php", form);
        yield return w;

        var done = false;
        if (!string.IsNullOrEmpty(w.error))
        {
            print(w.error);
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
        }
        else
        {
            // On DONE, sold entries are removed from saved data, while expired ones stay because
            // reinsertAllIntoMarket clears and refills their slots; the save happens in both
            // cases.
            if (w.text == "DONE")
            {
                if (!reInserting)
                {
                    foreach(var tlt in tltsList)
                    {
                        Initializer.savedData.transferList.remove(tlt);
                    }
                }
                SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                done = true;
            }
            else
            {
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
            }
        }

        yield return null;

        // A confirmed relist hands off to reinsertAllIntoMarket, which rebuilds and releases the
        // button and blocker itself, so the blocker stays shown until the relist finishes. Any
        // other outcome rebuilds and releases them here.
        if (done && reInserting)
        {
            StartCoroutine (reinsertAllIntoMarket());
        }
        else
        {
            reBuild();
            if (reInserting)
            {
                ExpiredItemsRemoveAllButton.Find("Button (1)").GetComponent<Button>().interactable = true;
            }
            else
            {
                SoldItemsRemoveAllButton.Find("Button").GetComponent<Button>().interactable = true;
            }
            MenuBehaviour.current.Blocker.gameObject.SetActive(false);
        }

        yield return null;
    }

    /// <summary>
    /// Moves a section's cards into the club and drops their slots from the transfer list. Expired
    /// entries are first removed from the market server and only moved on DONE; listed entries are
    /// moved locally without a request. The card id comes from the slot's item tag for expired
    /// entries and from the slot's futCardId for listed ones.
    /// </summary>
    public IEnumerator sendAllToDuplicates(bool isExpired)
    {
        var tltsList = new List <TransferList.TransferListTag>();
        var futCardsList = new List <FUTCard>();

        foreach (Transform child in ItemsLayout)
        {
            if (isExpired)
            {
                if (ExpiredItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                    ExpiredItemsRemoveAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                    null != child.GetComponent<TransferListItemBehaviour>())
                {
                    var tlt = child.GetComponent<TransferListItemBehaviour>().TransferListTag;
                    tltsList.Add(tlt);
                    futCardsList.Add(Initializer.futCardsCollection.getItemById(tlt.transferItemTag.fut_card_id));
                }
            }
            else
            {
                if (ListedItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                    ListedItemsStoreAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                    null != child.GetComponent<TransferListItemBehaviour>())
                {
                    var tlt = child.GetComponent<TransferListItemBehaviour>().TransferListTag;
                    tltsList.Add(tlt);
                    futCardsList.Add(Initializer.futCardsCollection.getItemById(tlt.futCardId));
                }
            }
        }

        if (isExpired)
        {
            var listings = "";

            var isMoreThanOne = false;
            foreach(var transferListTag in tltsList)
            {
                if (isMoreThanOne)
                {
                    listings += ";";
                }
                listings += transferListTag.transferItemTag.getIdentityString();
                isMoreThanOne = true;
            }

            WWWForm form = new WWWForm();
            form.AddField("listings", listings);
            WWW w = new WWW(ServerData.editionUrl + "RemoveFromList.php", form);
            yield return w;

            if (!string.IsNullOrEmpty(w.error))
            {
                print(w.error);
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
            }
            else
            {
                if (w.text == "DONE")
                {
                    // Cards are added before slots are removed; both lists were filled in the same
                    // order from the same rows.
                    foreach(var futCard in futCardsList)
                    {
                        Initializer.savedData.addFutCardToClub(futCard);
                    }
                    foreach(var tlt in tltsList)
                    {
                        Initializer.savedData.transferList.remove(tlt);
                    }
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                }
                else
                {
                    TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
                }
            }
        }
        else
        {
            foreach(var futCard in futCardsList)
            {
                Initializer.savedData.addFutCardToClub(futCard);
            }
            foreach(var tlt in tltsList)
            {
                Initializer.savedData.transferList.remove(tlt);
            }
            SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
        }

        // Rebuild and release run whatever the server answered; StartCoroutine runs the rebuild up
        // to its first yield right away, so the old rows are already marked for destruction before
        // the button is re-enabled.
        reBuild();
        if (isExpired)
        {
            ExpiredItemsRemoveAllButton.Find("Button").GetComponent<Button>().interactable = true;
        }
        else
        {
            ListedItemsStoreAllButton.Find("Button").GetComponent<Button>().interactable = true;
        }
        MenuBehaviour.current.Blocker.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Stores every purchased target in the club: sends their identities with buyer set to 1 to the
    /// removal endpoint and, only on DONE, adds the cards to the club and deletes the targets from
    /// the saved list before saving.
    /// </summary>
    public IEnumerator sendAllToClub()
    {
        var tttsList = new List <TransferTargetsList.TransferTargetTag>();
        var futCardsList = new List <FUTCard>();

        foreach (Transform child in ItemsLayout)
        {
            if (PurchasedItemsSeparator.GetSiblingIndex() <  child.GetSiblingIndex() &&
                PurchasedItemsStoreAllButton.GetSiblingIndex() > child.GetSiblingIndex() &&
                null != child.GetComponent<TransferListItemBehaviour>())
            {
                var ttt = child.GetComponent<TransferListItemBehaviour>().TransferTargetTag;
                tttsList.Add(ttt);
                futCardsList.Add(Initializer.futCardsCollection.getItemById(ttt.transferItemTag.fut_card_id));
            }
        }

        var listings = "";

        var isMoreThanOne = false;
        foreach(var ttt in tttsList)
        {
            if (isMoreThanOne)
            {
                listings += ";";
            }
            listings += ttt.transferItemTag.getIdentityString();
            isMoreThanOne = true;
        }

        WWWForm form = new WWWForm();
        form.AddField("listings", listings);
        form.AddField("buyer", 1);
        WWW w = new WWW(ServerData.editionUrl + "RemoveFromList.php", form);
        yield return w;

        if (!string.IsNullOrEmpty(w.error))
        {
            print(w.error);
            TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
        }
        else
        {
            if (w.text == "DONE")
            {
                foreach(var futCard in futCardsList)
                {
                    Initializer.savedData.addFutCardToClub(futCard);
                }
                foreach(var ttt in tttsList)
                {
                    Initializer.savedData.transferTargetsList.list.Remove(ttt);
                }
                SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
            }
            else
            {
                TransferListBehaviour.current.TransferListMessageBackgroundBehaviour.open (0);
            }
        }

        // Rebuilds and releases the button and blocker on every outcome.
        reBuild();
        PurchasedItemsStoreAllButton.Find("Button").GetComponent<Button>().interactable = true;
        MenuBehaviour.current.Blocker.gameObject.SetActive(false);

        yield return null;
    }

    #endregion coroutines
}
