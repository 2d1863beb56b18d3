/*
 * XML-serializable list of saved interactable states. Each tag holds the ids and loyalty copied
 * from a FUTCardInteractable, for use by its tag constructor later. Lookups match on futCardId and
 * return the first match or null.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot("FUTCardInteractableTagsCollection")]
public class FUTCardInteractableTagsCollector
{
    [XmlArray("FUTCardInteractableTags"), XmlArrayItem("FUTCardInteractableTag")]
    public List<FUTCardInteractableTag> list = new List<FUTCardInteractableTag>();

    public FUTCardInteractableTag getItemById(int id)
    {
        return list.Find(item => item.futCardId == id);
    }

    public bool itemExistsInList(int id)
    {
        return list.Exists(item => item.futCardId == id);
    }

    [System.Serializable]
    public class FUTCardInteractableTag
    {
        public int futCardId = -1;
        public int roleId = -1;
        public int chemistryStyleId = -1;
        public int loyalty = 0;

        public FUTCardInteractableTag()
        {

        }

        public FUTCardInteractableTag(FUTCardInteractable futCardInteractable)
        {
            if (futCardInteractable != null)
            {
                futCardId = futCardInteractable.futCardId;
                roleId = futCardInteractable.roleId;
                chemistryStyleId = futCardInteractable.chemistryStyleId;
                // Copies the raw loyalty field rather than the Loyalty property, so the value is
                // saved even when no card is held.
                loyalty = futCardInteractable.loyalty;
            }
        }
    }
}
