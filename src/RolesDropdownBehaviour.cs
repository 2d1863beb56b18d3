/*
 * Fills a dropdown with the roles a viewed card may take and writes the picked role to
 * CardViewerMenu.Role. refresh moves the selection back to match CardViewerMenu.Role.
 */
using System.Collections.Generic;
using UnityEngine;using UnityEngine.UI;
using UnityEngine.Events;

public class RolesDropdownBehaviour : MonoBehaviour
{
    public Dropdown dropdown;
   
    void Awake()
    {        
        dropdown = this.GetComponent<Dropdown>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Goalkeeper cards offer only GK. Other cards get every other role in list order, so
        // option i is Role.list[i + 1].
        if (CardViewerMenu.FUTCardInteractable.FUTCard.IsGoalkeeper)
        {
            dropdown.AddOptions(new List<Dropdown.OptionData>
                {
                    new Dropdown.OptionData(Role.list[0].Name),                    
                }
            );
        }
        else
        {
            for (int i = 1; i < Role.list.Length; i++)
            {
                dropdown.AddOptions(new List<Dropdown.OptionData>
                {
                    new Dropdown.OptionData(Role.list[i].Name),
                }
                );
            }
        }



        // Looks the role up by caption text rather than by index, so the same lookup works for
        // both option lists.
        dropdown.onValueChanged.AddListener(delegate
        {
            CardViewerMenu.Role = Role.getRoleByString(dropdown.captionText.text);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void refresh()
    {
        // If the current role's name is not among the options, FindIndex returns -1.
        dropdown.value = dropdown.options.FindIndex(option => option.text == CardViewerMenu.Role.Name);
    }
}
