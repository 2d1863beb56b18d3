/*
 * Binds a dropdown to the type of SquadBuilderBehaviour.Squad: option 0 is ChemistryInfluenced,
 * option 1 is Normal, and every other type shows as option 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SquadVisualizationBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Dropdown dropdown = Dropdown.GetComponent<Dropdown>();
		dropdown.AddOptions(new List<Dropdown.OptionData>{new Dropdown.OptionData("Chemistry Influenced"), new Dropdown.OptionData("Normal")});
		switch (SquadBuilderBehaviour.Squad.SquadType) {
			case Squad.SquadTypes.ChemistryInfluenced:
				dropdown.value = 0;
				break;
			default:
				dropdown.value = 1;
				break;
		}
		// After a change, team chemistry is recomputed before the builder's refresh calls so they
		// draw the new values. The value is set in Start before this listener is added, so that
		// first assignment does not trigger it.
		dropdown.onValueChanged.AddListener(action => {
			switch (dropdown.value) {
				case 0:
					SquadBuilderBehaviour.Squad.SquadType = Squad.SquadTypes.ChemistryInfluenced;
					break;
				case 1:
					SquadBuilderBehaviour.Squad.SquadType = Squad.SquadTypes.Normal;
					break;
			}
			SquadBuilderBehaviour sqbb = SquadBuilderBehaviour.current;
			SquadBuilderBehaviour.Squad.refreshTeamChemistry();
			sqbb.refreshSlbs();
			sqbb.refreshSsbs();
			sqbb.refreshLabel();
		});
	}

	public Transform Text {
		get {
			return this.transform.Find("Text");
		}
	}

	public Transform Dropdown {
		get {
			return this.transform.Find("Dropdown");
		}
	}
}
