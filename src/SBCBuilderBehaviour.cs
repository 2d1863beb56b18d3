/*
 * Runs the squad-building challenge screen for the challenge held in the static sbc. Start builds
 * slot and link views for sbc.Squad. Each edit goes through setFutCard or swapFutCards, which
 * change the squad model and then call fullRefresh to redraw links, slots, the rating and
 * chemistry label and the requirements panel. Update reads Escape, keeps the card grabber under
 * the pointer while dragging, and fades the alternate pitch image in or out after
 * IsSquadSperimental is assigned. escapeInstruction is static and reaches the screen through
 * current; it stores the challenge in the saved data, writes it to disk and loads the SBCMenu
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SBCBuilderBehaviour : MonoBehaviour
{
	#region [Fields]

    /// <summary>
    /// Must be assigned before this component's Start runs, since Start reads its image, name and
    /// squad with no null check.
    /// </summary>
    public static SquadBuildingChallenge sbc;
    /// <summary>
    /// Set in Awake to the latest instance; the static escapeInstruction reads its panels through
    /// it.
    /// </summary>
    public static SBCBuilderBehaviour current;
    /// <summary>
    /// Slot whose card is being dragged; when IsGrabbing turns false, this slot is told to stop
    /// clicking and to reactivate its card.
    /// </summary>
    private SquadSlotBehaviour grabbingFSB;
    /// <summary>
    /// Entry i is bound to sbc.Squad.SquadSlots[i] by resetSquadSlotBehaviours; Start creates
    /// entries 0 to 10 on the pitch and fills later entries from substitute slots already in the
    /// scene.
    /// </summary>
    private SquadSlotBehaviour[] squadSlotBehaviours = new SquadSlotBehaviour[0];
    private SquadLinkBehaviour[] squadLinkBehaviours = new SquadLinkBehaviour[0];
    private bool isGrabbing;
    /// <summary>
    /// True while Update is still stepping the alternate pitch's alpha; the IsSquadSperimental
    /// setter sets it, and Update clears it when alpha reaches 1 or 0.
    /// </summary>
    private bool isSperimentalTransitionActive = false;

    #endregion


    #region [ProtoMethods]

    private void Awake()
    {
        current = this;
    }

    private void Start()
    {
        // Runs as a coroutine, so loading the image can go on over later frames while Start
        // continues.
        StartCoroutine(sbc.setImageToImageComponent(SBCGenerics.Find("Image").GetComponent<Image>()));
        SBCGenerics.Find("Text").GetComponent<Text>().text = sbc.Name.ToUpper();

        // The array is sized to the model's slot count; this loop fills entries 0 to 10, and the
        // substitutes loop below continues from index 11 in child order.
        squadSlotBehaviours = new SquadSlotBehaviour[sbc.Squad.SquadSlots.Length];
        int length = 11;
        for (int i = 0; i < length; i++)
        {
            squadSlotBehaviours[i] = Instantiate(Resources.Load<GameObject>("Prefabs/FormationSlot")).AddComponent<SquadSlotBehaviour>();
            squadSlotBehaviours[i].transform.SetParent(FormationLayout);
        }

        foreach (Transform child in SubstitutesRectLayout)
        {
            // Only children whose name contains FormationSlot are taken, so other children of the
            // substitutes layout don't use up an index.
            if (child.gameObject.name.Contains("FormationSlot"))
            {
                squadSlotBehaviours[length] = child.gameObject.AddComponent<SquadSlotBehaviour>();
                length++;
            }
        }

        // Delete any card that is not duplicated
        foreach(SquadSlot ss in sbc.Squad.SquadSlots)
            if(ss.futCardExists() && !Initializer.savedData.duplicateFutCardsIds.itemExistsInList(ss.FUTCardInteractable.FUTCard.id))
                sbc.Squad.setFutCard(ss, null);

        // Links are rebuilt and slots bound before fullRefresh, so it finds a view for every model
        // link and a model slot on every slot view.
        resetSquadLinkBehaviours();
        resetSquadSlotBehaviours();

        fullRefresh();
        // Reset to false so the loop below turns it on only when a shown mini card uses the sprite
        // of Card.list[6]; each assignment also starts the pitch fade in Update.
        IsSquadSperimental = false;
        foreach(SquadSlotBehaviour ssb in squadSlotBehaviours)
            if(ssb != null)
            {
                ssb.refresh();
                if(ssb.FUTCardMiniBehaviour.gameObject.activeSelf && ssb.FUTCardMiniBehaviour.transform.GetComponent<Image>().sprite == Card.list[6].SpriteMini)
                {
                    IsSquadSperimental = true;
                    // Alpha is set to full at once, so the fade started by the setter has nothing
                    // left to ramp once the pitch object is active.
                    SperimentalPitch.GetComponent<Image>().color = new Color(1,1,1,1);
                    break;
                }
            }

        MenuBehaviour.setBackButtonActive(true);
    }

    #endregion


    #region [Methods]

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            escapeInstruction();   
        // Keeps the grabber 5 screen pixels above the pointer every frame.
        if (isGrabbing)
            CardGrabber.position = getCurrentMousePosition(new Vector3(0, 5, 0));
        // Alpha moves by 0.02 per frame, so a full fade between 0 and 1 takes about 50 frames;
        // fading in first only activates the pitch object, and fading out deactivates it once
        // alpha reaches 0.
        if (isSperimentalTransitionActive)
        {
            if (IsSquadSperimental)
            {
                if (SperimentalPitch.gameObject.activeSelf)
                {
                    Image img = SperimentalPitch.GetComponent<Image>();
                    img.color += new Color(0, 0, 0, 0.02f);
                    if (SperimentalPitch.GetComponent<Image>().color.a >= 1.0f)
                        isSperimentalTransitionActive = false;
                }
                else
                    SperimentalPitch.gameObject.SetActive(true);

            }
            else
            {
                if (SperimentalPitch.gameObject.activeSelf)
                {
                    Image img = SperimentalPitch.GetComponent<Image>();
                    img.color -= new Color(0, 0, 0, 0.02f);
                    if (SperimentalPitch.GetComponent<Image>().color.a <= 0.0f)
                    {
                        SperimentalPitch.gameObject.SetActive(false);
                        isSperimentalTransitionActive = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Changes the model first, marks the slot for a full redraw, and then fullRefresh redraws the
    /// screen and recomputes chemistry.
    /// </summary>
    public void setFutCard(SquadSlotBehaviour sourceSSB, FUTCard futCard)
    {
        sbc.Squad.setFutCard(sourceSSB.SquadSlot, futCard);
        sourceSSB.IsToFullyRefresh = true;
        fullRefresh();        
    }

    public void swapFutCards(SquadSlotBehaviour sourceSSBA, SquadSlotBehaviour sourceSSBB)
    {
        sbc.Squad.swapFutCards(sourceSSBA.SquadSlot, sourceSSBB.SquadSlot);
        sourceSSBA.IsToFullyRefresh = true;
        sourceSSBB.IsToFullyRefresh = true;
        fullRefresh();
    }

    /// <summary>
    /// Binds by position, so slot view i gets model slot i; null entries are skipped.
    /// </summary>
    public void resetSquadSlotBehaviours()
    {
        for (int i = 0; i < squadSlotBehaviours.Length; i++)
            if (squadSlotBehaviours[i] != null)
                squadSlotBehaviours[i].SquadSlot = sbc.Squad.SquadSlots[i];
    }

    /// <summary>
    /// Destroys link objects from an earlier call, then creates one FormationLink prefab per model
    /// link. SetSiblingIndex(i) moves each link ahead of the slots in FormationLayout, and Unity UI
    /// draws later siblings on top, so slots appear over links.
    /// </summary>
    public void resetSquadLinkBehaviours()
    {
        foreach (SquadLinkBehaviour slb in squadLinkBehaviours)
            if (slb != null)
                Destroy(slb.gameObject);

        squadLinkBehaviours = new SquadLinkBehaviour[sbc.Squad.SquadLinks.Length];

        for (int i = 0; i < sbc.Squad.SquadLinks.Length; i++)
        {
            GameObject linkObject = Instantiate(Resources.Load<GameObject>("Prefabs/FormationLink"));
            linkObject.transform.SetParent(FormationLayout);
            squadLinkBehaviours[i] = linkObject.AddComponent<SquadLinkBehaviour>();
            squadLinkBehaviours[i].SquadLink = sbc.Squad.SquadLinks[i];
            squadLinkBehaviours[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Order matters: refreshSsbs ends by recomputing team chemistry, which refreshLabel then
    /// shows, and the requirements panel is refreshed last against the updated squad.
    /// </summary>
    public void fullRefresh()
    {
        refreshSlbs();
        refreshSsbs();
        refreshLabel();
        RequirementsLayoutBehaviour.refresh();
    }

    public void refreshSlbs()
    {
        foreach (SquadLinkBehaviour slb in squadLinkBehaviours)
            slb.refresh();
    }

    /// <summary>
    /// Also recomputes IsSquadSperimental: true if any slot with a card shows the sprite of
    /// Card.list[6], otherwise false; every assignment starts the pitch fade again.
    /// </summary>
    public void refreshSsbs()
    {
        IsSquadSperimental = false;
        foreach (SquadSlotBehaviour ssb in squadSlotBehaviours)
            if (ssb != null)
            { 
                ssb.refresh();
                if (ssb.SquadSlot.futCardExists() && ssb.FUTCardMiniBehaviour.transform.GetComponent<Image>().sprite == Card.list[6].SpriteMini)
                    IsSquadSperimental = true;
            }
        sbc.Squad.refreshTeamChemistry();
    }

    public void refreshLabel()
    {
        Pitch.Find("SquadLabel").Find("Rating").Find("Value").GetComponent<Text>().text = sbc.Squad.Rating.ToString();
        Pitch.Find("SquadLabel").Find("Chemistry").Find("Value").GetComponent<Text>().text = sbc.Squad.TeamChemistry.ToString();
    }

    /// <summary>
    /// The offset is added in screen pixels, and z is set to the canvas plane distance so
    /// ScreenToWorldPoint returns a point on the canvas plane; an offset of (0, 5, 0) lands 5
    /// pixels above the pointer.
    /// </summary>
    public Vector3 getCurrentMousePosition(Vector3 extender)
    {
        Vector3 position = Input.mousePosition + extender;
        position.z = Canvas.GetComponent<UnityEngine.Canvas>().planeDistance;
        return Camera.main.ScreenToWorldPoint(position);
    }

    public static void escapeInstruction()
    {
        // Does nothing while the player search panel or the message background is showing, so
        // Escape there doesn't leave the screen.
        if (!current.SearchSquadPlayer.gameObject.activeSelf && !current.MessageBackground.gameObject.activeSelf)
        {
            SBCMenuBehaviour.returningFrom = sbc;

            // Replaces a tag with this challenge's id or appends one, so leaving the screen again
            // doesn't add a second tag for the same id.
            List<SBCTagsCollector.SBCTag> sbcTags = Initializer.savedData.mySbcsCollection.list;
            if (sbcTags.Exists(sbct => sbct.id == sbc.Id))
                sbcTags[sbcTags.FindIndex(sbct => sbct.id == sbc.Id)] = new SBCTagsCollector.SBCTag(sbc);
            else
                sbcTags.Add(new SBCTagsCollector.SBCTag(sbc));

            // Saved before the scene load so the updated tags are on disk when the menu scene
            // starts.
            SaveManager.EncryptedSave(Initializer.savedData, SavesData.EncryptedDataPath);
            SceneManager.LoadScene("SBCMenu");
        }
    }

    #endregion


    #region [Properties]

    /// <summary>
    /// Each panel property looks up its child by name on every access, with no caching; a renamed
    /// child makes Find return null.
    /// </summary>
    public Transform Canvas
    {
        get { return transform.Find("Canvas"); }
    }

    public Transform Pitch
    {
        get { return Canvas.Find("Pitch"); }
    }

    public Transform CardMenu
    {
        get { return Canvas.Find("CardMenu"); }
    }

    public Transform SearchSquadPlayer
    {
        get { return Canvas.Find("SearchSquadPlayer"); }
    }

    public Transform MessageBackground
    {
        get { return Canvas.Find("MessageBackground"); }
    }

    public Transform SperimentalPitch
    {
        get { return Pitch.Find("SperimentalPitch"); }
    }

    public Transform FormationLayout
    {
        get { return Pitch.Find("FormationLayout"); }
    }

    public Transform RequirementsLayout
    {
        get { return Pitch.Find("RequirementsLayout"); }
    }

    public RequirementsLayoutBehaviour RequirementsLayoutBehaviour
    {
        get { return RequirementsLayout.GetComponent<RequirementsLayoutBehaviour>(); }
    }

    public Transform SubstitutesRect
    {
        get { return Pitch.Find("SubstitutesRect"); }
    }

    public Transform SubstitutesRectLayout
    {
        get { return SubstitutesRect.Find("HLG"); }
    }

    public Transform CardGrabber
    {
        get { return Pitch.Find("CardGrabber"); }
    }

    public Transform SBCGenerics
    {
        get { return Pitch.Find("SBCGenerics"); }
    }

    public Transform SquadLabel
    {
        get { return Pitch.Find("SquadLabel"); }
    }

    public SquadSlotBehaviour[] SquadSlotBehaviours
    {
        get { return squadSlotBehaviours; }
    }

    /// <summary>
    /// Setting true shows the grabber; setting false hides it and, if a grabbing slot is recorded,
    /// ends its click and reactivates its card without clearing GrabbingFSB.
    /// </summary>
    public bool IsGrabbing
    {
        get { return isGrabbing; }
        set
        {
            isGrabbing = value;
            if (isGrabbing)
                CardGrabber.gameObject.SetActive(true);
            else
            {
                CardGrabber.gameObject.SetActive(false);
                if (grabbingFSB != null)
                {
                    grabbingFSB.IsClicking = false;
                    grabbingFSB.activateCard(); 
                }
            }
        }
    }

    public SquadSlotBehaviour GrabbingFSB
    {
        get { return grabbingFSB; }
        set { grabbingFSB = value; }
    }

    /// <summary>
    /// Set it to true to active it.
    /// </summary>
    public bool IsSquadSperimental
    {
        get { return sbc.Squad.IsSperimental; }
        // Writes the squad flag only when it differs but always sets
        // isSperimentalTransitionActive, so Update fades toward the current value even when
        // nothing changed.
        private set
        {
            if(sbc.Squad.IsSperimental != value)
                sbc.Squad.IsSperimental = value;
            isSperimentalTransitionActive = true;
        }
    }

    #endregion
}
