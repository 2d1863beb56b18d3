/*
 * Drives the menu opened on a squad slot's card. In Start it finds its child layouts and wires
 * five card buttons: open the card viewer scene, switch to a role or chemistry style sub-layout,
 * toggle the card's loyalty flag, or clear the slot. Each sub-layout gets a fresh behaviour
 * component when it opens, linked back to this menu and to the slot set through FSB. The matching
 * close method destroys that component and the layout's generated children. FSB must be assigned
 * before Start runs, because Start reads the slot's loyalty straight away. The static current
 * points at the open menu until close clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class CardMenuBehaviour : MonoBehaviour
{
    private SquadSlotBehaviour squadSlotBehaviour;
    private Transform layout;
    private Transform roleLayout;
    private Transform chemistryStyleLayout;
    public static CardMenuBehaviour current;
    /// <summary>
    /// Filled in Start from the Layout children named "Button (0)" to "Button (4)"; the index fixes
    /// each button's action.
    /// </summary>
    private Transform[] layoutButtons = new Transform[5];

    public Transform Layout { get { return layout; } }
    public FUTCardNormalBehaviour FUTCardNormalBehaviour { get { return transform.Find("CardNormal").GetComponent<FUTCardNormalBehaviour>(); }}
    public SquadSlotBehaviour FSB { get { return squadSlotBehaviour; } set { squadSlotBehaviour = value; } }
    public Transform DoneButton { get { return transform.Find("DoneButton"); } }

    // Start is called before the first frame update
    void Start()
    {
        current = this;

        // Chiama close se viene premuto il DoneButton
        DoneButton.GetComponent<Button>().onClick.AddListener(delegate { close(); });
        layout = transform.Find("Layout");
        roleLayout = transform.Find("RoleLayout");
        roleLayout.gameObject.SetActive(false);
        chemistryStyleLayout = transform.Find("ChemistryStyleLayout");
        chemistryStyleLayout.gameObject.SetActive(false);

        // Buttons della Card
        for (int i = 0; i < layoutButtons.Length; i++)
        {
            layoutButtons[i] = layout.Find("Button (" + i + ")");
        }
        layoutButtons[0].GetComponent<Button>().onClick.AddListener(delegate {
            // LoadScene finishes on the next frame, so the static SquadSlot set on the following
            // line is already in place when the viewer scene's objects start.
            SceneManager.LoadScene("CardViewer");
            CardViewerMenu.SquadSlot = squadSlotBehaviour.SquadSlot;
        });
        layoutButtons[1].GetComponent<Button>().onClick.AddListener(delegate {
            // The menu's own DoneButton is hidden while a sub-layout is open; the close methods
            // show it again.
            DoneButton.gameObject.SetActive(false);
            roleLayout.gameObject.SetActive(true);
            // A new RoleLayoutBehaviour is added on every opening and closeRolesLayout destroys
            // it, so only one is attached at a time as long as the layout is closed in between.
            roleLayout.gameObject.AddComponent<RoleLayoutBehaviour>().SquadSlotBehaviour = squadSlotBehaviour;
            roleLayout.gameObject.GetComponent<RoleLayoutBehaviour>().CardMenuBehaviour = this;
            layout.gameObject.SetActive(false);
            // Listeners are cleared first so reopening the layout doesn't stack several close
            // handlers on its DoneButton.
            roleLayout.Find("DoneButton").GetComponent<Button>().onClick.RemoveAllListeners();
            roleLayout.Find("DoneButton").GetComponent<Button>().onClick.AddListener(delegate {
                closeRolesLayout();
            });
        });
        layoutButtons[2].GetComponent<Button>().onClick.AddListener(delegate {
            DoneButton.gameObject.SetActive(false);
            chemistryStyleLayout.gameObject.SetActive(true);
            // Same pattern as the roles layout: a new component on every opening, removed again by
            // closeChemistryStylesLayout.
            chemistryStyleLayout.gameObject.AddComponent<ChemistryStyleLayoutBehaviour>().FSB = squadSlotBehaviour;
            chemistryStyleLayout.gameObject.GetComponent<ChemistryStyleLayoutBehaviour>().CMB = this;
            layout.gameObject.SetActive(false);
            chemistryStyleLayout.Find("DoneButton").GetComponent<Button>().onClick.RemoveAllListeners();
            chemistryStyleLayout.Find("DoneButton").GetComponent<Button>().onClick.AddListener(delegate {
                closeChemistryStylesLayout();
            });
        });
        // The loyalty image mirrors the stored flag: 1 shows it and any other value hides it.
        if (squadSlotBehaviour.SquadSlot.FUTCardInteractable.Loyalty == 1)
        {
            layoutButtons[3].Find("Image").GetComponent<Image>().enabled = true;
        } else {
            layoutButtons[3].Find("Image").GetComponent<Image>().enabled = false;
        }
        layoutButtons[3].GetComponent<Button>().onClick.AddListener(delegate { 
            // Flips the flag between 1 and 0; any value other than 1 becomes 1.
            if (squadSlotBehaviour.SquadSlot.FUTCardInteractable.Loyalty == 1) {
                squadSlotBehaviour.SquadSlot.FUTCardInteractable.Loyalty = 0;
                layoutButtons[3].Find("Image").GetComponent<Image>().enabled = false;
            } else {
                squadSlotBehaviour.SquadSlot.FUTCardInteractable.Loyalty = 1;
                layoutButtons[3].Find("Image").GetComponent<Image>().enabled = true;
            }
            // The slot, this menu's card and the pitch's label are refreshed so the loyalty change
            // shows in all three places.
            squadSlotBehaviour.refresh();
            FUTCardNormalBehaviour.refreshDetails();
            SquadBuilderBehaviour.current.refreshLabel();
        });
        layoutButtons[4].GetComponent<Button>().onClick.AddListener(delegate {
            // Clears the card from the slot, then hides the menu and destroys only this component,
            // leaving its GameObject in place.
            SquadBuilderBehaviour.current.setFutCard(squadSlotBehaviour, null);
            gameObject.SetActive(false);
            Destroy(this);
        });
    }

    public void close() {
        // Both sub-layouts are closed first, and each of these calls turns the main layout back on
        // before the check below.
        closeRolesLayout();
        closeChemistryStylesLayout();
        if (layout.gameObject.activeSelf) {
            gameObject.SetActive(false);
            Destroy(this);
        }
        current = null;
    }

    private void closeRolesLayout() {
        layout.gameObject.SetActive(true);
        DoneButton.gameObject.SetActive(true);
        // Destroy takes effect at the end of the frame; the children are removed so the toggle
        // group starts empty the next time the layout opens.
        foreach (Transform child in transform.Find("RoleLayout").Find("RoleToggleGroup"))
        {
            Destroy(child.gameObject);
        }
        roleLayout.gameObject.SetActive(false);
        // Guarded because close calls this even when the roles layout was never opened.
        if (roleLayout.gameObject.GetComponent<RoleLayoutBehaviour>() != null)
        {
            Destroy(roleLayout.gameObject.GetComponent<RoleLayoutBehaviour>());
        }
    }

    private void closeChemistryStylesLayout() {
        layout.gameObject.SetActive(true);
        DoneButton.gameObject.SetActive(true);
        foreach (Transform child in transform.Find("ChemistryStyleLayout").Find("ChemistryStyleScrollRect").Find("ChemistryStyleToggleGroup"))
        {
            Destroy(child.gameObject);
        }
        chemistryStyleLayout.gameObject.SetActive(false);
        if (chemistryStyleLayout.gameObject.GetComponent<ChemistryStyleLayoutBehaviour>())
        {
            Destroy(chemistryStyleLayout.gameObject.GetComponent<ChemistryStyleLayoutBehaviour>());
        }
    }
}
