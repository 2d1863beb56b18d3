/*
 * Runs the draft main menu: starting a normal or World Cup draft for 15000 coins, continuing the
 * active one, and picking a starting formation from five offers. The static draft field holds the
 * single active draft across scene loads, and null means there is none. creatingWorldCupDraft
 * records which kind was requested, so the replace-confirmation dialog builds the same kind. A new
 * draft opens the formation layout at once, and choosing a formation loads the DraftBuilder scene.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class DraftMenuBehaviour : MainCameraBehaviour
{
    public static bool creatingWorldCupDraft = false;

    public static Draft draft = null;
    public static DraftMenuBehaviour current;

    public Transform MainLayout => Canvas.Find("MainLayout");
    public Transform NewWorldCupDraftButton => MainLayout.Find("NewWorldCupDraftButton");
    public Transform NewDraftButton => MainLayout.Find("NewDraftButton");
    public Transform ContinueDraftButton => MainLayout.Find("ContinueDraftButton");

    // choice
    public Transform FormationChoiceLayout => Canvas.Find("FormationChoiceLayout");
    public Transform TitleRect => FormationChoiceLayout.Find("TitleRect");
    public Transform ButtonsRect => FormationChoiceLayout.Find("ButtonsRect");
    public List<Transform> FormationButtons
    {
        get
        {
            List<Transform> list = new List<Transform>();
            for (int i = 0; i < 5; i++)
            {
                list.Add(ButtonsRect.Find("FormationButton" + i));
            }
            return list;
        }
    }

    // Awake is called when the script instance is being loaded
    void Awake()
    {
        current = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both new-draft buttons are enabled only with at least 15000 coins, checked once in
        // Start.
        NewWorldCupDraftButton.GetComponent<Button>().interactable = MenuBehaviour.Coins >= 15000;
        NewWorldCupDraftButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The flag is set before branching so that, when a draft already exists, the
            // confirmation dialog replaces it with the requested kind; coins are charged and a
            // save created only once a draft is built.
            creatingWorldCupDraft = true;
            if(draft == null)
            {
                draft = new Draft(creatingWorldCupDraft);

                openLayout(0);

                MenuBehaviour.Coins -= 15000;
                SavesData.createDraftSavedData();
            }
            else
            {
                MessageCanvas.GetComponent<DraftMenuMessageCanvasBehaviour>().open(0);
            }
        });

        NewDraftButton.GetComponent<Button>().interactable = MenuBehaviour.Coins >= 15000;
        NewDraftButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            creatingWorldCupDraft = false;
            if (draft == null)
            {
                draft = new Draft(creatingWorldCupDraft);

                openLayout(0);

                MenuBehaviour.Coins -= 15000;
                SavesData.createDraftSavedData();
            }
            else
            {
                MessageCanvas.GetComponent<DraftMenuMessageCanvasBehaviour>().open(0);
            }
        });

        // Continue needs an existing draft. With no formation left to choose it goes to
        // DraftOverview if the team is complete, otherwise DraftBuilder, and otherwise it reopens
        // the formation choice.
        ContinueDraftButton.GetComponent<Button>().interactable = (draft != null);
        ContinueDraftButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if(draft.FormationsToChoose.Count == 0)
            {
                if(draft.isTeamCompleted())
                {
                    SceneManager.LoadScene("DraftOverview");
                }
                else
                {
                    SceneManager.LoadScene("DraftBuilder");
                }
            }
            else
            {
                openLayout(0);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void openLayout(int index)
    {
        MainLayout.gameObject.SetActive(false);
        
        // Only index 0, the formation choice, has content; any index still hides the main layout
        // and shows the formation layout.
        switch(index)
        {
            case 0:
                if (draft.IsWorldCupDraft)
                {
                    Background.GetComponent<Image>().sprite = Initializer.wcBackground;
                }

                List<Transform> fb = FormationButtons;
                // Five buttons are labelled from FormationsToChoose, so it must hold at least five
                // entries. Each call adds another listener, and closeLayout's RemoveAllListeners
                // stops them from stacking up.
                for (int i = 0; i < 5; i++)
                {
                    Transform t = fb[i];
                    t.Find("Text").GetComponent<Text>().text = draft.FormationsToChoose[i].Name;
                    t.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // The chosen index comes from the button's name, e.g. FormationButton3
                        // gives 3, so the names must keep that prefix and follow list order.
                        draft.chooseFormation(System.Convert.ToInt32(t.name.Replace("FormationButton", string.Empty)));
                        SceneManager.LoadScene("DraftBuilder");
                    });
                }

                break;
        }

        FormationChoiceLayout.gameObject.SetActive(true);
    }

    public void closeLayout()
    {
        FormationChoiceLayout.gameObject.SetActive(false);

        foreach (Transform b in FormationButtons)
        {
            b.GetComponent<Button>().onClick.RemoveAllListeners();
        }

        MainLayout.gameObject.SetActive(true);
    }
}
