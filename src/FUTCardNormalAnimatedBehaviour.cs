/*
 * Draws the full-size card during pack opening, including the six stats in two columns. On Start,
 * every direct child is hidden except those whose names contain "NewCardTag". Assigning
 * FUTCardInteractable redraws at once without checking whether the object is active. Unlike the
 * squad card views, this one always uses the card's own design, chosen fresh in refreshDetails.
 * The PackAnimationBehaviour reference is only stored and returned here.
 */
using UnityEngine;
using UnityEngine.UI;

public class FUTCardNormalAnimatedBehaviour : MonoBehaviour
{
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

    private PackAnimationBehaviour packAnimationBehaviour;
    public PackAnimationBehaviour PackAnimationBehaviour
    {
        get
        {
            return packAnimationBehaviour;
        }
        set
        {
            packAnimationBehaviour = value;
        }
    }

    /// <summary>
    /// The setter calls refresh right away, and refresh starts coroutines, so the object must be
    /// active when a value is assigned.
    /// </summary>
    FUTCardInteractable futCardInteractable;
    public FUTCardInteractable FUTCardInteractable
    {
        set
        {
            futCardInteractable = value;
            refresh();
        }
        get
        {
            return futCardInteractable;
        }
    }

    /// <summary>
    /// Start runs once, before the object's first frame. It therefore also hides children already
    /// painted by an assignment made earlier in the same frame.
    /// </summary>
    void Start()
    {
        foreach (Transform child in transform)
        {
            if (!child.gameObject.name.Contains("NewCardTag"))
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    void refresh()
    {
        if (FUTCardInteractable.FUTCard != null)
        {
            FUTCard futCard = FUTCardInteractable.FUTCard;

            StartCoroutine(futCard.Club.setImageToImageComponent(Badge));
            StartCoroutine(futCard.PlayerBio.Nation.setImageToImageComponent(Nationality));
            // Unlike the squad views, the player image gets no tint here; it keeps the prefab's
            // colour.
            StartCoroutine(futCard.setImageToImageComponent(Player, true));
        }

        refreshDetails();
    }

    public void refreshDetails()
    {
        if (FUTCardInteractable.FUTCard != null)
        {
            // The design is read from the card itself every time, with no ownership or scene
            // check.
            Card card = FUTCardInteractable.FUTCard.Card;


            GetComponent<Image>().sprite = card.SpriteNormal;
            Badge.color = new Color(1, 1, 1, 1);
            Name.color = card.NameTextColor;
            Name.text = FUTCardInteractable.FUTCard.PlayerBio.CardName;
            // World Cup designs use their own font, other designs the normal card's. Size and style
            // keep the prefab values.
            if (card.IsWorldCupCard)
            {
                Name.font = Initializer.dusha;
            }
            else
            {
                Name.font = Initializer.dinProCondMedIta;
            }
            // Both arrays need at least six entries. Entries 0–2 fill the left column and 3–5 the
            // right, one per line; for example {90,85,80,88,70,75} gives a left column of
            // "90\n85\n80". The stat names always come from the card's base role, even when the
            // interactable carries another role.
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
            // When the interactable has no role of its own, the role printed on the card is shown
            // instead.
            if (FUTCardInteractable.Role != null)
            {
                Role.text = FUTCardInteractable.Role.Name;
            }
            else
            {
                Role.text = FUTCardInteractable.FUTCard.Role.Name;
            }

            ChemistryStyle chemistryStyle = FUTCardInteractable.ChemistryStyle;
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
            Overall.text = Mathf.RoundToInt(FUTCardInteractable.Overall).ToString();
        }
    }
}
