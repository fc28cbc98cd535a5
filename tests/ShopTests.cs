/*
 * Drives the shop through the same NGUI handlers its screens use, then checks currencies,
 * inventory, buy history and the result window. Tap sets UIToggle.current before calling a
 * handler, because the handlers read the toggle from there. OpenTab goes through the main menu's
 * store button and then the named tab. Buy presses an item's purchase button, confirms when a
 * confirm popup opens, and runs 0.1 s so the result window can appear. Tests set currencies
 * through Data first, so each assert checks an exact price or reward.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }

    // A tap on the toggle NAME under OWNER: the handler reads UIToggle.current, as NGUI's onChange does.
    static void Tap(Component _owner, string _name, Action _handler)
    {
        // Inactive toggles are searched too (the true argument); First throws when no toggle has
        // the name.
        UIToggle.current = _owner.GetComponentsInChildren<UIToggle>(true).First(t => t.name == _name);
        // The toggle is turned on before the handler runs, as a real tap would leave it.
        UIToggle.current.value = true;
        _handler();
    }

    static ShopUI OpenTab(string _tab)
    {
        var menu = Game.Get<MainMenuUI>();
        Tap(menu, "StoreButton", menu.OnClickMainMenu);
        var shop = Game.Get<ShopUI>();
        // Tab toggles are named from the tab: "Equipment" looks up "Shop_Equipment_Tap".
        Tap(shop, "Shop_" + _tab + "_Tap", shop.OnClickTap);
        return shop;
    }

    static ShopListUI Item(ShopUI _shop, string _title)
    {
        // First throws when no listed item has the title, so tests that expect an item to be
        // absent use DoesNotContain on the titles instead.
        return _shop.itemObjList.First(i => i.titleLabel.text == _title);
    }

    // The list item's buy button, then Ok on the confirm popup when one opens (gold, diamonds, honor).
    static void Buy(Game _game, ShopUI _shop, string _title)
    {
        Item(_shop, _title).OnClickPurchase();
        var confirm = Game.Get<PopupPurchaseConfirmUI>();
        // Refused purchases open no confirm popup, so Buy only presses the item button and the
        // refusal shows as a toast.
        if (confirm != null) confirm.OnClickOk();
        _game.Run(0.1f);
    }


    static string[] Rewards()
    {
        var result = Game.Get<ShopResultUI>();
        // An empty array rather than null when no result window is open, so tests can assert that
        // nothing was rewarded.
        return result == null ? new string[0] : result.GetComponentsInChildren<ShopRewardItemUI>().Select(r => r.label.text).ToArray();
    }

    static int Potions()
    {
        var potion = Data.GetItemInfoForTableId(2001);
        // Holding no potions (null) counts as 0, so before-and-after comparisons work from an
        // empty inventory.
        return potion == null ? 0 : potion.Count;
    }

    [Fact]
    public void TheStoreButtonAndTheGoodsBarOpenTheShopOnATabWithPricesLimitsAndAdCounts()
    {
        using (var game = Game.Started())
        {
            var menu = Game.Get<MainMenuUI>();
            Tap(menu, "StoreButton", menu.OnClickMainMenu);
            game.Run(0.1f);   // the first tab starts on
            var shop = Game.Get<ShopUI>();
            Assert.True(SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.Shop));
            Assert.Equal(new[] { "Starter Pack", "No-Ads Pack", "Adventurer Pack" }, shop.itemObjList.Select(i => i.titleLabel.text));
            Assert.Equal("0.99", Item(shop, "Starter Pack").costLabel.text);
            // The buy count against its limit: none of the one allowed.
            Assert.Equal("0 / 1", Item(shop, "Starter Pack").timerLabel.text);

            shop.OnClickClose();
            // The cash button reopens the shop on the diamonds list. The ShopUI reference from
            // before Close still reads the new list, so the same object is reused.
            Game.Get<GoodsUI>().OnClickCashButton();
            var free = Item(shop, "Free Diamonds");
            // The free diamonds have a gold price for when no video is available: 2,000.
            Assert.Equal("2,000", free.costLabel.text);
            // None of the three daily videos watched yet.
            Assert.Equal("[0/3]", free.adLabel.text);
            Assert.True(free.showAdBtn.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheListLeavesOutHiddenItemsAndItemsAboveTheClearedDifficulty()
    {
        using (var game = Game.Started())
        {
            // 202 needs difficulty 2, 901 (the death-sale pack) is never listed.
            Assert.Equal(new[] { "Random Equipment", "Equipment Chest" }, OpenTab("Equipment").itemObjList.Select(i => i.titleLabel.text));
            Assert.DoesNotContain("Comeback Offer", OpenTab("Etc").itemObjList.Select(i => i.titleLabel.text));
        }
    }

    [Fact]
    public void BuyingWithDiamondsConfirmsChargesThePriceAndShowsTheReward()
    {
        using (var game = Game.Started())
        {
            Data.AddCash(100);
            var shop = OpenTab("Gold");
            Item(shop, "Pouch of Gold").OnClickPurchase();
            // The confirm popup shows the price as a negative amount; nothing is charged until Ok.
            Assert.Equal("-10", Game.Get<PopupPurchaseConfirmUI>().costLabel.text);
            Assert.Equal(100, Data.GetCurCash());

            int gold = Data.GetCurGold();
            Game.Get<PopupPurchaseConfirmUI>().OnClickOk();
            game.Run(0.1f);

            // 100 - 10 = 90 diamonds, and the pouch adds 5,000 gold.
            Assert.Equal(90, Data.GetCurCash());
            Assert.Equal(gold + 5000, Data.GetCurGold());
            Assert.Equal("Pouch of Gold", Game.Get<ShopResultUI>().titleLabel.text);
            Assert.Equal(new[] { "5,000" }, Rewards());
        }
    }

    [Fact]
    public void GoldAndHonorPricesAreChargedAndAPackageGivesItsItems()
    {
        using (var game = Game.Started())
        {
            Data.AddGold(1000);
            Data.HonorPoint = 30;
            int potions = Potions();
            var shop = OpenTab("Etc");
            int gold = Data.GetCurGold();
            Buy(game, shop, "Potion Bundle");
            // The bundle costs 800 gold and adds 10 potions to whatever was held.
            Assert.Equal(gold - 800, Data.GetCurGold());
            Assert.Equal(potions + 10, Potions());

            // The tab name is spelled as the shop's toggle is named.
            shop = OpenTab("Hornor");
            Buy(game, shop, "Honor Diamonds");
            // 30 honor - 20 = 10 left, and 10 diamonds gained; the honor label updates at once.
            Assert.Equal(10, Data.HonorPoint);
            Assert.Equal(10, Data.GetCurCash());
            Assert.Equal("10", shop.honorPointLabel.text);
        }
    }

    [Fact]
    public void APurchaseIsRefusedWithoutTheCurrencyPastTheBuyLimitAndPastTheGoldMaximum()
    {
        using (var game = Game.Started())
        {
            var shop = OpenTab("Gold");
            Buy(game, shop, "Pouch of Gold");
            Assert.Contains("Not enough diamonds.", Game.Toasts());
            // The refused purchase is not written to the buy history of item 301.
            Assert.Equal(0, SingletonLocal<ShopDataManager>.Instance.GetHistoryCount(301));

            // Gold is brought near the maximum, so the 5,000 gold of a pouch would pass it; that
            // refusal comes before any confirm popup.
            Data.AddGold(g_Arg.maxGold - 1000);
            Data.AddCash(10);
            Item(shop, "Pouch of Gold").OnClickPurchase();
            Assert.Contains("You cannot hold any more gold.", Game.Toasts());
            Assert.Null(Game.Get<PopupPurchaseConfirmUI>());

            Buy(game, OpenTab("Hornor"), "Honor Diamonds");
            Assert.Contains("Not enough honor.", Game.Toasts());

            // 10 + 590 = 600 diamonds. Six slot purchases: five succeed at 100 each, leaving 100;
            // the sixth meets the limit of five.
            Data.AddCash(590);
            shop = OpenTab("Etc");
            for (int i = 0; i < 6; i++) Buy(game, shop, "Gamble Box Slot");
            Assert.Equal(100, Data.GetCurCash());
            Assert.Equal(g_Arg.dftGambleBox + 5, Data.GambleBoxCountMax);
            Assert.Contains(Client.Util.GetErrorMessage(ClientEnum.ErrorMessage.Shop_BuyCountLimit), Game.Toasts());
            Assert.Equal("5 / 5", Item(shop, "Gamble Box Slot").timerLabel.text);

            TableData.Instance.FindShop(103).reward_packageId = 99;     // the Adventurer Pack's row points past the package table
            // 100 + 300 = 400 diamonds; the failed package leaves all 400.
            Data.AddCash(300);
            Buy(game, OpenTab("Package"), "Adventurer Pack");
            Assert.Equal(400, Data.GetCurCash());
            Assert.Contains("Something went wrong.", Game.Toasts());
        }
    }

    [Fact]
    public void EveryThirdChestAddsTheBonusAndItsCountStartsOver()
    {
        using (var game = Game.Started())
        {
            // 1,350 diamonds are exactly three chests at 450 each; the third chest's 50-diamond
            // bonus leaves 50.
            Data.AddCash(1350);
            var shop = OpenTab("Equipment");
            int items = Data.GetCurInvenCount();
            Buy(game, shop, "Equipment Chest");
            Buy(game, shop, "Equipment Chest");
            Assert.Equal("2 / 3", Item(shop, "Equipment Chest").progressLabel.text);
            Buy(game, shop, "Equipment Chest");

            // Each chest adds 5 items: 3 x 5 = 15.
            Assert.Equal(items + 15, Data.GetCurInvenCount());
            Assert.Equal(50, Data.GetCurCash());
            // The bonus amount is shown with NGUI color markup around it.
            Assert.Contains("[F9BE5D]50[-]", Rewards());
            // After the bonus the chest counter starts over at 0.
            Assert.Equal("0 / 3", Item(shop, "Equipment Chest").progressLabel.text);
        }
    }

    [Fact]
    public void RealMoneyIsNotChargedByTheStandInAndThePurchaseEventGrantsThePack()
    {
        using (var game = Game.Started())
        {
            var shop = OpenTab("Package");
            // A real-money purchase pays nothing by itself: no diamonds and no result window until
            // the purchase event arrives.
            Buy(game, shop, "No-Ads Pack");
            Assert.Equal(0, Data.GetCurCash());
            Assert.Null(Game.Get<ShopResultUI>());

            // A product id that matches no shop item grants nothing.
            BecomeInappManager.PurchaseSucceedEvent(new BecomeInappManager.Product { product_id = "com.example.shadowhunter.unknown" });
            Assert.Equal(0, Data.GetCurCash());

            // The No-Ads Pack's product id grants its 300 diamonds, turns ads off and shows the
            // result.
            BecomeInappManager.PurchaseSucceedEvent(new BecomeInappManager.Product { product_id = "com.example.shadowhunter.shop102" });
            Assert.Equal(300, Data.GetCurCash());
            Assert.True(Data.GetAccountInfo().IsRemoveAd);
            Assert.Equal(new[] { "300" }, Rewards());

            // The pack's buy limit is now reached, so buying again is refused.
            Buy(game, shop, "No-Ads Pack");
            Assert.Contains(Client.Util.GetErrorMessage(ClientEnum.ErrorMessage.Shop_BuyCountLimit), Game.Toasts());
        }
    }

    [Fact]
    public void AVideoGivesTheRewardFreeAndDuringItsCooldownThePriceIsAsked()
    {
        using (var game = Game.Started())
        {
            Game.Get<GoodsUI>().OnClickCashButton();
            var shop = Game.Get<ShopUI>();
            SingletonLocal<ShopDataManager>.Instance.UpdateAdTimer();   // the once-a-second ad check dates the new timer to today
            Item(shop, "Free Diamonds").OnClickShowAd();
            game.Run(0.1f);
            // One video gives 5 diamonds free.
            Assert.Equal(5, Data.GetCurCash());
            Assert.Equal("Free Diamonds", Game.Get<ShopResultUI>().titleLabel.text);

            Game.Get<ShopResultUI>().OnClickOk();
            shop = OpenTab("Gold");
            Tap(shop, "Shop_Dia_Tap", shop.OnClickTap);
            var free = Item(shop, "Free Diamonds");
            Assert.Equal("[1/3]", free.adLabel.text);
            // The ten-minute cooldown has just begun; the prefix matches 9:50 to 9:59 left.
            Assert.StartsWith("Available in 00:09:5", free.timerLabel.text);
            // During the cooldown the purchase button is shown.
            Assert.True(free.purchaseBtn.gameObject.activeSelf);

            Item(shop, "Free Diamonds").OnClickShowAd();
            game.Run(0.1f);
            // During the cooldown the ad button asks the gold price, and with no gold only a toast
            // shows.
            Assert.Contains("Not enough gold.", Game.Toasts());
            Assert.Equal(5, Data.GetCurCash());
        }
    }

    [Fact]
    public void AfterTheDailyVideosThePaidPathIsTaken()
    {
        using (var game = Game.Started())
        {
            Game.Get<GoodsUI>().OnClickCashButton();
            var shop = Game.Get<ShopUI>();
            // Timer 403 belongs to the free diamonds, as the asserts on it below show.
            var timer = SingletonLocal<ShopDataManager>.Instance.GetAdTimer(403);
            SingletonLocal<ShopDataManager>.Instance.UpdateAdTimer();
            for (int i = 0; i < 3; i++)
            {
                Item(shop, "Free Diamonds").OnClickShowAd();
                game.Run(0.1f);
                // The cooldown's end dated into the past: the clock cannot move in-process.
                timer.CoolTime = timer.CoolTime.AddSeconds(-timer.CoolTimeSec);
                SingletonLocal<ShopDataManager>.Instance.UpdateAdTimer();
            }
            // Three videos at 5 diamonds each make 15, and the daily count is used up.
            Assert.Equal(15, Data.GetCurCash());
            Assert.False(timer.IsEnable);

            Data.AddGold(2000);
            int gold = Data.GetCurGold();
            Item(shop, "Free Diamonds").OnClickShowAd();
            game.Run(0.1f);
            Assert.Equal(20, Data.GetCurCash());
            // The paid path charges 2,000 gold for 5 more diamonds and does not count as a video:
            // ShowCount stays 3.
            Assert.Equal(gold - 2000, Data.GetCurGold());
            Assert.Equal(3, timer.ShowCount);
        }
    }

    [Fact]
    public void TheOfferwallOpensTheWallAndAnEarnedRewardShowsInThePopup()
    {
        using (var game = Game.Started())
        {
            OpenTab("Dia");
            var shop = Game.Get<ShopUI>();
            var loading = SingletonLocal<PopupManager>.Instance.NetLoadingObj;
            shop.OnClickOfferWall_1();
            // Opening the wall shows the loading overlay; after a short run it is hidden.
            Assert.True(loading.activeSelf);
            game.Run(0.1f);
            Assert.False(loading.activeSelf);

            // The earned reward arrives through the offerwall's success event and is shown as a
            // video reward.
            BecomeOfferwallAds.Event_OfferwallSuccess(30);
            game.Run(0.1f);
            Assert.Equal(30, Data.GetCurCash());
            Assert.Equal("Video Reward", Game.Get<ShopResultUI>().titleLabel.text);
            Assert.Equal(new[] { "30" }, Rewards());
        }
    }
}
