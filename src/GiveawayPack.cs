/*
 * Builds a fixed list of giveaway packs and writes each one to disk twice under
 * Downloader.path/GiveawayPacks, once in binary form and once as XML. Ids come from a static
 * counter that keeps growing across calls.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GiveawayPack
{
    /// <summary>
    /// Each call to setAndSavePacks constructs new packs, so ids and file names keep rising. For
    /// example, the first call writes GiveawayPack0 and a second call writes GiveawayPack1.
    /// </summary>
    static public int idCounter = 0;
    static public List<GiveawayPack> list;

    public string title;
    public string imageName;
    public string description;
    public int id;

    /// <summary>
    /// Parameterless constructor for deserializers; it leaves id at zero until it is filled in.
    /// </summary>
    public GiveawayPack()
    {
    }

    public GiveawayPack(string title, string imageName, string description)
    {
        this.id = idCounter;
        this.title = title;
        this.imageName = imageName;
        this.description = description;

        idCounter += 1;
    }

    static public void setAndSavePacks()
    {
        list = new List<GiveawayPack>()
        {
            new GiveawayPack("TOTY GIVEAWAY!", "TotyGiveaway", "Try to win a TOTY item by following the instruction on the Chemistry Master 18 Instagram page!"),
        };

        if (!Directory.Exists(Path.Combine(Downloader.path, "GiveawayPacks")))
        {
            Directory.CreateDirectory(Path.Combine(Downloader.path, "GiveawayPacks"));
        }

        foreach (GiveawayPack giveawayPack in list)
        {
            // The binary copy goes to a ".txt" file and the XML copy to ".xml", both named after
            // the pack id.
            SaveManager.SaveWithBinaryFormatter(giveawayPack, Path.Combine(Downloader.path, "GiveawayPacks/GiveawayPack" + giveawayPack.id + ".txt"));
            SaveManager.Save(giveawayPack, Path.Combine(Downloader.path, "GiveawayPacks/GiveawayPack" + giveawayPack.id + ".xml"));
        }
    }
}
