/*
 * Drives the gamble box flow through a started game: monster points fill a box, the box button
 * opens the gamble window, and its item can be kept, received into the inventory, or upgraded with
 * gold, diamonds or a video. OpenBox is the shared entry: it adds the points for one box and taps
 * the button. Before an upgrade, a test seeds UnityEngine.Random so that the rolls have a fixed
 * outcome. It then runs two seconds of frames before checking the result panels, the buttons and
 * the saved gamble data.
 */
using System.Linq;
using ClientEnum;
using UnityEngine;
using Xunit;

public class GambleTests
{
    /// <summary>
    /// A property rather than a stored field, so each access asks SingletonLocal for the instance
    /// current at that moment.
    /// </summary>
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }


    // Monsters give gamble points: 1000 fill a box. Then the box button on the battle screen.
    static GambleUI OpenBox()
    {
        // Adding exactly maxGamblePoint fills one box. Opening it spends that box, which is why
        // the first test sees a count of 0 afterwards.
        Data.AddGamblePoint(g_Arg.maxGamblePoint);
        // The same handler a tap calls; the second test shows it only toasts when there is neither
        // a box nor a kept item, or when the inventory check fails.
        Game.Get<GambleInfoUI>().OnClickGamble();
        return Game.Get<GambleUI>();
    }

    [Fact]
    public void ABoxOpensARandomItemThatCanBeKeptForLaterAndThenTaken()
    {
        using (var game = Game.Started())
        {
            var gamble = OpenBox();
            Assert.True(StageUIManger.Instance.IsShowUI(UIType.Gameble));
            // The single box from OpenBox was spent by opening, even though the item has not been
            // taken yet.
            Assert.Equal(0, Data.GetGambleBoxCount());
            string name = gamble.curItemInfoUI.nameLabel.text, tier = gamble.curItemInfoUI.tierLabel.text;
            Assert.StartsWith("Tier ", tier);
            game.Run(2);
            Assert.False(gamble.FailObj.activeSelf || gamble.SuccessObj.activeSelf);   // no result without an upgrade

            // Saving closes the window but keeps the item in the gamble data, so no box is needed
            // to see it again.
            gamble.OnClickSave();
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.Gameble));
            Game.Get<GambleInfoUI>().OnClickGamble();   // no box left: the kept item opens again
            // Name and tier match the first opening, so the kept item is restored from saved data
            // rather than rolled anew.
            Assert.Equal(name, gamble.curItemInfoUI.nameLabel.text);
            Assert.Equal(tier, gamble.curItemInfoUI.tierLabel.text);

            int before = Data.GetCurInvenCount();
            // Read before receiving, because receiving clears the gamble data, as the assert below
            // on null shows.
            var item = Data.LoadGambleInfo().ItemInfo;
            gamble.OnClickReceive();
            Assert.Equal(before + 1, Data.GetCurInvenCount());
            // Matched on table id and tier, the two fields the test can compare against the saved
            // gamble item.
            Assert.Contains(Data.GetEquipmentItemDict().Values, i => i.ItemTblId == item.ItemTblId && i.Tier == item.Tier);
            // Taking the item sets the saved gamble data to null and closes the window.
            Assert.Null(Data.LoadGambleInfo());
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.Gameble));
        }
    }

    [Fact]
    public void WithoutABoxOrWithANearlyFullInventoryTheBoxOnlyToasts()
    {
        using (var game = Game.Started())
        {
            // A fresh game has no points yet, so the tap only toasts and opens nothing.
            Game.Get<GambleInfoUI>().OnClickGamble();
            Assert.Contains("No gamble box yet. Defeat monsters to collect gamble points.", Game.Toasts());

            // GetInventoryCountCheck stays true while there is room. The loop adds table id 1001
            // items until it turns false.
            while (Data.GetInventoryCountCheck())
                Data.CreateNewEquipItem(1001, null, TableData.Instance.FindItemNamingGradeForDifficulty(GradeType.Normal));
            // The box is made and tapped, but the inventory check refuses before anything is
            // spent. The box count therefore stays at 1.
            OpenBox();
            Assert.Contains("Your inventory is full.", Game.Toasts());
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.Gameble));
            Assert.Equal(1, Data.GetGambleBoxCount());
        }
    }

    [Fact]
    public void AGoldUpgradeChargesItsCostAndOnSuccessShowsTheNextTierWithNewOptions()
    {
        using (var game = Game.Started())
        {
            var gamble = OpenBox();
            var item = Data.LoadGambleInfo().ItemInfo;
            Data.AddGold(5000);
            // The gold cost comes from CalculateUtil for this item, while the diamond cost in the
            // next test is read from the tier grade table.
            int gold = Data.GetCurGold(), cost = CalculateUtil.GambleGoldCost(item);
            // N0 formats the cost with group separators and no decimals, matching how the window
            // shows it.
            Assert.Equal(cost.ToString("N0"), gamble.goldCostLabel.text);

            UnityEngine.Random.InitState(42);   // draws 0.001: every rate wins
            gamble.OnClickGoldGamble();
            // Gold is charged at the click, before the two seconds of result animation.
            Assert.Equal(gold - cost, Data.GetCurGold());
            game.Run(2);

            var next = Data.LoadGambleInfo().ItemInfo;
            // A success raises the tier by exactly one.
            Assert.Equal(item.Tier + 1, next.Tier);
            // The upgraded item gets a fresh set of sub-options, as many as the new tier's grade
            // row allows.
            Assert.Equal(TableData.Instance.FindTierGrade(next.Tier).optionCount, next.SubOptList.Count);
            Assert.Equal(Client.Util.GetTierString(next.Tier), gamble.curItemInfoUI.tierLabel.text);
            Assert.True(gamble.SuccessObj.activeSelf);
            // After a success the gold button stays, so another upgrade can follow.
            Assert.True(gamble.goldButton.gameObject.activeSelf);
        }
    }

    [Fact]
    public void AFailedUpgradeKeepsTheItemAndDisablesThatCurrencyAndAGoldFailureMayOfferAVideo()
    {
        using (var game = Game.Started())
        {
            var gamble = OpenBox();
            var tier = Data.LoadGambleInfo().ItemInfo.Tier;
            Data.AddCash(1000);
            // Cost for the item's current tier, looked up before the attempt changes anything.
            int cost = TableData.Instance.FindTierGrade(tier).gamble_cashCost;

            UnityEngine.Random.InitState(1);    // draws 1.0: every rate loses
            gamble.OnClickCashGamble();
            // Diamonds are charged even though this roll loses: 1000 minus the tier's cash cost.
            Assert.Equal(1000 - cost, Data.GetCurCash());
            game.Run(2);
            Assert.True(gamble.FailObj.activeSelf);
            // A diamond failure hides only the diamond button; gold stays and no video is offered,
            // unlike after a gold failure below.
            Assert.False(gamble.cashButton.gameObject.activeSelf);
            Assert.True(gamble.goldButton.gameObject.activeSelf);
            Assert.False(gamble.adButton.gameObject.activeSelf);
            // A failed upgrade leaves the tier as it was.
            Assert.Equal(tier, Data.LoadGambleInfo().ItemInfo.Tier);

            Data.AddGold(5000);
            UnityEngine.Random.InitState(172);  // draws 0.97, then 0.047: the upgrade loses, the video is offered
            gamble.OnClickGoldGamble();
            game.Run(2);
            // After a gold failure the gold button goes too and the video button appears in its
            // place.
            Assert.False(gamble.goldButton.gameObject.activeSelf);
            Assert.True(gamble.adButton.gameObject.activeSelf);
            Assert.Equal(tier, Data.LoadGambleInfo().ItemInfo.Tier);

            Time.timeScale = 0f;                // the battle stands still while the video plays: only the upgrade draws
            // Seed 42 wins the upgrade draw, as in the gold upgrade test.
            UnityEngine.Random.InitState(42);
            gamble.OnClickShowAd();
            game.Run(2);
            // The video upgrade raises the tier without any currency.
            Assert.Equal(tier + 1, Data.LoadGambleInfo().ItemInfo.Tier);
            // The diamond balance is still 1000 minus the cost, so the video charged no diamonds.
            Assert.Equal(1000 - cost, Data.GetCurCash());
        }
    }

    [Fact]
    public void AnItemAtTheTopTierOffersNoUpgradeNotEvenByVideo()
    {
        using (var game = Game.Started())
        {
            var gamble = OpenBox();
            var info = Data.LoadGambleInfo();
            info.IsAdEnable = true;             // a failed gold upgrade offered the video
            // Saved and re-initialised so that the window rebuilds its buttons from the stored
            // gamble data.
            Data.SaveGambleData(info);
            gamble.Init();
            // Confirms the video would show at a lower tier, so its absence below comes from the
            // tier alone.
            Assert.True(gamble.adButton.gameObject.activeSelf);
            info.ItemInfo.Tier = TierType.Tier_12;
            Data.SaveGambleData(info);
            gamble.Init();

            // At Tier_12 none of the three upgrade buttons is shown, including the video that
            // IsAdEnable had offered.
            Assert.False(gamble.goldButton.gameObject.activeSelf || gamble.cashButton.gameObject.activeSelf || gamble.adButton.gameObject.activeSelf);
            // No next-tier preview is shown either.
            Assert.False(gamble.nextItemInfoUI.gameObject.activeSelf);
        }
    }

    [Fact]
    public void WithoutEnoughGoldOrDiamondsTheUpgradeOffersTheShop()
    {
        using (var game = Game.Started())
        {
            var gamble = OpenBox();
            // Adding the negative of the balance brings gold to zero.
            Data.AddGold(-Data.GetCurGold());
            // Short of gold, the click opens a confirmation popup instead of charging.
            gamble.OnClickGoldGamble();
            var popup = Game.Get<PopupOkCancelUI>();
            Assert.Equal("Not enough gold", popup.titleLabel.text);
            // OK on the popup opens the shop, which lists a gold pack.
            popup.OnClickOk();
            Assert.True(StageUIManger.Instance.IsShowUI(UIType.Shop));
            Assert.Contains(Game.Get<ShopUI>().itemObjList, i => i.titleLabel.text == "Pouch of Gold");

            // The shop is closed so that the diamond attempt starts from the gamble window again.
            StageUIManger.Instance.HideUI(UIType.Shop);
            gamble.OnClickCashGamble();
            popup = Game.Get<PopupOkCancelUI>();
            Assert.Equal("Not enough diamonds", popup.titleLabel.text);
            popup.OnClickOk();
            Assert.Contains(Game.Get<ShopUI>().itemObjList, i => i.titleLabel.text == "Handful of Diamonds");
            // The fill sprite stays hidden, so neither refused attempt started an upgrade.
            Assert.False(gamble.fillSprite.gameObject.activeSelf);
            // The boxed item is still pending after both refusals.
            Assert.NotNull(Data.LoadGambleInfo());
        }
    }
}
