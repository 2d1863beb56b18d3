/*
 * Catalogue of packs kept in one static list: store packs get sequential ids from the private
 * constructor in the order they are created, and reward packs built from a fixed card list get ids
 * above 1000000 and join the list only if their id is new. getById scans that list, so it returns
 * the first pack added for an id. Sprites are loaded by name from Resources under Sprites/Packs on
 * every read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pack
{

    string name;
    string spriteName;
    string description;
    int id;
    int size;
    int price;
    bool isStorePack;
    List<FUTCard> packContent;
    /// <summary>
    /// Reward packs use 0.75 width; every store pack keeps 1 by 1.
    /// </summary>
    Vector2 contentSpriteSizeMultiplier = new Vector2(1, 1);
    /// <summary>
    /// Declared before list so its initializer runs first; C# runs static field initializers in
    /// text order, and placed after list it would reset the counter to 0 after the first eleven
    /// packs.
    /// </summary>
    static int index = 0;

    // Index equals id: 0-100 are the packs PackBehaviour.openPack generates, 11-65 being the weekly
    // TOTW packs added by the static constructor.
    static List<Pack> list = new List<Pack>{
        new Pack("S O Bronze", "Bronze", "3 golds, 3 silvers and 6 bronzes", 12, 0),
        new Pack("Iberic", "Gold", "At least 3 rare golds", 8, 7500),
        new Pack("France #103", "RareGold", "All rare golds", 8, 10000),
        new Pack("Ex River #108", "RareGold", "82+ players with up to 3 83+ specials", 6, 25000),
        new Pack("Platinum", "Special", "1 guaranteed 83+ special and rare golds", 6, 50000),
        new Pack("Gold Top", "Icon", "1 guaranteed icon and 83+ players", 8, 100000),
        new Pack("All Silvers", "Silver", "All silvers", 8, 2500),
        new Pack("All Bronzes", "Bronze", "All bronzes", 8, 0),
        new Pack("86 TOTS Promise", "TOTS", "86+ players, any of them can be TOTS", 3, 75000),
        new Pack("TOTG", "Special", "1 guaranteed TOTG player", 5, 30000),
        new Pack("Special Golds", "Special", "1 guaranteed special gold", 5, 40000),
    };

    public static int[] standardPackIds = new int[] { 0 };
    /// <summary>
    /// Ids 1 to 10, every pack of the initial list except id 0.
    /// </summary>
    public static int[] availablePacksInStore = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

    /// <summary>
    /// Runs after the field initializers, so the weekly packs take ids right after the first
    /// eleven.
    /// </summary>
    static Pack()
    {
        // Week 1 gets id 11 and week 55 gets id 65.
        for (int week = 1; week <= 55; week++)
            list.Add(new Pack("TOTW " + week, "TOTW", "1 guaranteed TOTW " + week + " player", 5, 30000));
        // These 35 packs follow the weekly ones, taking ids 66 to 100 in order.
        list.AddRange(new Pack[] {
            new Pack("TOTY", "TOTY", "1 chance of a TOTY player and 83+ players", 5, 150000),
            new Pack("FUTMAS", "Special", "1 guaranteed FUTMAS player", 5, 30000),
            new Pack("TOTY+", "TOTY", "1 guaranteed special gold", 5, 60000),
            new Pack("TOTY++", "TOTY", "1 guaranteed 83+ special", 5, 80000),
            new Pack("EUMOTM", "Special", "1 guaranteed EUMOTM player", 5, 30000),
            new Pack("MOTM", "Special", "1 guaranteed MOTM player", 5, 30000),
            new Pack("Summer OTW", "Special", "1 guaranteed Summer OTW player", 5, 30000),
            new Pack("Winter OTW", "Special", "1 guaranteed Winter OTW player", 5, 30000),
            new Pack("Heroes", "Special", "1 guaranteed Hero", 5, 30000),
            new Pack("ScarInfs", "Special", "1 guaranteed ScarInf player", 5, 30000),
            new Pack("PTGs", "Special", "1 guaranteed PTG player", 5, 30000),
            new Pack("RBEs", "Special", "1 guaranteed RBE player", 5, 30000),
            new Pack("OTW", "Special", "1 guaranteed OTW player", 5, 30000),
            new Pack("Team #102", "Gold", "1 rare gold and non-rare golds", 8, 7500),
            new Pack("FUT Birthday", "Special", "1 guaranteed FUT Birthday player", 5, 30000),
            new Pack("St Patrick Day", "Special", "1 guaranteed St Patrick Day player", 5, 30000),
            new Pack("The Swap Market #104", "Special", "1 guaranteed Swap player", 5, 30000),
            new Pack("TOTS #106 Guaranteed 1 SPG", "TOTS", "1 guaranteed TOTS gold", 5, 40000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS Community gold", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS ENG player", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS GER player", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS FRA player", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS ESP player", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS ITA player", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS USA player", 5, 30000),
            new Pack("TOTS #106", "TOTS", "1 guaranteed TOTS Rest of World player", 5, 30000),
            new Pack("86 TOTS Promo Top Tier", "TOTS", "1 guaranteed 86+ TOTS player", 5, 100000),
            new Pack("The Midnight Sun #106 Silvers", "Silver", "1 guaranteed TOTS silver", 8, 10000),
            new Pack("The Midnight Sun #106 Bronzes", "Bronze", "1 guaranteed TOTS bronze", 8, 5000),
            new Pack("World Cup", "WorldCup", "World Cup players", 8, 15000),
            new Pack("the big 8-6", "WorldCup", "1 86+ World Cup player", 1, 50000),
            new Pack("middle Icon", "WorldCup", "82+ World Cup players with a chance of a World Cup icon", 5, 40000),
            new Pack("Icon Mania", "Icon", "1 guaranteed World Cup icon", 5, 150000),
            new Pack("Flashback", "Special", "1 guaranteed Flashback player", 5, 30000),
            new Pack("Futties", "Special", "1 guaranteed Futties player", 5, 30000),
        });
    }

    private Pack(string name, string spriteName, string description, int size, int price)
    {
        this.name = name;
        this.spriteName = spriteName;
        this.description = description;
        this.size = size;
        this.price = price;
        // Every pack built here is a store pack; reward packs leave the flag false and the price
        // 0.
        this.isStorePack = true;
        // The id is the count of store packs built before this one.
        this.id = index;
        index++;
    }

    /// <summary>
    /// A reward pack of fixed content. Its id comes from its first card, so the same reward gets the
    /// same id on every launch, and the first pack built for an id is the one getById returns.
    /// </summary>
    public Pack(string name, string spriteName, string description, List<FUTCard> packContent)
    {
        this.name = name;
        this.spriteName = spriteName;
        this.description = description;
        this.packContent = packContent;
        // Size always matches the given cards.
        this.size = packContent.Count;
        this.contentSpriteSizeMultiplier = new Vector2(0.75f, 1);
        // An empty card list fails here, since there is no first card; a first card with id 42
        // gives 1000042.
        this.id = 1000000 + packContent[0].id;
        // A pack whose id is already present is still built and returned to its caller but not
        // added, so getById keeps giving the earlier one.
        if (getById(id) == null)
            list.Add(this);
    }

    public int Id { get { return id; } }
    public string Name { get { return name; } }
    public string Description { get { return description; } }
    public int Size { get { return size; } }
    public int Price { get { return price; } }
    public bool IsStorePack { get { return isStorePack; } }
    public List<FUTCard> PackContent { get { return packContent; } }
    /// <summary>
    /// Packs sharing a sprite name, such as the TOTS ones, share the same image.
    /// </summary>
    public Sprite Sprite { get { return Resources.Load<Sprite>("Sprites/Packs/" + spriteName); } }
    /// <summary>
    /// Two frames, named with the suffixes 0 and 1.
    /// </summary>
    public Sprite[] Sprites { get { return new Sprite[] { Resources.Load<Sprite>("Sprites/Packs/" + spriteName + "0"), Resources.Load<Sprite>("Sprites/Packs/" + spriteName + "1") }; } }
    /// <summary>
    /// Store packs reuse Sprite; reward packs load the name with the Content suffix.
    /// </summary>
    public Sprite ContentSprite { get { return isStorePack ? Sprite : Resources.Load<Sprite>("Sprites/Packs/" + spriteName + "Content"); } }
    public Vector2 ContentSpriteSizeMultiplier { get { return contentSpriteSizeMultiplier; } }

    /// <summary>
    /// Returns null when no pack has the id.
    /// </summary>
    public static Pack getById(int id)
    {
        return list.Find(pack => pack.id == id);
    }
}
