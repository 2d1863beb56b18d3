using UnityEngine;
using UnityEngine.UI;

public class ButtonPage : MonoBehaviour {
	public int id;

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(() => {
			// Id 0 steps back a page and id 1 steps forward; any other id leaves the click doing
			// nothing.
			switch (id) {
				case 0:
					CardViewerMenu.Page--;
					break;
				case 1:
					CardViewerMenu.Page++;
					break;
			}
		});
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
