/*
 * Base component holding a squad slot, card type and interactable, with a check that an actual
 * card is present and a helper for uniform scaling.
 */
using UnityEngine;

public class FUTCardInteractableBehaviour : MonoBehaviour
{
    protected SquadSlot squadSlot;
    protected Card card;
    protected FUTCardInteractable futCardInteractable = new FUTCardInteractable(null, (FUTCard)null);

    public bool futCardInteractableExists()
    {
        if (futCardInteractable != null)
        {
            if (futCardInteractable.FUTCard != null)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void setScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
