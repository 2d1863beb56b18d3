/*
 * Represents the link between two slots of a squad and scores it from 0 to 3. The constructor uses
 * the shared indexCounter both as its own index and as the position in Formation.FormationLinks.
 * Links therefore have to be created in formation order, with the counter equal to the next link's
 * position. SquadSlots finds the two slots whose formation slots list this link. refresh
 * recomputes the value from league, club and nation matches between the two cards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SquadLink
{
    private Squad squad;
    private FormationLink formationLink;
    /// <summary>
    /// Stays at -1 until refresh runs; after that it is always between 0 and 3.
    /// </summary>
    private int linkValue = -1;
    private int index;
    /// <summary>
    /// Shared by all instances and advanced by every constructor call.
    /// </summary>
    public static int indexCounter;

    public SquadLink(Squad squad)
    {
        index = indexCounter;
        this.squad = squad;
        this.formationLink = squad.Formation.FormationLinks[indexCounter];
        ++indexCounter;
    }

    public SquadSlot[] SquadSlots
    {
        get
        {
            // Sized for the two endpoints of a link. The slots are filled in the order they appear
            // in squad.SquadSlots.
            SquadSlot[] children = new SquadSlot[2];
            int counter = 0;
            foreach (SquadSlot squadSlot in squad.SquadSlots)
            {
                // A slot counts when its formation slot's link array contains this link.
                if (Array.Exists<FormationLink>(squadSlot.FormationSlot.FormationLinks, delegate (FormationLink fl) { return fl == formationLink; }))
                {
                    children[counter] = squadSlot;
                    ++counter;
                }
            }
            return children;
        }
    }

    public FormationLink FormationLink
    {
        get { return formationLink; }
        set { formationLink = value; }
    }

    public int LinkValue
    {
        get { return linkValue; }
    }

    public int Index
    {
        get { return index; }
    }

    public void refresh ()
    {
        // Starts from 0, so a link with an empty end scores 0.
        linkValue = 0;
        SquadSlot[] squadSlots = SquadSlots;

        if (squadSlots[0].futCardExists () && squadSlots[1].futCardExists ())
        {
            // The league point is also given when either card is an icon card, whatever its
            // league.
            if (squadSlots[0].FUTCardInteractable.FUTCard.leagueId == squadSlots[1].FUTCardInteractable.FUTCard.leagueId ||
                squadSlots[0].FUTCardInteractable.FUTCard.Card.IsIconCard || squadSlots[1].FUTCardInteractable.FUTCard.Card.IsIconCard)
                ++linkValue;
            // The club point needs the same club and also that neither card's Card.Id is 36.
            if (squadSlots[0].FUTCardInteractable.FUTCard.clubId == squadSlots[1].FUTCardInteractable.FUTCard.clubId &&
                squadSlots[0].FUTCardInteractable.FUTCard.Card.Id != 36 && squadSlots[1].FUTCardInteractable.FUTCard.Card.Id != 36)
                ++linkValue;
            // For example, two cards in the same league and nation but at different clubs give a
            // value of 2.
            if (squadSlots[0].FUTCardInteractable.FUTCard.PlayerBio.nationId == squadSlots[1].FUTCardInteractable.FUTCard.PlayerBio.nationId)
                ++linkValue;
        }
    }

    public bool containsFormationSlot (SquadSlot squadSlot)
    {
        SquadSlot[] squadSlots = SquadSlots;
        // Compares slots by reference.
        if (squadSlots[0] == squadSlot || squadSlots[1] == squadSlot)
            return true;
        return false;
    }
}
