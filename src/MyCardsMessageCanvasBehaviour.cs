/*
 * Drives one message box on the MyCards screen: openBox fills the text and swaps in the Okay
 * action, while the background and Cancel only hide it. The discard-all case totals the credits,
 * then on Okay pays them, drops the cards and saves; build confirms loading a saved squad into the
 * squad builder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Message box of the MyCards screen: the discard-all confirmation (1) and the box of a saved squad.
/// </summary>
public class MyCardsMessageCanvasBehaviour : MonoBehaviour
{
    public Transform MessageBackground { get { return transform.Find("MessageBackground"); } }
    public Transform MessageBox { get { return MessageBackground.Find("MessageBox"); } }
    public Transform MessageText { get { return MessageBox.Find("Text"); } }
    public Transform CancelButton { get { return MessageBox.Find("CancelButton"); } }
    public Transform OkayButton { get { return MessageBox.Find("OkayButton"); } }

    void Start()
    {
        // Wired once in Start; only the Okay action changes from box to box.
        MessageBackground.GetComponent<Button>().onClick.AddListener(() => close());
        CancelButton.GetComponent<Button>().onClick.AddListener(() => close());
    }

    public void open(int messageId)
    {
        // Any id other than 1 leaves the box as it was.
        switch (messageId)
        {
            case 1:
                // Every duplicate shown is quick-sold, each copy at its discard price, as the card
                // preview's discard-all does for one card.
                IdTagsCollector shown = MyCardsBehaviour.current.IdTagsCollectionToShow;
                int credits = 0;
                foreach (IdTagsCollector.IdTag idTag in shown.list)
                {
                    // Each tag counts its copies: DiscardPrice 100 with value 3 plus DiscardPrice
                    // 250 with value 1 gives 550.
                    credits += Initializer.futCardsCollection.getItemById(idTag.id).DiscardPrice * idTag.value;
                }
                openBox("Do you want to quick sell all these duplicates for " + StringUtls.toCorrectedThousands(credits) + " credits?", () =>
                {
                    MenuBehaviour.Coins += credits;
                    // When the shown list is a separate collection, its tags are also removed from
                    // the reference list; when it is the reference itself, the Clear below empties
                    // it.
                    if (shown != MyCardsBehaviour.current.ReferenceIdTagsCollection)
                        MyCardsBehaviour.current.ReferenceIdTagsCollection.list.RemoveAll(shown.list.Contains);
                    shown.list.Clear();
                    // The save runs after the coins and cards change, so both persist together.
                    SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
                    close();
                    MyCardsBehaviour.current.closeLayout();
                });
                break;
        }
    }

    public void build(SquadTagsCollector.SquadTag squadTag)
    {
        openBox("Do you want to open " + squadTag.name.ToUpper() + "?", () =>
        {
            // Set before the scene load so the squad builder finds the squad in its static
            // property.
            SquadBuilderBehaviour.Squad = new Squad(squadTag, Squad.SquadTypes.ChemistryInfluenced);
            // Escape in the squad builder then comes back to the squads list.
            SquadBuilderBehaviour.isFromSaved = true;
            MyCardsBehaviour.returnFromSavedSquads = true;
            SceneManager.LoadScene("SquadBuilder");
        });
    }

    public void close()
    {
        MessageBackground.gameObject.SetActive(false);
    }

    void openBox(string text, UnityAction okayAction)
    {
        MessageBackground.gameObject.SetActive(true);
        MessageText.GetComponent<Text>().text = text;
        // Clearing first keeps the previous box's action from firing too.
        OkayButton.GetComponent<Button>().onClick.RemoveAllListeners();
        OkayButton.GetComponent<Button>().onClick.AddListener(okayAction);
    }
}
