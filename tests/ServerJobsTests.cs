/*
 * Drives the game's server jobs against a GameServer.Server created for each test instance and
 * disposed afterwards. Each test builds a screen with Screen and runs its coroutine to the end
 * with Drive. Post and Offer send another device's moves, and Market reads the listed items back.
 * The constructor points the game at the server and resets the static search filter, so one test's
 * filter does not carry over into the next. Overview and Refresh run the transfer list overview's
 * refresh, Item places a list item after a separator, and List puts a card on the market through
 * the preview's insertIntoMarket.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs that talk to the game server, run as the game runs them against its stand-in. A screen's
/// coroutine runs on the engine stand-in on an object holding only the children it finds; what the
/// screen's prefabs (engine assets, not here) would have set is set on the fields. Another device's
/// moves are posted as the game posts them.
/// </summary>
public class ServerJobsTests : IDisposable
{
    /// <summary>
    /// Prefix shared by the item-layout paths of the overview.
    /// </summary>
    const string L = "ListRect/ItemsRect/ItemsLayout/";
    readonly GameServer.Server server = GameServer.Server.Start(0);
    readonly Host host;
    /// <summary>
    /// An empty behaviour used only to own the coroutines that Drive starts.
    /// </summary>
    class Host : MonoBehaviour { }

    public ServerJobsTests()
    {
        GameStart.Run(server.Address);
        host = new GameObject("Host").AddComponent<Host>();
        var filter = TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher;
        // The searcher's filter is static, so its fields are reset for every test; Array.Clear
        // zeroes the price ranges in place and keeps the same array.
        filter.PlayerBio = null; filter.CardsDictionaryKey = filter.RolesDictionaryKey = null; filter.Nation = null; filter.League = null;
        Array.Clear(filter.PriceRanges);
    }

    public void Dispose() => server.Dispose();

    /// <summary>
    /// Wraps the routine so a flag is set once it ends, then steps frames until the flag is set; if
    /// RunUntil returns false, the assertion fails the test.
    /// </summary>
    void Drive(IEnumerator routine)
    {
        bool done = false;
        host.StartCoroutine(Then(routine, () => done = true));
        Assert.True(FrameDriver.RunUntil(() => done));
    }

    /// <summary>
    /// Yielding the inner IEnumerator runs it as a nested coroutine, so then runs only after the
    /// routine has finished.
    /// </summary>
    static IEnumerator Then(IEnumerator routine, Action then) { yield return routine; then(); }

    /// <summary>
    /// Each path may end in "|Text", "|Button" or "|Image" to name the component for its last
    /// object. Empty segments are dropped, so "|Button" puts the Button on the root itself. The
    /// screen is added after its children exist and then disabled, so tests call its coroutines
    /// directly.
    /// </summary>
    static T Screen<T>(params string[] paths) where T : MonoBehaviour
    {
        var root = new GameObject(typeof(T).Name);
        foreach (string[] path in paths.Select(p => p.Split('|')))
        {
            Transform t = root.transform;
            foreach (string name in path[0].Split('/', StringSplitOptions.RemoveEmptyEntries))
                t = t.Find(name) ?? Child(name, t);
            if (path.Length > 1 && path[1] == "Text") t.gameObject.AddComponent<Text>();
            if (path.Length > 1 && path[1] == "Button") t.gameObject.AddComponent<Button>();
            if (path.Length > 1 && path[1] == "Image") t.gameObject.AddComponent<Image>();
        }
        T screen = root.AddComponent<T>();
        screen.enabled = false;
        return screen;
    }

    static Transform Child(string name, Transform parent)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        return t;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static string Text(Transform t) => t.GetComponent<Text>().text;

    /// <summary>
    /// fields must alternate name and value. Each value is sent through ToString, and any transport
    /// error fails the test.
    /// </summary>
    string Post(string script, params object[] fields)
    {
        var form = new WWWForm();
        for (int i = 0; i < fields.Length; i += 2) form.AddField((string)fields[i], fields[i + 1].ToString());
        var www = new WWW(ServerData.editionUrl + script, form);
        Assert.True(FrameDriver.RunUntil(() => www.isDone));
        Assert.Null(www.error);
        return www.text;
    }

    // MakeAnOffer.php as the market's offer() and buyNow() post it.
    string Offer(TransferItemTag t, int bid, string bidder) =>
        Post("MakeAnOffer.php", "owner_device_id", t.owner_device_id, "transfer_list_index", t.transfer_list_index, "bid", bid,
            "bidder_device_id", bidder, "expiration_time", t.expiration_time, "duration", t.duration, "extra_time", 0);

    /// <summary>
    /// Rows are split on ';' with empty ones dropped, parsed by TransferItemTag, and sorted by card
    /// id, so market[0] and market[1] name the same items on every call.
    /// </summary>
    TransferItemTag[] Market() =>
        Post("SearchCardsInMarket.php", "time", "", "last_fut_card_id", int.MaxValue, "device_id", "", "page", 0, "updated", 1)
            .Split(';', StringSplitOptions.RemoveEmptyEntries).Select(row => new TransferItemTag(row)).OrderBy(t => t.fut_card_id).ToArray();

    TransferListOverviewBehaviour Overview(TransferListBehaviour.Modes mode)
    {
        // The mode is static and is set before the overview is built, so the refresh runs for that
        // mode.
        TransferListBehaviour.mode = mode;
        var overview = Screen<TransferListOverviewBehaviour>("ListRect/RefreshButton|Button", "ListRect/ItemsRect/StatusText|Text",
            L + "ActiveItemsSeparator", L + "SoldItemsSeparator", L + "SoldItemsRemoveAllButton/Button|Button", L + "PurchasedItemsSeparator",
            L + "PurchasedItemsStoreAllButton/Button|Button", L + "ExpiredItemsSeparator", L + "ExpiredItemsRemoveAllButton/Button (1)|Button",
            L + "ExpiredItemsRemoveAllButton/Button|Button", L + "ExpiredItemsRemoveAllButton/Button/Text|Text", L + "ListedItemsSeparator/Text|Text",
            L + "ListedItemsStoreAllButton/Button|Button", L + "ListedItemsStoreAllButton/Button/Text|Text");
        Refresh(overview);
        return overview;
    }

    // The overview's refresh, up to where it builds the items from a prefab.
    static void Refresh(TransferListOverviewBehaviour overview)
    {
        // timer is static and cleared, so the wait below only looks at the timer this refresh
        // creates.
        TransferListOverviewBehaviour.timer = null;
        overview.reBuild();
        // The refresh counts as done when the timer has stopped refreshing and the status text is
        // hidden, or when the refresh button is interactable again.
        Assert.True(FrameDriver.RunUntil(() => TransferListOverviewBehaviour.timer is { refreshing: false } && !overview.StatusText.gameObject.activeSelf
            || overview.RefreshButton.GetComponent<Button>().interactable));
    }

    // An item of the overview in the part after the separator, as TransferListItemBehaviour.build leaves it.
    static TransferListItemBehaviour Item(TransferListOverviewBehaviour overview, string separator, object tag)
    {
        var item = new GameObject("Item").AddComponent<TransferListItemBehaviour>();
        item.enabled = false;
        // The private field to set depends on the tag's type; the names are used exactly as the
        // behaviour declares them.
        Set(item, tag is TransferList.TransferListTag ? "tranferListTag" : "transferTargetTag", tag);
        item.transform.SetParent(overview.ItemsLayout);
        // Placed right after the separator, so the overview's bulk actions treat the item as part
        // of that section.
        item.transform.SetSiblingIndex(overview.ItemsLayout.Find(separator).GetSiblingIndex() + 1);
        return item;
    }

    // TransferListCardPreviewBehaviour.insertIntoMarket with the prices set on its screen.
    TransferList.TransferListTag List(TransferListOverviewBehaviour overview, FUTCard card, int startPrice, int buyNowPrice)
    {
        Initializer.savedData.transferList.insert(card);
        // FindLast takes the newest tag for the card, the one that insert just added.
        TransferList.TransferListTag tlt = Array.FindLast(Initializer.savedData.transferList.list, t => t.futCardId == card.id);
        var preview = Screen<TransferListCardPreviewBehaviour>("Blocker");
        Set(preview, "transferListItemBehaviour", Item(overview, "ListedItemsSeparator", tlt));
        Set(preview, "startPrice", startPrice);
        Set(preview, "buyNowPrice", buyNowPrice);
        Drive(preview.insertIntoMarket());
        // insertIntoMarket must have attached the market entry to the tag.
        Assert.NotNull(tlt.transferItemTag);
        return tlt;
    }

    TransferMarketFilterSearcherBehaviour SearchScreen() =>
        Screen<TransferMarketFilterSearcherBehaviour>("SearchRect", "ResultsRect/PageLayout/PageRect/Text|Text", "ResultsRect/PageLayout/PreviousPageButton|Button",
            "ResultsRect/PageLayout/NextPageButton|Button", "ResultsRect/ItemsRect/ItemsLayout", "ResultsRect/ItemsRect/ResultsStatusText|Text");

    [Fact]
    public void MarketSearchWithFilters()
    {
        var search = SearchScreen();
        var filter = TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher;
        TransferItemTag listed = Market()[0];
        filter.League = League.getById(listed.league_id);
        filter.PriceRanges[3] = listed.buy_now_price;
        Drive(search.searchCardsInMarket());
        Assert.False(search.ResultsStatusText.gameObject.activeSelf);

        filter.Club = Club.getById(listed.club_id);
        filter.PriceRanges[2] = listed.buy_now_price + 50;
        Drive(search.searchCardsInMarket());
        Assert.Equal("No results found", Text(search.ResultsStatusText));
    }

    // Issue 26 items 7 and 10: the search posted the database's credentials and its own SQL. It posts its filter values only.
    [Fact]
    public void MarketSearchPostsItsFilterValuesOnly()
    {
        var search = SearchScreen();
        TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher.Nation = Nation.getById(Market()[0].nation_id);
        // A local HttpListener on an unused port replaces ServerData.address. Date.php is answered
        // with the current time in '|'-separated fields. The first other request's body is
        // captured, which ends the loop, and its field names, sorted ordinally, must be exactly
        // these six.
        using var listener = new HttpListener();
        listener.Prefixes.Add(ServerData.address = "http://127.0.0.1:" + GameStart.UnusedPort() + "/");
        listener.Start();
        string posted = null;
        Task.Run(() =>
        {
            while (posted == null)
            {
                HttpListenerContext request = listener.GetContext();
                string body = new StreamReader(request.Request.InputStream).ReadToEnd();
                if (request.Request.Url.AbsolutePath == "/Date.php") request.Response.OutputStream.Write(Encoding.UTF8.GetBytes(DateTime.Now.ToString("yyyy|MM|dd|HH|mm|ss")));
                else posted = body;
                request.Response.Close();
            }
        });
        Drive(search.searchCardsInMarket());
        Assert.Equal(new[] { "device_id", "last_fut_card_id", "nation_id", "page", "time", "updated" },
            posted.Split('&').Select(field => field.Split('=')[0]).OrderBy(name => name, StringComparer.Ordinal));
    }

    // Issue 10 item 12: a player with no version of the chosen card type sent "AND ()", invalid SQL.
    [Fact]
    public void SearchForAPlayerWithoutTheChosenCardTypeFindsNothing()
    {
        var search = SearchScreen();
        var filter = TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher;
        (filter.PlayerBio, filter.CardsDictionaryKey) = (from bio in Initializer.playerBiosCollection.list
                                                         from key in Card.cardsLists.Keys
                                                         where !bio.versions.Any(v => Card.cardsLists[key].Contains(Initializer.futCardsCollection.getItemById(v).Card))
                                                         select (bio, key)).First();
        Drive(search.searchCardsInMarket());
        Assert.Equal("No results found", Text(search.ResultsStatusText));
    }

    [Fact]
    public void BidBuyNowOutbidAndClaim()
    {
        var timer = new Timer();
        // The current time is fetched first, because refreshTag uses this timer.
        Drive(timer.getCurrentTime());
        TransferItemTag[] market = Market();
        TransferTargetsList targets = Initializer.savedData.transferTargetsList;
        string me = Initializer.savedData.deviceId;
        int coins = MenuBehaviour.Coins = 20000;

        TransferItemTag bidOn = market[0];
        // The server's reply row ends in ';', which is stripped before it is parsed. Bidding the
        // start price from 20000 coins takes that much.
        targets.refreshTag(new TransferItemTag(Offer(bidOn, bidOn.start_price, me).Replace(";", "")), timer);
        Assert.Equal(coins - bidOn.start_price, MenuBehaviour.Coins);

        int higher = bidOn.start_price;
        PriceRange.increase(ref higher);
        Offer(bidOn, higher, "rival-device");
        Overview(TransferListBehaviour.Modes.TransferTargets);
        // After a rival bids one step higher, the refresh must return the held bid, bringing coins
        // back to 20000.
        Assert.Equal(coins, MenuBehaviour.Coins);

        TransferItemTag bought = market[1];
        targets.refreshTag(new TransferItemTag(Offer(bought, bought.buy_now_price, me).Replace(";", "")), timer);
        Assert.Equal(coins - bought.buy_now_price, MenuBehaviour.Coins);

        var overview = Overview(TransferListBehaviour.Modes.TransferTargets);
        Item(overview, "PurchasedItemsSeparator", targets.getByTransferItemTag(bought));
        // sendAllToClub must move the bought card into myFutCardsIds and drop its target tag.
        Drive(overview.sendAllToClub());
        Assert.True(Initializer.savedData.myFutCardsIds.itemExistsInList(bought.fut_card_id));
        Assert.Null(targets.getByTransferItemTag(bought));
    }

    [Fact]
    public void ListSellAndRemoveTheSoldItem()
    {
        var overview = Overview(TransferListBehaviour.Modes.TransferList);
        TransferList.TransferListTag tlt = List(overview, Initializer.futCardsCollection.list[0], 200, 1000);

        int coins = MenuBehaviour.Coins;
        Offer(tlt.transferItemTag, 1000, "rival-device");
        Refresh(overview);
        // Selling at 1000 pays 1000 * 19 / 20 = 950 in integer math.
        Assert.Equal(coins + 1000 * 19 / 20, MenuBehaviour.Coins);

        Item(overview, "SoldItemsSeparator", tlt);
        Drive(overview.removeAllFromList(false));
        Assert.True(Initializer.savedData.transferList.isEmpty());
    }

    // Issue 10 item 10: the bulk relist kept the settled mark of the expired listing, so its sale paid nothing.
    [Fact]
    public void RelistedExpiredItemIsPaidWhenSold()
    {
        var overview = Overview(TransferListBehaviour.Modes.TransferList);
        TransferList.TransferListTag tlt = List(overview, Initializer.futCardsCollection.list[0], 200, 1000);
        // The server clock jumps an hour past the listing's duration in hours, so the refresh
        // finds the listing expired and settles it.
        server.ClockAhead = TimeSpan.FromHours(tlt.transferItemTag.duration + 1);
        Refresh(overview);
        Assert.True(tlt.claimed);

        string expiration = tlt.transferItemTag.expiration_time;
        Item(overview, "ExpiredItemsSeparator", tlt);
        // Relisting is checked by the expiration time changing. The sale afterwards must again pay
        // 950.
        Drive(overview.removeAllFromList(true));
        Assert.True(FrameDriver.RunUntil(() => tlt.transferItemTag != null && tlt.transferItemTag.expiration_time != expiration));

        int coins = MenuBehaviour.Coins;
        Offer(tlt.transferItemTag, 1000, "rival-device");
        Refresh(overview);
        Assert.Equal(coins + 1000 * 19 / 20, MenuBehaviour.Coins);
    }

    // Issue 10 item 11: with every listing and target settled, the refresh sent SQL ending in WHERE.
    [Fact]
    public void RefreshWithEverythingSettledSendsNoBrokenQuery()
    {
        TransferItemTag listed = Market()[0];
        Initializer.savedData.transferList.insert(Initializer.futCardsCollection.list[0]);
        TransferList.TransferListTag tlt = Initializer.savedData.transferList.list[0];
        (tlt.transferItemTag, tlt.claimed) = (listed, true);
        Assert.NotEqual("Connection error", Text(Overview(TransferListBehaviour.Modes.TransferList).StatusText));

        Initializer.savedData.transferTargetsList.list.Add(new TransferTargetsList.TransferTargetTag(listed) { claimed = true });
        Assert.NotEqual("Connection error", Text(Overview(TransferListBehaviour.Modes.TransferTargets).StatusText));
    }

    [Fact]
    public void LightningRoundsPerDeviceAndGlobal()
    {
        var store = Screen<PacksStoreBehaviour>("Canvas/Layout/PacksScrollRect/PacksLayout", "Canvas/Layout/PacksScrollRect/NoPacksText|Text",
            "Canvas/Layout/Buttons/StorePacksButton|Button");
        Drive(store.checkLightningRounds());
        // r[2] of "0" marks a per-device round and anything else a global one; exactly one of each
        // must be listed.
        Assert.Equal(new[] { "0", "1" }, store.lightningRoundsStrings.Select(r => r[2] == "0" ? "0" : "1").OrderBy(g => g));
        string[] global = store.lightningRoundsStrings.First(r => r[2] != "0").ToArray();

        var message = Screen<PacksStoreMessageBackgroundBehaviour>("|Button", "MessageBox/Text|Text", "MessageBox/OkButton|Button",
            "MessageBox/OkButton/Text|Text", "MessageBox/CancelButton|Button");
        var element = new GameObject("PackElement").AddComponent<PacksStoreElementBehaviour>();
        Set(element, "id", Convert.ToInt32(global[0]));
        Set(element, "pack", Pack.getById(Convert.ToInt32(global[1])));
        Set(message, "packsStoreElementBehaviour", element);
        int coins = MenuBehaviour.Coins = 1000000;
        // Buys as many times as the stock in r[4], paying r[4] * PackPrice in total; one more
        // purchase must report no packs left.
        for (int stock = Convert.ToInt32(global[4]); stock > 0; stock--) Drive(message.buyGlobalPack());
        Assert.Equal(coins - Convert.ToInt32(global[4]) * element.PackPrice, MenuBehaviour.Coins);
        Assert.Contains(element.Pack.Id, Initializer.savedData.myPackIds);
        Assert.Equal(element.Pack.Id, Initializer.savedData.globalLRPurchasedPackId);
        Drive(message.buyGlobalPack());
        Assert.Equal("There are no more packs", Text(message.MessageText));

        int perDevice = Convert.ToInt32(store.lightningRoundsStrings.First(r => r[2] == "0")[0]);
        // Recording the per-device round's id as bought, with the global round sold out, must
        // leave no rounds to show.
        Initializer.savedData.lightningRoundTags.list.Add(new IdTagsCollector.IdTag(perDevice, 0, 0));
        Drive(store.checkLightningRounds());
        Assert.Empty(store.lightningRoundsStrings);
    }

    [Fact]
    public void GiveawayIsLoadedFromTheServer()
    {
        var screen = Screen<StayUpdatedBehaviour>("Canvas/InstagramLayout/Text|Text", "Canvas/InstagramLayout/Text (1)|Text",
            "Canvas/InstagramLayout/Text (2)|Text", "Canvas/InstagramLayout/EventImage|Image", "Canvas/InstagramLayout/FollowButton/Text|Text");
        Drive(screen.getLiveEvent());
        Assert.True(StayUpdatedBehaviour.isAvailable);
        Assert.False(string.IsNullOrEmpty(StayUpdatedBehaviour.giveawayPack.title));
        Assert.Equal(StayUpdatedBehaviour.giveawayPack.title, Text(screen.InstagramLayout.Find("Text (1)")));
        // The image arrives after the coroutine ends, so frames run until the sprite is set.
        Assert.True(FrameDriver.RunUntil(() => screen.InstagramLayout.Find("EventImage").GetComponent<Image>().sprite != null));
    }

    [Fact]
    public void AddToWaitingTraders()
    {
        var message = Screen<TransfersMessageBackgroundBehaviour>("WarningMessageBox", "SearchMessageBox");
        // The job's result is only printed, so Console output is captured and restored in finally
        // even when the wait fails.
        TextWriter stdout = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            message.open(1);
            Assert.True(FrameDriver.RunUntil(() => !message.gameObject.activeSelf));
        }
        finally { Console.SetOut(stdout); }
        Assert.Contains("DONE", printed.ToString());
    }

    // Issue 10 item 13: the player-search button showed the raw name, its accents as codes.
    [Fact]
    public void PlayerBioButtonShowsTheDecodedName()
    {
        PlayerBio bio = Initializer.playerBiosCollection.list[0];
        // The name is set in its stored form, and build must show it decoded in NameText.
        bio.fullName = "Jos/-233-/ Rivera";
        var button = Screen<TransferMarketPlayerBioButtonBehaviour>("|Button", "NameText|Text", "NationImage|Image", "OverallValue|Text");
        button.build(null, TransferMarketFilterSearcherBehaviour.TransferMarketFilterSearcher, bio);
        Assert.Equal("José Rivera", Text(button.NameText));
    }

    // Issue 26 item 27: a fourth letter after a three-letter search added its results to the old ones.
    [Fact]
    public void PlayerSearchShowsOnlyTheLastResults()
    {
        FrameDriver.Prefabs["Prefabs/TransferMarket/TransferMarketPlayerBioButton"] =
            Screen<TransferMarketPlayerBioButtonBehaviour>("|Button", "NameText|Text", "NationImage|Image", "OverallValue|Text").gameObject;
        var searcher = Screen<TransferMarketPlayerBioSearcherBehaviour>("PlayerNameInputField", "ResultsScrollRect/LayoutGroup");
        searcher.PlayerNameInputField.gameObject.AddComponent<InputField>();
        // Enabled so the searcher's per-frame code reacts to the typed text.
        searcher.enabled = true;
        string name = Initializer.playerBiosCollection.list[0].FullFixedNameToUpper;
        searcher.InputField.text = name.Substring(0, 3);
        // Forty frames after each entry give the search time to rebuild its results.
        FrameDriver.RunFrames(40);
        searcher.InputField.text = name.Substring(0, 4);
        FrameDriver.RunFrames(40);
        // Counts bios whose upper-case name or card name contains the four letters; the layout
        // must hold that count, capped at 30.
        int found = Initializer.playerBiosCollection.list.Count(pb => pb.FullFixedNameToUpper.Contains(searcher.InputField.text) || pb.CardName.Contains(searcher.InputField.text));
        Assert.Equal(Math.Min(found, 30), searcher.ResultsLayoutGroup.childCount);
    }
}
