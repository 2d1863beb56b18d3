/*
 * Sorts the cards in the global card collection into draft pools keyed by DraftListTypes. It also
 * ranks clubs and World Cup nations into four strength tiers each. The constructor runs setAll
 * once. setAll filters each card, files eligible ones into per-club and per-nation lists sorted by
 * overall, and sends each card through addIndexToLists into at most one pool. Each pool is a pair
 * sharing one index: a list of IdTags and an int array of player bio ids, so position k of both
 * halves describes the same card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DraftListsCollector
{
    /// <summary>
    /// One collector per DraftListTypes value, in enum order, so (int)type indexes it; each IdTag
    /// stores the card id, overall and role id.
    /// </summary>
    public List<IdTagsCollector> idTagsCollectorsCollection = new List<IdTagsCollector>();
    /// <summary>
    /// Parallel to idTagsCollectorsCollection: element k of a pool's array is the bio id of the
    /// card whose tag sits at k in the same pool's list.
    /// </summary>
    public List<int[]> playerBioIdsListsCollection = new List<int[]>();
    /// <summary>
    /// Four club tiers from weakest (0) to strongest (3), set by the average overall of a club's
    /// top eleven normal cards.
    /// </summary>
    public List<List<Club>> clubListsClasses = new List<List<Club>>();
    /// <summary>
    /// Four World Cup nation tiers in the same order, built from World Cup cards grouped by nation
    /// with their own cut-offs.
    /// </summary>
    public List<List<Nation>> worldCupNationListsClasses = new List<List<Nation>>();

    /// <summary>
    /// This order fixes the indexes of both per-pool collections; inserting or reordering a value
    /// shifts every pool after it.
    /// </summary>
    public enum DraftListTypes
    {
        Silvers,
        Icons,
        Gold_75_80_Normal,
        Gold_75_80_Special,
        Gold_81_84_Normal,
        Gold_81_84_Special,
        Gold_85_87_Normal,
        Gold_85_87_Special,
        Gold_88_91_Normal,
        Gold_88_91_Special,
        Gold_92_99_Normal,
        Gold_92_99_Special,
        WC_Icons,
        WC_0_74,
        WC_75_80,
        WC_81_84,
        WC_85_87,
        WC_88_91,
        WC_92_99
    }

    public DraftListsCollector()
    {
        setAll();
    }

    public void setAll()
    {
        // Both collections are read from Initializer as already filled, and the order of the card
        // list decides which card wins when two share a bio.
        FUTCardsCollector futCardsCollector = Initializer.futCardsCollection;
        IdTagsCollector playerBiosIdTagsCollector = Initializer.playerBiosIdTagsCollection;

        // Maps from club id, and from nation id, to cards sorted by overall, highest first, with
        // one card per player bio; they only feed the tier ranking at the end.
        Dictionary<int, List<FUTCard>> clubCardsBestElevenDictionary = new Dictionary<int, List<FUTCard>>();
        Dictionary<int, List<FUTCard>> worldCupNationCardsBestElevenDictionary = new Dictionary<int, List<FUTCard>>();

        // Creates one empty collector and array per enum value, 19 in all, so every pool index
        // exists before any card is added.
        foreach (DraftListTypes draftListType in Enum.GetValues(typeof(DraftListTypes)))
        {
            idTagsCollectorsCollection.Add(new IdTagsCollector());
            playerBioIdsListsCollection.Add(new int[0]);
        }

        // Each card reaches at most one pool, so sizing every array to the card count leaves room
        // for addIndexToLists' direct writes; the surplus is cut after the loop.
        for (int i = 0; i < this.playerBioIdsListsCollection.Count; i++)
        {
            this.playerBioIdsListsCollection[i] = new int[futCardsCollector.list.Count];
        }

        for (int i = 0; i < 4; i++)
        {
            clubListsClasses.Add(new List<Club>());
        }

        for (int i = 0; i < 4; i++)
        {
            worldCupNationListsClasses.Add(new List<Nation>());
        }

        for (int i = 0; i < futCardsCollector.list.Count; i++)
        {
            FUTCard futCard = futCardsCollector.list[i];

            // Cards with id 49153 or higher start excluded and must pass the checks below; lower
            // ids start included and are dropped only by overall or card type.
            bool condition = (futCard.id < 49153);

            PlayerBio pb = null;
            IdTagsCollector.IdTag playerBiosIdTag = null;
            Card card = futCard.Card;

            if (!condition)
            {
                // A higher id gets in only with a club, overall of at least 65, a card type other
                // than 1 and 29, and a bio with a nation, plus either a tag for that bio's id or a
                // World Cup card type.
                if (futCard.Club != null)
                {
                    if (futCard.overall >= 65)
                    {
                        if (card.Id != 1 && card.Id != 29)
                        {
                            pb = futCard.PlayerBio;
                            if (pb != null)
                            {
                                if (pb.Nation != null)
                                {
                                    playerBiosIdTag = playerBiosIdTagsCollector.getItemById(pb.id);
                                    if (playerBiosIdTag != null || futCard.Card.IsWorldCupCard)
                                    {
                                        condition = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (futCard.overall < 65 || card.Id == 1 || card.Id == 29)
            {
                // Lower ids under 65 overall, or of card type 1 or 29, are dropped, matching the
                // filter on higher ids.
                condition = false;
            }
            else
            {
                // For lower ids the tag is looked up by playerBioId and may be null; a Special card
                // without one then enters no pool, as a higher id without one is left out above.
                playerBiosIdTag = playerBiosIdTagsCollector.getItemById(futCard.playerBioId);
            }

            if (condition)
            {
                // Card types 1 to 5 count as normal; only they add to club strength and reach the
                // Normal gold pools.
                bool isNormalCardType = (card.Id <= 5);
                if (isNormalCardType)
                {
                    if (!clubCardsBestElevenDictionary.ContainsKey(futCard.clubId))
                    {
                        clubCardsBestElevenDictionary.Add(futCard.clubId, new List<FUTCard>());
                    }

                    // One entry per player bio: a later card for the same bio takes the earlier
                    // one's place, moved to its own overall's position, so a club's list holds
                    // distinct players and stays sorted.
                    int plbioIndexInDictionary = clubCardsBestElevenDictionary[futCard.clubId].FindIndex(fc => fc.playerBioId == futCard.playerBioId);
                    if (plbioIndexInDictionary != -1)
                    {
                        clubCardsBestElevenDictionary[futCard.clubId].RemoveAt(plbioIndexInDictionary);
                        clubCardsBestElevenDictionary[futCard.clubId].Insert(clubCardsBestElevenDictionary[futCard.clubId].FindLastIndex(fc => fc.overall >= futCard.overall) + 1, futCard);
                    }
                    else
                    {
                        // The insert point is just after the last card with an equal or higher
                        // overall, keeping the list descending. Example: overalls [88, 85, 85, 80]
                        // and a new 85 give FindLastIndex 2, so the card lands at 3; an empty list
                        // gives -1, so it lands at 0.
                        clubCardsBestElevenDictionary[futCard.clubId].Insert(clubCardsBestElevenDictionary[futCard.clubId].FindLastIndex(fc => fc.overall >= futCard.overall) + 1, futCard);
                    }
                }

                // World Cup cards are grouped by their bio's nation under the same one-per-bio,
                // descending rule, whatever their card type.
                if (card.IsWorldCupCard)
                {
                    pb = futCard.PlayerBio;
                    if (!worldCupNationCardsBestElevenDictionary.ContainsKey(pb.nationId))
                    {
                        worldCupNationCardsBestElevenDictionary.Add(pb.nationId, new List<FUTCard>());
                    }

                    int plbioIndexInDictionary = worldCupNationCardsBestElevenDictionary[pb.nationId].FindIndex(fc => fc.playerBioId == futCard.playerBioId);
                    if (plbioIndexInDictionary != -1)
                    {
                        worldCupNationCardsBestElevenDictionary[pb.nationId].RemoveAt(plbioIndexInDictionary);
                        worldCupNationCardsBestElevenDictionary[pb.nationId].Insert(worldCupNationCardsBestElevenDictionary[pb.nationId].FindLastIndex(fc => fc.overall >= futCard.overall) + 1, futCard);
                    }
                    else
                    {
                        worldCupNationCardsBestElevenDictionary[pb.nationId].Insert(worldCupNationCardsBestElevenDictionary[pb.nationId].FindLastIndex(fc => fc.overall >= futCard.overall) + 1, futCard);
                    }
                }

                // condition now means World Cup card: those go only to WC pools, all others to
                // Silvers, Icons or the gold bands.
                condition = futCard.Card.IsWorldCupCard;
                if (!condition)
                {
                    switch (futCard.overall < 65)
                    {
                        case true:
                            break;
                        case false:
                            // Overall is at least 65 here because of the filter above; 65–74 goes
                            // to Silvers for any card type.
                            switch (futCard.overall < 75)
                            {
                                case true:
                                    if (card.Id != 1)
                                    {
                                        addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Silvers);
                                    }

                                    break;
                                case false:
                                    // Card type 9 at 75 or more is an Icon and needs no tag.
                                    switch (card.Id == 9)
                                    {
                                        case true:
                                            addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Icons);
                                            break;
                                        case false:
                                            // Normal gold cards are banded by their own overall.
                                            // Example: 83 lands in Gold_81_84_Normal, and 92 or
                                            // more in Gold_92_99_Normal.
                                            if (isNormalCardType)
                                            {
                                                if (futCard.overall <= 80)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_75_80_Normal);
                                                }
                                                else if (futCard.overall <= 84)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_81_84_Normal);
                                                }
                                                else if (futCard.overall <= 87)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_85_87_Normal);
                                                }
                                                else if (futCard.overall <= 91)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_88_91_Normal);
                                                }
                                                else
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_92_99_Normal);
                                                }
                                            }
                                            else if (playerBiosIdTag != null)
                                            {
                                                // Special cards are banded by their bio tag's value,
                                                // not the card's overall, and are skipped when no
                                                // tag was found. Example: a tag value of 86 puts the
                                                // card in Gold_85_87_Special whatever its overall.
                                                if (playerBiosIdTag.value <= 80)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_75_80_Special);
                                                }
                                                else if (playerBiosIdTag.value <= 84)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_81_84_Special);
                                                }
                                                else if (playerBiosIdTag.value <= 87)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_85_87_Special);
                                                }
                                                else if (playerBiosIdTag.value <= 91)
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_88_91_Special);
                                                }
                                                else
                                                {
                                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.Gold_92_99_Special);
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                }
                else
                {
                    if (condition == true)
                    {
                        // Type 36 is banded by overall, and with the 65 floor WC_0_74 holds 65–74
                        // in practice. Type 37 goes to WC_Icons, and other World Cup types reach
                        // no pool.
                        switch (futCard.Card.Id)
                        {
                            case 36:
                                if (futCard.overall <= 74)
                                {
                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_0_74);
                                }
                                else if (futCard.overall <= 80)
                                {
                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_75_80);
                                }
                                else if (futCard.overall <= 84)
                                {
                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_81_84);
                                }
                                else if (futCard.overall <= 87)
                                {
                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_85_87);
                                }
                                else if (futCard.overall <= 91)
                                {
                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_88_91);
                                }
                                else
                                {
                                    addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_92_99);
                                }
                                break;
                            case 37:
                                addIndexToLists(futCard, playerBiosIdTag, DraftListTypes.WC_Icons);
                                break;
                        }
                    }
                }
            }
        }

        // Trims each array to its pool's tag count, so both halves of a pool have equal length.
        for (int i = 0; i < playerBioIdsListsCollection.Count; i++)
        {
            int[] plbidsArray = playerBioIdsListsCollection[i];
            Array.Resize(ref plbidsArray, idTagsCollectorsCollection[i].list.Count);
            playerBioIdsListsCollection[i] = plbidsArray;
        }

        foreach (KeyValuePair<int, List<FUTCard>> kvp in clubCardsBestElevenDictionary)
        {
            // A club needs at least 18 distinct normal-card players, so the top eleven read below
            // always exist; club id 112658 is never ranked.
            if (kvp.Value.Count >= 18)
            {
                if (kvp.Key != 112658)
                {
                    int averageOverall = 0;
                    // Lists are sorted descending, so indexes 0 to 10 hold the club's eleven
                    // highest overalls.
                    for (int i = 0; i < 11; i++)
                    {
                        averageOverall += kvp.Value[i].overall;
                    }

                    averageOverall = (Mathf.RoundToInt((float)averageOverall / 11));
                    // Mathf.RoundToInt sends halves to the even integer. Tiers: 86 and up → 3,
                    // 82–85 → 2, 78–81 → 1, 75–77 → 0, and lower averages get none. Example: a sum
                    // of 935 averages 85, which is tier 2.
                    if (averageOverall >= 86)
                    {
                        clubListsClasses[3].Add(Initializer.clubsCollection.getItemById(kvp.Key));
                    }
                    else if (averageOverall >= 82)
                    {
                        clubListsClasses[2].Add(Initializer.clubsCollection.getItemById(kvp.Key));
                    }
                    else if (averageOverall >= 78)
                    {
                        clubListsClasses[1].Add(Initializer.clubsCollection.getItemById(kvp.Key));
                    }
                    else if (averageOverall >= 75)
                    {
                        clubListsClasses[0].Add(Initializer.clubsCollection.getItemById(kvp.Key));
                    }
                }
            }
        }

        foreach (KeyValuePair<int, List<FUTCard>> kvp in worldCupNationCardsBestElevenDictionary)
        {
            // Same 18-player floor, top-eleven average and excluded key as for clubs, applied per
            // nation.
            if (kvp.Value.Count >= 18)
            {
                if (kvp.Key != 112658)
                {
                    int averageOverall = 0;
                    for (int i = 0; i < 11; i++)
                    {
                        averageOverall += kvp.Value[i].overall;
                    }

                    averageOverall = (Mathf.RoundToInt((float)averageOverall / 11));
                    // World Cup nations are stored under 1000000 plus the bio's nation id.
                    Nation nation = Initializer.savedLists.wcNationsCollection.getItemById(1000000 + kvp.Key);

                    // Cut-offs are strict here: above 86 → 3, 83–86 → 2, 79–82 → 1, and any lower
                    // average → 0, so every qualifying nation gets a tier. Example: an average of
                    // 86 gives tier 2, where a club would reach tier 3.
                    if (averageOverall > 86)
                    {
                        worldCupNationListsClasses[3].Add(nation);
                    }
                    else if (averageOverall > 82)
                    {
                        worldCupNationListsClasses[2].Add(nation);
                    }
                    else if (averageOverall > 78)
                    {
                        worldCupNationListsClasses[1].Add(nation);
                    }
                    else
                    {
                        worldCupNationListsClasses[0].Add(nation);
                    }
                }
            }
        }

    }

    /// <summary>
    /// The bio id is written at the slot equal to the pool's current tag count before the tag is
    /// appended, so both halves share the index. The bio id is kept only in the array, not in the
    /// tag.
    /// </summary>
    public void addIndexToLists(FUTCard futCard, IdTagsCollector.IdTag idTag, DraftListTypes draftListType)
    {
        this.playerBioIdsListsCollection[(int)draftListType][this.idTagsCollectorsCollection[(int)draftListType].list.Count] = futCard.playerBioId;
        this.idTagsCollectorsCollection[(int)draftListType].list.Add(new IdTagsCollector.IdTag(futCard.id, futCard.overall, futCard.Role.Id));
    }

    public IdTagsCollector getIdTagsCollectorByDraftListType(DraftListTypes draftListType)
    {
        return idTagsCollectorsCollection[(int)draftListType];
    }

    /// <summary>
    /// Returns the array trimmed by setAll; its element k matches tag k of the same pool.
    /// </summary>
    public int[] getPlayerBioIdsListByDraftListType(DraftListTypes draftListType)
    {
        return playerBioIdsListsCollection[(int)draftListType];
    }
}
