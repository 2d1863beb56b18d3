using System;
using System.Collections.Generic;

[Serializable]
public class ClubsCollector
{
    public List<Club> list = new List<Club>();
    public int version;

    public Club getItemById(int id)
    {
        return list.Find(item => item.id == id);
    }

    public bool itemExistsInList(Club item)
    {
        return list.Exists(element => element.id == item.id);
    }
}
