/*
 * Wraps a card as used in a squad: an optional role override, a chemistry style and loyalty, plus
 * team and player chemistry values used while no squad is set. Each reference is mirrored by a
 * public id field, which the tag class copies for saving; the tag constructor rebuilds the
 * references from those ids. With a squad, chemistry, stats, attributes and overall are derived
 * from the squad's slots and type. Setting Role or Loyalty makes the squad refresh its team
 * chemistry. Derived stats feed Attributes, Overall and the sorted chemistry combination lists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class FUTCardInteractable
{
    private FUTCard futCard = null;
    public int futCardId = -1;
    /// <summary>
    /// Role override; null means Role falls back to the card's own role.
    /// </summary>
    private Role role = null;
    public int roleId = -1;
    private ChemistryStyle chemistryStyle = null;
    public int chemistryStyleId = -1;
    private Squad squad;
    public int loyalty = 0;
    /// <summary>
    /// These stored chemistry values are read only when no squad is set. The setters clamp them to
    /// 0–100 and 0–10.
    /// </summary>
    public int teamChemistry = 0;
    public int playerChemistry = 0;

    public FUTCardInteractable()
    {

    }

    /// <summary>
    /// roleId is taken from the card's role, but the role field stays null, so Role keeps following
    /// the card. Squad building challenge and draft squads force loyalty 1, and that setter also
    /// refreshes squad chemistry.
    /// </summary>
    public FUTCardInteractable(Squad squad, FUTCard futCard)
    {
        Squad = squad;
        FUTCard = futCard;
        if (futCard != null)
            roleId = futCard.Role.Id;
        else
            roleId = -1;

        if (Squad != null)
            if(Squad.SquadType is Squad.SquadTypes.SquadBuildingChallenge || Squad.SquadType is Squad.SquadTypes.Draft)
                Loyalty = 1;
    }

    public FUTCardInteractable(Squad squad, FUTCardInteractableTagsCollector.FUTCardInteractableTag futCardInteractableTag)
    {
        // Squad is set first because the Role and Loyalty setters refresh its chemistry.
        Squad = squad;
        if (futCardInteractableTag != null)
        {
            FUTCard = Initializer.futCardsCollection.getItemById(futCardInteractableTag.futCardId);
            // Array.Find gives null for an unknown id. That leaves roleId or chemistryStyleId at
            // -1, and Role falls back to the card.
            Role = System.Array.Find(Role.list, r => r.Id == futCardInteractableTag.roleId);
            ChemistryStyle = System.Array.Find(ChemistryStyle.list, c => c.Id == futCardInteractableTag.chemistryStyleId);
            Loyalty = futCardInteractableTag.loyalty;

            if (Squad != null)
                if (Squad.SquadType is Squad.SquadTypes.SquadBuildingChallenge || Squad.SquadType is Squad.SquadTypes.Draft)
                    Loyalty = 1;

        }
    }

    /// <summary>
    /// The setter keeps futCardId in sync, using -1 for no card.
    /// </summary>
    public FUTCard FUTCard { get { return futCard; } private set { futCard = value;
            if (futCard != null)
                futCardId = futCard.Id;
            else
                futCardId = -1;
        } }

    /// <summary>
    /// The getter reads futCard directly when there is no override, so it needs a card in that
    /// case.
    /// </summary>
    public Role Role { get { if (role != null) return role; else return futCard.Role; } set { role = value;
            if (role != null)
                roleId = role.Id;
            else
                roleId = -1;

            if(Squad != null)
                Squad.refreshTeamChemistry();
        } }

    public ChemistryStyle ChemistryStyle { get { return chemistryStyle; } set { chemistryStyle = value;
            if (chemistryStyle != null)
                chemistryStyleId = chemistryStyle.Id;
            else
                chemistryStyleId = -1;
        } }
    public Squad Squad { get { return squad; } set { squad = value; } }

    /// <summary>
    /// Loyalty counts as 0 while no card is held, but the stored value is kept.
    /// </summary>
    public int Loyalty { get { if (FUTCard != null) return loyalty;
            else return 0;
        } set { loyalty = value;
            if(Squad != null)
                Squad.refreshTeamChemistry();
        } }
    public int TeamChemistry { get { if (squad == null) return teamChemistry; return squad.TeamChemistry; } set { teamChemistry = Mathf.Max(0, Mathf.Min(100, value)); } }
    /// <summary>
    /// With a squad, slots with index below 11 sum position-and-link chemistry, manager bonus and
    /// loyalty, capped at 10; for example 9 + 1 + 1 gives 10. Other slots get 5.
    /// </summary>
    public int PlayerChemistry { get { if (squad == null) return playerChemistry; SquadSlot squadSlot = squad.searchSquadSlotByFutCard(FUTCard); if (squadSlot.Index < 11) return Mathf.Min(squadSlot.PositionAndLinkChemistry + squadSlot.ManagerBonus + Loyalty, 10); return 5; } set { playerChemistry = Mathf.Max(0, Mathf.Min(10, value)); } }
    /// <summary>
    /// With a squad, slots with index below 18 combine the squad's team chemistry with this card's
    /// player chemistry; later slots give 0.
    /// </summary>
    public float ChemistryValue { get { if (squad == null) return ChemistryStyle.chemistriesToChemistryValue(TeamChemistry, PlayerChemistry);
            if (squad.searchSquadSlotByFutCard(FUTCard).Index < 18) return ChemistryStyle.chemistriesToChemistryValue(squad.TeamChemistry, PlayerChemistry);
            return 0;
        } }
    /// <summary>
    /// Falls back to the card's printed overall when stats are unavailable, when there is no squad
    /// and no chemistry style, or when the squad type is not chemistry-influenced. Otherwise it
    /// rates the chemistry-adjusted Stats.
    /// </summary>
    public float Overall {
        get {
            if (futCard.AreStatsAvailable)
            {
                if (squad == null)
                {
                    if (ChemistryStyle == null)
                        return FUTCard.Overall;
                    else
                        return Role.calculateOverall(Stats);
                }
                else
                {
                    // The slot is found by player bio, not by card.
                    SquadSlot squadSlot = squad.findSquadSlotByPlayerBio(futCard.PlayerBio);
                    if (squad.SquadType == Squad.SquadTypes.ChemistryInfluenced)
                    {
                        if (squadSlot.Index < 11)
                        {
                            // Starting slots (index below 11) rate the stats for the formation
                            // slot's role rather than the card's own role.
                            return squadSlot.FormationSlot.Role.calculateOverall(Stats);
                        }
                        else
                            return Role.calculateOverall(Stats);
                    }
                    else
                        return FUTCard.Overall;
                }
            }
            else
                return FUTCard.Overall;
        }
    }
    /// <summary>
    /// Returns the card's own array, as the same reference, when no chemistry style is set or the
    /// squad is not chemistry-influenced. Otherwise it returns an array built by calculateNewStats
    /// from the base stats and ChemistryValue.
    /// </summary>
    public int[] Stats
    {
        get
        {
            if (ChemistryStyle == null)
                return FUTCard.Stats;

            bool calculateChemistry = true;
            if (Squad != null && !(Squad.SquadType is Squad.SquadTypes.ChemistryInfluenced))
                calculateChemistry = false;

            if(calculateChemistry)
            {
                int[] stats = FUTCard.Stats;
                int[] newStats = new int[stats.Length];
                for (int i = 0; i < newStats.Length; i++)
                {
                    newStats = ChemistryStyle.calculateNewStats(stats, ChemistryValue);
                }
                return newStats;
            }
            else
            {
                return FUTCard.Stats;
            }
        }
    }
    public int[] Attributes
    {
        get
        {
            if (futCard.AreStatsAvailable) {
                if (ChemistryStyle == null)
                    return FUTCard.Attributes;

                bool calculateChemistry = true;
                if (Squad != null && !(Squad.SquadType is Squad.SquadTypes.ChemistryInfluenced))
                    calculateChemistry = false;

                if (calculateChemistry)
                {
                    int[] stats = Stats;
                    int[] attributes = new int[FUTCard.Attributes.Length];
                    // Goalkeepers, meaning the first role, take four attributes directly from
                    // stats 29–33 and average stats 0 and 1 for the fifth. For outfield players,
                    // each line's weights add up to 1; for example, stats 80 and 100 give pace 36
                    // + 55 = 91. Stat 19 is unused, which matches its exemption in
                    // AreStatsAvailable.
                    if (Role == Role.list[0])
                    {
                        attributes[0] = stats[29];
                        attributes[1] = stats[30];
                        attributes[2] = stats[31];
                        attributes[3] = stats[33];
                        attributes[4] = Mathf.RoundToInt(stats[0] * 0.5f + stats[1] * 0.5f);
                        attributes[5] = stats[32];
                    }
                    else
                    {
                        attributes[0] = Mathf.RoundToInt(stats[0] * 0.45f + stats[1] * 0.55f); // Pace (Tempo) = Schneller Start 0.45, Schnelligkeit 0.55
                        attributes[1] = Mathf.RoundToInt(stats[2] * 0.05f + stats[3] * 0.45f + stats[4] * 0.2f + stats[5] * 0.2f + stats[6] * 0.05f + stats[7] * 0.05f); // Shooting (Abschluss) = Volleyabnahme 0.05, Schlenzer 0.45, Schuss aus der Distanz 0.2, Positionierung 0.2, Spielübersicht 0.05, Komposure 0.05
                        attributes[2] = Mathf.RoundToInt(stats[8] * 0.2f + stats[9] * 0.2f + stats[10] * 0.05f + stats[11] * 0.35f + stats[12] * 0.15f + stats[13] * 0.05f); // Passing (Passen)
                        attributes[3] = Mathf.RoundToInt(stats[14] * 0.1f + stats[15] * 0.05f + stats[16] * 0.05f + stats[17] * 0.3f + stats[18] * 0.5f); // Dribbling (Dribbling) = Ballkontrolle 0.1, Dribbling 0.05, Kurzes Dribbling 0.05, Balltechnik 0.3, Ballbeherrschung 0.5
                        attributes[4] = Mathf.RoundToInt(stats[20] * 0.2f + stats[21] * 0.1f + stats[22] * 0.3f + stats[23] * 0.3f + stats[24] * 0.1f); // Defending (Verteidigung) = Stellungsspiel 0.2, Grätsche 0.1, Aggressivität 0.3, Abfangen 0.3, Vorausschau 0.1
                        attributes[5] = Mathf.RoundToInt(stats[25] * 0.05f + stats[26] * 0.25f + stats[27] * 0.5f + stats[28] * 0.2f); // Physicality (Physis) = Sprunghöhe 0.05, Ausdauer 0.25, Stärke 0.5, Reaktionen 0.2
                    }
                    return attributes;
                }
                else
                {
                    return futCard.Attributes;
                }
            }
            else
                return futCard.Attributes;
        }
    }

    /// <summary>
    /// Builds two strings of three lines each: attributes 0–2 go in the first and 3–5 in the
    /// second. Each line is "+n", "-n" or empty. For example, changes 0, +2 and -1 give "\n+2\n-1".
    /// </summary>
    public string[] AttributeIncreasesStrings {
        get
        {
            string[] increasesStrings = new string[2];
            int j = 0;
            for (int i = 0; i < 6; i++)
            {
                if (ChemistryStyle == null)
                {
                    increasesStrings[j] += string.Empty;
                }
                else
                {
                    int attributeIncrease = Mathf.RoundToInt(Attributes[i]) - Mathf.RoundToInt(FUTCard.Attributes[i]);
                    if(attributeIncrease == 0)
                    {
                        increasesStrings[j] += string.Empty;
                    }
                    else if(attributeIncrease > 0)
                    {
                        increasesStrings[j] += "+" + attributeIncrease.ToString();
                    }
                    else
                    {
                        increasesStrings[j] += attributeIncrease.ToString();
                    }
                }
                if ((i + 1) % 3 == 0)
                {
                    j++;
                }
                else
                {
                    increasesStrings[j] += "\n";
                }
            }
            return increasesStrings;
        }
    }

    /// <summary>
    /// Goalkeeper cards pair the first role with goalkeeper styles; other cards pair every other
    /// role with non-goalkeeper styles. The result is sorted by descending overall.
    /// </summary>
    public List<ChemistryCombination> ChemistryCombinations
    {
        get
        {
            List<ChemistryCombination> chemistryCombinations = new List<ChemistryCombination>();
            if (FUTCard.IsGoalkeeper)
            {
                Role role = Role.list[0];
                for (int j = 0; j < ChemistryStyle.list.Length; j++)
                {
                    ChemistryStyle chemistryStyle = ChemistryStyle.list[j];
                    if (chemistryStyle.IsForGoalkeeper == FUTCard.IsGoalkeeper)
                    {
                        ChemistryCombination newChemistryCombination = new ChemistryCombination(this, chemistryStyle, role, false);
                        // Inserting right after the last entry with a higher overall keeps the
                        // list in descending order. A tie goes before existing equal entries, and
                        // an entry with nothing higher goes to the front.
                        chemistryCombinations.Insert(chemistryCombinations.FindLastIndex(cc => cc.Overall > newChemistryCombination.Overall) + 1, newChemistryCombination);
                    }
                }
            }
            else
            {
                // Starts at 1 to skip the first role, which is the goalkeeper role used above.
                for (int i = 1; i < Role.list.Length; i++)
                {
                    Role role = Role.list[i];
                    for (int j = 0; j < ChemistryStyle.list.Length; j++)
                    {
                        ChemistryStyle chemistryStyle = ChemistryStyle.list[j];
                        if (chemistryStyle.IsForGoalkeeper == FUTCard.IsGoalkeeper)
                        {
                            ChemistryCombination newChemistryCombination = new ChemistryCombination(this, chemistryStyle, role, false);
                            chemistryCombinations.Insert(chemistryCombinations.FindLastIndex(cc => cc.Overall > newChemistryCombination.Overall) + 1, newChemistryCombination);
                        }
                    }
                }
            }
            return chemistryCombinations;
        }
    }

    /// <summary>
    /// Applies the given style to the card's base stats with the current ChemistryValue, whatever
    /// style is set on this instance.
    /// </summary>
    public int[] getAlteredStats(ChemistryStyle chemistryStyle)
    {
        int[] stats = FUTCard.Stats;
        int[] newStats = new int[stats.Length];
        for (int i = 0; i < newStats.Length; i++)
        {
            newStats = chemistryStyle.calculateNewStats(stats, ChemistryValue);
        }
        return newStats;
    }

    /// <summary>
    /// Uses the same descending insertion as ChemistryCombinations, but for one given role and only
    /// styles that match the card's goalkeeper flag.
    /// </summary>
    public List<ChemistryCombination> getSortedChemistryCombinationsByRole(Role role)
    {
        List<ChemistryCombination> chemistryCombinations = new List<ChemistryCombination>();
        for (int j = 0; j < ChemistryStyle.list.Length; j++)
        {
            if (FUTCard.IsGoalkeeper == ChemistryStyle.list[j].IsForGoalkeeper)
            {
                ChemistryCombination newChemistryCombination = new ChemistryCombination(this, ChemistryStyle.list[j], role, true);
                chemistryCombinations.Insert(chemistryCombinations.FindLastIndex(cc => cc.Overall > newChemistryCombination.Overall) + 1, newChemistryCombination);
            }
        }
        return chemistryCombinations;
    }
}
