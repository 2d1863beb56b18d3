/*
 * Card menu for a single squad slot. Assigning SquadSlotBehaviour drives it: a non-null value
 * shows the menu, hides the back button and binds the slot to the card display, while null
 * reverses all three. Clicking the menu itself clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraftBuilderCardMenuBehaviour : MonoBehaviour
{
    public static DraftBuilderCardMenuBehaviour current;
    private SquadSlotBehaviour squadSlotBehaviour;

    public Transform Layout { get { return transform.Find("Layout"); } }
    public FUTCardNormalBehaviour FUTCardNormalBehaviour { get { return transform.Find("CardNormal").GetComponent<FUTCardNormalBehaviour>(); } }
    
    public SquadSlotBehaviour SquadSlotBehaviour
    {
        get { return squadSlotBehaviour; }
        set
        {
            squadSlotBehaviour = value;
            if (squadSlotBehaviour != null)
            {
                gameObject.SetActive(true);
                MenuBehaviour.setBackButtonActive(false);
                FUTCardNormalBehaviour.SquadSlot = squadSlotBehaviour.SquadSlot;
            }
            else
            {
                MenuBehaviour.setBackButtonActive(true);
                FUTCardNormalBehaviour.SquadSlot = null;
                // The object is deactivated only after the card display is unbound.
                gameObject.SetActive(false);
            }
                
        }
    }
    // Start is called before the first frame update
    void Awake()
    {
        current = this;
    }

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(delegate
        {
            // Setting the property to null, not just hiding the object, also brings back the back
            // button.
            SquadSlotBehaviour = null;
        });
    }
}
