/*
 * Serializable bio list with a version; besides id lookups, it merges the bios of packs and of the
 * World Cup into itself by id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerBiosCollector
{
    public List<PlayerBio> list = new List<PlayerBio>();
    public int version;

    public PlayerBio getItemById(int id)
    {
        return list.Find(item => item.id == id);
    }

    public bool itemExistsInList(PlayerBio item)
    {
        return list.Exists(element => element.id == item.id);
    }

    /// <summary>
    /// Bios of the packs, then the World Cup bios, replace the bio with their id or are added.
    /// </summary>
    public void addPlayerBiosPacks(PlayerBiosPacksCollector playerBiosPacksCollection, PlayerBiosCollector wcPlayerBiosCollection)
    {
        foreach (PlayerBiosPacksCollector.PlayerBiosPack playerBiosPack in playerBiosPacksCollection.list)
        {
            addPlayerBios(playerBiosPack.playerBiosCollection.list);
        }
        // The World Cup bios go last, so on a shared id they win over any pack bio.
        addPlayerBios(wcPlayerBiosCollection.list);
    }

    void addPlayerBios(List<PlayerBio> playerBios)
    {
        foreach (PlayerBio playerBio in playerBios)
        {
            // With ids 5 and 7 listed, adding bios 7 and 9 replaces 7 in place and appends 9.
            int index = list.FindIndex(pb => pb.id == playerBio.id);
            if (index != -1)
                list[index] = playerBio;
            else
                list.Add(playerBio);
        }
    }
}
