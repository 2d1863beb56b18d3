using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// CardViewer's chemistry-style dropdown, filled from ChemistryStyle.list like RolesDropdownBehaviour
/// fills the roles: only the styles that fit the card.
/// </summary>
public class ChemistryStyleDropdownBehaviour : MonoBehaviour
{
    public Dropdown dropdown;

    void Awake()
    {
        dropdown = GetComponent<Dropdown>();
    }

    void Start()
    {
        foreach (ChemistryStyle chemistryStyle in ChemistryStyle.list)
        {
            if (chemistryStyle.IsForGoalkeeper == CardViewerMenu.FUTCardInteractable.FUTCard.IsGoalkeeper)
            {
                dropdown.AddOptions(new List<Dropdown.OptionData> { new Dropdown.OptionData(chemistryStyle.Name) });
            }
        }

        dropdown.onValueChanged.AddListener(delegate
        {
            CardViewerMenu.ChemistryStyle = Array.Find(ChemistryStyle.list, cs => cs.Name == dropdown.options[dropdown.value].text);
        });
    }
}
