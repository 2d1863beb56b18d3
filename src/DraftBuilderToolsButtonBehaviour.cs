/*
 * Checkmark button on the draft builder. Start sets its icon and wires a click that saves the
 * draft data and then loads the DraftOverview scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DraftBuilderToolsButtonBehaviour : MonoBehaviour
{

    Transform Triggerer { get { return MenuBehaviour.current.Triggerer.transform; } }
    Transform Layout { get { return transform.Find("Layout"); } }
    Transform NewButton { get { return Layout.Find("NewButton"); } }
    Transform SaveButton { get { return Layout.Find("SaveButton"); } }
    Transform ClearButton { get { return Layout.Find("ClearButton"); } }

    // Start is called before the first frame update
    void Start()
    {
        transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Checkmark");
        GetComponent<Button>().onClick.AddListener(delegate
        {
            // Saving comes before the scene load, so the draft is stored before the builder is
            // left.
            DraftSavesData.save();
            SceneManager.LoadScene("DraftOverview");
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
