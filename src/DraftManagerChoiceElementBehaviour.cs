/*
 * Shows one manager option, with its league and nation, in the manager choice panel and commits
 * that choice on click. build must run before any click, because the listener reads the manager it
 * stores. A click hands that manager to the current draft and then closes the panel, which
 * destroys every option row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DraftManagerChoiceElementBehaviour : MonoBehaviour
{
    Manager manager;

    public Transform LeagueLayout => transform.Find("LeagueLayout");
    public Transform LeagueImage => LeagueLayout.Find("Image");
    public Transform LeagueName => LeagueLayout.Find("Name");
    public Transform NationLayout => transform.Find("NationLayout");
    public Transform NationImage => NationLayout.Find("Image");
    public Transform NationName => NationLayout.Find("Name");

    public Manager Manager => manager;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            DraftMenuBehaviour.draft.chooseManager(manager);
            DraftBuilderBehaviour.current.ManagerChoiceRect.GetComponent<DraftManagerChoiceRectBehaviour>().close();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void build(Manager manager)
    {
        this.manager = manager;

        League league = manager.League;
        Nation nation = manager.Nation;

        // The images load through coroutines on this component, so it must be active when build
        // runs; both names are shown upper-cased.
        StartCoroutine(league.setImageToImageComponent(LeagueImage.GetComponent<Image>()));
        LeagueName.GetComponent<Text>().text = league.name.ToUpper();
        StartCoroutine(nation.setImageToImageComponent(NationImage.GetComponent<Image>()));
        NationName.GetComponent<Text>().text = nation.name.ToUpper();
    }
}
