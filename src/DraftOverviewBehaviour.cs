/*
 * Drives the draft overview screen. On start it reads the current draft from DraftMenuBehaviour.
 * If any match slot is still empty it runs match creation; otherwise it fills the main layout with
 * the next match or the final reward. open hides the main layout and shows either the play-match
 * panel or the creation panel. close reverses that and always refreshes the main layout, so
 * returning from either panel shows up-to-date state. The static current lets the message canvas,
 * the play-match panel and escapeInstruction reach this instance.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DraftOverviewBehaviour : MainCameraBehaviour
{
    /// <summary>
    /// Set in Awake, which runs before any Start, so the message canvas can read Canvas through it
    /// during its own Start.
    /// </summary>
    public static DraftOverviewBehaviour current;

    //References
    public Transform MainLayout { get { return Canvas.Find("MainLayout"); } }
    /// <summary>
    /// Each reference property walks the hierarchy with Find on every access, so object names in
    /// the scene must match these strings exactly or the lookup returns null.
    /// </summary>
    public Transform PlayNextMatchButton { get { return MainLayout.Find("PlayNextMatchButton"); } }
    public Transform PlayNextMatchButtonText { get { return PlayNextMatchButton.Find("Text"); } }
    public Transform PlayNextMatchButtonMatchLayout { get { return PlayNextMatchButton.Find("MatchLayout"); } }
    /// <summary>
    /// A new two-element array is built on each call; entries 0 and 1 line up by index with the
    /// match's MatchTeams.
    /// </summary>
    public Transform[] PlayNextMatchButtonMatchLayoutTeams { get { return new Transform[] { PlayNextMatchButtonMatchLayout.Find("Team0"), PlayNextMatchButtonMatchLayout.Find("Team1") }; } }
    public Transform PlayNextMatchButtonRewardLayout { get { return PlayNextMatchButton.Find("RewardLayout"); } }
    public Transform EditSquadButton { get { return MainLayout.Find("EditSquadButton"); } }
    public Transform WinsButton { get { return MainLayout.Find("WinsButton"); } }
    public Transform WinsButtonText { get { return WinsButton.Find("Text"); } }
    public Transform WinsButtonImage { get { return WinsButton.Find("Image"); } }
    public Transform WinsButtonImageText { get { return WinsButtonImage.Find("Text"); } }
    public Transform PlayMatchLayout { get { return Canvas.Find("PlayMatchLayout"); } }
    public Transform DraftCreationLayout { get { return Canvas.Find("DraftCreationLayout"); } }
    public Transform DraftCreationLayoutLoadingText { get { return DraftCreationLayout.Find("LoadingText"); } }
    public Transform DraftCreationLayoutLoadingSlider { get { return DraftCreationLayout.Find("LoadingSlider"); } }

    // Use this for initialization
    void Awake ()
    {
        current = this;
    }
    void Start()
    {
        Draft draft = DraftMenuBehaviour.draft;

        //Layout management
        if (draft.IsWorldCupDraft) Background.GetComponent<Image>().sprite = Initializer.wcBackground;
        EditSquadButton.GetComponent<Button>().onClick.AddListener(() => {
            SceneManager.LoadScene("DraftBuilder");
        });
        // A null entry in Matches means the draft's fixtures have not been generated yet, so
        // creation runs first and its final close fills the main layout.
        if (Array.Exists(draft.Matches, m => m == null)) open(1);
        else refreshMainLayout();

        //GameObject
        enabled = false;
    }
    void Update ()
    {
        
    }

    public static void escapeInstruction()
    {
        current.close();
    }
    //Main
    public void open(int index)
    {
        MainLayout.gameObject.SetActive(false);
        // Index 0 opens the play-match panel and enables the back button, 1 shows the creation
        // panel and starts generating matches; any other value just leaves the main layout hidden.
        switch (index)
        {
            case 0:
                PlayMatchLayout.GetComponent<DraftOverviewPlayMatchLayoutBehaviour>().open();
                MenuBehaviour.setBackButtonActive(true);
                break;
            case 1:
                DraftCreationLayout.gameObject.SetActive(true);
                StartCoroutine(createDraft());
                break;
            default:
                break;
        }
    }
    public void close()
    {
        MenuBehaviour.setBackButtonActive(false);
        // Both panels are hidden whichever one was open, so the same close serves the play-match
        // path, the creation path and escapeInstruction.
        DraftCreationLayout.gameObject.SetActive(false);
        PlayMatchLayout.gameObject.SetActive(false);
        MainLayout.gameObject.SetActive(true);
        refreshMainLayout();
    }
    public void refreshMainLayout()
    {
        Draft draft = DraftMenuBehaviour.draft;
        if (draft.IsCompleted)
        {
            PlayNextMatchButtonText.GetComponent<Text>().text = "GET YOUR REWARD!";
            PlayNextMatchButtonMatchLayout.gameObject.SetActive(false);
            PlayNextMatchButtonRewardLayout.gameObject.SetActive(true);
            // Listeners are cleared before adding because refreshMainLayout runs after every
            // close; without this a click would fire one handler per earlier refresh, for example
            // granting the reward several times.
            PlayNextMatchButton.GetComponent<Button>().onClick.RemoveAllListeners();
            PlayNextMatchButton.GetComponent<Button>().onClick.AddListener(() => {
                // The reward is credited as saved pack ids and coins, then the draft is dropped
                // and its save deleted before the reward message appears.
                Draft.Reward reward = draft.getReward();
                foreach (Pack pack in reward.packs) Initializer.savedData.myPackIds.Add(pack.Id);
                MenuBehaviour.Coins += reward.credits;
                DraftMenuBehaviour.draft = null;
                SavesData.deleteDraftSavedData();
                MessageCanvas.GetComponent<DraftOverviewMessageCanvasBehaviour>().open(reward);
            });
        }
        else
        {
            PlayNextMatchButtonText.GetComponent<Text>().text = "PLAY NEXT MATCH";
            PlayNextMatchButtonRewardLayout.gameObject.SetActive(false);
            PlayNextMatchButtonMatchLayout.gameObject.SetActive(true);
            SimpleMatch nextMatch = draft.MatchToPlay;
            Transform[] teams = PlayNextMatchButtonMatchLayoutTeams;
            // Writes each team's badge and upper-cased name into the button slot with the same
            // index.
            for (int i = 0; i < nextMatch.MatchTeams.Length; i++)
            {
                Transform team = teams[i];
                MatchTeam matchTeam = nextMatch.MatchTeams[i];
                team.Find("Image").GetComponent<Image>().sprite = matchTeam.Team.Badge;
                team.Find("Text").GetComponent<Text>().text = matchTeam.Team.Name.ToUpper();
            }
            PlayNextMatchButton.GetComponent<Button>().onClick.RemoveAllListeners();
            PlayNextMatchButton.GetComponent<Button>().onClick.AddListener(() => {
                open(0);
            });
        }
        // The win count is updated in both branches.
        WinsButtonImageText.GetComponent<Text>().text = draft.Wons.ToString();
    }
    public System.Collections.IEnumerator createDraft()
    {
        Draft draft = DraftMenuBehaviour.draft;
        // extractMatches receives the creation layout and runs as its own coroutine; this one only
        // polls IsMatchCreationEnded once per frame, then calls close to show the main layout.
        StartCoroutine(draft.extractMatches(DraftCreationLayout));
        while (!draft.IsMatchCreationEnded) yield return true;
        close();
    }
}
