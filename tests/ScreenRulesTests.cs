/*
 * Builds each screen from bare GameObjects that hold only the children and components its code
 * looks up by path, then fires one button, field or menu action and checks the saved data or
 * labels it leaves. Each test calls GameStart.Run first. Make builds or reuses a chain of children
 * and adds components at the end of the chain. Set writes private fields by reflection where a
 * prefab would have set them. Menu supplies the side menu, and MyCards supplies the cards screen
 * with a filtered list. Objects stay inactive or disabled wherever their Start would need parts
 * that are not built, and FrameDriver runs frames only where a lifecycle call is wanted.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rules of the screens, driven on the engine stand-in with only the objects each one finds by name.
/// </summary>
public class ScreenRulesTests
{
    /// <summary>
    /// Walks the slash-separated path from root, reusing any child that Find returns and creating
    /// the rest, so several calls can share parents; components go only on the last object. For
    /// example, after "Bar" exists, "Bar/CoinsImage/CoinsText" reuses Bar and creates the two
    /// objects below it.
    /// </summary>
    static GameObject Make(GameObject root, string path, params Type[] components)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/'))
        {
            Transform child = t.Find(name);
            if (child == null) { child = new GameObject(name).transform; child.SetParent(t); }
            t = child;
        }
        foreach (Type c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    /// <summary>
    /// GetField with NonPublic and Instance finds only non-public instance fields, so a public or
    /// misspelt name yields null and SetValue then throws a NullReferenceException.
    /// </summary>
    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

    // The side menu, kept inactive so its Start (which needs the whole menu) never runs.
    static void Menu()
    {
        var menu = new GameObject("Menu");
        menu.SetActive(false);
        // current is assigned by hand because the menu object is inactive when the component is
        // added.
        MenuBehaviour.current = menu.AddComponent<MenuBehaviour>();
        Make(menu, "BackButton", typeof(Button), typeof(MenuBackButtonBehaviour));
        Make(menu, "Bar", typeof(MenuBarManagerBehaviour));
        Make(menu, "Bar/CoinsImage/CoinsText", typeof(Text));
    }

    // MyCards with a filtered list shown (tags) over the saved duplicates, which also hold other.
    static IdTagsCollector MyCards(GameObject camera, List<IdTagsCollector.IdTag> tags, IdTagsCollector.IdTag other)
    {
        // duplicates is the saved collection itself, not a new one, so whatever the screen removes
        // from it shows up in Initializer.savedData.
        IdTagsCollector duplicates = Initializer.savedData.duplicateFutCardsIds, shown = new IdTagsCollector();
        // Cleared first so the saved duplicates hold exactly tags plus other; other is left out of
        // shown, so tests can check that acting on the filtered list leaves it alone.
        duplicates.list.Clear();
        duplicates.list.AddRange(tags);
        duplicates.list.Add(other);
        shown.list.AddRange(tags);
        MyCardsBehaviour.current = new GameObject("MyCards").AddComponent<MyCardsBehaviour>();
        // The reference collection and the list to show are set on private fields, in the state
        // the screen's filtering would leave them.
        Set(MyCardsBehaviour.current, "referenceIdTagsCollection", duplicates);
        Set(MyCardsBehaviour.current, "idTagsCollectionToShow", shown);
        foreach (string b in new[] { "PreviousPageButton", "NextPageButton" }) Make(camera, "Canvas/CardsListLayout/ButtonsLayout/" + b, typeof(Button));
        Make(camera, "Canvas/CardsListLayout/ButtonsLayout/PageInputField", typeof(InputField));
        // The grid exists, but its parent CardsListRect is switched off, so nothing is drawn into
        // it until a test turns it back on.
        Make(camera, "Canvas/CardsListLayout/CardsListRect/GridLayoutGroup").transform.parent.gameObject.SetActive(false);
        // Each QuantityText's parent also gets a Button, so every layout button exists with a
        // count label under it.
        foreach (string l in new[] { "MyFUTCardsButton", "DuplicateFUTCardsButton", "MySquadsButton" }) Make(camera, "Canvas/MainLayout/" + l + "/QuantityText", typeof(Text)).transform.parent.gameObject.AddComponent<Button>();
        Make(camera, "Canvas/SquadsListLayout");
        return shown;
    }

    [Fact]
    public void MarketBidStaysBetweenTheStepAboveTheBidAndTheStepBelowBuyNow()
    {
        GameStart.Run();
        Menu();
        var root = new GameObject("CardPreview");
        root.AddComponent<Button>();
        Make(root, "CardMini", typeof(FUTCardMiniBehaviour)).SetActive(false);
        foreach (string b in new[] { "BidLayout/OfferButton", "BidLayout/MinusButton", "BidLayout/PlusButton", "BuyNowLayout/BuyNowButton" }) Make(root, b, typeof(Button));
        InputField input = Make(root, "BidLayout/InputField", typeof(InputField)).GetComponent<InputField>();
        Make(root, "BuyNowLayout/BuyNowButton/Coins/Text", typeof(Text));
        var preview = root.AddComponent<TransferMarketCardPreviewBehaviour>();
        // One frame lets the preview's start-up code run before open is called.
        FrameDriver.Step();
        var item = new GameObject("Item");
        // The item stays inactive; it only carries the tag, set in its private field, that open
        // reads.
        item.SetActive(false);
        var tag = new TransferItemTag { owner_device_id = "seller", fut_card_id = Initializer.futCardsCollection.list[0].Id, start_price = 1000, buy_now_price = 5000, expiration_time = "2030-01-01 00:00:00" };
        Set(item.AddComponent<TransferMarketItemBehaviour>(), "transferItemTag", tag);
        Button offer = preview.BidOfferButton.GetComponent<Button>(), buyNow = preview.BuyNowButton.GetComponent<Button>();
        Initializer.savedData.Coins = 3000;

        // Opening shows the start price, 1000, as the bid. Offer is on because 3000 coins cover
        // it, and buy now is off because 3000 is below 5000.
        preview.open(item.GetComponent<TransferMarketItemBehaviour>());
        Assert.Equal(1000, preview.BidAmount);
        Assert.True(offer.interactable);
        Assert.False(buyNow.interactable);

        input.text = "99999";
        input.onEndEdit.Invoke(input.text);
        // 99999 is pulled down to 4900, the step below buy now. Offer turns off because 4900 is
        // more than the 3000 coins held.
        Assert.Equal(4900, preview.BidAmount);
        Assert.False(offer.interactable);

        // Coins held on the item as its top bidder count for buy now.
        Initializer.savedData.transferTargetsList.list.Add(new TransferTargetsList.TransferTargetTag(tag) { deposit = 2500 });
        tag.current_bid = 4900;
        // With a 2500 deposit as top bidder, 3000 + 2500 = 5500 covers the 5000 buy now. The next
        // bid above 4900 is 5000, equal to buy now, and offer must be off.
        preview.open(item.GetComponent<TransferMarketItemBehaviour>());
        Assert.True(buyNow.interactable);
        Assert.Equal(5000, preview.BidAmount);
        Assert.False(offer.interactable);
    }

    [Fact]
    public void DiscardAllQuickSellsEveryShownDuplicate()
    {
        GameStart.Run();
        Menu();
        var camera = new GameObject("Main Camera");
        FUTCard a = Initializer.futCardsCollection.list[0], b = Initializer.futCardsCollection.list[1];
        var tagA = new IdTagsCollector.IdTag(a.Id, 3, 0);
        var tagB = new IdTagsCollector.IdTag(b.Id, 2, 0);
        IdTagsCollector shown = MyCards(camera, new List<IdTagsCollector.IdTag> { tagA }, tagB);
        Make(camera, "MessageCanvas/MessageBackground", typeof(Button));
        Make(camera, "MessageCanvas/MessageBackground/MessageBox/Text", typeof(Text));
        Make(camera, "MessageCanvas/MessageBackground/MessageBox/OkayButton", typeof(Button));
        var message = Make(camera, "MessageCanvas", typeof(MyCardsMessageCanvasBehaviour)).GetComponent<MyCardsMessageCanvasBehaviour>();
        int coins = Initializer.savedData.Coins;

        // Opens the message in mode 1, and the test confirms it with the Okay button.
        message.open(1);
        message.OkayButton.GetComponent<Button>().onClick.Invoke();

        Assert.Equal(coins + a.DiscardPrice * 3, Initializer.savedData.Coins);
        Assert.Empty(shown.list);
        Assert.Equal(new[] { tagB }, Initializer.savedData.duplicateFutCardsIds.list);
    }

    [Fact]
    public void LastFilteredDuplicateSentToTheTransferListLeavesTheDuplicates()
    {
        GameStart.Run();
        Menu();
        FUTCard card = Initializer.futCardsCollection.list[0];
        var tag = new IdTagsCollector.IdTag(card.Id, 1, 0);
        IdTagsCollector shown = MyCards(new GameObject("Main Camera"), new List<IdTagsCollector.IdTag> { tag }, new IdTagsCollector.IdTag(Initializer.futCardsCollection.list[1].Id, 2, 0));
        var root = new GameObject("CardPreview");
        root.AddComponent<Button>();
        Make(root, "CardNormal", typeof(FUTCardNormalBehaviour)).SetActive(false);
        Make(root, "SendToTransferListButton", typeof(Button));
        foreach (string b in new[] { "DiscardButton", "DiscardAllButton" }) Make(root, "DiscardButtons/" + b + "/Coins/Text", typeof(Text)).transform.parent.parent.gameObject.AddComponent<Button>();
        var preview = root.AddComponent<CardPreviewBehaviour>();
        // The interactable with null as its first argument only carries the card that the preview
        // sends.
        preview.FUTCardNormalBehaviour.FUTCardInteractable = new FUTCardInteractable(null, card);
        // The shown list is the filtered collection that the preview must remove the sent tag
        // from.
        preview.IdTagsCollection = shown;

        preview.SendToTransferListButton.GetComponent<Button>().onClick.Invoke();

        Assert.Contains(Initializer.savedData.transferList.list, t => t != null && t.futCardId == card.Id);
        Assert.Empty(shown.list);
        Assert.False(Initializer.savedData.duplicateFutCardsIds.itemExistsInList(card.Id));
    }

    [Fact]
    public void CountBadgesStayOnTheirCardsAfterAnIdWithNoCard()
    {
        GameStart.Run();
        FUTCard a = Initializer.futCardsCollection.list[0], b = Initializer.futCardsCollection.list[1];
        var camera = new GameObject("Main Camera");
        var tags = new List<IdTagsCollector.IdTag> { new IdTagsCollector.IdTag(int.MaxValue, 2, 0), new IdTagsCollector.IdTag(a.Id, 3, 0), new IdTagsCollector.IdTag(b.Id, 1, 0) };
        MyCards(camera, tags, new IdTagsCollector.IdTag(Initializer.futCardsCollection.list[2].Id, 1, 0));
        Transform grid = camera.transform.Find("Canvas/CardsListLayout/CardsListRect/GridLayoutGroup");
        grid.parent.gameObject.SetActive(true);
        // Its Start (the whole screen) is not run; its coroutines run all the same.
        MyCardsBehaviour.current.enabled = false;
        // Inactive prefabs and mini card: the mini cards are not drawn.
        var tile = new GameObject("ListLayoutCard");
        tile.SetActive(false);
        Make(tile, "CardMini", typeof(FUTCardMiniBehaviour), typeof(Button)).SetActive(false);
        var badge = new GameObject("NewCardTag");
        badge.SetActive(false);
        Make(badge, "Text", typeof(Text));
        // Registered under their resource paths, so the page's loads return these inactive objects
        // instead of assets.
        FrameDriver.Prefabs["Prefabs/MyCards/ListLayoutCard"] = tile;
        FrameDriver.Prefabs["Prefabs/PackOpener/NewCardTag"] = badge;

        MyCardsBehaviour.current.refreshCardsPage();
        // Three frames let the page's coroutines finish placing the tiles and badges before the
        // grid is read.
        FrameDriver.RunFrames(3);

        Assert.Equal(2, grid.childCount);
        Assert.Equal("3", grid.GetChild(0).Find("CardMini/NewCardTag/Text").GetComponent<Text>().text);
        Assert.Null(grid.GetChild(1).Find("CardMini/NewCardTag"));
    }

    [Fact]
    public void BackButtonDoesWhatEscapeDoesOnTheScreenShowing()
    {
        // The MyCards scene is loaded first, so the back button acts for that screen. With the
        // collection layout open over the hidden main layout, pressing it must close the
        // collection layout and show the main layout again.
        GameStart.Run();
        SceneManager.LoadScene("MyCards");
        FrameDriver.Step();
        Menu();
        var camera = new GameObject("Main Camera");
        MyCards(camera, new List<IdTagsCollector.IdTag>(), new IdTagsCollector.IdTag(Initializer.futCardsCollection.list[0].Id, 1, 0));
        // The collection layout open over the hidden main layout, as MyCardsBehaviour.openLayout(2) leaves it.
        var collection = Make(camera, "Canvas/CollectionLayout/MainLayout").transform.parent.gameObject;
        collection.AddComponent<MyCardsCollectionLayoutBehaviour>();
        MyCardsBehaviour.current.MainLayout.gameObject.SetActive(false);
        // Only the menu's Awakes run (no frame), so its Start, which needs the whole menu, does not.
        MenuBehaviour.current.gameObject.SetActive(true);

        MenuBehaviour.current.BackButton.GetComponent<Button>().onClick.Invoke();

        Assert.False(collection.activeSelf);
        Assert.True(MyCardsBehaviour.current.MainLayout.gameObject.activeSelf);
    }

    [Fact]
    public void CombinationLabelShowsTheCardAtItsChemistry()
    {
        GameStart.Run();
        SceneManager.LoadScene("CardViewer");
        FrameDriver.Step();
        Menu();
        CardViewerMenu.FUTCardInteractable = new FUTCardInteractable(null, Initializer.futCardsCollection.list.Find(c => c.AreStatsAvailable && !c.IsGoalkeeper));
        GameObject card = Make(new GameObject("Main Camera"), "Canvas/CardNormal", typeof(Image));
        foreach (string t in new[] { "Overall", "Role", "Name", "LeftStatsNames", "RightStatsNames", "LeftStatsValues", "RightStatsValues", "ChemistryStyle/ChemistryName" }) Make(card, t, typeof(Text));
        foreach (string i in new[] { "Badge", "Nationality", "ChemistryStyle/ChemistryImage" }) Make(card, i, typeof(Image));
        Make(card, "Player", typeof(Image), typeof(Shadow));
        card.AddComponent<FUTCardNormalBehaviour>();
        // The screen is built inactive, so every Awake runs once all of it is there.
        var screen = new GameObject("CardViewer");
        screen.SetActive(false);
        screen.AddComponent<CardViewerMenu>();
        Make(screen, "ChemistryStylesDropdown", typeof(Dropdown), typeof(ChemistryStyleDropdownBehaviour));
        // The dropdown's caption is wired to its Label text, which Make alone does not do.
        Make(screen, "RolesDropdown", typeof(Dropdown), typeof(RolesDropdownBehaviour)).GetComponent<Dropdown>().captionText = Make(screen, "RolesDropdown/Label", typeof(Text)).GetComponent<Text>();
        // Twenty-nine rows are built for each of the stat, attribute and goalkeeper attribute
        // paths, each with a value text and an increase text.
        for (int i = 0; i < 29; i++)
            foreach (string t in new[] { "Stat{0}/StatValue", "Stat{0}/ValueIncrease", "Attribute{0}/AttributeValue", "Attribute{0}/ValueIncrease", "GKAttribute{0}/AttributeValue", "GKAttribute{0}/ValueIncrease" })
                Make(screen, "StatsScrollRect/Content/" + string.Format(t, i), typeof(Text));
        screen.transform.Find("StatsScrollRect").gameObject.AddComponent<StatsScrollRectBehaviour>();
        foreach (string t in new[] { "Club/Name", "League/Name", "Nation/Name", "SkillMoves/Value", "WeakFoot/Value", "StrongFoot/Value", "Age/Value", "Height/Value", "Workrates/Value" }) Make(screen, "PlayerBioRect/LayoutGroup/" + t, typeof(Text));
        foreach (string i in new[] { "Club/Badge", "League/Logo", "Nation/Flag" }) Make(screen, "PlayerBioRect/LayoutGroup/" + i, typeof(Image));
        screen.transform.Find("PlayerBioRect").gameObject.AddComponent<PlayerBioRectBehaviour>();
        foreach (string o in new[] { "ChemistryRect", "MenusLayout", "BestCombinationsRect/LayoutGroup", "BestCombinationsRect/Text" }) Make(screen, o);
        foreach (string o in new[] { "TeamChemistrySlider", "PlayerChemistrySlider" }) Make(screen, o, typeof(Slider));
        Button calculate = Make(screen, "CalculateButton", typeof(Button), typeof(CalculateChemistryCombinationButtonBehaviour)).GetComponent<Button>();
        var label = new GameObject("CombinationLabel");
        label.SetActive(false);
        foreach (string t in new[] { "Role", "ChemistryStyle", "Overall", "BestConditions" }) Make(label, t, typeof(Text));
        // The combination label is registered as the prefab that the button builds into
        // BestCombinationsRect/LayoutGroup.
        FrameDriver.Prefabs["Prefabs/ChemistryCombination/CombinationLabel"] = label;
        screen.SetActive(true);
        // One frame lets the screen's start-up run before the calculate button is pressed.
        FrameDriver.Step();

        calculate.onClick.Invoke();
        ChemistryCombination best = CardViewerMenu.FUTCardInteractable.ChemistryCombinations[0];
        screen.transform.Find("BestCombinationsRect/LayoutGroup").GetChild(0).GetComponent<Button>().onClick.Invoke();

        Assert.Equal(Mathf.RoundToInt(best.Overall).ToString(), card.transform.Find("Overall").GetComponent<Text>().text);
    }

    [Fact]
    public void LeavingTheSbcBuilderThroughTheMenuSavesTheChallenge()
    {
        GameStart.Run();
        SceneManager.LoadScene("SBCBuilder");
        FrameDriver.Step();
        var sbc = new SquadBuildingChallenge("Test", "Test", "Test", new Squad("Test", Squad.SquadTypes.SquadBuildingChallenge, Formation.list[0]), new List<SquadBuildingChallenge.Requirement>(), false, 0, new List<Pack>());
        SBCBuilderBehaviour.sbc = sbc;
        // The screen's Awake sets current; no frame is run, so its Start (the whole screen) is not.
        new GameObject("Main Camera").AddComponent<SBCBuilderBehaviour>();
        var menu = new GameObject("Menu");
        menu.SetActive(false);

        typeof(MenuBehaviour).GetMethod("allButtonsOnClickBehaviour", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu.AddComponent<MenuBehaviour>(), null);

        Assert.True(Initializer.savedData.mySbcsCollection.itemExistsInList(sbc.Id));
    }

    [Fact]
    public void LoyaltyTickShowsTheNewTeamChemistryOnThePitch()
    {
        GameStart.Run();
        var squad = new Squad("Test", Squad.SquadTypes.Normal, Formation.list[0]);
        squad.setFutCard(squad.SquadSlots[0], Initializer.futCardsCollection.list[0]);
        // Set before any builder exists, so the setter has no screen to rebuild.
        SquadBuilderBehaviour.Squad = squad;
        var camera = new GameObject("Main Camera");
        Make(camera, "Canvas/Pitch/Label/Rating/Value", typeof(Text));
        Text chemistry = Make(camera, "Canvas/Pitch/Label/Chemistry/Value", typeof(Text)).GetComponent<Text>();
        // The starter's slot, disabled so its Start (which needs a Collider) never runs. Its field is set directly:
        // the SquadSlot setter would also give the mini card the slot, which then needs the whole card to draw.
        var slot = new GameObject("SquadSlot");
        Make(slot, "CardMini", typeof(FUTCardMiniBehaviour));
        Make(slot, "ChemistryLabel", typeof(Image));
        foreach (string t in new[] { "Pedestal/Role", "ChemistryLabel/Role", "ChemistryLabel/PlayerChemistry" }) Make(slot, t, typeof(Text));
        var fsb = slot.AddComponent<SquadSlotBehaviour>();
        fsb.enabled = false;
        Set(fsb, "squadSlot", squad.SquadSlots[0]);
        GameObject menu = Make(camera, "Canvas/CardMenu");
        for (int i = 0; i < 5; i++) Make(menu, "Layout/Button (" + i + ")", typeof(Button));
        Make(menu, "Layout/Button (3)/Image", typeof(Image));
        foreach (string o in new[] { "RoleLayout", "ChemistryStyleLayout" }) Make(menu, o);
        Make(menu, "DoneButton", typeof(Button));
        Make(menu, "CardNormal", typeof(FUTCardNormalBehaviour));
        menu.AddComponent<CardMenuBehaviour>().FSB = fsb;
        // This frame runs before the builder is added, so only the objects that exist now get
        // their first frame.
        FrameDriver.Step();
        // The builder's Awake sets current; no further frame runs, so its Start (the whole screen) does not.
        camera.AddComponent<SquadBuilderBehaviour>().refreshLabel();
        string before = chemistry.text;

        menu.transform.Find("Layout/Button (3)").GetComponent<Button>().onClick.Invoke();

        Assert.Equal(SquadBuilderBehaviour.Squad.TeamChemistry.ToString(), chemistry.text);
        Assert.NotEqual(before, chemistry.text);
    }

    [Fact]
    public void SquadBuilderStartsWithFewerBenchRectsThanBenchSlots()
    {
        GameStart.Run();
        SquadBuilderBehaviour.Squad = new Squad("Test", Squad.SquadTypes.Normal, Formation.list[0]);
        // Inactive prefabs: the slots' Starts (which need a Collider) never run.
        var slot = new GameObject("FormationSlot");
        slot.SetActive(false);
        Make(slot, "Background");
        Make(slot, "CardMini", typeof(FUTCardMiniBehaviour)).SetActive(false);
        Make(slot, "ChemistryLabel", typeof(Image));
        foreach (string t in new[] { "Pedestal/Role", "ChemistryLabel/Role", "ChemistryLabel/PlayerChemistry" }) Make(slot, t, typeof(Text));
        var link = new GameObject("FormationLink");
        link.AddComponent<Image>();
        link.SetActive(false);
        FrameDriver.Prefabs["Prefabs/FormationSlot"] = slot;
        FrameDriver.Prefabs["Prefabs/FormationLink"] = link;
        var camera = new GameObject("Main Camera");
        // The bench layout has no slot rects at all.
        foreach (string o in new[] { "Canvas/Pitch/FormationLayout", "Canvas/Pitch/SubstitutesRect/HLG", "Canvas/CardMenu" }) Make(camera, o);
        Make(camera, "Canvas/Pitch/ManagerLabel", typeof(Button));
        foreach (string i in new[] { "Canvas/Pitch/ManagerLabel/League", "Canvas/Pitch/ManagerLabel/Nation", "Canvas/Pitch/SperimentalPitch" }) Make(camera, i, typeof(Image));
        Text rating = Make(camera, "Canvas/Pitch/Label/Rating/Value", typeof(Text)).GetComponent<Text>();
        Make(camera, "Canvas/Pitch/Label/Chemistry/Value", typeof(Text));
        camera.AddComponent<SquadBuilderBehaviour>();

        FrameDriver.Step();

        Assert.Equal(SquadBuilderBehaviour.Squad.Rating.ToString(), rating.text);
    }

    [Fact]
    public void LeavingAPressedSlotWithTheCardMenuOpenGrabsNothing()
    {
        GameStart.Run();
        var squad = new Squad("Test", Squad.SquadTypes.Normal, Formation.list[0]);
        squad.setFutCard(squad.SquadSlots[0], Initializer.futCardsCollection.list[0]);
        SquadBuilderBehaviour.Squad = squad;
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        Make(camera, "Canvas", typeof(Canvas));
        foreach (string o in new[] { "Canvas/CardMenu", "Canvas/Pitch/SubstitutesRect/HLG" }) Make(camera, o);
        var slot = new GameObject("SquadSlot");
        Make(slot, "Collider", typeof(UnityEngine.EventSystems.EventTrigger));
        GameObject cardMini = Make(slot, "CardMini");
        // Its field is set directly: the SquadSlot setter would draw the whole card.
        Set(slot.AddComponent<SquadSlotBehaviour>(), "squadSlot", squad.SquadSlots[0]);
        // One frame runs the slot's Start, which here finds its Collider child.
        FrameDriver.Step();
        // The builder's Awake sets current; no further frame runs, so its Start (the whole screen) does not.
        camera.AddComponent<SquadBuilderBehaviour>();
        var triggers = slot.transform.Find("Collider").GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers;

        // The PointerDown and PointerExit entries are fired straight from the trigger list, with
        // null event data.
        triggers.Find(e => e.eventID == UnityEngine.EventSystems.EventTriggerType.PointerDown).callback.Invoke(null);
        triggers.Find(e => e.eventID == UnityEngine.EventSystems.EventTriggerType.PointerExit).callback.Invoke(null);

        Assert.False(SquadBuilderBehaviour.current.IsGrabbing);
        Assert.True(cardMini.activeSelf);
    }

    [Fact]
    public void SaveDialogAtTheSquadLimitShowsTheLimitAfterASave()
    {
        GameStart.Run();
        var canvas = new GameObject("MessageCanvas");
        Make(canvas, "MessageBackground", typeof(Button));
        Text text = Make(canvas, "MessageBackground/MessageBox/Text", typeof(Text)).GetComponent<Text>();
        InputField name = Make(canvas, "MessageBackground/MessageBox/SquadName/InputField", typeof(InputField)).GetComponent<InputField>();
        Make(canvas, "MessageBackground/MessageBox/SquadName/ErrorText", typeof(Text));
        foreach (string b in new[] { "CancelButton", "SaveButton" }) Make(canvas, "MessageBackground/MessageBox/" + b, typeof(Button));
        Make(canvas, "MessageBackground/MessageBox/SaveButton/Text", typeof(Text));
        var message = canvas.AddComponent<SquadBuilderMessageCanvasBehaviour>();
        Button save = message.SaveButton.GetComponent<Button>();
        Initializer.savedData.maxSaveableSquads = Initializer.savedData.mySquadTagsCollection.list.Count + 1;
        SquadBuilderBehaviour.Squad = new Squad("Test", Squad.SquadTypes.Normal, Formation.list[0]);
        message.open(1);
        name.text = "First";
        save.onClick.Invoke();
        // The second press comes after the first save has already filled the limit.
        save.onClick.Invoke();

        SquadBuilderBehaviour.Squad = new Squad("Test", Squad.SquadTypes.Normal, Formation.list[0]);
        // Opening the dialog for a new squad must show the limit message and the cancel button.
        message.open(1);

        Assert.Equal("You have reached the maximum number of stored squads.", text.text);
        Assert.True(message.CancelButton.gameObject.activeSelf);
    }
}
