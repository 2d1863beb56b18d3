/*
 * Fills the card viewer's stats panel for CardViewerMenu.FUTCardInteractable, comparing each
 * current value with the base value of its FUTCard. Rows are found by name under the first child,
 * so Attribute, GKAttribute and Stat rows numbered from 0 must exist there.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsScrollRectBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Expects attributesBase to be at least as long as attributes, and both stats arrays to hold
	/// at least 29 values whenever stats are shown.
	/// </summary>
	public void refresh() {
		int[] attributes = CardViewerMenu.FUTCardInteractable.Attributes;
		int[] attributesBase = CardViewerMenu.FUTCardInteractable.FUTCard.Attributes;

		int[] stats = CardViewerMenu.FUTCardInteractable.Stats;
		int[] statsBase = CardViewerMenu.FUTCardInteractable.FUTCard.Stats;

		for (int i = 0; i < attributes.Length; i++) {
			// A goalkeeper card shows the GK row for this index and hides the outfield one; other
			// cards do the reverse, so exactly one row of the pair is active.
			if (CardViewerMenu.FUTCardInteractable.FUTCard.IsGoalkeeper) {
				transform.GetChild(0).Find("Attribute" + i).gameObject.SetActive(false);
				transform.GetChild(0).Find("GKAttribute" + i).gameObject.SetActive(true);

				transform.GetChild(0).Find("GKAttribute" + i).Find("AttributeValue").GetComponent<Text>().text = attributes[i].ToString();
				
				// The difference is shown only when a chemistry style is selected. A value of 85
				// against a base of 80 gives "+5"; 78 against 80 gives "-2", because the negative
				// number prints its own sign; an equal value leaves the text empty.
				if (CardViewerMenu.ChemistryStyle != null) {
					if (attributes[i] - attributesBase[i] != 0) {
						if (attributes[i] - attributesBase[i] > 0) {
							transform.GetChild(0).Find("GKAttribute" + i).Find("ValueIncrease").GetComponent<Text>().text = "+" + (attributes[i] - attributesBase[i]).ToString();
						}
						else {
							transform.GetChild(0).Find("GKAttribute" + i).Find("ValueIncrease").GetComponent<Text>().text = (attributes[i] - attributesBase[i]).ToString();
						}
					}
					else {
						transform.GetChild(0).Find("GKAttribute" + i).Find("ValueIncrease").GetComponent<Text>().text = string.Empty;
					}
				}
				else {
					transform.GetChild(0).Find("GKAttribute" + i).Find("ValueIncrease").GetComponent<Text>().text = string.Empty;
				}
			}
			else {
				transform.GetChild(0).Find("GKAttribute" + i).gameObject.SetActive(false);
				transform.GetChild(0).Find("Attribute" + i).gameObject.SetActive(true);

				transform.GetChild(0).Find("Attribute" + i).Find("AttributeValue").GetComponent<Text>().text = attributes[i].ToString();

				if (CardViewerMenu.ChemistryStyle != null) {
					if (attributes[i] - attributesBase[i] != 0) {
						if (attributes[i] - attributesBase[i] > 0) {
							transform.GetChild(0).Find("Attribute" + i).Find("ValueIncrease").GetComponent<Text>().text = "+" + (attributes[i] - attributesBase[i]).ToString();
						}
						else {
							transform.GetChild(0).Find("Attribute" + i).Find("ValueIncrease").GetComponent<Text>().text = (attributes[i] - attributesBase[i]).ToString();
						}
					}
					else {
						transform.GetChild(0).Find("Attribute" + i).Find("ValueIncrease").GetComponent<Text>().text = string.Empty;
					}
				}
				else {
					transform.GetChild(0).Find("Attribute" + i).Find("ValueIncrease").GetComponent<Text>().text = string.Empty;
				}
			}
		}

		// Stat rows are shown only for outfield cards with stats available; otherwise all 29 are
		// hidden and the stats arrays are not read.
		bool areStatsShown = CardViewerMenu.FUTCardInteractable.FUTCard.AreStatsAvailable && CardViewerMenu.FUTCardInteractable.FUTCard.IsGoalkeeper == false;

		// 29 is the fixed number of stat rows the loop visits, whatever the arrays' length.
		for (int i = 0; i < 29; i++) {
			if (areStatsShown) {
				transform.GetChild(0).Find("Stat" + i).gameObject.SetActive(true);

				transform.GetChild(0).Find("Stat" + i).Find("StatValue").GetComponent<Text>().text = stats[i].ToString();

				// Follows the same signed-difference rule as the attribute rows.
				if (CardViewerMenu.ChemistryStyle != null) {
					if (stats[i] - statsBase[i] != 0) {
						if (stats[i] - statsBase[i] > 0) {
							transform.GetChild(0).Find("Stat" + i).Find("ValueIncrease").GetComponent<Text>().text = "+" + (stats[i] - statsBase[i]).ToString();
						}
						else {
							transform.GetChild(0).Find("Stat" + i).Find("ValueIncrease").GetComponent<Text>().text = (stats[i] - statsBase[i]).ToString();
						}
					}
					else {
						transform.GetChild(0).Find("Stat" + i).Find("ValueIncrease").GetComponent<Text>().text = string.Empty;
					}
				}
				else {
					transform.GetChild(0).Find("Stat" + i).Find("ValueIncrease").GetComponent<Text>().text = string.Empty;
				}
			}
			else {
				transform.GetChild(0).Find("Stat" + i).gameObject.SetActive(false);
			}
		}
	}
}
