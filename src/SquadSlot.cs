/*
 * Represents a position in a squad that may hold a card, tied by index to a formation slot. The
 * constructor takes the shared indexCounter just as SquadLink does, so slots must be created in
 * formation order. SquadLinks finds the links that touch this slot. Assigning a card refreshes
 * every link of the squad. PositionAndLinkChemistry averages the values of the linked slots that
 * are filled and maps that average through a table chosen by the role's maximum chemistry.
 * ManagerBonus adds 1 when the squad's manager shares the card's league or nation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadSlot
{
    private Squad squad;
    private FormationSlot formationSlot;
    private FUTCardInteractable futCardInteractable;
    private int index;
    public static int indexCounter;

    public SquadSlot(Squad squad, FUTCardInteractable futCardInteractable)
    {
        index = indexCounter;
        this.squad = squad;
        // The FormationSlot property reads the slot again by index from the squad's current
        // formation, so it follows a formation change. This field keeps the slot from construction
        // time.
        this.formationSlot = squad.Formation.FormationSlots[indexCounter];
        this.futCardInteractable = futCardInteractable;
        ++indexCounter;
    }

    public Squad Squad
    {
        get { return squad; }
    }

    public FormationSlot FormationSlot
    {
        get { return squad.Formation.FormationSlots[index]; }
    }

    public SquadLink[] SquadLinks
    {
        get
        {
            // Keeps every link of the squad that has this slot, by reference, as one of its two
            // ends.
            return System.Array.FindAll<SquadLink>(squad.SquadLinks, delegate (SquadLink sl) {
                return System.Array.Exists<SquadSlot>(sl.SquadSlots, delegate (SquadSlot ss) {
                    return ss == this; });
            });
        }
    }

    public FUTCardInteractable FUTCardInteractable
    {
        get { return futCardInteractable; }
        set
        {
            futCardInteractable = value;
            // Every link of the squad is refreshed, not only those touching this slot.
            foreach (SquadLink squadLink in squad.SquadLinks)
                squadLink.refresh();
        }
    }

    public int Index
    {
        get { return index; }
    }

    public int PositionAndLinkChemistry
    {
        get
        {
            int instanceChemistry = 0;
            // An empty slot scores 0.
            if (futCardExists())
            {
                // Only links with cards at both ends count towards the divisor. After a refresh,
                // links with an empty end have a value of 0, so they add nothing to the sum
                // either.
                int linksCounter = 0;
                SquadLink[] squadLinks = SquadLinks;
                foreach (SquadLink squadLink in squadLinks)
                {
                    SquadSlot[] squadSlots = squadLink.SquadSlots;
                    if (squadSlots[0].futCardExists() && squadSlots[1].futCardExists())
                        ++linksCounter;
                }

                float linksStrength;
                if (linksCounter == 0)
                    linksStrength = 0f;
                else
                    linksStrength = (float)getlinkValuesSum() / linksCounter;

                instanceChemistry = 0;
                // A role set on the interactable takes precedence over the card's own role.
                Role role = futCardInteractable.Role != null ? futCardInteractable.Role : futCardInteractable.FUTCard.Role;
                // The formation role's maximum for this role id selects the row. The bands are <
                // 0.3, < 1, <= 1.6 and above 1.6. With a maximum of 10, a strength of 2.0 gives 10
                // and 0.5 gives 6. Any maximum other than 2, 5, 9 or 10 gives 0.
                switch (FormationSlot.Role.RolesMaxChemistry[role.Id])
                {
                    case 2:
                        if (linksStrength < 0.3f)
                            instanceChemistry = 0;
                        else if (linksStrength < 1f)
                            instanceChemistry = 1;
                        else if (linksStrength <= 1.6f)
                            instanceChemistry = 1;
                        else
                            instanceChemistry = 2;
                        break;
                    case 5:
                        if (linksStrength < 0.3f)
                            instanceChemistry = 1;
                        else if (linksStrength < 1f)
                            instanceChemistry = 3;
                        else if (linksStrength <= 1.6f)
                            instanceChemistry = 5;
                        else
                            instanceChemistry = 5;
                        break;
                    case 9:
                        if (linksStrength < 0.3f)
                            instanceChemistry = 2;
                        else if (linksStrength < 1f)
                            instanceChemistry = 5;
                        else if (linksStrength <= 1.6f)
                            instanceChemistry = 8;
                        else
                            instanceChemistry = 9;
                        break;
                    case 10:
                        if (linksStrength < 0.3f)
                            instanceChemistry = 3;
                        else if (linksStrength < 1f)
                            instanceChemistry = 6;
                        else if (linksStrength <= 1.6f)
                            instanceChemistry = 9;
                        else
                            instanceChemistry = 10;
                        break;
                }
            }
            return instanceChemistry;
        }
    }

    public int ManagerBonus
    {
        get
        {
            // With no card or no manager the bonus is 0.
            if (futCardExists() && squad.Manager != null)
            {
                // A match on league or nation, or on both, gives 1.
                if (futCardInteractable.FUTCard.Club.League == squad.Manager.League ||
                    futCardInteractable.FUTCard.PlayerBio.Nation == squad.Manager.Nation)
                    return 1;
                return 0;
            }
            return 0;
        }
    }

    private int getlinkValuesSum ()
    {
        int sum = 0;
        SquadLink[] squadLinks = SquadLinks;
        foreach (SquadLink squadLink in squadLinks)
        {
            // The sum uses each link's value as last stored by its refresh.
            sum += squadLink.LinkValue;
        }
        return sum;
    }

    public bool futCardExists ()
    {
        // Needs both an interactable and a card on it.
        if (futCardInteractable != null && futCardInteractable.FUTCard != null)
            return true;
        return false;
    }
}
