/*
 * Holds PlayerBiosPack entries, written to XML as a "PlayerBiosPacks" array of "PlayerBiosPack"
 * elements next to an integer versionsCollection. Both exists overloads scan the packs in list
 * order and return true at the first pack whose collection holds the bio, matched either as an
 * object or by id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class PlayerBiosPacksCollector
{
    public IntegersCollector versionsCollection = new IntegersCollector();

    [XmlArray("PlayerBiosPacks")]
    [XmlArrayItem("PlayerBiosPack")]
    public List<PlayerBiosPack> list = new List<PlayerBiosPack>();
    


    public bool exists(PlayerBio playerBio){
        foreach (PlayerBiosPack playerBiosPack in list)
        {
            if (playerBiosPack.playerBiosCollection.itemExistsInList(playerBio))
            {
                return true;
            }
        }
        return false;
    }
    public bool exists(int playerBioId){
        foreach (PlayerBiosPack playerBiosPack in list)
        {
            if (playerBiosPack.playerBiosCollection.getItemById(playerBioId) != null)
            {
                return true;
            }
        }
        return false;
    }

    


    /// <summary>
    /// A numbered pack of player bios with a version that starts at 1.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("PlayerBiosPack")]
    public class PlayerBiosPack{//tabel cu playerbios si versionId-ul actual
        public int id;
        /// <summary>
        /// Static, so XmlSerializer does not write it; it counts only the packs built with the
        /// collection constructor during the current run.
        /// </summary>
        public static int idCounter = 0;

        public int version = 1;
        public PlayerBiosCollector playerBiosCollection = new PlayerBiosCollector();

        

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; packs made this way keep id 0 unless
        /// deserialized data sets it.
        /// </summary>
        public PlayerBiosPack(){

        }
        public PlayerBiosPack(PlayerBiosCollector playerBiosCollection){
            id = idCounter;
            version = 1;
            this.playerBiosCollection = playerBiosCollection;
            idCounter++;
        }
    }

    
}
