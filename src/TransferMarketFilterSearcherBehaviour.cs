/*
 * Drives the transfer market search screen: the user picks filters on a search panel, each filter
 * button either opens a picker or clears its value, and the search runs as a coroutine that posts
 * the chosen filters to the server and shows one page of results. Filter choices live in a static
 * TransferMarketFilterSearcher, so they outlive any one instance, while the scene instance is
 * reachable through the static current field. The screen has three panels, search, filters and
 * results, and only one of them is shown at a time. A server time is fetched before each search
 * and refreshed in the background every half minute or so, and the elapsed seconds since the last
 * fetch are tracked in static fields that Update advances each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TransferMarketFilterSearcherBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so the static escapeInstruction, and other code, can reach the live instance.
    /// </summary>
    public static TransferMarketFilterSearcherBehaviour current;
    /// <summary>
    /// Static, so the chosen filters stay in memory for as long as the class stays loaded, and are
    /// seen by every instance.
    /// </summary>
    private static TransferMarketFilterSearcher transferMarketFilterSearcher = new TransferMarketFilterSearcher();
    /// <summary>
    /// Placeholder images for the player, card type, nation, league and club buttons, in that index
    /// order. They are loaded once and shared by all later instances.
    /// </summary>
    private static Sprite[] buttonsSprites;
    /// <summary>
    /// Whole seconds since startTime, as last computed by Update. It is reset to 0 after each
    /// successful server time fetch.
    /// </summary>
    public static int prevSecs = 0;
    /// <summary>
    /// True for a single frame after prevSecs moves on to a new whole second. Update clears it on
    /// the next frame.
    /// </summary>
    public static bool timeToRefresh = false;
    public static Timer timer;
    /// <summary>
    /// Realtime clock value taken when the current timer was fetched. prevSecs is measured from it.
    /// </summary>
    public static float startTime;
    private Coroutine activeSearchCoroutine;
    private Coroutine activeTimerCoroutine;
    private Coroutine pbImageCoroutine;
    /// <summary>
    /// Index of the open filter picker, 0 to 6, matching the cases in openFiltersLayout. It is -1
    /// while no picker is open.
    /// </summary>
    private int activeFilterIndex = -1;

    private int resultsPage;
    /// <summary>
    /// Highest page index the last response showed to exist. It is either the current page or the
    /// one after it.
    /// </summary>
    private int maxResultsPage;

    /// <summary>
    /// Builds a new Timer from the fetched timer's string and the seconds elapsed since that fetch.
    /// </summary>
    public static Timer CurrentTimer
    {
        get { return new Timer(timer.getTimerString(), prevSecs);}
    }

    public int ResultsPage
    {
        get
        {
            return resultsPage;
        }
        set
        {
            // Clamps the page to the range 0 to maxResultsPage. With maxResultsPage at 2, asking
            // for 5 gives 2 and asking for -1 gives 0. Every assignment then restarts the search
            // for that page.
            value = Mathf.Max(0, Math.Min(maxResultsPage, value));
            resultsPage = value;
            // A search still in flight is stopped first, so two coroutines never fill ItemsLayout
            // at once.
            if (activeSearchCoroutine != null)
            {
                StopCoroutine(activeSearchCoroutine);
            }
            activeSearchCoroutine = StartCoroutine(this.searchCardsInMarket());
        }
    }

    public static TransferMarketFilterSearcher TransferMarketFilterSearcher
    {
        get
        {
            return transferMarketFilterSearcher;
        }
    }

    /// <summary>
    /// Each of these panel accessors runs Transform.Find on every call and depends on the child
    /// names in the prefab hierarchy.
    /// </summary>
    public Transform TitleLayout
    {
        get { return transform.Find("TitleLayout"); }
    }

    public Transform SearchRect
    {
        get { return transform.Find("SearchRect"); }
    }

    public Transform FiltersRect
    {
        get { return transform.Find("FiltersRect"); }
    }

    public Transform ResultsRect
    {
        get { return transform.Find("ResultsRect"); }
    }

    public Transform PlayerButton
    {
        get { return SearchRect.Find("PlayerButton"); }
    }

    public Transform CardTypeButton
    {
        get { return SearchRect.Find("CardTypeButton"); }
    }

    public Transform PositionButton
    {
        get { return SearchRect.Find("PositionButton"); }
    }

    public Transform NationButton
    {
        get { return SearchRect.Find("NationButton"); }
    }

    public Transform LeagueButton
    {
        get { return SearchRect.Find("LeagueButton"); }
    }

    public Transform ClubButton
    {
        get { return SearchRect.Find("ClubButton"); }
    }

    public Transform SearchButton
    {
        get { return SearchRect.Find("SearchButton"); }
    }

    public Transform CreditsRangesButton
    {
        get { return SearchRect.Find("CreditsRangesButton"); }
    }

    public Transform PlayerBioSearchLayout
    {
        get { return FiltersRect.Find("PlayerBioSearchLayout"); }
    }

    public Transform GridLayout
    {
        get { return FiltersRect.Find("GridLayout"); }
    }

    public Transform VerticalLayout
    {
        get { return FiltersRect.Find("VerticalLayout"); }
    }

    public Transform PriceRangesLayout
    {
        get { return FiltersRect.Find("PriceRangesLayout"); }
    }

    public Transform ResultsText
    {
        get { return ResultsRect.Find("ResultsText"); }
    }

    public Transform PageLayout
    {
        get { return ResultsRect.Find("PageLayout"); }
    }

    public Transform ItemsRect
    {
        get { return ResultsRect.Find("ItemsRect"); }
    }

    public Transform PageRect
    {
        get { return PageLayout.Find("PageRect"); }
    }

    public Transform PreviousPageButton
    {
        get { return PageLayout.Find("PreviousPageButton"); }
    }

    public Transform NextPageButton
    {
        get { return PageLayout.Find("NextPageButton"); }
    }

    public Transform ItemsLayout
    {
        get { return ItemsRect.Find("ItemsLayout"); }
    }

    public Transform ResultsStatusText
    {
        get { return ItemsRect.Find("ResultsStatusText"); }
    }

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        MenuBehaviour.setBackButtonActive(true);

        // Sprites are loaded once, on the first Start. Later instances reuse the static array.
        if (buttonsSprites == null)
        {
            buttonsSprites = new Sprite[]
            {
                Resources.Load<Sprite>("Sprites/EmptyPlayerFace"),
                Resources.Load<Sprite>("Sprites/EmptyCard"),
                Resources.Load<Sprite>("Sprites/EmptyNationalityRect"),
                Resources.Load<Sprite>("Sprites/EmptyLeague"),
                Resources.Load<Sprite>("Sprites/EmptyClub"),
            };
        }

        // Each filter button works as a toggle. With no value set it opens its picker, and with a
        // value set it clears that value and redraws the buttons. The index passed to
        // openFiltersLayout chooses the picker.
        PlayerButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TransferMarketFilterSearcher.PlayerBio == null)
            {
                openFiltersLayout(0);
            }
            else
            {
                TransferMarketFilterSearcher.PlayerBio = null;
                refreshSearchRect();
            }
        });
        CardTypeButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TransferMarketFilterSearcher.CardsDictionaryKey == null)
            {
                openFiltersLayout(1);
            }
            else
            {
                TransferMarketFilterSearcher.CardsDictionaryKey = null;
                refreshSearchRect();
            }
        });
        PositionButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // An empty role key counts as unset, so this check uses IsNullOrEmpty where the other
            // filters use a null check.
            if (String.IsNullOrEmpty(TransferMarketFilterSearcher.RolesDictionaryKey))
            {
                openFiltersLayout(2);
            }
            else
            {
                TransferMarketFilterSearcher.RolesDictionaryKey = null;
                refreshSearchRect();
            }
        });
        NationButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TransferMarketFilterSearcher.Nation == null)
            {
                openFiltersLayout(3);
            }
            else
            {
                TransferMarketFilterSearcher.Nation = null;
                refreshSearchRect();
            }
        });
        LeagueButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TransferMarketFilterSearcher.League == null)
            {
                openFiltersLayout(4);
            }
            else
            {
                TransferMarketFilterSearcher.League = null;
                refreshSearchRect();
            }
        });
        ClubButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (TransferMarketFilterSearcher.Club == null)
            {
                openFiltersLayout(5);
            }
            else
            {
                TransferMarketFilterSearcher.Club = null;
                refreshSearchRect();
            }
        });
        SearchButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The button stays disabled while results are shown, which stops repeated taps from
            // stacking searches. closeResultsLayout enables it again.
            SearchButton.GetComponent<Button>().interactable = false;
            // Writes the field directly rather than the ResultsPage property. This skips the clamp
            // against an older maxResultsPage, and the search below starts only once.
            resultsPage = 0;
            if (activeSearchCoroutine != null)
            {
                StopCoroutine(activeSearchCoroutine);
            }
            activeSearchCoroutine = StartCoroutine(this.searchCardsInMarket());
        });
        // The credit ranges have no cleared state to toggle, so a tap always opens the price
        // picker.
        CreditsRangesButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            openFiltersLayout(6);
        });
        PreviousPageButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Goes through the property, so the page is clamped and the search reruns.
            ResultsPage--;   
        });
        NextPageButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            ResultsPage++;   
        });

        refreshSearchRect();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TransferMarketFilterSearcherBehaviour.escapeInstruction();
        }
        // On a frame that follows a second tick the flag is cleared and the elapsed time is not
        // recomputed, which keeps the flag up for exactly one frame.
        if (timeToRefresh)
        {
            timeToRefresh = false;
        }
        else
        {
            // Truncated to whole seconds. 12.8 s after startTime gives 12.
            int secsSinceStart = (int)(Time.realtimeSinceStartup - startTime);
            if (prevSecs != secsSinceStart)
            {
                timeToRefresh = true;
            }
            prevSecs = secsSinceStart;
            // Once more than 30 s have passed since the last fetch, one background refresh starts.
            // A successful refresh resets prevSecs to 0. A failed one clears activeTimerCoroutine
            // while prevSecs stays above 30, so a new attempt starts on a later frame.
            if (prevSecs > 30 && activeTimerCoroutine == null)
            {
                activeTimerCoroutine = StartCoroutine(refreshTimer());
            }
        }
    }

    /// <summary>
    /// Back handling, checked in priority order. An open grid or list picker closes first, then the
    /// player search handles the key, then an open results panel closes unless a card preview is
    /// showing. Only when none of these apply does the screen leave for the Transfers scene.
    /// </summary>
    public static void escapeInstruction()
    {
        if (current.FiltersRect.gameObject.activeSelf)
        {
            // While the price ranges picker is the open layout, neither branch matches and Escape
            // does nothing here.
            if (current.GridLayout.gameObject.activeSelf || current.VerticalLayout.gameObject.activeSelf)
            {
                current.closeFilterLayout();
            }
            else if (current.PlayerBioSearchLayout.gameObject.activeSelf)
            {
                TransferMarketPlayerBioSearcherBehaviour.escapeInstruction();
            }
        }
        else if (current.ResultsRect.gameObject.activeSelf && !TransferMarketBehaviour.current.CardPreview.gameObject.activeSelf)
        {
            current.closeResultsLayout();
        }
        else
        {
            TransfersBehaviour.returnIndex = 0;
            SceneManager.LoadScene("Transfers");
        }
    }

    /// <summary>
    /// Redraws every search button from the current filter state and enables or disables the
    /// buttons that depend on other filters.
    /// </summary>
    private void refreshSearchRect()
    {
        if (TransferMarketFilterSearcher.PlayerBio != null)
        {
            // The handle is kept so that clearing the player later can stop an image load that is
            // still running.
            pbImageCoroutine = StartCoroutine(TransferMarketFilterSearcher.PlayerBio.BaseFUTCard.setImageToImageComponent(PlayerButton.Find("Image").GetComponent<Image>(), false));
            PlayerButton.Find("Text").GetComponent<Text>().text = TransferMarketFilterSearcher.PlayerBio.CardName.ToUpper();

            // A chosen player disables the nation filter, and searchCardsInMarket does not send
            // nation_id while a player is set.
            NationButton.GetComponent<Button>().interactable = false;
        }
        else
        {
            // Stops any earlier player image load before the placeholder goes in, so that load
            // cannot overwrite it afterwards.
            if (pbImageCoroutine != null)
            {
                StopCoroutine(pbImageCoroutine);
            }
            PlayerButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[0];
            PlayerButton.Find("Text").GetComponent<Text>().text = "ANY";

            NationButton.GetComponent<Button>().interactable = true;
        }

        if (TransferMarketFilterSearcher.CardsDictionaryKey != null)
        {
            string cardsKey = TransferMarketFilterSearcher.CardsDictionaryKey;
            List<Card> cards = ParametricSearcher.cardsLists[cardsKey];
            // A card type key that covers exactly one card shows that card's own mini sprite.
            // Otherwise the key name picks the bronze, silver or gold sprite, and any other key
            // gets the special sprite.
            if (cards.Count == 1)
            {
                CardTypeButton.Find("Image").GetComponent<Image>().sprite = cards[0].SpriteMini;
            }
            else if (cardsKey == "BRONZE") CardTypeButton.Find("Image").GetComponent<Image>().sprite = Card.MiniBronzeSprite;
            else if (cardsKey == "SILVER") CardTypeButton.Find("Image").GetComponent<Image>().sprite = Card.MiniSilverSprite;
            else if (cardsKey == "GOLD") CardTypeButton.Find("Image").GetComponent<Image>().sprite = Card.MiniGoldSprite;
            else CardTypeButton.Find("Image").GetComponent<Image>().sprite = Card.MiniSpecialSprite;
            CardTypeButton.Find("Text").GetComponent<Text>().text = cardsKey.ToUpper();
        }
        else
        {
            CardTypeButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[1];
            CardTypeButton.Find("Text").GetComponent<Text>().text = "ANY";
        }
            
        if (!String.IsNullOrEmpty(TransferMarketFilterSearcher.RolesDictionaryKey))
        {
            PositionButton.Find("Text").GetComponent<Text>().text = TransferMarketFilterSearcher.RolesDictionaryKey;  
        }
        else
        {
            PositionButton.Find("Text").GetComponent<Text>().text = "ANY";  
        }

        if (TransferMarketFilterSearcher.Nation != null)
        {
            StartCoroutine(TransferMarketFilterSearcher.Nation.setImageToImageComponent(NationButton.Find("Image").GetComponent<Image>()));
            NationButton.Find("Text").GetComponent<Text>().text = TransferMarketFilterSearcher.Nation.name.ToUpper();
        }
        else
        {
            NationButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[2];
            NationButton.Find("Text").GetComponent<Text>().text = "ANY";
        }

        if (TransferMarketFilterSearcher.League != null)
        {
            StartCoroutine(TransferMarketFilterSearcher.League.setImageToImageComponent(LeagueButton.Find("Image").GetComponent<Image>()));
            LeagueButton.Find("Text").GetComponent<Text>().text = TransferMarketFilterSearcher.League.name.ToUpper();

            // The club picker lists the chosen league's clubs through League.getClubs, so clubs
            // can only be chosen once a league is set.
            ClubButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            LeagueButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[3];
            LeagueButton.Find("Text").GetComponent<Text>().text = "ANY";

            ClubButton.GetComponent<Button>().interactable = false;
        }

        if (TransferMarketFilterSearcher.Club != null)
        {
            StartCoroutine(TransferMarketFilterSearcher.Club.setImageToImageComponent(ClubButton.Find("Image").GetComponent<Image>()));
            ClubButton.Find("Text").GetComponent<Text>().text = TransferMarketFilterSearcher.Club.name.ToUpper();
        }
        else
        {
            ClubButton.Find("Image").GetComponent<Image>().sprite = buttonsSprites[4];
            ClubButton.Find("Text").GetComponent<Text>().text = "ANY";
        }

        // Each price range entry feeds the child named "Layout" plus its index. A value of 0 or
        // below means no limit and shows ANY. In searchCardsInMarket, indices 0 to 3 become
        // min_bid, max_bid, min_buy_now and max_buy_now.
        for (int i = 0; i < TransferMarketFilterSearcher.PriceRanges.Length; i++)
        {
            int price = TransferMarketFilterSearcher.PriceRanges[i];
            if (price > 0)
            {
                CreditsRangesButton.Find("Layout" + i.ToString()).Find("Text").GetComponent<Text>().text = StringUtls.toCorrectedThousands(price);
            }
            else
            {
                CreditsRangesButton.Find("Layout" + i.ToString()).Find("Text").GetComponent<Text>().text = "ANY";
            }
        }
    }

    private void openResultsLayout()
    {
        SearchRect.gameObject.SetActive(false);
        ResultsRect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stops the running search before clearing the items, so the coroutine cannot add items after
    /// the panel is hidden.
    /// </summary>
    private void closeResultsLayout()
    {
        if (activeSearchCoroutine != null)
        {
            StopCoroutine(activeSearchCoroutine);
        }
        foreach (Transform child in ItemsLayout)
        {
            Destroy(child.gameObject);
        }
        ResultsRect.gameObject.SetActive(false);
        SearchRect.gameObject.SetActive(true);
        SearchButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Shows the filter panel for one filter index. The first switch chooses and empties the scroll
    /// container, and the second fills it or hands over to a sub-panel.
    /// </summary>
    private void openFiltersLayout(int filterIndex)
    {
        activeFilterIndex = filterIndex;
        SearchRect.gameObject.SetActive(false);
        FiltersRect.gameObject.SetActive(true);
        // The scroll content is cleared first. Indices 0 and 6 do not assign a new one, so their
        // sub-panels are not driven by this ScrollRect.
        FiltersRect.GetComponent<ScrollRect>().content = null;
        PlayerBioSearchLayout.gameObject.SetActive(false);
        GridLayout.gameObject.SetActive(false);
        VerticalLayout.gameObject.SetActive(false);
        PriceRangesLayout.gameObject.SetActive(false);
        GameObject gridElementPrefab = Resources.Load<GameObject>("Prefabs/TransferMarket/TransferMarketFilterGridElement");
        GameObject verticalElementPrefab = Resources.Load<GameObject>("Prefabs/TransferMarket/TransferMarketFilterVerticalElement");
        switch (activeFilterIndex)
        {
            case 2:
                GridLayout.gameObject.SetActive(false);
                FiltersRect.GetComponent<ScrollRect>().content = VerticalLayout.GetComponent<RectTransform>();
                VerticalLayout.gameObject.SetActive(true);
                foreach (Transform child in VerticalLayout)
                {
                    Destroy(child.gameObject);
                }
                // Moves the emptied container back to its origin, so a new list opens at the top
                // and not at the old scroll offset.
                VerticalLayout.localPosition = new Vector3(0, 0, 0);
                break;
            case 1:
            case 3:
            case 4:
            case 5:
                VerticalLayout.gameObject.SetActive(false);
                FiltersRect.GetComponent<ScrollRect>().content = GridLayout.GetComponent<RectTransform>();
                GridLayout.gameObject.SetActive(true);
                // Destroy takes effect at the end of the frame, so the old children still exist
                // while the new elements are added. They disappear before the next render.
                foreach (Transform child in GridLayout)
                {
                    Destroy(child.gameObject);
                }
                GridLayout.localPosition = new Vector3(0, 0, 0);
                break;
        }
        switch (activeFilterIndex)
        {
            case 0:
                PlayerBioSearchLayout.GetComponent<TransferMarketPlayerBioSearcherBehaviour>().open();
                break;
            case 1:
                foreach (KeyValuePair<string, List<Card>> kvp in TransferMarketFilterSearcher.cardsLists)
                {
                    // Each element is given this behaviour and the key it stands for. Scale and
                    // position are reset after SetParent so that the layout places the element.
                    Transform element = Transform.Instantiate<GameObject>(gridElementPrefab).transform;
                    element.SetParent(GridLayout);
                    element.localScale = new Vector3(1, 1, 1);
                    element.localPosition = new Vector3(0, 0, 0);
                    element.GetComponent<TransferMarketFilterElementBehaviour>().build(this, TransferMarketFilterElementBehaviour.Filters.Card, kvp.Key);
                }
                break;
            case 2:
                foreach (KeyValuePair<string, List<Role>> kvp in TransferMarketFilterSearcher.rolesLists)
                {
                    Transform element = Transform.Instantiate<GameObject>(verticalElementPrefab).transform;
                    element.SetParent(VerticalLayout);
                    element.localScale = new Vector3(1, 1, 1);
                    element.localPosition = new Vector3(0, 0, 0);
                    element.GetComponent<TransferMarketFilterElementBehaviour>().build(this, TransferMarketFilterElementBehaviour.Filters.Role, kvp.Key);
                }
                break;
            case 3:
                foreach (Nation nat in Initializer.nationsCollection.list)
                {
                    Transform element = Transform.Instantiate<GameObject>(gridElementPrefab).transform;
                    element.SetParent(GridLayout);
                    element.localScale = new Vector3(1, 1, 1);
                    element.localPosition = new Vector3(0, 0, 0);
                    element.GetComponent<TransferMarketFilterElementBehaviour>().build(this, TransferMarketFilterElementBehaviour.Filters.Nation, nat.Id);
                }
                break;
            case 4:
                foreach (League lea in Initializer.leaguesCollection.list)
                {
                    Transform element = Transform.Instantiate<GameObject>(gridElementPrefab).transform;
                    element.SetParent(GridLayout);
                    element.localScale = new Vector3(1, 1, 1);
                    element.localPosition = new Vector3(0, 0, 0);
                    element.GetComponent<TransferMarketFilterElementBehaviour>().build(this, TransferMarketFilterElementBehaviour.Filters.League, lea.Id);
                }
                break;
            case 5:
                // Depends on League being set. refreshSearchRect keeps the club button disabled
                // otherwise.
                foreach (Club cl in TransferMarketFilterSearcher.League.getClubs())
                {
                    Transform element = Transform.Instantiate<GameObject>(gridElementPrefab).transform;
                    element.SetParent(GridLayout);
                    element.localScale = new Vector3(1, 1, 1);
                    element.localPosition = new Vector3(0, 0, 0);
                    element.GetComponent<TransferMarketFilterElementBehaviour>().build(this, TransferMarketFilterElementBehaviour.Filters.Club, cl.Id);
                }
                break;
            case 6:
                PriceRangesLayout.GetComponent<TransferMarketPriceRangesBehaviour>().open();
                break;
        }
    }

    public void closeFilterLayout()
    {
        activeFilterIndex = -1;
        FiltersRect.gameObject.SetActive(false);
        SearchRect.gameObject.SetActive(true);
        this.refreshSearchRect();
    }

    /// <summary>
    /// Runs one search for resultsPage. It shows the results panel in a searching state, fetches
    /// the server time, posts the filters, then either shows an error or empty message or builds up
    /// to 10 result items.
    /// </summary>
    public IEnumerator searchCardsInMarket()
    {
        this.openResultsLayout();

        PageRect.Find("Text").GetComponent<Text>().text = "PAG. " + (resultsPage + 1).ToString();
        if (resultsPage == 0)
        {
            PreviousPageButton.GetComponent<Button>().interactable = false;    
        }
        else
        {
            PreviousPageButton.GetComponent<Button>().interactable = true;      
        }
        // Next starts disabled every time and is enabled only after a response shows a later page
        // exists.
        NextPageButton.GetComponent<Button>().interactable = false;

        foreach (Transform child in ItemsLayout)
        {
            Destroy(child.gameObject);
        }
        ResultsStatusText.gameObject.SetActive(true);
        ResultsStatusText.GetComponent<Text>().text = "SEARCHING...";
        // Waits one frame so the cleared list and the searching message are drawn before the time
        // request starts.
        yield return null;

        timer = new Timer();
        StartCoroutine(timer.getCurrentTime());
        // Waits on the timer's own flag while the getCurrentTime coroutine is running.
        while (timer.refreshing)
        {
            yield return null;
        }
        // The elapsed-time clock restarts from this fetch, which also delays the background
        // refresh in Update.
        startTime = Time.realtimeSinceStartup;
        prevSecs = 0;

        if (!timer.error)
        {
            // The time field is built from a Timer made from the fetched timer and the value 30,
            // not from the fetched timer itself.
            Timer acceptableTimer = new Timer(timer, 30);
            WWWForm form = new WWWForm();
            form.AddField("time", acceptableTimer.getTimerString());
            // Sent along with the filters on every search, as the last card id from the local card
            // collection.
            form.AddField("last_fut_card_id", Initializer.futCardsCollection.getLastFutCardId());

            TransferMarketFilterSearcher tmfs = TransferMarketFilterSearcher;
            // With a player chosen, the request names that player's card versions and leaves out
            // the card_ids and nation filters.
            if (tmfs.PlayerBio != null)
            {
                PlayerBio pb = tmfs.PlayerBio;
                int[] filteredVersions = new int[] { };
                if (tmfs.CardsDictionaryKey != null)
                {
                    List<Card> cardsList = TransferMarketFilterSearcher.cardsLists[tmfs.CardsDictionaryKey];
                    // Keeps only the player's version ids whose card is in the chosen card type
                    // list. Versions 11, 12 and 13, where only 12 uses a listed card, send "12".
                    // If none match, an empty list is sent.
                    filteredVersions = Array.FindAll(pb.versions, i => cardsList.Exists(c => c == Initializer.futCardsCollection.getItemById(i).Card));
                }
                else
                {
                    filteredVersions = pb.versions;
                }
                form.AddField("fut_card_ids", string.Join(",", filteredVersions));
            }
            else
            {
                if (tmfs.CardsDictionaryKey != null)
                {
                    List<Card> cardsList = TransferMarketFilterSearcher.cardsLists[tmfs.CardsDictionaryKey];
                    // Without a player, the card type becomes a comma-joined list of every card id
                    // under that key.
                    form.AddField("card_ids", string.Join(",", cardsList.Select(c => c.Id)));
                }
                if (tmfs.Nation != null)
                {
                    form.AddField("nation_id", tmfs.Nation.Id);
                }
            }
            if (!String.IsNullOrEmpty(tmfs.RolesDictionaryKey))
            {
                List<Role> rolesList = TransferMarketFilterSearcher.rolesLists[tmfs.RolesDictionaryKey];
                form.AddField("role_ids", string.Join(",", rolesList.Select(r => r.Id)));
            }
            // Club takes precedence. league_id is sent only when no club is chosen.
            if (tmfs.Club != null)
            {
                form.AddField("club_id", tmfs.Club.Id);
            }
            else if (tmfs.League != null)
            {
                form.AddField("league_id", tmfs.League.Id);
            }
            if (tmfs.PriceRanges[0] > 0)
            {
                form.AddField("min_bid", tmfs.PriceRanges[0]);
            }
            if (tmfs.PriceRanges[1] > 0)
            {
                form.AddField("max_bid", tmfs.PriceRanges[1]);
            }
            if (tmfs.PriceRanges[2] > 0)
            {
                form.AddField("min_buy_now", tmfs.PriceRanges[2]);
            }
            if (tmfs.PriceRanges[3] > 0)
            {
                form.AddField("max_buy_now", tmfs.PriceRanges[3]);
            }
            // A missing device id is sent as an empty field.
            form.AddField("device_id", Initializer.savedData.deviceId ?? "");
            form.AddField("page", resultsPage);
            form.AddField("updated", 1);

            WWW www = new WWW(ServerData.editionUrl + "SearchCardsInMarket.php", form);
            // Yielding the WWW suspends the coroutine until the request finishes.
            yield return www;

            if (!String.IsNullOrEmpty(www.error))
            {
                print(www.error);
                ResultsStatusText.GetComponent<Text>().text = "Connection error";
            }
            else if (String.IsNullOrEmpty(www.text))
            {
                // An empty reply past the first page means the page ran past the end. The message
                // stays up for half a real second, then ResultsPage moves one page back and the
                // search reruns through the property.
                if (resultsPage != 0)
                {
                    ResultsStatusText.GetComponent<Text>().text = "No more results found";
                    yield return null;
                    yield return new WaitForSecondsRealtime(0.5f);
                    ResultsPage--;
                }
                else
                {
                    print("Error");
                    ResultsStatusText.GetComponent<Text>().text = "No results found";
                }
            }
            else
            {
                ResultsStatusText.gameObject.SetActive(false);
                // The reply is a list of items separated by ';'. Empty entries are dropped,
                // including the one after a trailing separator.
                List<string> items = www.text.Split(';').ToList();
                items.RemoveAll(s => String.IsNullOrEmpty(s));
                // More than 10 items shows that a further page exists. With 11 items on page 0,
                // maxResultsPage becomes 1, Next is enabled and only the first 10 are shown. With
                // 7 items, the current page is the last one.
                if (items.Count > 10)
                {
                    maxResultsPage = resultsPage + 1;
                }
                else
                {
                    maxResultsPage = resultsPage;
                }
                if (resultsPage != maxResultsPage)
                {
                    NextPageButton.GetComponent<Button>().interactable = true;   
                }
                GameObject transferMarketItemPrefab = Resources.Load<GameObject>("Prefabs/TransferMarket/TransferMarketItem");
                for (int i = 0; i < Mathf.Min(items.Count, 10); i++)
                {
                    string itemStringData = items[i];
                    Transform item = Transform.Instantiate(transferMarketItemPrefab).transform;
                    item.SetParent(ItemsLayout);
                    item.localScale = new Vector3(1, 1, 1);
                    item.localPosition = new Vector3(0, 0, 0);
                    item.GetComponent<TransferMarketItemBehaviour>().build(itemStringData);
                }
                // Saves Initializer.savedData in encrypted form after the items are built.
                SaveManager.EncryptedSave<SavesData>(Initializer.savedData, SavesData.EncryptedDataPath);
            }
        }
        else
        {
            ResultsStatusText.GetComponent<Text>().text = "Connection error";
        }
        yield return null;
    }

    /// <summary>
    /// Rebuilds, in place, each listed result whose tag matches the given one by isTheSame, and
    /// leaves the others as they are.
    /// </summary>
    public void refreshTransferMarketItemBehaviour(TransferItemTag tit)
    {
        foreach (Transform item in ItemsLayout)
        {
            if (item.GetComponent<TransferMarketItemBehaviour>().TransferItemTag.isTheSame(tit))
            {
                item.GetComponent<TransferMarketItemBehaviour>().build(tit);
            }
        }
    }

    /// <summary>
    /// Fetches a fresh server time in the background. Only a successful fetch replaces the timer
    /// and resets startTime and prevSecs. Clearing activeTimerCoroutine at the end lets Update
    /// schedule the next refresh.
    /// </summary>
    public IEnumerator refreshTimer()
    {
        Timer refreshedTimer = new Timer();
        StartCoroutine(refreshedTimer.getCurrentTime());
        while (refreshedTimer.refreshing)
        {
            yield return null;
        }
        if (!refreshedTimer.error)
        {
            timer = refreshedTimer;
            startTime = Time.realtimeSinceStartup;
            prevSecs = 0;
        }
        activeTimerCoroutine = null;
    }
}
