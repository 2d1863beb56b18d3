using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveFormatTests
{
    static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "saveformat-" + Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Binaries"));
        return dir;
    }

    [Fact]
    public void EncryptedSaveThenLoadKeepsTheSave()
    {
        string path = Path.Combine(TempDir(), "SavedData.dat");
        var save = new SavesData { clubName = "Test XI", myPackIds = new List<int> { 3, 4 }, myFutCardsIds = new IdTagsCollector(), Coins = 500 };
        save.myFutCardsIds.list.Add(new IdTagsCollector.IdTag(7, 1, 2));
        SaveManager.EncryptedSave(save, path);

        Assert.DoesNotContain("Test XI", File.ReadAllText(path));
        var loaded = new SavesData();
        SaveManager.EncryptedLoad(ref loaded, path);
        Assert.Equal("Test XI", loaded.clubName);
        Assert.Equal(500, loaded.Coins);
        Assert.Equal(new List<int> { 3, 4 }, loaded.myPackIds);
        Assert.Equal(7, loaded.myFutCardsIds.getItemById(7).id);
    }

    [Fact]
    public void BinaryDataReadsBackFromFileAndFromResources()
    {
        string dir = TempDir();
        var tags = new IdTagsCollector();
        tags.list.Add(new IdTagsCollector.IdTag(11, 85, 1));
        SaveManager.SaveWithBinaryFormatter(tags, Path.Combine(dir, "Binaries", "SortedPlayersByBaseFUTCardOverall.txt"));

        var fromFile = new IdTagsCollector();
        SaveManager.LoadWithBinaryFormatter(ref fromFile, Path.Combine(dir, "Binaries", "SortedPlayersByBaseFUTCardOverall.txt"));
        Assert.Equal(85, fromFile.getItemById(11).value);

        string shipped = FrameDriver.ResourcesFolder;
        FrameDriver.ResourcesFolder = dir;
        try
        {
            var fromAssets = new IdTagsCollector();
            SaveManager.LoadBinFromAssets(ref fromAssets, "SortedPlayersByBaseFUTCardOverall");
            Assert.Equal(85, fromAssets.getItemById(11).value);
        }
        finally { FrameDriver.ResourcesFolder = shipped; }
    }
}
