/*
 * Runs the draft squad-building screen. Awake stores the instance in the static current and caches
 * the active draft's squad in a static field. Start sets up the pitch, builds the slot and link
 * behaviours through initialize, and reopens any card or manager choice still pending. Each edit
 * writes to the squad model first, flags the changed slot behaviours, then calls fullRefresh.
 * fullRefresh redraws the manager, links, slots and labels, and the first time it finds the draft
 * complete it saves and opens the summary. Awake must run before Start, because initialize and the
 * slot setters read the cached squad.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DraftBuilderBehaviour : StandardSquadBuilderBehaviour
{


    /// <summary>
    /// True once the draft is complete, at load or at the first refresh that finds it complete, so
    /// fullRefresh does not save and reopen the summary again.
    /// </summary>
    private bool isTeamCompleted;
    public static DraftBuilderBehaviour current;

    // transforms
    public Transform CardMenu { get { return Canvas.Find("CardMenu"); } }
    public Transform ManagerChoiceRect { get { return Canvas.Find("ManagerChoiceRect"); } }
    public Transform FUTCardChoiceRect { get { return Canvas.Find("FUTCardChoiceRect"); } }
    public Transform ManagerLabel { get { return Pitch.Find("ManagerLabel"); } }
    public Transform SubstitutesRect { get { return Pitch.Find("SubstitutesRect"); } }
    public Transform SubstitutesRectLayout { get { return SubstitutesRect.Find("HLG"); } }

    // squads
    private static Squad squad;



    // Awake is called before the first frame update
    void Awake()
    {
        current = this;
        // squad is static, so it holds the squad of the draft that was active when the latest
        // instance woke, and every later method reads it instead of the draft.
        squad = DraftMenuBehaviour.draft.Team.Squad;

    }

    // Start is called before the first frame update
    void Start()
    {
        Initializer.canvasSize = Canvas.GetComponent<RectTransform>().rect.size;
        isTeamCompleted = false;
        Draft currentDraft = DraftMenuBehaviour.draft;

        // When the draft is already complete at load, the flag is set before initialize runs
        // fullRefresh, so the summary is not saved and opened a second time.
        if (currentDraft.isTeamCompleted()) // con salvataggi eliminati
            isTeamCompleted = true;

        if (currentDraft.IsWorldCupDraft)
            Pitch.GetComponent<Image>().sprite = Initializer.wcCampoFormazione;

        // Slots are built and refreshed here, before any pending choice rect is opened over them.
        initialize();

        // se sono completi i slot di selezione deve aprire il FUTCardChoiceRect
        if (currentDraft.ActiveSelectionSlot != null)
            FUTCardChoiceRect.GetComponent<DraftFUTCardChoiceRectBehaviour>().open();

        // The delegate captures currentDraft, and a click only extracts and shows manager choices
        // while no manager is chosen; once one is set, the click does nothing.
        ManagerLabel.GetComponent<Button>().onClick.AddListener(delegate
        {
            // se il manager non è scelto, generali
            if (currentDraft.Team.Squad.Manager.isNull())
            {
                currentDraft.extractManagers();
                ManagerChoiceRect.GetComponent<DraftManagerChoiceRectBehaviour>().open();
            }
        });

        // se sono estratti i manager delle cose li aprono
        if (currentDraft.ManagerChoices.Count > 0)
            ManagerChoiceRect.GetComponent<DraftManagerChoiceRectBehaviour>().open();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }

        // While the substitutes strip is being dragged, holding the left button keeps moving it
        // and releasing the button ends the drag.
        if (isSubstitutesLayoutMoving)
        {
            if (Input.GetMouseButton(0))
                moveSubstitutesLayout();
            else
                setIsSubstitutesLayoutMoving(false);
        }

        // The grabbed card follows the pointer, using the (0, 5, 0) offset passed to
        // getCurrentMousePosition.
        if (isGrabbing)
            CardGrabber.position = getCurrentMousePosition(new Vector3(0, 5, 0));

        if (isSubstitutesLayoutMoving)
            moveSubstitutesLayout();
    }


    // inizializza tutto
    private void initialize()
    {

        canvasSize = Canvas.GetComponent<RectTransform>().rect.size;

        // initialize SquadSlotBehaviours
        squadSlotBehaviours = new SquadSlotBehaviour[squad.SquadSlots.Length];
        // Links are created first and slots are parented after them under FormationLayout, so
        // slots come later among its children and draw above the links.
        setSquadLinkBehaviours();
        setSquadSlotBehaviours();

        ManagerLabel.GetComponent<Button>().onClick.AddListener(delegate
        {
        });

        // Chemistry is recomputed on the model before fullRefresh so that the labels show current
        // values.
        squad.refreshTeamChemistry();
        fullRefresh();
    }

    public void setFutCard(SquadSlotBehaviour sourceSSB, FUTCard futCard)
    {
        // The model changes first, then the slot is flagged before fullRefresh refreshes every
        // slot behaviour.
        squad.setFutCard(sourceSSB.SquadSlot, futCard);
        sourceSSB.IsToFullyRefresh = true;
        fullRefresh();
    }
    public void swapFutCards(SquadSlotBehaviour sourceSSBA, SquadSlotBehaviour sourceSSBB)
    {
        // A swap happens only when both slots hold a card; otherwise nothing changes and no
        // refresh runs.
        if (sourceSSBA.SquadSlot.futCardExists() && sourceSSBB.SquadSlot.futCardExists())
        {
            squad.swapFutCards(sourceSSBA.SquadSlot, sourceSSBB.SquadSlot);
            sourceSSBA.IsToFullyRefresh = true;
            sourceSSBB.IsToFullyRefresh = true;
            fullRefresh();
        }
    }

    /*
     * SquadSlotBehaviour setters and getters
     */
    public void setSquadSlotBehaviours()
    {
        // Entries 0 to 10 are field slots created from the FormationSlot prefab. index then
        // carries on from 11 for each child of SubstitutesRectLayout whose name contains
        // "FormationSlotRect", in child order. For example, 12 such rects fill entries 11 to 22.
        int index = 11;
        // field
        for (int i = 0; i < index; i++)
        {
            squadSlotBehaviours[i] = Instantiate(Resources.Load<GameObject>("Prefabs/FormationSlot")).AddComponent<SquadSlotBehaviour>();
            squadSlotBehaviours[i].transform.SetParent(FormationLayout);
        }

        foreach (Transform substituteSlotRect in this.SubstitutesRectLayout)
        {
            if (substituteSlotRect.gameObject.name.Contains("FormationSlotRect"))
            {
                squadSlotBehaviours[index] = substituteSlotRect.Find("FormationSlot").gameObject.AddComponent<SquadSlotBehaviour>();
                index++;
            }
        }

        // inizialization
        for (int i = 0; i < squadSlotBehaviours.Length; i++)
        {
            // A squad with more slots than 11 plus the substitute rects leaves a null entry here,
            // which is skipped.
            if (squadSlotBehaviours[i] != null)
                squadSlotBehaviours[i].SquadSlot = squad.SquadSlots[i];
        }

    }
    public void setSquadLinkBehaviours()
    {

        // Link objects from an earlier call are destroyed before the rebuild, so repeated calls
        // leave no stale links on the pitch.
        foreach (SquadLinkBehaviour slb in squadLinkBehaviours)
        {
            if (slb != null)
                Destroy(slb.gameObject);
        }

        squadLinkBehaviours = new SquadLinkBehaviour[squad.SquadLinks.Length];
        for (int i = 0; i < squad.SquadLinks.Length; i++)
        {
            GameObject formationLink = Instantiate(Resources.Load<GameObject>("Prefabs/FormationLink"));
            formationLink.transform.SetParent(FormationLayout);
            this.squadLinkBehaviours[i] = formationLink.AddComponent<SquadLinkBehaviour>();
            this.squadLinkBehaviours[i].SquadLink = squad.SquadLinks[i];
            // Link i is moved to sibling position i, which keeps every link ahead of the slots in
            // FormationLayout.
            this.squadLinkBehaviours[i].transform.SetSiblingIndex(i);
        }
    }

    public void refreshSlbs()
    {
        // There is no null check because setSquadLinkBehaviours fills every entry.
        foreach (SquadLinkBehaviour slb in squadLinkBehaviours)
            slb.refresh();
    }
    public void refreshSsbs()
    {
        foreach (SquadSlotBehaviour ssb in squadSlotBehaviours)
        {
            if (ssb != null)
                ssb.refresh();
        }
    }
    public void refreshLabel()
    {
        // TeamRatingLabel
        // TeamChemistryLabel
        Pitch.Find("Label").Find("Rating").Find("Value").GetComponent<Text>().text = squad.Rating.ToString();
        Pitch.Find("Label").Find("Chemistry").Find("Value").GetComponent<Text>().text = squad.TeamChemistry.ToString();

    }

    /// <summary>
    /// A null league or nation shows an empty placeholder sprite. Otherwise a coroutine on this
    /// behaviour loads the image, so it appears a little later.
    /// </summary>
    public void refreshManager()
    {
        // Manager
        if (squad.Manager.League == null)
            ManagerLabel.Find("League").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EmptyLeague");
        else
            StartCoroutine(squad.Manager.League.setImageToImageComponent(ManagerLabel.Find("League").GetComponent<Image>()));

        if (squad.Manager.Nation == null)
            ManagerLabel.Find("Nation").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EmptyNationalityRect");
        else
            StartCoroutine(squad.Manager.Nation.setImageToImageComponent(ManagerLabel.Find("Nation").GetComponent<Image>()));
    }

    /// <summary>
    /// Refreshes the manager, links, slots and labels in that order, then checks whether the draft
    /// is complete.
    /// </summary>
    public void fullRefresh()
    {
        refreshManager();
        refreshSlbs();
        refreshSsbs();
        refreshLabel();
        // Saves and shows the summary the first time a refresh finds the draft complete, unless it
        // was complete at load.
        if (DraftMenuBehaviour.draft.isTeamCompleted() && !isTeamCompleted)
        {
            // The flag is set before saving and opening, so the save and the summary happen once
            // per scene.
            isTeamCompleted = true;
            DraftSavesData.save();
            MessageCanvas.GetComponent<DraftBuilderMessageCanvasBehaviour>().open();
        }
    }

    /**
     * Gestione del suvbstitutesRect con drag
     */

    public void setStartSubstitutesLayoutPosition()
    {
        this.startSubstitutesLayoutPosition = SubstitutesRectLayout.localPosition;
        // The mouse x is scaled from screen pixels to canvas units by canvas width / Screen.width.
        // With a 1080-unit canvas on a 2160-pixel screen, the mouse at 1000 px is 500 units; with
        // the layout at -200, the distance is 700.
        this.mouseDistance = (Input.mousePosition * Canvas.GetComponent<RectTransform>().rect.size.x / Screen.width) - startSubstitutesLayoutPosition; //distanza tra il mouse e il layout dei cambi all' inizio del drag
    }
    public void moveSubstitutesLayout()
    {

        Vector3 newPosition = startSubstitutesLayoutPosition;
        // The new x is the mouse in canvas units minus the grab distance, clamped to the range
        // from -(layout width - canvas width) to 0. With a 1800-wide layout and a 1080-wide canvas
        // the range is -720 to 0. Continuing the example, the mouse at 1200 px gives 600 - 700 =
        // -100. A layout narrower than the canvas stays at 0.
        newPosition.x = Mathf.Min(0, Mathf.Max(-SubstitutesRectLayout.GetComponent<RectTransform>().rect.size.x + Canvas.GetComponent<RectTransform>().rect.size.x, (Input.mousePosition.x * Canvas.GetComponent<RectTransform>().rect.size.x) / Screen.width - mouseDistance.x));
        SubstitutesRectLayout.localPosition = newPosition;
    }
}
