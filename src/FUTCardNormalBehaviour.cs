/*
 * Draws the full-size player card used in squads, with six stats in two columns. As in the mini
 * view, the shown data comes from an attached SquadSlot when one is set, otherwise from the
 * directly assigned FUTCardInteractable. Assigning either property redraws only while the object
 * is active. refresh starts the image coroutines, stores the chosen design in card and calls
 * refreshDetails. refreshDetails paints sprite, name, stats, role, chemistry style and overall
 * from that stored design, so calling it alone reuses whatever design refresh chose last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FUTCardNormalBehaviour : FUTCardInteractableBehaviour
{
    /// <summary>
    /// Each accessor runs a name lookup on every use; a missing child makes the GetComponent call
    /// throw.
    /// </summary>
    private Image Player { get { return transform.Find("Player").GetComponent<Image>(); } }
    private Text Overall { get { return transform.Find("Overall").GetComponent<Text>(); } }
    private Text Role { get { return transform.Find("Role").GetComponent<Text>(); } }
    private Image Badge { get { return transform.Find("Badge").GetComponent<Image>(); } }
    private Image Nationality { get { return transform.Find("Nationality").GetComponent<Image>(); } }
    private Image ChemistryImage { get { return transform.Find("ChemistryStyle").Find("ChemistryImage").GetComponent<Image>(); } }
    private Text ChemistryName { get { return transform.Find("ChemistryStyle").Find("ChemistryName").GetComponent<Text>(); } }
    private Text Name { get { return transform.Find("Name").GetComponent<Text>(); } }
    private Text LeftStatsNames { get { return transform.Find("LeftStatsNames").GetComponent<Text>(); } }
    private Text RightStatsNames { get { return transform.Find("RightStatsNames").GetComponent<Text>(); } }
    private Text LeftStatsValues { get { return transform.Find("LeftStatsValues").GetComponent<Text>(); } }
    private Text RightStatsValues { get { return transform.Find("RightStatsValues").GetComponent<Text>(); } }

    public SquadSlot SquadSlot
    {
        get
        {
            return squadSlot;
        }
        set
        {
            squadSlot = value;

            // Skipping the redraw while inactive avoids starting coroutines on an inactive object;
            // the new value shows on the next refresh.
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
            // An attached slot overrides the directly set value in this getter.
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

    void Start()
    {

    }

    void refresh()
    {
        if (FUTCardInteractable.FUTCard != null)
        {
            FUTCard futCard = FUTCardInteractable.FUTCard;

            StartCoroutine(futCard.Club.setImageToImageComponent(Badge));
            StartCoroutine(futCard.PlayerBio.Nation.setImageToImageComponent(Nationality));

            // A card counts as visible in its real design if its id is saved as owned, or if it is
            // shown outside "MyCards" with no squad or in a Draft squad. In every other case, such
            // as an unowned card in a non-draft squad on another screen, the entry at index 6 of
            // Card.list is used.
            if (Initializer.savedData.myFutCardsIds.itemExistsInList(FUTCardInteractable.FUTCard.Id) || (SceneManager.GetActiveScene().name != "MyCards" && (FUTCardInteractable.Squad == null || FUTCardInteractable.Squad.SquadType == Squad.SquadTypes.Draft)))
            {
                card = FUTCardInteractable.FUTCard.Card;
            }
            else
            {
                card = Card.list[6];
            }

            // The image and its Shadow are both tinted with the chosen design's colour, which can
            // differ from the card's own design.
            Player.gameObject.SetActive(true);
            Player.color = card.PlayerImageColor;
            Player.gameObject.GetComponent<Shadow>().effectColor = card.PlayerImageColor;
            StartCoroutine(futCard.setImageToImageComponent(Player, true));
        }

        refreshDetails();
    }

    public void refreshDetails()
    {
        if (FUTCardInteractable.FUTCard != null)
        {
            GetComponent<Image>().sprite = card.SpriteNormal;
            Badge.color = new Color(1, 1, 1, 1);
            Name.color = card.NameTextColor;
            Name.text = FUTCardInteractable.FUTCard.PlayerBio.CardName;
            // Font sizes differ from the mini view: 72 for World Cup designs, 80 otherwise, both
            // in Normal style.
            if (card.IsWorldCupCard)
            {
                Name.font = Initializer.dusha;
                Name.fontSize = 72;
                Name.fontStyle = FontStyle.Normal;
            }
            else
            {
                Name.font = Initializer.dinProCondMedIta;
                Name.fontSize = 80;
                Name.fontStyle = FontStyle.Normal;
            }
            // Both arrays need six entries, split three per column with one value per line. For
            // example, names {"PAC","SHO","PAS","DRI","DEF","PHY"} give a right column of
            // "DRI\nDEF\nPHY". Names come from the card's own role while values come from the
            // interactable.
            int[] attrs = FUTCardInteractable.Attributes;
            string[] attrsNames = FUTCardInteractable.FUTCard.Role.AttributesShortNames;

            LeftStatsValues.color = card.AttributesTextColor;
            RightStatsValues.color = card.AttributesTextColor;
            LeftStatsValues.text = attrs[0] + "\n" + attrs[1] + "\n" + attrs[2];
            RightStatsValues.text = attrs[3] + "\n" + attrs[4] + "\n" + attrs[5];

            LeftStatsNames.color = card.AttributesTextColor;
            RightStatsNames.color = card.AttributesTextColor;
            LeftStatsNames.text = attrsNames[0] + "\n" + attrsNames[1] + "\n" + attrsNames[2];
            RightStatsNames.text = attrsNames[3] + "\n" + attrsNames[4] + "\n" + attrsNames[5];

            Role.color = card.LateralStripTextColor;
            Role.text = FUTCardInteractable.Role.Name;

            ChemistryStyle chemistryStyle = FUTCardInteractable.ChemistryStyle;
            // A missing chemistry style hides both parts, so earlier text and icons do not linger.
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
            // The overall is rounded to the nearest integer with halves going to even, so 79.5
            // becomes 80 and 80.5 becomes 80.
            Overall.text = Mathf.RoundToInt(FUTCardInteractable.Overall).ToString();
        }
    }
}
