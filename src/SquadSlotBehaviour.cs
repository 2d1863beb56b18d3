/*
 * Controls one slot on the pitch or bench and is shared by three builder screens. The static
 * SquadBuildingType picks the active screen from whichever builder's current is non-null. Start
 * attaches four pointer handlers to the Collider child's EventTrigger. Entering the slot marks it
 * hovered, and pressing records the pointer position and starts a click. Exiting either scrolls
 * the bench or begins dragging the card. Releasing opens a search or draft choice for an empty
 * slot or a card menu for a filled one, and ends any drag by swapping with the hovered slot.
 * refresh updates the card visuals and, for the first eleven slots, the position, role and
 * chemistry label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SquadSlotBehaviour : MonoBehaviour
{
    // ENUMS
    public enum SquadBuildingTypes {SquadBuilder, SBCBuilder, DraftBuilder};

    // FIELDS
    private SquadSlot squadSlot;
    /// <summary>
    /// Set on pointer down and cleared on both exit and up. The exit and up handlers only act while
    /// it is set, so the press has to begin on this slot.
    /// </summary>
    private bool isClicking = false;
    /// <summary>
    /// True while the pointer is over the collider. When a drag ends, the release handler scans the
    /// slots for this flag to find the drop target.
    /// </summary>
    private bool isOn = false;
    /// <summary>
    /// The pointer position at press time. The exit handler compares it with the current position
    /// to tell sideways movement from vertical movement.
    /// </summary>
    private Vector2 clickingStart;
    /// <summary>
    /// When set, the next refresh of a visible card does one full refresh instead of a details-only
    /// one, then clears the flag.
    /// </summary>
    protected bool isToFullyRefresh = false;

    // PROPERTIES
    public SquadSlot SquadSlot
    {
        get { return squadSlot; }
        set
        {
            squadSlot = value;
            // The mini card gets the new slot before refresh, so the redrawn card reads the new
            // slot.
            FUTCardMiniBehaviour.SquadSlot = squadSlot;
            refresh();
        }
    }

    public FUTCardMiniBehaviour FUTCardMiniBehaviour
    {
        // Looks up the CardMini child on every access and needs that child to exist.
        get { return transform.Find("CardMini").GetComponent<FUTCardMiniBehaviour>(); }
    }

    public bool IsClicking
    {
        get { return isClicking; }
        set { isClicking = value; }
    }

    public bool IsOn
    {
        get { return isOn; }
    }

    public bool IsToFullyRefresh
    {
        get { return isToFullyRefresh; }
        set { isToFullyRefresh = value; }
    }

    public static SquadBuildingTypes SquadBuildingType
    {
        get
        {
            // SBC is checked before draft, so if both builders are current, SBC wins. With
            // neither, the plain squad builder is assumed.
            if (SBCBuilderBehaviour.current != null)
                return SquadBuildingTypes.SBCBuilder;
            if (DraftBuilderBehaviour.current != null)
                return SquadBuildingTypes.DraftBuilder;
            return SquadBuildingTypes.SquadBuilder;
        }
    }

    void Start()
    {
        // The Collider child must carry an EventTrigger; all four handlers are added to it.
        Transform collider = transform.Find("Collider");
        // ON
        EventTrigger.Entry on = new EventTrigger.Entry();
        on.eventID = EventTriggerType.PointerEnter;
        on.callback.AddListener((eventData) => {
            isOn = true;
        });
        collider.GetComponent<EventTrigger>().triggers.Add(on);

        // PRESSED THE CURSOR
        EventTrigger.Entry pressed = new EventTrigger.Entry();
        pressed.eventID = EventTriggerType.PointerDown;
        pressed.callback.AddListener((eventData) => {
            switch (SquadBuildingType)
            {
                case SquadBuildingTypes.SquadBuilder:
                    // The pointer position comes back as a Vector3, and the cast drops z.
                    clickingStart = (Vector2)SquadBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                    // The bench layout's start position is recorded only when the layout is not
                    // already moving.
                    if (!SquadBuilderBehaviour.current.IsSubstitutesLayoutMoving)
                        SquadBuilderBehaviour.current.setStartSubstitutesLayoutPosition();
                    break;
                case SquadBuildingTypes.SBCBuilder:
                    clickingStart = (Vector2)SBCBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                    break;
                case SquadBuildingTypes.DraftBuilder:
                    clickingStart = (Vector2)DraftBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                    if (!DraftBuilderBehaviour.current.IsSubstitutesLayoutMoving)
                        DraftBuilderBehaviour.current.setStartSubstitutesLayoutPosition();
                    break;
            }
            isClicking = true;
        });
        collider.GetComponent<EventTrigger>().triggers.Add(pressed);

        // LEFT THE SLOT
        EventTrigger.Entry exited = new EventTrigger.Entry();
        exited.eventID = EventTriggerType.PointerExit;
        exited.callback.AddListener((eventData) => {
            Vector3 mousePos = new Vector3();
            switch (SquadBuildingType)
            {
                case SquadBuildingTypes.SquadBuilder:
                    mousePos = SquadBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                    break;
                case SquadBuildingTypes.SBCBuilder:
                    mousePos = SBCBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                    break;
                case SquadBuildingTypes.DraftBuilder:
                    mousePos = DraftBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                    break;
            }
            // Indices from 11 up are bench slots. Leaving mostly sideways, for example after
            // moving (30, 10), scrolls the bench instead of dragging; a tie also counts as
            // sideways. In the SBC builder this branch does nothing.
            if (squadSlot.Index >= 11 && Mathf.Abs(mousePos.x - clickingStart.x) >= Mathf.Abs(mousePos.y - clickingStart.y))
            {
                switch (SquadBuildingType)
                {
                    case SquadBuildingTypes.SquadBuilder:
                        if (!SquadBuilderBehaviour.current.CardMenu.gameObject.activeSelf && isClicking)
                            SquadBuilderBehaviour.current.setIsSubstitutesLayoutMoving(true);
                        break;
                    case SquadBuildingTypes.DraftBuilder:
                        if (!DraftBuilderBehaviour.current.CardMenu.gameObject.activeSelf && isClicking)
                            DraftBuilderBehaviour.current.setIsSubstitutesLayoutMoving(true);
                        break;
                }
            }
            else
            {
                // On the pitch, or when leaving mostly vertically, a drag starts only if the slot
                // holds a card and the press began here.
                if (squadSlot.futCardExists() && isClicking)
                {
                    GameObject cardMini = null;
                    switch (SquadBuildingType)
                    {
                        case SquadBuildingTypes.SquadBuilder:
                            if (!SquadBuilderBehaviour.current.CardMenu.gameObject.activeSelf)
                            {
                                mousePos = SquadBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                                // The builder is marked as grabbing and this slot is remembered as
                                // the drag source, which the release handler uses to swap.
                                SquadBuilderBehaviour.current.IsGrabbing = true;
                                SquadBuilderBehaviour.current.GrabbingFSB = this;
                                cardMini = SquadBuilderBehaviour.current.CardGrabber.transform.Find("CardMini").gameObject;
                                // The substitutes sensor layout is switched on for the drag; the
                                // release handler switches it off again.
                                SquadBuilderBehaviour.current.SubstitutesRect.GetComponent<SubstitutesRectBehaviour>().activateSensorsLayout();
                            }
                            break;
                        case SquadBuildingTypes.SBCBuilder:
                            if (!SBCBuilderBehaviour.current.CardMenu.gameObject.activeSelf)
                            {
                                mousePos = SBCBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                                SBCBuilderBehaviour.current.IsGrabbing = true;
                                SBCBuilderBehaviour.current.GrabbingFSB = this;
                                cardMini = SBCBuilderBehaviour.current.CardGrabber.transform.Find("CardMini").gameObject;
                            }
                            break;
                        case SquadBuildingTypes.DraftBuilder:
                            if (!DraftBuilderBehaviour.current.CardMenu.gameObject.activeSelf)
                            {
                                mousePos = DraftBuilderBehaviour.current.getCurrentMousePosition(new Vector2());
                                DraftBuilderBehaviour.current.IsGrabbing = true;
                                DraftBuilderBehaviour.current.GrabbingFSB = this;
                                cardMini = DraftBuilderBehaviour.current.CardGrabber.transform.Find("CardMini").gameObject;
                                DraftBuilderBehaviour.current.SubstitutesRect.GetComponent<SubstitutesRectBehaviour>().activateSensorsLayout();
                            }
                            break;
                    }
                    // cardMini stays null when the card menu is open, and then nothing is grabbed.
                    if (cardMini != null)
                    {
                        FUTCardMiniBehaviour futCardMiniBehaviour = cardMini.GetComponent<FUTCardMiniBehaviour>();
                        // The grabber's mini card shows this slot's card while the slot hides its
                        // own, so the card appears to follow the pointer.
                        futCardMiniBehaviour.SquadSlot = squadSlot;
                        deactivateCard();
                    }
                }
            }
            // Both flags are always cleared on exit. The later release of this same press
            // therefore skips the click branches and only completes the drag.
            isOn = false;
            isClicking = false;
        });
        collider.GetComponent<EventTrigger>().triggers.Add(exited);

        // RELEASED THE CURSOR
        EventTrigger.Entry released = new EventTrigger.Entry();
        released.eventID = EventTriggerType.PointerUp;
        released.callback.AddListener((eventData) => {
            // An inactive CardMini means the slot shows no card, so a click opens a way to choose
            // one.
            if (!transform.Find("CardMini").gameObject.activeSelf)
            {
                if (isClicking)
                {
                    Transform searchFUTCard = null;
                    switch (SquadBuildingType)
                    {
                        case SquadBuildingTypes.SquadBuilder:
                            searchFUTCard = SquadBuilderBehaviour.current.SearchSquadPlayer;
                            break;
                        case SquadBuildingTypes.SBCBuilder:
                            searchFUTCard = SBCBuilderBehaviour.current.SearchSquadPlayer;
                            break;
                        case SquadBuildingTypes.DraftBuilder:
                            // Finds the draft selection slot bound to this squad slot, makes it
                            // active, extracts its cards and opens the choice rect.
                            DraftMenuBehaviour.draft.ActiveSelectionSlot = DraftMenuBehaviour.draft.SelectionSlots.Find(delegate (Draft.SelectionSlot ss) { return ss.squadSlot == squadSlot; });
                            DraftMenuBehaviour.draft.ActiveSelectionSlot.extractFutCards();
                            DraftBuilderBehaviour.current.FUTCardChoiceRect.GetComponent<DraftFUTCardChoiceRectBehaviour>().open();
                            break;
                    }
                    // The draft screen has already opened its own chooser; the search screen
                    // serves only the other two builders.
                    if (SquadBuildingType != SquadBuildingTypes.DraftBuilder)
                    {
                        ParametricSearcherAsRectBehaviour psarb = searchFUTCard.Find("ParametricSearcherAsRect").GetComponent<ParametricSearcherAsRectBehaviour>();
                        // The search is reset to the full card collection on every open.
                        psarb.ParametricSearcher.ReferenceFUTCardCollection = Initializer.futCardsCollection;
                        psarb.restart();
                        // The search is given this slot so the chosen card can be placed in it.
                        searchFUTCard.GetComponent<SearchSquadPlayerBehaviour>().SquadSlotBehaviour = this;
                        searchFUTCard.GetComponent<SearchSquadPlayerBehaviour>().open();
                    }                         
                }
            }
            else
            {
                if (isClicking)
                {
                    switch (SquadBuildingType)
                    {
                        case SquadBuildingTypes.SquadBuilder:
                            // For a filled slot the card menu opens only when no drag is in
                            // progress.
                            if (!SquadBuilderBehaviour.current.IsGrabbing)
                            {
                                GameObject cardMenu = SquadBuilderBehaviour.current.CardMenu.gameObject;
                                cardMenu.SetActive(true);
                                // The menu gets a CardMenuBehaviour that points back at this slot,
                                // and its full-size card is bound to the slot.
                                cardMenu.AddComponent<CardMenuBehaviour>().FSB = this;
                                GameObject cardNormal = cardMenu.transform.Find("CardNormal").gameObject;
                                FUTCardNormalBehaviour futCardNormalBehaviour = cardNormal.GetComponent<FUTCardNormalBehaviour>();
                                futCardNormalBehaviour.SquadSlot = squadSlot;
                            }
                            break;
                        case SquadBuildingTypes.SBCBuilder:
                            if (!SBCBuilderBehaviour.current.IsGrabbing)
                            {
                                SBCCardMenuBehaviour sbccmb = SBCBuilderBehaviour.current.CardMenu.GetComponent<SBCCardMenuBehaviour>();
                                sbccmb.open();
                                sbccmb.SquadSlotBehaviour = this;
                                sbccmb.FUTCardNormalBehaviour.SquadSlot = squadSlot;
                            }
                            break;
                        case SquadBuildingTypes.DraftBuilder:
                            // In the draft builder the menu is only told which slot it serves;
                            // nothing is opened here.
                            DraftBuilderCardMenuBehaviour dbcmb = DraftBuilderBehaviour.current.CardMenu.GetComponent<DraftBuilderCardMenuBehaviour>();
                            dbcmb.SquadSlotBehaviour = this;
                            break;
                    }
                }
            }
            // Runs on every release, whether it ended a click or a drag.
            switch (SquadBuildingType)
            {
                case SquadBuildingTypes.SquadBuilder:
                    SquadBuilderBehaviour.current.SubstitutesRect.GetComponent<SubstitutesRectBehaviour>().deactivateSensorsLayout();
                    SquadBuilderBehaviour.current.IsGrabbing = false;
                    // GrabbingFSB is non-null only when the exit handler has started a drag.
                    if (SquadBuilderBehaviour.current.GrabbingFSB != null)
                    {
                        foreach (SquadSlotBehaviour fsb in SquadBuilderBehaviour.current.SquadSlotBehaviours)
                        {
                            // The first hovered slot becomes the drop target, and the cards of the
                            // source and target are swapped. When no slot is hovered, no swap
                            // takes place.
                            if (fsb != null && fsb.IsOn)
                            {
                                SquadBuilderBehaviour.current.swapFutCards(SquadBuilderBehaviour.current.GrabbingFSB, fsb);
                                break;
                            }
                        }
                    }
                    // Cleared so that a later release does not swap again.
                    SquadBuilderBehaviour.current.GrabbingFSB = null;
                    break;
                case SquadBuildingTypes.SBCBuilder:
                    SBCBuilderBehaviour.current.IsGrabbing = false;
                    if (SBCBuilderBehaviour.current.GrabbingFSB != null)
                    {
                        foreach (SquadSlotBehaviour fsb in SBCBuilderBehaviour.current.SquadSlotBehaviours)
                        {
                            if (fsb != null && fsb.IsOn)
                            {
                                SBCBuilderBehaviour.current.swapFutCards(SBCBuilderBehaviour.current.GrabbingFSB, fsb);
                                break;
                            }
                        }
                    }
                    SBCBuilderBehaviour.current.GrabbingFSB = null;
                    break;
                case SquadBuildingTypes.DraftBuilder:
                    DraftBuilderBehaviour.current.SubstitutesRect.GetComponent<SubstitutesRectBehaviour>().deactivateSensorsLayout();
                    DraftBuilderBehaviour.current.IsGrabbing = false;
                    if (DraftBuilderBehaviour.current.GrabbingFSB != null)
                    {
                        foreach (SquadSlotBehaviour fsb in DraftBuilderBehaviour.current.SquadSlotBehaviours)
                        {
                            if (fsb != null && fsb.IsOn)
                            {
                                DraftBuilderBehaviour.current.swapFutCards(DraftBuilderBehaviour.current.GrabbingFSB, fsb);
                                break;
                            }
                        }
                    }
                    DraftBuilderBehaviour.current.GrabbingFSB = null;
                    break;
            }
            isClicking = false;
        });
        collider.GetComponent<EventTrigger>().triggers.Add(released);

        // Disabling this component does not stop the handlers, because they belong to the
        // collider's EventTrigger component.
        enabled = false;
    }

    public void refresh()
    {       
        // A card that has just become visible gets a full refresh through activateCard. One
        // already visible gets a full refresh only when flagged and otherwise refreshes its
        // details.
        if (squadSlot.futCardExists())
        {
            if (!transform.Find("CardMini").gameObject.activeSelf)
                activateCard();
            else if (IsToFullyRefresh)
            {
                FUTCardMiniBehaviour.refresh();
                IsToFullyRefresh = false;
            }
            else
                FUTCardMiniBehaviour.refreshDetails();
        }
        else
            deactivateCard();
        // Only the eleven pitch slots are positioned and labelled here.
        if (squadSlot.Index < 11)
        {
            transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
            // The slot sits at its formation position scaled by Squad.pitchMultipliers, 4 units
            // lower, at 0.35 scale.
            transform.localPosition = new Vector3(squadSlot.FormationSlot.Position.x * Squad.pitchMultipliers.x, squadSlot.FormationSlot.Position.y * Squad.pitchMultipliers.y - 4f, 0f);
            transform.Find("Pedestal").Find("Role").GetComponent<Text>().text = squadSlot.FormationSlot.Role.Name;
            if (squadSlot.futCardExists())
            {
                // The label turns red when the card's stats are unavailable; otherwise, and for an
                // empty slot, it is dark grey.
                if (!squadSlot.FUTCardInteractable.FUTCard.AreStatsAvailable)
                    transform.Find("ChemistryLabel").GetComponent<Image>().color = new Color(0.75f, 0f, 0f);
                else
                    transform.Find("ChemistryLabel").GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
            }
            else
                transform.Find("ChemistryLabel").GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
            transform.Find("ChemistryLabel").Find("Role").GetComponent<Text>().text = squadSlot.FormationSlot.Role.Name;
            // The chemistry figure is read from the interactable's PlayerChemistry.
            transform.Find("ChemistryLabel").Find("PlayerChemistry").GetComponent<Text>().text = squadSlot.FUTCardInteractable.PlayerChemistry.ToString();
        }
    }

    public void activateCard ()
    {
        // The background and the mini card are never shown together.
        transform.Find("Background").gameObject.SetActive(false);
        transform.Find("CardMini").gameObject.SetActive(true);
        // Showing a card always triggers a full refresh of the mini card.
        FUTCardMiniBehaviour.refresh();
    }

    public void deactivateCard ()
    {
        transform.Find("Background").gameObject.SetActive(true);
        transform.Find("CardMini").gameObject.SetActive(false);
    }
}
