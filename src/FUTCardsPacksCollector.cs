/*
 * Serializable container for card packs. It holds a list of packs plus a versions collection, with
 * element names fixed for XML serialization. Each pack wraps a FUTCardsCollector and a list of
 * version ids grouped by player bio id. Its id comes from a static counter that is advanced only
 * when the constructor taking a collection runs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class FUTCardsPacksCollector
{
    [XmlRoot("FUTCardsPack")]
    [System.Serializable]
    public class FUTCardsPack
    {
        /// <summary>
        /// Static fields are not serialized, so loading packs does not advance this counter. For
        /// example, a fresh pack made after loading packs 0 and 1 can still get id 0.
        /// </summary>
        static public int idCounter = 0;

        [System.Serializable]
        public class PlayerBioIdVersionsCollector
        {
            public int playerBioId;
            public List<int> versionIds = new List<int>();

            public PlayerBioIdVersionsCollector() { }

            public PlayerBioIdVersionsCollector(int playerBioId)
            {
                this.playerBioId = playerBioId;
            }
        }

        public int id;
        public int version = 1;
        public FUTCardsCollector futCardsCollection = new FUTCardsCollector();
        [XmlArray("PlayerBioIdVersionsCollectionsList"), XmlArrayItem("PlayerBioIdVersionsCollection")]
        public List<PlayerBioIdVersionsCollector> playerBioIdVersionsCollectionsList = new List<PlayerBioIdVersionsCollector>();

        /// <summary>
        /// Deserializers use this constructor; it leaves id at its stored value and does not touch
        /// idCounter.
        /// </summary>
        public FUTCardsPack() { }

        public FUTCardsPack(FUTCardsCollector futCardsCollection)
        {
            id = idCounter;
            version = 1;
            this.futCardsCollection = futCardsCollection;
            idCounter += 1;
        }
    }

    public IntegersCollector versionsCollection = new IntegersCollector();

    [XmlArray("FUTCardsPacks"), XmlArrayItem("FUTCardsPack")]
    public List<FUTCardsPack> list = new List<FUTCardsPack>();
}
