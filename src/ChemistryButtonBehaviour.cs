/*
 * A button that toggles which of the card viewer's two panels is shown and starts CardViewerMenu's
 * swap animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChemistryButtonBehaviour : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            if (CardViewerMenu.isChemistryQuadActive) {
                CardViewerMenu.isChemistryQuadActive = false;
            } else {
                CardViewerMenu.isChemistryQuadActive = true;
            }
            if (CardViewerMenu.pathPhase <= 0) {
                CardViewerMenu.pathPhase = CardViewerMenu.maxSinglePathPhase * 2f;
            } else {
                // Mid-swap, the phase is mirrored so the moving panel reverses from where it is: a
                // phase of 3 becomes 1, the same height on the way back.
                CardViewerMenu.pathPhase = CardViewerMenu.maxSinglePathPhase * 2f - CardViewerMenu.pathPhase;
            }
            CardViewerMenu.isPhaseActive = true;
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
