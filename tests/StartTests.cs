/*
 * Tests of the startup sequence that GameStart.Run drives, with and without a local GameServer.
 * They check the flags, collections and save data that Initializer holds afterwards. Run returns
 * the save folder, and passing it back as Run(null, folder) restarts without a server on the same
 * saves. This is how persistence, the device check and draft resuming are tested.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartWithoutServerRunsOnTheShippedData()
    {
        GameStart.Run();

        // With no server address, startup reports a connection error, keeps the transfer market
        // closed and shows no videos.
        Assert.True(Initializer.connectionError);
        Assert.False(Initializer.iAmACheater);
        Assert.False(TransfersBehaviour.transferMarketAvailability);
        Assert.Equal(0, Initializer.savedData.videoToShowToday);
        Assert.NotEmpty(Initializer.futCardsCollection.list);
        // No player bio may keep a null entry in Versions after loading.
        Assert.DoesNotContain(Initializer.playerBiosCollection.list, pb => pb.Versions.Contains(null));
        Assert.NotEmpty(Initializer.packListsCollection.getIndexesListByPackListType(PackListsCollector.PackListTypes.AllGolds));
        Assert.NotEmpty(Initializer.draftListsCollection.clubListsClasses[3]);
        // The first start records the current device in the save and writes the encrypted file.
        Assert.Equal(FrameDriver.DeviceUniqueIdentifier, Initializer.savedData.deviceId);
        Assert.True(File.Exists(SavesData.EncryptedDataPath));
    }

    [Fact]
    public void StartWithServerFetchesSavesAndMergesTheUpdates()
    {
        string folder;
        // The server is disposed as soon as Run returns, so every later assertion depends only on
        // what Run fetched and stored.
        using (var server = GameServer.Server.Start(0))
            folder = GameStart.Run(server.Address);

        Assert.False(Initializer.connectionError);
        Assert.True(TransfersBehaviour.transferMarketAvailability);
        Assert.Equal(5, Initializer.savedData.videoToShowToday);
        var pack = Initializer.savedLists.futCardsPacksCollection.list[0];
        // The first card of the first served pack has to be found in the client's card collection,
        // which shows the update was merged.
        Assert.NotNull(Initializer.futCardsCollection.getItemById(pack.futCardsCollection.list[0].id));
        Assert.DoesNotContain(Initializer.playerBiosCollection.list, pb => pb.Versions.Contains(null));
        Assert.NotEmpty(Initializer.savedLists.wcNationsCollection.list);
        Assert.NotEmpty(SquadBuildingChallengesGroup.list);
        Assert.True(Initializer.hasNewSBCGsBeenAdded);

        // Kept in savedLists: a later start without the server still has the update.
        GameStart.Run(null, folder);
        Assert.True(Initializer.connectionError);
        // The same card id is still present after the offline restart.
        Assert.NotNull(Initializer.futCardsCollection.getItemById(pack.futCardsCollection.list[0].id));
        Assert.NotEmpty(SquadBuildingChallengesGroup.list);
    }

    [Fact]
    public void ServedPackListsPointAtTheClientsCardsAndSortedPlayers()
    {
        using (var server = GameServer.Server.Start(0))
            GameStart.Run(server.Address);

        Assert.NotNull(Initializer.savedLists.packListsCollection);
        // The rule extractListFUTCards rests on: each chance is a sorted player with a card at one of the type's indexes.
        foreach (PackListsCollector.PackListTypes type in System.Enum.GetValues(typeof(PackListsCollector.PackListTypes)))
        {
            int[] indexes = Initializer.packListsCollection.getIndexesListByPackListType(type);
            foreach (int chance in Initializer.packListsCollection.getChancesListByPackListType(type))
            {
                // Each chance is used as an index into playerBiosIdTagsCollection, so it has to be
                // within that list's bounds.
                Assert.InRange(chance, 0, Initializer.playerBiosIdTagsCollection.list.Count - 1);
                Assert.Contains(indexes, i => Initializer.futCardsCollection.list[i].playerBioId == Initializer.playerBiosIdTagsCollection.list[chance].id);
            }
        }
    }

    [Fact]
    public void SaveFromAnotherDeviceMakesACheater()
    {
        string device = FrameDriver.DeviceUniqueIdentifier, folder;
        // The save is written under a different device id. The finally block restores the real id
        // even if Run throws, so later tests are not affected.
        FrameDriver.DeviceUniqueIdentifier = "another-device";
        try { folder = GameStart.Run(); }
        finally { FrameDriver.DeviceUniqueIdentifier = device; }
        // On the device that wrote the save, the first start is not flagged.
        Assert.False(Initializer.iAmACheater);

        GameStart.Run(null, folder);
        // Restarting on the same folder with the real id finds a mismatch. The stored deviceId
        // keeps the other device.
        Assert.True(Initializer.iAmACheater);
        Assert.Equal("another-device", Initializer.savedData.deviceId);
    }

    [Fact]
    public void SavedDraftIsResumedAfterARestart()
    {
        string folder = GameStart.Run();
        DraftMenuBehaviour.draft = new Draft(false);
        // The draft save data is created before the formation is chosen and saved.
        SavesData.createDraftSavedData();
        DraftMenuBehaviour.draft.chooseFormation(0);
        DraftSavesData.save();
        int formationId = DraftMenuBehaviour.draft.Team.Squad.Formation.Id;

        // Clearing the draft means the next assertion can only pass if the restart rebuilt it from
        // the save.
        DraftMenuBehaviour.draft = null;
        GameStart.Run(null, folder);
        Assert.Equal(formationId, DraftMenuBehaviour.draft.Team.Squad.Formation.Id);
        // The formation was already chosen, so the resumed draft offers none to choose.
        Assert.Empty(DraftMenuBehaviour.draft.FormationsToChoose);
    }
}
