/*
 * Drives a collection screen that groups the cards in FUTCardsCollector.correctFUTCards by card
 * type, by league then club, or by nation, and shows how many of each group the saved data owns.
 * The integer layoutMode records the current level, and openLayout rebuilds the visible section
 * for it, while closeLayout steps back to the parent level. The Card, Club and Nation setters fill
 * the results title from cached owned/total counts and the League setter resets the club counts;
 * each then calls openLayout, and setting any of them to null calls closeLayout. Results are
 * sorted by overall, can be filtered to unowned cards, and are drawn 30 per page by a coroutine
 * that adds one card per frame. The static current instance, set in Awake, is the one
 * escapeInstruction acts on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class MyCardsCollectionLayoutBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the latest instance; escapeInstruction reads it, so Awake must have run
    /// before Escape is handled.
    /// </summary>
    public static MyCardsCollectionLayoutBehaviour current;

    /// <summary>
    /// Each of these properties runs Transform.Find on every access, so a renamed or moved child in
    /// the hierarchy makes it return null and any use of it throw.
    /// </summary>
    public Transform MainLayout { get { return this.transform.Find("MainLayout"); } }
    public Transform ByCardTypeButton { get { return this.MainLayout.Find("ByCardTypeButton"); } }
    public Transform ByClubButton { get { return this.MainLayout.Find("ByClubButton"); } }
    public Transform ByNationButton { get { return this.MainLayout.Find("ByNationButton"); } }

    public Transform ParametersLayout { get { return this.transform.Find("ParametersLayout"); } }
    public Transform ParametersLayoutTitleRect { get { return this.ParametersLayout.Find("TitleRect"); } }
    public Transform ParametersLayoutScrollRect { get { return this.ParametersLayout.Find("ScrollRect"); } }
    public Transform ParametersLayoutScrollRectGLG { get { return this.ParametersLayoutScrollRect.Find("GridLayout"); } }
    
    public Transform ResultsLayout { get { return this.transform.Find("ResultsLayout"); } }
    public Transform ResultsLayoutTitleRect { get { return this.ResultsLayout.Find("TitleRect"); } }
    public Transform ResultsLayoutTitleRectOnlyMissingButton { get { return this.ResultsLayoutTitleRect.Find("OnlyMissingButton"); } }
    public Transform ResultsLayoutResultsRect { get { return this.ResultsLayout.Find("ResultsRect"); } }
    public Transform ResultsLayoutResultsRectGLG { get { return this.ResultsLayoutResultsRect.Find("GridLayoutGroup"); } }
    public Transform ResultsLayoutButtonsLayout { get { return this.ResultsLayout.Find("ButtonsLayout"); } }
    public Transform ResultsLayoutButtonsLayoutPreviousPageButton { get { return this.ResultsLayoutButtonsLayout.Find("PreviousPageButton"); } }
    public Transform ResultsLayoutButtonsLayoutNextPageButton { get { return this.ResultsLayoutButtonsLayout.Find("NextPageButton"); } }
    public Transform ResultsLayoutButtonsLayoutPageInputField { get { return this.ResultsLayoutButtonsLayout.Find("PageInputField"); } }
    
    /// <summary>
    /// Screen level: -1 main menu, 0 card-type grid, 1 league grid, 2 club grid of the chosen
    /// league, 3 nation grid, and 4, 5 and 6 card results for the chosen card type, club or nation.
    /// </summary>
    private int layoutMode = -1;
    public int LayoutMode { get { return this.layoutMode; } }
    
    private Card card;
    public Card Card
    {
        get
        {
            return this.card;
        }

        set
        {
            this.card = value;

            if (this.card == null)
                this.closeLayout();
            else
            {
                // Reads quantitiesByCardType, which only openLayout(0) fills, so the card-type
                // grid must have been opened before a non-null card is set; index 0 is the owned
                // count and index 1 the total.
                this.ResultsLayoutTitleRect.Find("Text").GetComponent<Text>().text = this.card.Name.ToUpper();
                List<int> quantities = this.quantitiesByCardType[this.card];
                this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().text = quantities[0] + "/" + quantities[1] + " CARDS";
                // A complete set, such as 12/12, is shown in blue and hides the only-missing
                // toggle, since the filtered list would be empty.
                if (quantities[0] == quantities[1])
                {
                    this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().color = new Color(0, 0.75f, 1);
                    this.ResultsLayoutTitleRectOnlyMissingButton.gameObject.SetActive(false);
                }
                else
                {
                    this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().color = Color.white;
                    this.ResultsLayoutTitleRectOnlyMissingButton.gameObject.SetActive(true);
                }
                this.openLayout(4);
            }
        }
    }
    private League league;
    public League League
    {
        get
        {
            return this.league;
        }

        set
        {
            // quantitiesByClub only holds clubs of one league, so a different league, null
            // included, discards it and openLayout(2) recounts; reselecting the same league keeps
            // the cache.
            if (value != this.league)
                this.quantitiesByClub = null;

            this.league = value;

            if (this.league == null)
                this.closeLayout();
            else
                this.openLayout(2);
        }
    }
    private Club club;
    public Club Club
    {
        get
        {
            return this.club;
        }

        set
        {
            this.club = value;

            if (this.club == null)
                this.closeLayout();
            else
            {
                this.ResultsLayoutTitleRect.Find("Text").GetComponent<Text>().text = this.club.Name.ToUpper();
                // quantitiesByClub is filled by openLayout(2) for the current league only, so the
                // club must belong to that league or the dictionary lookup throws.
                List<int> quantities = this.quantitiesByClub[this.club];
                this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().text = quantities[0] + "/" + quantities[1] + " CARDS";
                if (quantities[0] == quantities[1])
                {
                    this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().color = new Color(0, 0.75f, 1);
                    this.ResultsLayoutTitleRectOnlyMissingButton.gameObject.SetActive(false);
                }
                else
                {
                    this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().color = Color.white;
                    this.ResultsLayoutTitleRectOnlyMissingButton.gameObject.SetActive(true);
                }
                this.openLayout(5);
            }
        }
    }
    private Nation nation;
    public Nation Nation
    {
        get
        {
            return this.nation;
        }

        set
        {
            this.nation = value;

            if (this.nation == null)
                this.closeLayout();
            else
            {
                this.ResultsLayoutTitleRect.Find("Text").GetComponent<Text>().text = this.nation.Name.ToUpper();
                // Filled by openLayout(3), which keys every nation in the nations list.
                List<int> quantities = this.quantitiesByNation[this.nation];
                this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().text = quantities[0] + "/" + quantities[1] + " CARDS";
                if (quantities[0] == quantities[1])
                {
                    this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().color = new Color(0, 0.75f, 1);
                    this.ResultsLayoutTitleRectOnlyMissingButton.gameObject.SetActive(false);
                }
                else
                {
                    this.ResultsLayoutTitleRect.Find("Description").GetComponent<Text>().color = Color.white;
                    this.ResultsLayoutTitleRectOnlyMissingButton.gameObject.SetActive(true);
                }
                this.openLayout(6);
            }
        }
    }

    /// <summary>
    /// Handle of the running setCards coroutine, kept so refreshCardsPage can stop it before
    /// starting another; null while no drawing runs.
    /// </summary>
    private Coroutine setCardsCoroutine;
    /// <summary>
    /// Page size used by MaxPages and setCards.
    /// </summary>
    private int maxItemsPerPage = 30;
    /// <summary>
    /// Zero-based page; the input field shows it plus one.
    /// </summary>
    private int resultsPage;
    public List<FUTCardInteractable> ReferenceList
    {
        get
        {
            // The missing-only list wins whenever it exists, which is exactly while
            // ShowOnlyMissing is true.
            List < FUTCardInteractable > listToReturn = this.resultsList;
            if (this.missingResultsList != null)
                listToReturn = this.missingResultsList;
            return listToReturn;
        }
    }
    public int ResultsPage
    {
        get
        {
            return this.resultsPage;
        }

        set
        {
            // Clamps into 0..MaxPages, so the previous and next buttons and the input field can
            // pass any number; a value that clamps to the current page causes no redraw.
            value = Mathf.Min(Mathf.Max(0, value), this.MaxPages);
            if (this.resultsPage != value)
            {
                this.resultsPage = value;
                this.refreshCardsPage();
            }
        }
    }
    /// <summary>
    /// Index of the last page, not the page count: 30 items give floor(29/30) = 0, 31 items give
    /// floor(30/30) = 1, and an empty or null list gives 0.
    /// </summary>
    private int MaxPages
    {
        get
        {
            if(this.ReferenceList != null)
            {
                if (this.ReferenceList.Count > 0)
                    return Mathf.FloorToInt((this.ReferenceList.Count - 1) / (float)this.maxItemsPerPage);
                else
                    return 0;
            }
            else
                return 0;
        }
    }
    /// <summary>
    /// Matching cards sorted by overall, highest first, rebuilt by searchCards each time a results
    /// view opens.
    /// </summary>
    private List<FUTCardInteractable> resultsList;
    /// <summary>
    /// Subset of resultsList whose ids are not in the saved card ids; null while the filter is off.
    /// </summary>
    private List<FUTCardInteractable> missingResultsList;
    private bool showOnlyMissing;
    public bool ShowOnlyMissing
    {
        get
        {
            return this.showOnlyMissing;
        }

        set
        {
            // The filtered list is recomputed even when the value is unchanged, but the page only
            // resets and redraws on an actual change.
            bool refreshComponent = false;
            if (value != this.showOnlyMissing)
                refreshComponent = true;

            this.showOnlyMissing = value;
            // Turning the filter on filters resultsList, so searchCards must have run first.
            if (this.showOnlyMissing == false)
                this.missingResultsList = null;
            else
                this.missingResultsList = this.resultsList.FindAll(fci => Initializer.savedData.myFutCardsIds.itemExistsInList(fci.futCardId) == false);

            if (refreshComponent)
            {
                // Assigned to the field so the reset cannot trigger a redraw of its own; the
                // single refreshCardsPage below draws page 0 of the new list.
                this.resultsPage = 0;
                this.refreshCardsPage();
            }
        }
    }

    /// <summary>
    /// Per card type, [owned, total] over correctFUTCards; counted once by openLayout(0) and then
    /// reused.
    /// </summary>
    public Dictionary<Card, List<int>> quantitiesByCardType;
    /// <summary>
    /// Number of clubs per league, not cards; counted once by openLayout(1).
    /// </summary>
    public Dictionary<League, int> quantitiesByLeague;
    /// <summary>
    /// [owned, total] per club of the current league only; discarded by the League setter when the
    /// league changes.
    /// </summary>
    public Dictionary<Club, List<int>> quantitiesByClub;
    /// <summary>
    /// [owned, total] per nation; counted once by openLayout(3).
    /// </summary>
    public Dictionary<Nation, List<int>> quantitiesByNation;

    /// <summary>
    /// Nulls the caches so each is counted on the first visit to its grid; quantitiesByLeague keeps
    /// its default of null.
    /// </summary>
    void Awake()
    {
        current = this;
        this.quantitiesByCardType = null;
        this.quantitiesByClub = null;
        this.quantitiesByNation = null;
    }

    void Start()
    {
        // The club button opens the league grid (mode 1), because clubs are reached through a
        // league; the nation button opens mode 3.
        this.ByCardTypeButton.GetComponent<Button>().onClick.AddListener(delegate { this.openLayout(0); });
        this.ByClubButton.GetComponent<Button>().onClick.AddListener(delegate { this.openLayout(1); });
        this.ByNationButton.GetComponent<Button>().onClick.AddListener(delegate { this.openLayout(3); });

        Button previousButton = this.ResultsLayoutButtonsLayoutPreviousPageButton.GetComponent<Button>();
        // Paging goes through the ResultsPage setter, which clamps and redraws.
        previousButton.onClick.AddListener(delegate { this.ResultsPage--; });

        Button nextButton = this.ResultsLayoutButtonsLayoutNextPageButton.GetComponent<Button>();
        nextButton.onClick.AddListener(delegate { this.ResultsPage++; });

        InputField pageInputField = this.ResultsLayoutButtonsLayoutPageInputField.GetComponent<InputField>();
        pageInputField.onEndEdit.AddListener(delegate (string eventData) 
        {
            int pageNumber = 0;
            // The field shows pages starting at 1 and ResultsPage starts at 0; out-of-range
            // numbers are clamped by the setter and text that does not parse is ignored. The field
            // is then rewritten with the page shown.
            if (int.TryParse(pageInputField.text, out pageNumber))
                this.ResultsPage = pageNumber - 1;
            this.setInputFieldText();
        });

        this.ResultsLayoutTitleRectOnlyMissingButton.GetComponent<Button>().onClick.AddListener(delegate 
        {
            // The setter recomputes the filter and resets to page 0; the button colours are
            // refreshed separately because the setter does not touch them.
            this.ShowOnlyMissing = !this.ShowOnlyMissing;
            this.refreshOnlyMissingButton();
        });

        // Disabling the component stops Update, so Escape is not handled until the component is
        // enabled again.
        this.enabled = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            MyCardsCollectionLayoutBehaviour.escapeInstruction();
    }

    public static void escapeInstruction()
    {
        // With the main menu visible Escape closes the whole screen; otherwise it goes back one
        // level.
        if (MyCardsCollectionLayoutBehaviour.current.MainLayout.gameObject.activeSelf)
            MyCardsCollectionLayoutBehaviour.current.close();
        else
        {
            switch (MyCardsCollectionLayoutBehaviour.current.layoutMode)
            {
                // Clearing a selection goes through its setter, whose null branch calls
                // closeLayout; clearing the league also drops quantitiesByClub because null
                // differs from the old league.
                case 2:
                    MyCardsCollectionLayoutBehaviour.current.League = null;
                    break;
                case 4:
                    MyCardsCollectionLayoutBehaviour.current.Card = null;
                    break;
                case 5:
                    MyCardsCollectionLayoutBehaviour.current.Club = null;
                    break;
                case 6:
                    MyCardsCollectionLayoutBehaviour.current.Nation = null;
                    break;
                // Grid levels 0, 1 and 3 have no selection to clear, so closeLayout returns
                // straight to the main menu.
                default:
                    MyCardsCollectionLayoutBehaviour.current.closeLayout();
                    break;
            }
        }
    }

    public void open()
    {
        MenuBehaviour.setBackButtonActive(true);
        this.gameObject.SetActive(true);
        this.refreshMainLayout();
    }

    public void close()
    {
        this.gameObject.SetActive(false);
        MyCardsBehaviour.current.closeLayout();
    }
    
    /// <summary>
    /// Hides every section and clears the parameter grid, then shows only the section for the new
    /// mode: modes 0 to 3 fill the grid with one element per group, and 4 to 6 show the results.
    /// </summary>
    public void openLayout(int mode)
    {
        this.layoutMode = mode;
        
        this.MainLayout.gameObject.SetActive(false);

        // GameObject.Destroy takes effect at the end of the frame, so the old elements are still
        // children while the new ones are added in this call.
        foreach (Transform element in this.ParametersLayoutScrollRectGLG)
            GameObject.Destroy(element.gameObject);
        this.ParametersLayout.gameObject.SetActive(false);

        // Scrolls the grid content back to the top for the new list.
        this.ParametersLayoutScrollRectGLG.localPosition = new Vector3(0, 0, 0);

        this.ResultsLayout.gameObject.SetActive(false);

        switch (this.layoutMode)
        {
            case 0:
                this.ParametersLayout.gameObject.SetActive(true);
                this.ParametersLayoutTitleRect.Find("Text").GetComponent<Text>().text = "CARD TYPES";
                // Counts are computed on the first visit only and reused afterwards, so they
                // reflect the saved card ids at that moment.
                if (this.quantitiesByCardType == null)
                {
                    this.quantitiesByCardType = new Dictionary<Card, List<int>>();
                    foreach (Card card in Card.list)
                        this.quantitiesByCardType.Add(card, new List<int>(new int[] { 0, 0 }));
                    foreach (FUTCard futCard in FUTCardsCollector.correctFUTCards)
                    {
                        Card cardType = futCard.Card;
                        // Every card's Card must appear in Card.list, or this lookup throws.
                        List<int> quantities = this.quantitiesByCardType[cardType];
                        quantities[1]++;
                        if (Initializer.savedData.myFutCardsIds.itemExistsInList(futCard.id))
                            quantities[0]++;
                    }
                }
                // Only entries of Card.cardsLists holding exactly one Card get a grid element;
                // entries grouping several Cards are left out.
                foreach (KeyValuePair<string, List<Card>> pair in Card.cardsLists)
                {
                    if (pair.Value.Count == 1)
                    {
                        Transform gridElement = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MyCards/CollectionLayout/CollectionLayoutParameterGridElement")).transform;
                        gridElement.SetParent(this.ParametersLayoutScrollRectGLG);
                        gridElement.localScale = new Vector3(1, 1, 1);
                        gridElement.localPosition = new Vector3(0, 0, 0);
                        // The first argument matches this mode number (0 here, then 1, 2 and 3
                        // below) and the second is that group's id.
                        gridElement.GetComponent<MyCardsCollectionLayoutParameterGridElementBehaviour>().build(0, pair.Value[0].Id);
                    }
                }
                break;
            case 1:
                this.ParametersLayout.gameObject.SetActive(true);
                this.ParametersLayoutTitleRect.Find("Text").GetComponent<Text>().text = "LEAGUES";
                if (this.quantitiesByLeague == null)
                {
                    this.quantitiesByLeague = new Dictionary<League, int>();
                    foreach (League league in Initializer.leaguesCollection.list)
                        this.quantitiesByLeague.Add(league, 0);
                    // Counts clubs per league; a club whose League is missing from the league list
                    // makes the indexer throw.
                    foreach (Club club in Initializer.clubsCollection.list)
                        this.quantitiesByLeague[club.League]++;
                }
                foreach (League league in Initializer.leaguesCollection.list)
                {
                    Transform gridElement = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MyCards/CollectionLayout/CollectionLayoutParameterGridElement")).transform;
                    gridElement.SetParent(this.ParametersLayoutScrollRectGLG);
                    gridElement.localScale = new Vector3(1, 1, 1);
                    gridElement.localPosition = new Vector3(0, 0, 0);
                    gridElement.GetComponent<MyCardsCollectionLayoutParameterGridElementBehaviour>().build(1, league.id);
                }
                break;
            case 2:
                this.ParametersLayout.gameObject.SetActive(true);
                this.ParametersLayoutTitleRect.Find("Text").GetComponent<Text>().text = "CLUBS";
                if(this.quantitiesByClub == null)
                {
                    this.quantitiesByClub = new Dictionary<Club, List<int>>();
                    foreach (Club club in Initializer.clubsCollection.list)
                    {
                        // Only clubs of the selected league are keyed, so the card loop below
                        // skips, through ContainsKey, every card whose club is not among them.
                        if (club.leagueId == this.league.id)
                            this.quantitiesByClub.Add(club, new List<int>(new int[]{ 0, 0 }));
                    }
                    foreach (FUTCard futCard in FUTCardsCollector.correctFUTCards)
                    {
                        Club club = futCard.Club;
                        if (this.quantitiesByClub.ContainsKey(club))
                        {
                            List<int> quantities = this.quantitiesByClub[club];
                            quantities[1]++;
                            if (Initializer.savedData.myFutCardsIds.itemExistsInList(futCard.id))
                                quantities[0]++;
                        }
                    }
                }
                foreach (KeyValuePair<Club, List<int>> pair in this.quantitiesByClub)
                {
                    Transform gridElement = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MyCards/CollectionLayout/CollectionLayoutParameterGridElement")).transform;
                    gridElement.SetParent(this.ParametersLayoutScrollRectGLG);
                    gridElement.localScale = new Vector3(1, 1, 1);
                    gridElement.localPosition = new Vector3(0, 0, 0);
                    gridElement.GetComponent<MyCardsCollectionLayoutParameterGridElementBehaviour>().build(2, pair.Key.id);
                }
                break;
            case 3:
                this.ParametersLayout.gameObject.SetActive(true);
                this.ParametersLayoutTitleRect.Find("Text").GetComponent<Text>().text = "NATIONS";
                if (this.quantitiesByNation == null)
                {
                    this.quantitiesByNation = new Dictionary<Nation, List<int>>();
                    foreach (Nation nation in Initializer.nationsCollection.list)
                        this.quantitiesByNation.Add(nation, new List<int>(new int[] { 0, 0 }));
                    foreach (FUTCard futCard in FUTCardsCollector.correctFUTCards)
                    {
                        // Nation comes from the player bio; as with card types, every such nation
                        // must be in the nations list.
                        Nation nation = futCard.PlayerBio.Nation;
                        List<int> quantities = this.quantitiesByNation[nation];
                        quantities[1]++;
                        if (Initializer.savedData.myFutCardsIds.itemExistsInList(futCard.id))
                            quantities[0]++;
                    }
                }
                foreach (Nation nation in Initializer.nationsCollection.list)
                {
                    Transform gridElement = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MyCards/CollectionLayout/CollectionLayoutParameterGridElement")).transform;
                    gridElement.SetParent(this.ParametersLayoutScrollRectGLG);
                    gridElement.localScale = new Vector3(1, 1, 1);
                    gridElement.localPosition = new Vector3(0, 0, 0);
                    gridElement.GetComponent<MyCardsCollectionLayoutParameterGridElementBehaviour>().build(3, nation.id);
                }
                break;
            case 4:
            case 5:
            case 6:
                // searchCards runs before the page reset and refreshCardsPage, so page 0 is drawn
                // once from the new list.
                this.ResultsLayout.gameObject.SetActive(true);
                this.searchCards();
                this.resultsPage = 0;
                this.refreshOnlyMissingButton();
                this.refreshCardsPage();
                break;
        }
    }

    public void closeLayout()
    {
        // Turning the filter off drops missingResultsList, so the next results view starts
        // unfiltered.
        this.ShowOnlyMissing = false;
        // Maps each level to its parent: club grid to leagues, card-type results to the card-type
        // grid, club results to the club grid of the still-set league, nation results to the
        // nation grid; any other mode returns to the main menu.
        switch (this.layoutMode)
        {
            case 2:
                this.openLayout(1);
                break;
            case 4:
                this.openLayout(0);
                break;
            case 5:
                this.openLayout(2);
                break;
            case 6:
                this.openLayout(3);
                break;
            default:
                this.ParametersLayout.gameObject.SetActive(false);
                this.MainLayout.gameObject.SetActive(true);
                this.layoutMode = -1;
                break;
        }
    }

    public void refreshMainLayout()
    {
        // These counts are list sizes of card types, clubs and nations, not owned cards.
        this.ByCardTypeButton.Find("QuantityText").GetComponent<Text>().text = Card.list.Length + " CARD TYPES";
        this.ByClubButton.Find("QuantityText").GetComponent<Text>().text = Initializer.clubsCollection.list.Count + " CLUBS";
        this.ByNationButton.Find("QuantityText").GetComponent<Text>().text = Initializer.nationsCollection.list.Count + " NATIONS";
    }

    private void refreshOnlyMissingButton()
    {
        Transform button = this.ResultsLayoutTitleRectOnlyMissingButton;
        // The on state uses a white background with a dark icon, and the off state the reverse.
        if (showOnlyMissing)
        {
            button.GetComponent<Image>().color = Color.white;
            button.Find("Image").GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
        }
        else
        {
            button.GetComponent<Image>().color = new Color(0.25f, 0.25f, 0.25f);
            button.Find("Image").GetComponent<Image>().color = Color.white;
        }
    }

    private void searchCards()
    {
        this.resultsList = new List<FUTCardInteractable>();

        // Cards not matching the current mode's selection are skipped; any mode outside 4 to 6
        // leaves the list empty.
        foreach (FUTCard futCard in FUTCardsCollector.correctFUTCards)
        {
            switch (this.layoutMode)
            {
                // Sorted insertion by overall, highest first: the new card goes right after the
                // last card with a strictly higher overall, so with overalls [90, 85, 80] a new 85
                // lands at index 1, before the existing 85, and with no higher card FindLastIndex
                // gives -1 and it lands at index 0.
                case 4:
                    if (futCard.Card == this.card)
                        this.resultsList.Insert(this.resultsList.FindLastIndex(fci => fci.FUTCard.overall > futCard.overall) + 1, new FUTCardInteractable(null, futCard));
                    break;
                case 5:
                    if (futCard.Club == this.club)
                        this.resultsList.Insert(this.resultsList.FindLastIndex(fci => fci.FUTCard.overall > futCard.overall) + 1, new FUTCardInteractable(null, futCard));
                    break;
                case 6:
                    if (futCard.PlayerBio.Nation == this.nation)
                        this.resultsList.Insert(this.resultsList.FindLastIndex(fci => fci.FUTCard.overall > futCard.overall) + 1, new FUTCardInteractable(null, futCard));
                    break;
            }
        }
    }

    private IEnumerator setCards()
    {
        // Resets the scroll and clears the grid before drawing, which also removes cards left by a
        // run that refreshCardsPage stopped.
        this.ResultsLayoutResultsRectGLG.localPosition = new Vector3(0, 0, 0);
        foreach (Transform child in this.ResultsLayoutResultsRectGLG)
            GameObject.Destroy(child.gameObject);

        // With 65 cards MaxPages is 2; page 1 covers indices 30 to 59, and page 2, the last,
        // covers 60 to 64 by ending at Count instead of 90.
        int firstIndex = this.maxItemsPerPage * this.ResultsPage;
        int lastIndex = 0;
        if (this.resultsPage != this.MaxPages)
            lastIndex = this.maxItemsPerPage * (this.ResultsPage + 1);
        else
            lastIndex = this.ReferenceList.Count;
                
        // On an empty list both indices are 0 and the range is empty.
        List<FUTCardInteractable> listToShow = this.ReferenceList.GetRange(firstIndex, lastIndex - firstIndex);
        for (int i = 0; i < listToShow.Count; i++)
        {
            // Stops adding cards as soon as the results area is hidden, such as after leaving the
            // results view.
            if (this.ResultsLayoutResultsRect.gameObject.activeInHierarchy)
            {
                // The for loop variable is shared across iterations, so the click handler captures
                // this per-iteration copy; capturing i would show the wrong card.
                int index = i;
                Transform listItem = ((GameObject)GameObject.Instantiate(Resources.Load("Prefabs/MyCards/CollectionLayout/CollectionLayoutCard"))).transform;
                listItem.SetParent(this.ResultsLayoutResultsRectGLG);
                listItem.localScale = new Vector3(1, 1, 1);
                listItem.localPosition = new Vector3(0, 0, 0);
                listItem.Find("CardMini").GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = listToShow[i];
                listItem.Find("CardMini").GetComponent<Button>().onClick.AddListener(delegate 
                {
                    MyCardsBehaviour.current.CardPreview.GetComponent<CardPreviewBehaviour>().build(listToShow[index], null);
                });
                // Yielding after each card spreads the instantiation over frames, one card per
                // frame.
                yield return null;
            }
            else
                break;
        }

        // Clearing the handle marks that no drawing is in progress.
        this.setCardsCoroutine = null;
        yield return null;
    }

    private void refreshPageButtonsInteractability()
    {
        // Both buttons end up disabled when MaxPages is 0, a single page.
        if (this.resultsPage == 0)
            this.ResultsLayoutButtonsLayoutPreviousPageButton.GetComponent<Button>().interactable = false;
        else
            this.ResultsLayoutButtonsLayoutPreviousPageButton.GetComponent<Button>().interactable = true;

        if (this.resultsPage == this.MaxPages)
            this.ResultsLayoutButtonsLayoutNextPageButton.GetComponent<Button>().interactable = false;
        else
            this.ResultsLayoutButtonsLayoutNextPageButton.GetComponent<Button>().interactable = true;
    }

    public void refreshCardsPage()
    {
        // Stops a drawing still in progress so two runs never add cards to the grid at once.
        if (this.setCardsCoroutine != null)
        {
            this.StopCoroutine(this.setCardsCoroutine);
            this.setCardsCoroutine = null;
        }
        this.setInputFieldText();
        this.setCardsCoroutine = this.StartCoroutine(this.setCards());
    }

    private void setInputFieldText()
    {
        // Shows the page one-based, so internal page 0 reads as 1, and refreshes the button states
        // at the same time.
        this.ResultsLayoutButtonsLayoutPageInputField.GetComponent<InputField>().text = (this.resultsPage + 1).ToString();
        this.refreshPageButtonsInteractability();
    }
}
