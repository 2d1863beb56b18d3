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

    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

    // The side menu, kept inactive so its Start (which needs the whole menu) never runs.
    static void Menu()
    {
        var menu = new GameObject("Menu");
        menu.SetActive(false);
        MenuBehaviour.current = menu.AddComponent<MenuBehaviour>();
        Make(menu, "BackButton", typeof(MenuBackButtonBehaviour));
        Make(menu, "Bar", typeof(MenuBarManagerBehaviour));
        Make(menu, "Bar/CoinsImage/CoinsText", typeof(Text));
    }

    // MyCards with a filtered list shown (tags) over the saved duplicates, which also hold other.
    static IdTagsCollector MyCards(GameObject camera, List<IdTagsCollector.IdTag> tags, IdTagsCollector.IdTag other)
    {
        IdTagsCollector duplicates = Initializer.savedData.duplicateFutCardsIds, shown = new IdTagsCollector();
        duplicates.list.Clear();
        duplicates.list.AddRange(tags);
        duplicates.list.Add(other);
        shown.list.AddRange(tags);
        MyCardsBehaviour.current = new GameObject("MyCards").AddComponent<MyCardsBehaviour>();
        Set(MyCardsBehaviour.current, "referenceIdTagsCollection", duplicates);
        Set(MyCardsBehaviour.current, "idTagsCollectionToShow", shown);
        foreach (string b in new[] { "PreviousPageButton", "NextPageButton" }) Make(camera, "Canvas/CardsListLayout/ButtonsLayout/" + b, typeof(Button));
        Make(camera, "Canvas/CardsListLayout/ButtonsLayout/PageInputField", typeof(InputField));
        Make(camera, "Canvas/CardsListLayout/CardsListRect/GridLayoutGroup").transform.parent.gameObject.SetActive(false);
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
        FrameDriver.Step();
        var item = new GameObject("Item");
        item.SetActive(false);
        var tag = new TransferItemTag { owner_device_id = "seller", fut_card_id = Initializer.futCardsCollection.list[0].Id, start_price = 1000, buy_now_price = 5000, expiration_time = "2030-01-01 00:00:00" };
        Set(item.AddComponent<TransferMarketItemBehaviour>(), "transferItemTag", tag);
        Button offer = preview.BidOfferButton.GetComponent<Button>(), buyNow = preview.BuyNowButton.GetComponent<Button>();
        Initializer.savedData.Coins = 3000;

        preview.open(item.GetComponent<TransferMarketItemBehaviour>());
        Assert.Equal(1000, preview.BidAmount);
        Assert.True(offer.interactable);
        Assert.False(buyNow.interactable);

        input.text = "99999";
        input.onEndEdit.Invoke(input.text);
        Assert.Equal(4900, preview.BidAmount);
        Assert.False(offer.interactable);

        // Coins held on the item as its top bidder count for buy now.
        Initializer.savedData.transferTargetsList.list.Add(new TransferTargetsList.TransferTargetTag(tag) { deposit = 2500 });
        tag.current_bid = 4900;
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
        foreach (string l in new[] { "MyFUTCardsButton", "DuplicateFUTCardsButton", "MySquadsButton" }) Make(camera, "Canvas/MainLayout/" + l + "/QuantityText", typeof(Text)).transform.parent.gameObject.AddComponent<Button>();
        Make(camera, "Canvas/SquadsListLayout");
        Make(camera, "MessageCanvas/MessageBackground", typeof(Button));
        Make(camera, "MessageCanvas/MessageBackground/MessageBox/Text", typeof(Text));
        Make(camera, "MessageCanvas/MessageBackground/MessageBox/OkayButton", typeof(Button));
        var message = Make(camera, "MessageCanvas", typeof(MyCardsMessageCanvasBehaviour)).GetComponent<MyCardsMessageCanvasBehaviour>();
        int coins = Initializer.savedData.Coins;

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
        preview.FUTCardNormalBehaviour.FUTCardInteractable = new FUTCardInteractable(null, card);
        preview.IdTagsCollection = shown;

        preview.SendToTransferListButton.GetComponent<Button>().onClick.Invoke();

        Assert.Contains(Initializer.savedData.transferList.list, t => t != null && t.futCardId == card.Id);
        Assert.Empty(shown.list);
        Assert.False(Initializer.savedData.duplicateFutCardsIds.itemExistsInList(card.Id));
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
}
