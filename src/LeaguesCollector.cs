/*
 * Serializable league list with a version; id lookups scan linearly, returning the first match or
 * null, and existence compares ids only.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LeaguesCollector
{
    public List<League> list = new List<League>();
    public int version;

    public League getItemById(int id)
    {
        return list.Find(item => item.id == id);
    }

    public bool itemExistsInList(League item)
    {
        return list.Exists(element => element.id == item.id);
    }
}
