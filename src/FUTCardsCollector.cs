/*
 * Holds a serializable list of cards found by id with linear scans, and merges pack cards into it
 * by id. The static lists are shared by any code using the class and are not touched here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class FUTCardsCollector
{
    public List<FUTCard> list = new List<FUTCard>();

    public static List<Texture2D> playerImages = new List<Texture2D>();
    public static List<FUTCard> correctFUTCards = new List<FUTCard>();
    public static List<int> unexistentPlayerBioIds = new List<int>();

    public FUTCard getItemById(int id)
    {
        // Gives null when no card has the id; if ids repeat, the first match wins.
        return list.Find(item => item.id == id);
    }

    public bool itemExistsInList(FUTCard item)
    {
        return list.Exists(element => element.id == item.id);
    }

    /// <summary>
    /// Cards of the packs replace the card with their id or are added.
    /// </summary>
    public void addFutCardsPacks(FUTCardsPacksCollector futCardsPacksCollection)
    {
        foreach (FUTCardsPacksCollector.FUTCardsPack futCardsPack in futCardsPacksCollection.list)
        {
            foreach (FUTCard futCard in futCardsPack.futCardsCollection.list)
            {
                int index = list.FindIndex(fc => fc.id == futCard.id);
                // A card already present is replaced at its old index, so order is kept; if two
                // packs hold the same id, the later pack's card wins.
                if (index != -1)
                    list[index] = futCard;
                else
                    list.Add(futCard);
            }
        }
    }

    /// <summary>
    /// The cards with the tags' ids, in the order of this collection.
    /// </summary>
    public List<FUTCard> getItemsListByIdsList(List<IdTagsCollector.IdTag> idTags)
    {
        // Tags whose id has no card are skipped, and duplicate tags still yield one card.
        return list.FindAll(futCard => idTags.Exists(idTag => idTag.id == futCard.id));
    }

    public int getLastFutCardId()
    {
        // Max throws InvalidOperationException on an empty list.
        return list.Max(futCard => futCard.id);
    }
}
