/*
 * Plays back the next draft match minute by minute. open resets the score, clock and highlight
 * list for DraftMenuBehaviour.draft.MatchToPlay. The play button simulates the whole match at
 * once, saves the draft and sets isCounting. Update then advances the clock, and jumpToNextMinute
 * reveals each precomputed highlight. After 90 minutes the continue button appears, and close
 * hands control back to DraftOverviewBehaviour, which refreshes its main layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class DraftOverviewPlayMatchLayoutBehaviour : MonoBehaviour
{
    /// <summary>
    /// minute is the displayed match minute; minuteCounter counts frames since the last minute
    /// change.
    /// </summary>
    public int minute;
    public int minuteCounter;
    public bool isCounting;
    public SimpleMatch playingMatch;

    //References
    public Transform ResultLayout { get { return transform.Find("ResultLayout"); } }
    public Transform[] Teams { get { return new Transform[] { ResultLayout.Find("Team0"), ResultLayout.Find("Team1") }; } }
    public Transform MinuteText { get { return ResultLayout.Find("MinuteText"); } }
    public Transform ResultText { get { return ResultLayout.Find("ResultText"); } }
    public Transform HighlightsLayout { get { return transform.Find("HighlightsLayout"); } }
    public Transform HighlightsLayoutScrollRect { get { return HighlightsLayout.Find("ScrollRect"); } }
    public Transform HighlightsLayoutScrollRectVLG { get { return HighlightsLayoutScrollRect.Find("LayoutGroup"); } }
    public Transform PlayMatchButton { get { return transform.Find("PlayMatchButton"); } }
    public Transform ContinueButton { get { return transform.Find("ContinueButton"); } }

    // Use this for initialization
    void Start()
    {
        PlayMatchButton.GetComponent<Button>().onClick.AddListener(() => {
            PlayMatchButton.gameObject.SetActive(false);
            MenuBehaviour.setBackButtonActive(false);
            playingMatch = DraftMenuBehaviour.draft.MatchToPlay;
            // The result is fixed and saved before playback starts, and the back button is turned
            // off for the duration of playback.
            playingMatch.simulate();
            DraftSavesData.save();
            isCounting = true;
        });
        ContinueButton.GetComponent<Button>().onClick.AddListener(() => {
            close();
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (isCounting)
        {
            minuteCounter++;
            // Timing is frame-based: a minute every 5 frames gives 450 frames for 90 minutes, then
            // 30 more frames before the continue button; at 60 fps that is about 8 seconds in
            // total.
            if (minute < 90)
            {
                if (minuteCounter == 5) jumpToNextMinute();
            }
            else if (minuteCounter == 30)
            {
                ContinueButton.gameObject.SetActive(true);
                isCounting = false;
            }
        }
    }

    //Main
    public void open()
    {
        gameObject.SetActive(true);
        ContinueButton.gameObject.SetActive(false);
        PlayMatchButton.gameObject.SetActive(true);
        minute = 0;
        minuteCounter = 0;
        Transform[] teams = Teams;
        SimpleMatch match = DraftMenuBehaviour.draft.MatchToPlay;
        for (int i = 0; i < match.MatchTeams.Length; i++)
        {
            Transform team = teams[i];
            MatchTeam matchTeam = match.MatchTeams[i];
            team.Find("Image").GetComponent<Image>().sprite = matchTeam.Team.Badge;
        }
        // Removes highlights left from the previous match; Destroy takes effect at frame end, so
        // destroying while iterating the children skips none.
        foreach (Transform child in HighlightsLayoutScrollRectVLG) Destroy(child.gameObject);
        HighlightsLayoutScrollRectVLG.localPosition = new Vector3(0, 0, 0);
        MinuteText.GetComponent<Text>().text = "0'";
        ResultText.GetComponent<Text>().text = "0-0";
        isCounting = false;
    }
    public void close()
    {
        gameObject.SetActive(false);
        DraftOverviewBehaviour.current.close();
    }
    //Logic
    public void jumpToNextMinute()
    {
        minuteCounter = 0;
        minute++;
        MinuteText.GetComponent<Text>().text = minute.ToString() + "'";
        // List.Find returns the first highlight for this minute, so at most one is added per
        // minute, and the score text changes only on minutes that have one.
        SimpleMatch.MatchHighlight matchHighlight = playingMatch.matchHighlights.Find(mh => mh.minute == minute);
        if (matchHighlight != null)
        {
            Transform matchHighlightGO = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Draft/DraftMatchHighlight")).transform;
            matchHighlightGO.SetParent(HighlightsLayoutScrollRectVLG);
            matchHighlightGO.localScale = new Vector3(1, 1, 1);
            matchHighlightGO.localPosition = new Vector3(0, 0, 0);
            matchHighlightGO.GetComponent<DraftMatchHighlightBehaviour>().build(matchHighlight);
            ResultText.GetComponent<Text>().text = playingMatch.getResultStringAtMinute(minute);
        }
        // Scrolls so the newest highlight stays visible: with content 800 high and a 500 high
        // viewport the content moves up 300, and when the content fits it stays at 0.
        HighlightsLayoutScrollRectVLG.localPosition = new Vector3(0, Mathf.Max(0, HighlightsLayoutScrollRectVLG.GetComponent<RectTransform>().rect.size.y - HighlightsLayoutScrollRect.GetComponent<RectTransform>().rect.size.y), 0);
    }
}
