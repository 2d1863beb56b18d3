// The developer tools as their user runs them, with the player-pages stand-in (stubs/PlayerPages) running and, for the
// upload test, the game server stand-in. The id ranges are those of stubs/PlayerPages/players.txt.
//   dotnet run --project host -- devtools base   crawls the base cards from empty collections and writes the base
//   dotnet run --project host -- devtools        crawls the updates on that base, runs the other tools, writes the data
// The crawler reads the stand-in at --pages (default http://127.0.0.1:8089/).
// The base collections go to src/Resources/Binaries, the update files to stubs/GameServer/packs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class DevTools
{
    public static void Run(string[] args)
    {
        bool isBase = args.Length > 1 && args[1] == "base";
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "Assembly-CSharp.csproj")))
            repo = Path.GetDirectoryName(repo);
        Downloader.path = Path.Combine(Path.GetTempPath(), "devtools", isBase ? "base" : "updates") + "/";
        Downloader.pagesHost = Downloader.imagesHost = Program.Arg(args, "--pages") ?? "http://127.0.0.1:8089/";
        if (Directory.Exists(Downloader.path))
            Directory.Delete(Downloader.path, true);
        foreach (string folder in new[] { "Xmls", "Players", "Clubs", "Nations", "Leagues", "WorldCup/Players", "WorldCup/Clubs", "WorldCup/Nations", "WorldCup/Leagues" })
            Directory.CreateDirectory(Downloader.path + folder);
        FrameDriver.ResourcesFolder = Path.Combine(repo, "src", "Resources");
        if (isBase)
        {
            FrameDriver.ResourcesFolder = Downloader.path + "Resources";
            Directory.CreateDirectory(FrameDriver.ResourcesFolder + "/Binaries");
            object[] empty = { new PlayerBiosCollector(), new NationsCollector(), new ClubsCollector(), new LeaguesCollector(), new FUTCardsCollector(), new IdTagsCollector() };
            string[] names = { "PlayerBiosCollection", "NationsCollection", "ClubsCollection", "LeaguesCollection", "FUTCardsCollection", "SortedPlayersByBaseFUTCardOverall" };
            for (int i = 0; i < empty.Length; i++)
                SaveManager.SaveWithBinaryFormatter(empty[i], FrameDriver.ResourcesFolder + "/Binaries/" + names[i] + ".txt");
        }
        Downloader.startCounter = isBase ? 58829 : 58935;
        Downloader.finalCounter = isBase ? 58935 : 59011;
        new GameObject("Downloader").AddComponent<Downloader>();
        RunUntilPrinted(600, "Done");
        if (isBase)
        {
            // The first base holds every crawled card and bio, the packs merged in by saveAll. The pages list the player's later
            // cards too; the base, crawled before they came out, names only its own cards.
            foreach (PlayerBio playerBio in Downloader.playerBiosCollection.list)
                playerBio.versions = Array.FindAll(playerBio.versions, id => Downloader.futCardsCollection.getItemById(id) != null);
            SaveManager.SaveWithBinaryFormatter(Downloader.futCardsCollection, Downloader.path + "Xmls/FUTCardsCollection.txt");
            SaveManager.SaveWithBinaryFormatter(Downloader.playerBiosCollection, Downloader.path + "Xmls/PlayerBiosCollection.txt");
        }
        // Each bio with its base card's overall and card type, highest first; the base's pack lists are made again with them.
        Initializer.futCardsCollection = Downloader.futCardsCollection;
        IdTagsCollector sorted = new IdTagsCollector();
        foreach (PlayerBio playerBio in Downloader.playerBiosCollection.list)
        {
            FUTCard baseCard = playerBio.BaseFUTCard ?? Downloader.futCardsCollection.list.Find(fc => fc.playerBioId == playerBio.id);
            if (baseCard != null)
                sorted.list.Add(new IdTagsCollector.IdTag(playerBio.id, baseCard.overall, baseCard.Card.Id));
        }
        sorted.list.Sort((x, y) => y.value.CompareTo(x.value));
        SaveManager.SaveWithBinaryFormatter(sorted, Downloader.path + "Xmls/SortedPlayersByBaseFUTCardOverall.txt");
        // The update's pack lists index what the client holds: the shipped cards with the packs merged in as the start merges
        // them, and the shipped sorted players.
        FUTCardsCollector cards = Downloader.futCardsCollection;
        if (!isBase)
        {
            cards = new FUTCardsCollector();
            SaveManager.LoadBinFromAssets(ref cards, "FUTCardsCollection");
            cards.addFutCardsPacks(Downloader.futCardsPacksCollection);
            sorted = Downloader.playerBiosIdTagsCollection;
        }
        PackListsCollector.createAndSave(cards, sorted);
        Console.WriteLine("cards " + Downloader.futCardsCollection.list.Count + " (" + Downloader.futCardsPacksCollection.list.Count + " packs), bios "
            + Downloader.playerBiosCollection.list.Count + ", clubs " + Downloader.clubsCollection.list.Count + ", leagues " + Downloader.leaguesCollection.list.Count
            + ", nations " + Downloader.nationsCollection.list.Count + ", World Cup nations " + Downloader.wcNationsCollection.list.Count);
        if (!isBase)
        {
            GiveawayPack.setAndSavePacks();
            // The tool saves the groups of SquadBuildingChallengesGroup.list: the one group offered, built from its record.
            Initializer.savedData = new SavesData();
            SBCGroupPacksCollector.SBCGroupPack.SBCPack sbc = new SBCGroupPacksCollector.SBCGroupPack.SBCPack { name = "Crown Call", spriteName = "CrownCall",
                description = "Three Crown League players in a full squad rated 80 or more", squadName = "Crown Call", formationId = 0, creditsReward = 2000,
                futCardRewardId = -1, packsRewardIds = new List<int> { 1 }, requirementTags = new List<SBCGroupPacksCollector.SBCGroupPack.SBCPack.RequirementTag>() };
            // Requirements (parameter type, comparison, parameter id, quantity): exactly 11 players, at least 3 of league 13, rating 80 or more.
            foreach (int[] r in new[] { new[] { 13, 1, 0, 11 }, new[] { 6, 0, 13, 3 }, new[] { 11, 0, 0, 80 } })
                sbc.requirementTags.Add(new SBCGroupPacksCollector.SBCGroupPack.SBCPack.RequirementTag { parameterTypeId = r[0], comparisonTypeId = r[1], parameterId = r[2], comparisonQuantity = r[3] });
            SquadBuildingChallengesGroup.list.Add(new SquadBuildingChallengesGroup(new SBCGroupPacksCollector.SBCGroupPack { name = "Crown Call", sbcGroupsClassIndex = 3,
                spriteName = "CrownCall", description = "Crown League challenges", sbcPacks = new List<SBCGroupPacksCollector.SBCGroupPack.SBCPack> { sbc },
                creditsReward = 5000, futCardRewardId = -1, packsRewardIds = new List<int> { 2 } }));
            new GameObject("SBCGroupsSaver").AddComponent<SBCGroupsSaverBehaviour>();
            RunUntilPrinted(30, "Done!");
            new GameObject("XmlsDownloader").AddComponent<XmlsDownloader>();
            RunUntilPrinted(30, "Finished Uploading", "Invalid", "Empty", "error");
        }
        string binaries = Directory.CreateDirectory(Path.Combine(repo, "src", "Resources", "Binaries")).FullName;
        foreach (string file in isBase ? Directory.GetFiles(Downloader.path + "Xmls", "*.txt") : new string[0])
            File.Copy(file, Path.Combine(binaries, Path.GetFileName(file)), true);
        // The update files the start reads; the whole pack collections are only the crawler's own state.
        foreach (string file in isBase ? new string[0] : Directory.GetFiles(Downloader.path, "*.txt", SearchOption.AllDirectories))
        {
            string name = Path.GetRelativePath(Downloader.path, file);
            if (name.StartsWith("Xmls") || name == "FUTCardsPacksCollection.txt" || name == "PlayerBiosPacksCollection.txt")
                continue;
            string target = Path.Combine(repo, "stubs", "GameServer", "packs", name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    // The tools say they are done by printing: frames run until one of the words is printed.
    static void RunUntilPrinted(double seconds, params string[] words)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        bool done = FrameDriver.RunUntil(() => Array.Exists(words, w => printed.ToString().Contains(w)), seconds);
        Console.SetOut(console);
        Console.Write(printed);
        if (!done)
            throw new TimeoutException("Nothing said " + string.Join(" or ", words) + " in " + seconds + " s.");
    }
}
