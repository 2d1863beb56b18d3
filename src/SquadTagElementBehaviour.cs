/*
 * Shows one saved squad as a clickable list element. Assigning SquadTag fills the child texts from
 * the tag, and a click hands that tag to the message canvas of MyCardsBehaviour.current. Child
 * parts are looked up by name on every access, so the prefab must keep those child names.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadTagElementBehaviour : MonoBehaviour {

	private SquadTagsCollector.SquadTag squadTag;

	public SquadTagsCollector.SquadTag SquadTag {
		get {
			return squadTag;
		}
		// Colors are set only when isSperimental is true, so other tags keep whatever colors the
		// element already has. The name is upper-cased, and formationId indexes Formation.list
		// directly, so it must be a valid index.
		set {
			squadTag = value;
			if (squadTag.isSperimental) {
				GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.325f);
				Brush.GetComponent<Image>().color = new Color(0.125f, 0.125f, 0.1625f, 1f);
				SquadName.GetComponent<Text>().color = new Color(1f, 1f, 1f);
				SquadFormation.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.75f);
				SquadRatingText.GetComponent<Text>().color = new Color(1f, 1f, 1f);
				SquadRatingValue.GetComponent<Text>().color = new Color(1f, 1f, 1f);
				SquadChemistryText.GetComponent<Text>().color = new Color(1f, 1f, 1f);
				SquadChemistryValue.GetComponent<Text>().color = new Color(1f, 1f, 1f);
			}
			SquadName.GetComponent<Text>().text = squadTag.name.ToUpper();
			SquadFormation.GetComponent<Text>().text = Formation.list[squadTag.formationId].Name;
			SquadRatingValue.GetComponent<Text>().text = squadTag.squadRating.ToString();
			SquadChemistryValue.GetComponent<Text>().text = squadTag.squadChemistry.ToString();
		}
	}

	public Transform Brush {
		get {
			return this.transform.Find("Brush");
		}
	}

	public Transform SquadName {
		get {
			return this.transform.Find("SquadName");
		}
	}

	public Transform SquadFormation {
		get {
			return this.transform.Find("SquadFormation");
		}
	}

	public Transform SquadRatingText {
		get {
			return this.transform.Find("SquadRatingText");
		}
	}

	public Transform SquadRatingValue {
		get {
			return this.transform.Find("SquadRatingValue");
		}
	}

	public Transform SquadChemistryText {
		get {
			return this.transform.Find("SquadChemistryText");
		}
	}

	public Transform SquadChemistryValue {
		get {
			return this.transform.Find("SquadChemistryValue");
		}
	}

	// Use this for initialization
	void Start () {
		// The lambda reads squadTag when the click happens, not when the listener is registered,
		// so the setter may run before or after Start.
		GetComponent<Button>().onClick.AddListener(() => {
			MyCardsBehaviour.current.MessageCanvas.GetComponent<MyCardsMessageCanvasBehaviour>().build(squadTag);
		});
	}
}
