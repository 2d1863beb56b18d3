/*
 * Panel that lists the current draft's manager choices and can be collapsed with an eye button.
 * open fills VLG with one prefab row per manager. close destroys the rows, refreshes the draft
 * builder and hides the panel. open adds rows without clearing old ones, so it relies on close
 * having run in between; Awake publishes the instance through current.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DraftManagerChoiceRectBehaviour : MonoBehaviour
{
    public static DraftManagerChoiceRectBehaviour current;

    public bool isShowed = true;

    public Transform Layout => transform.Find("Layout");
    public Transform TitleRect => Layout.Find("TitleRect");
    public Transform TitleText => TitleRect.Find("Text");
    public Transform VLG => Layout.Find("VLG");

    public Transform ShowButtonLayout => transform.Find("ShowButtonLayout");
    public Transform ShowButton => ShowButtonLayout.Find("ShowButton");


    // Awake is called when the script instance is being loaded
    void Awake()
    {
        current = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        ShowButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            show(!isShowed);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void open()
    {
        gameObject.SetActive(true);
        show(true);

        Draft draft = DraftMenuBehaviour.draft;

        foreach(Manager manager in draft.ManagerChoices)
        {
            Transform instance = Instantiate(Resources.Load<GameObject>("Prefabs/Draft/DraftManagerChoiceItem")).transform;
            instance.SetParent(VLG);
            // Local scale and position are reset after SetParent so each row sits in its layout
            // slot at natural size.
            instance.localScale = new Vector3(1f, 1f, 1f);
            instance.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            instance.GetComponent<DraftManagerChoiceElementBehaviour>().build(manager);
        }
    }

    public void close()
    {
        foreach(Transform t in VLG)
        {
            // Destroy takes effect at the end of the frame, so the rows are still children while
            // fullRefresh runs.
            Destroy(t.gameObject);
        }

        DraftBuilderBehaviour.current.fullRefresh();

        gameObject.SetActive(false);
    }

    public void show(bool value)
    {
        // Only Layout is hidden; the show button stays visible so the panel can be reopened, and
        // its eye icon follows the new state.
        isShowed = value;
        Layout.gameObject.SetActive(isShowed);

        if(isShowed)
        {
            ShowButton.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EyeTrue");
        }
        else
        {
            ShowButton.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EyeFalse");
        }
    }
}
