/*
 * An XML-serializable list of per-challenge save entries. Each entry holds a squad tag, a
 * completion count and the challenge id, and the list is searched by that id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("SBCTagsCollection")]
[System.Serializable]
public class SBCTagsCollector
{
    [XmlArray("SBCTags")]
    [XmlArrayItem("SBCTag")]
    public List<SBCTag> list = new List<SBCTag>();

    public SBCTag getItemById(int id)
    {
        // Returns the first entry with a matching id, or null when none matches.
        return list.Find(item => item.id==id);
    }

    public bool itemExistsInList(int id)
    {
        return list.Exists(item => item.id==id);
    }

    [System.Serializable]
    public class SBCTag
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create entries while reading.
        /// </summary>
        public SBCTag()
        {
        }

        public SBCTag(SquadBuildingChallenge sbc)
        {
            squadTag = new SquadTagsCollector.SquadTag(sbc.Squad);
            completions = sbc.Completions;
            id = sbc.Id;
        }

        public SquadTagsCollector.SquadTag squadTag;

        public int completions;
        
        public int id;
    }
}
