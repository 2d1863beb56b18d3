/*
 * Tests that load the shipped card data through GameStart.Run and check squad maths on it:
 * chemistry, rating, formation changes, manager and loyalty bonuses, SBC requirements, chemistry
 * combinations, auto-built squads, reloading from a tag, and the formation dropdown. FourFourTwo
 * and Build read Initializer's collections, so each test runs GameStart.Run before calling them.
 * FourFourTwo picks eleven cards of one club in 4-4-2 slot order, and Build places them slot by
 * slot in a new squad.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SquadTests
{
    // The best free base card of each 4-4-2 role from one club of the shipped data, in slot order.
    static FUTCard[] FourFourTwo(int clubId)
    {
        // Sorting by overall, highest first, makes the First in the next line pick the best
        // remaining card of each role.
        List<FUTCard> cards = Initializer.futCardsCollection.list.Where(fc => fc.clubId == clubId && fc.Card.Id <= 5).OrderByDescending(fc => fc.overall).ToList();
        // Each chosen card is removed, so the second CB, CM and ST get the next best card of that
        // role. First throws if the club has too few cards for a role.
        return new[] { "GK", "RB", "CB", "CB", "LB", "RM", "CM", "CM", "LM", "ST", "ST" }.Select(r => { FUTCard c = cards.First(fc => fc.role == r); cards.Remove(c); return c; }).ToArray();
    }

    /// <summary>
    /// Card i goes into SquadSlots[i], so the array order has to match the formation's slot order.
    /// </summary>
    static Squad Build(Squad.SquadTypes squadType, FUTCard[] cards, Formation formation)
    {
        Squad squad = new Squad("Test", squadType, formation);
        for (int i = 0; i < cards.Length; i++)
            squad.setFutCard(squad.SquadSlots[i], cards[i]);
        return squad;
    }

    [Fact]
    public void ChemistryAndRatingOfCardsInAFormation()
    {
        GameStart.Run();
        // One club, league and nation on every link, each player in his own role: 10 each.
        Squad squad = Build(Squad.SquadTypes.Normal, FourFourTwo(101), Formation.list[0]);
        // 110 is eleven starters at 10 each. TeamChemistry is asserted at 100 for the same squad.
        Assert.Equal(new[] { 110, 100, 87 }, new[] { squad.RealTeamChemistry, squad.TeamChemistry, squad.Rating });
    }

    [Fact]
    public void FormationChangeRecomputesTheChemistry()
    {
        GameStart.Run();
        Squad squad = Build(Squad.SquadTypes.Normal, FourFourTwo(101), Formation.list[0]);
        // Setting Formation alone has to update the chemistry: 110 − (10−5) − (10−2) − (10−2) =
        // 89.
        squad.Formation = Formation.list[1];
        // In the 4-3-3 the RM plays CM (5), the LM RW (2) and the second ST LW (2).
        Assert.Equal(89, squad.RealTeamChemistry);
    }

    [Fact]
    public void ManagerOfTheLeagueAddsOneToEachStarter()
    {
        GameStart.Run();
        FUTCard[] cards = FourFourTwo(101);
        Squad squad = Build(Squad.SquadTypes.Normal, cards, Formation.list[1]);
        Assert.Equal(89, squad.RealTeamChemistry);
        // The total rises by 3, not 11. This matches only the three out-of-role starters (5, 2, 2)
        // each gaining a point, while the eight already at 10 stay there.
        squad.Manager = new Manager(squad, string.Empty, cards[0].Club.League.Id, -1);
        Assert.Equal(92, squad.RealTeamChemistry);
    }

    [Fact]
    public void LoyaltyOfAStarterCountsInTheTeamChemistry()
    {
        GameStart.Run();
        Squad squad = Build(Squad.SquadTypes.Normal, FourFourTwo(101), Formation.list[1]);
        // In the 4-3-3 the RM plays CM (5): loyalty gives him one more.
        squad.SquadSlots[5].FUTCardInteractable.Loyalty = 1;
        Assert.Equal(90, squad.RealTeamChemistry);
    }

    [Fact]
    public void SBCRequirementsCheckTheSquad()
    {
        GameStart.Run();
        Squad squad = Build(Squad.SquadTypes.SquadBuildingChallenge, FourFourTwo(101), Formation.list[0]);
        var chemistry = new SquadBuildingChallenge.Requirement(SquadBuildingChallenge.Requirement.ParameterTypes.SquadChemistry, SquadBuildingChallenge.Requirement.ComparisonTypes.Minimum, 0, 100);
        var sameClub = new SquadBuildingChallenge.Requirement(SquadBuildingChallenge.Requirement.ParameterTypes.PlayersOfTheSameClub, SquadBuildingChallenge.Requirement.ComparisonTypes.Minimum, 0, 11);
        var sbc = new SquadBuildingChallenge("Test", "Test", string.Empty, squad, new List<SquadBuildingChallenge.Requirement> { chemistry, sameClub }, false, 0, new List<Pack>());
        // With all eleven from club 101, both requirements hold, so the SBC can be submitted.
        Assert.True(sbc.IsSubmittable);

        // Index 2 of FourFourTwo's order is the first CB, so one CB of club 101 is swapped for one
        // of club 102. The requirements are read again afterwards, so IsSatisfied follows the
        // squad's current cards.
        squad.setFutCard(squad.SquadSlots[2], FourFourTwo(102)[2]);
        Assert.True(chemistry.IsSatisfied);
        Assert.False(sameClub.IsSatisfied);
        // One failing requirement is enough to block submission, even though the chemistry minimum
        // still holds.
        Assert.False(sbc.IsSubmittable);
    }

    [Fact]
    public void BestChemistryCombinationsOfACard()
    {
        GameStart.Run();
        FUTCard[] cards = FourFourTwo(101);
        // The cast picks the constructor that takes a Squad, here with no squad at all.
        List<ChemistryCombination> striker = new FUTCardInteractable((Squad)null, cards[9]).ChemistryCombinations;
        Assert.Equal(16 * 12, striker.Count);
        // Zip pairs each combination with the next one, which checks that the list is ordered by
        // Overall, highest first.
        Assert.True(striker.Zip(striker.Skip(1), (a, b) => a.Overall >= b.Overall).All(sorted => sorted));
        Assert.Equal("CF CREATOR", striker[0].Role.Name + " " + striker[0].ChemistryStyle.Name);
        // For a goalkeeper only these four styles come back, in this exact order.
        Assert.Equal(new[] { "SHOT STOPPER", "SAFE HANDS", "KEEPER", "SWEEPER KEEPER" }, new FUTCardInteractable((Squad)null, cards[0]).ChemistryCombinations.Select(cc => cc.ChemistryStyle.Name));
        // A squad gives each card the best style for its role.
        Assert.Equal("STRIKER", Build(Squad.SquadTypes.Normal, cards, Formation.list[0]).SquadSlots[9].FUTCardInteractable.ChemistryStyle.Name);
    }

    [Fact]
    public void AutoBuiltSquadTakesTheFirstFormationWhenItFitsBest()
    {
        GameStart.Run();
        // A 4-4-2 eleven and seven goalkeepers of other clubs for the bench.
        List<FUTCard> cards = FourFourTwo(101).Concat(Initializer.futCardsCollection.list.Where(fc => fc.role == "GK" && fc.clubId != 101).Take(7)).ToList();
        // Eighteen cards are passed in. The eleven that fit a 4-4-2 should make getByFUTCardsList
        // keep the first formation.
        Assert.Equal("4-4-2", Squad.getByFUTCardsList(cards).Formation.Name);
    }

    [Fact]
    public void AutoBuiltSquadOfFewerThanEighteenPlayersFillsTheBenchWithTheRest()
    {
        GameStart.Run();
        // Fourteen players, each card twice.
        List<FUTCard> cards = FourFourTwo(101).Concat(Initializer.futCardsCollection.list.Where(fc => fc.role == "GK" && fc.clubId != 101).Take(3)).ToList();
        // Twenty-eight cards go in, but only 14 are counted, so each repeated card is taken once.
        Assert.Equal(14, Squad.getByFUTCardsList(cards.Concat(cards).ToList()).PlayersCount);
    }

    [Fact]
    public void SquadReloadedFromItsTagKeepsItsChemistry()
    {
        GameStart.Run();
        Squad squad = Build(Squad.SquadTypes.Normal, FourFourTwo(101), Formation.list[0]);
        // A squad rebuilt from its SquadTag has to give the same 110 as the squad it came from.
        Assert.Equal(110, new Squad(new SquadTagsCollector.SquadTag(squad), Squad.SquadTypes.Normal).RealTeamChemistry);
    }

    [Fact]
    public void FormationDropdownOpensOnTheSquadsFormation()
    {
        GameStart.Run();
        // The static squad is set before the behaviour is added, so the behaviour can read it.
        SquadBuilderBehaviour.Squad = new Squad("Test", Squad.SquadTypes.Normal, Formation.list[2]);
        Dropdown dropdown = new GameObject("FormationDropdown").AddComponent<Dropdown>();
        dropdown.gameObject.AddComponent<FormationDropdownBehaviour>();
        FrameDriver.Step();
        // After one FrameDriver.Step, the dropdown shows index 2, matching Formation.list[2].
        Assert.Equal(2, dropdown.value);
    }
}
