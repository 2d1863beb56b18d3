using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;
using System;

[System.Serializable]
public class Club
{
    [XmlAttribute("Id")]
    public int id;
    public string name;
    public string linkName;
    public int leagueId;

    public Club() { }

    public Club(int id, string name, string linkName, int leagueId)
    {
        this.id = id;
        this.name = name;
        this.linkName = linkName;
        this.leagueId = leagueId;
    }

    public int Id { get { return id; } }
    public string Name { get { return name; } }
    public League League { get { return League.getById(leagueId); } }

    string SpritePath { get { return "Sprites/Clubs/"; } }
    public Sprite Sprite { get { return Resources.Load<Sprite>(SpritePath + id); } }

    public System.Collections.IEnumerator setImageToImageComponent(Image imageComponent)
    {
        yield return null;

        imageComponent.sprite = (id > 0) ? Resources.Load<Sprite>(SpritePath + id) : null;

        yield return null;
    }

    public System.Collections.IEnumerator setImageToImageComponent(Image imageComponent, bool activate)
    {
        yield return null;

        if (id > 0)
        {
            imageComponent.sprite = Resources.Load<Sprite>(SpritePath + id);
            imageComponent.gameObject.SetActive(true);
        }
        else
        {
            imageComponent.sprite = null;
        }

        yield return null;
    }

    public static Club getById(int id)
    {
        Club club = Initializer.clubsCollection.getItemById(id);

        if (club == null && Initializer.savedLists.wcClubsCollection != null)
        {
            club = Initializer.savedLists.wcClubsCollection.getItemById(id);
        }

        return club;
    }

    static Comparison<FUTCard> byOverallDescending = delegate (FUTCard x, FUTCard y)
    {
        return y.Overall.CompareTo(x.Overall);
    };

    public Squad getSquad()
    {
        List<FUTCard> futCardsList = Initializer.futCardsCollection.list.FindAll(fc => fc.clubId == id && fc.Card.Id <= 5);

        // Fewer than 18 matching cards gives null, as for nations.
        if (futCardsList.Count < 18)
        {
            return null;
        }
        futCardsList.Sort(byOverallDescending);
        return Squad.getByFUTCardsList(futCardsList);
    }
}
