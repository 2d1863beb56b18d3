/*
 * Builds the pack store screen in one of three modes (store packs, the player's owned packs, or
 * timed lightning-round offers fetched from the server) and fills a scroll layout with one element
 * per pack. Start and every refresh run refreshPacksScrollRect, which clears the old elements,
 * picks the packs for the static packsStoreMode, and instantiates elements a frame apart.
 * Lightning rounds are handled by checkLightningRounds instead: it downloads rows, gets the
 * current time, filters and orders the rows, and builds elements with round data. The static mode,
 * the static current instance and the shared timer are read by the element components as they
 * build.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PacksStoreBehaviour : MonoBehaviour
{
    /// <summary>
    /// Filled in by checkLightningRounds once the current time has been fetched; elements read it
    /// through current to show how much time a round has left, so it must be set before any round
    /// element is built.
    /// </summary>
    public Timer timer;
    /// <summary>
    /// One inner list per server row, split on '/'; by the way they are used, column 0 is the round
    /// id, 1 the pack id, 2 the global flag, 3 the discount, 4 the quantity, 5 the start time and 6
    /// the end time.
    /// </summary>
    public List<List<string>> lightningRoundsStrings;

    /// <summary>
    /// Holds the refresh run started by refresh, so the next refresh can stop it before starting
    /// another.
    /// </summary>
    public Coroutine activeCoroutine;

    /// <summary>
    /// Static, so the chosen mode survives reloading the scene; elements also read it in build to
    /// decide between price and owned quantity.
    /// </summary>
    public static PacksStoreModes packsStoreMode = PacksStoreModes.Store;

    /// <summary>
    /// Set in Awake so elements and other screens can reach the live store, its timer and its
    /// message background.
    /// </summary>
    public static PacksStoreBehaviour current;

    public enum PacksStoreModes
    {
        Store, LightningRounds, MyPacks
    }

    /// <summary>
    /// Each of these properties runs Find on every access, so the child names must match the
    /// hierarchy exactly; a missing child gives null and the next chained Find throws.
    /// </summary>
    public Transform Canvas { get { return this.transform.Find("Canvas"); } }
    public Transform Background { get { return this.Canvas.Find("Background"); } }
    public Transform Layout { get { return this.Canvas.Find("Layout"); } }
    public Transform WatchVideoButton { get { return this.Layout.Find("WatchVideoButton"); } }
    public Transform Buttons { get { return this.Layout.Find("Buttons"); } }
    public Transform StorePacksButton { get { return this.Buttons.Find("StorePacksButton"); } }
    public Transform LightningRoundsButton { get { return this.Buttons.Find("LightningRoundsButton"); } }
    public Transform MyPacksText { get { return this.Buttons.Find("MyPacksText"); } }
    public Transform PacksScrollRect { get { return this.Layout.Find("PacksScrollRect"); } }
    public Transform PacksLayout { get { return this.PacksScrollRect.Find("PacksLayout"); } }
    public Transform NoPacksText { get { return this.PacksScrollRect.Find("NoPacksText"); } }
    public Transform MessageBackground { get { return this.Canvas.Find("MessageBackground"); } }

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        this.refreshVideoStuff();

        this.StartCoroutine(this.refreshPacksScrollRect());

        MenuBehaviour.setBackButtonActive(true);

        if (PacksStoreMessageBackgroundBehaviour.isReviewToShow)
        {
            // The flag is cleared before opening, so the review message appears only once and not
            // on every return to this scene.
            PacksStoreMessageBackgroundBehaviour.isReviewToShow = false;
            MessageBackground.GetComponent<PacksStoreMessageBackgroundBehaviour>().open();
        }
    }

    void Update()
    {
        // Unity reports the Android back button as Escape, so it also leaves the store.
        if (Input.GetKeyDown(KeyCode.Escape))
               PacksStoreBehaviour.escapeInstruction();

        // Only ever turns the button on, so it becomes usable as soon as an ad finishes loading;
        // turning it off is done by refreshVideoStuff and its click handler.
        if (!this.WatchVideoButton.GetComponent<Button>().interactable && PlayAd.IsReady && Initializer.savedData.videoToShowToday > 0)
            this.WatchVideoButton.GetComponent<Button>().interactable = true;
    }

    public static void escapeInstruction()
    {
        SceneManager.LoadScene("PackOpener");
    }

    IEnumerator refreshPacksScrollRect()
    {
        // Listeners are cleared so repeated refreshes do not stack handlers; they are added again
        // only at the end, so the mode buttons do nothing while the list is being built.
        this.StorePacksButton.GetComponent<Button>().onClick.RemoveAllListeners();
        this.LightningRoundsButton.GetComponent<Button>().onClick.RemoveAllListeners();

        foreach (Transform child in this.PacksLayout)
            Destroy(child.gameObject);
        // Destroy takes effect at the end of the frame, so waiting one frame lets the old elements
        // leave the layout before new ones are added.
        yield return null;
        List<Pack> packList = new List<Pack>();
        if (packsStoreMode == PacksStoreModes.MyPacks)
        {
            if (Initializer.savedData.myPackIds.Count > 0)
                this.NoPacksText.gameObject.SetActive(false);
            else
            {
                this.NoPacksText.gameObject.SetActive(true);
                this.NoPacksText.GetComponent<Text>().text = "There aren't any packs";
            }
            // Duplicate ids in myPackIds collapse into a single element; the element itself shows
            // how many copies are owned.
            foreach (int id in Initializer.savedData.myPackIds)
            {
                if (!packList.Exists(p => p.Id == id))
                    packList.Add(Pack.getById(id));
            }
            this.MyPacksText.gameObject.SetActive(true);
            this.StorePacksButton.gameObject.SetActive(false);
            this.LightningRoundsButton.gameObject.SetActive(false);
        }
        else if (packsStoreMode == PacksStoreModes.Store)
        {
            if (Pack.availablePacksInStore.Length > 0)
                this.NoPacksText.gameObject.SetActive(false);
            else
            {
                this.NoPacksText.gameObject.SetActive(true);
                this.NoPacksText.GetComponent<Text>().text = "There aren't any packs";
            }
            foreach (int id in Pack.availablePacksInStore)
                packList.Add(Pack.getById(id));
            this.MyPacksText.gameObject.SetActive(false);
            this.StorePacksButton.gameObject.SetActive(true);
            this.LightningRoundsButton.gameObject.SetActive(true);
            this.StorePacksButton.GetComponent<Button>().interactable = false;
            this.LightningRoundsButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            this.MyPacksText.gameObject.SetActive(false);
            this.StorePacksButton.gameObject.SetActive(true);
            this.LightningRoundsButton.gameObject.SetActive(true);
            this.LightningRoundsButton.GetComponent<Button>().interactable = false;
            this.StorePacksButton.GetComponent<Button>().interactable = true;
            // Lightning rounds are built by their own coroutine, so packList stays empty here and
            // the element loop below is skipped for this mode.
            this.StartCoroutine(this.checkLightningRounds());
        }

        // Orders by price from highest to lowest, e.g. prices 500, 1200, 0 become 1200, 500, 0.
        packList.Sort((x, y) => y.Price.CompareTo(x.Price));
        yield return null;

        if (packsStoreMode != PacksStoreModes.LightningRounds)
        {
            foreach (Pack p in packList)
            {
                // One element per frame keeps a long list from stalling a single frame.
                Transform packElement = Instantiate(Resources.Load<GameObject>("Prefabs/PackStore/PackElement")).transform;
                packElement.SetParent(this.PacksLayout);
                packElement.localPosition = new Vector3(0, 0, 0);
                packElement.localScale = new Vector3(1, 1, 1);
                packElement.gameObject.AddComponent<PacksStoreElementBehaviour>().build(p);
                yield return null;
            }
        }

        // In lightning mode the matching Store button listener is added by checkLightningRounds
        // when it finishes.
        if (packsStoreMode == PacksStoreModes.Store)
            this.LightningRoundsButton.GetComponent<Button>().onClick.AddListener(delegate
            {
                PacksStoreBehaviour.packsStoreMode = PacksStoreModes.LightningRounds;
                this.refresh();
            });
    }

    /// <summary>
    /// Sets the watch-video button's state, click handler and remaining count from the saved daily
    /// count and ad readiness.
    /// </summary>
    public void refreshVideoStuff()
    {
        if (!PlayAd.IsReady || Initializer.savedData.videoToShowToday <= 0)
            this.WatchVideoButton.GetComponent<Button>().interactable = false;
        this.WatchVideoButton.GetComponent<Button>().onClick.RemoveAllListeners();
        this.WatchVideoButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            PlayAd.showAd("rewardedVideo");
            // After an ad is shown the button is switched off if no further ad is ready or no
            // videos remain; the quantity label is not updated here.
            if (!PlayAd.IsReady || Initializer.savedData.videoToShowToday <= 0)
                this.WatchVideoButton.GetComponent<Button>().interactable = false;
        });
        this.WatchVideoButton.Find("Quantity").GetComponent<Text>().text = "x" + Initializer.savedData.videoToShowToday;
    }

    public void refresh()
    {
        // Stops only the tracked run; the run started from Start is not stored here.
        if (this.activeCoroutine != null)
            this.StopCoroutine(this.activeCoroutine);
        this.activeCoroutine = this.StartCoroutine(this.refreshPacksScrollRect());
    }

    /// <summary>
    /// Fetches lightning-round rows from the server and builds an element for each round still on
    /// offer, or shows a reason in NoPacksText when there is none to show.
    /// </summary>
    public IEnumerator checkLightningRounds()
    {
        if (Initializer.connectionError)
        {
            this.NoPacksText.gameObject.SetActive(true);
            this.NoPacksText.GetComponent<Text>().text = "Check your internet connection and restart the app.";
        }
        else if (Initializer.iAmACheater)
        {
            this.NoPacksText.gameObject.SetActive(true);
            this.NoPacksText.GetComponent<Text>().text = "You can't open promo packs anymore cause you've been discovered cheating.";
        }
        else
        {
            // Posts an empty form and waits for the whole response before reading error and text.
            WWWForm wwwForm = new WWWForm();
            using WWW www = new WWW(ServerData.editionUrl + "GetLightningRounds.php", wwwForm);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (string.IsNullOrEmpty(www.text))
                {
                    this.NoPacksText.gameObject.SetActive(true);
                    this.NoPacksText.GetComponent<Text>().text = "There aren't any packs";
                }
                else
                {
                    this.NoPacksText.gameObject.SetActive(false);
                    // Rows are separated by ';' and columns by '/'; empty segments, such as one
                    // after a trailing ';', are skipped.
                    List<string> rowsStrings = www.text.Split(';').ToList();
                    this.lightningRoundsStrings = new List<List<string>>();
                    foreach (string rows in rowsStrings)
                        if (!string.IsNullOrEmpty(rows))
                            this.lightningRoundsStrings.Add(rows.Split('/').ToList());

                    // Waits until the timer reports it has finished fetching the current time,
                    // since the filter below compares each row against it.
                    this.timer = new Timer();
                    this.StartCoroutine(this.timer.getCurrentTime());
                    while (this.timer.refreshing)
                        yield return null;

                    for (int i = 0; i < this.lightningRoundsStrings.Count; i++)
                    {
                        List<string> lRS = this.lightningRoundsStrings[i];
                        // A row whose show stays true is set to null and removed below. Rows
                        // outside their start–end window at hour precision are removed. Inside the
                        // window a global row stays when its quantity is above zero; a local row
                        // stays when no saved tag exists yet or its tag value is above zero or -1,
                        // and is removed when its tag holds any other value.
                        bool show = true;
                        if (this.timer.compare(new Timer(lRS[5]), Timer.Precision.Hour) >= 0 && this.timer.compare(new Timer(lRS[6]), Timer.Precision.Hour) < 0)
                        {
                            if (lRS[2] != "0")
                            {
                                if (System.Convert.ToInt32(lRS[4]) > 0)
                                    show = false;
                            }
                            else
                            {
                                if (Initializer.savedData.lightningRoundTags.itemExistsInList(System.Convert.ToInt32(lRS[0])))
                                {
                                    if (Initializer.savedData.lightningRoundTags.getItemById(System.Convert.ToInt32(lRS[0])).value > 0 ||
                                        Initializer.savedData.lightningRoundTags.getItemById(System.Convert.ToInt32(lRS[0])).value == -1)
                                        show = false;
                                }
                                else show = false;
                            }
                        }
                        if (show) this.lightningRoundsStrings[i] = null;
                    }
                    // Nulls are removed one per frame, advancing the index only when nothing was
                    // removed so no entry is skipped.
                    int cntr = 0;
                    while (cntr < this.lightningRoundsStrings.Count)
                    {
                        if (this.lightningRoundsStrings[cntr] == null) this.lightningRoundsStrings.RemoveAt(cntr);
                        else cntr++;
                        yield return null;
                    }
                    // Column 2 is compared as a string, so "1" sorts before "0" and global rounds
                    // come first; ties are ordered by the end-time string.
                    this.lightningRoundsStrings = this.lightningRoundsStrings.OrderByDescending(x => x[2]).ThenBy(x => x[6]).ToList();
                    // Rows with quantity "-1" are moved to the front; FindAll keeps their relative
                    // order from the sort above.
                    List<List<string>> unlimitedPackStrings = this.lightningRoundsStrings.FindAll(s => s[4] == "-1");
                    this.lightningRoundsStrings.RemoveAll(s => s[4] == "-1");
                    this.lightningRoundsStrings.InsertRange(0, unlimitedPackStrings);
                    if (this.lightningRoundsStrings.Count > 0)
                    {
                        foreach (List<string> s in this.lightningRoundsStrings)
                        {
                            Transform packElement = Instantiate(Resources.Load<GameObject>("Prefabs/PackStore/PackElement")).transform;
                            packElement.SetParent(this.PacksLayout);
                            packElement.localPosition = new Vector3(0, 0, 0);
                            packElement.localScale = new Vector3(1, 1, 1);
                            // Passes id, global flag, discount, quantity and end time, the order
                            // that build reads them in.
                            packElement.gameObject.AddComponent<PacksStoreElementBehaviour>().build(Pack.getById(System.Convert.ToInt32(s[1])), new List<string> { s[0], s[2], s[3], s[4], s[6] });
                            yield return null;
                        }
                    }
                    else
                    {
                        this.NoPacksText.gameObject.SetActive(true);
                        this.NoPacksText.GetComponent<Text>().text = "There aren't any packs";
                    }
                    yield return null;
                }
            }
            else
            {
                this.NoPacksText.gameObject.SetActive(true);
                this.NoPacksText.GetComponent<Text>().text = "Connection error";
            }
            yield return null;
        }
        // Added after every outcome, including connection and error messages, so the player can
        // always switch back to the store.
        this.StorePacksButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            PacksStoreBehaviour.packsStoreMode = PacksStoreModes.Store;
            this.refresh();
        });
    }
}
