/*
 * Holds a list of id/value/type tags that XmlSerializer maps to an IdTagsCollection root with
 * IdTag items, and offers lookup, removal, filtering against FUTCard lists and a weighted pick.
 * ValuesSum totals every tag's Weight, and getItemByValueSumExtraction walks the list in the same
 * order, so a number in [0, ValuesSum) selects a tag with odds proportional to its Weight. The
 * static path properties build file locations under Application.persistentDataPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;

[Serializable] [XmlRoot("IdTagsCollection")]
public class IdTagsCollector
{

    [XmlArray("IdTags"), XmlArrayItem("IdTag")]
    public List<IdTag> list = new List<IdTag>();

    public static string PlayerBiosIdTagsCollectorPath
    {
        get { return Path.Combine(Application.persistentDataPath, "18/Xmls/SortedPlayersByBaseFUTCardOverall.xml"); }
    }

    public static string EncryptedPlayerBiosIdTagsCollectorPath
    {
        get { return Path.Combine(Application.persistentDataPath, "18/Xmls/SortedPlayersByBaseFUTCardOverall.dat"); }
    }

    public static string MyFUTCardIdTagsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "18/Xmls/MyFUTCardIdTags.xml"); }
    }

    public static string EncryptedMyFUTCardIdTagsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "18/Xmls/MyFUTCardIdTags.dat"); }
    }

    public static string DuplicateFUTCardIdTagsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "18/Xmls/DuplicateFUTCardIdTags.xml"); }
    }

    public static string EncryptedDuplicateFUTCardIdTagsPath
    {
        get { return Path.Combine(Application.persistentDataPath, "18/Xmls/DuplicateFUTCardIdTags.dat"); }
    }

    public int ValuesSum
    {
        get
        {
            int sum = 0;
            foreach (IdTag item in list)
            {
                sum += item.Weight;
            }
            return sum;
        }
    }

    [Serializable]
    public class IdTag
    {
        public int id, value, type;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild items.
        /// </summary>
        public IdTag() { }

        public IdTag (int id, int value, int type)
        {
            this.id = id;
            this.value = value;
            this.type = type;
        }

        public int Weight
        {
            // Cubic in (100 - value), so lower values weigh far more: value 90 gives 1000 and
            // value 50 gives 125000, while value 100 gives zero and can never be picked.
            get { return (100 - value) * (100 - value) * (100 - value); }
        }
    }

    public IdTag getItemById(int id)
    {
        return list.Find(item => item.id == id);
    }

    public IdTag getItemByValueSumExtraction(int valueSumExtracted)
    {
        IdTag resultItem = null;
        int currentValuePos = 0;
        
        foreach (IdTag item in list)
        {
            // The first item whose running total exceeds the input wins: with weights 1000 and
            // 125000, input 999 picks the first and 1000 the second.
            currentValuePos += item.Weight;
            if (valueSumExtracted < currentValuePos)
            {
                resultItem = item;
                break;
            }
        }

        // Null when the list is empty or the input is at least ValuesSum.
        return resultItem;
    }

    public bool itemExistsInList(int id)
    {
        return list.Exists(idTag => idTag.id == id);
    }

    public void removeItemFromList(IdTag item)
    {
        list.Remove(item);
    }

    public void removeAllItemFromListById(int id)
    {
        // Removes one match per pass, so every duplicate of the id goes.
        while (list.Find(idTag => idTag.id == id) != null)
            removeItemFromList(list.Find(idTag => idTag.id == id));

        // This replaces the list instance, so references to the old list stop seeing changes.
        list = list.Where(i => i != null).ToList();
    }

    public IdTagsCollector getFromFUTCardsList(List<FUTCard> list)
    {
        // The new collector shares the same IdTag objects, keeping this list's order.
        return new IdTagsCollector() { list = this.list.FindAll(idTag => list.Exists(futCard => futCard.playerBioId == idTag.id)) };
    }

}
