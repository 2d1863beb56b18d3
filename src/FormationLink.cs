/*
 * Connects two formation slots and numbers each link from one static counter shared by all links,
 * which only grows.
 */
using UnityEngine;

public class FormationLink
{
    private FormationSlot formationSlotA;
    private FormationSlot formationSlotB;
    private int index;
    public static int indexCounter = 0;

    public FormationLink(FormationSlot formationSlotA, FormationSlot formationSlotB)
    {
        this.formationSlotA = formationSlotA;
        this.formationSlotB = formationSlotB;
        index = indexCounter;
        indexCounter++;
    }

    public FormationSlot FormationSlotA { get { return formationSlotA; } }
    public FormationSlot FormationSlotB { get { return formationSlotB; } }
    public int Index { get { return index; } }

    /// <summary>
    /// Matches either end by reference, so the link has no direction.
    /// </summary>
    public bool containsFormationSlot(FormationSlot formationSlot)
    {
        if(formationSlotA == formationSlot || formationSlotB == formationSlot)
        {
            return true;
        }
        return false;
    }
}
