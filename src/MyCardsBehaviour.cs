/*
 * Drives the my-cards menu scene: a main layout of four buttons opens a paged grid of owned or
 * duplicate cards, the saved squads list, or the collection layout, and Escape or closeLayout
 * returns to the main layout. Card pages are built by the setCards coroutine. It reads the
 * filtered idTagsCollectionToShow, slices it by page and spawns one mini card per frame with a
 * count badge. Changing Page or the shown collection restarts that coroutine. The cards and squads
 * routines share lastCoroutine and isCoroutineRunning, so a new build stops the old one, and the
 * static current set in Start is what escapeInstruction works through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyCardsBehaviour : MainCameraBehaviour {
  /// <summary>
  /// Set in Start and read by the static escapeInstruction, so that method only works after this
  /// behaviour has started.
  /// </summary>
  public static MyCardsBehaviour current = null;

  /// <summary>
  /// Zero-based page index into idTagsCollectionToShow; the input field shows it plus one.
  /// </summary>
  private int page;
  /// <summary>
  /// Unfiltered source list, set by the two cards buttons and cleared by closeLayout;
  /// escapeInstruction treats non-null as a cards list being open.
  /// </summary>
  private IdTagsCollector referenceIdTagsCollection;
  /// <summary>
  /// Result of the parametric search over the reference list; this is what setCards pages through.
  /// </summary>
  private IdTagsCollector idTagsCollectionToShow;
  private int maxItemsPerPage = 30;
  /// <summary>
  /// Shared by the cards and squads coroutines, so closeLayout and refreshCardsPage stop whichever
  /// one started last.
  /// </summary>
  private Coroutine lastCoroutine;
  private bool isCoroutineRunning;
  /// <summary>
  /// Checked once in Start: when set, the scene opens straight on the squads list and the flag is
  /// cleared.
  /// </summary>
  public static bool returnFromSavedSquads;

  public Transform MainLayout { get { return Canvas.Find("MainLayout"); } }

  public Transform CollectionButton { get { return MainLayout.Find("CollectionButton"); } }
  public Transform MyFUTCardsButton { get { return MainLayout.Find("MyFUTCardsButton"); } }
  public Transform DuplicateFUTCardsButton { get { return MainLayout.Find("DuplicateFUTCardsButton"); } }
  public Transform MySquadsButton { get { return MainLayout.Find("MySquadsButton"); } }

  public Transform CardsListLayout { get { return Canvas.Find("CardsListLayout"); } }
  public Transform CardsListRect { get { return CardsListLayout.Find("CardsListRect"); } }
  public Transform CardsListRectGLG { get { return CardsListRect.Find("GridLayoutGroup"); } }
  public Transform DiscardAllButton { get { return CardsListRect.Find("DiscardAllButton"); } }
  public Transform ButtonsLayout { get { return CardsListLayout.Find("ButtonsLayout"); } }
  public Transform ParametricSearcherAsBar { get { return CardsListLayout.Find("ParametricSearcherAsBar"); } }

  public Transform SquadsListLayout { get { return Canvas.Find("SquadsListLayout"); } }
  public Transform SquadsListRect { get { return SquadsListLayout.Find("SquadsListRect"); } }
  public Transform SquadsListRectText { get { return SquadsListRect.Find("Text"); } }
  public Transform SquadsListRectVLG { get { return SquadsListRect.Find("VLG"); } }

  public Transform CollectionLayout { get { return Canvas.Find("CollectionLayout"); } }
  public Transform CardPreview { get { return Canvas.Find("CardPreview"); } }
  public Button PreviousPageButton { get { return ButtonsLayout.Find("PreviousPageButton").GetComponent<Button>(); } }
  public Button NextPageButton { get { return ButtonsLayout.Find("NextPageButton").GetComponent<Button>(); } }
  public InputField PageInputField { get { return ButtonsLayout.Find("PageInputField").GetComponent<InputField>(); } }

  public IdTagsCollector ReferenceIdTagsCollection { get { return referenceIdTagsCollection; } }
  /// <summary>
  /// Assigning a new list restarts at page 0 and closes any open message before rebuilding the
  /// grid.
  /// </summary>
  public IdTagsCollector IdTagsCollectionToShow {
    get { return idTagsCollectionToShow; }
    set {
      idTagsCollectionToShow = value;
      page = 0;
      MessageCanvas.GetComponent<MyCardsMessageCanvasBehaviour>().close();
      refreshCardsPage();
      setInputFieldText();
    }
  }
  public int Page {
    get { return page; }
    set {
      // Clamps to 0..MaxPages, e.g. with 61 cards a value of 5 becomes 2. The grid only rebuilds
      // on a real change, but the text is rewritten every time, so out-of-range typed input is
      // replaced by the clamped page.
      value = Mathf.Min(Mathf.Max(0, value), MaxPages);
      if (page != value) {
        page = value;
        refreshCardsPage();
      }
      setInputFieldText();
    }
  }
  
  /// <summary>
  /// Index of the last page, not a count: 61 cards give floor(60/30) = 2, 60 cards give
  /// floor(59/30) = 1, and an empty or null list gives 0.
  /// </summary>
  private int MaxPages {
    get {
      if (idTagsCollectionToShow != null) {
        return idTagsCollectionToShow.list.Count > 0 ? (int)Mathf.Floor((idTagsCollectionToShow.list.Count - 1) / (float) maxItemsPerPage) : 0;
      }
      return 0;
    }
  }

  void Start() {
    current = this;

    // Share of all valid cards owned, floored: 45 owned out of 200 gives floor(4500/200) = 22%.
    CollectionButton.Find("QuantityText").GetComponent<Text>().text = Mathf.FloorToInt((Initializer.savedData.myFutCardsIds.list.Count * 100) / (float)FUTCardsCollector.correctFUTCards.Count) + "%";
    MyFUTCardsButton.Find("QuantityText").GetComponent<Text>().text = Initializer.savedData.myFutCardsIds.list.Count + "/" + FUTCardsCollector.correctFUTCards.Count;
    refreshDuplicateQuanity();
    refreshSquadsQuanity();

    CollectionButton.GetComponent<Button>().onClick.AddListener(() => {
      openLayout(2);
    });
    MyFUTCardsButton.GetComponent<Button>().onClick.AddListener(() => {
      // The field is set directly rather than through IdTagsCollectionToShow, so no rebuild
      // happens here; openLayout(0) then starts the single build, and it needs the list assigned
      // first.
      referenceIdTagsCollection = Initializer.savedData.myFutCardsIds;
      ParametricSearcher parametricSearcher = ParametricSearcherAsBar.GetComponent<ParametricSearcherAsBarBehaviour>().parametricSearcher;
      parametricSearcher.ReferenceIdTagCollection = referenceIdTagsCollection;
      idTagsCollectionToShow = parametricSearcher.search();
      openLayout(0);
    });
    DuplicateFUTCardsButton.GetComponent<Button>().onClick.AddListener(() => {
      referenceIdTagsCollection = Initializer.savedData.duplicateFutCardsIds;
      ParametricSearcher parametricSearcher = ParametricSearcherAsBar.GetComponent<ParametricSearcherAsBarBehaviour>().parametricSearcher;
      parametricSearcher.ReferenceIdTagCollection = referenceIdTagsCollection;
      idTagsCollectionToShow = parametricSearcher.search();
      openLayout(0);
    });
    MySquadsButton.GetComponent<Button>().onClick.AddListener(() => {
      openLayout(1);
    });

    PreviousPageButton.onClick.AddListener(() => {
      Page--;
    });
    NextPageButton.onClick.AddListener(() => {
      Page++;
    });
    // The typed number is 1-based, hence minus one; text that does not parse as an int leaves the
    // page unchanged.
    PageInputField.onEndEdit.AddListener((string eventData) => {
      int value = 0;
      if (int.TryParse(PageInputField.text, out value)) {
        Page = value - 1;
      }
    });
    DiscardAllButton.GetComponent<Button>().onClick.AddListener(() => {
      MessageCanvas.GetComponent<MyCardsMessageCanvasBehaviour>().open(1);
    });

    if (returnFromSavedSquads) {
      returnFromSavedSquads = false;
      openLayout(1);
    }
  }

  private void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      escapeInstruction();
    }
  }
  /// <summary>
  /// Only acts while a cards list or the squads list is open and the search bar's background is
  /// hidden; an open card preview is closed first, so a second press closes the layout.
  /// </summary>
  public static void escapeInstruction() {
    if (current.referenceIdTagsCollection != null || current.SquadsListLayout.gameObject.activeSelf) {
      if (!current.ParametricSearcherAsBar.GetComponent<ParametricSearcherAsBarBehaviour>().Background.gameObject.activeSelf) {
        if (current.CardPreview.gameObject.activeSelf) {
          current.CardPreview.GetComponent<CardPreviewBehaviour>().close();
        } else {
          current.closeLayout();
        }
      }
    }
  }

  /// <summary>
  /// Mode 0 opens the cards grid, 1 the squads list, 2 the collection layout; any other value just
  /// hides the main layout and shows the back button.
  /// </summary>
  public void openLayout(int mode) {
    MainLayout.gameObject.SetActive(false);
    switch (mode) {
      case 0:
        CardsListLayout.gameObject.SetActive(true);
        // Page is reset through the field to skip the setter's own rebuild, since setCards is
        // started just below.
        page = 0;
        setInputFieldText();
        // Discard-all is only offered when the duplicates list is the source, tested by reference.
        DiscardAllButton.gameObject.SetActive(referenceIdTagsCollection == Initializer.savedData.duplicateFutCardsIds);
        lastCoroutine = StartCoroutine(setCards());
        break;
      case 1:
        SquadsListLayout.gameObject.SetActive(true);
        resetSquadTags();
        break;
      case 2:
        CollectionLayout.GetComponent<MyCardsCollectionLayoutBehaviour>().open();
        break;
    }

    MenuBehaviour.setBackButtonActive(true);
  }
  /// <summary>
  /// Clearing both collections and hiding the squads layout is what makes escapeInstruction ignore
  /// Escape once back on the main layout.
  /// </summary>
  public void closeLayout() {
    MenuBehaviour.setBackButtonActive(false);

    CardsListLayout.gameObject.SetActive(false);
    if (lastCoroutine != null) {
      StopCoroutine(current.lastCoroutine);
    }
    referenceIdTagsCollection = null;
    idTagsCollectionToShow = null;

    SquadsListLayout.gameObject.SetActive(false);

    refreshMainLayoutButtons();
    MainLayout.gameObject.SetActive(true);
  }
  public void refreshMainLayoutButtons() {
    // Cards buttons are disabled while their list is empty, so an empty list cannot be opened from
    // the main layout.
    MyFUTCardsButton.GetComponent<Button>().interactable = Initializer.savedData.myFutCardsIds.list.Count > 0;
    DuplicateFUTCardsButton.GetComponent<Button>().interactable = Initializer.savedData.duplicateFutCardsIds.list.Count > 0;
    refreshDuplicateQuanity();
    refreshSquadsQuanity();
  }

  private void setInputFieldText() {
    PageInputField.text = (page + 1).ToString();
    refreshPageButtonsInteractability();
  }
  public void resetSquadTags() {
    lastCoroutine = StartCoroutine(setSquadTags());
  }
  /// <summary>
  /// On an empty list MaxPages is 0, so both buttons end up disabled.
  /// </summary>
  private void refreshPageButtonsInteractability() {
    if (page == 0) {
      PreviousPageButton.interactable = false;
    } else {
      PreviousPageButton.interactable = true;
    }
    if (page == MaxPages) {
      NextPageButton.interactable = false;
    } else {
      NextPageButton.interactable = true;
    }
  }
  private IEnumerator setCards() {
    isCoroutineRunning = true;
    CardsListRectGLG.localPosition = new Vector3(0, 0, 0);
    // Unity defers Destroy to the end of the frame, so the old children are still present while
    // this loop walks the transform.
    foreach (Transform child in CardsListRectGLG) {
      Destroy(child.gameObject);
    }

    // Slices one page: with 61 cards, page 1 covers indices 30 to 59 and the last page 2 covers
    // only index 60.
    int firstIndex = maxItemsPerPage * Page;
    int lastIndex = 0;
    if (page != MaxPages) {
      lastIndex = maxItemsPerPage * (Page + 1);
    } else {
      lastIndex = idTagsCollectionToShow.list.Count;
    }
    List<FUTCardInteractable> newFCIs = new List<FUTCardInteractable>();
    List<IdTagsCollector.IdTag> pageIdTags = new List<IdTagsCollector.IdTag>(idTagsCollectionToShow.list.GetRange(firstIndex, lastIndex - firstIndex));
    foreach (FUTCard FUTCardToShow in Initializer.futCardsCollection.getItemsListByIdsList(pageIdTags)) {
      if (FUTCardToShow.id != 58630) {
        newFCIs.Add(new FUTCardInteractable(null, FUTCardToShow));
      }
    }
    // Ids with no card shown (the skipped id, or one the lookup does not return) leave pageIdTags
    // too, so the count badges below keep the index of newFCIs.
    pageIdTags.RemoveAll(it => !newFCIs.Exists(fci => fci.FUTCard.Id == it.id));
    // setCards rebuilds the cards in the order of pageIdTags, since getItemsListByIdsList may
    // return them in another order. Each comparison is a linear search, so a page of 30 costs
    // about 30 lookups per comparison.
    newFCIs.Sort((x, y) => pageIdTags.FindIndex(it => it.id == x.FUTCard.Id).CompareTo(pageIdTags.FindIndex(it => it.id == y.FUTCard.Id)));
    for (int i = 0; i < newFCIs.Count; i++) {
      // Building stops if the list rect is hidden while cards are still being added one per frame.
      if (CardsListRect.gameObject.activeSelf) {
        // Copied so each click handler captures its own index rather than the shared loop
        // variable.
        int index = i;
        Transform listItem = Instantiate(Resources.Load("Prefabs/MyCards/ListLayoutCard") as GameObject).transform;
        listItem.SetParent(CardsListRectGLG);
        listItem.localScale = new Vector3(1, 1, 1);
        listItem.localPosition = new Vector3(0, 0, 0);

        listItem.Find("CardMini").GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable = newFCIs[index];
        listItem.Find("CardMini").GetComponent<Button>().onClick.AddListener(() => {
          CardPreview.GetComponent<CardPreviewBehaviour>().build(newFCIs[index], idTagsCollectionToShow);
        });
        // The badge shows how many copies an id holds and only appears for values above 1;
        // refreshNewTags later updates or removes it.
        if (pageIdTags[index].value > 1) {
          Transform newCardTag = Instantiate(Resources.Load<GameObject>("Prefabs/PackOpener/NewCardTag")).transform;
          newCardTag.name = "NewCardTag";
          newCardTag.SetParent(listItem.Find("CardMini"));
          newCardTag.localScale = new Vector3(1, 1, 1);
          newCardTag.localPosition = new Vector3(300, 300, 0);
          newCardTag.transform.Find("Text").GetComponent<Text>().text = pageIdTags[index].value.ToString();
        }
        // One card per frame spreads a full page of 30 over 30 frames.
        yield return null;
      } else {
        break;
      }
    }
    isCoroutineRunning = false;
  }
  /// <summary>
  /// Rebuilds the squads list all at once, skipping null entries; with no squads the placeholder
  /// text is shown instead of the list. With entries it never yields, so it finishes inside the
  /// StartCoroutine call.
  /// </summary>
  private IEnumerator setSquadTags() {
    isCoroutineRunning = true;
    SquadsListRectVLG.localPosition = new Vector3(0, 0, 0);
    foreach (Transform child in SquadsListRectVLG) {
      Destroy(child.gameObject);
    }
    List<SquadTagsCollector.SquadTag> squadsList = Initializer.savedData.mySquadTagsCollection.list;
    if (squadsList.Count > 0) {
      SquadsListRectText.gameObject.SetActive(false);
      SquadsListRectVLG.gameObject.SetActive(true);
      foreach (SquadTagsCollector.SquadTag squadTag in squadsList) {
        if (squadTag != null) {
          Transform listItem = Instantiate(Resources.Load<GameObject>("Prefabs/MyCards/SquadsOverview/SquadTagElement")).transform;
          listItem.SetParent(SquadsListRectVLG);
          listItem.localScale = new Vector3(1, 1, 1);
          listItem.localPosition = new Vector3(0, 0, 0);
          listItem.GetComponent<SquadTagElementBehaviour>().SquadTag = squadTag;
        }
      }
    } else {
      SquadsListRectText.gameObject.SetActive(true);
      SquadsListRectVLG.gameObject.SetActive(false);
      yield return null;
    }
    isCoroutineRunning = false;
  }

  /// <summary>
  /// Stops a running build first so two routines never add cards to the same grid.
  /// </summary>
  public void refreshCardsPage() {
    if (isCoroutineRunning) {
      StopCoroutine(lastCoroutine);
      isCoroutineRunning = false;
    }
    lastCoroutine = StartCoroutine(setCards());
  }
  /// <summary>
  /// Takes a card id and its new count: a count above 1 rewrites the badge text, 1 or less removes
  /// the badge.
  /// </summary>
  public void refreshNewTags(int id, int value) {
    foreach (Transform miniCardTag in CardsListRectGLG) {
      Transform miniCard = miniCardTag.Find("CardMini");
      if (miniCard.GetComponent<FUTCardMiniBehaviour>().FUTCardInteractable.FUTCard.Id == id) {
        if (value > 1) {
          miniCard.Find("NewCardTag").Find("Text").GetComponent<Text>().text = value.ToString();
        } else {
          Destroy(miniCard.Find("NewCardTag").gameObject);
        }
      }
    }
  }
  /// <summary>
  /// Total copies across all duplicate entries, e.g. values 2 and 3 show 5.
  /// </summary>
  public void refreshDuplicateQuanity() {
    int quantity = 0;
    for (int i = 0; i < Initializer.savedData.duplicateFutCardsIds.list.Count; i++) {
      quantity += Initializer.savedData.duplicateFutCardsIds.list[i].value;
    }
    DuplicateFUTCardsButton.Find("QuantityText").GetComponent<Text>().text = quantity.ToString();
  }
  public void refreshSquadsQuanity() {
    // Shows saved squads against the limit, such as 3/10.
    MySquadsButton.Find("QuantityText").GetComponent<Text>().text = Initializer.savedData.mySquadTagsCollection.list.Count.ToString() + "/" + Initializer.savedData.maxSaveableSquads.ToString();
  }
}
