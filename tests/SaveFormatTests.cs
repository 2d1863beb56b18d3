/*
 * Round-trips saves through SaveManager's formats and checks one refusal. An encrypted save must
 * not show the club name in the file text, and loading it must give back the same fields. The
 * collection shipped under Resources is written again with the binary formatter and read back with
 * the same tags. Bytes downloaded over WWW that hold a Hashtable must fail to load with a
 * SerializationException.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class SaveFormatTests
{
    /// <summary>
    /// Each call makes a new folder with a random name under the system temp path, so no test reads
    /// a file that another test wrote.
    /// </summary>
    static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "saveformat-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void EncryptedSaveThenLoadKeepsTheSave()
    {
        string path = Path.Combine(TempDir(), "SavedData.dat");
        var save = new SavesData { clubName = "Test XI", myPackIds = new List<int> { 3, 4 }, myFutCardsIds = new IdTagsCollector(), Coins = 500 };
        save.myFutCardsIds.list.Add(new IdTagsCollector.IdTag(7, 1, 2));
        SaveManager.EncryptedSave(save, path);

        // The club name must not appear as readable text in the file, which shows that the save is
        // encrypted and not written out plainly.
        Assert.DoesNotContain("Test XI", File.ReadAllText(path));
        var loaded = new SavesData();
        SaveManager.EncryptedLoad(ref loaded, path);
        Assert.Equal("Test XI", loaded.clubName);
        Assert.Equal(500, loaded.Coins);
        Assert.Equal(new List<int> { 3, 4 }, loaded.myPackIds);
        Assert.Equal(7, loaded.myFutCardsIds.getItemById(7).id);
    }

    [Fact]
    public void ShippedBinaryDataLoadsAndRoundTrips()
    {
        // Resource loads resolve under the repository's src/Resources folder, so LoadBinFromAssets
        // reads the data as shipped.
        UnityEngine.FrameDriver.ResourcesFolder = Path.Combine(GameStart.Repo, "src", "Resources");
        var shipped = new IdTagsCollector();
        SaveManager.LoadBinFromAssets(ref shipped, "SortedPlayersByBaseFUTCardOverall");
        Assert.NotEmpty(shipped.list);

        string path = Path.Combine(TempDir(), "SortedPlayersByBaseFUTCardOverall.txt");
        SaveManager.SaveWithBinaryFormatter(shipped, path);
        var loaded = new IdTagsCollector();
        SaveManager.LoadWithBinaryFormatter(ref loaded, path);
        // Compares the lists as (id, value, type) tuples, so order and count must match as well as
        // each value.
        Assert.Equal(shipped.list.Select(t => (t.id, t.value, t.type)), loaded.list.Select(t => (t.id, t.value, t.type)));
    }

    [Fact]
    public void DownloadedDataNamingATypeOutsideTheGamesDataIsRefused()
    {
        string packs = TempDir();
        // The Hashtable is a framework type rather than one of the game's classes. It is written
        // with the binary formatter and requested below as packs/Other.txt.
        SaveManager.SaveWithBinaryFormatter(new System.Collections.Hashtable(), Path.Combine(packs, "Other.txt"));
        using var server = GameServer.Server.Start(0, null, packs);
        WWW www = new WWW(server.Address + "packs/Other.txt");
        Assert.True(FrameDriver.RunUntil(() => www.isDone));

        object obj = null;
        // The load must throw rather than put the table into obj.
        Assert.Throws<SerializationException>(() => SaveManager.LoadBinFromWWW(ref obj, www));
    }
}
