/*
 * Drives the game's reward paths (coupons, social buttons, idle gold after a pause and
 * server-listed time events) through the same handlers its screens call, then checks currencies,
 * saved flags and the reward window. Serve writes entries into the JSON file named by
 * GAME_SERVER_FILE, and the game reads that file as its server data. Redeem types into the coupon
 * popup, and Rewards reads back the amounts the result window lists. Idle-gold tests cannot wait
 * real minutes, so PauseFor moves the saved pause start backwards. Each test starts its own game
 * in a using block, and the Korean test clears GAME_LANGUAGE in finally so later tests run in the
 * default language.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class RewardTests
{
    /// <summary>
    /// Read again on each access, so it always returns the data of the game the running test
    /// started, not one from an earlier test.
    /// </summary>
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }

    // Lists MEMBER (coupons, timeEvents) in the server file, as the operator of the servers would.
    static void Serve(string _member, string _json)
    {
        var file = Environment.GetEnvironmentVariable("GAME_SERVER_FILE");
        // A missing file starts an empty object, so the first Serve of a run creates the file;
        // later calls keep the members they do not name.
        var root = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        // Only this member is replaced, so coupons and timeEvents can be served independently.
        // Json.NET accepts the single-quoted JSON the tests write.
        root[_member] = JToken.Parse(_json);
        File.WriteAllText(file, root.ToString());
    }


    static string[] Rewards()
    {
        // One label text per reward item, in the result window's child order, so assertions
        // compare amounts in the order the rewards were listed.
        return Game.Get<ShopResultUI>().GetComponentsInChildren<ShopRewardItemUI>().Select(r => r.label.text).ToArray();
    }

    static void Redeem(string _code)
    {
        var popup = Game.Get<PopupCoupon>();
        // Setting the input's value before OnClickOk is what a player typing the code and pressing
        // Ok amounts to; OnClickOk reads the code from the input.
        popup.input.value = _code;
        popup.OnClickOk();
    }

    [Fact]
    public void ACouponRewardsOnceAndTheSameAnUnknownOrAnEmptyCodeGiveTheirMessages()
    {
        using (var game = Game.Started())
        {
            // As the asserts below show, compIdx 2 pays diamonds (cash) and 3 pays honor, so
            // WELCOME must give 100 diamonds and 20 honor.
            Serve("coupons", "{'WELCOME': [{'compIdx': 2, 'compCnt': 100, 'compDesc': 'Dia'}, {'compIdx': 3, 'compCnt': 20, 'compDesc': 'Honor'}]}");
            Game.Get<FuncButtonsUI>().OnClickOption();
            Game.Get<OptionUI>().OnClickCoupon();
            Redeem("WELCOME");
            Assert.Equal(100, Data.GetCurCash());
            Assert.Equal(20, Data.HonorPoint);
            Assert.Equal(new[] { "100", "20" }, Rewards());
            // A successful redemption closes the popup, which is why the coupon window is opened
            // again before the next codes.
            Assert.Null(Game.Get<PopupCoupon>());

            Game.Get<OptionUI>().OnClickCoupon();
            // Refusals leave the popup open, so all three codes, and GEAR after them, go into the
            // same popup.
            Redeem("WELCOME");
            Redeem("NOSUCHCODE");
            Redeem("");
            // The toasts come in the order of the attempts: the repeat, then the unknown code,
            // then the empty code.
            Assert.Equal(new[] { "You have already redeemed this coupon.", "Invalid coupon code.", "Invalid coupon code." }, Game.Toasts());
            // Cash is still 100, so the repeat paid nothing.
            Assert.Equal(100, Data.GetCurCash());

            // an item reward, which the coupon does not name: only the gold shows
            Serve("coupons", "{'GEAR': [{'compIdx': 7, 'compCnt': 1, 'compDesc': 'Item'}, {'compIdx': 1, 'compCnt': 50, 'compDesc': 'Gold'}]}");
            Redeem("GEAR");
            Assert.Equal(new[] { "50" }, Rewards());
        }
    }

    [Fact]
    public void TheFacebookPageGivesFiftyDiamondsOnceThenItsButtonIsSpent()
    {
        using (var game = Game.Started())
        {
            Game.Get<FuncButtonsUI>().OnClickOption();
            var option = Game.Get<OptionUI>();
            // Outside Korean the Kakao Story button is hidden; the Korean test below expects it
            // shown.
            Assert.False(option.kakaoStoryBtn.gameObject.activeSelf);
            // Before a claim the label shows the reward the button pays.
            Assert.Equal("+50", option.facebookLabel.text);

            option.OnClickFacebook();
            Assert.Equal(50, Data.GetCurCash());
            Assert.Equal(new[] { "50" }, Rewards());
            Assert.False(option.facebookLikeBtn.isEnabled);
            Assert.Equal("Reward received", option.facebookLabel.text);

            // A second click on the spent button must pay nothing: cash stays at 50.
            option.OnClickFacebook();
            Assert.Equal(50, Data.GetCurCash());
        }
    }

    [Fact]
    public void InKoreanTheKakaoStoryAndPlusButtonsRewardOnceEach()
    {
        // Set before the game starts, so the started game runs in Korean.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Korean");
        try
        {
            using (var game = Game.Started())
            {
                Game.Get<FuncButtonsUI>().OnClickOption();
                var option = Game.Get<OptionUI>();
                Assert.True(option.kakaoStoryBtn.gameObject.activeSelf);
                option.OnClickKakaoStory();
                option.OnClickKakaoPlus();
                option.OnClickKakaoStory();
                option.OnClickKakaoPlus();
                // Four clicks, but each button pays only once: two rewards make 100 diamonds.
                Assert.Equal(100, Data.GetCurCash());
                Assert.False(option.kakaoStoryBtn.isEnabled);
                Assert.False(option.kakaoPlusBtn.isEnabled);
                Assert.True(Data.IsKakaoStory && Data.IsKakaoPlus && !Data.IsFacebookLike);
            }
        }
        finally
        {
            // Cleared even when an assert fails, so later tests do not start in Korean.
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
        }
    }

    // The device clock cannot move inside the test process: the pause's saved start (RestInfo) is dated back instead.
    static void PauseFor(int _seconds)
    {
        // The pause saves RestInfo with its start date, which is then moved back by _seconds; on
        // resume the game measures the pause from that date. PauseFor(600) dates the start ten
        // minutes earlier.
        Engine.Pause(true);
        var rest = Client.PlayerPref.LoadClassPref<RestReward>("RestInfo");
        rest.SaveDate = rest.SaveDate.AddSeconds(-_seconds);
        Client.PlayerPref.SaveClassPref("RestInfo", rest);
        Engine.Pause(false);
    }

    [Fact]
    public void AResumeAfterMoreThanFiveMinutesGivesIdleGoldOnce()
    {
        using (var game = Game.Started())
        {
            int gold = Data.GetCurGold();
            PauseFor(600);
            // Only the idle reward is counted: the difference between the gold before and after
            // the pause.
            int reward = Data.GetCurGold() - gold;
            // gold a second; the saved start may lag the clock by the game's once-a-second refresh
            Assert.InRange(reward / (g_Arg.restRewardGold * Data.GetCurLevel()), 600, 605);
            Assert.Equal("Idle Reward", Game.Get<ShopResultUI>().titleLabel.text);
            // The window shows the amount formatted with thousands separators (N0).
            Assert.Equal(new[] { reward.ToString("N0") }, Rewards());

            Game.Get<ShopResultUI>().OnClickOk();
            // A second resume without a moved start date must pay nothing more, so gold stays at
            // gold + reward.
            Engine.Pause(false);
            Assert.Equal(gold + reward, Data.GetCurGold());
            Assert.Null(Game.Get<ShopResultUI>());
        }
    }

    [Fact]
    public void APauseOfUnderFiveMinutesGivesNothing()
    {
        using (var game = Game.Started())
        {
            int gold = Data.GetCurGold();
            // 240 seconds stays under the five-minute threshold, so no gold and no result window.
            PauseFor(240);
            Assert.Equal(gold, Data.GetCurGold());
            Assert.Null(Game.Get<ShopResultUI>());
        }
        // A second game, started by hand through the Logo scene and its security popup, is paused
        // before it has ever saved a pause start.
        using (var game = new Game())
        {
            Engine.LoadScene("Logo");
            Engine.Frame();
            Game.Get<LogoScene>().OnClickSecurityMain();
            Game.Get<LogoScene>().OnClickSecurityPopupOk();
            // The AchieveDataManager singleton existing marks the game as loaded; the 5 passed
            // with it is a limit on the wait.
            game.RunUntil(() => SingletonLocal<AchieveDataManager>._instance != null, 5);
            Engine.Pause(true);      // before the game's first once-a-second refresh
            Engine.Pause(false);
            // A pause this early pays no idle gold: gold stays 0.
            Assert.Equal(0, Data.GetCurGold());
        }
    }

    [Fact]
    public void ATimeEventListedOnTheServerIsHandedOutOnce()
    {
        using (var game = new Game())
        {
            // Served before game.Start, so the event is already listed when the game starts. The
            // item entry (compIdx 7) shows no amount in the window, so only the 20 diamonds are
            // listed.
            Serve("timeEvents", "[{'compList': [{'compIdx': 2, 'compCnt': 20, 'compDesc': 'Gift'}, {'compIdx': 7, 'compCnt': 1, 'compDesc': 'Item'}]}]");
            game.Start();
            Assert.Equal(20, Data.GetCurCash());
            Assert.Equal("Reward received!", Game.Get<ShopResultUI>().titleLabel.text);
            Assert.Equal(new[] { "20" }, Rewards());

            Game.Get<ShopResultUI>().OnClickOk();
            // Another pause and resume must not hand the event out again: cash stays 20.
            Engine.Pause(true);
            Engine.Pause(false);
            Assert.Equal(20, Data.GetCurCash());
        }
    }
}
