/*
 * Pairs a card with a chemistry style and a role, and works out once, in the constructor, the
 * overall that role would give.
 */
using UnityEngine;
 
public class ChemistryCombination {
    private FUTCardInteractable futCardInteractable;
    private ChemistryStyle chemistryStyle;
    private Role role;
    private float overall;

    public ChemistryCombination(FUTCardInteractable futCardInteractable, ChemistryStyle chemistryStyle, Role role, bool getAsInteractable) 
    {
        this.futCardInteractable = futCardInteractable;
        this.chemistryStyle = chemistryStyle;
        this.role = role;

        // The card's current chemistry is used only when requested and above zero. Otherwise the
        // value is built from team chemistry 100 and a player chemistry of the RolesMaxChemistry
        // entry for this role (taken from getBestChangedRole) plus two, capped at 10, so an entry
        // of 7 gives 9 and an entry of 9 gives 10.
        if (getAsInteractable) {
            if (futCardInteractable.ChemistryValue > 0) {
                overall = role.calculateOverall(futCardInteractable.FUTCard.Stats, chemistryStyle, futCardInteractable.ChemistryValue);
            } else {
                overall = role.calculateOverall(futCardInteractable.FUTCard.Stats, chemistryStyle, ChemistryStyle.chemistriesToChemistryValue(100, Mathf.Min(futCardInteractable.FUTCard.Role.getBestChangedRole(role).RolesMaxChemistry[role.Id]+2, 10)));
            }
        } else {
            overall = role.calculateOverall(futCardInteractable.FUTCard.Stats, chemistryStyle, ChemistryStyle.chemistriesToChemistryValue(100, Mathf.Min(futCardInteractable.FUTCard.Role.getBestChangedRole(role).RolesMaxChemistry[role.Id]+2, 10)));
        }
    }

    public FUTCardInteractable FUTCardInteractable { get { return futCardInteractable; } }
    public ChemistryStyle ChemistryStyle { get { return chemistryStyle; } }
    public Role Role { get { return role; } }
    public float Overall { get { return overall; } }
}
