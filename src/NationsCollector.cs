/*
 * Serializable nation list with a version; id lookups scan linearly, returning the first match or
 * null, and existence compares ids only.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NationsCollector
{
    public List<Nation> list = new List<Nation>();
    public int version;

    public Nation getItemById(int id)
    {
        return list.Find(item => item.id == id);
    }

    public bool itemExistsInList(Nation item)
    {
        return list.Exists(element => element.id == item.id);
    }
}
