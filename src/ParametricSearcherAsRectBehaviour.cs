/*
 * Drives a two-panel player search. The filter panel's dropdowns, name field and toggle write each
 * choice into the inherited ParametricSearcher, and a results panel slides in over it. build runs
 * from Start when SearchSquadPlayerBehaviour.current is null; it fills the dropdowns, wires the
 * listeners and ends with restart to park both panels. The search button starts the searchCards
 * coroutine, which runs the search, filters it by the active scene and then sets showResults.
 * Update reads showResults each frame and eases xSliding toward the matching panel, moving both
 * rects through setRectsPosition.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ParametricSearcherAsRectBehaviour : ParametricSearcherBehaviour {
    /// <summary>
    /// Target panel for Update: true slides to the results, false slides back to the search. It is
    /// set by searchCards, the go-back button, Escape and restart.
    /// </summary>
    bool showResults;
    /// <summary>
    /// xSliding is the search panel's current horizontal offset, easing between 0 (search visible)
    /// and minXSliding, which build sets to the negated canvas width.
    /// </summary>
    float xSliding; float minXSliding;

    /// <summary>
    /// Handle of the last started search, kept so that a new search can stop it and clear its
    /// buttons. It is not reset when the coroutine ends.
    /// </summary>
    Coroutine searchPlayerCoroutine;

    /// <summary>
    /// Each accessor runs Transform.Find on every read, so these names must match the child objects
    /// in the hierarchy.
    /// </summary>
    public Transform SearchRect { get => transform.Find("SearchRect"); }
    public Transform SearchText { get => SearchRect.Find("Text"); }
    public Transform PlayerName { get => SearchRect.Find("PlayerName"); }
    public Transform Position { get => SearchRect.Find("Position"); }
    public Transform CardType { get => SearchRect.Find("CardType"); }
    public Transform League { get => SearchRect.Find("League"); }
    public Transform Club { get => SearchRect.Find("Club"); }
    public Transform Nation { get => SearchRect.Find("Nation"); }
    public Transform MyClubToggle { get => SearchRect.Find("MyClubToggle"); }
    public Transform SearchButton { get => SearchRect.Find("SearchButton"); }

    public Transform ResultsRect { get => transform.Find("ResultsRect"); }
    public Transform ResultsText { get => ResultsRect.Find("Text"); }
    public Transform ResultsRectScrollRect { get => ResultsRect.Find("ScrollRect"); }
    public Transform ResultsRectLayout { get => ResultsRectScrollRect.Find("LayoutGroup"); }
    public Transform GoBackButton { get => ResultsRect.Find("GoBackButton"); }

    public bool ShowResults { get => showResults; }

    // Start is called before the first frame update
    void Start() {
        if (SearchSquadPlayerBehaviour.current == null) {
            build();
        }
    }

    // Update is called once per frame
    void Update() {
        // Escape has the same effect as the go-back button and sends the view back to the search
        // panel.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Button searchButton = SearchButton.GetComponent<Button>();
            Button goBackButton = GoBackButton.GetComponent<Button>();
            searchButton.interactable = true;
            goBackButton.interactable = false;
            showResults = false;
        }

        if (showResults) {
            if (xSliding != minXSliding) {
                // Each frame the gap to minXSliding shrinks by 20% plus one unit. Max clamps the
                // value so it lands exactly on minXSliding and the != test stops. With a 1000-wide
                // canvas, min is -1000, so 0 becomes -201, then -361.8, and so on.
                xSliding = Mathf.Max(minXSliding - (minXSliding - xSliding) * 0.8f - 1, minXSliding);
                setRectsPosition();
            }
        } else {
            if (xSliding != 0f) {
                // Mirror of the step above, heading toward 0: -1000 becomes -799, then -638.2, and
                // Min clamps the last step to exactly 0.
                xSliding = Mathf.Min((xSliding * 0.8f) + 1, 0f);
                setRectsPosition();
            }
        }
    }

    /// <summary>
    /// ResultsRect always sits one canvas width to the right of SearchRect. At xSliding 0 it is at
    /// +width, off-screen; at minXSliding it is at 0 and the search panel is at -width.
    /// </summary>
    void setRectsPosition() {
        SearchRect.localPosition = new Vector3(xSliding, 0);
        ResultsRect.localPosition = new Vector3(xSliding - minXSliding, 0);
    }

    /// <summary>
    /// The scene-filtered lists and the buttons built are capped at 30, and the count label also
    /// shows at most 30.
    /// </summary>
    IEnumerator searchCards() {
        int maxResultsSize = 30;

        SearchButton.Find("Text").GetComponent<Text>().text = "SEARCHING";
        IdTagsCollector searchResults = ParametricSearcher.search();
        yield return searchResults;
        List<FUTCard> startList = new List<FUTCard>();
        foreach (IdTagsCollector.IdTag idTag in searchResults.list) {
            // Entries with id 58630 are left out of every result list.
            if (idTag.id != 58630) {
                startList.Add(Initializer.futCardsCollection.getItemById(idTag.id));
            }
        }
        // Sorts by Overall in descending order, since y is compared to x, so the 30 cap keeps the
        // highest-rated cards.
        startList.Sort((FUTCard x, FUTCard y) => { return y.Overall.CompareTo(x.Overall); });

        List<FUTCard> responseList = new List<FUTCard>();

        string activeSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // In SquadBuilder a card is kept only if its player is not already in the squad. With the
        // MyClub filter on, its id must also be among the saved own cards.
        if (activeSceneName == "SquadBuilder") {
            foreach (FUTCard fc in startList) {
                if (SquadBuilderBehaviour.Squad.findSquadSlotByPlayerBio(fc.PlayerBio) == null) {
                    if (!ParametricSearcher.MyClub || Initializer.savedData.myFutCardsIds.list.Exists(it => it.id == fc.id)) {
                        responseList.Add(fc);
                        // With no card-type filter chosen, cards whose Card.Id is 29 are added and
                        // removed at once, so they never appear. Choosing a card type lets them
                        // through.
                        if (ParametricSearcher.CardsDictionaryKey == null && fc.Card.Id == 29) {
                            responseList.Remove(fc);
                        }
                    }
                }
                // Checked on every card, kept or not, so the scan stops as soon as 30 are
                // collected.
                if (responseList.Count >= maxResultsSize) {
                    break;
                }
            }
        } else if (activeSceneName == "SBCBuilder") {
            foreach (FUTCard fc in startList) {
                if (SBCBuilderBehaviour.sbc.Squad.findSquadSlotByPlayerBio(fc.PlayerBio) == null)
                {
                    if (Initializer.savedData.duplicateFutCardsIds.itemExistsInList(fc.id)) responseList.Add(fc);
                }
                if (responseList.Count >= maxResultsSize) break;
            }
        } else {
            // Other scenes use the sorted list itself, without the 30 cap here; the cap is applied
            // later when buttons are built.
            responseList = startList;
            if (ParametricSearcher.CardsDictionaryKey == null) {
                responseList.RemoveAll((FUTCard fc) => { return fc.Card.Id == 29; });
            }
        }
        yield return responseList;

        SearchButton.Find("Text").GetComponent<Text>().text = "SEARCH";

        // Resets the scroll content to its start before the panel slides in.
        ResultsRectLayout.localPosition = new Vector3(0, 0);
        ResultsText.GetComponent<Text>().text = "RESULTS (" + Mathf.Min(responseList.Count, maxResultsSize).ToString() + ")";
        // From here Update starts sliding the results panel in while the buttons are still being
        // added.
        showResults = true;

        yield return null;

        if (responseList.Count > 0) {
            for (int i = 0; i < Mathf.Min(responseList.Count, maxResultsSize); i++) {
                // One prefab button per result, up to 30, one per frame. Each gets its card and,
                // in the two builder scenes, the squad slot of that scene's search panel.
                GameObject playerButton = Instantiate(Resources.Load<GameObject>("Prefabs/PlayerSearch/PlayerButton"));
                playerButton.transform.SetParent(ResultsRectLayout);
                playerButton.GetComponent<PlayerButtonBehaviour>().FUTCard = responseList[i];
                if (activeSceneName == "SquadBuilder") {
                    playerButton.GetComponent<PlayerButtonBehaviour>().SquadSlotBehaviour = SquadBuilderBehaviour.current.SearchSquadPlayer.GetComponent<SearchSquadPlayerBehaviour>().SquadSlotBehaviour;
                } else if (activeSceneName == "SBCBuilder") {
                    playerButton.GetComponent<PlayerButtonBehaviour>().SquadSlotBehaviour = SBCBuilderBehaviour.current.SearchSquadPlayer.GetComponent<SearchSquadPlayerBehaviour>().SquadSlotBehaviour;
                }
                // Badge and flag load in their own coroutines, so buttons appear before their
                // images arrive.
                StartCoroutine(responseList[i].Club.setImageToImageComponent(playerButton.transform.Find("ClubBadge").GetComponent<Image>()));
                StartCoroutine(responseList[i].PlayerBio.Nation.setImageToImageComponent(playerButton.transform.Find("Nation").GetComponent<Image>()));
                yield return null;
            }
        }

        yield return null;
    }

    public void build() {
        // The negated canvas width is the full slide distance and must be set before Update moves
        // anything.
        minXSliding = -GameObject.Find("Canvas").GetComponent<RectTransform>().rect.size.x;

        SearchRect.gameObject.SetActive(true);
        ResultsRect.gameObject.SetActive(true);

        InputField playerNameInputField = PlayerName.Find("InputField").GetComponent<InputField>();
        // An emptied field clears the name filter; otherwise the text is stored upper-cased
        // through StringUtls.toUpperUnidecode.
        playerNameInputField.onValueChanged.AddListener(delegate {
            if (String.IsNullOrEmpty(playerNameInputField.text)) {
                ParametricSearcher.PlayerBioName = null;
            } else {
                ParametricSearcher.PlayerBioName = StringUtls.toUpperUnidecode(playerNameInputField.text);
            }
        });

        Dropdown positionDropdown = Position.Find("Dropdown").GetComponent<Dropdown>();
        // Each dropdown below starts with an "Any" option at index 0 that maps to null, so a
        // selected index i refers to item i - 1 of its source list.
        positionDropdown.AddOptions(new List<string>() { "Any" });
        foreach (KeyValuePair<string, List<Role>> roleList in ParametricSearcher.rolesLists) {
            positionDropdown.AddOptions(new List<string>() { roleList.Key.ToUpper() });
        }
        positionDropdown.onValueChanged.AddListener(delegate {
            if (positionDropdown.value == 0) {
                ParametricSearcher.RolesDictionaryKey = null;
            } else {
                // The stored key is the upper-cased option text, not the original dictionary key.
                ParametricSearcher.RolesDictionaryKey = positionDropdown.options[positionDropdown.value].text;
            }
        });

        Dropdown cardTypeDropdown = CardType.Find("Dropdown").GetComponent<Dropdown>();
        cardTypeDropdown.AddOptions(new List<string>() { "Any" });
        foreach (KeyValuePair<string, List<Card>> cardList in ParametricSearcher.cardsLists) {
            cardTypeDropdown.AddOptions(new List<string>() { cardList.Key.ToUpper() });
        }
        cardTypeDropdown.onValueChanged.AddListener(delegate {
            if (cardTypeDropdown.value == 0) {
                ParametricSearcher.CardsDictionaryKey = null;
            } else {
                ParametricSearcher.CardsDictionaryKey = cardTypeDropdown.options[cardTypeDropdown.value].text;
            }
        });

        Dropdown leagueDropdown = League.Find("Dropdown").GetComponent<Dropdown>();
        Dropdown clubDropdown = Club.Find("Dropdown").GetComponent<Dropdown>();
        leagueDropdown.AddOptions(new List<string>() { "Any" });
        // League options list the main collection first, then the saved WC leagues except id 2118.
        // The listener maps indexes in that same order.
        foreach (League league in Initializer.leaguesCollection.list) {
            leagueDropdown.AddOptions(new List<string>() { league.Name.ToUpper() });
        }
        if (Initializer.savedLists.wcLeaguesCollection != null) {
            foreach (League league in Initializer.savedLists.wcLeaguesCollection.list) {
                if (league.id != 2118) leagueDropdown.AddOptions(new List<string>() { league.Name.ToUpper() });
            }
        }
        leagueDropdown.onValueChanged.AddListener(delegate {
            // Club options are rebuilt from empty on each league change.
            clubDropdown.value = 0;
            clubDropdown.ClearOptions();
            if (leagueDropdown.value == 0) {
                ParametricSearcher.League = null;
                clubDropdown.interactable = false;
            } else {
                // Indexes past the main list point into the filtered WC list. With 20 main
                // leagues, value 23 gives 23 - 1 - 20 = 2, the third WC league. Club choice is
                // enabled only for main leagues.
                if (leagueDropdown.value - 1 < Initializer.leaguesCollection.list.Count) {
                    ParametricSearcher.League = Initializer.leaguesCollection.list[leagueDropdown.value - 1];
                    clubDropdown.interactable = true;
                } else {
                    // Counted as the dropdown lists them, without id 2118.
                    ParametricSearcher.League = Initializer.savedLists.wcLeaguesCollection.list.FindAll(l => l.id != 2118)[leagueDropdown.value - 1 - Initializer.leaguesCollection.list.Count];
                    clubDropdown.interactable = false;
                }
                if (clubDropdown.interactable) {
                    clubDropdown.AddOptions(new List<string>() { "Any" });
                    List<Club> clubs = ParametricSearcher.League.getClubs();
                    foreach (Club club in clubs) {
                        clubDropdown.AddOptions(new List<string>() { club.Name.ToUpper() });
                    }
                    // Old listeners are removed so that only the handler bound to this league's
                    // clubs list stays attached.
                    clubDropdown.onValueChanged.RemoveAllListeners();
                    clubDropdown.onValueChanged.AddListener(delegate {
                        if (clubDropdown.value == 0) {
                            ParametricSearcher.Club = null;
                        } else {
                            ParametricSearcher.Club = clubs[clubDropdown.value - 1];
                        }
                    });
                }
            }
        });
        // Sets the initial club state from the League filter the searcher already holds.
        if (ParametricSearcher.League == null) {
            clubDropdown.interactable = false;
        } else {
            clubDropdown.interactable = true;
        }

        Dropdown nationDropdown = Nation.Find("Dropdown").GetComponent<Dropdown>();
        nationDropdown.AddOptions(new List<string>() { "Any" });
        foreach (Nation nation in Initializer.nationsCollection.list) {
            nationDropdown.AddOptions(new List<string>() { nation.Name.ToUpper() });
        }
        nationDropdown.onValueChanged.AddListener(delegate {
            if (nationDropdown.value == 0) {
                ParametricSearcher.Nation = null;
            } else {
                ParametricSearcher.Nation = Initializer.nationsCollection.list[nationDropdown.value - 1];
            }
        });

        // The My Club toggle is shown only in SquadBuilder, and it starts from the searcher's
        // current MyClub value.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SquadBuilder") {
            MyClubToggle.gameObject.SetActive(true);
            Toggle myClubToggle = MyClubToggle.GetComponent<Toggle>();
            myClubToggle.isOn = ParametricSearcher.MyClub;
            myClubToggle.onValueChanged.AddListener(delegate {
                ParametricSearcher.MyClub = myClubToggle.isOn;
            });
        }
        
        Button searchButton = SearchButton.GetComponent<Button>();
        Button goBackButton = GoBackButton.GetComponent<Button>();

        searchButton.onClick.AddListener(() => {
            // A repeated search stops the previous coroutine and destroys the buttons it made
            // before starting again.
            if (searchPlayerCoroutine != null) {
                StopCoroutine(searchPlayerCoroutine);
                searchPlayerCoroutine = null;
                foreach (Transform child in ResultsRectLayout) {
                    Destroy(child.gameObject);
                }
            }
            // Search stays disabled until go-back or Escape, so it cannot be clicked again while
            // the results panel is shown.
            searchButton.interactable = false;
            goBackButton.interactable = true;
            searchPlayerCoroutine = StartCoroutine(searchCards());
        });
        goBackButton.onClick.AddListener(() => {
            searchButton.interactable = true;
            goBackButton.interactable = false;
            showResults = false;
        });

        restart();
    }

    /// <summary>
    /// Snaps both panels to the search position without easing and sets the buttons to match.
    /// </summary>
    public void restart() {
        showResults = false;
        xSliding = 0;
        setRectsPosition();

        Button searchButton = SearchButton.GetComponent<Button>();
        Button goBackButton = GoBackButton.GetComponent<Button>();
        if (showResults) {
            searchButton.interactable = false;
            goBackButton.interactable = true;
        } else {
            searchButton.interactable = true;
            goBackButton.interactable = false;
        }
    }

    public void refreshRole() {
        // Only slots with an index below 11 update the position filter. The + 1 skips the Any
        // entry, and a changed value fires the listener that writes RolesDictionaryKey.
        if (SearchSquadPlayerBehaviour.current.SquadSlotBehaviour.SquadSlot.Index < 11) {
            Dropdown positionDropdown = Position.Find("Dropdown").GetComponent<Dropdown>();
            positionDropdown.value = ParametricSearcher.getBestRoleGroup(SearchSquadPlayerBehaviour.current.SquadSlotBehaviour.SquadSlot.FormationSlot.Role) + 1;
        }
    }
}
