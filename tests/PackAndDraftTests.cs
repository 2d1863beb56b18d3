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
        Transform r = new GameObject(root).transform;
        foreach (string spec in specs)
        {
            string[] parts = spec.Split(':');
            Transform t = r;
            foreach (string n in parts[0].Split('/'))
            {
                Transform c = t.Find(n);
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
        Initializer.savedData.packIdToOpen = packId;
        Ui("Pack", "PackTrigger:EventTrigger").gameObject.AddComponent<PackBehaviour>().enabled = false;
        FrameDriver.Step();
        return PackOpenerBehaviour.packOpenedFUTCardInteractables.Select(fci => fci.FUTCard).ToList();
    }

    static int[] Pool(params Types[] types) => types.SelectMany(t => Initializer.packListsCollection.getIndexesListByPackListType(t)).Select(i => Initializer.futCardsCollection.list[i].id).ToArray();

    [Fact]
    public void StorePackDrawsItsSizeOfDistinctPlayersFromItsPools()
    {
        GameStart.Run();
        List<FUTCard> pulls = Open(1);
        Assert.Equal(Pack.getById(1).Size, pulls.Count);
        Assert.Equal(pulls.Count, pulls.Select(c => c.playerBioId).Distinct().Count());
        Assert.All(pulls, c => Assert.Contains(c.id, Pool(Types.Icons, Types.SpecialGolds, Types.RareGolds, Types.NonRareGolds)));
        Assert.True(pulls.Count(c => Pool(Types.Icons, Types.SpecialGolds, Types.RareGolds).Contains(c.id)) >= 3);
    }

    [Fact]
    public void RewardPackKeepsItsIdAcrossLaunchesAndOpensToItsCard()
    {
        GameStart.Run();
        FUTCard card = Initializer.futCardsCollection.list[5];
        var noRequirements = new List<SquadBuildingChallenge.Requirement>();
        Pack reward = new SquadBuildingChallenge("S", "S", "S", null, noRequirements, false, 0, card.id).PacksReward[0];
        Assert.Equal(reward.Id, new SquadBuildingChallenge("S", "S", "S", null, noRequirements, false, 0, card.id).PacksReward[0].Id);
        Assert.False(Pack.getById(reward.Id).IsStorePack);
        Assert.Equal(new[] { card }, Open(reward.Id));
    }

    [Fact]
    public void KeptPullsJoinTheClubByOverallAndQuickSoldDuplicatesPayTheirPrice()
    {
        GameStart.Run();
        List<FUTCard> pulls = Open(1);
        int coins = MenuBehaviour.Coins;
        pulls.ForEach(Initializer.savedData.addFutCardToClub);
        pulls.ForEach(Initializer.savedData.addFutCardToClub);
        Assert.Equal(pulls.Select(c => c.Overall).OrderByDescending(o => o), Initializer.savedData.myFutCardsIds.list.Select(t => t.type));
        Assert.All(pulls, c => Assert.Equal(1, Initializer.savedData.duplicateFutCardsIds.getItemById(c.Id).value));
        pulls.ForEach(c => MenuBehaviour.Coins += c.DiscardPrice);
        Assert.Equal(coins + pulls.Sum(c => c.DiscardPrice), Initializer.savedData.Coins);
    }

    // New Draft, the formation, a pick for each of the 23 slots and a manager, as the draft screens
    // call them; then the four opponents.
    static Draft FullDraft()
    {
        Draft draft = DraftMenuBehaviour.draft = new Draft(false);
        SavesData.createDraftSavedData();
        draft.chooseFormation(0);
        draft.chooseCard(draft.ActiveSelectionSlot, draft.ActiveSelectionSlot.extractedFutCards[0]);
        foreach (Draft.SelectionSlot slot in draft.SelectionSlots.Where(s => !s.squadSlot.futCardExists()).ToList())
        {
            draft.ActiveSelectionSlot = slot;
            slot.extractFutCards();
            draft.chooseCard(slot, slot.extractedFutCards[0]);
        }
        draft.extractManagers();
        draft.chooseManager(draft.ManagerChoices[0]);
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
        Assert.Equal(23, draft.Team.Squad.SquadSlots.Select(s => s.FUTCardInteractable.FUTCard.playerBioId).Distinct().Count());
        Assert.All(draft.Matches, m => Assert.Same(draft.Team, m.MatchTeams[0].Team));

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
        Assert.NotEqual(match.MatchTeams[0].goals, match.MatchTeams[1].goals);
        Assert.NotEqual(match.MatchTeams[0].Result, match.MatchTeams[1].Result);
        foreach (MatchTeam team in match.MatchTeams)
        {
            var scorers = match.matchHighlights.Where(h => h.matchTeam == team).Select(h => h.futCard.playerBioId).ToList();
            Assert.Equal(team.goals, scorers.Count);
            Assert.All(scorers, id => Assert.Contains(id, team.Team.Squad.SquadSlots.Take(11).Select(s => s.FUTCardInteractable.FUTCard.playerBioId)));
        }
    }

    [Fact]
    public void DraftRewardAddsItsPacksAndCredits()
    {
        GameStart.Run();
        Draft draft = FullDraft();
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
        camera.Find("Canvas/MainLayout/PlayNextMatchButton").GetComponent<Button>().onClick.Invoke();

        List<Pack> packs = Initializer.savedData.myPackIds.Select(Pack.getById).ToList();
        Assert.InRange(packs.Count, 1, 3);
        Assert.All(packs, p => Assert.True(p.IsStorePack));
        int credits = MenuBehaviour.Coins - coins;
        if (draft.Wons < 4) Assert.Equal(0, credits);
        Assert.Null(DraftMenuBehaviour.draft);
        Assert.False(Initializer.savedData.existsSavedDraft());
    }
}
