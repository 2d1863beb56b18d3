/*
 * XML list of per-group tags, each holding a group's id and whether its reward has been delivered,
 * with lookups by id.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable(), XmlRoot("SBCTagsCollection")]
public class SBCGroupTagsCollector
{
    [XmlArray("SBCGroupTags"), XmlArrayItem("SBCGroupTag")]
    public List<SBCGroupTag> list = new List<SBCGroupTag>();
    [System.Serializable]
    public class SBCGroupTag
    {
        public bool isRewardDelivered;
        public int id;

        public SBCGroupTag() { }
        public SBCGroupTag(SquadBuildingChallengesGroup sbcGroup)
        {
            isRewardDelivered = sbcGroup.IsRewardDelivered;
            id = sbcGroup.Id;
        }
    }

    public SBCGroupTag getItemById(int id)
    {
        // Returns the first tag with that id, or null if none matches.
        return list.Find(item => item.id == id);
    }
    public bool itemExistsInList(int id)
    {
        return list.Exists(item => item.id == id);
    }
}
