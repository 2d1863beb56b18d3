/*
 * Builds and saves, for each PackListTypes category, an array of positions into a card list and an
 * array of positions into a player-bio tag list. createAndSave makes a fresh instance and calls
 * setAll. setAll keeps the two collections and sizes one array pair per category. It then sends
 * each card that passes a lookup filter down a tree of rating, card-type and id-range tests,
 * calling addIndexToLists for every category the card joins, and finally trims each array to its
 * counter. addIndexToLists writes through per-category counters that only setAll creates, so it
 * relies on setAll having sized the arrays first. The two getters hand back the stored arrays by
 * category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Marked serializable so createAndSave can write the whole object; the two collection fields
/// flagged NonSerialized below are left out by serializers that honor that attribute.
/// </summary>
[Serializable]
public class PackListsCollector
{
    /// <summary>
    /// Each member's integer value is its position in indexesLists, chancesLists and both counter
    /// arrays, so adding or reordering members shifts which array a name reads.
    /// </summary>
    public enum PackListTypes
    {
        /// <summary>
        /// AllGolds, AllSilvers and AllBronzes split non-World-Cup cards by Overall: 75 and up, 65
        /// to 74, and below 65.
        /// </summary>
        AllGolds,
        AllSilvers,
        AllBronzes,
        SpecialGolds,
        Icons,
        NormalGolds,
        NonRareGolds,
        RareGolds,
        Plus82Normals,
        Plus83Normals,
        Plus86Normals,
        Plus83Specials,
        TOTGS,
        /// <summary>
        /// Each TOTW member gets its own array pair like every other member; setAll assigns Card.Id
        /// 12 and 18 specials to them by card id range.
        /// </summary>
        TOTW1,
        TOTW2,
        TOTW3,
        TOTW4,
        TOTW5,
        TOTW6,
        TOTW7,
        TOTW8,
        TOTW9,
        TOTW10,
        TOTW11,
        TOTW12,
        TOTW13,
        TOTW14,
        TOTW15,
        TOTW16,
        TOTW17,
        TOTW18,
        TOTW19,
        TOTW20,
        TOTW21,
        TOTW22,
        TOTW23,
        TOTW24,
        TOTW25,
        TOTW26,
        TOTW27,
        TOTW28,
        TOTW29,
        TOTW30,
        TOTW31,
        TOTW32,
        TOTW33,
        TOTW34,
        TOTW35,
        TOTW36,
        TOTW37,
        TOTW38,
        TOTW39,
        TOTW40,
        TOTW41,
        TOTW42,
        TOTW43,
        TOTW44,
        TOTW45,
        TOTW46,
        TOTW47,
        TOTW48,
        TOTW49,
        TOTW50,
        TOTW51,
        TOTW52,
        TOTW53,
        TOTW54,
        TOTW55,
        /// <summary>
        /// Members from TOTY to Swap, plus FOFs and Futties, are filled from the special golds'
        /// Card.Id switch in setAll; RatingRefreshes is the exception, taken from rare normal golds
        /// by an id window.
        /// </summary>
        TOTY,
        FUTmas,
        EUMOTMs,
        MOTMs,
        SummerOTWs,
        WinterOTWs,
        Heroes,
        Screams,
        PTGs,
        RatingRefreshes,
        OTWs,
        FUTBirthday,
        StPatrick,
        Swap,
        /// <summary>
        /// Golds and its regional and rating subsets come from special Card.Id 27, while Silvers
        /// and Bronzes come from Card.Id 26 and 25 among cards rated below 75.
        /// </summary>
        TOTSGolds,
        TOTSSilvers,
        TOTSBronzes,
        TOTSCGolds,
        TOTSENGs,
        TOTSGERs,
        TOTSFRAs,
        TOTSESPs,
        TOTSITAs,
        TOTSUSAs,
        TOTSEAs,
        Plus86TOTSs,
        /// <summary>
        /// The four World Cup members take only cards whose Card.IsWorldCupCard is true, and those
        /// cards join no gold, silver or bronze list.
        /// </summary>
        WorldCup,
        Plus82WorldCup,
        Plus86WorldCup,
        WorldCupIcons,
        FOFs,
        Futties
    };
    /// <summary>
    /// One int array per enum member, at the member's integer value, holding positions into
    /// futCardsCollection.list; being public, it is part of the object's saved data.
    /// </summary>
    public List<int[]> indexesLists = new List<int[]>();
    /// <summary>
    /// Same layout, but each entry is a position in playerBiosIdTagsCollection.list; a card whose
    /// bio id has no tag adds nothing here, so an array can be shorter than its indexesLists
    /// partner and entries at equal positions need not belong to the same card.
    /// </summary>
    public List<int[]> chancesLists = new List<int[]>();
    /// <summary>
    /// Next free slot per category in indexesLists, equal to that array's length once setAll ends;
    /// it is created only in setAll, so addIndexToLists on a new instance throws
    /// NullReferenceException.
    /// </summary>
    private int[] indexesCountersLists;
    /// <summary>
    /// Kept apart from indexesCountersLists because a category's chance count can lag its index
    /// count when tags are missing.
    /// </summary>
    private int[] chancesCountersLists;

    /// <summary>
    /// Replaced by setAll; addIndexToLists reads this list to turn an index into its playerBioId.
    /// </summary>
    [NonSerialized]
    private FUTCardsCollector futCardsCollection = new FUTCardsCollector();
    /// <summary>
    /// Scanned by addIndexToLists; the position of the matching tag, not its id, is what goes into
    /// chancesLists.
    /// </summary>
    [NonSerialized]
    private IdTagsCollector playerBiosIdTagsCollection = new IdTagsCollector();


    /// <summary>
    /// Appends one empty array pair per enum member to the existing lists, so it assumes the lists
    /// start empty, as they do in createAndSave, which keeps list position equal to enum value.
    /// </summary>
    public void setAll(FUTCardsCollector futCardsCollection, IdTagsCollector playerBiosIdTagsCollection)
    {
        this.futCardsCollection = futCardsCollection;
        this.playerBiosIdTagsCollection = playerBiosIdTagsCollection;

        // The loop variable is not read; the loop only runs once per enum member.
        foreach (PackListTypes packListType in Enum.GetValues(typeof(PackListTypes)))
        {
            indexesLists.Add(new int[] { });
            chancesLists.Add(new int[] { });
        }
        // Counters are sized to the same count as the lists so every enum value has its own slot
        // in each.
        indexesCountersLists = new int[indexesLists.Count];
        chancesCountersLists = new int[chancesLists.Count];
        for (int i = 0; i < indexesLists.Count; i++)
        {
            indexesCountersLists[i] = 0;
            chancesCountersLists[i] = 0;
        }

        // Each category is first sized for the worst case, every card: a card adds one index and
        // at most one chance. The final loop trims it to the counter. For example, 5000 cards
        // with 120 entries in a category gives a 5000-slot array that ends at length 120.
        for (int i = 0; i < indexesLists.Count; i++)
        {
            indexesLists[i] = new int[this.futCardsCollection.list.Count];
            chancesLists[i] = new int[this.futCardsCollection.list.Count];
        }


        // Card i's position in futCardsCollection.list is what gets stored, so the saved arrays
        // only make sense against a card list in this same order.
        for (int i = 0; i < futCardsCollection.list.Count; i++)
        {
            FUTCard tempFUTCard = futCardsCollection.list[i];
            // The bio comes from the shared Downloader collection, not playerBiosIdTagsCollection,
            // and may be null, which the filter below checks before reading nationId.
            PlayerBio tempPlayerBio = Downloader.playerBiosCollection.getItemById(tempFUTCard.playerBioId);

            // A card is sorted only if one of three holds: its id is below 49153; its club, its
            // bio and that bio's nation all resolve in the Downloader collections; or it is a
            // World Cup card whose bio id is absent from wcPlayerBiosCollection. Cards meeting
            // none of these join no category.
            if ((
                    tempFUTCard.id < 49153 ||
                    (
                        Downloader.clubsCollection.getItemById(tempFUTCard.clubId) != null &&
                        tempPlayerBio != null &&
                        Downloader.nationsCollection.getItemById(tempPlayerBio.nationId) != null
                    ) ||
                    (
                        tempFUTCard.Card.IsWorldCupCard &&
                        Downloader.wcPlayerBiosCollection.getItemById(tempFUTCard.playerBioId) == null
                    )
                ) &&
                true)
            {
                // Non-World-Cup cards are split by Overall; World Cup cards go to the branch
                // further down instead.
                if (!tempFUTCard.Card.IsWorldCupCard)
                {
                    if (tempFUTCard.Overall >= 75)
                    {
                        // Every non-World-Cup card rated 75 or more joins AllGolds before any
                        // finer test, so AllGolds holds every card of the gold categories below.
                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.AllGolds);
                        // A gold counts as special when its Card.Id is outside the first list or
                        // its id is one of the three forced ids, and its id is not in the last
                        // list. Example: Card.Id 12 with id 50000 is special; Card.Id 2 is not
                        // unless its id is 48910, 57675 or 57677; id 57797 is never special.
                        // Non-special golds go to the else branch.
                        if ((
                                (
                                    !new List<int> { 2, 5, 6, 7, 8, 9, 16, 21, 22, 23, 28, 29, 36, 37, 40 }.Exists(ct => ct == tempFUTCard.Card.Id) ||
                                    new List<int> { 48910, 57675, 57677 }.Exists(id => id == tempFUTCard.id)
                                ) &&
                                !new List<int> { 57797, 57798, 57976, 58038, 58339, 58615, 58639 }.Exists(id => id == tempFUTCard.id)
                            ))
                        {
                            // Card.Id picks at most one event family; an id with no case still
                            // reaches SpecialGolds below.
                            switch (tempFUTCard.Card.Id)
                            {
                                // The id goes to the first weekly list whose upper bound it meets,
                                // each later test seeing only ids above the previous bound.
                                // Example: 48500 fails 48460 and passes 48595, giving TOTW3. The
                                // first bound is strict, so 48394 itself lands in TOTW2; ids above
                                // 60552 join no weekly list.
                                case 12:
                                    if (tempFUTCard.id < 48394)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW1);
                                    }
                                    else if (tempFUTCard.id <= 48460)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW2);
                                    }
                                    else if (tempFUTCard.id <= 48595)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW3);
                                    }
                                    else if (tempFUTCard.id <= 48685)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW4);
                                    }
                                    else if (tempFUTCard.id <= 48766)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW5);
                                    }
                                    else if (tempFUTCard.id <= 48907)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW6);
                                    }
                                    else if (tempFUTCard.id <= 48985)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW7);
                                    }
                                    else if (tempFUTCard.id <= 49066)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW8);
                                    }
                                    else if (tempFUTCard.id <= 49240)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW9);
                                    }
                                    else if (tempFUTCard.id <= 49348)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW10);
                                    }
                                    else if (tempFUTCard.id <= 49423)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW11);
                                    }
                                    else if (tempFUTCard.id <= 49507)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW12);
                                    }
                                    else if (tempFUTCard.id <= 49672)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW13);
                                    }
                                    else if (tempFUTCard.id <= 49800)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW14);
                                    }
                                    else if (tempFUTCard.id <= 49923)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW15);
                                    }
                                    else if (tempFUTCard.id <= 49995)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW16);
                                    }
                                    else if (tempFUTCard.id <= 50106)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW17);
                                    }
                                    else if (tempFUTCard.id <= 52842)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW18);
                                    }
                                    else if (tempFUTCard.id <= 53568)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW19);
                                    }
                                    else if (tempFUTCard.id <= 53658)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW20);
                                    }
                                    else if (tempFUTCard.id <= 56001)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW21);
                                    }
                                    else if (tempFUTCard.id <= 56094)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW22);
                                    }
                                    else if (tempFUTCard.id <= 56166)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW23);
                                    }
                                    else if (tempFUTCard.id <= 56585)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW24);
                                    }
                                    else if (tempFUTCard.id <= 56875)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW25);
                                    }
                                    else if (tempFUTCard.id <= 56925)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW26);
                                    }
                                    else if (tempFUTCard.id <= 57093)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW27);
                                    }
                                    else if (tempFUTCard.id <= 57364)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW28);
                                    }
                                    else if (tempFUTCard.id <= 57403)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW29);
                                    }
                                    else if (tempFUTCard.id <= 57658)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW30);
                                    }
                                    else if (tempFUTCard.id <= 57708)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW31);
                                    }
                                    else if (tempFUTCard.id <= 57748)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW32);
                                    }
                                    else if (tempFUTCard.id <= 57863)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW33);
                                    }
                                    else if (tempFUTCard.id <= 58016)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW34);
                                    }
                                    else if (tempFUTCard.id <= 58203)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW35);
                                    }
                                    else if (tempFUTCard.id <= 58512)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW36);
                                    }
                                    else if (tempFUTCard.id <= 58954)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW37);
                                    }
                                    else if (tempFUTCard.id <= 60552)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW38);
                                    }
                                    break;
                                case 13:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.OTWs);
                                    // Summer or Winter is chosen by id alone, 48523 or lower being
                                    // Summer; both also join OTWs.
                                    if (tempFUTCard.id <= 48523)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.SummerOTWs);
                                    }
                                    else
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.WinterOTWs);
                                    }
                                    break;
                                case 14:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.FUTmas);
                                    break;
                                case 17:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTGS);
                                    break;
                                case 18:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Heroes);
                                    // Heroes with id 49066 or lower join only Heroes. The ranges
                                    // here differ from case 12: id 49500 gives TOTW13 here but
                                    // TOTW12 there, and ids above 58954 join no weekly list.
                                    if (tempFUTCard.id > 49066)
                                    {
                                        if (tempFUTCard.id <= 49240)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW9);
                                        }
                                        else if (tempFUTCard.id <= 49672)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW13);
                                        }
                                        else if (tempFUTCard.id <= 49800)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW14);
                                        }
                                        else if (tempFUTCard.id <= 57708)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW31);
                                        }
                                        else if (tempFUTCard.id <= 58512)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW36);
                                        }
                                        else if (tempFUTCard.id <= 58954)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTW37);
                                        }
                                    }
                                    break;
                                case 19:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Screams);
                                    break;
                                case 20:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTY);
                                    break;
                                case 24:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.FUTBirthday);
                                    break;
                                case 27:
                                    // TOTSGolds takes every Card.Id 27 special; TOTSCGolds takes
                                    // only those with id 57773 or lower.
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSGolds);
                                    if (tempFUTCard.id <= 57773)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSCGolds);
                                    }
                                    // Regional lists need both a leagueId and an id window or
                                    // listed single id; league 39 needs no id test. Example: a
                                    // league 13 card with id 57870 joins TOTSENGs, one with id
                                    // 57900 does not. Leagues without a case add nothing here.
                                    switch (tempFUTCard.leagueId)
                                    {
                                        case 13:
                                            if (tempFUTCard.id >= 57864 && tempFUTCard.id <= 57889)
                                            {
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSENGs);
                                            }
                                            break;
                                        case 19:
                                            if (tempFUTCard.id >= 58280 && tempFUTCard.id <= 58303)
                                            {
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSGERs);
                                            }
                                            break;
                                        case 16:
                                            if ((tempFUTCard.id >= 58616 && tempFUTCard.id <= 58638) ||
                                                new List<int> { 57756 }.Exists(id => id == tempFUTCard.id))
                                            {
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSFRAs);
                                            }
                                            break;
                                        case 53:
                                            if ((tempFUTCard.id >= 58018 && tempFUTCard.id <= 58037) ||
                                                new List<int> { 57750, 57753, 57764 }.Exists(id => id == tempFUTCard.id))
                                            {
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSESPs);
                                            }
                                            break;
                                        case 31:
                                            if ((tempFUTCard.id >= 58593 && tempFUTCard.id <= 58614) ||
                                                new List<int> { 57761 }.Exists(id => id == tempFUTCard.id))
                                            {
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSITAs);
                                            }
                                            break;
                                        case 39:
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSUSAs);
                                            break;
                                    }
                                    // TOTSEAs comes from an explicit id list, independent of the
                                    // league switch above, so a card can join both a regional list
                                    // and TOTSEAs.
                                    if (new List<int> { 57873, 58284, 58024, 57876, 58027, 57870, 58026, 57864, 58596, 58019,
                                                        58021, 58025, 58602, 57866, 58286, 58623, 58281, 58593, 58282, 58620,
                                                        58036, 57865, 58624 }.Contains(tempFUTCard.id))
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSEAs);
                                    }
                                    // Plus86TOTSs counts only Card.Id 27 specials rated 86 or
                                    // more.
                                    if (tempFUTCard.Overall>=86)
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus86TOTSs);
                                    }
                                    break;
                                case 30:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.PTGs);
                                    break;
                                case 31:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.MOTMs);
                                    break;
                                case 32:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.EUMOTMs);
                                    break;
                                case 34:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.StPatrick);
                                    break;
                                case 35:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Swap);
                                    break;
                                case 38:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.FOFs);
                                    break;
                                case 39:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Futties);
                                    break;
                            }
                            // Every special gold joins SpecialGolds whatever the switch did;
                            // Overall 83 or more also adds Plus83Specials.
                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.SpecialGolds);
                            if (tempFUTCard.Overall >= 83)
                            {
                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus83Specials);
                            }
                        }
                        else
                        {
                            // Card.Id 9 goes to Icons, 2 and 5 to the normal lists, and any other
                            // Card.Id reaching here, such as 6 or 16, stays only in AllGolds.
                            switch (tempFUTCard.Card.Id == 9 ? 1 : 0)
                            {
                                case 1:
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Icons);
                                    break;
                                case 0:
                                    if (new List<int> { 2, 5 }.Exists(ct => ct == tempFUTCard.Card.Id))
                                    {
                                        addIndexToLists(indexToAdd: i, packListType: PackListTypes.NormalGolds);
                                        // Thresholds nest, so a card joins every list up to its
                                        // rating: Overall 84 gives Plus82Normals and Plus83Normals
                                        // but not Plus86Normals.
                                        if (tempFUTCard.Overall >= 82)
                                        {
                                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus82Normals);
                                            if (tempFUTCard.Overall >= 83)
                                            {
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus83Normals);
                                                if (tempFUTCard.Overall >= 86)
                                                {
                                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus86Normals);
                                                }
                                            }
                                        }
                                        // Card.Id 2 goes to NonRareGolds and 5 to RareGolds; only
                                        // rare cards with ids from 56190 through 56851 also join
                                        // RatingRefreshes.
                                        switch (tempFUTCard.Card.Id == 2 ? 1 : 0)
                                        {
                                            case 1:
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.NonRareGolds);
                                                break;
                                            case 0:
                                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.RareGolds);
                                                if (tempFUTCard.id >= 56190 && tempFUTCard.id <= 56851)
                                                {
                                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.RatingRefreshes);
                                                }
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Example: Overall 70 joins AllSilvers, and TOTSSilvers too if its Card.Id
                        // is 26.
                        if (tempFUTCard.Overall >= 65)
                        {
                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.AllSilvers);
                            if (tempFUTCard.Card.Id == 26)
                            {
                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSSilvers);
                            }
                        }
                        else
                        {
                            // The bronze TOTS test uses Card.Id 25, a different id from the silver
                            // test.
                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.AllBronzes);
                            if (tempFUTCard.Card.Id == 25)
                            {
                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.TOTSBronzes);
                            }
                        }
                    }
                }
                else if (tempFUTCard.Card.IsWorldCupCard == true)
                {
                    // World Cup cards skip the 75 and 65 split; Card.Id 36 follows nested 82 and
                    // 86 thresholds, 37 goes to WorldCupIcons, and any other id joins nothing.
                    switch (tempFUTCard.Card.Id)
                    {
                        case 36:
                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.WorldCup);
                            if (tempFUTCard.Overall >= 82)
                            {
                                addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus82WorldCup);
                                if (tempFUTCard.Overall >= 86)
                                {
                                    addIndexToLists(indexToAdd: i, packListType: PackListTypes.Plus86WorldCup);
                                }
                            }
                            break;
                        case 37:
                            addIndexToLists(indexToAdd: i, packListType: PackListTypes.WorldCupIcons);
                            break;
                    }
                }
            }
        }

        // Runs after every add, trimming each array to its own counter, so a category's index and
        // chance arrays can end at different lengths. Array.Resize creates a new array, which is
        // why the locals are written back into the lists.
        for (int i = 0; i < indexesLists.Count; i++)
        {
            int[] tempIndexesList = indexesLists[i];
            int[] tempChancesList = chancesLists[i];

            //resize to fit array without excessive space
            Array.Resize(ref tempIndexesList, indexesCountersLists[i]);
            Array.Resize(ref tempChancesList, chancesCountersLists[i]);

            indexesLists[i] = tempIndexesList;
            chancesLists[i] = tempChancesList;
        }
    }

    /// <summary>
    /// Builds a fresh instance so setAll appends to empty lists, then writes the same filled object
    /// twice under Downloader.path, once through SaveWithBinaryFormatter to a .txt name and once
    /// through Save to an .xml name.
    /// </summary>
    public static void createAndSave(FUTCardsCollector futCardsCollection, IdTagsCollector playerBiosIdTagsCollection)
    {
        PackListsCollector packListsCollection = new PackListsCollector();
        packListsCollection.setAll(futCardsCollection, playerBiosIdTagsCollection);
        SaveManager.SaveWithBinaryFormatter(packListsCollection, Downloader.path + "PacksListsCollection.txt");
        SaveManager.Save(packListsCollection, Downloader.path + "PacksListsCollection.xml");
    }

    /// <summary>
    /// Overload used by every call in setAll; it passes false for toOverride.
    /// </summary>
    public void addIndexToLists(int indexToAdd, PackListTypes packListType)
    {
        addIndexToLists(indexToAdd, packListType, false);
    }

    /// <summary>
    /// Stores indexToAdd in the category's next free slot, then scans the tag list for the first
    /// entry whose id equals the card's playerBioId and stores that entry's position. Example: tag
    /// ids [7, 12, 30] and bio id 12 store 1. With no match the chance counter does not move.
    /// Writes fit only while arrays keep setAll's full card-count size; after trimming, any further
    /// call throws IndexOutOfRangeException.
    /// </summary>
    public void addIndexToLists(int indexToAdd, PackListTypes packListType, Boolean toOverride)
    {
        indexesLists[(int) packListType][indexesCountersLists[(int)packListType]] = indexToAdd;
        indexesCountersLists[(int)packListType] += 1;
        for (int i = 0; i < playerBiosIdTagsCollection.list.Count; i++)
        {
            if (playerBiosIdTagsCollection.list[i].id == futCardsCollection.list[indexToAdd].playerBioId)
            {
                chancesLists[(int)packListType][chancesCountersLists[(int)packListType]] = i;
                chancesCountersLists[(int)packListType] += 1;
                break;
            }
        }
    }
    /// <summary>
    /// Returns the stored array itself, not a copy, so a caller's writes change the collector's
    /// data; entries are positions in the card list given to setAll.
    /// </summary>
    public int[] getIndexesListByPackListType(PackListTypes packListType)
    {
        return indexesLists[(int)packListType];
    }
    /// <summary>
    /// Shares the stored array the same way; entries are positions in the tag list, and the array
    /// may be shorter than the matching indexes array.
    /// </summary>
    public int[] getChancesListByPackListType(PackListTypes packListType)
    {
        return chancesLists[(int)packListType];
    }
}
