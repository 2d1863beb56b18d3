/*
 * Drives the squad-builder scene for the model held in the static Squad property. Awake publishes
 * the instance in current, so later assignments to Squad push the new squad's formation and
 * manager into the open scene. Start creates 11 pitch slot views and binds the bench views found
 * under the substitutes layout, then ties views to model slots by index. Edits change the model
 * first and then run fullRefresh. Update handles Escape, dragging of the grabbed card and the
 * bench strip, and the SperimentalPitch fade.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SquadBuilderBehaviour : StandardSquadBuilderBehaviour 
{
    // Squad object to represent
    private static Squad squad = null;

    // flags
    private bool isSperimentalTransitionActive;

    // new discarted squad
    public static Squad currentUnsavedSquad;
    /// <summary>
    /// When set, Escape loads the MyCards scene and clears this flag first.
    /// </summary>
    public static bool isFromSaved;

    // Script Reference
    public static SquadBuilderBehaviour current;

    public Transform CardMenu { get { return Canvas.Find("CardMenu"); } }
    public Transform ManagerMenu { get { return Canvas.Find("ManagerMenu"); } }
    public Transform SearchSquadPlayer { get { return Canvas.Find("SearchSquadPlayer"); } }
    public Transform SperimentalPitch { get { return Pitch.Find("SperimentalPitch"); } }
    public Transform ManagerLabel { get { return Pitch.Find("ManagerLabel"); } }
    public Transform SubstitutesRect { get { return Pitch.Find("SubstitutesRect"); } }
    public Transform SubstitutesRectLayout { get { return SubstitutesRect.Find("HLG"); } }
    public static Squad CurrentUnsavedSquad { get { return currentUnsavedSquad; } }
    public static Squad Squad 
    { 
        get { return squad; }
        // When a scene instance exists, the value must be non-null. setFormation then reassigns
        // the formation, which rebuilds the model's slots and links before the views are rebound.
        set
        {
            squad = value;
            if (current != null)
            {
                current.setFormation(squad.Formation);
                current.refreshManager();
            }
        }
    }
    public bool IsSquadSperimental
    {
        get { return squad.IsSperimental;  }
        // Every assignment starts the fade, even when the value does not change. Update then runs
        // the overlay toward the current state until it reaches its alpha limit.
        private set 
        {
            if(squad.IsSperimental != value)
            {
                squad.IsSperimental = value;
            }
            isSperimentalTransitionActive = true;
        }
    }



    ////////////////////////////////////////////
    //// METHODS ///////////////////////////////
    ////////////////////////////////////////////

    
    private void Awake()
    {
        current = this;
    }
    void Start()
    {
        Initializer.canvasSize = Canvas.GetComponent<RectTransform>().rect.size;
        canvasSize = Canvas.GetComponent<RectTransform>().rect.size;

        // The array is sized to all 23 model slots, but only 11 pitch views plus the bench rects
        // found below are filled. The remaining entries stay null, which is why later loops skip
        // nulls.
        squadSlotBehaviours = new SquadSlotBehaviour[squad.SquadSlots.Length];

        int i = 11;
        for (int j = 0; j < i; j++)
        {
            squadSlotBehaviours[j] = Instantiate(Resources.Load<GameObject>("Prefabs/FormationSlot")).AddComponent<SquadSlotBehaviour>();
            squadSlotBehaviours[j].transform.SetParent(FormationLayout);
        }
        // Bench views are taken in hierarchy order from children whose name contains
        // "FormationSlotRect", continuing from index 11. At most 12 such children fit in the
        // array.
        foreach(Transform t in SubstitutesRectLayout)
        {
            if(t.gameObject.name.Contains("FormationSlotRect"))
            {
                squadSlotBehaviours[i] = t.Find("FormationSlot").gameObject.AddComponent<SquadSlotBehaviour>();
                i++;
            }
        }

        // Links are rebuilt first so resetSquadLinkBehaviours can place them at the lowest sibling
        // indices under FormationLayout, which draws them behind the slot views.
        resetSquadLinkBehaviours();
        resetSquadSlotBehaviours();

        ManagerLabel.GetComponent<Button>().onClick.AddListener(() =>
        {
            ManagerMenu.gameObject.SetActive(true);
            // Each click adds another ManagerLayoutBehaviour to the menu object.
            ManagerMenu.gameObject.AddComponent<ManagerLayoutBehaviour>().componentConstructor(ManagerLabel.gameObject, Squad.Manager);
        });


        //chemistry refresh
        Squad.refreshTeamChemistry();

        //refresh squad representation
        fullRefresh();

        // adding card menu component if CardViewerMenu.SquadSlots != null
        if (CardViewerMenu.SquadSlot != null)
        {
            GameObject go = CardMenu.gameObject;
            go.SetActive(true);
            go.AddComponent<CardMenuBehaviour>().FSB = Array.Find(squadSlotBehaviours, (fsb) => { return fsb.SquadSlot == CardViewerMenu.SquadSlot; });
            GameObject cardNormal = go.transform.Find("CardNormal").gameObject;
            if(cardNormal.GetComponent<FUTCardNormalBehaviour>() != null)
            {
                Destroy(cardNormal.GetComponent<FUTCardNormalBehaviour>());
            }
            FUTCardNormalBehaviour fcnb = cardNormal.AddComponent<FUTCardNormalBehaviour>();
            fcnb.SquadSlot = CardViewerMenu.SquadSlot;
            CardViewerMenu.SquadSlot = null;
        }

        // Start tests visibility of the mini card, while refreshSsbs tests futCardExists. On the
        // first mini sprite equal to Card.list[6].SpriteMini, the overlay is set fully opaque at
        // once and the scan stops.
        IsSquadSperimental = false;
        foreach(SquadSlotBehaviour ssb in squadSlotBehaviours)
        {
            if(ssb != null)
            {
                ssb.refresh();

                if (ssb.FUTCardMiniBehaviour.gameObject.activeSelf && ssb.FUTCardMiniBehaviour.transform.GetComponent<Image>().sprite == Card.list[6].SpriteMini)
                {
                    IsSquadSperimental = true;
                    SperimentalPitch.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    break;
                }
            }
        }
    }
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && isFromSaved)
        {
            isFromSaved = false;
            UnityEngine.SceneManagement.SceneManager.LoadScene("MyCards");
        }
        if(isGrabbing)
        {
            // The grabbed card follows the pointer, offset 5 units upward.
            CardGrabber.position = getCurrentMousePosition(new Vector3(0f, 5f, 0f));
        }
        if(isSubstitutesLayoutMoving)
        {
            // The bench drag continues only while the left mouse button is held. Releasing it ends
            // the drag.
            if (Input.GetMouseButton(0))
            {
                moveSubstitutesLayout();
            }
            else
            {
                setIsSubstitutesLayoutMoving(false);
            }
        }
        // Alpha changes by 0.02 per frame, so a full fade takes about 50 frames and depends on
        // frame rate. Fading in first activates the overlay, then raises alpha from the next
        // frame. Fading out deactivates it once alpha reaches 0.
        if(isSperimentalTransitionActive)
        {
            if(IsSquadSperimental)
            {
                if(SperimentalPitch.gameObject.activeSelf)
                {
                    Image img = SperimentalPitch.GetComponent<Image>();
                    img.color += new Color(0f, 0f, 0f, 0.02f);
                    if(SperimentalPitch.GetComponent<Image>().color.a >= 1f)
                    {
                        isSperimentalTransitionActive = false;
                    }
                }
                else
                {
                    SperimentalPitch.gameObject.SetActive(true);
                }
            }
            else
            {
                if(SperimentalPitch.gameObject.activeSelf)
                {
                    Image img = SperimentalPitch.GetComponent<Image>();
                    img.color -= new Color(0f, 0f, 0f, 0.02f);
                    if(SperimentalPitch.GetComponent<Image>().color.a <= 0f)
                    {
                        SperimentalPitch.gameObject.SetActive(false);
                        isSperimentalTransitionActive = false;
                    }
                }
            }
        }
    }



    /// <summary>
    /// The model must change first, because the view rebuild reads the new formation's link count
    /// and the new slot objects.
    /// </summary>
    public void setFormation(Formation newFormation)
    {
        Squad.Formation = newFormation;
        resetSquadLinkBehaviours();
        resetSquadSlotBehaviours();
        fullRefresh();
    }
    public void setFutCard(SquadSlotBehaviour sourceSSB, FUTCard futCard)
    {
        Squad.setFutCard(sourceSSB.SquadSlot, futCard);
        // The edited slot view is flagged for a full refresh before every view is refreshed.
        sourceSSB.IsToFullyRefresh = true;
        fullRefresh();
    }
    public void swapFutCards(SquadSlotBehaviour sourceSSBA, SquadSlotBehaviour sourceSSBB)
    {
        squad.swapFutCards(sourceSSBA.SquadSlot, sourceSSBB.SquadSlot);
        sourceSSBA.IsToFullyRefresh = true;
        sourceSSBB.IsToFullyRefresh = true;
        fullRefresh();
    }


    /// <summary>
    /// Binds behaviour i to model slot i; needs the same array lengths. Null entries (bench slots
    /// the scene has no rect for) are skipped.
    /// </summary>
    public void resetSquadSlotBehaviours()
    {
        for(int i=0; i < squadSlotBehaviours.Length; i++)
        {
            if(squadSlotBehaviours[i] != null)
                squadSlotBehaviours[i].SquadSlot = Squad.SquadSlots[i];
        }
    }
    public void resetSquadLinkBehaviours()
    {
        foreach (SquadLinkBehaviour slb in squadLinkBehaviours)
        {
            if(slb != null)
            {
                // Destroy takes effect at the end of the frame, so old link objects can still
                // appear in FormationLayout until then.
                Destroy(slb.gameObject);
            }
        }

        squadLinkBehaviours = new SquadLinkBehaviour[Squad.SquadLinks.Length];

        for (int i = 0; i < Squad.SquadLinks.Length; i++)
        {
            GameObject linkObject = Instantiate(Resources.Load<GameObject>("Prefabs/FormationLink"));
            linkObject.transform.SetParent(FormationLayout);
            squadLinkBehaviours[i] = linkObject.AddComponent<SquadLinkBehaviour>();
            squadLinkBehaviours[i].SquadLink = Squad.SquadLinks[i];
            // Placing link i at sibling index i keeps links ahead of, and so drawn behind, the
            // slot views.
            squadLinkBehaviours[i].transform.SetSiblingIndex(i);
        }
    }

    public void refreshSlbs()
    {
        foreach(SquadLinkBehaviour slb in squadLinkBehaviours)
        {
            // Has no null check; every entry is created by resetSquadLinkBehaviours.
            slb.refresh();
        }
    }
    public void refreshSsbs()
    {
        // The flag is reset and then set again for each experimental card found, and each
        // assignment restarts the fade.
        IsSquadSperimental = false;
        foreach(SquadSlotBehaviour ssb in squadSlotBehaviours)
        {
            if(ssb != null)
            {
                ssb.refresh();

                if (ssb.SquadSlot.futCardExists() && ssb.FUTCardMiniBehaviour.transform.GetComponent<Image>().sprite == Card.list[6].SpriteMini)
                {
                    IsSquadSperimental = true;
                }
            }
        }
    }
    public void refreshLabel()
    {
        Pitch.Find("Label").Find("Rating").Find("Value").GetComponent<Text>().text = Squad.Rating.ToString();
        // Shows the chemistry capped at 100. The rating is recomputed from the slots on each call.
        Pitch.Find("Label").Find("Chemistry").Find("Value").GetComponent<Text>().text = Squad.TeamChemistry.ToString();
    }
    public void refreshManager()
    {
        if (Squad.Manager.League == null)
        {
            ManagerLabel.Find("League").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EmptyLeague");
        }
        else
        {
            foreach (var item in Squad.SquadSlots)
            {
                // The badge image is loaded from a squad card whose club league matches the
                // manager's league, with one coroutine per matching slot. If no card matches, the
                // previous image stays.
                if (item.futCardExists() && item.FUTCardInteractable.FUTCard.Club.League.Id == Squad.Manager.League.Id)
                {
                    StartCoroutine(item.FUTCardInteractable.FUTCard.Club.League.setImageToImageComponent(ManagerLabel.Find("League").GetComponent<Image>()));
                }
            }
        }
        if (Squad.Manager.Nation == null)
        {
            ManagerLabel.Find("Nation").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/EmptyNationalityRect");
        }
        else
        {
            foreach (var item in Squad.SquadSlots)
            {
                if (item != null)
                {
                    if (item.futCardExists() && item.FUTCardInteractable.FUTCard.PlayerBio.Nation.Id == Squad.Manager.Nation.Id)
                    {
                        StartCoroutine(item.FUTCardInteractable.FUTCard.PlayerBio.Nation.setImageToImageComponent(ManagerLabel.Find("Nation").GetComponent<Image>()));
                    }
                }
            }
        }
    }

    public void fullRefresh()
    {
        // Manager badges come first, then links and slot views; labels come last, so rating and
        // chemistry are read after the slot views have refreshed.
        refreshManager();
        refreshSlbs();
        refreshSsbs();
        refreshLabel();
    }

    public void setStartSubstitutesLayoutPosition()
    {
        startSubstitutesLayoutPosition = SubstitutesRectLayout.localPosition;
        // Stores the offset between the pointer, scaled from screen pixels to canvas units, and
        // the strip position. Example: canvas width 1080 on a 540-pixel screen with the pointer at
        // x = 100 gives 200; with the strip at x = -50 the offset is 250.
        mouseDistance = Input.mousePosition * Canvas.GetComponent<RectTransform>().rect.size.x / Screen.width - startSubstitutesLayoutPosition;
    }
    public void moveSubstitutesLayout()
    {
        Vector3 newPos = startSubstitutesLayoutPosition;
        // Keeps x between -(layout width - canvas width) and 0. A 1500-wide strip on a 1080-wide
        // canvas can move between -420 and 0, so neither strip edge leaves the canvas.
        newPos.x = Mathf.Min(0f, Mathf.Max(-SubstitutesRectLayout.GetComponent<RectTransform>().rect.size.x + Canvas.GetComponent<RectTransform>().rect.size.x, Input.mousePosition.x * Canvas.GetComponent<RectTransform>().rect.size.x / Screen.width - mouseDistance.x));
        SubstitutesRectLayout.localPosition = newPos;
    }
}
