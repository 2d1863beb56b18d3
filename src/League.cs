/*
 * Represents a league by id, name and link name, loads its sprite from Resources by its id, and
 * resolves leagues and their clubs through the static collections on Initializer. getById searches
 * the main collection first, then the World Cup one when that exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;

[System.Serializable]
public class League
{
    [XmlAttribute("Id")]
    public int id;
    public string name;
    public string linkName;

    public League() { }

    public League(int id, string name, string linkName)
    {
        this.id = id;
        this.name = name;
        this.linkName = linkName;
    }

    public int Id { get { return id; } }
    public string Name { get { return name; } }

    string SpritePath { get { return "Sprites/Leagues/"; } }
    public Sprite Sprite { get { return Resources.Load<Sprite>(SpritePath + id); } }

    public System.Collections.IEnumerator setImageToImageComponent(Image imageComponent)
    {
        yield return null;

        // Ids of zero or below clear the sprite instead of loading one.
        imageComponent.sprite = (id > 0) ? Resources.Load<Sprite>(SpritePath + id) : null;

        yield return null;
    }

    public System.Collections.IEnumerator setImageToImageComponent(Image imageComponent, bool activate)
    {
        yield return null;

        // Only a positive id shows the image object; otherwise the sprite is cleared and the
        // object's active state is left as it is.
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

    public static League getById(int id)
    {
        League league = Initializer.leaguesCollection.getItemById(id);

        if (league == null && Initializer.savedLists.wcLeaguesCollection != null)
        {
            league = Initializer.savedLists.wcLeaguesCollection.getItemById(id);
        }

        return league;
    }

    public List<Club> getClubs()
    {
        // Builds a new list on each call by scanning every club for this league's id.
        return Initializer.clubsCollection.list.FindAll(club => club.leagueId == id);
    }
}
