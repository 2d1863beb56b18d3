/*
 * Holds one nation's id, name and link name, deserialised from XML, and resolves its flag sprite
 * and squad. World-cup nations are found by membership in the saved world-cup list, and their ids
 * are offset by 1000000 from the regular ones. The sprite and squad lookups remove that offset
 * before using the id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;
using System;

[System.Serializable]
public class Nation
{
    [XmlAttribute("Id")]
    public int id;
    public string name;
    public string linkName;
    
    public Nation() { }

    public Nation(int id, string name, string linkName)
    {
        this.id = id;
        this.name = name;
        this.linkName = linkName;
    }

    public int Id { get { return id; } }
    public string Name { get { return name; } }
    public string LinkName { get { return linkName; } }

    /// <summary>
    /// World-cup nations load from a separate sprite folder.
    /// </summary>
    string SpritePath { get { return (IsWorldCupNation) ? "Sprites/WorldCup/Nations/" : "Sprites/Nations/"; } }
    public Sprite Sprite
    {
        get
        {
            int spriteId = id;
            if (IsWorldCupNation)
            {
                // Removes the world-cup offset, so id 1000012 loads sprite 12.
                spriteId -= 1000000;
            }
            return Resources.Load<Sprite>(SpritePath + spriteId);
        }
    }

    public bool IsWorldCupNation { get {
            return Initializer.savedLists.wcNationsCollection.itemExistsInList(this);
        } }

    public System.Collections.IEnumerator setImageToImageComponent(Image imageComponent)
    {
        // Waits one frame before assigning, and an id of zero or less clears the sprite.
        yield return null;

        if (id > 0)
        {
            imageComponent.sprite = Sprite;
        }
        else
        {
            imageComponent.sprite = null;
        }

        yield return null;
    }

    public System.Collections.IEnumerator setImageToImageComponent(Image imageComponent, bool activate)
    {
        yield return null;

        if (id > 0)
        {
            imageComponent.sprite = Sprite;
            // Unlike the first overload, this one also activates the image object, but only when a
            // sprite is assigned.
            imageComponent.gameObject.SetActive(true);
        }
        else
        {
            imageComponent.sprite = null;
        }

        yield return null;
    }

    public static Nation getById(int id)
    {
        Nation nation = Initializer.nationsCollection.getItemById(id);

        // Falls back to the world-cup list only when the regular lookup returns null and that list
        // exists.
        if(nation == null && Initializer.savedLists.wcNationsCollection != null)
        {
            nation = Initializer.savedLists.wcNationsCollection.getItemById(id);
        }

        return nation;
    }

    static Comparison<FUTCard> byOverallDescending = delegate (FUTCard x, FUTCard y)
    {
        return y.Overall.CompareTo(x.Overall);
    };

    public Squad getSquad()
    {
        List<FUTCard> futCardsList;

        if (IsWorldCupNation)
        {
            // World-cup squads take only cards of type 36 whose player nation matches the id minus
            // 1000000, while regular squads take card types up to 5.
            futCardsList = Initializer.futCardsCollection.list.FindAll(fc => fc.Card.Id == 36 && fc.PlayerBio.nationId == id - 1000000);
        }
        else
        {
            futCardsList = Initializer.futCardsCollection.list.FindAll(fc => fc.PlayerBio.nationId == id && fc.Card.Id <= 5);
        }

        // Returns null with fewer than 18 matching cards, and otherwise sorts them best first
        // before building the squad.
        if (futCardsList.Count < 18)
        {
            return null;
        }
        else
        {
            futCardsList.Sort(byOverallDescending);

            return Squad.getByFUTCardsList(futCardsList);
        }
    }
}
