/*
 * Builds one toggle for each role the slot's card may switch to, and keeps the squad slot and the
 * open card menu in step with the chosen role. SquadSlotBehaviour and CardMenuBehaviour must both
 * be assigned before Start runs, because Start and the toggle handler read them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RoleLayoutBehaviour : MonoBehaviour
{
    SquadSlotBehaviour squadSlotBehaviour;
    CardMenuBehaviour cardMenuBehaviour;


    public SquadSlotBehaviour SquadSlotBehaviour { get => squadSlotBehaviour; set => squadSlotBehaviour = value; }
    public CardMenuBehaviour CardMenuBehaviour { get => cardMenuBehaviour; set => cardMenuBehaviour = value; }
    

    // Start is called before the first frame update
    void Start()
    {

        Role[] roles = squadSlotBehaviour.SquadSlot.FUTCardInteractable.FUTCard.Role.ChangeableRoles;
        for (int i = 0; i < roles.Length; i++)
        {
            // SetParent keeps the world transform by default, so scale and local position are
            // reset afterwards to place the prefab inside the group's layout.
            GameObject toggle = Instantiate(Resources.Load("Prefabs/ToggleRole")) as GameObject;
            toggle.transform.SetParent(transform.Find("RoleToggleGroup"));
            toggle.transform.localScale = new Vector3(1, 1, 1);
            toggle.transform.localPosition = new Vector3(0, 0, 0);

            toggle.transform.Find("Label").GetComponent<Text>().text = roles[i].Name;

            // Roles are the single instances from Role.list, so reference equality marks the role
            // currently set.
            if (squadSlotBehaviour.SquadSlot.FUTCardInteractable.Role == roles[i])
            {
                toggle.GetComponent<Toggle>().isOn = true;
            }
            else
            {
                toggle.GetComponent<Toggle>().isOn = false;
            }

            // Added after isOn is set, so setting the initial state does not run the handler. Only
            // a toggle turning on acts, so the off event from the previously chosen toggle is
            // ignored.
            toggle.GetComponent<Toggle>().onValueChanged.AddListener(delegate
            {
                if (toggle.GetComponent<Toggle>().isOn)
                {
                    // The role is found again by the label's text among this card's changeable
                    // roles. The squad slot is updated and the whole squad refreshed before the
                    // card menu's copy is changed.
                    squadSlotBehaviour.SquadSlot.FUTCardInteractable.Role = Array.Find(roles, role => role.Name == toggle.transform.Find("Label").GetComponent<Text>().text);
                    SquadBuilderBehaviour.current.fullRefresh();

                    cardMenuBehaviour.FUTCardNormalBehaviour.FUTCardInteractable.Role = Array.Find(roles, role => role.Name == toggle.transform.Find("Label").GetComponent<Text>().text);
                    cardMenuBehaviour.FUTCardNormalBehaviour.refreshDetails();

                }
            });

            // Joined to the ToggleGroup last, after the initial isOn values, so later clicks
            // switch the other toggles off.
            toggle.GetComponent<Toggle>().group = toggle.transform.parent.GetComponent<ToggleGroup>();
        }
    }

}
