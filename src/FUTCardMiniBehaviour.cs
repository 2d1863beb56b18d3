/*
 * Draws the compact version of a player card from a FUTCardInteractable. That value comes from the
 * attached SquadSlot when one is set, and otherwise from the value assigned directly. Assigning
 * either property redraws the card at once, but only while the object is active. refresh starts
 * coroutines that load the badge, nation and player images, picks which card design to show, and
 * then calls refreshDetails. refreshDetails paints the sprite, name, role, chemistry style and
 * overall in that design's colours, reading the design that refresh last stored in card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FUTCardMiniBehaviour : FUTCardInteractableBehaviour
{
    /// <summary>
    /// Each accessor searches the children by name on every use, so the prefab needs children with
    /// exactly these names. If a child is missing, Find returns null and the GetComponent call
    /// throws.
    /// </summary>
    private Image Player { get { return transform.Find("Player").GetComponent<Image>(); } }
    private Text Overall { get { return transform.Find("Overall").GetComponent<Text>(); } }
    private Text Role { get { return transform.Find("Role").GetComponent<Text>(); } }
    private Image Badge { get { return transform.Find("Badge").GetComponent<Image>(); } }
    private Image Nationality { get { return transform.Find("Nationality").GetComponent<Image>(); } }
    private Text Name { get { return transform.Find("Name").GetComponent<Text>(); } }
    private Image ChemistryImage { get { return transform.Find("ChemistryStyle").Find("ChemistryImage").GetComponent<Image>(); } }
    private Text ChemistryName { get { return transform.Find("ChemistryStyle").Find("ChemistryName").GetComponent<Text>(); } }

    public SquadSlot SquadSlot
    {
        get
        {
            return squadSlot;
        }
        set
        {
            squadSlot = value;

            // While the object is inactive, the value is only stored, because Unity cannot start
            // coroutines on an inactive object.
            if (gameObject.activeSelf)
            {
                refresh();
            }
        }
    }
    public FUTCardInteractable FUTCardInteractable
    {
        get
        {
            // Once a slot is attached, the slot decides which card is shown and the directly
            // assigned value is ignored.
            if (squadSlot != null)
            {
                return squadSlot.FUTCardInteractable;
            }
            return futCardInteractable;
        }
        set
        {
            futCardInteractable = value;

            if (gameObject.activeSelf)
            {
                refresh();
            }
        }
    }

    public void refresh()
    {
        if (FUTCardInteractable.FUTCard != null)
        {
            FUTCard futCard = FUTCardInteractable.FUTCard;

            StartCoroutine(futCard.Club.setImageToImageComponent(Badge));
            StartCoroutine(futCard.PlayerBio.Nation.setImageToImageComponent(Nationality));

            // The card's own design is used if its id is among the saved owned card ids, or if,
            // outside the "MyCards" scene, the card has no squad or sits in a Draft squad. For
            // example, an unowned card viewed in the MyCards scene gets the fixed entry at index 6
            // of Card.list.
            if (Initializer.savedData.myFutCardsIds.itemExistsInList(FUTCardInteractable.FUTCard.Id) || (SceneManager.GetActiveScene().name != "MyCards" && (FUTCardInteractable.Squad == null || FUTCardInteractable.Squad.SquadType == Squad.SquadTypes.Draft)))
            {
                card = FUTCardInteractable.FUTCard.Card;
            }
            else
            {
                card = Card.list[6];
            }

            // The player image and its Shadow are both tinted with the chosen design's player
            // colour before the picture loads.
            Player.gameObject.SetActive(true);
            Player.color = card.PlayerImageColor;
            Player.gameObject.GetComponent<Shadow>().effectColor = card.PlayerImageColor;
            StartCoroutine(futCard.setImageToImageComponent(Player, true));
        }

        // This runs even without a FUTCard, but refreshDetails checks the same condition and then
        // paints nothing.
        refreshDetails();
    }

    public void refreshDetails()
    {
        if (FUTCardInteractable.FUTCard != null)
        {
            GetComponent<Image>().sprite = card.SpriteMini;
            Badge.color = new Color(1, 1, 1, 1);
            Name.color = card.NameTextColor;
            Name.text = FUTCardInteractable.FUTCard.PlayerBio.CardName;
            // The mini view sets size and style explicitly for both fonts: 76 Normal for World Cup
            // designs, 88 BoldAndItalic for others.
            if (card.IsWorldCupCard)
            {
                Name.font = Initializer.dusha;
                Name.fontSize = 76;
                Name.fontStyle = FontStyle.Normal;
            }
            else
            {
                Name.font = Initializer.dinProCondMed;
                Name.fontSize = 88;
                Name.fontStyle = FontStyle.BoldAndItalic;
            }
            Role.color = card.LateralStripTextColor;
            Role.text = FUTCardInteractable.Role.Name;

            ChemistryStyle chemistryStyle = FUTCardInteractable.ChemistryStyle;
            // Without a chemistry style, both the icon and its label are hidden so values from an
            // earlier card do not remain.
            if (chemistryStyle != null)
            {
                ChemistryImage.enabled = true;
                ChemistryName.enabled = true;
                ChemistryImage.sprite = chemistryStyle.Sprite;
                ChemistryImage.color = card.AttributesTextColor;
                ChemistryName.text = chemistryStyle.Name.ToUpper();
                ChemistryName.color = card.AttributesTextColor;
            }
            else
            {
                ChemistryImage.enabled = false;
                ChemistryName.enabled = false;
            }

            Overall.color = card.LateralStripTextColor;
            // Mathf.RoundToInt sends halves to the even neighbour, so 84.5 shows as 84 and 84.6 as
            // 85.
            Overall.text = Mathf.RoundToInt(FUTCardInteractable.Overall).ToString();
        }
    }
}
