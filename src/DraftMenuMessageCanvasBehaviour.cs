/*
 * Confirmation dialog shown when a new draft is requested while one already exists. Clicking the
 * background or No only hides it. OK deletes the saved draft, builds a new one of the kind in
 * DraftMenuBehaviour.creatingWorldCupDraft, opens the formation choice, charges 15000 coins and
 * saves.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class DraftMenuMessageCanvasBehaviour : MonoBehaviour
{
    public Transform MessageBackground => transform.Find("MessageBackground");
    public Transform MessageBox => MessageBackground.Find("MessageBox");
    public Transform MessageText => MessageBox.Find("Text");
    public Transform NoButton => MessageBox.Find("NoButton");
    public Transform OkButton => MessageBox.Find("OkButton");

    // Start is called before the first frame update
    void Start()
    {
        MessageBackground.GetComponent<Button>().onClick.AddListener(() =>
        {
            close();
        });

        NoButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            close();
        });

        OkButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            SavesData.deleteDraftSavedData();
            close();
            DraftMenuBehaviour.draft = new Draft(DraftMenuBehaviour.creatingWorldCupDraft);
            DraftMenuBehaviour.current.openLayout(0);

            MenuBehaviour.Coins -= 15000;
            SavesData.createDraftSavedData();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// messageIndex is not read; opening only shows the background and its box.
    /// </summary>
    public void open(int messageIndex)
    {
        MessageBackground.gameObject.SetActive(true);
    }

    public void close()
    {
        MessageBackground.gameObject.SetActive(false);
    }
}
