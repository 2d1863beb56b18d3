/*
 * Builds the SBC menu's main screen and decides whether it should open directly on a single group.
 * Start fills six category buttons, each from a fixed index (0 to 5) of
 * SquadBuildingChallengesGroupsClass.list. It then looks for a finished group whose reward has not
 * been handed out; if it finds one, it opens that group and plays the reward message. Failing
 * that, it reopens the group of the challenge stored in returningFrom. Awake publishes the
 * instance in current so that the vertical layout and the message background can reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class SBCMenuBehaviour : MonoBehaviour
{
    //DÉCORATACIÓ DE LA CLASSE:

    public static SquadBuildingChallenge returningFrom = null;
    /// <summary>
    /// Assigned in Awake, which Unity runs before any Start, so the other menu scripts can read it
    /// from their own Start.
    /// </summary>
    public static SBCMenuBehaviour current = null;



    void Awake()
    {
        current = this;
    }
    
    void Start()
    {
        // Each button is tied to a fixed list index, so the list needs at least six entries or
        // this throws an index exception.
        buildButtonBySBCGroupClass(HybridsButton, SquadBuildingChallengesGroupsClass.list[0]);
        buildButtonBySBCGroupClass(CM18SBCsButton, SquadBuildingChallengesGroupsClass.list[1]);
        buildButtonBySBCGroupClass(SpecialsButton, SquadBuildingChallengesGroupsClass.list[2]);
        buildButtonBySBCGroupClass(LeaguesButton, SquadBuildingChallengesGroupsClass.list[3]);
        buildButtonBySBCGroupClass(IconsButton, SquadBuildingChallengesGroupsClass.list[4]);
        buildButtonBySBCGroupClass(WorldCupButton, SquadBuildingChallengesGroupsClass.list[5]);

        

        //Comprova si algun grup s'ha completat sense lliurar la recompensa i aleshores mostra el missatge de grup completat.
        bool groupCompletedFound = false;
        // Only the first finished group is handled because of the break; any other finished group
        // is found on a later Start. A group with no challenges also passes the Exists(...)==false
        // test.
        foreach(SquadBuildingChallengesGroup sbcGroup in SquadBuildingChallengesGroup.list)
        {
            if(!sbcGroup.IsRewardDelivered &&
               sbcGroup.SquadBuildingChallenges.Exists(sbc => !sbc.HasBeenCompleted)==false)
            {
                // The SBCGroup setter rebuilds and activates the vertical layout, so hiding
                // MainLayout leaves the group's challenge list on screen behind the message.
                SBCMenuVerticalLayoutBehaviour.SBCGroup = sbcGroup;
                MainLayout.gameObject.SetActive(false);
                // Cleared here so the return path below cannot override the completed-group view.
                returningFrom = null;
                groupCompletedFound = true;
                // startAnimation grants and saves the reward and marks the group delivered, so the
                // same group does not match this test again.
                MessageBackground.GetComponent<SBCMenuMessageBackgroundBehaviour>().startAnimation();
                break;
            }
        }
        // The return path runs only when no completed-group message was opened above.
        if(returningFrom!=null && !groupCompletedFound)
        {
            SBCMenuVerticalLayoutBehaviour.SBCGroup = returningFrom.SBCGroup;
            MainLayout.gameObject.SetActive(false);
            returningFrom = null;
        }

        enabled = false;
    }



    //TRANSFORM-REFERENCES:

    public Transform Canvas
    {
        // These properties repeat the name lookup on every access and cache nothing. A renamed
        // child makes Find return null, and the chained Find or GetComponent then throws.
        get
        {
            return transform.Find("Canvas");
        }
    }

    public Transform MainLayout
    {
        get
        {
            return Canvas.Find("MainLayout");
        }
    }
    
    public Transform VerticalLayout
    {
        get
        {
            return Canvas.Find("VerticalLayout");
        }
    }
    
    public Transform MessageBackground
    {
        get
        {
            return Canvas.Find("MessageBackground");
        }
    }
    
    public Transform HybridsButton
    {
        get
        {
            return MainLayout.Find("HybridsButton");
        }
    }
    
    public Transform CM18SBCsButton
    {
        get
        {
            return MainLayout.Find("CM18SBCsButton");
        }
    }
    
    public Transform SpecialsButton
    {
        get
        {
            return MainLayout.Find("SpecialsButton");
        }
    }
    
    public Transform LeaguesButton
    {
        get
        {
            return MainLayout.Find("LeaguesButton");
        }
    }
    
    public Transform IconsButton
    {
        get
        {
            return MainLayout.Find("IconsButton");
        }
    }
    
    public Transform WorldCupButton
    {
        get
        {
            return MainLayout.Find("WorldCupButton");
        }
    }



    //COMPONENT-REFERENCES:

    public SBCMenuVerticalLayoutBehaviour SBCMenuVerticalLayoutBehaviour
    {
        get
        {
            return VerticalLayout.GetComponent<SBCMenuVerticalLayoutBehaviour>();
        }
    }



    //METHODS:

    public void returnToMainLayout()
    {
        // Only shows the main buttons again; goBack hides the vertical layout itself.
        MainLayout.gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes the upper-cased class name, then either shows up to three group images and wires the
    /// click, or shows the coming-soon text and disables the button when the class has no groups.
    /// </summary>
    public void buildButtonBySBCGroupClass(Transform buttonTransform, SquadBuildingChallengesGroupsClass sbcGroupClass)
    {
        buttonTransform.Find("Name").GetComponent<Text>().text = sbcGroupClass.Name.ToUpper();
        Transform layout = buttonTransform.Find("Layout");
        List<SquadBuildingChallengesGroup> sbcGroups = sbcGroupClass.SBCGroups;
        
        if(sbcGroups.Count>0)
        {
            layout.Find("ComingSoonText").gameObject.SetActive(false);
            layout.Find("SBCGroupsImages").gameObject.SetActive(true);

            int offSet = 0;
            if(sbcGroups.Count==2) //D'aquesta manera si només hi ha 2 grups disponibles, aleshores no es mostrarà la primera de les 
                                   //3 imatges per omplir el botó, aleshores les dos restants es posaran una a la de dalt i l'altre abaix.
            {
                offSet = 1;
            }
            
            for(int i=0; i<3; i++)
            {
                int groupIndex = (sbcGroups.Count-1)-i+offSet; //D'aquesta manera els més nous s'ensenyen els primers (de dalt a baix), recorrent la llista de la dreta a l'esquerra.
                
                // Worked cases: with 5 groups the slots get indices 4, 3 and 2. With 2 groups slot
                // 0 is hidden and slots 1 and 2 get 1 and 0. With 1 group slot 0 gets 0, and slots
                // 1 and 2 (indices -1 and -2) are hidden.
                if(i>=offSet && groupIndex>=0)
                {
                    // The coroutine runs on this root component, not on the button, so hiding
                    // MainLayout does not stop the image loading.
                    StartCoroutine(sbcGroups[groupIndex].setImageToImageComponent
                    (
                    layout.Find("SBCGroupsImages").Find("SBCGroup"+i).GetComponent<Image>()
                    ));
                }
                else
                {
                    layout.Find("SBCGroupsImages").Find("SBCGroup"+i).gameObject.SetActive(false);
                }
            }
            
            // AddListener appends, and Start calls this only once per button. Setting
            // SBCGroupsClass rebuilds and activates the vertical layout with that class's groups.
            buttonTransform.GetComponent<Button>().onClick.AddListener
            ( 
            () =>
            {
                SBCMenuVerticalLayoutBehaviour.SBCGroupsClass = sbcGroupClass;
                MainLayout.gameObject.SetActive(false);
            }
            );
        }
        else
        {
            layout.Find("ComingSoonText").gameObject.SetActive(true);
            layout.Find("SBCGroupsImages").gameObject.SetActive(false);
            // With no groups the button stays visible but cannot be clicked.
            buttonTransform.GetComponent<Button>().interactable = false;
        }
    }
}
