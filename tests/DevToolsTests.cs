/*
 * Drives the developer tools through their saved files: the Downloader crawl against a local page
 * site, the pack lists, the giveaway packs, the level upload to a local game server, World Cup
 * flag images and the league dropdown of the parametric searcher. Each file-writing test points
 * the static Downloader.path at a new temp folder, runs the tool, then reads the written files
 * back with Load, the game's binary formatter. Tests that add components reset FrameDriver first
 * and then run frames until a file or a printed line shows the tool has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DevToolsTests
{
    /// <summary>
    /// Each call makes a new temp folder; the trailing slash is there because callers append file
    /// names by plain concatenation.
    /// </summary>
    static string Folder() => Directory.CreateTempSubdirectory("devtools").FullName + "/";

    /// <summary>
    /// Reads a file under Downloader.path; obj starts as null and LoadWithBinaryFormatter fills it
    /// through the ref argument.
    /// </summary>
    static T Load<T>(string file) where T : class
    {
        T obj = null;
        SaveManager.LoadWithBinaryFormatter(ref obj, Downloader.path + file);
        return obj;
    }

    [Fact]
    public void CrawlSavesThePagesAndMovesType13And30CardsIntoAPack()
    {
        // Set first, as every later path in the test hangs off it.
        Downloader.path = Folder();
        // 58938's page has no overall.
        File.WriteAllText(Downloader.path + "players.txt", File.ReadAllText(GameStart.Repo + "/stubs/PlayerPages/players.txt").Replace("F;58938;20102;78;", "F;58938;20102;;"));
        using PlayerPages.Site pages = PlayerPages.Site.Start(0, Downloader.path + "players.txt");
        // The folders the crawl writes into, made before it starts.
        foreach (string folder in new[] { "Xmls", "Players", "Clubs", "Nations", "Leagues", "WorldCup/Players", "WorldCup/Clubs", "WorldCup/Nations", "WorldCup/Leagues" })
            Directory.CreateDirectory(Downloader.path + folder);
        // A base of two dynamic cards and nothing else.
        FUTCardsCollector baseCards = new FUTCardsCollector();
        // Both base cards leave the base: the saved base collection ends empty, card 1 goes to the
        // first pack and card 2 to the second.
        baseCards.list.Add(new FUTCard(1, 1, 1, 84, "ST", 101, 13, " special-13", new int[6], new int[34]));
        baseCards.list.Add(new FUTCard(2, 2, 2, 80, "CB", 101, 13, " ptg", new int[6], new int[34]));
        // Collections and file names pair by index; they are saved as the binary resources the
        // crawl starts from.
        object[] collections = { new PlayerBiosCollector(), new NationsCollector(), new ClubsCollector(), new LeaguesCollector(), baseCards, new IdTagsCollector() };
        string[] names = { "PlayerBiosCollection", "NationsCollection", "ClubsCollection", "LeaguesCollection", "FUTCardsCollection", "SortedPlayersByBaseFUTCardOverall" };
        FrameDriver.Reset();
        // After the reset the Resources folder is the temp folder, so the crawl reads the binaries
        // written below and not the repo's.
        FrameDriver.ResourcesFolder = Downloader.path + "Resources";
        Directory.CreateDirectory(FrameDriver.ResourcesFolder + "/Binaries");
        for (int i = 0; i < names.Length; i++)
            SaveManager.SaveWithBinaryFormatter(collections[i], FrameDriver.ResourcesFolder + "/Binaries/" + names[i] + ".txt");
        Downloader.pagesHost = Downloader.imagesHost = pages.Address;
        // 58936 has no page.
        Downloader.startCounter = 58933;
        Downloader.finalCounter = 58938;

        // Adding the component starts the crawl; the versions file is taken here as the sign that
        // it has finished.
        new GameObject("Downloader").AddComponent<Downloader>();
        Assert.True(FrameDriver.RunUntil(() => File.Exists(Downloader.path + "FUTCardsPacksVersions.txt"), 60));

        Assert.Empty(Load<FUTCardsCollector>("Xmls/FUTCardsCollection.txt").list);
        List<FUTCardsPacksCollector.FUTCardsPack> packs = Load<FUTCardsPacksCollector>("FUTCardsPacksCollection.txt").list;
        Assert.Equal(new[] { 1 }, packs[0].futCardsCollection.list.Select(fc => fc.id));
        Assert.Equal(new[] { 2 }, packs[1].futCardsCollection.list.Select(fc => fc.id));
        FUTCardsPacksCollector.FUTCardsPack pack = Load<FUTCardsPacksCollector.FUTCardsPack>("FUTCardsPack2.txt");
        Assert.Equal(new[] { 58933, 58934, 58935, 58937 }, pack.futCardsCollection.list.Select(fc => fc.id));
        FUTCard card = pack.futCardsCollection.getItemById(58934);
        // The club and the league on the page are unknown to the empty base; both get 1000001, and
        // the club list below keeps it between the page's known ids.
        Assert.Equal((20078, 78, "RW", 1000001, 1000001, 30), (card.playerBioId, card.overall, card.role, card.clubId, card.leagueId, card.Card.Id));
        PlayerBio bio = Load<PlayerBiosPacksCollector>("PlayerBiosPacksCollection.txt").list[0].playerBiosCollection.getItemById(20078);
        Assert.Equal(("Lorcan Barquarer", "Barquarer", 21), (bio.fullName, bio.cardName, bio.nationId));
        // The bio's versions hold two card ids, the crawled 58934 among them.
        Assert.Equal(new[] { 58907, 58934 }, bio.versions);
        // Bio 20101 is saved to the World Cup bios only.
        Assert.Equal(new[] { 20101 }, Load<PlayerBiosCollector>("WorldCup/WCPlayerBiosCollection.txt").list.Select(pb => pb.id));
        Assert.Equal(new[] { 104, 1000001, 105 }, Load<ClubsCollector>("Xmls/ClubsCollection.txt").list.Select(c => c.id));
        Assert.Equal("Harbour Town", Load<ClubsCollector>("Xmls/ClubsCollection.txt").getItemById(1000001).name);
        Assert.Equal(new[] { 19, 1000001, 16 }, Load<LeaguesCollector>("Xmls/LeaguesCollection.txt").list.Select(l => l.id));
        Assert.Equal(new[] { 18, 21, 27 }, Load<NationsCollector>("Xmls/NationsCollection.txt").list.Select(n => n.id));
        Assert.Equal(new[] { 1000021 }, Load<NationsCollector>("WorldCup/WCNationsCollection.txt").list.Select(n => n.id));
    }

    [Fact]
    public void PackListsPutACardIntoItsPools()
    {
        Downloader.path = Folder();
        // Downloader.playerBiosCollection is static; an empty one keeps earlier tests' bios out of
        // the lists.
        Downloader.playerBiosCollection = new PlayerBiosCollector();
        FUTCardsCollector cards = new FUTCardsCollector();
        cards.list.Add(new FUTCard(7, 1, 7, 84, "ST", 101, 13, " rare-gold", new int[6], new int[34]));
        // The same player's second card: more chances than sorted players.
        cards.list.Add(new FUTCard(7, 2, 7, 76, "ST", 101, 13, " non-rare-gold", new int[6], new int[34]));
        IdTagsCollector tags = new IdTagsCollector();
        tags.list.Add(new IdTagsCollector.IdTag(7, 84, 5));

        // Writes PacksListsCollection.txt under Downloader.path, read back below.
        PackListsCollector.createAndSave(cards, tags);

        PackListsCollector lists = Load<PackListsCollector>("PacksListsCollection.txt");
        // Index 0, the 84-rated rare gold, is in the over-83 pool but not the over-86 one.
        Assert.Equal(new[] { 0 }, lists.getIndexesListByPackListType(PackListsCollector.PackListTypes.Plus83Normals));
        Assert.Equal(new[] { 0 }, lists.getChancesListByPackListType(PackListsCollector.PackListTypes.RareGolds));
        Assert.Empty(lists.getIndexesListByPackListType(PackListsCollector.PackListTypes.Plus86Normals));
        // RareGolds holds one chance entry and AllGolds two, for the rare and the non-rare gold
        // card of the same player.
        Assert.Equal(new[] { 0, 0 }, lists.getChancesListByPackListType(PackListsCollector.PackListTypes.AllGolds));
    }

    [Fact]
    public void GiveawayPacksAreSavedByIdWhereTheServerServesThem()
    {
        Downloader.path = Folder();
        // idCounter is static; starting it at 0 makes the first pack save as GiveawayPack0.txt.
        GiveawayPack.idCounter = 0;
        GiveawayPack.setAndSavePacks();
        GiveawayPack pack = Load<GiveawayPack>("GiveawayPacks/GiveawayPack0.txt");
        Assert.Equal((GiveawayPack.list[0].title, GiveawayPack.list[0].imageName), (pack.title, pack.imageName));
    }

    [Fact]
    public void UploadTestPrintsTheFileBack()
    {
        // Both the static address and the console are saved so the finally block can restore them
        // even when the wait throws.
        string address = ServerData.address;
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        using (GameServer.Server server = GameServer.Server.Start(0))
            try
            {
                ServerData.address = server.Address;
                Console.SetOut(printed);
                FrameDriver.Reset();
                new GameObject("XmlsDownloader").AddComponent<XmlsDownloader>();
                // The result of the wait is not asserted; if the line never appears, the final
                // Matches check fails instead.
                FrameDriver.RunUntil(() => printed.ToString().Contains("Finished Uploading"), 30);
            }
            finally
            {
                Console.SetOut(console);
                ServerData.address = address;
            }

        // The printed file name is six capitals or digits, and the content is what the server sent
        // back.
        Assert.Matches("Level File [A-Z0-9]{6}.xml Contents are: \n\n<level></level>", printed.ToString());
    }

    [Fact]
    public void WorldCupNationImagesTakeTheSpriteWithoutTheOffset()
    {
        // A fresh SavesLists so the World Cup nations hold only this nation.
        Initializer.savedLists = new SavesLists();
        Nation nation = new Nation(1000052, "Valdoria", "valdoria");
        Initializer.savedLists.wcNationsCollection.list.Add(nation);
        Image image = new GameObject("Flag").AddComponent<Image>();

        // The coroutine is drained without running frames between its steps.
        for (IEnumerator e = nation.setImageToImageComponent(image); e.MoveNext();) { }
        Assert.Same(nation.Sprite, image.sprite);
        // Cleared so the second call, with true, must set the sprite again.
        image.sprite = null;
        for (IEnumerator e = nation.setImageToImageComponent(image, true); e.MoveNext();) { }
        Assert.Same(nation.Sprite, image.sprite);
    }

    [Fact]
    public void LeagueDropdownSelectsTheWorldCupLeagueAfterTheSkippedOne()
    {
        FrameDriver.Reset();
        // Static collections replaced: one league, no nations, and two World Cup leagues, the
        // first of which the dropdown skips.
        Initializer.leaguesCollection = new LeaguesCollector();
        Initializer.leaguesCollection.list.Add(new League(13, "Crown League", "crown-league"));
        Initializer.nationsCollection = new NationsCollector();
        Initializer.savedLists = new SavesLists();
        Initializer.savedLists.wcLeaguesCollection.list.AddRange(new[] { new League(2118, "Legends", "legends"), new League(1000000, "World Cup", "world-cup") });
        new GameObject("Canvas");
        GameObject searcher = new GameObject("Searcher");
        // The child paths the searcher finds by name, made with Add.
        foreach (string path in new[] { "Position", "CardType", "League", "Club", "Nation" })
            Add<Dropdown>(searcher, "SearchRect/" + path + "/Dropdown");
        Add<InputField>(searcher, "SearchRect/PlayerName/InputField");
        Add<Button>(searcher, "SearchRect/SearchButton");
        Add<Button>(searcher, "ResultsRect/GoBackButton");
        ParametricSearcherAsRectBehaviour behaviour = searcher.AddComponent<ParametricSearcherAsRectBehaviour>();
        behaviour.build();

        Dropdown leagues = searcher.transform.Find("SearchRect/League/Dropdown").GetComponent<Dropdown>();
        Assert.Equal("WORLD CUP", leagues.options[2].text);
        // Selecting option 2 must map past the skipped league to the World Cup league's id, so the
        // option index and the list index differ.
        leagues.value = 2;
        Assert.Equal(1000000, behaviour.ParametricSearcher.League.id);
    }

    /// <summary>
    /// Walks the slash path from root, reusing each existing child and creating missing ones under
    /// the previous, then adds T to the last; shared prefixes thus share parents.
    /// </summary>
    static T Add<T>(GameObject root, string path) where T : Component
    {
        Transform parent = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(parent);
            }
            parent = child;
        }
        return parent.gameObject.AddComponent<T>();
    }
}
