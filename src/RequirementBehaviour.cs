/*
 * Shows one requirement row of the SBC builder. build stores the requirement, writes its Name into
 * the "Text" child and calls refresh. refresh shows either "Checkmark" or "EmptyCheckmark"
 * according to requirement.IsSatisfied.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementBehaviour : MonoBehaviour
{
    SquadBuildingChallenge.Requirement requirement;



    /// <summary>
    /// Reads back which checkmark is active, so it reflects the last refresh rather than the
    /// requirement's current state.
    /// </summary>
    public bool IsSatisfied{
        get{ return RequirementCheckmark.gameObject.activeSelf; }
    }
    public Transform RequirementEmptyCheckmark{
        get{ return transform.Find("EmptyCheckmark"); }
    }
    public Transform RequirementCheckmark{
        get{ return transform.Find("Checkmark"); }
    }
    public Transform RequirementText{
        get{ return transform.Find("Text"); }
    }


    void Start()
    {

    }
    void Update()
    {
        
    }


    public void build(SquadBuildingChallenge.Requirement requirement){
        this.requirement = requirement;
        RequirementText.GetComponent<Text>().text = requirement.Name;

        refresh();        
    }


    /// <summary>
    /// Must follow build, because requirement is only set there.
    /// </summary>
    public void refresh(){
        if(requirement.IsSatisfied){
            RequirementEmptyCheckmark.gameObject.SetActive(false);
            RequirementCheckmark.gameObject.SetActive(true);
        } 
        else
        {
            RequirementEmptyCheckmark.gameObject.SetActive(true);
            RequirementCheckmark.gameObject.SetActive(false);
        }
            
    }
}
