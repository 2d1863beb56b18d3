/*
 * Plays a frame-stepped reveal of one opened card. Start picks the card to feature from
 * PackOpenerBehaviour's shared list of opened cards, hides the card's parts and tags the card if
 * its id is not yet saved. Update then walks a phase state machine whose script is chosen by that
 * card's PackOpenType (0 to 3). Each phase reads the shared counter, which grows by 0.1 per frame
 * and is reset to zero by jumpToNextPackAnimationPhase, to fade, turn and slide the pack sides,
 * walkout hints and card parts. The last timed phase wires either a tap-to-continue handler or the
 * save button, and both handlers end by destroying this component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Expects child objects named PackSideA, PackSideB, Lightning, Confetti0, Confetti1, TouchText,
/// SavePackButton and CardNormal. Every accessor below looks the child up by name with
/// Transform.Find on each access. A renamed child makes Find return null, and the GetComponent or
/// Find call chained after it then throws.
/// </summary>
public class PackAnimationBehaviour : MonoBehaviour
{
    /// <summary>
    /// Guards both click handlers so that each acts only once, even if it is invoked again before
    /// Destroy removes the button at the end of the frame.
    /// </summary>
    private bool canCountTouch = true;
    /// <summary>
    /// Progress inside the current phase. Update adds 0.1 once per call, so the counter counts
    /// frames, not seconds: a threshold of 3 is reached after about 30 frames at any frame rate.
    /// </summary>
    private float counter;
    /// <summary>
    /// Set once side A passes 80 degrees during the opening phase, so the WalkoutChilds objects are
    /// switched on a single time instead of on every later frame.
    /// </summary>
    private bool hasWalkoutChildActivate;
    /// <summary>
    /// Index into the phase list of the current PackOpenType script. It only ever grows. Once it
    /// passes the last case, no case matches and the counter stops advancing.
    /// </summary>
    private int packAnimationPhase;
    /// <summary>
    /// Computed in Start for types 0 and 1 only; the type 2 and 3 scripts never read it.
    /// </summary>
    private Color lightningColor;
    /// <summary>
    /// Picks the card this animation is about by scanning the whole opened list on every access, so
    /// each colour property below repeats the scan. Starting from entry 0, a card with PackOpenType
    /// below 2 replaces the current pick when its type is no higher and its DiscardPrice is
    /// strictly higher. Example: entries (type 3, price 10), (type 1, price 50), (type 0, price 40)
    /// give the second entry, because 40 is not above 50. Equal prices keep the earlier pick. The
    /// list must hold at least one entry.
    /// </summary>
    private FUTCardInteractable FUTCardInteractable
    {
        get
        {
            FUTCardInteractable currentFUTCardInteractable = PackOpenerBehaviour.packOpenedFUTCardInteractables[0];
            foreach (FUTCardInteractable futCardInteractable in PackOpenerBehaviour.packOpenedFUTCardInteractables)
            {
                if (futCardInteractable.FUTCard.PackOpenType < 2)
                {
                    if ((futCardInteractable.FUTCard.PackOpenType <= currentFUTCardInteractable.FUTCard.PackOpenType) && (futCardInteractable.FUTCard.DiscardPrice > currentFUTCardInteractable.FUTCard.DiscardPrice))
                        currentFUTCardInteractable = futCardInteractable;
                }
            }
            return currentFUTCardInteractable;
        }
    }

    /// <summary>
    /// Read-only view of the per-phase counter. It restarts at zero on every phase change, so it
    /// measures only the current phase.
    /// </summary>
    public float Counter
    {
        get
        {
            return counter;
        }
    }

    /// <summary>
    /// Builds a new two-element array on each call. Index 0 is PackSideA, which the scripts turn by
    /// positive angles and push toward negative x. Index 1 is PackSideB, always moved as its
    /// mirror.
    /// </summary>
    private Transform[] PackSides
    {
        get
        {
            return new Transform[] { transform.Find("PackSideA"), transform.Find("PackSideB") };
        }
    }

    /// <summary>
    /// Enabled in Start only for types 0 and 1, and switched off again at the end of their phase 0.
    /// </summary>
    private Transform Lightning
    {
        get
        {
            return transform.Find("Lightning");
        }
    }

    /// <summary>
    /// Both particle systems are started together in the type 0 script. The first is tinted with
    /// the card background colour and the second with the lateral strip colour.
    /// </summary>
    private Transform[] Confetti
    {
        get
        {
            return new Transform[] { transform.Find("Confetti0"), transform.Find("Confetti1") };
        }
    }

    /// <summary>
    /// Enabled only in the multi-card branch, yet the last phase of every script fades its colour
    /// in either way.
    /// </summary>
    private Text TouchText
    {
        get
        {
            return transform.Find("TouchText").GetComponent<Text>();
        }
    }

    private Image PackTrigger
    {
        get
        {
            return transform.Find("PackTrigger").GetComponent<Image>();
        }
    }

    private Image WatchVideoButton
    {
        get
        {
            return transform.Find("WatchVideoButton").GetComponent<Image>();
        }
    }

    /// <summary>
    /// Shown only when the pack holds a single card. The save handler is added to the Button it
    /// already carries.
    /// </summary>
    private Transform SavePackButton
    {
        get
        {
            return transform.Find("SavePackButton");
        }
    }

    /// <summary>
    /// Root of the full card display. The accessors below find its named children, which Start
    /// hides so that the phases can fade them in one group at a time.
    /// </summary>
    private Transform FUTCardNormal
    {
        get
        {
            return transform.Find("CardNormal");
        }
    }

    /// <summary>
    /// Its alpha is changed by subtracting and adding rather than by assigning a new colour, so its
    /// RGB stays whatever the card display gave it.
    /// </summary>
    private Image Player
    {
        get
        {
            return FUTCardNormal.Find("Player").GetComponent<Image>();
        }
    }

    private Text Overall
    {
        get
        {
            return FUTCardNormal.Find("Overall").GetComponent<Text>();
        }
    }

    private Text Role
    {
        get
        {
            return FUTCardNormal.Find("Role").GetComponent<Text>();
        }
    }

    private Image Badge
    {
        get
        {
            return FUTCardNormal.Find("Badge").GetComponent<Image>();
        }
    }

    private Image Nationality
    {
        get
        {
            return FUTCardNormal.Find("Nationality").GetComponent<Image>();
        }
    }

    private Image ChemistryImage
    {
        get
        {
            return FUTCardNormal.Find("ChemistryStyle").Find("ChemistryImage").GetComponent<Image>();
        }
    }

    private Text ChemistryName
    {
        get
        {
            return FUTCardNormal.Find("ChemistryStyle").Find("ChemistryName").GetComponent<Text>();
        }
    }

    private Text Name
    {
        get
        {
            return FUTCardNormal.Find("Name").GetComponent<Text>();
        }
    }

    private Text LeftStatsNames
    {
        get
        {
            return FUTCardNormal.Find("LeftStatsNames").GetComponent<Text>();
        }
    }

    private Text RightStatsNames
    {
        get
        {
            return FUTCardNormal.Find("RightStatsNames").GetComponent<Text>();
        }
    }

    private Text LeftStatsValues
    {
        get
        {
            return FUTCardNormal.Find("LeftStatsValues").GetComponent<Text>();
        }
    }

    private Text RightStatsValues
    {
        get
        {
            return FUTCardNormal.Find("RightStatsValues").GetComponent<Text>();
        }
    }

    /// <summary>
    /// These four colour accessors read from the card chosen by the FUTCardInteractable property,
    /// so every use runs a full scan of the opened list.
    /// </summary>
    private Color LateralStripTextColor
    {
        get
        {
            return FUTCardInteractable.FUTCard.Card.LateralStripTextColor;
        }
    }

    private Color PlayerImageColor
    {
        get
        {
            return FUTCardInteractable.FUTCard.Card.PlayerImageColor;
        }
    }

    private Color NameTextColor
    {
        get
        {
            return FUTCardInteractable.FUTCard.Card.NameTextColor;
        }
    }

    private Color AttributesTextColor
    {
        get
        {
            return FUTCardInteractable.FUTCard.Card.AttributesTextColor;
        }
    }
    /// <summary>
    /// Prepares the card before the first Update: the card display is enabled but its children are
    /// hidden, so every later phase can fade them in from transparent.
    /// </summary>
    void Start()
    {
        FUTCardNormal.gameObject.SetActive(true);
        // Only types 0 and 1 show the lightning. The type 2 and 3 scripts never touch Lightning.
        if (FUTCardInteractable.FUTCard.PackOpenType < 2)
        {
            Color color = FUTCardInteractable.FUTCard.Card.BackgroundColor;
            // Blends each channel halfway toward white: a background red of 0.2 becomes 0.2 + 0.8
            // × 0.5 = 0.6, and a channel already at 1 stays 1. The alpha is not kept, because
            // every phase 0 frame rebuilds the colour with its own alpha.
            lightningColor = new Color(color.r + (1 - color.r) * 0.5f, color.g + (1 - color.g) * 0.5f, color.b + (1 - color.b) * 0.5f);
            Lightning.gameObject.SetActive(true);
        }
        // Hands the same selected card to the card display component, so that it and this
        // animation describe the same card.
        FUTCardNormal.GetComponent<FUTCardNormalBehaviour>().FUTCardInteractable = FUTCardInteractable;
        // Hides every child except those whose name contains NewCardTag, so an existing tag stays
        // visible. The phases later re-enable each part just before fading it in.
        foreach (Transform child in this.FUTCardNormal)
        {
            if (!child.gameObject.name.Contains("NewCardTag"))
            {
                child.gameObject.SetActive(false);
            }
        }
        // Tags the card as new when its Id is absent from the saved list of owned card ids. This
        // runs after the hiding loop, so the new tag is not switched off by it.
        if (!Initializer.savedData.myFutCardsIds.itemExistsInList(FUTCardInteractable.FUTCard.Id))
        {
            // Loads the prefab from Resources and instantiates it without a parent; it is
            // reparented on the next line.
            Transform newCardTag = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/PackOpener/NewCardTag")).transform;
            newCardTag.SetParent(this.FUTCardNormal);
            // Reset after SetParent, which by default keeps the world transform and would
            // otherwise alter the local scale and position to compensate for the parent.
            newCardTag.localScale = new Vector3(1f, 1f, 1f);
            newCardTag.localPosition = new Vector3(300f, 400f, 0f);
        }
    }

    /// <summary>
    /// Advances the animation one step per frame. The outer switch picks the script for the
    /// selected card's PackOpenType, the inner switch runs the current phase, and each phase ends
    /// by calling jumpToNextPackAnimationPhase from its final branch. A PackOpenType outside 0 to 3
    /// matches no case, so nothing here reveals the card.
    /// </summary>
    void Update()
    {
        switch (FUTCardInteractable.FUTCard.PackOpenType)
        {
            // Longest script, 14 phases (0 to 13). Lightning comes first, then the pack sides open
            // into walkout panels and the background dims. Nation, role and club hints are each
            // shown on the panels and slid away before the matching card part fades in. Confetti
            // and the final summary follow, then the exit setup and the card growth.
            case 0:
                switch (packAnimationPhase)
                {
                    // The lightning fades in over counter 0 to 1.5 and out over 1.5 to 3, then the
                    // screen holds until 6.
                    case 0:
                        if (counter <= 3f)
                        {
                            // Alpha is counter × 0.67: 0.1 gives 0.067 and 1.5 gives about 1.0. On
                            // the way down, counter 2.25 gives (3 - 2.25) × 0.67 ≈ 0.5.
                            if (counter <= 1.5f)
                                Lightning.GetComponent<Image>().color = new Color(lightningColor.r, lightningColor.g, lightningColor.b, counter * 0.67f);
                            else
                                Lightning.GetComponent<Image>().color = new Color(lightningColor.r, lightningColor.g, lightningColor.b, ((3f - counter) * 0.67f));
                        }
                        else if (counter >= 6f)
                        {
                            // Fills the walkout panels with the card's colours, images and texts
                            // while they are still hidden, before phase 1 opens the sides.
                            setWalkoutChilds();
                            Lightning.gameObject.SetActive(false);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Opens the pack over counter 0 to 4, then holds until 6.
                    case 1:
                        if (counter <= 4f)
                        {
                            if (!hasWalkoutChildActivate)
                            {
                                // Reads side A's angle as set on the previous frame. At 33.75
                                // degrees per counter unit it reaches 80 at about counter 2.4, so
                                // the panels appear partway through the turn. localEulerAngles
                                // reports 0 to 360, and side A only turns from 0 to 135 here.
                                if (PackSides[0].localEulerAngles.y >= 80f)
                                {
                                    hasWalkoutChildActivate = true;
                                    foreach (Transform packSide in PackSides)
                                    {
                                        packSide.Find("WalkoutChilds").gameObject.SetActive(true);
                                    }
                                }
                            }
                            // 135 / 4 = 33.75 degrees per unit, so the sides reach ±135 degrees at
                            // counter 4.
                            float rotation = (135f / 4f)*counter;

                            PackSides[0].localEulerAngles = new Vector3(0, rotation, 0);
                            PackSides[1].localEulerAngles = new Vector3(0, -rotation, 0);

                            // The side x offset grows from 192 to 9.5 × 4 + 192 = 230, and the
                            // depth grows from 0 to 68.75 × 4 = 275. Phase 13 starts from exactly
                            // x 230 and z 275, so the sides carry on without a jump.
                            float sideSummationPosition = 9.5f * counter + 192f;
                            float forwardSummationPosition = 68.75f * counter;
                            PackSides[0].localPosition = new Vector3(-sideSummationPosition, 0, forwardSummationPosition);
                            PackSides[1].localPosition = new Vector3(sideSummationPosition, 0, forwardSummationPosition);
                        }
                        else if (counter >= 6f)
                            jumpToNextPackAnimationPhase();
                        break;
                    // Dims the background of PackOpenerBehaviour.current, then waits until counter
                    // 7 before preparing the nation flag hints.
                    case 2:
                        if (counter <= 4f)
                        {
                            // Brightness runs from (4 - 0) × 0.25 = 1 at counter 0 down to (4 -
                            // 2.4) × 0.25 = 0.4 at counter 4. Phase 12 later ramps it back from
                            // 0.4 to 1.
                            float brightness = (4f - counter * 0.6f) * 0.25f;
                            PackOpenerBehaviour.current.Background.GetComponent<Image>().color = new Color(brightness, brightness, brightness, 1f);
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform nationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                                nationFlag.gameObject.SetActive(true);
                                // Starts transparent, so the fade in the next phase begins from
                                // zero instead of showing the full image for a frame.
                                nationFlag.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // The flags on both panels fade in over counter 0 to 2, hold until 4, then
                    // slide apart until 7.
                    case 3:
                        if (counter <= 7f)
                        {
                            Transform nationFlagA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                            Transform nationFlagB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                            if (counter <= 2f)
                            {
                                // 0.5 per unit gives full opacity at counter 2.
                                float alpha = counter * 0.5f;
                                nationFlagA.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                nationFlagB.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                            }
                            else if (counter >= 4f)
                            {
                                // Accelerating slide: (counter - 4)² × 80 is 0 at 4, 80 at 5 and
                                // 720 at 7. Side A's flag moves to positive x and side B's to
                                // negative x, both kept at y 16.
                                float summationPosition = (counter - 4f) * (counter - 4f) * 80f;
                                nationFlagA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                nationFlagB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                            }
                        }
                        else if (counter >= 7f)
                        {
                            // After the slide, the panel flags are hidden and the card's own
                            // Nationality image takes over, starting transparent.
                            foreach (Transform packSide in PackSides)
                            {
                                Transform nationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                                nationFlag.gameObject.SetActive(false);
                            }
                            Nationality.gameObject.SetActive(true);
                            Nationality.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Fades the Nationality image to white over counter 0 to 2, then holds until 7
                    // before preparing the role texts.
                    case 4:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Nationality.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform roleTextBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                                Transform roleText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                                roleTextBack.gameObject.SetActive(true);
                                roleText.gameObject.SetActive(true);
                                roleTextBack.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0f);
                                roleText.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Same fade, hold and slide pattern as the flags, applied to the back and
                    // front role texts on each panel.
                    case 5:
                        if (counter <= 7f)
                        {
                            Transform roleTextBackA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                            Transform roleTextBackB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                            Transform roleTextA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                            Transform roleTextB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                            if (counter <= 2f)
                            {
                                // The back text reaches only 2 × 0.1 = 0.2 alpha while the front
                                // text reaches 1, both in the card's lateral strip text colour.
                                float alpha = counter * 0.1f;
                                float alpha2 = counter * 0.5f;
                                roleTextBackA.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                                roleTextBackB.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                                roleTextA.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha2);
                                roleTextB.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha2);
                            }
                            else if (counter >= 4f)
                            {
                                float summationPosition = (counter - 4f) * (counter - 4f) * 80f;
                                roleTextBackA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                roleTextBackB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                                roleTextA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                roleTextB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                            }
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform roleTextBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                                Transform roleText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                                roleTextBack.gameObject.SetActive(false);
                                roleText.gameObject.SetActive(false);
                            }
                            // Role takes over from the panel texts and is faded in phase 6 in the
                            // lateral strip text colour.
                            Role.gameObject.SetActive(true);
                            Role.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 6:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Role.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform clubBadgeBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                                Transform clubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                                clubBadgeBack.gameObject.SetActive(true);
                                clubBadge.gameObject.SetActive(true);
                                clubBadgeBack.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                                clubBadge.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Repeats the pattern for the club badge images. The back badge is capped at
                    // 0.2 alpha, like the back role text.
                    case 7:
                        if (counter <= 7f)
                        {
                            Transform clubBadgeBackA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                            Transform clubBadgeBackB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                            Transform clubBadgeA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                            Transform clubBadgeB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                            if (counter <= 2f)
                            {
                                float alpha = counter * 0.1f;
                                float alpha2 = counter * 0.5f;
                                clubBadgeBackA.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                clubBadgeBackB.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                clubBadgeA.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha2);
                                clubBadgeB.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha2);
                            }
                            else if (counter >= 4f)
                            {
                                float summationPosition = (counter - 4f) * (counter - 4f) * 80f;
                                clubBadgeBackA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                clubBadgeBackB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                                clubBadgeA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                clubBadgeB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                            }
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform clubBadgeBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                                Transform clubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                                clubBadgeBack.gameObject.SetActive(false);
                                clubBadge.gameObject.SetActive(false);
                            }
                            Badge.gameObject.SetActive(true);
                            Badge.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // After the badge has faded in and the hold to 7 is over, the player image is
                    // enabled with its alpha lowered by one.
                    case 8:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Badge.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else if (counter >= 7f)
                        {
                            Player.gameObject.SetActive(true);
                            // Colour subtraction does not clamp, so this lowers alpha by exactly
                            // 1. An opaque image becomes 0, and one already below 1 goes negative
                            // and needs more increments below before it shows.
                            Player.color -= new Color(0f, 0f, 0f, 1f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 9:
                        if (counter <= 2f)
                        {
                            // Adds 0.05 alpha per frame instead of using the counter. Counter 0.1
                            // to 2 is about 20 frames, which adds about 1 alpha and makes an image
                            // that started at 0 opaque again.
                            Player.color += new Color(0f, 0f, 0f, 0.05f);
                        }
                        else if (counter >= 6f)
                        {
                            // This local counter shadows the field and only marks the first
                            // confetti system; the phase counter field is left unchanged.
                            int counter = 0;
                            foreach (Transform confetti in Confetti)
                            {
                                confetti.gameObject.SetActive(true);
                                // Play is called before the start colour is set. MainModule is a
                                // handle onto the live particle system, so an assignment through
                                // it takes effect on the system.
                                confetti.GetComponent<ParticleSystem>().Play();
                                ParticleSystem.MainModule confettiMMod = confetti.GetComponent<ParticleSystem>().main;
                                if (counter == 0)
                                {
                                    confettiMMod.startColor = FUTCardInteractable.FUTCard.Card.BackgroundColor;
                                    counter++;
                                }
                                else
                                {
                                    confettiMMod.startColor = FUTCardInteractable.FUTCard.Card.LateralStripColor;
                                }
                            }
                            foreach (Transform packSide in PackSides)
                            {
                                // Prepares the summary hints on both panels, transparent, for
                                // phase 10 to fade in.
                                Transform finalNationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalNationFlag");
                                Transform finalClubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalClubBadge");
                                Transform finalOverallText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalOverallText");
                                finalNationFlag.gameObject.SetActive(true);
                                finalClubBadge.gameObject.SetActive(true);
                                finalOverallText.gameObject.SetActive(true);
                                finalNationFlag.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                                finalClubBadge.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                                finalOverallText.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Fades in the final flag, badge and overall text together, then waits until 6
                    // before enabling the card's Overall and Name.
                    case 10:
                        if (counter <= 2f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform finalNationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalNationFlag");
                                Transform finalClubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalClubBadge");
                                Transform finalOverallText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalOverallText");
                                float alpha = counter * 0.5f;
                                finalNationFlag.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                finalClubBadge.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                finalOverallText.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            }
                        }
                        else if (counter >= 6f)
                        {
                            Overall.gameObject.SetActive(true);
                            Overall.color = new Color(0f, 0f, 0f, 0f);
                            Name.gameObject.SetActive(true);
                            Name.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Overall fades in the lateral strip text colour and Name in NameTextColor. At
                    // counter 3 the four stat texts are enabled, transparent.
                    case 11:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Overall.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            Name.color = new Color(NameTextColor.r, NameTextColor.g, NameTextColor.b, alpha);
                        }
                        else if (counter >= 3f)
                        {
                            LeftStatsNames.gameObject.SetActive(true);
                            LeftStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsNames.gameObject.SetActive(true);
                            RightStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            LeftStatsValues.gameObject.SetActive(true);
                            LeftStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsValues.gameObject.SetActive(true);
                            RightStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Fades the stats in over counter 0 to 2, restores the background between 8
                    // and 12, then sets up the way to leave the reveal.
                    case 12:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            LeftStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            LeftStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                        }
                        else if ((counter >= 8f) && (counter <= 12f))
                        {
                            float packCounter = counter - 8;
                            // Mirror of phase 2: with p = counter - 8, 1 - (4 - 0.6p) × 0.25 + 0.4
                            // is 0.4 at p 0 and 1.0 at p 4.
                            float brightness = 1f - (4f - packCounter * 0.6f) * 0.25f + 0.4f;
                            PackOpenerBehaviour.current.Background.GetComponent<Image>().color = new Color(brightness, brightness, brightness, 1f);
                        }
                        else if (counter >= 12f)
                        {
                            // With more than one opened card, the whole card display becomes a
                            // button that starts the transition. With one card, the save button
                            // appears instead.
                            if (PackOpenerBehaviour.packOpenedFUTCardInteractables.Count > 1)
                            {
                                TouchText.gameObject.SetActive(true);
                                TouchText.color = new Color(0f, 0f, 0f, 0f);
                                // The handler starts the transition, removes both the added Button
                                // and this component, then clears canCountTouch. Destroy waits
                                // until the end of the frame, so the flag assignment after it
                                // still runs.
                                FUTCardNormal.gameObject.AddComponent<Button>().onClick.AddListener(delegate{
                                    if (canCountTouch)
                                    {
                                        PackOpenerBehaviour.current.startTransition();
                                        Destroy(FUTCardNormal.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            else
                            {
                                SavePackButton.gameObject.SetActive(true);
                                // Adds to the save button's existing listeners rather than
                                // replacing them. The handler saves the one card, asks the opener
                                // to rebuild, then removes that button's Button component and this
                                // component.
                                SavePackButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        oneCardPackSave();
                                        PackOpenerBehaviour.current.startReBuild();
                                        Destroy(SavePackButton.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            // Advancing here makes this setup block run once; from the next frame
                            // on, phase 13 is active.
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    // Grows the card from scale 0.4 to 0.6, pushes the sides out from x 230 to
                    // 1030 and fades TouchText to white over counter 0 to 4. It then hides the
                    // sides and moves to phase 14, which no case handles.
                    case 13:
                        if (counter <= 4f)
                        {
                            float scale = 0.4f + counter * 0.05f;
                            FUTCardNormal.localScale = new Vector3(scale, scale, scale);

                            float summationPosition = 230f + (200f * counter);
                            PackSides[0].localPosition = new Vector3(-summationPosition, 0f, 275f);
                            PackSides[1].localPosition = new Vector3(summationPosition, 0f, 275f);

                            float alpha = counter * 0.25f;
                            TouchText.color = new Color(1f, 1f, 1f, alpha);
                        } else
                        {
                            PackSides[0].gameObject.SetActive(false);
                            PackSides[1].gameObject.SetActive(false);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                }
                // Checked after the switch. jumpToNextPackAnimationPhase resets the counter to 0
                // and this line adds 0.1, so a new phase first sees 0.1. After the last phase the
                // counter stays at 0 and stops.
                if (packAnimationPhase <= 13)
                    counter += 0.1f;
                break;
            // Same building blocks as type 0, but with shorter holds and no background dimming
            // phase, giving 13 phases (0 to 12). The lightning ends at 5 instead of 6, the nation
            // flags are prepared at the end of the opening phase, and several holds shrink to 3, 4
            // or 5.
            case 1:
                switch (packAnimationPhase)
                {
                    case 0:
                        if (counter <= 3f)
                        {
                            if (counter <= 1.5f)
                                Lightning.GetComponent<Image>().color = new Color(lightningColor.r, lightningColor.g, lightningColor.b, counter * 0.67f);
                            else
                                Lightning.GetComponent<Image>().color = new Color(lightningColor.r, lightningColor.g, lightningColor.b, ((3f - counter) * 0.67f));
                        }
                        else if (counter >= 5f)
                        {
                            setWalkoutChilds();
                            Lightning.gameObject.SetActive(false);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 1:
                        if (counter <= 4f)
                        {
                            if (!hasWalkoutChildActivate)
                            {
                                if (PackSides[0].localEulerAngles.y >= 80f)
                                {
                                    hasWalkoutChildActivate = true;
                                    foreach (Transform packSide in PackSides)
                                    {
                                        packSide.Find("WalkoutChilds").gameObject.SetActive(true);
                                    }
                                }
                            }
                            float rotation = (135f / 4f) * counter;

                            PackSides[0].localEulerAngles = new Vector3(0, rotation, 0);
                            PackSides[1].localEulerAngles = new Vector3(0, -rotation, 0);

                            float sideSummationPosition = 9.5f * counter + 192f;
                            float forwardSummationPosition = 68.75f * counter;
                            PackSides[0].localPosition = new Vector3(-sideSummationPosition, 0, forwardSummationPosition);
                            PackSides[1].localPosition = new Vector3(sideSummationPosition, 0, forwardSummationPosition);
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform nationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                                nationFlag.gameObject.SetActive(true);
                                nationFlag.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 2:
                        if (counter <= 7f)
                        {
                            Transform nationFlagA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                            Transform nationFlagB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                            if (counter <= 2f)
                            {
                                float alpha = counter * 0.5f;
                                nationFlagA.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                nationFlagB.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                            }
                            else if (counter >= 4f)
                            {
                                float summationPosition = (counter - 4f) * (counter - 4f) * 80f;
                                nationFlagA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                nationFlagB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                            }
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform nationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag");
                                nationFlag.gameObject.SetActive(false);
                            }
                            Nationality.gameObject.SetActive(true);
                            Nationality.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 3:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Nationality.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else if (counter >= 3f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform roleTextBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                                Transform roleText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                                roleTextBack.gameObject.SetActive(true);
                                roleText.gameObject.SetActive(true);
                                roleTextBack.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0f);
                                roleText.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 4:
                        if (counter <= 7f)
                        {
                            Transform roleTextBackA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                            Transform roleTextBackB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                            Transform roleTextA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                            Transform roleTextB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                            if (counter <= 2f)
                            {
                                float alpha = counter * 0.1f;
                                float alpha2 = counter * 0.5f;
                                roleTextBackA.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                                roleTextBackB.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                                roleTextA.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha2);
                                roleTextB.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha2);
                            }
                            else if (counter >= 4f)
                            {
                                float summationPosition = (counter - 4f) * (counter - 4f) * 80f;
                                roleTextBackA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                roleTextBackB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                                roleTextA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                roleTextB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                            }
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform roleTextBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack");
                                Transform roleText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText");
                                roleTextBack.gameObject.SetActive(false);
                                roleText.gameObject.SetActive(false);
                            }
                            Role.gameObject.SetActive(true);
                            Role.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 5:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Role.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                        }
                        else if (counter >= 3f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform clubBadgeBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                                Transform clubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                                clubBadgeBack.gameObject.SetActive(true);
                                clubBadge.gameObject.SetActive(true);
                                clubBadgeBack.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                                clubBadge.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 6:
                        if (counter <= 7f)
                        {
                            Transform clubBadgeBackA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                            Transform clubBadgeBackB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                            Transform clubBadgeA = PackSides[0].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                            Transform clubBadgeB = PackSides[1].Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                            if (counter <= 2f)
                            {
                                float alpha = counter * 0.1f;
                                float alpha2 = counter * 0.5f;
                                clubBadgeBackA.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                clubBadgeBackB.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                clubBadgeA.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha2);
                                clubBadgeB.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha2);
                            }
                            else if (counter >= 4f)
                            {
                                float summationPosition = (counter - 4f) * (counter - 4f) * 80f;
                                clubBadgeBackA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                clubBadgeBackB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                                clubBadgeA.localPosition = new Vector3(summationPosition, 16f, 0f);
                                clubBadgeB.localPosition = new Vector3(-summationPosition, 16f, 0f);
                            }
                        }
                        else if (counter >= 7f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform clubBadgeBack = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack");
                                Transform clubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge");
                                clubBadgeBack.gameObject.SetActive(false);
                                clubBadge.gameObject.SetActive(false);
                            }
                            Badge.gameObject.SetActive(true);
                            Badge.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 7:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Badge.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else if (counter >= 5f)
                        {
                            Player.gameObject.SetActive(true);
                            Player.color -= new Color(0f, 0f, 0f, 1f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 8:
                        if (counter <= 2f)
                        {
                            Player.color += new Color(0f, 0f, 0f, 0.05f);
                        }
                        else if (counter >= 4f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform finalNationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalNationFlag");
                                Transform finalClubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalClubBadge");
                                Transform finalOverallText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalOverallText");
                                finalNationFlag.gameObject.SetActive(true);
                                finalClubBadge.gameObject.SetActive(true);
                                finalOverallText.gameObject.SetActive(true);
                                finalNationFlag.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                                finalClubBadge.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
                                finalOverallText.GetComponent<Text>().color = new Color(0f, 0f, 0f, 0f);
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 9:
                        if (counter <= 2f)
                        {
                            foreach (Transform packSide in PackSides)
                            {
                                Transform finalNationFlag = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalNationFlag");
                                Transform finalClubBadge = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalClubBadge");
                                Transform finalOverallText = packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalOverallText");
                                float alpha = counter * 0.5f;
                                finalNationFlag.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                finalClubBadge.GetComponent<Image>().color = new Color(1f, 1f, 1f, alpha);
                                finalOverallText.GetComponent<Text>().color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            }
                        }
                        else if (counter >= 2f)
                        {
                            Overall.gameObject.SetActive(true);
                            Overall.color = new Color(0f, 0f, 0f, 0f);
                            Name.gameObject.SetActive(true);
                            Name.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 10:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Overall.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            Name.color = new Color(NameTextColor.r, NameTextColor.g, NameTextColor.b, alpha);
                        }
                        else if (counter >= 2f)
                        {
                            LeftStatsNames.gameObject.SetActive(true);
                            LeftStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsNames.gameObject.SetActive(true);
                            RightStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            LeftStatsValues.gameObject.SetActive(true);
                            LeftStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsValues.gameObject.SetActive(true);
                            RightStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 11:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            LeftStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            LeftStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                        }
                        else if (counter >= 8f)
                        {
                            if (PackOpenerBehaviour.packOpenedFUTCardInteractables.Count > 1)
                            {
                                TouchText.gameObject.SetActive(true);
                                TouchText.color = new Color(0f, 0f, 0f, 0f);
                                FUTCardNormal.gameObject.AddComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        PackOpenerBehaviour.current.startTransition();
                                        Destroy(FUTCardNormal.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            else
                            {
                                SavePackButton.gameObject.SetActive(true);
                                SavePackButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        oneCardPackSave();
                                        PackOpenerBehaviour.current.startReBuild();
                                        Destroy(SavePackButton.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 12:
                        if (counter <= 4f)
                        {
                            float scale = 0.4f + counter * 0.05f;
                            FUTCardNormal.localScale = new Vector3(scale, scale, scale);

                            float summationPosition = 230f + (200f * counter);
                            PackSides[0].localPosition = new Vector3(-summationPosition, 0f, 275f);
                            PackSides[1].localPosition = new Vector3(summationPosition, 0f, 275f);

                            float alpha = counter * 0.25f;
                            TouchText.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else
                        {
                            PackSides[0].gameObject.SetActive(false);
                            PackSides[1].gameObject.SetActive(false);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                }
                // 12 is this script's last phase, so the counter freezes once phase 13 is reached.
                if (packAnimationPhase <= 12)
                    counter += 0.1f;
                break;
            // Six phases (0 to 5), with no lightning and no walkout panels. The sides open and
            // fade out, then the card parts fade in three groups before the exit setup and the
            // card growth.
            case 2:
                switch (packAnimationPhase)
                {
                    case 0:
                        // The sides turn for counter 0 to 6, so they go past 135 degrees to 33.75
                        // × 6 = 202.5, while x and z reach 249 and 412.5.
                        if (counter <= 6f)
                        {
                            float rotation = (135f / 4f) * counter;
                            PackSides[0].localEulerAngles = new Vector3(0, rotation, 0);
                            PackSides[1].localEulerAngles = new Vector3(0, -rotation, 0);

                            float sideSummationPosition = 9.5f * counter + 192f;
                            float forwardSummationPosition = 68.75f * counter;
                            PackSides[0].localPosition = new Vector3(-sideSummationPosition, 0, forwardSummationPosition);
                            PackSides[1].localPosition = new Vector3(sideSummationPosition, 0, forwardSummationPosition);
                            if (counter >= 4f)
                            {
                                // Fades the side images over counter 4 to 6: (6 - 4) × 0.5 = 1,
                                // falling to 0 at 6.
                                float packCounter = (6f - counter) * 0.5f;
                                PackSides[0].GetComponent<Image>().color = new Color(1f, 1f, 1f, packCounter);
                                PackSides[1].GetComponent<Image>().color = new Color(1f, 1f, 1f, packCounter);
                            }
                        }
                        else if (counter >= 8f)
                        {
                            // The sides are hidden rather than slid away, so the last phase only
                            // scales the card and fades TouchText. Nationality and Role are
                            // enabled together, transparent.
                            PackSides[0].gameObject.SetActive(false);
                            PackSides[1].gameObject.SetActive(false);
                            Nationality.gameObject.SetActive(true);
                            Nationality.color = new Color(0f, 0f, 0f, 0f);
                            Role.gameObject.SetActive(true);
                            Role.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 1:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Nationality.color = new Color(1f, 1f, 1f, alpha);
                            Role.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                        }
                        else if (counter >= 5f)
                        {
                            // The club badge is shown after Nationality and Role have faded
                            // together and held until 5.
                            Badge.gameObject.SetActive(true);
                            Badge.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 2:
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Badge.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else if (counter >= 5f)
                        {
                            Player.gameObject.SetActive(true);
                            Player.color -= new Color(0f, 0f, 0f, 1f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 3:
                        // The player image gains alpha per frame as in type 0. Once counter passes
                        // 2, all six text parts are enabled together, transparent.
                        if (counter <= 2f)
                        {
                            Player.color += new Color(0f, 0f, 0f, 0.05f);
                        }
                        else if (counter >= 2f)
                        {
                            Overall.gameObject.SetActive(true);
                            Overall.color = new Color(0f, 0f, 0f, 0f);
                            Name.gameObject.SetActive(true);
                            Name.color = new Color(0f, 0f, 0f, 0f);
                            LeftStatsNames.gameObject.SetActive(true);
                            LeftStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsNames.gameObject.SetActive(true);
                            RightStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            LeftStatsValues.gameObject.SetActive(true);
                            LeftStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsValues.gameObject.SetActive(true);
                            RightStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 4:
                        // All six texts fade together, each in the colour from its own source.
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Overall.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            Name.color = new Color(NameTextColor.r, NameTextColor.g, NameTextColor.b, alpha);
                            LeftStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            LeftStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                        }
                        else if (counter >= 6f)
                        {
                            if (PackOpenerBehaviour.packOpenedFUTCardInteractables.Count > 1)
                            {
                                TouchText.gameObject.SetActive(true);
                                TouchText.color = new Color(0f, 0f, 0f, 0f);
                                FUTCardNormal.gameObject.AddComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        PackOpenerBehaviour.current.startTransition();
                                        Destroy(FUTCardNormal.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            else
                            {
                                SavePackButton.gameObject.SetActive(true);
                                SavePackButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        oneCardPackSave();
                                        PackOpenerBehaviour.current.startReBuild();
                                        Destroy(SavePackButton.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 5:
                        if (counter <= 4f)
                        {
                            float scale = 0.4f + counter * 0.05f;
                            FUTCardNormal.localScale = new Vector3(scale, scale, scale);

                            float alpha = counter * 0.25f;
                            TouchText.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else
                        {
                            // No sides are hidden here, because phase 0 already disabled them.
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                }
                if (packAnimationPhase <= 5)
                    counter += 0.1f;
                break;
            // Three phases (0 to 2). The sides open and fade out as in type 2, then every card
            // part, including the player image, fades in at once before the exit setup and the
            // card growth.
            case 3:
                switch (packAnimationPhase)
                {
                    case 0:
                        if (counter <= 6f)
                        {
                            float rotation = (135f / 4f) * counter;
                            PackSides[0].localEulerAngles = new Vector3(0, rotation, 0);
                            PackSides[1].localEulerAngles = new Vector3(0, -rotation, 0);

                            float sideSummationPosition = 9.5f * counter + 192f;
                            float forwardSummationPosition = 68.75f * counter;
                            PackSides[0].localPosition = new Vector3(-sideSummationPosition, 0, forwardSummationPosition);
                            PackSides[1].localPosition = new Vector3(sideSummationPosition, 0, forwardSummationPosition);
                            if (counter >= 4f)
                            {
                                float packCounter = (6f - counter) * 0.5f;
                                PackSides[0].GetComponent<Image>().color = new Color(1f, 1f, 1f, packCounter);
                                PackSides[1].GetComponent<Image>().color = new Color(1f, 1f, 1f, packCounter);
                            }
                        }
                        else if (counter >= 8f)
                        {
                            // Enables every card part in one step. Each stays transparent until
                            // phase 1, and the player image has its alpha lowered by one.
                            PackSides[0].gameObject.SetActive(false);
                            PackSides[1].gameObject.SetActive(false);
                            Nationality.gameObject.SetActive(true);
                            Nationality.color = new Color(0f, 0f, 0f, 0f);
                            Role.gameObject.SetActive(true);
                            Role.color = new Color(0f, 0f, 0f, 0f);
                            Badge.gameObject.SetActive(true);
                            Badge.color = new Color(0f, 0f, 0f, 0f);
                            Player.gameObject.SetActive(true);
                            Player.color -= new Color(0f, 0f, 0f, 1f);
                            Overall.gameObject.SetActive(true);
                            Overall.color = new Color(0f, 0f, 0f, 0f);
                            Name.gameObject.SetActive(true);
                            Name.color = new Color(0f, 0f, 0f, 0f);
                            LeftStatsNames.gameObject.SetActive(true);
                            LeftStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsNames.gameObject.SetActive(true);
                            RightStatsNames.color = new Color(0f, 0f, 0f, 0f);
                            LeftStatsValues.gameObject.SetActive(true);
                            LeftStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            RightStatsValues.gameObject.SetActive(true);
                            RightStatsValues.color = new Color(0f, 0f, 0f, 0f);
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 1:
                        // One fade drives all parts: texts and badges reach full alpha at counter
                        // 2, and the player image gains 0.05 per frame, about 1 over the same 20
                        // frames.
                        if (counter <= 2f)
                        {
                            float alpha = counter * 0.5f;
                            Nationality.color = new Color(1f, 1f, 1f, alpha);
                            Role.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            Badge.color = new Color(1f, 1f, 1f, alpha);
                            Player.color = Player.color + new Color(0f, 0f, 0f, 0.05f);
                            Overall.color = new Color(LateralStripTextColor.r, LateralStripTextColor.g, LateralStripTextColor.b, alpha);
                            Name.color = new Color(NameTextColor.r, NameTextColor.g, NameTextColor.b, alpha);
                            LeftStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsNames.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            LeftStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                            RightStatsValues.color = new Color(AttributesTextColor.r, AttributesTextColor.g, AttributesTextColor.b, alpha);
                        }
                        else if (counter >= 6f)
                        {
                            if (PackOpenerBehaviour.packOpenedFUTCardInteractables.Count > 1)
                            {
                                TouchText.gameObject.SetActive(true);
                                TouchText.color = new Color(0f, 0f, 0f, 0f);
                                FUTCardNormal.gameObject.AddComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        PackOpenerBehaviour.current.startTransition();
                                        Destroy(FUTCardNormal.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            else
                            {
                                SavePackButton.gameObject.SetActive(true);
                                SavePackButton.gameObject.GetComponent<Button>().onClick.AddListener(delegate {
                                    if (canCountTouch)
                                    {
                                        oneCardPackSave();
                                        PackOpenerBehaviour.current.startReBuild();
                                        Destroy(SavePackButton.gameObject.GetComponent<Button>());
                                        Destroy(this);
                                        canCountTouch = false;
                                    }
                                });
                            }
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                    case 2:
                        // Same growth as the other scripts' last phase, without moving the sides,
                        // which phase 0 already hid.
                        if (counter <= 4f)
                        {
                            float scale = 0.4f + counter * 0.05f;
                            FUTCardNormal.localScale = new Vector3(scale, scale, scale);

                            float alpha = counter * 0.25f;
                            TouchText.color = new Color(1f, 1f, 1f, alpha);
                        }
                        else
                        {
                            jumpToNextPackAnimationPhase();
                        }
                        break;
                }
                // 3 is the first phase past this script's end, so the counter freezes there.
                if (packAnimationPhase <= 2)
                    counter += 0.1f;
                break;
        }
    }

    /// <summary>
    /// Fills both walkout panels from the selected card. Only types 0 and 1 call it, at the end of
    /// phase 0, before the panels are enabled in phase 1. The text colours set here are overwritten
    /// with transparent when each text is enabled, so only the text content survives to be faded.
    /// </summary>
    private void setWalkoutChilds()
    {
        foreach (Transform packSide in PackSides)
        {
            // Each panel background uses the card's lateral strip colour.
            packSide.Find("WalkoutChilds").Find("Background").GetComponent<Image>().color = FUTCardInteractable.FUTCard.Card.LateralStripColor;
            // Image loading runs as coroutines started on this component, so the flags and badges
            // may be filled a few frames later. Unity stops these coroutines if this component is
            // destroyed.
            StartCoroutine(FUTCardInteractable.FUTCard.PlayerBio.Nation.setImageToImageComponent(packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("NationFlag").GetComponent<Image>()));
            StartCoroutine(FUTCardInteractable.FUTCard.PlayerBio.Nation.setImageToImageComponent(packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalNationFlag").GetComponent<Image>()));
            // The same club image goes into three slots: the back badge, the front badge and the
            // final summary badge.
            StartCoroutine(FUTCardInteractable.FUTCard.Club.setImageToImageComponent(packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadgeBack").GetComponent<Image>()));
            StartCoroutine(FUTCardInteractable.FUTCard.Club.setImageToImageComponent(packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("ClubBadge").GetComponent<Image>()));
            StartCoroutine(FUTCardInteractable.FUTCard.Club.setImageToImageComponent(packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalClubBadge").GetComponent<Image>()));
            packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack").GetComponent<Text>().color = FUTCardInteractable.FUTCard.Card.LateralStripTextColor;
            // Both role texts carry the role name, so the back and front copies differ only in
            // alpha during the fade.
            packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleTextBack").GetComponent<Text>().text = FUTCardInteractable.FUTCard.Role.Name;
            packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText").GetComponent<Text>().color = FUTCardInteractable.FUTCard.Card.LateralStripTextColor;
            packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("RoleText").GetComponent<Text>().text = FUTCardInteractable.FUTCard.Role.Name;
            packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalOverallText").GetComponent<Text>().color = FUTCardInteractable.FUTCard.Card.LateralStripTextColor;
            // Overall is written as plain ToString text for the final summary.
            packSide.Find("WalkoutChilds").Find("Background").Find("PlayerHints").Find("FinalOverallText").GetComponent<Text>().text = FUTCardInteractable.FUTCard.Overall.ToString();
        }
    }

    /// <summary>
    /// Every phase measures its time from zero because of this reset. After Update calls it, the
    /// limit check at the end of the current PackOpenType case decides whether 0.1 is added at
    /// once.
    /// </summary>
    void jumpToNextPackAnimationPhase()
    {
        counter = 0f;
        packAnimationPhase++;
    }

    /// <summary>
    /// Commits a single-card pack to the saved data and writes it to disk. Only the save-button
    /// handler calls it, and that handler exists only when the opened list holds one card, so entry
    /// 0 is that card.
    /// </summary>
    private void oneCardPackSave()
    {
        FUTCardInteractable futCardInteractable = PackOpenerBehaviour.packOpenedFUTCardInteractables[0];
        Initializer.savedData.addFutCardToClub(futCardInteractable.FUTCard);
        // Resets the record of the pack in progress to no opened card ids and an opened pack id of
        // -1.
        Initializer.savedData.packOpenedFUTCardIds = new List<int>();
        Initializer.savedData.packOpenedId = -1;
        // Removes the pack being opened from the owned pack ids.
        Initializer.savedData.myPackIds.Remove(Initializer.savedData.packIdToOpen);
        // Must run before packIdToOpen is overwritten below. A pack id not found in
        // Pack.standardPackIds sets hasToReturnToMyPacks on the opener.
        if (!Array.Exists(Pack.standardPackIds, delegate (int pId)
        {
            return pId == Initializer.savedData.packIdToOpen;
        }))
        {
            PackOpenerBehaviour.current.hasToReturnToMyPacks = true;
        }
        // Also compares against the id before it is reset, clearing globalLRPurchasedPackId to -1
        // when it names the pack just opened.
        if (Initializer.savedData.globalLRPurchasedPackId == Initializer.savedData.packIdToOpen)
            Initializer.savedData.globalLRPurchasedPackId = -1;
        // The next pack to open falls back to the standard pack id.
        Initializer.savedData.packIdToOpen = Initializer.savedData.standardPackId;
        // Writes the whole saved data object once, after all changes, through
        // SaveManager.EncryptedSave to SavesData.EncryptedDataPath.
        SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
    }
}
