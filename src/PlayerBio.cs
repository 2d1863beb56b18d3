/*
 * Serializable player record whose names may hold "/-number-/" markers, which FullName and
 * CardName turn into Unicode characters. Nation and the card versions are looked up by id in the
 * Initializer collections, and Nation caches its result. BaseFUTCard picks one version from that
 * list, while equalParameters and matchName compare or search the stored fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class PlayerBio {
    [XmlAttribute("Id")]

    public int id;
    public string fullName;
    public string cardName;
    [NonSerialized]
    private Nation nation;
    public int nationId;
    public int skillMoves;
    public int weakFoot;
    public string strongFoot;
    public int age;
    public int height;
    public string workrates;
    public string traits;
    public string specialities;
    public int[] versions;
    /// <summary>
    /// Neither constructor fills it, so while it stays empty matchName can only match through
    /// cardName.
    /// </summary>
    public string fullFixedNameToUpper = string.Empty;

    public PlayerBio() { }

    public PlayerBio(int id, string fullName, string cardName, int nationId, int skillMoves, int weakFoot, string strongFoot, int age, int height, string workrates, string traits, string specialities, int[] versions) {
        this.id = id;
        this.fullName = fullName;
        this.cardName = cardName;
        this.nationId = nationId;
        this.skillMoves = skillMoves;
        this.weakFoot = weakFoot;
        this.strongFoot = strongFoot;
        this.age = age;
        this.height = height;
        this.workrates = workrates;
        this.traits = traits;
        this.specialities = specialities;
        this.versions = versions;
    }

    public int Id { get => id; }
    public string FullName {
        get {
            string fullName = this.fullName;
            // Each pass takes the digits after the first "/-" and replaces every copy of that
            // marker. For example, "A/-233-/B" becomes "AéB". Non-numeric text between the markers
            // makes ToInt32 throw.
            while (fullName.Contains("/-")) {
                // Reads the digits up to "-/" and replaces that marker as it is written.
                string intInString = fullName.Substring(fullName.IndexOf("/-") + "/-".Length).Split("-/")[0];
                fullName = fullName.Replace("/-" + intInString + "-/", Char.ConvertFromUtf32(System.Convert.ToInt32(intInString)));
            }
            return fullName;
        }
    }
    public string FullFixedNameToUpper { get => fullFixedNameToUpper; }
    public string CardName {
        get {
            string cardName = this.cardName;
            while (cardName.Contains("/-")) {
                // Same marker decoding as FullName.
                string intInString = cardName.Substring(cardName.IndexOf("/-") + "/-".Length).Split("-/")[0];
                cardName = cardName.Replace("/-" + intInString + "-/", Char.ConvertFromUtf32(System.Convert.ToInt32(intInString)));
            }
            return cardName;
        }
    }
    public Nation Nation {
        get {
            if (nation == null) {
                nation = Initializer.nationsCollection.getItemById(nationId);
            }
            return nation;
        }
    }

    public List<FUTCard> Versions {
        get {
            // When futCardsCollection is null, no ids are looked up and the list comes back empty.
            List<FUTCard> responselist = new List<FUTCard>(versions.Length);
            for (int i = 0; i < versions.Length; ++i) {
                if (Initializer.futCardsCollection != null)
                    responselist.Add(Initializer.futCardsCollection.getItemById(versions[i]));
            }
            return responselist;
        }
    }
    public FUTCard BaseFUTCard {
        get {
            FUTCard currentBaseFUTCard = null;
            List<FUTCard> versions = Versions;
            // Walks from the last version to the first. A card whose Card.Id is 0 to 5 always
            // replaces the pick. A Card.Id 9 card replaces it only if none is set or its overall
            // is higher, so the order of versions decides the result.
            for (int i = this.versions.Length - 1; i >= 0; --i) {
                if (versions[i] != null) {
                    if (versions[i].Card.Id >= 0 && versions[i].Card.Id <= 5)
                        currentBaseFUTCard = Versions[i];
                    else if (versions[i].Card.Id == 9) {
                        if (currentBaseFUTCard == null || (versions[i].overall > currentBaseFUTCard.overall))
                            currentBaseFUTCard = versions[i];
                    }
                }
            }
            return currentBaseFUTCard;
        }
    }

    public bool equalParameters(PlayerBio playerBio) {
        // versions and fullFixedNameToUpper are not compared.
        if (id == playerBio.id
            && fullName == playerBio.fullName
            && cardName == playerBio.cardName
            && nationId == playerBio.nationId
            && skillMoves == playerBio.skillMoves
            && weakFoot == playerBio.weakFoot
            && strongFoot == playerBio.strongFoot
            && age == playerBio.age
            && height == playerBio.height
            && workrates == playerBio.workrates
            && traits == playerBio.traits
            && specialities == playerBio.specialities) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// fullFixedNameToUpper is not upper-cased here, so it must already be stored in upper case.
    /// cardName is the raw field, so its markers are matched undecoded.
    /// </summary>
    public bool matchName(string nameToMatch) {
        // Case-insensitive on the fixed full name and on the card name.
        return fullFixedNameToUpper.Contains(nameToMatch.ToUpper()) || cardName.ToUpper().Contains(nameToMatch.ToUpper());
    }
}
