/*
 * Back button of the menu screens: a tap calls the escape handler of the active scene, while open
 * and close only show or hide its object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuBackButtonBehaviour : MonoBehaviour
{
    /// <summary>
    /// The listener is added once, when the component wakes, so showing and hiding the button never
    /// stacks handlers.
    /// </summary>
    void Awake()
    {
        // A tap does what the Escape key does on the screen showing.
        GetComponent<Button>().onClick.AddListener(delegate
        {
            // Scenes missing from this switch make the tap do nothing.
            switch (SceneManager.GetActiveScene().name)
            {
                case "CardViewer": CardViewerMenu.escapeInstruction(); break;
                case "DraftOverview": DraftOverviewBehaviour.escapeInstruction(); break;
                case "MyCards":
                    // On MyCards an open collection layout takes the back step first, so the
                    // layout closes before the screen's own escape runs.
                    if (MyCardsCollectionLayoutBehaviour.current != null && MyCardsCollectionLayoutBehaviour.current.gameObject.activeSelf)
                        MyCardsCollectionLayoutBehaviour.escapeInstruction();
                    else
                        MyCardsBehaviour.escapeInstruction();
                    break;
                case "PackStore": PacksStoreBehaviour.escapeInstruction(); break;
                case "SBCBuilder": SBCBuilderBehaviour.escapeInstruction(); break;
                case "SBCMenu": SBCMenuVerticalLayoutBehaviour.escapeInstruction(); break;
                case "StayUpdated": StayUpdatedBehaviour.escapeInstruction(); break;
                case "TransferList": TransferListBehaviour.escapeInstruction(); break;
                case "TransferMarket": TransferMarketFilterSearcherBehaviour.escapeInstruction(); break;
                case "Transfers": TransfersBehaviour.escapeInstruction(); break;
            }
        });
    }

    public void open()
    {
        gameObject.SetActive(true);
    }

    public void close()
    {
        gameObject.SetActive(false);
    }
}
