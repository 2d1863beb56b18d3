/*
 * Models a squad building challenge: a squad the player fills with cards, the requirements it must
 * meet, and the credits, card or packs it pays out. Each constructor takes an id, restores the
 * squad and completion count from saved data when an entry with that id exists, and links every
 * requirement back to the challenge so the requirement can read its squad. Requirement.IsSatisfied
 * reduces the filled squad slots to one count and compares it with a quantity, and IsSubmittable
 * is true when every requirement passes. setImageToImageComponent is a coroutine that downloads
 * the challenge image and caches it as a sprite after a successful download.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class SquadBuildingChallenge  {

    #region Fields

    /// <summary>
    /// Shared by all instances. The first two constructors use its current value as the new
    /// challenge's id; the pack constructor takes its id from the pack. All three then increment
    /// it, so it counts every challenge built in this run.
    /// </summary>
    private static int idCounter = 0;
    private string name;
    private string spriteName;
    /// <summary>
    /// Cache filled by setImageToImageComponent after a successful download; null until then.
    /// </summary>
    private Sprite sprite;
    private string description;
    /// <summary>
    /// Holds the squad passed in, the one the pack constructor builds, or one rebuilt from saved
    /// data. Every requirement check reads its slots.
    /// </summary>
    private Squad squad;
    private List<Requirement> requirements;
    private bool isRepeatable;
    /// <summary>
    /// Comes from saved data when a saved entry matches the id. Otherwise it starts at 0 and
    /// changes only through the Completions setter.
    /// </summary>
    private int completions;
    private int creditsReward;
    private FUTCard futCardReward;
    private List<Pack> packsReward;
    /// <summary>
    /// Defaults to -1. The pack constructor treats -1 as having no card reward and builds the
    /// reward packs from pack ids instead.
    /// </summary>
    private int futCardIdReward = -1;
    private int id;

    #endregion

    #region Builder

    /// <summary>
    /// Builds a challenge whose reward is one card, looked up by futCardIdReward and wrapped in a
    /// single generated reward pack.
    /// </summary>
    public SquadBuildingChallenge(string name, string spriteName, string description, Squad squad, List<Requirement> requirements, bool isRepeatable, int creditsReward, int futCardIdReward)
    {
        this.id = idCounter;
        this.name = name;
        this.spriteName = spriteName;
        this.description = description;
        // Saved progress takes priority over the squad argument. If saved data holds an entry for
        // this id, the squad is rebuilt from its saved tag and the completion count is restored,
        // and the squad passed in is not used.
        if (Initializer.savedData.mySbcsCollection.itemExistsInList(id))
        {
            SBCTagsCollector.SBCTag sbcTag = Initializer.savedData.mySbcsCollection.getItemById(id);
            this.squad = new Squad(sbcTag.squadTag, Squad.SquadTypes.SquadBuildingChallenge);
            this.completions = sbcTag.completions;
        }
        else
            this.squad = squad;
        // Each requirement needs this back-reference before IsSatisfied is read, because it counts
        // cards in this challenge's squad.
        foreach (Requirement requirement in requirements)
            requirement.SBC = this;
        this.requirements = requirements;
        this.isRepeatable = isRepeatable;
        this.creditsReward = creditsReward;
        this.futCardIdReward = futCardIdReward;
        this.futCardReward = Initializer.futCardsCollection.getItemById(this.futCardIdReward);
        // The pack name joins the player's card name and the card type name with a space. For
        // example, CardName X and Card.Name Y give the pack "X Y" and the description "This Reward
        // Pack contains X Y".
        string rewardPackName = futCardReward.PlayerBio.CardName + " " + futCardReward.Card.Name;
        this.packsReward = new List<Pack>(new Pack[] { new Pack(rewardPackName, "RewardPack", "This Reward Pack contains " + rewardPackName, new List<FUTCard>(new FUTCard[] { futCardReward })) });
        // Incremented last, so the id stored above and the saved-data lookup both used the same
        // value.
        idCounter++;
    }

    /// <summary>
    /// Works like the card-reward constructor, but the reward packs are used as given. No card
    /// reward is set, so futCardIdReward stays -1 and FUTCardReward stays null.
    /// </summary>
    public SquadBuildingChallenge(string name, string spriteName, string description, Squad squad, List<Requirement> requirements, bool isRepeatable, int creditsReward, List<Pack> packsReward)
    {
        this.id = idCounter;
        this.name = name;
        this.spriteName = spriteName;
        this.description = description;
        if (Initializer.savedData.mySbcsCollection.itemExistsInList(id)) {
            SBCTagsCollector.SBCTag sbcTag = Initializer.savedData.mySbcsCollection.getItemById(id);
            this.squad = new Squad(sbcTag.squadTag, Squad.SquadTypes.SquadBuildingChallenge);
            this.completions = sbcTag.completions;
        }
        else
            this.squad = squad;
        // As in the first constructor, the caller's list is linked and stored by reference rather
        // than copied.
        foreach (Requirement requirement in requirements)
            requirement.SBC = this;
        this.requirements = requirements;
        this.isRepeatable = isRepeatable;
        this.creditsReward = creditsReward;
        this.packsReward = packsReward;
        idCounter++;
    }

    /// <summary>
    /// Builds a challenge from a loaded pack description. The id comes from the pack rather than
    /// from idCounter, but idCounter is still advanced at the end.
    /// </summary>
    public SquadBuildingChallenge(SBCGroupPacksCollector.SBCGroupPack.SBCPack sbcPack)
    {
        this.id = sbcPack.id;
        this.name = sbcPack.name;
        this.spriteName = sbcPack.spriteName;
        this.description = sbcPack.description;
        if (Initializer.savedData.mySbcsCollection.itemExistsInList(id))
        {
            SBCTagsCollector.SBCTag sbcTag = Initializer.savedData.mySbcsCollection.getItemById(id);
            this.squad = new Squad(sbcTag.squadTag, Squad.SquadTypes.SquadBuildingChallenge);
            this.completions = sbcTag.completions;
        }
        else
            this.squad = new Squad(sbcPack.squadName, Squad.SquadTypes.SquadBuildingChallenge, Formation.getById(sbcPack.formationId));
        this.requirements = new List<Requirement>();
        // Requirements are built here from their tags. Unlike the other constructors, this gives
        // the challenge its own new list.
        foreach(SBCGroupPacksCollector.SBCGroupPack.SBCPack.RequirementTag requirementTag in sbcPack.requirementTags)
        {
            Requirement requirement = new Requirement(requirementTag);
            requirement.SBC = this;
            this.requirements.Add(requirement);
        }
        this.isRepeatable = sbcPack.isRepeatable;
        this.creditsReward = sbcPack.creditsReward;
        this.futCardIdReward = sbcPack.futCardRewardId;
        // A card id of -1 means the reward is the listed packs. Any other id yields one generated
        // pack holding that card, and packsRewardIds is then not read.
        if (futCardIdReward != -1)
        {
            this.futCardReward = Initializer.futCardsCollection.getItemById(this.futCardIdReward);
            string rewardPackName = futCardReward.PlayerBio.CardName + " " + futCardReward.Card.Name;
            this.packsReward = new List<Pack>(new Pack[] { new Pack(rewardPackName, "RewardPack", "This Reward Pack contains " + rewardPackName, new List<FUTCard>(new FUTCard[] { futCardReward })) });
        }
        else
        {
            this.packsReward = new List<Pack>();
            // Packs are added in the order of packsRewardIds, and a repeated id adds the same pack
            // again.
            foreach (int packId in sbcPack.packsRewardIds)
                this.packsReward.Add(Pack.getById(packId));
        }
        idCounter++;
    }

    #endregion

    #region Properties

    public string Name
    {
        get { return this.name; }
    }

    public string SpriteName
    {
        get { return this.spriteName; }
    }

    public string Description
    {
        get { return this.description; }
    }

    public Squad Squad
    {
        get { return this.squad; }
    }

    /// <summary>
    /// Returns the stored list itself, so changes made through it affect IsSubmittable.
    /// </summary>
    public List<Requirement> Requirements
    {
        get { return this.requirements; }
    }

    public bool IsRepeatable
    {
        get { return this.isRepeatable; }
    }

    public int Completions
    {
        get { return this.completions; }
        set { this.completions = value; }
    }

    /// <summary>
    /// A repeatable challenge never counts as completed, so it stays available. A non-repeatable
    /// one counts as completed once its completion count is nonzero.
    /// </summary>
    public bool HasBeenCompleted
    {
        get
        {
            if (this.isRepeatable)
                return false;
            if (this.completions == 0)
                return false;
            return true;
        }
    }

    public int CreditsReward
    {
        get { return this.creditsReward; }
    }

    /// <summary>
    /// Null for challenges built with an explicit pack list, including pack descriptions whose card
    /// id is -1.
    /// </summary>
    public FUTCard FUTCardReward
    {
        get { return this.futCardReward; }
    }

    public List<Pack> PacksReward
    {
        get { return this.packsReward; }
    }

    public int Id
    {
        get { return this.id; }
    }

    /// <summary>
    /// Searches the static group list on every read and returns the first group whose challenge
    /// list contains this instance. List.Find returns null when no group contains it.
    /// </summary>
    public SquadBuildingChallengesGroup SBCGroup
    {
        get { return SquadBuildingChallengesGroup.list.Find(sbcg => sbcg.SquadBuildingChallenges.Contains(this)); }
    }

    /// <summary>
    /// True only when every requirement is satisfied, and true for an empty requirement list. All
    /// requirements are evaluated even after one fails, and each evaluation walks the squad slots
    /// again.
    /// </summary>
    public bool IsSubmittable
    {
        get
        {
            bool result = true;
            foreach (Requirement requirement in this.requirements)
            {
                if (!requirement.IsSatisfied)
                    result = false;
            }
            return result;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Coroutine meant to be run by a MonoBehaviour. If a sprite is cached, it is assigned at once.
    /// Otherwise the image is hidden for a frame, downloaded from the images server by spriteName
    /// and cached as a sprite. A failed download leaves the cache empty, so the next call tries
    /// again.
    /// </summary>
    public IEnumerator setImageToImageComponent(Image imageComponent)
    {
        // Resets any grey tint left by an earlier failed download before a sprite is shown.
        imageComponent.color = Color.white;
        if (sprite != null)
            imageComponent.sprite = sprite;
        else
        {
            Texture2D sbcTexture = new Texture2D(2, 2);
            // Disabled during the download so the component draws nothing until a sprite is
            // chosen.
            imageComponent.enabled = false;
            yield return null;
            using WWW www = new WWW(ServerData.imagesUrl + "SBCs/" + spriteName + ".png");
            // Polls once per frame until the request finishes.
            while (!www.isDone)
            {
                yield return null;
            }
            yield return www;
            // The 2x2 texture created above is destroyed here; on success the downloaded texture
            // takes its place.
            UnityEngine.Object.Destroy(sbcTexture);
            if (string.IsNullOrEmpty(www.error))
            {
                sbcTexture = www.texture;
                // The sprite covers the whole texture, with its pivot at the centre.
                sprite = UnityEngine.Sprite.Create(sbcTexture, new Rect(0, 0, sbcTexture.width, sbcTexture.height), new Vector2(0.5f, 0.5f));
                imageComponent.sprite = sprite;
            }
            else
            {
                // On a download error the local fallback sprite is shown and greyed to 75%
                // brightness, until a later call on the component resets the tint.
                imageComponent.sprite = Resources.Load<Sprite>("Sprites/SBCEmpty");
                imageComponent.color = new Color(0.75f, 0.75f, 0.75f);
            }
            // Re-enabled after both success and failure.
            imageComponent.enabled = true;
        }
        yield return null;
    }

    #endregion
    #region Inner Type

    /// <summary>
    /// One condition on the parent challenge's squad. The parameter type chooses what to count
    /// among the filled slots, and the comparison type checks that count against
    /// comparisonQuantity. IsSatisfied reads the squad through SBC, so SBC must be set first; every
    /// challenge constructor sets it.
    /// </summary>
    public class Requirement
    {

        #region Inner Type
        
        /// <summary>
        /// Values are cast from integers in saved requirement tags, so declaration order fixes the
        /// mapping: Leagues is 0 and CardsOfAPlayer is 14.
        /// </summary>
        public enum ParameterTypes
        {
            Leagues,
            Clubs,
            Nations,
            PlayersOfTheSameLeague,
            PlayersOfTheSameClub,
            PlayersOfTheSameNation,
            PlayersOfALeague,
            PlayersOfAClub,
            PlayersOfANation,
            CardType,
            CardClass,
            SquadRating,
            SquadChemistry,
            NumberOfPlayersInTheSquad,
            CardsOfAPlayer
        }

        public enum ComparisonTypes
        {
            Minimum,
            Exactly,
            Maximum
        }

        #endregion

        #region Fields

        /// <summary>
        /// Back-reference assigned by the owning challenge's constructor. IsSatisfied reads the
        /// squad through it.
        /// </summary>
        SquadBuildingChallenge sbc;
        ParameterTypes parameterType;
        ComparisonTypes comparisonType;
        /// <summary>
        /// Meaning depends on parameterType. It is an entity id for the PlayersOfA types and
        /// CardsOfAPlayer, an index into Card.list for CardType, a class code from 0 to 5 for
        /// CardClass, and 0 or 1 for NumberOfPlayersInTheSquad. The other types do not read it.
        /// </summary>
        int parameterId;
        int comparisonQuantity;

        #endregion

        #region Builder

        public Requirement(ParameterTypes parameterType, ComparisonTypes comparisonType, int parameterId, int comparisonQuantity)
        {
            this.parameterType = parameterType;
            this.comparisonType = comparisonType;
            this.parameterId = parameterId;
            this.comparisonQuantity = comparisonQuantity;
        }

        public Requirement(SBCGroupPacksCollector.SBCGroupPack.SBCPack.RequirementTag requirementTag)
        {
            // Plain casts: an integer with no matching enum member is kept as is. Name and
            // IsSatisfied then match none of their cases, so the label part stays empty and the
            // result is false.
            this.parameterType = (ParameterTypes)requirementTag.parameterTypeId;
            this.comparisonType = (ComparisonTypes)requirementTag.comparisonTypeId;
            this.parameterId = requirementTag.parameterId;
            this.comparisonQuantity = requirementTag.comparisonQuantity;
        }

        #endregion

        #region Properties

        public SquadBuildingChallenge SBC
        {
            get { return this.sbc; }
            set { this.sbc = value; }
        }

        public ParameterTypes ParameterType
        {
            get { return this.parameterType; }
        }

        public ComparisonTypes ComparisonType
        {
            get { return this.comparisonType; }
        }

        public int ParameterId
        {
            get { return this.parameterId; }
        }

        public int ComparisonQuantity
        {
            get { return this.comparisonQuantity; }
        }

        /// <summary>
        /// Builds a label from the parameter and the comparison. For example, CardClass with
        /// parameterId 4, Minimum and quantity 3 gives "Rare Cards: Min. 3". The league, club,
        /// nation and player types look up their entity by parameterId and use its name.
        /// </summary>
        public string Name
        {
            get
            {
                string requirementName = string.Empty;
                switch (parameterType)
                {
                    case ParameterTypes.Leagues:
                        requirementName = "Leagues";
                        break;
                    case ParameterTypes.Clubs:
                        requirementName = "Clubs";
                        break;
                    case ParameterTypes.Nations:
                        requirementName = "Nations";
                        break;
                    case ParameterTypes.PlayersOfTheSameLeague:
                        requirementName = "Players from the same League";
                        break;
                    case ParameterTypes.PlayersOfTheSameClub:
                        requirementName = "Players from the same Club";
                        break;
                    case ParameterTypes.PlayersOfTheSameNation:
                        requirementName = "Players from the same Nation";
                        break;
                    case ParameterTypes.PlayersOfALeague:
                        requirementName = Initializer.leaguesCollection.getItemById(this.parameterId).Name + " Players";
                        break;
                    case ParameterTypes.PlayersOfAClub:
                        requirementName = Initializer.clubsCollection.getItemById(this.parameterId).Name + " Players";
                        break;
                    case ParameterTypes.PlayersOfANation:
                        requirementName = Initializer.nationsCollection.getItemById(this.parameterId).Name + " Players";
                        break;
                    case ParameterTypes.CardType:
                        requirementName = Card.list[this.parameterId].Name + " Cards";
                        break;
                    case ParameterTypes.CardClass:
                        // A class code outside 0 to 5 leaves the label empty, which gives text
                        // such as ": Exactly 2".
                        switch (this.parameterId)
                        {
                            case 0:
                                requirementName = "Bronze Cards";
                                break;
                            case 1:
                                requirementName = "Silver Cards";
                                break;
                            case 2:
                                requirementName = "Gold Cards";
                                break;
                            case 3:
                                requirementName = "Non-Rare Cards";
                                break;
                            case 4:
                                requirementName = "Rare Cards";
                                break;
                            case 5:
                                requirementName = "Special Cards";
                                break;
                        }
                        break;
                    case ParameterTypes.SquadRating:
                        requirementName = "Squad Rating";
                        break;
                    case ParameterTypes.SquadChemistry:
                        requirementName = "Squad Chemistry";
                        break;
                    case ParameterTypes.NumberOfPlayersInTheSquad:
                        // These codes match the two cases in IsSatisfied: 0 counts cards where
                        // IsWorldCupCard is false, and 1 counts cards where it is true.
                        switch (this.parameterId)
                        {
                            case 0:
                                requirementName = "Players in the Squad";
                                break;
                            case 1:
                                requirementName = "WC Players in the Squad";
                                break;
                        }
                        break;
                    case ParameterTypes.CardsOfAPlayer:
                        requirementName = Initializer.playerBiosCollection.getItemById(this.parameterId).CardName + " Cards";
                        break;
                }
                string comparisonDescription = string.Empty;
                switch (this.comparisonType)
                {
                    case ComparisonTypes.Minimum:
                        comparisonDescription = "Min. " + this.comparisonQuantity;
                        break;
                    case ComparisonTypes.Exactly:
                        comparisonDescription = "Exactly " + this.comparisonQuantity;
                        break;
                    case ComparisonTypes.Maximum:
                        comparisonDescription = "Max. " + this.comparisonQuantity;
                        break;
                }
                return requirementName + ": " + comparisonDescription;
            }
        }
        
        /// <summary>
        /// Reduces the squad to a single count chosen by parameterType, then compares that count
        /// with comparisonQuantity. Empty slots are skipped by every counting case. For example,
        /// with PlayersOfTheSameClub, Minimum and 3, four cards from one club and two from another
        /// give a count of 4, which passes.
        /// </summary>
        public bool IsSatisfied
        {
            get
            {
                int counter = 0;
                switch(this.parameterType)
                {
                    // Counts distinct leagues among the filled slots: cards from leagues A, A and
                    // B give 2.
                    case ParameterTypes.Leagues:
                        List<League> leaguesList = new List<League>();
                        foreach(SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if(squadSlot.futCardExists())
                            {
                                League elementToCheck = squadSlot.FUTCardInteractable.FUTCard.Club.League;
                                if(!leaguesList.Exists(l => l == elementToCheck))
                                {
                                    leaguesList.Add(elementToCheck);
                                }
                            }
                        }
                        counter = leaguesList.Count;
                        break;
                    case ParameterTypes.Clubs:
                        List<Club> clubList = new List<Club>();
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Club elementToCheck = squadSlot.FUTCardInteractable.FUTCard.Club;
                                if(!clubList.Exists(l => l == elementToCheck))
                                {
                                    clubList.Add(elementToCheck);
                                }
                            }
                        }
                        counter = clubList.Count;
                        break;
                    case ParameterTypes.Nations:
                        // Same distinct count as Leagues, but by the nation in the player bio
                        // rather than through the club.
                        List<Nation> nationsList = new List<Nation>();
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Nation elementToCheck = squadSlot.FUTCardInteractable.FUTCard.PlayerBio.Nation;
                                if (!nationsList.Exists(l => l == elementToCheck))
                                {
                                    nationsList.Add(elementToCheck);
                                }
                            }
                        }
                        counter = nationsList.Count;
                        break;
                    // Counts the largest group of cards that share one league. The counter starts
                    // at 0, so an empty squad gives 0.
                    case ParameterTypes.PlayersOfTheSameLeague:
                        Dictionary<League, int> leaguesDictionary = new Dictionary<League, int>();
                        foreach(SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if(squadSlot.futCardExists())
                            {
                                League elementToCheck = squadSlot.FUTCardInteractable.FUTCard.Club.League;
                                if(!leaguesDictionary.ContainsKey(elementToCheck))
                                {
                                    leaguesDictionary.Add(elementToCheck, 1);
                                }
                                else
                                {
                                    leaguesDictionary[elementToCheck]++;
                                }
                            }
                        }
                        // Keeps only the largest group size, so ties between leagues do not change
                        // the result.
                        foreach (KeyValuePair<League, int> kvp in leaguesDictionary)
                        {
                            if(kvp.Value > counter)
                            {
                                counter = kvp.Value;
                            }
                        }
                        break;
                    // Same as the league case, grouped by club.
                    case ParameterTypes.PlayersOfTheSameClub:
                        Dictionary<Club, int> clubDictionary = new Dictionary<Club, int>();
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Club elementToCheck = squadSlot.FUTCardInteractable.FUTCard.Club;
                                if (!clubDictionary.ContainsKey(elementToCheck))
                                {
                                    clubDictionary.Add(elementToCheck, 1);
                                }
                                else
                                {
                                    clubDictionary[elementToCheck]++;
                                }
                            }
                        }
                        foreach (KeyValuePair<Club, int> kvp in clubDictionary)
                        {
                            if (kvp.Value > counter)
                            {
                                counter = kvp.Value;
                            }
                        }
                        break;
                    // Same again, grouped by the nation in the player bio.
                    case ParameterTypes.PlayersOfTheSameNation:
                        Dictionary<Nation, int> nationsDictionary = new Dictionary<Nation, int>();
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Nation elementToCheck = squadSlot.FUTCardInteractable.FUTCard.PlayerBio.Nation;
                                if (!nationsDictionary.ContainsKey(elementToCheck))
                                {
                                    nationsDictionary.Add(elementToCheck, 1);
                                }
                                else
                                {
                                    nationsDictionary[elementToCheck]++;
                                }
                            }
                        }
                        foreach (KeyValuePair<Nation, int> kvp in nationsDictionary)
                        {
                            if (kvp.Value > counter)
                            {
                                counter = kvp.Value;
                            }
                        }
                        break;
                    // Counts cards whose club is in the league with id parameterId. The lookup
                    // runs once per slot but returns the same league each time.
                    case ParameterTypes.PlayersOfALeague:
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                League leagueToCheck = Initializer.leaguesCollection.getItemById(this.parameterId);
                                League squadSlotLeague = squadSlot.FUTCardInteractable.FUTCard.Club.League;
                                if (squadSlotLeague == leagueToCheck)
                                {
                                    counter++;
                                }
                            }
                        }
                        break;
                    // Counts cards whose club is the one with id parameterId.
                    case ParameterTypes.PlayersOfAClub:
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Club clubToCheck = Initializer.clubsCollection.getItemById(this.parameterId);
                                Club squadSlotClub = squadSlot.FUTCardInteractable.FUTCard.Club;
                                if (squadSlotClub == clubToCheck)
                                {
                                    counter++;
                                }
                            }
                        }
                        break;
                    // Counts cards whose player bio has the nation with id parameterId.
                    case ParameterTypes.PlayersOfANation:
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Nation nationToCheck = Initializer.nationsCollection.getItemById(this.parameterId);
                                Nation squadSlotNation = squadSlot.FUTCardInteractable.FUTCard.PlayerBio.Nation;
                                if (squadSlotNation == nationToCheck)
                                {
                                    counter++;
                                }
                            }
                        }
                        break;
                    // parameterId is used as an index into Card.list, so it must lie within that
                    // list's range.
                    case ParameterTypes.CardType:
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                Card cardTypeToCheck = Card.list[this.parameterId];
                                Card squadSlotCardType = squadSlot.FUTCardInteractable.FUTCard.Card;
                                if (squadSlotCardType == cardTypeToCheck)
                                {
                                    counter++;
                                }
                            }
                        }
                        break;
                    // Each filled slot adds at most one to the count, using the class rule chosen
                    // by parameterId. Codes outside 0 to 5 count nothing.
                    case ParameterTypes.CardClass:
                        foreach(SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if(squadSlot.futCardExists())
                            {
                                FUTCard elementToCheck = squadSlot.FUTCardInteractable.FUTCard;
                                switch (this.parameterId)
                                {
                                    // Bronze, silver and gold are split by overall: below 65, 65
                                    // to 74, and 75 or more. So an overall of 75 counts as gold
                                    // and 64 as bronze.
                                    case 0:
                                        if (elementToCheck.Overall < 65)
                                            counter++;
                                        break;
                                    case 1:
                                        if (elementToCheck.Overall >= 65 && elementToCheck.Overall < 75)
                                            counter++;
                                        break;
                                    case 2:
                                        if (elementToCheck.Overall >= 75)
                                            counter++;
                                        break;
                                    case 3:
                                        // Non-rare and rare depend on card id alone, as the Name
                                        // labels show: ids 0 to 2 count as non-rare and 3 to 5 as
                                        // rare.
                                        if (new List<int>(new int[] { 0, 1, 2 }).Exists(i => i == elementToCheck.Card.Id))
                                            counter++;
                                        break;
                                    case 4:
                                        if (new List<int>(new int[] { 3, 4, 5 }).Exists(i => i == elementToCheck.Card.Id))
                                            counter++;
                                        break;
                                    case 5:
                                        // A special card is one whose id appears in the card list
                                        // stored under the "SPECIAL" key.
                                        if (Card.cardsLists["SPECIAL"].Exists(c => c.Id == elementToCheck.Card.Id))
                                            counter++;
                                        break;
                                }
                            }
                        }
                        break;
                    case ParameterTypes.SquadRating:
                        // Rating and chemistry use the squad's own values directly, so Minimum 80
                        // with a squad rating of 80 passes.
                        counter = sbc.squad.Rating;
                        break;
                    case ParameterTypes.SquadChemistry:
                        counter = sbc.squad.TeamChemistry;
                        break;
                    // Counts filled slots only while every card so far matches: with code 0, cards
                    // where IsWorldCupCard is false; with code 1, cards where it is true. The
                    // first mismatch sets the count to 0 and stops counting, so ten matching cards
                    // and one mismatch give 0 in any order. Other codes leave the count at 0.
                    case ParameterTypes.NumberOfPlayersInTheSquad:
                        bool playerSatisfyRequirements = true;
                        foreach(SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if(playerSatisfyRequirements && squadSlot.futCardExists())
                            {
                                switch(this.parameterId)
                                {
                                    case 0:
                                        if (!squadSlot.FUTCardInteractable.FUTCard.Card.IsWorldCupCard)
                                            counter++;
                                        else
                                        {
                                            playerSatisfyRequirements = false;
                                            counter = 0;
                                        }
                                        break;
                                    case 1:
                                        if (squadSlot.FUTCardInteractable.FUTCard.Card.IsWorldCupCard)
                                            counter++;
                                        else
                                        {
                                            playerSatisfyRequirements = false;
                                            counter = 0;
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                    case ParameterTypes.CardsOfAPlayer:
                        foreach (SquadSlot squadSlot in sbc.squad.SquadSlots)
                        {
                            if (squadSlot.futCardExists())
                            {
                                // Compares player bios, so every card of the chosen player counts,
                                // whatever its card type.
                                PlayerBio playerBioToCheck = Initializer.playerBiosCollection.getItemById(parameterId);
                                PlayerBio squadSlotPlayerBio = squadSlot.FUTCardInteractable.FUTCard.PlayerBio;
                                if (squadSlotPlayerBio == playerBioToCheck)
                                {
                                    counter++;
                                }
                            }
                        }
                        break;
                }
                    
                // Minimum passes when the count is at least the quantity, Exactly when the two are
                // equal, and Maximum when the count is at most the quantity. An unknown comparison
                // stays false. A count of 0 passes Maximum for any non-negative quantity.
                bool result = false;
                switch(this.comparisonType)
                {
                    case ComparisonTypes.Minimum:
                        if (counter >= this.comparisonQuantity)
                            result = true;
                        break;
                    case ComparisonTypes.Exactly:
                        if (counter == this.comparisonQuantity)
                            result = true;
                        break;
                    case ComparisonTypes.Maximum:
                        if (counter <= this.comparisonQuantity)
                            result = true;
                        break;
                }
                return result;
            }
        }
        #endregion
    }

    #endregion

}
