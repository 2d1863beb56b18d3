/*
 * Drives the slide-out side menu and top bar that each scene shares, and publishes itself through
 * the static current field so other code can reach the bar, the coin count and the back button.
 * Start reads the menu width, marks the current scene's button, and wires every button, badge and
 * tap handler. Toggling the menu flips isShowed and re-enables the component. Update then eases
 * the slide offset toward its target each frame and disables itself once the target is reached.
 * Scene-changing buttons first run allButtonsOnClickBehaviour so an open builder's progress is
 * stored before the new scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MenuBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is available to other scripts' Start methods; the static Coins setter
    /// and setBackButtonActive both go through it.
    /// </summary>
    public static MenuBehaviour current;

    bool isShowed;
    /// <summary>
    /// Horizontal offset of the menu, from 0 (fully open) to maxMLS (fully hidden); Update eases it
    /// between those ends.
    /// </summary>
    float menuLayoutSliding;
    /// <summary>
    /// Width of the MenuLayout rect, which is the offset needed to push the menu fully out of view.
    /// </summary>
    float maxMLS;
    float maxMLSReciprocal;

    Vector2 screenHalfSizes;

    // Use this for initialization
    void Awake()
    {
        current = this;
    }
    /// <summary>
    /// Starts hidden: the offset equals the full width, and the background stays inactive until the
    /// menu is opened.
    /// </summary>
    void Start()
    {
        SquadBuilderBehaviour.isFromSaved = false;

        maxMLS = MenuLayout.GetComponent<RectTransform>().sizeDelta.x;
        maxMLSReciprocal = 1.0f / maxMLS;
        menuLayoutSliding = maxMLS;

        // Forces a canvas layout pass so the canvas rect read on the next line already has its
        // real size.
        UnityEngine.Canvas.ForceUpdateCanvases();
        screenHalfSizes = GameObject.Find("Main Camera").transform.Find("Canvas").GetComponent<RectTransform>().rect.size * 0.5f;

        Background.SetActive(false);

        // A tap on the dimmed background closes the menu, but only while it is open.
        Background.AddComponent<Button>().onClick.AddListener(() =>
        {
            if (isShowed)
            {
                manageIsShowed();
            }
        });

        MenuButton.GetComponent<Button>().onClick.AddListener(()=>{
            manageIsShowed();
        });

        // Badge visibility for Button (3), Button (6) and Button (7) follows flags owned by other
        // classes and is read only here, once per scene load.
        if (Initializer.hasNewSBCGsBeenAdded)
        {
            MenuLayout.transform.Find("Button (3)").Find("New").gameObject.SetActive(true);
        }
        else
        {
            MenuLayout.transform.Find("Button (3)").Find("New").gameObject.SetActive(false);
        }

        if (StayUpdatedBehaviour.isAvailable)
        {
            MenuLayout.transform.Find("Button (6)").Find("StayUpdated").gameObject.SetActive(true);
        }
        else
        {
            MenuLayout.transform.Find("Button (6)").Find("StayUpdated").gameObject.SetActive(false);
        }

        MenuLayout.transform.Find("Button (7)").Find("Notification").gameObject.SetActive(SettingsBehaviour.isToCheck);

        // Picks the menu entry for the active scene. CardViewer maps to Button (1) only when a
        // squad slot is being filled, and to Button (0) otherwise. Any scene not listed falls back
        // to Button (8).
        Transform BtnOfScene;

        switch (SceneManager.GetActiveScene().name)
        {
            case "PlayerSearch":
                BtnOfScene = MenuLayout.transform.Find("Button (0)");
                break;
            case "CardViewer":
                if (CardViewerMenu.SquadSlot == null)
                {
                    BtnOfScene = MenuLayout.transform.Find("Button (0)");
                }
                else
                {
                    BtnOfScene = MenuLayout.transform.Find("Button (1)");
                }
                break;
            case "SquadBuilder":
                ToolsButton.gameObject.SetActive(true);
                ToolsButton.gameObject.AddComponent<SquadBuilderToolsButtonBehaviour>();
                BtnOfScene = MenuLayout.transform.Find("Button (1)");
                break;
            case "PackOpener":
            case "PackStore":
                BtnOfScene = MenuLayout.transform.Find("Button (2)");
                break;
            case "SBCMenu":
            case "SBCBuilder":
                BtnOfScene = MenuLayout.transform.Find("Button (3)");
                break;
            case "MyCards":
                BtnOfScene = MenuLayout.transform.Find("Button (4)");
                break;
            case "Transfers":
            case "Trading":
            case "Showcase":
            case "TransferMarket":
            case "TransferList":
                BtnOfScene = MenuLayout.transform.Find("Button (5)");
                break;
            case "StayUpdated":
                BtnOfScene = MenuLayout.transform.Find("Button (6)");
                break;
            case "Settings":
                BtnOfScene = MenuLayout.transform.Find("Button (7)");
                break;
            case "DraftMenu":
                BtnOfScene = MenuLayout.transform.Find("Button (9)");
                break;
            case "DraftBuilder":
                // The tools button is shown in DraftBuilder only once the draft team is complete;
                // in SquadBuilder it is always shown.
                if (DraftMenuBehaviour.draft.isTeamCompleted())
                {
                    ToolsButton.gameObject.SetActive(true);
                    ToolsButton.gameObject.AddComponent<DraftBuilderToolsButtonBehaviour>();
                }
                BtnOfScene = MenuLayout.transform.Find("Button (9)");
                break;
            default:
                BtnOfScene = MenuLayout.transform.Find("Button (8)");
                break;
        }

        // Marks the current scene's entry as dark with white icon and text, which is the reverse
        // of the normal white entry with dark icon and text. Its background is then no longer
        // white, so the loop below skips it and the click handlers below ignore it.
        BtnOfScene.GetComponent<Image>().color = new Color(0.125f, 0.125f, 0.1875f);

        BtnOfScene.Find("Image").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
        BtnOfScene.Find("Text").GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);

        // Each menu entry whose background is still white gets press feedback. PointerDown shows
        // the dark look, and PointerExit or PointerUp restore the white look. Each such child must
        // already carry an EventTrigger component, because one is fetched here and never added.
        foreach (Transform button in MenuLayout.transform)
        {
            if (button.GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                {
                    EventTrigger.Entry entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerDown;

                    entry.callback.AddListener((eventData) =>
                    {
                        button.GetComponent<Image>().color = new Color(0.125f, 0.125f, 0.1875f);
                        button.Find("Image").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
                        button.Find("Text").GetComponent<Text>().color = new Color(1.0f, 1.0f, 1.0f);
                    });

                    button.GetComponent<EventTrigger>().triggers.Add(entry);
                }

                {
                    EventTrigger.Entry entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerExit;

                    entry.callback.AddListener((eventData) =>
                    {
                        button.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
                        button.Find("Image").GetComponent<Image>().color = new Color(0.125f, 0.125f, 0.1875f);
                        button.Find("Text").GetComponent<Text>().color = new Color(0.125f, 0.125f, 0.1875f);
                    });

                    button.GetComponent<EventTrigger>().triggers.Add(entry);
                }

                {
                    EventTrigger.Entry entry = new EventTrigger.Entry();
                    entry.eventID = EventTriggerType.PointerUp;

                    entry.callback.AddListener((eventData) =>
                    {
                        button.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
                        button.Find("Image").GetComponent<Image>().color = new Color(0.125f, 0.125f, 0.1875f);
                        button.Find("Text").GetComponent<Text>().color = new Color(0.125f, 0.125f, 0.1875f);
                    });

                    button.GetComponent<EventTrigger>().triggers.Add(entry);
                }
            }
        }

        // Every scene button follows the same pattern. The white-background check stops the
        // current scene's own button from reloading its scene. allButtonsOnClickBehaviour then
        // runs before LoadScene so any save happens first.
        MenuLayout.transform.Find("Button (0)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (0)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();
                
                SceneManager.LoadScene("PlayerSearch");

                // Clears the squad slot so that a later CardViewer load does not treat itself as
                // squad slot selection.
                if (CardViewerMenu.SquadSlot != null)
                {
                    CardViewerMenu.SquadSlot = null;
                }
            }
        });

        MenuLayout.transform.Find("Button (1)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (1)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();

                // Makes sure both the unsaved squad and the active squad exist before SquadBuilder
                // opens. Existing squads are kept; new ones use the first formation in the list
                // and the chemistry-influenced type.
                if (SquadBuilderBehaviour.currentUnsavedSquad == null)
                {
                    SquadBuilderBehaviour.currentUnsavedSquad = new Squad("My Squad", Squad.SquadTypes.ChemistryInfluenced, Formation.list[0]);
                }

                if (SquadBuilderBehaviour.Squad == null)
                {
                    SquadBuilderBehaviour.Squad = SquadBuilderBehaviour.currentUnsavedSquad;
                }

                SceneManager.LoadScene("SquadBuilder");

                // Set right after LoadScene. The static value is still cleared before SquadBuilder
                // starts, because LoadScene completes on the next frame.
                CardViewerMenu.SquadSlot = null;
            }
        });

        MenuLayout.transform.Find("Button (2)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (2)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();
                SceneManager.LoadScene("PackOpener");
            }
        });

        MenuLayout.transform.Find("Button (3)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (3)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();
                
                SceneManager.LoadScene("SBCMenu");
            }
        });

        MenuLayout.transform.Find("Button (4)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (4)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();
                SceneManager.LoadScene("MyCards");
            }
        });

        MenuLayout.transform.Find("Button (5)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (5)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();
                SceneManager.LoadScene("Transfers");
            }
        });

        MenuLayout.transform.Find("Button (6)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (6)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();

                // Records the scene being left so StayUpdated can lead back to it; the Settings
                // button does the same below.
                StayUpdatedBehaviour.previousSceneName = SceneManager.GetActiveScene().name;

                SceneManager.LoadScene("StayUpdated");
            }
        });

        MenuLayout.transform.Find("Button (7)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (7)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();

                // Opening Settings clears the flag that shows the notification badge on Button
                // (7).
                SettingsBehaviour.isToCheck = false;

                SettingsBehaviour.previousSceneName = SceneManager.GetActiveScene().name;

                SceneManager.LoadScene("Settings");
            }
        });

        MenuLayout.transform.Find("Button (9)").GetComponent<Button>().onClick.AddListener(()=>{
            if (MenuLayout.transform.Find("Button (9)").GetComponent<Image>().color == new Color(1.0f, 1.0f, 1.0f))
            {
                allButtonsOnClickBehaviour();

                SceneManager.LoadScene("DraftMenu");
            }
        });

        // The banner opens the app's store listing, choosing the listing by whether Initializer
        // reports an iOS device.
        BannerShapeTriggerer.GetComponent<Button>().onClick.AddListener(()=>{
            if (!Initializer.isIOS())
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.squadapp");
            }
            else
            {
                Application.OpenURL("https://itunes.apple.com/us/app/example-squad-app/id0000000000");
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 originalPos = MenuLayout.transform.localPosition;

        // Opening shrinks the offset by s*0.8-1 per frame. With maxMLS 300 this gives 300, 239,
        // 190.2, 151.2 and so on, and the -1 together with the clamp makes it reach exactly 0 in a
        // finite number of frames. Because the value is clamped, the exact float comparison below
        // can succeed.
        if (isShowed)
        {
            menuLayoutSliding = Mathf.Max(0.0f, menuLayoutSliding * 0.8f - 1.0f);

            if (menuLayoutSliding == 0.0f)
            {
                this.enabled = false;
            }
        }
        else
        {
            // Closing grows the offset by (s+1)*1.25 per frame, for example 0, 1.25, 2.81, 4.77,
            // until it clamps at exactly maxMLS. The +1 lets the offset leave 0, since multiplying
            // 0 alone would never change it. The menu and background are deactivated only at this
            // point, so the slide-out stays visible while it runs.
            menuLayoutSliding = Mathf.Min(maxMLS, (menuLayoutSliding + 1.0f) * 1.25f);

            if (menuLayoutSliding == maxMLS)
            {
                Background.SetActive(false);
                MenuLayout.SetActive(false);
                this.enabled = false;
            }
        }

        Color originalBgColor = Background.GetComponent<Image>().color;
        // Background alpha is (maxMLS - offset) * 0.5 / maxMLS. It goes from 0 when hidden to 0.5
        // when fully open, for example 0.25 at half the width.
        Background.GetComponent<Image>().color = new Color(originalBgColor.r, originalBgColor.g, originalBgColor.b, (maxMLS - menuLayoutSliding) * 0.5f * maxMLSReciprocal);

        // The layout's x is placed at minus half the canvas width, then moved further left by the
        // current offset. Only x is changed; y and z are kept.
        MenuLayout.transform.localPosition = new Vector3(-menuLayoutSliding - screenHalfSizes.x, originalPos.y, originalPos.z);
    }

    /// <summary>
    /// Runs on each scene-changing button click. When leaving SBCBuilder while its behaviour is
    /// alive, it replaces the saved tag that has the same Id as the current challenge, or appends a
    /// new tag, and then writes all saved data through SaveManager.EncryptedSave. In every other
    /// scene it does nothing.
    /// </summary>
    void allButtonsOnClickBehaviour()
    {
        if (SceneManager.GetActiveScene().name == "SBCBuilder" && SBCBuilderBehaviour.current != null)
        {
            SquadBuildingChallenge sbc = SBCBuilderBehaviour.sbc;
            List<SBCTagsCollector.SBCTag> sbcTagList = Initializer.savedData.mySbcsCollection.list;

            if (sbcTagList.Exists(sbct => sbct.id == sbc.Id))
            {
                sbcTagList[sbcTagList.FindIndex(sbct => sbct.id == sbc.Id)] = new SBCTagsCollector.SBCTag(sbc);
            }
            else
            {
                sbcTagList.Add(new SBCTagsCollector.SBCTag(sbc));
            }

            SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
        }
    }

    /// <summary>
    /// Flips between open and closed and re-enables Update so it can animate toward the new end.
    /// Half the canvas size is read again on each toggle. Opening activates the layout and
    /// background at once, while closing leaves them active until Update finishes the slide. The
    /// menu icon is swapped to match the new state.
    /// </summary>
    void manageIsShowed()
    {
        if (isShowed)
        {
            screenHalfSizes = transform.parent.GetComponent<RectTransform>().rect.size * 0.5f;

            isShowed = false;
            this.enabled = true;
            MenuButton.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/MenuButtonImages/MenuIcon");
        }
        else
        {
            screenHalfSizes = transform.parent.GetComponent<RectTransform>().rect.size * 0.5f;

            isShowed = true;
            this.enabled = true;
            MenuButton.transform.Find("Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/MenuButtonImages/LeftArrowIcon");
            MenuLayout.SetActive(true);
            Background.SetActive(true);
        }
    }

    /// <summary>
    /// This property and those below look up children by name on each access and never cache the
    /// result. A renamed or missing child makes the .gameObject access throw.
    /// </summary>
    public Vector2 CanvasSize
    {
        get
        {
            return transform.parent.GetComponent<RectTransform>().rect.size;
        }
    }

    public Transform Canvas
    {
        get
        {
            return transform.parent;
        }
    }

    public GameObject Bar
    {
        get
        {
            return transform.Find("Bar").gameObject;
        }
    }

    public GameObject Triggerer
    {
        get
        {
            return transform.Find("Triggerer").gameObject;
        }
    }

    public GameObject HighBar
    {
        get
        {
            return Bar.transform.Find("HighBar").gameObject;
        }
    }

    public GameObject CoinsImage
    {
        get
        {
            return Bar.transform.Find("CoinsImage").gameObject;
        }
    }

    public GameObject CoinsText
    {
        get
        {
            return CoinsImage.transform.Find("CoinsText").gameObject;
        }
    }

    public GameObject MenuButton
    {
        get
        {
            return HighBar.transform.Find("Button").gameObject;
        }
    }

    public GameObject ToolsButton
    {
        get
        {
            return HighBar.transform.Find("ToolsButton").gameObject;
        }
    }

    public GameObject BackButton
    {
        get
        {
            return transform.Find("BackButton").gameObject;
        }
    }

    private MenuBarManagerBehaviour MenuBarManagerBehaviour
    {
        get
        {
            return Bar.GetComponent<MenuBarManagerBehaviour>();
        }
    }

    public GameObject Background
    {
        get
        {
            return transform.Find("Background").gameObject;
        }
    }

    public GameObject MenuLayout
    {
        get
        {
            return transform.Find("MenuLayout").gameObject;
        }
    }

    public GameObject BannerShape
    {
        get
        {
            return transform.Find("BannerShape").gameObject;
        }
    }

    public GameObject BannerShapeTriggerer
    {
        get
        {
            return BannerShape.transform.Find("Triggerer").gameObject;
        }
    }

    public GameObject Blocker
    {
        get
        {
            return transform.Find("Blocker").gameObject;
        }
    }

    /// <summary>
    /// The getter and setter read and write the coin total held in Initializer.savedData. The
    /// setter pushes the new value to the bar when a menu instance exists. When no menu instance
    /// exists, it stores the value in MenuBarManagerBehaviour.waitingCoins.
    /// </summary>
    public static int Coins
    {
        get
        {
            return Initializer.savedData.Coins;
        }
        set
        {
            Initializer.savedData.Coins = value;

            if (current != null)
            {
                current.MenuBarManagerBehaviour.setCoins(Initializer.savedData.Coins);
            }
            else
            {
                MenuBarManagerBehaviour.waitingCoins = Initializer.savedData.Coins;
            }
        }
    }

    /// <summary>
    /// Opening the back button is skipped in PackOpener, SquadBuilder and DraftBuilder, while
    /// closing it works in every scene. Both paths go through current, so a menu must have run
    /// Awake before this is called.
    /// </summary>
    public static void setBackButtonActive(bool active)
    {
        if (active)
        {
            if (SceneManager.GetActiveScene().name != "PackOpener")
            {
                if (SceneManager.GetActiveScene().name != "SquadBuilder")
                {
                    if (SceneManager.GetActiveScene().name != "DraftBuilder")
                    {
                        current.BackButton.GetComponent<MenuBackButtonBehaviour>().open();
                    }
                }
            }
        }
        else
        {
            current.BackButton.GetComponent<MenuBackButtonBehaviour>().close();
        }
    }
}
