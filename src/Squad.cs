/*
 * Models one squad: 23 slots, links sized to its formation, a manager, and an uncapped team
 * chemistry summed over the first 11 slots. Both full constructors pick a name and id against the
 * saved squad tags, then assign the Formation property, whose setter rebuilds slots and links and
 * recomputes chemistry. Slot contents survive a formation change because each rebuilt slot wraps
 * the previous slot's FUTCardInteractable. Card edits go through setFutCard or swapFutCards, and
 * each ends by recomputing chemistry. getByFUTCardsList scores every formation against a card list
 * and returns the best one as a new Normal squad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Squad
{
    // squad base attributes
    private string name; 
    /// <summary>
    /// Besides naming the mode, the type decides how many slots Rating reads, whether new cards get
    /// a chemistry style in setFutCard, and whether the id comes from sbcIndexCounter or from the
    /// gap search.
    /// </summary>
    public enum SquadTypes { Normal, ChemistryInfluenced, SquadBuildingChallenge, Draft };
    private SquadTypes squadType;
    private Formation formation; 
    /// <summary>
    /// Kept equal to formation.Id by the Formation setter, and set to -1 when the formation is
    /// null.
    /// </summary>
    private int formationId = -1;

    // player slots attributes
    private SquadSlot[] squadSlots = new SquadSlot[23];

    // links attributes
    private SquadLink[] squadLinks = new SquadLink[0];

    // passative attributes
    private Manager manager;
    /// <summary>
    /// Raw sum of PlayerChemistry over slots 0 to 10. TeamChemistry caps it at 100, while
    /// RealTeamChemistry returns it unchanged.
    /// </summary>
    private int teamChemistry;
    public static Vector2 pitchMultipliers = new Vector2(27f, 35f);
    private bool isSperimental;
    private int id = -1;
    /// <summary>
    /// Static and shared by all squads. Each SquadBuildingChallenge squad takes the current value
    /// as its id and bumps it by one, so those ids start at 10000 rather than reusing gaps.
    /// </summary>
    public static int sbcIndexCounter = 10000;

    /// <summary>
    /// Leaves every field at its initializer: the 23 slot entries stay null, there is no formation
    /// and the id is -1.
    /// </summary>
    public Squad() {}
    public Squad(string name, SquadTypes squadType, Formation formation)
    {
        // choose correct default name
        if (Initializer.savedData.mySquadTagsCollection.list.Exists((st)=>{ return (st.name == name); }))
        {
            // Suffixes are tried from 1 upward. With "Squad" and "Squad 1" already saved, i stops
            // at 2 and the name becomes "Squad 2".
            int i = 1;
            while(Initializer.savedData.mySquadTagsCollection.list.Exists((st) => { return (st.name == name + " " + i); }))
            {
                i++;
            }
            name = name + " " + i;
        }
        this.name = name;
        this.squadType = squadType;
        // Assigning through the property rather than the field runs the setter, which also sets
        // formationId, builds the slots and links and refreshes chemistry.
        Formation = formation;
        if(squadType == SquadTypes.SquadBuildingChallenge)
        {
            id = sbcIndexCounter;
            sbcIndexCounter++;
        }
        else
        {
            // placing id into id gap, if exists
            int i = 0;
            // Takes the smallest non-negative id not used by any saved tag. With tags 0, 1 and 3
            // saved, i stops at 2.
            while(Initializer.savedData.mySquadTagsCollection.list.Exists((st)=>{ return (st.id == i); }))
            {
                i++;
            }
            id = i;
        }
        // With a null tag, each slot the setter already built is rewrapped around its own
        // FUTCardInteractable, so a new squad keeps all 23 slots empty.
        resetSquadSlots(null);
        resetSquadLinks();
        // A fresh manager has an empty name and -1 for both league and nation ids.
        manager = new Manager(this, String.Empty, -1, -1);
    }
    /// <summary>
    /// Rebuilds a saved squad from its tag. The formation is looked up in Formation.list by the
    /// stored id and is null when no formation has that id.
    /// </summary>
    public Squad (SquadTagsCollector.SquadTag squadTag, SquadTypes squadType)
    {
        name = squadTag.name;
        this.squadType = squadType;
        Formation = Array.Find(Formation.list, (Formation f) => { return f.Id == squadTag.formationId; });
        id = squadTag.id;
        // Replaces the slots built by the setter with slots built from the tag, in list order. The
        // tag's list needs at least 23 entries, because index i runs over every slot.
        resetSquadSlots(squadTag);
        resetSquadLinks();
        manager = new Manager(this, String.Empty, squadTag.managerLeagueId, squadTag.managerNationId);
        // Needed here because the setter's refresh ran before the tag's cards were placed into the
        // slots.
        refreshTeamChemistry();
    }


    public string Name { get { return name; } set { name = value; } }
    public SquadTypes SquadType { get { return squadType; } set { squadType = value; } }
    /// <summary>
    /// The order matters: the id is mirrored first, then slots are rewrapped, links are rebuilt for
    /// the new formation's link count, and chemistry is summed over the new slots.
    /// </summary>
    public Formation Formation { get { return formation; } set { if(value == null) { formationId = -1; } else { formationId = value.Id; } formation = value; resetSquadSlots(null); resetSquadLinks(); refreshTeamChemistry(); } }
    public SquadSlot[] SquadSlots { get { return squadSlots; } }
    public SquadLink[] SquadLinks { get { return squadLinks; } }
    /// <summary>
    /// Replacing the manager recomputes chemistry immediately.
    /// </summary>
    public Manager Manager { get { return manager; } set { manager = value; refreshTeamChemistry();} }
    /// <summary>
    /// Example with 11 starters rated 80 and one substitute rated 86: the average is (880 + 86) /
    /// 12 = 80.5. Only the substitute is above it, adding 5.5 / 2 = 2.75, which divided by 12 gives
    /// 0.229. The result is floor(80.729) = 80.
    /// </summary>
    public int Rating 
    { 
        get 
        {
            // calculating Average
            float average = 0f;
            float bonus = 0f;
            int substitutesCount = 0;
            int maxIter = 0;
            switch (squadType)
            {
                case SquadTypes.Normal:
                case SquadTypes.ChemistryInfluenced:
                case SquadTypes.Draft:
                    // Starters 0 to 10 plus bench 11 to 17. Slots 18 to 22 never count toward the
                    // rating.
                    maxIter = 11 + 7;
                    break;
                case SquadTypes.SquadBuildingChallenge:
                    maxIter = 11;
                    break;
                default:
                    break;
            }
            for(int i=0; i < maxIter; i++)
            {
                if (squadSlots[i].futCardExists())
                {
                    average += squadSlots[i].FUTCardInteractable.Overall;
                    if (i >= 11) { substitutesCount++; }
                }
            }
            if(average > 0)
            {
                // The divisor is always 11 plus the filled bench slots, even when some starter
                // slots are empty, so an empty starter slot lowers the average as if it were rated
                // 0.
                average /= (11 + substitutesCount);
            }

            // calculating bonus/malus
            for (int i = 0; i < maxIter; i++)
            {
                if (squadSlots[i].futCardExists() && squadSlots[i].FUTCardInteractable.Overall > average)
                {
                    if (i < 11)
                    {
                        bonus += squadSlots[i].FUTCardInteractable.Overall - average;
                    }
                    else
                    {
                        // Above-average bench cards add half their surplus. Starters add their
                        // full surplus.
                        bonus += (squadSlots[i].FUTCardInteractable.Overall - average) / 2f;
                    }
                }
            }
            if(bonus > 0)
            {
                bonus /= (11 + substitutesCount);
            }

            // returning average + bonus
            return Mathf.FloorToInt(average + bonus);
        } 
    }
    public int RealTeamChemistry { get { return teamChemistry; } }
    public int TeamChemistry { get { return Mathf.Min(teamChemistry, 100); } }
    /// <summary>
    /// Counts filled slots across all 23, including those beyond the 18 that Rating reads.
    /// </summary>
    public int PlayersCount
    {
        get
        {
            int playersCount = 0;
            foreach (SquadSlot ss in SquadSlots)
            {
                if (ss.futCardExists())
                {
                    playersCount++;
                }
            }
            return playersCount;
        }
    }
    public bool IsSperimental { get { return isSperimental; } set { isSperimental = value; } }
    public int Id { get { return id; } }




    /////////////////////////////////////////////////////
    //////// METHODS ////////////////////////////////////
    /////////////////////////////////////////////////////



    // Chemistry-Influenced generation method
    public static Squad getByFUTCardsList(List<FUTCard> playerCards)
    {
        // creating Filter List (every formation with his list of role ordered by substitution policy)
        List<List<Role>> filterList = new List<List<Role>>();
        // Parallel to filterList: index j in both refers to Formation.list[j], which is how
        // squadIndex later selects the formation. Each formation's role list must hold at least 11
        // roles, since positions 0 to 10 are read.
        List<FUTCard[]> futCardsListsList = new List<FUTCard[]>();
        foreach (Formation formation in Formation.list )
        {
            List<Role> roleList = new List<Role>();
            foreach (FormationSlot toFormationSlot in formation.FormationSlots)
            {
                if(toFormationSlot.Index < 11)
                {
                    roleList.Add(toFormationSlot.Role);
                }
            }
            filterList.Add(roleList);
            futCardsListsList.Add(new FUTCard[11]);
        }


        // filling futcardslists to 11, assigning every futcard the right list where he maximizes his chemistry
        for (int i = 0; i < playerCards.Count; i++)
        {
            // asserting there's no similar futcard in previous tested cards
            bool isDifferentCard = true;
            // Only the first card of each playerBioId takes part in this pass. Later copies can
            // still be chosen for the bench if their player is not yet in the squad.
            for (int k = 0; k < i; k++)
            {
                if (playerCards[i].playerBioId == playerCards[k].playerBioId)
                {
                    isDifferentCard = false;
                }
            }
            // asserting is not substitute (not different card)
            if (isDifferentCard)
            {
                // retrieving current role of player card
                int currentRoleId = playerCards[i].Role.Id;
                // cycling thru filterList-indexed role list with futCardssList (each role list will be compared to every player card)
                for (int j = 0; j < filterList.Count; j++)
                {
                    // loading role list and futcard list of index j
                    List<Role> roleList = filterList[j];
                    FUTCard[] futCardsList = futCardsListsList[j];
                    // cycling thru some player card, checking where they maximize their chemistry and if suits better than previous check
                    for (int k = 0; k < 11; k++)
                    {
                        // loading current role of declarated role list and filter list of t.index j
                        Role role = roleList[k];
                        // Each of the 11 positions of every formation is tested against the
                        // current card.
                        FUTCard futCard = futCardsList[k];
                        // store role id of existing futcard yet assigned, else store id = -1 (no card assigned yet)
                        int currentRoleIdOfYetAssignedFUTCard = -1;
                        if(futCard != null)
                        {
                            currentRoleIdOfYetAssignedFUTCard = futCard.Role.Id;
                        }
                        // checking if role of player is maximizing his chemistry (ooh)
                        if (role.RolesMaxChemistry[currentRoleId] >= 9)
                        {
                            // assessing if there's already assigned another player card to the role list
                            if (futCard == null)
                            {
                                // An empty position takes the card whenever the position's role
                                // gives the card's role a value of at least 9. Because this loop
                                // does not stop after a placement, one card can fill several
                                // positions of the same formation here.
                                futCardsListsList[j][k] = playerCards[i];
                            }
                            // assessing if current role is suiting better than already assessed card
                            else
                            {
                                // An occupied position changes hands only when the card already
                                // there also sits in another position m of the same formation and
                                // the chemistry comparison passes.
                                for (int m = 0; m < roleList.Count; m++)
                                {
                                    Role r = roleList[m];
                                    FUTCard fC = futCardsList[m];
                                    int rId = 1;
                                    if (fC != null)
                                    {
                                        rId = futCard.Role.Id;
                                    }
                                    if (m != k && fC != null && fC == futCard && r.RolesMaxChemistry[rId] >= role.RolesMaxChemistry[currentRoleIdOfYetAssignedFUTCard])
                                    {
                                        futCardsListsList[j][k] = playerCards[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // filling filterlist with left player cards
        for (int i = 0; i < filterList.Count; i++)
        {

            // cycling thru players
            for (int j = 0; j < 11; j++)
            {
                // loading current role of declarated role list and filter list of i-index
                List<Role> roleList = filterList[i];
                FUTCard[] futCardsList = futCardsListsList[i];
                Role role = roleList[j];
                FUTCard futCard = futCardsList[j];
                int currentRoleIdOfYetAssignedFUTCard = 1;
                if (futCard != null)
                {
                    currentRoleIdOfYetAssignedFUTCard = futCard.Role.Id;
                }
                // A position is refilled when it is empty, or when its card also appears in
                // another position of the same formation list.
                bool isToFill = false;
                // assessing if there's already assigned another player card to the role list
                if (futCard == null)
                {
                    isToFill = true;
                }
                // assessing if current role is suiting better than already assessed card
                else
                {
                    for (int k = 0; k < roleList.Count; k++)
                    {
                        Role r = roleList[k];
                        FUTCard fC = futCardsList[k];
                        int rId = 1;
                        if (fC != null)
                        {
                            rId = futCard.Role.Id;
                        }
                        if (k != j && fC != null && fC == futCard && r.RolesMaxChemistry[rId] >= role.RolesMaxChemistry[currentRoleIdOfYetAssignedFUTCard])
                        {
                            isToFill = true;
                            break;
                        }
                    }
                }
                // entering the while cycle if last operation set isToFill to true, else iterate loop
                if (isToFill)
                {
                    // The first card whose player is not yet in this formation's list is chosen,
                    // preferring a role value of exactly 5, then exactly 2, then any value.
                    FUTCard fill = playerCards.Find((pc) => { return (!Array.Exists(futCardsList, (fc) => { return (fc != null && fc.playerBioId == pc.playerBioId); }) && role.RolesMaxChemistry[pc.Role.Id] == 5); });
                    if (fill == null)
                    {
                        fill = playerCards.Find((pc) => { return (!Array.Exists(futCardsList, (fc) => { return (fc != null && fc.playerBioId == pc.playerBioId); }) && role.RolesMaxChemistry[pc.Role.Id] == 2); });
                    }
                    if (fill == null)
                    {
                        fill = playerCards.Find((pc) => { return !Array.Exists(futCardsList, (fc) => { return (fc != null && fc.playerBioId == pc.playerBioId); }); });
                    }
                    // fill stays null when every card's player is already in this list, so the
                    // position remains empty.
                    futCardsListsList[i][j] = fill;
                }
            }
        }
        // final check: finding best squad (best chemistry and overall)
        int squadIndex = 0;
        // A formation scores, for each filled position, the card role's value for the position
        // role plus the card's overall. The comparison is strict, so on a tie the earlier
        // formation in Formation.list wins, and when nothing scores above 0 the first formation is
        // used.
        int maxPointsCount = 0;
        for(int i=0; i < filterList.Count; i++)
        {
            int currentPointsCount = 0;
            List<Role> roleList = filterList[i];
            FUTCard[] futCardsList = futCardsListsList[i];
            for (int k = 0; k < 11; k++)
            {
                Role role = roleList[k];
                FUTCard futCard = futCardsList[k];
                if (futCard != null)
                {
                    currentPointsCount += futCard.Role.RolesMaxChemistry[role.Id] + futCard.overall;
                }
                if(currentPointsCount > maxPointsCount)
                {
                    maxPointsCount = currentPointsCount;
                    squadIndex = i; 
                }
            }
        }

        // setting up values to squad
        Squad finalSquad = new Squad(String.Empty, SquadTypes.Normal, Formation.list[squadIndex]);

        // Starters come from the winning list in position order. A null entry goes through
        // setFutCard as an empty slot.
        for (int k = 0; k < 11; k++)
        {
            FUTCard futCard = futCardsListsList[squadIndex][k];
            finalSquad.setFutCard(finalSquad.SquadSlots[k], futCard);
        }

        // The bench takes the next cards in list order whose player is not yet in the squad, while
        // the list lasts.
        int playerCardsCounter = 0;
        for (int k = 11; k < 18; k++)
        {
            while(playerCardsCounter < playerCards.Count && finalSquad.findSquadSlotByPlayerBioId(playerCards[playerCardsCounter].playerBioId) != null) { playerCardsCounter++; }
            if (playerCardsCounter == playerCards.Count) break;
            finalSquad.setFutCard(finalSquad.SquadSlots[k], playerCards[playerCardsCounter]);
            playerCardsCounter++;
        }

        return finalSquad;
    }

    // returns SquadSlot object if player exists, else returns null
    public SquadSlot findSquadSlotByPlayerBio(PlayerBio playerBio)
    {
        SquadSlot squadSlot = null;

        foreach (SquadSlot ss in squadSlots)
        {
            if (ss.futCardExists() && ss.FUTCardInteractable.FUTCard.PlayerBio == playerBio)
            {
                squadSlot = ss;
                break;
            }
        }

        return squadSlot;
    }
    /// <summary>
    /// Scans all 23 slots in array order and returns the first card with that player id, or null.
    /// The bench fill relies on this to skip players already placed.
    /// </summary>
    public SquadSlot findSquadSlotByPlayerBioId(int playerBioId)
    {
        SquadSlot squadSlot = null;

        foreach (SquadSlot ss in squadSlots)
        {
            if (ss.futCardExists() && ss.FUTCardInteractable.FUTCard.playerBioId == playerBioId)
            {
                squadSlot = ss;
                break;
            }
        }

        return squadSlot;
    }

    // (re)sets SquadSlot Object to null
    private void resetSquadSlots(SquadTagsCollector.SquadTag squadTag)
    {
        // This counter is static and shared by all squads, so it is zeroed before each rebuild of
        // this squad's slots.
        SquadSlot.indexCounter = 0;
        if (squadTag != null)
        {
            List<FUTCardInteractable> futCardInteractables = new List<FUTCardInteractable>();
            foreach (var futCardInteractableTag in squadTag.futCardInteractableTagsCollection.list)
            {
                futCardInteractables.Add(new FUTCardInteractable(this, futCardInteractableTag));
            }
            for (int i = 0; i < squadSlots.Length; i++)
            {
                squadSlots[i] = new SquadSlot(this, futCardInteractables[i]);
            }
        }
        else
        {
            // In the null-tag branch, a slot is created empty only the first time, while the array
            // entry is still null. Later calls wrap the existing FUTCardInteractable in a new
            // SquadSlot, keeping cards at the same indices.
            for (int i = 0; i < squadSlots.Length; i++)
            {
                if (squadSlots[i] == null)
                {
                    squadSlots[i] = new SquadSlot(this, new FUTCardInteractable(this, (FUTCard)null));
                }
                else
                {
                    squadSlots[i] = new SquadSlot(this, squadSlots[i].FUTCardInteractable);
                }
            }
        }
    }
    private void resetSquadLinks()
    {
        SquadLink.indexCounter = 0;
        // Requires a formation. The array length follows formation.FormationLinks, and each new
        // link is refreshed as soon as it is built.
        squadLinks = new SquadLink[formation.FormationLinks.Length];
        for(int i=0; i< squadLinks.Length; i++)
        {
            squadLinks[i] = new SquadLink(this);
            squadLinks[i].refresh();
        }
    }

    public SquadSlot searchSquadSlotByFutCard(FUTCard futCard)
    {
        // Compares cards by reference across all 23 slots and returns null when none matches.
        return Array.Find(squadSlots, (ss) => { return ss.FUTCardInteractable.FUTCard == futCard; });
    }

    // sets FUTCard to a squadSlot; called from SquadSlotBehaviour class
    public void setFutCard(SquadSlot squadSlot, FUTCard futCard)
    {
        // Every call replaces the slot's wrapper, so the previous role and chemistry style are
        // dropped. A null card produces an empty wrapper, as in resetSquadSlots.
        squadSlot.FUTCardInteractable = new FUTCardInteractable(this, futCard);

        if(squadSlot != null && squadSlot.futCardExists())
        {
            // first assignment, if null set to futcard's role
            if (squadType != SquadTypes.SquadBuildingChallenge)
            {
                if (squadSlot.FormationSlot.Role != null)
                {
                    squadSlot.FUTCardInteractable.Role = futCard.Role;
                    squadSlot.FUTCardInteractable.ChemistryStyle = squadSlot.FUTCardInteractable.getSortedChemistryCombinationsByRole(squadSlot.FUTCardInteractable.Role)[0].ChemistryStyle;
                }
                else
                {
                    squadSlot.FUTCardInteractable.Role = futCard.Role;
                    squadSlot.FUTCardInteractable.ChemistryStyle = squadSlot.FUTCardInteractable.getSortedChemistryCombinationsByRole(squadSlot.FUTCardInteractable.Role)[0].ChemistryStyle;
                }
            }
            else
            {
                squadSlot.FUTCardInteractable.Role = futCard.Role;
                squadSlot.FUTCardInteractable.ChemistryStyle = null;
            }
        }
        refreshTeamChemistry();
    }
    public void swapFutCards(SquadSlot sourceSquadSlotA, SquadSlot sourceSquadSlotB)
    {
        // Only the wrappers move between the two slots. Each card keeps its assigned role and
        // style, and the slot objects stay at their indices.
        FUTCardInteractable temp = sourceSquadSlotA.FUTCardInteractable;
        sourceSquadSlotA.FUTCardInteractable = sourceSquadSlotB.FUTCardInteractable;
        sourceSquadSlotB.FUTCardInteractable = temp;
        refreshTeamChemistry();
    }

    // refreshes teamchemistry field with current configuration
    public void refreshTeamChemistry()
    {
        teamChemistry = 0;
        for(int i = 0; i < 11; i++)
        {
            // The null check lets this run before the slots exist, and bench slots 11 to 22 never
            // add chemistry.
            if(squadSlots[i] != null && squadSlots[i].futCardExists())
            {
                teamChemistry += squadSlots[i].FUTCardInteractable.PlayerChemistry;
            }
        }
    }
}
