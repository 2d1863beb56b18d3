/*
 * Panel listing the extracted cards for the draft's active selection slot. open activates it,
 * shows the layout, adds one choice item per extracted card under VLG and titles the panel after
 * the slot. Choosing an item calls close, which destroys the items, runs the builder's fullRefresh
 * and deactivates the panel. show only toggles the inner layout and the eye icon, so the eye
 * button stays usable while the list is hidden.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DraftFUTCardChoiceRectBehaviour : MonoBehaviour
{
    public static DraftFUTCardChoiceRectBehaviour current;
    public bool isShowed = true;

    // components
    public Transform Layout { get { return transform.Find("Layout"); } }
    public Transform TitleRect { get { return Layout.Find("TitleRect"); } }
    public Transform TitleText { get { return TitleRect.Find("Text"); } }
    public Transform VLG { get { return Layout.Find("VLG"); } }
    public Transform ShowButtonLayout { get { return transform.Find("ShowButtonLayout"); } }
    public Transform ShowButton { get { return ShowButtonLayout.Find("ShowButton"); } }
    
    // Awake is called before the first frame update
    void Awake()
    {
        current = this;
    }


    // Start is called before the first frame update
    void Start()
    {
        ShowButton.GetComponent<Button>().onClick.AddListener(delegate
        {
            // Each click flips visibility between the list and the bare eye button.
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

        // Items are not cleared here; close removes them, so each open starts from the empty list
        // close left.
        foreach (FUTCard futCard in DraftMenuBehaviour.draft.ActiveSelectionSlot.extractedFutCards)
        {
            Transform tempTr = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Draft/DraftFUTCardChoiceItem")).transform;
            tempTr.SetParent(VLG);
            tempTr.localScale = new Vector3(1, 1, 1);
            tempTr.localPosition = new Vector3(0, 0, 0);
            tempTr.GetComponent<DraftFUTCardChoiceElementBehaviour>().build(futCard);
        }


        // CAMBIA IL NOME A TITLETEXT
        SquadSlot squadSlot = DraftMenuBehaviour.draft.ActiveSelectionSlot.squadSlot; // squadSlot cui fare riferimento
        // A null slot means the captain choice. A slot with a formation role shows the role name.
        // Otherwise index 11 to 17 gives SUB1 to SUB7 and 18 and above gives RES1 onward, so index
        // 12 is SUB2 and 20 is RES3.
        if (squadSlot == null) // CaptainSelector
            TitleText.GetComponent<Text>().text = "CHOOSE YOUR CAPTAIN";
        else if (squadSlot.FormationSlot.Role != null)
            TitleText.GetComponent<Text>().text = squadSlot.FormationSlot.Role.Name;
        else if (squadSlot.Index < 18)
            TitleText.GetComponent<Text>().text = "SUB" + (squadSlot.Index - 10);
        else
            TitleText.GetComponent<Text>().text = "RES" + (squadSlot.Index - 17);
    }


    public void close()
    {
        // Removing the items here keeps the next open from stacking new items on old ones.
        foreach (Transform child in VLG)
            Destroy(child.gameObject);

        // refresha pitcha e labels
        DraftBuilderBehaviour.current.fullRefresh();
        // The panel is hidden only after the builder has been refreshed.
        gameObject.SetActive(false);
    }


    public void show (bool value)
    {
        // Only the inner Layout is toggled, and the sprite is swapped to match the new state.
        isShowed = value;
        Layout.gameObject.SetActive(isShowed);

        if (isShowed)
            ShowButton.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EyeTrue");
        else
            ShowButton.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EyeFalse");
    }
}
