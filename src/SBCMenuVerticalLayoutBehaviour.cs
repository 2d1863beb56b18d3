/*
 * Fills the scrolling list with either the groups of one class or the challenges of one group. The
 * SBCGroupsClass and SBCGroup setters clear each other and rebuild the list, so only one mode is
 * active at a time. Escape, or the static escapeInstruction, steps back: from a group to its
 * class, and from a class to the main layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SBCMenuVerticalLayoutBehaviour : MonoBehaviour
{
    //TRANSFORM-REFERENCES:

    public Transform TitleBackground
    {
        get
        {
            return transform.Find("TitleBackground");
        }
    }

    public Transform TitleText
    {
        get
        {
            return TitleBackground.Find("Text");
        }
    }
    
    public Transform SBCsScrollRect
    {
        get
        {
            return transform.Find("SBCsScrollRect");
        }
    }
    
    public Transform Layout
    {
        get
        {
            return SBCsScrollRect.Find("Layout");
        }
    }



    //PROPRIETATS:

    private SquadBuildingChallengesGroupsClass sbcGroupsClass = null;
    /// <summary>
    /// Clearing sbcGroup makes refreshLayout take the class branch.
    /// </summary>
    public SquadBuildingChallengesGroupsClass SBCGroupsClass
    {
        get
        {
            return sbcGroupsClass;
        }
        set
        {
            sbcGroupsClass = value;
            sbcGroup = null;
            refreshLayout();
        }
    }

    private SquadBuildingChallengesGroup sbcGroup = null;
    public SquadBuildingChallengesGroup SBCGroup
    {
        get
        {
            return sbcGroup;
        }
        set
        {
            sbcGroup = value;
            sbcGroupsClass = null;
            refreshLayout();
        }
    }



    //DÉCORATACIÓ DE LA CLASSE:

    void Update()
    {
        // Polled every frame while this object is active.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            escapeInstruction();
        }
    }

    public static void escapeInstruction()
    {
        SBCMenuBehaviour.current.SBCMenuVerticalLayoutBehaviour.goBack();
        // Puts the rebuilt list back at its top.
        SBCMenuBehaviour.current.SBCMenuVerticalLayoutBehaviour.Layout.localPosition = new Vector3(0f,0f,0f);
    }



    //MÈTODES:

    private void goBack()
    {
        // From a group it goes back to the class that owns it; from a class it closes this view
        // and shows the main buttons.
        if(SBCGroup!=null)
        {
            SBCGroupsClass = SBCGroup.SBCGroupsClass;
        }
        else
        {
            SBCMenuBehaviour.current.returnToMainLayout();
            MenuBehaviour.setBackButtonActive(false);
            gameObject.SetActive(false);
        }
    }
    
    private void refreshLayout()
    {
        // Every rebuild shows this view and the back button, whichever setter called it.
        gameObject.SetActive(true);
        MenuBehaviour.setBackButtonActive(true);
        
        foreach(Transform child in Layout)
        {
            // Destroy is deferred to the end of the frame, so the old elements are still children
            // while the new ones are added.
            Destroy(child.gameObject);
        }

        if(SBCGroup!=null)
        {
            TitleText.GetComponent<Text>().text = SBCGroup.Name.ToUpper();
            List<SquadBuildingChallenge> sbcs = SBCGroup.SquadBuildingChallenges;

            foreach(SquadBuildingChallenge sbc in sbcs)
            {
                Transform SBCElement = Instantiate(Resources.Load<GameObject>("Prefabs/SBCMenu/SBCElement")).transform;

                // SetParent keeps world position by default, so the local scale and position are
                // reset right after.
                SBCElement.SetParent(Layout);
                SBCElement.localScale = new Vector3(1f, 1f, 1f);
                SBCElement.localPosition = new Vector3(0f, 0f, 0f);

                // Each element gets its owning layout before its data is assigned.
                SBCElement.GetComponent<SBCElementBehaviour>().LayoutBehaviour = this;
                SBCElement.GetComponent<SBCElementBehaviour>().SBC = sbc;
            }
        }
        else
        {
            TitleText.GetComponent<Text>().text = sbcGroupsClass.Name.ToUpper();
            List<SquadBuildingChallengesGroup> sbcGroups = sbcGroupsClass.SBCGroups;

            for(int i=sbcGroups.Count-1; i>=0; i--) //Com més recent, més amunt.
            {
                SquadBuildingChallengesGroup sbcGroup = sbcGroups[i];
            
                Transform SBCElement = Instantiate(Resources.Load<GameObject>("Prefabs/SBCMenu/SBCElement")).transform;

                SBCElement.SetParent(Layout);
                SBCElement.localScale = new Vector3(1f, 1f, 1f);
                SBCElement.localPosition = new Vector3(0f, 0f, 0f);

                SBCElement.GetComponent<SBCElementBehaviour>().LayoutBehaviour = this;
                SBCElement.GetComponent<SBCElementBehaviour>().SBCGroup = sbcGroup;
            }
        }
    }
}
