/*
 * Pop-up for one squad slot with two actions. Its first layout button opens the player search for
 * that slot, with the searcher pointed at the full card collection. Its second button calls
 * SBCBuilderBehaviour.setFutCard with a null card for the slot. open and close hide and show the
 * menu's back button in step with the pop-up, and SquadSlotBehaviour must be set before either
 * button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SBCCardMenuBehaviour : MonoBehaviour
{
    private SquadSlotBehaviour squadSlotBehaviour;
    /// <summary>
    /// Filled in Start from the children named "Button (0)" and "Button (1)".
    /// </summary>
    private Transform[] layoutButtons = new Transform[2];
    //Singletone
    public static SBCCardMenuBehaviour current;

    public Transform Layout
    {
        get
        {
            return transform.Find("Layout");
        }
    }
    public FUTCardNormalBehaviour FUTCardNormalBehaviour
    {
        get
        {
            return transform.Find("CardNormal").GetComponent<FUTCardNormalBehaviour>();
        }
    }
    public SquadSlotBehaviour SquadSlotBehaviour
    {
        get
        {
            return squadSlotBehaviour;
        }
        set
        {
            squadSlotBehaviour = value;
        }
    }
    public Transform DoneButton
    {
        get
        {
            return transform.Find("DoneButton");
        }
    }

    private void Awake()
    {
        // Assigned in Awake, so the last instance to wake is the one other code reaches through
        // current.
        current = this;
    }
    private void Start()
    {
        DoneButton.GetComponent<Button>().onClick.AddListener(
            delegate
            {
                close();
            }
        );

        for (int i = 0; i < layoutButtons.Length; i++)
        {
            layoutButtons[i] = Layout.Find("Button (" + i + ")");
        }
        layoutButtons[0].GetComponent<Button>().onClick.AddListener(
            delegate
            {
                Transform searchSquad = SBCBuilderBehaviour.current.SearchSquadPlayer;
                ParametricSearcherAsRectBehaviour searcherAsRectBehaviour = searchSquad.Find("ParametricSearcherAsRect").GetComponent<ParametricSearcherAsRectBehaviour>();
                // The searcher is given the whole card collection and restarted before it opens,
                // and the search screen is told which slot it fills.
                searcherAsRectBehaviour.ParametricSearcher.ReferenceFUTCardCollection = Initializer.futCardsCollection;
                searcherAsRectBehaviour.restart();

                searchSquad.GetComponent<SearchSquadPlayerBehaviour>().SquadSlotBehaviour = squadSlotBehaviour;
                close();
                searchSquad.GetComponent<SearchSquadPlayerBehaviour>().open();
            }
        );

        layoutButtons[1].GetComponent<Button>().onClick.AddListener(
            delegate
            {
                SBCBuilderBehaviour.current.setFutCard(squadSlotBehaviour, null);
                close();
            }
        );
    }

    public void open()
    {
        gameObject.SetActive(true);
        MenuBehaviour.setBackButtonActive(false);
    }
    public void close()
    {
        // Close does nothing while the Layout child is inactive, so the Done button and the layout
        // buttons only dismiss the pop-up while its layout is shown.
        if (Layout.gameObject.activeSelf)
        {
            MenuBehaviour.setBackButtonActive(true);
            gameObject.SetActive(false);
        }
    }
}
