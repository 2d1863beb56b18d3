/*
 * On Start, fills a Dropdown with formation names, selects the current squad's formation and
 * applies the formation the user picks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FormationDropdownBehaviour : MonoBehaviour
{
    public Dropdown Dropdown { get { return GetComponent<Dropdown>(); } }

    private void Start()
    {
        // Dropdown füllen
        for (int i = 0; i < Formation.list.Length; i++)
        {
            // One option per formation in list order, so Dropdown.value indexes Formation.list
            // directly.
            Dropdown.AddOptions(new List<Dropdown.OptionData>(new Dropdown.OptionData[1] { new Dropdown.OptionData(Formation.list[i].Name) }));
        }

        // FindIndex gives -1 when no option text matches the squad's formation name.
        Dropdown.value = Dropdown.options.FindIndex(option => option.text == SquadBuilderBehaviour.Squad.Formation.Name);
        // The listener is added after the initial value is set, so that first selection does not
        // call setFormation.
        Dropdown.onValueChanged.AddListener(action => {
            SquadBuilderBehaviour.current.setFormation(Formation.list[Dropdown.value]);
        });
    }
}
