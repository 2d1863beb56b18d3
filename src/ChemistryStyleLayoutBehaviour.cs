using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chemistry-style picker of the card menu, built like RoleLayoutBehaviour: one toggle per style
/// that fits the card (goalkeeper styles for goalkeepers only).
/// </summary>
public class ChemistryStyleLayoutBehaviour : MonoBehaviour
{
    public SquadSlotBehaviour FSB { get; set; }
    public CardMenuBehaviour CMB { get; set; }

    void Start()
    {
        FUTCardInteractable futCardInteractable = FSB.SquadSlot.FUTCardInteractable;
        ChemistryStyle[] chemistryStyles = Array.FindAll(ChemistryStyle.list, cs => cs.IsForGoalkeeper == futCardInteractable.FUTCard.IsGoalkeeper);
        Transform toggleGroup = transform.Find("ChemistryStyleScrollRect").Find("ChemistryStyleToggleGroup");
        foreach (ChemistryStyle chemistryStyle in chemistryStyles)
        {
            GameObject toggle = Instantiate(Resources.Load("Prefabs/ToggleChemistryStyle")) as GameObject;
            toggle.transform.SetParent(toggleGroup);
            toggle.transform.localScale = new Vector3(1, 1, 1);
            toggle.transform.localPosition = new Vector3(0, 0, 0);

            toggle.transform.Find("Label").GetComponent<Text>().text = chemistryStyle.Name;
            toggle.GetComponent<Toggle>().isOn = futCardInteractable.ChemistryStyle == chemistryStyle;

            toggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate
            {
                if (toggle.GetComponent<Toggle>().isOn)
                {
                    FSB.SquadSlot.FUTCardInteractable.ChemistryStyle = chemistryStyle;
                    SquadBuilderBehaviour.current.fullRefresh();

                    CMB.FUTCardNormalBehaviour.FUTCardInteractable.ChemistryStyle = chemistryStyle;
                    CMB.FUTCardNormalBehaviour.refreshDetails();
                }
            });

            toggle.GetComponent<Toggle>().group = toggleGroup.GetComponent<ToggleGroup>();
        }
    }
}
