/*
 * Checks the game's data classes against the loaded game and against small hand-built collections:
 * card lookups of type, club, league and bio with each type's pack and discard rules, the card
 * image fallback, merging packs into base collections, the transfer list count, names with
 * character codes, and the saving and rebuilding of squad building challenge groups. Tests that
 * need loaded data first call GameStart.Run, which fills the static Initializer collections the
 * asserts read; the others build their collections by hand. Static settings a test changes,
 * FUTCard.faceVisualization and Downloader.path, are set back at its end.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataClassesTests
{
    /// <summary>
    /// Only the id, the overall and the type string vary; the id fills both of the first two
    /// arguments, and the rest are zeros, "ST" and zero-filled arrays of 6 and 34.
    /// </summary>
    static FUTCard NewCard(int id, string cardType, int overall) => new FUTCard(id, id, 0, overall, "ST", 0, 0, cardType, new int[6], new int[34]);
    /// <summary>
    /// Pairs the PackOpenType and the DiscardPrice of an 80-rated card of the given type, so each
    /// assert below reads as {pack open type, discard price}, e.g. {0, 96000} for " icon".
    /// </summary>
    static int[] RulesAt80(string cardType) => new[] { NewCard(1, cardType, 80).PackOpenType, NewCard(1, cardType, 80).DiscardPrice };

    [Fact]
    public void FUTCardResolvesTypeClubLeagueAndBioAndTheirRules()
    {
        GameStart.Run();
        // The first card whose card type id is 5 or less, so its type is one of the listed types.
        FUTCard futCard = Initializer.futCardsCollection.list.First(fc => fc.Card.Id <= 5);
        // Assert.Same: the card's type is the very object stored in Card.list at its id, not an
        // equal copy.
        Assert.Same(Card.list[futCard.Card.Id], futCard.Card);
        Assert.Equal(futCard.clubId, futCard.Club.Id);
        // The club's league is resolved through the leagues collection by the club's leagueId,
        // again as the same object.
        Assert.Same(Initializer.leaguesCollection.getItemById(futCard.Club.leagueId), futCard.Club.League);
        Assert.Equal(futCard.playerBioId, futCard.PlayerBio.Id);

        // Type strings as the crawler parses them from a page (leading space kept).
        Assert.Equal(new[] { 0, 96000 }, RulesAt80(" icon"));
        Assert.Equal(new[] { 1, 9760 }, RulesAt80(" totw"));
        Assert.Equal(new[] { 2, 640 }, RulesAt80(" rare-gold"));
        Assert.Equal(new[] { 3, 320 }, RulesAt80(" non-rare-gold"));
        // A type string without the leading space also resolves, and one type can be World Cup and
        // icon at once.
        Assert.True(Card.getFromString("world-cup-icon").IsWorldCupCard && Card.getFromString("world-cup-icon").IsIconCard);
    }

    [Fact]
    public void CardImageOfABioInTheWorldCupListTriesTheBioIdAfterAFailedDownload()
    {
        GameStart.Run();
        // The first bio is added to the World Cup list, so the card below uses a bio found in both
        // lists.
        PlayerBio bio = Initializer.playerBiosCollection.list[0];
        Initializer.savedLists.wcPlayerBiosCollection.list.Add(bio);
        FUTCard card = new FUTCard(bio.id, 1, 987654321, 80, "ST", 0, 0, " rare-gold", new int[6], new int[34]);
        Image image = new GameObject("Player").AddComponent<Image>();
        // Runs once with face visualization on and once with it off, so both image paths are
        // driven.
        foreach (bool faces in new[] { true, false })
        {
            FUTCard.faceVisualization = faces;
            // The coroutine is stepped by hand; whenever it yields a WWW, frames run until that
            // request ends before the next step, so a failed download is followed by the next
            // attempt.
            for (IEnumerator e = card.setImageToImageComponent(image, false); e.MoveNext();)
                if (e.Current is WWW www) Assert.True(FrameDriver.RunUntil(() => www.isDone));
            Assert.True(image.enabled);
        }
        // faceVisualization is static; it is set to false here so later tests do not start with it
        // on.
        FUTCard.faceVisualization = false;
    }

    [Fact]
    public void PacksReplaceCardsAndBiosWithTheirIdAndAddTheRest()
    {
        var cards = new FUTCardsCollector();
        cards.list.AddRange(new[] { NewCard(1, "rare-gold", 70), NewCard(2, "rare-gold", 70) });
        var packs = new FUTCardsPacksCollector();
        packs.list.Add(new FUTCardsPacksCollector.FUTCardsPack(new FUTCardsCollector()));
        packs.list[0].futCardsCollection.list.AddRange(new[] { NewCard(1, "rare-gold", 75), NewCard(3, "rare-gold", 70) });
        // Pack card 1 (overall 75) takes the place of base card 1 and keeps its position; card 3,
        // unknown to the base, is added at the end, giving ids 1, 2, 3.
        cards.addFutCardsPacks(packs);
        Assert.Equal(new[] { 1, 2, 3 }, cards.list.Select(fc => fc.id));
        Assert.Equal(75, cards.getItemById(1).overall);

        var bios = new PlayerBiosCollector();
        bios.list.Add(new PlayerBio { id = 1, cardName = "Old" });
        var bioPacks = new PlayerBiosPacksCollector();
        bioPacks.list.Add(new PlayerBiosPacksCollector.PlayerBiosPack(new PlayerBiosCollector()));
        bioPacks.list[0].playerBiosCollection.list.Add(new PlayerBio { id = 1, cardName = "New" });
        var wcBios = new PlayerBiosCollector();
        wcBios.list.Add(new PlayerBio { id = 2 });
        // Bio 1 is replaced by the pack's "New" bio, and bio 2 from the World Cup list is added
        // after it.
        bios.addPlayerBiosPacks(bioPacks, wcBios);
        Assert.Equal(new[] { 1, 2 }, bios.list.Select(pb => pb.id));
        Assert.Equal("New", bios.getItemById(1).cardName);
    }

    // Issue 26 item 30: the count read the empty slots of a list built without clearing them.
    [Fact]
    public void TransferListCountsItsCardsBesideEmptySlots()
    {
        var transferList = new TransferList();
        transferList.insert(NewCard(1, "rare-gold", 70));
        // One insert must count as one, whatever the list's other slots hold.
        Assert.Equal(1, transferList.getQuantity());
    }

    [Fact]
    public void NamesDecodeCharacterCodesWithALeadingZeroOrFourDigits()
    {
        // "/-NNNN-/" stands for a character code: 1040 gives U+0410 and 0252, with its leading
        // zero, gives U+00FC, as the expected string shows.
        PlayerBio bio = new PlayerBio { fullName = "/-1040-/nton Dr/-0252-/ner", cardName = "Dr/-0252-/ner" };
        // Decoding runs on a worker task with a 5 second wait, so a decoder that never returns
        // fails the test instead of hanging the run.
        Task<string> names = Task.Run(() => bio.FullName + " " + bio.CardName);
        Assert.True(names.Wait(5000), "the names never decoded");
        Assert.Equal("\u0410nton Dr\u00fcner Dr\u00fcner", names.Result);
    }

    [Fact]
    public void SavedSBCGroupRebuildsAndAChangedGroupGetsTheNextVersion()
    {
        // The server on a free port is up only while the game starts, long enough for the start to
        // load the challenge groups; it is disposed before the saving below.
        using (var server = GameServer.Server.Start(0))
            GameStart.Run(server.Address);
        SquadBuildingChallengesGroup group = SquadBuildingChallengesGroup.list[0];
        string toolsFolder = Downloader.path;
        // Downloader.path is static and gives the folder saveSBCGroupPacks writes to; it is
        // pointed at a new temp folder and set back at the end.
        Downloader.path = Directory.CreateTempSubdirectory("sbcgroups").FullName;
        string file = Path.Combine(Downloader.path, "SBCGroupPacksCollection.txt");
        var previous = new SBCGroupPacksCollector();
        // A saved pack for the same group with one more credit as reward and version 4, so the
        // current group differs from it.
        previous.sbcGroupPacks.Add(new SBCGroupPacksCollector.SBCGroupPack(group) { creditsReward = group.CreditsReward + 1, version = 4 });
        SaveManager.SaveWithBinaryFormatter(previous, file);

        // Finding the change, the save writes the group again with version 4 + 1 = 5, both in the
        // pack and in the versions list, and writes an .xml file next to the .txt file.
        SquadBuildingChallengesGroup.saveSBCGroupPacks();
        var saved = new SBCGroupPacksCollector();
        SaveManager.LoadWithBinaryFormatter(ref saved, file);
        Assert.Equal(5, saved.sbcGroupPacks[0].version);
        Assert.Equal(5, saved.versions.list[0]);
        Assert.True(File.Exists(Path.ChangeExtension(file, ".xml")));

        // The group's tag in the saved data marks its reward as delivered, which the rebuilt group
        // must read back.
        Initializer.savedData.mySbcGroupsCollection.list.Add(new SBCGroupTagsCollector.SBCGroupTag(group) { isRewardDelivered = true });
        // Rebuilding from the saved pack must give an equal pack, the same id, the same shared
        // groups class object and the delivered flag.
        var rebuilt = new SquadBuildingChallengesGroup(saved.sbcGroupPacks[0]);
        Assert.True(new SBCGroupPacksCollector.SBCGroupPack(rebuilt).isEqualTo(saved.sbcGroupPacks[0]));
        Assert.Equal(group.Id, rebuilt.Id);
        Assert.Same(group.SBCGroupsClass, rebuilt.SBCGroupsClass);
        Assert.True(rebuilt.IsRewardDelivered);
        Downloader.path = toolsFolder;
    }
}
