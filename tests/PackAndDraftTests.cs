/*
 * Plays through pack opening, the club, drafts, simulated matches and the pack store as their
 * screens would, starting the game with GameStart.Run where loaded data is needed. Behaviours find
 * their children by name, so each screen is first built as a tree of named objects by Ui, with the
 * components named after a colon; buttons are then pressed by invoking onClick and frames run
 * through FrameDriver. Open and FullDraft are shared steps: Open reads its result from
 * PackOpenerBehaviour's static list of opened cards, and FullDraft leaves a complete draft in
 * DraftMenuBehaviour.draft for the draft tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Types = PackListsCollector.PackListTypes;

public class PackAndDraftTests
{
    // Builds a scene object and its named children; "a/b:Text,Button" adds those components to b.
    static Transform Ui(string root, params string[] specs)
    {
        // Each spec is "path" or "path:components"; empty path parts are dropped, so
        // ":Button,Image" puts the components on the root itself.
        Transform r = new GameObject(root).transform;
        foreach (string spec in specs)
        {
            string[] parts = spec.Split(':');
            Transform t = r;
            foreach (string n in parts[0].Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                Transform c = t.Find(n);
                // An existing child is reused, so specs with a common prefix share their parents.
                if (c == null) { c = new GameObject(n).transform; c.SetParent(t); }
                t = c;
            }
            if (parts.Length > 1)
                foreach (string comp in parts[1].Split(','))
                    t.gameObject.AddComponent(typeof(Text).Assembly.GetTypes().Concat(typeof(Pack).Assembly.GetTypes()).First(ty => ty.Name == comp));
        }
        return r;
    }

    // The pack screen's PackBehaviour draws the pack to open, as in the PackOpener scene.
    static List<FUTCard> Open(int packId)
    {
        // PackBehaviour reads the pack to open from the saved data, so it is set before the object
        // is made.
        Initializer.savedData.packIdToOpen = packId;
        Ui("Pack", "PackTrigger:EventTrigger").gameObject.AddComponent<PackBehaviour>().enabled = false;
        // One frame step is enough for the draw; the pulled cards are then read from
        // PackOpenerBehaviour's static list.
        FrameDriver.Step();
        return PackOpenerBehaviour.packOpenedFUTCardInteractables.Select(fci => fci.FUTCard).ToList();
    }

    /// <summary>
    /// Turns the pack-list indexes of the given types into card ids through
    /// Initializer.futCardsCollection; an id in more than one pool appears more than once.
    /// </summary>
    static int[] Pool(params Types[] types) => types.SelectMany(t => Initializer.packListsCollection.getIndexesListByPackListType(t)).Select(i => Initializer.futCardsCollection.list[i].id).ToArray();

    [Fact]
    public void StorePackDrawsItsSizeOfDistinctPlayersFromItsPools()
    {
        GameStart.Run();
        List<FUTCard> pulls = Open(1);
        Assert.Equal(Pack.getById(1).Size, pulls.Count);
        Assert.Equal(pulls.Count, pulls.Select(c => c.playerBioId).Distinct().Count());
        Assert.All(pulls, c => Assert.Contains(c.id, Pool(Types.Icons, Types.SpecialGolds, Types.RareGolds, Types.NonRareGolds)));
        // At least three of the pulls come from the icon, special gold and rare gold pools rather
        // than the non-rare golds.
        Assert.True(pulls.Count(c => Pool(Types.Icons, Types.SpecialGolds, Types.RareGolds).Contains(c.id)) >= 3);
    }

    [Fact]
    public void RewardPackKeepsItsIdAcrossLaunchesAndOpensToItsCard()
    {
        GameStart.Run();
        FUTCard card = Initializer.futCardsCollection.list[5];
        var noRequirements = new List<SquadBuildingChallenge.Requirement>();
        Pack reward = new SquadBuildingChallenge("S", "S", "S", null, noRequirements, false, 0, card.id).PacksReward[0];
        // Two challenges built with the same card get the same reward pack id, so a saved pack id
        // still finds its pack after a restart.
        Assert.Equal(reward.Id, new SquadBuildingChallenge("S", "S", "S", null, noRequirements, false, 0, card.id).PacksReward[0].Id);
        Assert.False(Pack.getById(reward.Id).IsStorePack);
        // The reward pack opens to exactly the card it was built with.
        Assert.Equal(new[] { card }, Open(reward.Id));
    }

    [Fact]
    public void KeptPullsJoinTheClubByOverallAndQuickSoldDuplicatesPayTheirPrice()
    {
        GameStart.Run();
        List<FUTCard> pulls = Open(1);
        int coins = MenuBehaviour.Coins;
        // Every pull is added twice: the first add puts it in the club, the second counts it once
        // as a duplicate.
        pulls.ForEach(Initializer.savedData.addFutCardToClub);
        pulls.ForEach(Initializer.savedData.addFutCardToClub);
        // The club's tags carry the overall as their type and are kept in descending overall
        // order.
        Assert.Equal(pulls.Select(c => c.Overall).OrderByDescending(o => o), Initializer.savedData.myFutCardsIds.list.Select(t => t.type));
        Assert.All(pulls, c => Assert.Equal(1, Initializer.savedData.duplicateFutCardsIds.getItemById(c.Id).value));
        // Coins added through MenuBehaviour must land in the saved data's Coins.
        pulls.ForEach(c => MenuBehaviour.Coins += c.DiscardPrice);
        Assert.Equal(coins + pulls.Sum(c => c.DiscardPrice), Initializer.savedData.Coins);
    }

    // New Draft, the formation, a pick for each of the 23 slots and a manager, as the draft screens
    // call them; then the four opponents.
    static Draft FullDraft()
    {
        // Set on DraftMenuBehaviour first, as the draft screens read it there, before the draft
        // save data is made.
        Draft draft = DraftMenuBehaviour.draft = new Draft(false);
        SavesData.createDraftSavedData();
        draft.chooseFormation(0);
        // The first pick comes from the slot already active after the formation is chosen; the
        // loop then fills the rest.
        draft.chooseCard(draft.ActiveSelectionSlot, draft.ActiveSelectionSlot.extractedFutCards[0]);
        // ToList takes a snapshot, as each pick changes which slots still lack a card.
        foreach (Draft.SelectionSlot slot in draft.SelectionSlots.Where(s => !s.squadSlot.futCardExists()).ToList())
        {
            draft.ActiveSelectionSlot = slot;
            slot.extractFutCards();
            draft.chooseCard(slot, slot.extractedFutCards[0]);
        }
        draft.extractManagers();
        draft.chooseManager(draft.ManagerChoices[0]);
        // The match creation is a coroutine drained at once, without frames.
        var creation = draft.extractMatches(null);
        while (creation.MoveNext()) { }
        return draft;
    }

    [Fact]
    public void DraftPicksFillTheTeamAndItsFourMatchesPlayWithTheSavedTeam()
    {
        GameStart.Run();
        Draft draft = FullDraft();
        Assert.True(draft.isTeamCompleted());
        // The 23 picks are 23 different players.
        Assert.Equal(23, draft.Team.Squad.SquadSlots.Select(s => s.FUTCardInteractable.FUTCard.playerBioId).Distinct().Count());
        // Each match's first team is the draft's own team object, not a copy.
        Assert.All(draft.Matches, m => Assert.Same(draft.Team, m.MatchTeams[0].Team));

        // Loading builds a new draft, whose matches must point again at the loaded team.
        DraftSavesData.load();
        Assert.NotSame(draft, DraftMenuBehaviour.draft);
        Assert.All(DraftMenuBehaviour.draft.Matches, m => Assert.Same(DraftMenuBehaviour.draft.Team, m.MatchTeams[0].Team));
    }

    [Fact]
    public void SimulatedMatchHasAWinnerAndOnlyStartersScore()
    {
        GameStart.Run();
        SimpleMatch match = FullDraft().MatchToPlay;
        match.simulate();
        Assert.True(match.IsMatchEnded);
        // Unequal goals mean no draw, and the two results must differ.
        Assert.NotEqual(match.MatchTeams[0].goals, match.MatchTeams[1].goals);
        Assert.NotEqual(match.MatchTeams[0].Result, match.MatchTeams[1].Result);
        foreach (MatchTeam team in match.MatchTeams)
        {
            var scorers = match.matchHighlights.Where(h => h.matchTeam == team).Select(h => h.futCard.playerBioId).ToList();
            // Each team has one highlight per goal, each scored by one of its first 11 slots.
            Assert.Equal(team.goals, scorers.Count);
            Assert.All(scorers, id => Assert.Contains(id, team.Team.Squad.SquadSlots.Take(11).Select(s => s.FUTCardInteractable.FUTCard.playerBioId)));
        }
    }

    [Fact]
    public void DraftRewardAddsItsPacksAndCredits()
    {
        GameStart.Run();
        Draft draft = FullDraft();
        // Matches are simulated until the draft is completed, before its overview is built.
        while (!draft.IsCompleted)
            draft.MatchToPlay.simulate();
        int coins = MenuBehaviour.Coins;
        string rewards = "MessageCanvas/MessageBackground/MessageBox/RewardLayout/";
        Transform camera = Ui("Main Camera", new[] { "Canvas/MainLayout/PlayNextMatchButton:Button", "Canvas/MainLayout/PlayNextMatchButton/Text:Text",
            "Canvas/MainLayout/PlayNextMatchButton/MatchLayout", "Canvas/MainLayout/PlayNextMatchButton/RewardLayout", "Canvas/MainLayout/WinsButton/Text:Text",
            "Canvas/MainLayout/WinsButton/Image/Text:Text", rewards + "Credits/Image/Text:Text" }
            .Concat(Enumerable.Range(0, 3).SelectMany(i => new[] { rewards + "Pack" + i + "/Image:Image", rewards + "Pack" + i + "/Text:Text" })).ToArray());
        camera.Find("MessageCanvas").gameObject.AddComponent<DraftOverviewMessageCanvasBehaviour>();
        camera.gameObject.AddComponent<DraftOverviewBehaviour>().refreshMainLayout();
        // Pressing play-next on a completed draft delivers its reward.
        camera.Find("Canvas/MainLayout/PlayNextMatchButton").GetComponent<Button>().onClick.Invoke();

        List<Pack> packs = Initializer.savedData.myPackIds.Select(Pack.getById).ToList();
        Assert.InRange(packs.Count, 1, 3);
        Assert.All(packs, p => Assert.True(p.IsStorePack));
        int credits = MenuBehaviour.Coins - coins;
        // Credits are paid only for four wins; below that none are given.
        if (draft.Wons < 4) Assert.Equal(0, credits);
        Assert.Null(DraftMenuBehaviour.draft);
        // The draft is cleared both in memory and from the saved data.
        Assert.False(Initializer.savedData.existsSavedDraft());
    }

    [Fact]
    public void DraftSummaryOpensOnlyOnTheRefreshThatCompletesTheTeam()
    {
        GameStart.Run();
        FullDraft();
        string box = "MessageCanvas/MessageBackground/MessageBox/";
        Transform camera = Ui("Main Camera", "Canvas/Pitch/Label/Rating/Value:Text", "Canvas/Pitch/Label/Chemistry/Value:Text", "Canvas/Pitch/ManagerLabel/League:Image",
            "Canvas/Pitch/ManagerLabel/Nation:Image", box + "DraftRating/RadialBar/Filler:Image", box + "DraftRating/Text:Text", box + "CardsLayout",
            box + "LeaguesLayout/Quantity:Text", box + "NationsLayout/Quantity:Text", box + "ContinueButton:Button");
        // The summary is the behaviour whose enabled flag the asserts below read.
        var summary = camera.Find("MessageCanvas").gameObject.AddComponent<DraftBuilderMessageCanvasBehaviour>();
        // The builder's Start (the whole screen) is not run: the team was not complete when it ran.
        DraftBuilderBehaviour builder = camera.gameObject.AddComponent<DraftBuilderBehaviour>();
        // Disabled before the step so its Start does not run.
        builder.enabled = false;
        FrameDriver.Step();
        builder.fullRefresh();
        // The refresh that completes the team starts the summary; frames then run until it is
        // disabled again, so the last check sees only the second refresh.
        Assert.True(FrameDriver.RunUntil(() => !summary.enabled));

        // As a swap after the completion does.
        builder.fullRefresh();

        Assert.False(summary.enabled);
    }

    [Fact]
    public void DraftPoolsLeaveOutALowerIdSpecialCardWhoseBioHasNoTag()
    {
        Initializer.futCardsCollection = new FUTCardsCollector();
        // A totw card of bio 7 with no id tag for that bio, against an empty tag collection.
        Initializer.futCardsCollection.list.Add(new FUTCard(7, 1, 7, 80, "ST", 101, 13, " totw", new int[6], new int[34]));
        Initializer.playerBiosIdTagsCollection = new IdTagsCollector();
        // Every draft pool must then be empty.
        Assert.All(new DraftListsCollector().idTagsCollectorsCollection, tags => Assert.Empty(tags.list));
    }

    // The PackStore scene's objects that PacksStoreBehaviour finds by name.
    static Transform Store(params string[] more) => Ui("PackStore", new[] { "Canvas/Background", "Canvas/Layout/WatchVideoButton:Button",
        "Canvas/Layout/WatchVideoButton/Quantity:Text", "Canvas/Layout/Buttons/StorePacksButton:Button", "Canvas/Layout/Buttons/LightningRoundsButton:Button",
        "Canvas/Layout/Buttons/MyPacksText", "Canvas/Layout/PacksScrollRect/PacksLayout", "Canvas/Layout/PacksScrollRect/NoPacksText:Text" }.Concat(more).ToArray());

    [Fact]
    public void GoOpenItOpensThePurchasedGlobalPack()
    {
        GameStart.Run();
        // Enough coins for any purchase, and global pack 96 already bought, in Lightning Rounds
        // mode.
        Initializer.savedData.Coins = 1000000;
        Initializer.savedData.globalLRPurchasedPackId = 96;
        PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.LightningRounds;
        string box = "Canvas/MessageBackground/MessageBox/";
        Transform store = Store("Canvas/MessageBackground:Button", "Canvas/MessageBackground/CounterMessageBox", box + "Text:Text", box + "OkButton:Button",
            box + "OkButton/Text:Text", box + "CancelButton:Button", box + "CancelButton/Text:Text", "Canvas/MessageBackground:PacksStoreMessageBackgroundBehaviour");
        // A fixed timer, so the store's time checks do not depend on the clock.
        store.gameObject.AddComponent<PacksStoreBehaviour>().timer = new Timer("2018|06|01|12|00|00");
        Transform element = Ui("PackElement", ":Button,Image", "PackImage/Image0:Image", "PackImage/Image1:Image", "TextsLayout/PackName:Text",
            "TextsLayout/Description:Text", "TextsLayout/Size/Text:Text", "TextsLayout/Price/Text:Text", "LightningRound/Time/Text:Text",
            "LightningRound/Discount/Text:Text", "LightningRound/Quantity/Text:Text");
        element.gameObject.AddComponent<PacksStoreElementBehaviour>().build(Pack.getById(8), new List<string> { "7", "1", "0", "3", "2018|06|02|12|00|00" });
        // Pressing the element for pack 8 opens the store's message; the two OK presses go through
        // its prompts.
        element.GetComponent<Button>().onClick.Invoke();
        Button ok = store.Find("Canvas/MessageBackground/MessageBox/OkButton").GetComponent<Button>();
        ok.onClick.Invoke();
        ok.onClick.Invoke();
        // The pack set to open is the bought pack 96, not pack 8.
        Assert.Equal(96, Initializer.savedData.packIdToOpen);
    }

    [Fact]
    public void StoreTabReopensAfterLightningRoundsCannotBeShown()
    {
        GameStart.Run();
        // With the connection error set, the Lightning Rounds tab cannot be shown; three frames
        // let the store react to it before its Store tab is pressed.
        Initializer.connectionError = true;
        PacksStoreBehaviour.packsStoreMode = PacksStoreBehaviour.PacksStoreModes.LightningRounds;
        Store().gameObject.AddComponent<PacksStoreBehaviour>();
        FrameDriver.RunFrames(3);
        PacksStoreBehaviour.current.StorePacksButton.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(PacksStoreBehaviour.PacksStoreModes.Store, PacksStoreBehaviour.packsStoreMode);
    }

    // The PackOpener scene's objects that PackOpenerBehaviour finds by name; its Start is not run.
    static PackOpenerBehaviour Opener(params string[] more)
    {
        PackOpenerBehaviour opener = Ui("PackOpener", new[] { "Canvas/Background", "Canvas/PackLayout", "ObscurerCanvas/Obscurer:Image" }.Concat(more).ToArray())
            .gameObject.AddComponent<PackOpenerBehaviour>();
        opener.enabled = false;
        return opener;
    }

    [Fact]
    public void KeepingAOneCardGlobalPackLetsAnotherGlobalPackBeBought()
    {
        GameStart.Run();
        // Pack 96 is both the pack to open and the bought global pack, and it is in the player's
        // packs.
        Initializer.savedData.packIdToOpen = Initializer.savedData.globalLRPurchasedPackId = 96;
        Initializer.savedData.myPackIds.Add(96);
        FUTCard card = Initializer.futCardsCollection.list.First(c => c.PackOpenType == 3);
        // The card is already in the club, so keeping it again counts as a duplicate.
        Initializer.savedData.addFutCardToClub(card);
        PackOpenerBehaviour.packOpenedFUTCardInteractables = new List<FUTCardInteractable> { new FUTCardInteractable(null, card) };
        string[] face = { "Player:Image,Shadow", "Overall:Text", "Role:Text", "Badge:Image", "Nationality:Image", "ChemistryStyle/ChemistryImage:Image",
            "ChemistryStyle/ChemistryName:Text", "Name:Text", "LeftStatsNames:Text", "RightStatsNames:Text", "LeftStatsValues:Text", "RightStatsValues:Text" };
        Transform pack = Opener(new[] { "Canvas/Pack/PackSideA:Image", "Canvas/Pack/PackSideB:Image", "Canvas/Pack/TouchText:Text", "Canvas/Pack/SavePackButton:Button",
            "Canvas/Pack/CardNormal:Image,FUTCardNormalBehaviour" }.Concat(face.Select(f => "Canvas/Pack/CardNormal/" + f)).ToArray()).transform.Find("Canvas/Pack");
        // Hidden first, so its showing up marks the end of the pack animation.
        pack.Find("SavePackButton").gameObject.SetActive(false);
        pack.gameObject.AddComponent<PackAnimationBehaviour>();
        Assert.True(FrameDriver.RunUntil(() => pack.Find("SavePackButton").gameObject.activeSelf));
        pack.Find("SavePackButton").GetComponent<Button>().onClick.Invoke();
        // Keeping the card records the duplicate, removes pack 96 from the player's packs and sets
        // the global purchase back to -1, so another global pack can be bought.
        Assert.True(Initializer.savedData.duplicateFutCardsIds.itemExistsInList(card.Id));
        Assert.DoesNotContain(96, Initializer.savedData.myPackIds);
        Assert.Equal(-1, Initializer.savedData.globalLRPurchasedPackId);
    }

    [Fact]
    public void RebuildAfterANonStandardPackOnAnAdTurnDoesNotThrow()
    {
        GameStart.Run();
        // A video is due today, the pack counter is set and the opened-card list is empty, the
        // state the rebuild must handle.
        Initializer.savedData.videoToShowToday = 1;
        PackOpenerBehaviour.packCounter = 5;
        PackOpenerBehaviour.packOpenedFUTCardInteractables = new List<FUTCardInteractable>();
        PackOpenerBehaviour opener = Opener();
        opener.hasToReturnToMyPacks = true;
        // Record.Exception returns null only when startReBuild throws nothing.
        Assert.Null(Record.Exception(() => opener.startReBuild()));
    }
}
