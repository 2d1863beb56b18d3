/*
 * Draws a SquadLink as a thin bar between the pitch positions of its two slots and colours it by
 * the link's value. Assigning SquadLink runs refresh, and refresh also recalculates the link
 * itself. Start resets the scale and disables the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadLinkBehaviour : MonoBehaviour
{
    private SquadLink squadLink;

    public SquadLink SquadLink
    {
        get {  return squadLink; }
        set
        {
            squadLink = value;
            refresh();
        }
    }

    void Start()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
        enabled = false;
    }

    public void refresh ()
    {
        SquadSlot[] squadSlots = squadLink.SquadSlots;
        // Formation positions are scaled to pitch units by
        // StandardSquadBuilderBehaviour.pitchMultipliers.
        Vector2 pos1 = new Vector2(squadSlots[0].FormationSlot.Position.x * StandardSquadBuilderBehaviour.pitchMultipliers.x, squadSlots[0].FormationSlot.Position.y * StandardSquadBuilderBehaviour.pitchMultipliers.y);
        Vector2 pos2 = new Vector2(squadSlots[1].FormationSlot.Position.x * StandardSquadBuilderBehaviour.pitchMultipliers.x, squadSlots[1].FormationSlot.Position.y * StandardSquadBuilderBehaviour.pitchMultipliers.y);

        // The bar is centred on the midpoint of the two slots and shifted 84 units down.
        transform.localPosition = new Vector3((pos1.x + pos2.x) / 2, (pos1.y + pos2.y) / 2 - 84f, 0f);
        // The bar is as long as the distance between the slots and 8 units thick.
        GetComponent<RectTransform>().sizeDelta = new Vector2(Vector2.Distance(pos1, pos2), 8f);
        // This is the angle from the vertical, computed as atan(dx/dy). For example, dx = 0 gives
        // 0, rotated to 90 for a vertical bar. dx = dy gives 45. dy = 0 divides to infinity, which
        // gives ±90 and a horizontal bar.
        float degAngle = Mathf.Atan((pos2.x - pos1.x) / (pos2.y - pos1.y)) / Mathf.PI * 180f;
        transform.localEulerAngles = new Vector3(0f, 0f, 90f - degAngle);
        // The link is refreshed before its value is read, so the colour reflects the current
        // cards.
        squadLink.refresh();
        Image image = GetComponent<Image>();
        // Values from 0 to 3 run from red through orange to bright green. Any other value leaves
        // the colour unchanged.
        switch (squadLink.LinkValue)
        {
            case 0:
                image.color = new Color (0.75f, 0f, 0f);
                break;
            case 1:
                image.color = new Color(0.75f, 0.5f, 0f);
                break;
            case 2:
                image.color = new Color(0f, 0.75f, 0f);
                break;
            case 3:
                image.color = new Color(0f, 1f, 0f);
                break;
        }
    }
}
