/*
 * Drives the collapsible requirements panel of the SBC builder. Start rebuilds the rows from
 * SBCBuilderBehaviour.sbc, refreshes their state, sets the collapsed height, wires both buttons
 * and then disables itself. The requirements button flips isOpen and re-enables the component, so
 * Update animates the height toward the open or closed bound and disables itself again on reaching
 * it. refresh updates the "REQUIREMENTS (n/m)" label and lets Submit be pressed only when every
 * requirement is met. Submitting hides the back button and starts the submission animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequirementsLayoutBehaviour : MonoBehaviour
{
    private bool isOpen;
    /// <summary>
    /// Fixed panel width, reapplied on every height change.
    /// </summary>
    private float xSize = 448;
    public Transform RequirementsButton{
        get{ return transform.Find("RequirementsButton"); }
    }
    public Transform LowerLayout{
        get{ return transform.Find("LowerLayout"); }
    }
    public Transform RequirementsRect{
        get{ return LowerLayout.Find("RequirementsRect"); }
    }
    public Transform RequirementsRectLayout{
        get{ return RequirementsRect.Find("Layout"); }
    }
    public Transform SubmitButton{
        get{ return LowerLayout.Find("SubmitButton"); }
    }
    /// <summary>
    /// Collapsed height is the requirements button alone; the expanded height adds the lower
    /// layout's height. Both are read from the current rects on each access.
    /// </summary>
    public float MinimumSize{
        get{ return RequirementsButton.GetComponent<RectTransform>().rect.size.y; }
    }
    public float MaximumSize{
        get{ return MinimumSize + LowerLayout.GetComponent<RectTransform>().rect.size.y; }
    }

    void Start()
    {
        // Rows must exist before refresh, because refresh walks the layout's children.
        setRequirements();
        refresh();

        
        GetComponent<RectTransform>().sizeDelta = new Vector2(xSize, MinimumSize);


        // Toggling during an animation reverses its direction from the current height.
        RequirementsButton.GetComponent<Button>().onClick.AddListener(() => {
            enabled = true;
            if(isOpen){
                isOpen = false;
            }
            else{
                isOpen = true;
            }
        });
        SubmitButton.GetComponent<Button>().onClick.AddListener(() => {
            MenuBehaviour.setBackButtonActive(false);
            SBCBuilderBehaviour.current.MessageBackground.GetComponent<SBCBuilderMessageBackgroundBehaviour>().startSubmittionAnimation();
        });

        // Update only runs while an open or close animation is in progress.
        enabled = false;
    }
    void Update()
    {
        // The step is per frame, not scaled by time. With a collapsed height of 60 and a lower
        // layout of 300, opening takes 15 frames, and the last frame clamps the height to exactly
        // 360.
        float sizeIncrease = 20;

        if (isOpen)
        {
            GetComponent<RectTransform>().sizeDelta += new Vector2(0, sizeIncrease);
            if (GetComponent<RectTransform>().sizeDelta.y >= MaximumSize)
            {
                GetComponent<RectTransform>().sizeDelta = new Vector2(xSize, MaximumSize);
                enabled = false;
            }
        }
        else
        {
            GetComponent<RectTransform>().sizeDelta -= new Vector2(0, sizeIncrease);
            if (GetComponent<RectTransform>().sizeDelta.y <= MinimumSize)
            {
                GetComponent<RectTransform>().sizeDelta = new Vector2(xSize, MinimumSize);
                enabled = false;
            }
        }
    }


    /// <summary>
    /// Clears the existing rows, then creates one row per requirement in the order of
    /// sbc.Requirements.
    /// </summary>
    public void setRequirements(){
        foreach (Transform childTransform in RequirementsRectLayout)
        {
            GameObject.Destroy(childTransform.gameObject);
        }

        foreach (SquadBuildingChallenge.Requirement requirement in SBCBuilderBehaviour.sbc.Requirements)
        {
            Transform RequirementInstance = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/SBCBuilder/Requirement")).transform;
            RequirementInstance.SetParent(RequirementsRectLayout);
            // SetParent keeps the world transform by default, so the local scale and position are
            // reset to fit the layout.
            RequirementInstance.localScale = new Vector3(1, 1, 1);
            RequirementInstance.localPosition = new Vector3(0, 0, 0);

            RequirementInstance.GetComponent<RequirementBehaviour>().build(requirement);
        }
    }
    public void refresh(){        
        int requirementsSatisfied = 0;
        foreach (Transform childTransform in RequirementsRectLayout)
        {
            RequirementBehaviour requirementBehaviour = childTransform.GetComponent<RequirementBehaviour>(); 
            requirementBehaviour.refresh();
            if(requirementBehaviour.IsSatisfied)
                requirementsSatisfied++;
        }

        // The total comes from the challenge's requirement list, while the satisfied count comes
        // from the rows.
        int requirementsCount = SBCBuilderBehaviour.sbc.Requirements.Count;
        
        Button submitButton = SubmitButton.GetComponent<Button>();

        RequirementsButton.Find("Text").GetComponent<Text>().text = "REQUIREMENTS (" + requirementsSatisfied.ToString() + "/" + requirementsCount.ToString() + ")";
        
        // With 3 of 4 satisfied, the label reads "REQUIREMENTS (3/4)" and Submit stays off; with
        // no requirements, 0 equals 0 and Submit is enabled.
        if(requirementsSatisfied == requirementsCount){
            submitButton.interactable = true;
        }
        else{
            submitButton.interactable = false;
        }
    }
}
