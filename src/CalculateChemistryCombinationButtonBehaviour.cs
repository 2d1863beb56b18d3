/*
 * Fills a results panel with up to ten labels for the current card's chemistry combinations when
 * the button is clicked, and makes each label apply its combination to the sliders and dropdowns.
 * Awake finds the panel and its layout group, which Start and the click handler rely on. Start
 * wires the click, and when the card has no stats it shows the panel's notice text and disables
 * the button. Each click destroys the previous labels before building new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CalculateChemistryCombinationButtonBehaviour : MonoBehaviour {
	private GameObject bestCombinationRect;
	/// <summary>
	/// Keeps the labels from the last click so the next click can destroy them; its length caps the
	/// number of results shown at ten.
	/// </summary>
	private GameObject[] combinationLabels = new GameObject[10];
	private Transform layoutGroup;
	
	// Use this for initialization
	void Awake () {
		bestCombinationRect = GameObject.Find("BestCombinationsRect");
		layoutGroup = bestCombinationRect.transform.Find("LayoutGroup");
	}
	
	void Start () {
		GetComponent<Button>().onClick.AddListener(() => {
			calculateAndSetBestCombinations();
		});

		if (!CardViewerMenu.FUTCardInteractable.FUTCard.AreStatsAvailable) {
			bestCombinationRect.transform.Find("Text").gameObject.SetActive(true);
			GetComponent<Button>().interactable = false;
		}
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	private void calculateAndSetBestCombinations() {
		// Calculates combinations
		var futCard = CardViewerMenu.FUTCardInteractable.FUTCard;
		List<ChemistryCombination> combinations = CardViewerMenu.FUTCardInteractable.ChemistryCombinations;

		foreach (var label in combinationLabels) {
			Destroy(label);
		}

		// The loop stops at the smaller of ten and the combination count. With 3 combinations,
		// only slots 0 to 2 get new labels, and later slots keep references to labels destroyed
		// above.
		for (int i = 0; i < Mathf.Min(combinationLabels.Length, combinations.Count); i++) {
			combinationLabels[i] = Instantiate(
				Resources.Load<GameObject>("Prefabs/ChemistryCombination/CombinationLabel"));
			
			GameObject combinationLabel = combinationLabels[i];
			ChemistryCombination cc = combinations[i];
			
			combinationLabel.transform.SetParent(layoutGroup);
			// Scale and position are reset after reparenting so the layout group places the label
			// at normal size.
			combinationLabel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
			combinationLabel.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);

			combinationLabel.AddComponent<Button>().onClick.AddListener(() => {
				GameObject.Find("TeamChemistrySlider").GetComponent<Slider>().value = 100;
				// Uses the best changed role's max chemistry for this combination's role plus two,
				// capped at ten: 5 gives 7, and 9 gives 10.
				GameObject.Find("PlayerChemistrySlider").GetComponent<Slider>().value = 
					Mathf.Min(futCard.Role.getBestChangedRole(cc.Role).RolesMaxChemistry[cc.Role.Id] + 2, 10);

				Dropdown styleDropdown = CardViewerMenu.ChemistryStyleDropdownBehaviour.dropdown;
				// Selects the option whose text equals the style name; FindIndex gives -1 when no
				// option matches.
				styleDropdown.value = styleDropdown.options.FindIndex(option => option.text == cc.ChemistryStyle.Name);
				
				Dropdown roleMenu = CardViewerMenu.RolesDropdownBehaviour.dropdown;
				roleMenu.value = roleMenu.options.FindIndex(option => option.text == cc.Role.Name);
			});

			combinationLabel.transform.Find("Role").GetComponent<Text>().text = cc.Role.Name;
			combinationLabel.transform.Find("ChemistryStyle").GetComponent<Text>().text = cc.ChemistryStyle.Name;
			combinationLabel.transform.Find("Overall").GetComponent<Text>().text = cc.Overall.ToString(".00");
			// Shows the same capped chemistry value the click handler applies, followed by the
			// best changed role's name.
			combinationLabel.transform.Find("BestConditions").GetComponent<Text>().text =
				Mathf.Min(futCard.Role.getBestChangedRole(cc.Role).RolesMaxChemistry[cc.Role.Id] + 2, 10).ToString()
				+ " | " + futCard.Role.getBestChangedRole(cc.Role).Name;
		}
	}
}
