/*
 * Runs the card viewer scene. The card, its chemistry style, its role and its chemistry values
 * live in static fields, so another scene can set them before this one loads and the scene's other
 * behaviours can read them. Awake caches the dropdown, stats and bio behaviours. Start sizes a
 * horizontal strip of maxPages pages to the canvas, resets style and role, and hooks up the
 * chemistry sliders. Setting Page, or starting a phase, changes a target that Update eases the
 * strip or the two vertical panels toward each frame. Escape returns to the squad builder or the
 * player search, depending on whether a squad slot was given.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CardViewerMenu : MonoBehaviour
{
    public static CardViewerMenu current;
    private static GameObject cardGameObject;
    private static ChemistryStyleDropdownBehaviour chemistryStyleDropdownBehaviour;
    private static RolesDropdownBehaviour rolesDropdownBehaviour;
    private static StatsScrollRectBehaviour statsScrollRectBehaviour;
    private static PlayerBioRectBehaviour playerBioRectBehaviour;
    private static FUTCardInteractable futCardInteractable;
    private static Card card;
    private static SquadSlot squadSlot;
    private static int maxPages = 4;

    private static int page;
    private static float pageWidth;
    /// <summary>
    /// xPosition is the strip's resting offset; asyncXPosition is the remaining slide distance that
    /// Update shrinks to zero.
    /// </summary>
    private static float xPosition;
    private static float asyncXPosition;

    private static RectTransform menusLayout;

    private GameObject chemistryRect;

    private GameObject statsScrollRect;

    public static bool isPhaseActive;
    public static bool isChemistryQuadActive;
    /// <summary>
    /// Counts down from 2 * maxSinglePathPhase to 0 during a panel swap: above maxSinglePathPhase
    /// the outgoing panel moves, below it the incoming one.
    /// </summary>
    public static float pathPhase;
    public static float maxSinglePathPhase = 2f;
    /// <summary>
    /// Distance a panel travels between its shown height and its hidden one.
    /// </summary>
    private static float yOutPosition = 410f;

    private static float xHalfPosition;

    public static ChemistryStyleDropdownBehaviour ChemistryStyleDropdownBehaviour { get { return chemistryStyleDropdownBehaviour; } }
    public static RolesDropdownBehaviour RolesDropdownBehaviour { get { return rolesDropdownBehaviour; } }
    public static StatsScrollRectBehaviour StatsScrollRectBehaviour { get { return statsScrollRectBehaviour; } }
    public static PlayerBioRectBehaviour PlayerBioRectBehaviour { get { return playerBioRectBehaviour; } }
    public static FUTCardNormalBehaviour FUTCardNormalBehaviour { get { return GameObject.Find("Main Camera").transform.Find("Canvas").Find("CardNormal").GetComponent<FUTCardNormalBehaviour>(); } }
    public static FUTCardInteractable FUTCardInteractable { get { return futCardInteractable; } set { futCardInteractable = value; } }
    public static Card Card { get { return card;} set {card = value;} }
    public static SquadSlot SquadSlot { get { return squadSlot; } set { 
        squadSlot = value;

        if (squadSlot != null) {
            // Builds a new interactable from the slot's card, so the style, role and chemistry set
            // in the viewer go to that new object rather than the slot's own; a null slot clears
            // it.
            futCardInteractable = new FUTCardInteractable(null, squadSlot.FUTCardInteractable.FUTCard);
        } else {
            futCardInteractable = null;
        }
    }}
    public static ChemistryStyle ChemistryStyle { get { return futCardInteractable.ChemistryStyle; } set {
        futCardInteractable.ChemistryStyle = value;
        FUTCardNormalBehaviour.refreshDetails();
        StatsScrollRectBehaviour.refresh();
    }}
    public static Role Role { get { 
        // With no chemistry style chosen, the card's own role is reported.
        if (ChemistryStyle != null) {
            return futCardInteractable.Role;
        } else {
            return futCardInteractable.FUTCard.Role;
        }
    } set {
        futCardInteractable.Role = value;
        FUTCardNormalBehaviour.refreshDetails();
        StatsScrollRectBehaviour.refresh();
    }}
    public static int TeamChemistry { get { return futCardInteractable.TeamChemistry; } set {
        futCardInteractable.TeamChemistry = value;

        if (FUTCardNormalBehaviour != null)
            FUTCardNormalBehaviour.refreshDetails();
        StatsScrollRectBehaviour.refresh();
    }}
    public static int PlayerChemistry { get { return futCardInteractable.PlayerChemistry; } set {
        futCardInteractable.PlayerChemistry = value;

        if (FUTCardNormalBehaviour != null)
            FUTCardNormalBehaviour.refreshDetails();
        StatsScrollRectBehaviour.refresh();
    }}
    public static float ChemistryValue { get { return ChemistryStyle.chemistriesToChemistryValue(TeamChemistry, PlayerChemistry); } }
    public static int Page { get {
        return page;
    } set {
        if (page != value) {
            // Only values from 0 to maxPages - 1 are accepted; others are ignored. Moving from
            // page 0 to 1 with a page width of 1080 sets xPosition to -1080 and asyncXPosition to
            // +1080, so the strip first stays put and then slides as Update drains the offset.
            if (value == Mathf.Max(0, Mathf.Min(maxPages-1, value))) {
                int delta = value - page;
                xPosition -= pageWidth * delta;
                asyncXPosition += pageWidth * delta;
                page = value;
            }
        }
    } }
    
    void Awake() {
        // Unity runs every Awake in the scene before any Start, so the static accessors filled
        // here can be used by other behaviours from their own Start.
        current = this;
        chemistryStyleDropdownBehaviour = GameObject.Find("ChemistryStylesDropdown").GetComponent<ChemistryStyleDropdownBehaviour>();
        rolesDropdownBehaviour = GameObject.Find("RolesDropdown").GetComponent<RolesDropdownBehaviour>();
        statsScrollRectBehaviour = GameObject.Find("StatsScrollRect").GetComponent<StatsScrollRectBehaviour>();
        playerBioRectBehaviour = GameObject.Find("PlayerBioRect").GetComponent<PlayerBioRectBehaviour>();
    }

    // Start is called before the first frame update
    void Start()
    {
        chemistryRect = GameObject.Find("ChemistryRect");
        statsScrollRect = GameObject.Find("StatsScrollRect");
        menusLayout = GameObject.Find("MenusLayout").GetComponent<RectTransform>();
        Vector2 canvasSize = GameObject.Find("Main Camera").transform.Find("Canvas").GetComponent<RectTransform>().rect.size;
        // The strip is made as wide as maxPages canvases.
        menusLayout.sizeDelta = new Vector2(canvasSize.x * maxPages, menusLayout.sizeDelta.y);
        xHalfPosition = canvasSize.x * 0.5f;

        page = 0;
        // With one child per page, this equals the canvas width.
        pageWidth = menusLayout.rect.size.x / menusLayout.transform.childCount;
        xPosition = 0;
        asyncXPosition = 0;

        // futCardInteractable must already be set, through SquadSlot or FUTCardInteractable,
        // before this runs.
        futCardInteractable.ChemistryStyle = null;
        futCardInteractable.Role = futCardInteractable.FUTCard.Role;

        isChemistryQuadActive = false;

        refreshCard();

        playerBioRectBehaviour.refresh();

        // The chemistry sliders, dragged or set by a best-combination label, reach the card.
        GameObject.Find("TeamChemistrySlider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value) { TeamChemistry = (int)value; });
        GameObject.Find("PlayerChemistrySlider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float value) { PlayerChemistry = (int)value; });

        MenuBehaviour.setBackButtonActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            escapeInstruction();
        }
        if (Mathf.Abs(asyncXPosition) > 0) {
            float asyncXPositionSign = Mathf.Sign(asyncXPosition);
            // Each frame removes a sixth of the offset plus one unit, and the offset snaps to zero
            // once it would cross it; 1080 becomes 899 after one frame.
            asyncXPosition -= (asyncXPosition * 1f / 6f) + 1f * asyncXPositionSign;
            if (asyncXPosition * asyncXPositionSign < 0)
                asyncXPosition = 0f;
        }
        Vector3 sliderPosition = menusLayout.localPosition;
        menusLayout.localPosition = new Vector3(-xHalfPosition + xPosition + asyncXPosition, sliderPosition.y, sliderPosition.z);

        if (isPhaseActive) {
            float aSinglePhaseBasePosition = 145f;
            if (pathPhase >= 0) {
                // When showing chemistry, the stats panel drops from 145 to -265 while pathPhase
                // goes from 4 to 2, then the chemistry panel rises from -265 to 145 as pathPhase
                // goes from 2 to 0; the cosine gives the easing. The else branch swaps the two
                // panels.
                if (isChemistryQuadActive) {
                    if (pathPhase > maxSinglePathPhase) {
                        chemistryRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition, 0);
                        statsScrollRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition * Mathf.Cos((pathPhase - maxSinglePathPhase)/(maxSinglePathPhase*2) * Mathf.PI), 0);
                    } else {
                        chemistryRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition * Mathf.Cos((pathPhase - maxSinglePathPhase)/(maxSinglePathPhase*2) * Mathf.PI), 0);
                        statsScrollRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition, 0);
                    }
                } else {
                    if (pathPhase > maxSinglePathPhase) {
                        statsScrollRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition, 0);
                        chemistryRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition * Mathf.Cos((pathPhase - maxSinglePathPhase)/(maxSinglePathPhase*2) * Mathf.PI), 0);
                    } else {
                        statsScrollRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition * Mathf.Cos((pathPhase - maxSinglePathPhase)/(maxSinglePathPhase*2) * Mathf.PI), 0);
                        chemistryRect.GetComponent<RectTransform>().localPosition = new Vector3(0, aSinglePhaseBasePosition - yOutPosition, 0);
                    }
                }
            }

            // At 0.1 per frame, a full swap from 4 takes about 40 frames; a step that lands below
            // zero skips positioning and ends the animation here.
            if (pathPhase > 0) {
                pathPhase -= 0.1f;
            } else {
                pathPhase = 0;
                isPhaseActive = false;
            }
        }
    }

    public static void escapeInstruction() {
        // A null slot means the card was opened from the player search rather than from a squad.
        if (squadSlot == null) {
            SceneManager.LoadScene("PlayerSearch");
        } else {
            SceneManager.LoadScene("SquadBuilder");
        }
    }

    private static void refreshCard() {
        // Also resets the role to the card's own, then refreshes the role list and the stats from
        // it.
        FUTCardNormalBehaviour.FUTCardInteractable = futCardInteractable;
        futCardInteractable.Role = futCardInteractable.FUTCard.Role;
        rolesDropdownBehaviour.refresh();
        statsScrollRectBehaviour.refresh();
    }
}
