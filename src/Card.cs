using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class Card
{

    string name;
    string typeString;
    int id;
    Color backgroundColor;
    Color textColor;
    static int index = 0;

    static Color bronze = new Color(0.8f, 0.55f, 0.35f), silver = new Color(0.78f, 0.8f, 0.82f), gold = new Color(0.93f, 0.8f, 0.4f);
    static Color special = new Color(0.1f, 0.12f, 0.2f), grey = new Color(0.5f, 0.5f, 0.5f), dark = new Color(0.2f, 0.15f, 0.1f), light = new Color(0.95f, 0.85f, 0.55f);

    // Index equals id. The type string, the card class on the player pages, is the name in lower case with hyphens ("rare-gold").
    public static Card[] list = new Card[]{

        new Card("Non-Rare Bronze", bronze, dark),
        new Card("Non-Rare Silver", silver, dark),
        new Card("Non-Rare Gold", gold, dark),
        new Card("Rare Bronze", bronze, dark),
        new Card("Rare Silver", silver, dark),
        new Card("Rare Gold", gold, dark),
        new Card("Not Owned", grey, Color.white),
        new Card("Special 7", special, light),
        new Card("Special 8", special, light),
        new Card("Icon", Color.white, dark),
        new Card("Special 10", special, light),
        new Card("Special 11", special, light),
        new Card("TOTW", Color.black, light),
        new Card("Special 13", special, light),
        new Card("Special 14", special, light),
        new Card("Special 15", special, light),
        new Card("Special 16", special, light),
        new Card("Special 17", special, light),
        new Card("Special 18", special, light),
        new Card("Scream", special, light),
        new Card("TOTY", special, light),
        new Card("Special 21", special, light),
        new Card("Special 22", special, light),
        new Card("Special 23", special, light),
        new Card("Birthday", special, light),
        new Card("TOTS Bronze", special, bronze),
        new Card("TOTS Silver", special, silver),
        new Card("TOTS Gold", special, gold),
        new Card("Special 28", special, light),
        new Card("Special 29", special, light),
        new Card("PTG", special, light),
        new Card("MOTM", special, light),
        new Card("EU MOTM", special, light),
        new Card("Special 33", special, light),
        new Card("St Patrick", special, light),
        new Card("Swap", special, light),
        new Card("World Cup", gold, dark),
        new Card("World Cup Icon", Color.white, dark),
        new Card("FOF", special, light),
        new Card("Futties", special, light),
        new Card("Special 40", special, light),
    };

    // The four groups, then one list per card type (the "not owned" design has none).
    public static Dictionary<string, List<Card>> cardsLists = buildCardsLists();

    private Card(string name, Color backgroundColor, Color textColor)
    {
        this.name = name;
        this.typeString = name.ToLower().Replace(' ', '-');
        this.backgroundColor = backgroundColor;
        this.textColor = textColor;
        this.id = index;
        index++;
    }

    public string Name { get => name; }

    public int Id { get => id; }

    public bool IsIconCard { get => id == 9 || id == 37; }

    public bool IsWorldCupCard { get => id == 36 || id == 37; }

    public Color BackgroundColor { get => backgroundColor; }
    public Color LateralStripColor { get => backgroundColor; }
    public Color LateralStripTextColor { get => textColor; }
    public Color NameTextColor { get => textColor; }
    public Color AttributesTextColor { get => textColor; }
    public Color PlayerImageColor { get => textColor; }

    public Sprite SpriteMini { get => Resources.Load<Sprite>("Sprites/Cards/Mini/" + id); }
    public Sprite SpriteNormal { get => Resources.Load<Sprite>("Sprites/Cards/Normal/" + id); }

    public static Sprite MiniBronzeSprite { get => Resources.Load<Sprite>("Sprites/Cards/Mini/Bronze"); }
    public static Sprite MiniSilverSprite { get => Resources.Load<Sprite>("Sprites/Cards/Mini/Silver"); }
    public static Sprite MiniGoldSprite { get => Resources.Load<Sprite>("Sprites/Cards/Mini/Gold"); }
    public static Sprite MiniSpecialSprite { get => Resources.Load<Sprite>("Sprites/Cards/Mini/Special"); }

    static Dictionary<string, List<Card>> buildCardsLists()
    {
        Dictionary<string, List<Card>> cardsLists = new Dictionary<string, List<Card>>{
            {"BRONZE", new List<Card>(new Card[] { list[0], list[3] })},
            {"SILVER", new List<Card>(new Card[] { list[1], list[4] })},
            {"GOLD", new List<Card>(new Card[] { list[2], list[5] })},
            {"SPECIAL", list.Where(card => card.id > 6).ToList()}
        };
        foreach (Card card in list)
        {
            if (card.id != 6)
                cardsLists.Add(card.name.ToUpper(), new List<Card>(new Card[] { card }));
        }
        return cardsLists;
    }

    // The stored string is the page's card class, which may keep a leading space.
    public static Card getFromString(string cardType)
    {
        return Array.Find(list, card => card.typeString == cardType.Trim());
    }
}
