/*
 * Drives the achievement window through the game's own buttons and managers, and checks claims
 * against gold, diamonds and gamble boxes. Each test starts a fresh game in a using block and
 * plays it forward with Run to build counts, or adds counts straight to the achievement manager.
 * It then opens the window on the daily tab or the achievement tab and claims through an item's
 * receive handler. The Data and Achieve properties fetch their singletons again at each use, so
 * every assertion reads the instance live at that moment.
 */
using System;
using System.Linq;
using ClientEnum;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }
    static AchieveDataManager Achieve { get { return SingletonLocal<AchieveDataManager>.Instance; } }

    // The achievement window from the function buttons, on the daily or the achievement tab.
    static AchievementUI Open(Game _game, bool _achievements = false)
    {
        Game.Get<FuncButtonsUI>().OnClickAchivement();
        // A tenth of a second of play lets the window open and fill its list before it is read.
        _game.Run(0.1f);
        var ui = Game.Get<AchievementUI>();
        if (_achievements) ui.OnClickAchieve();
        return ui;
    }

    static AchievementItemUI Item(string _title)
    {
        // Single throws unless exactly one open item carries the title, so a missing or doubled
        // entry fails the test here.
        return UnityEngine.Object.FindObjectsOfType<AchievementItemUI>().Single(i => i.titleLabel.text == _title);
    }

    [Fact]
    public void ADailyMissionFilledByPlayPaysItsGoldOnce()
    {
        using (var game = Game.Started())
        {
            game.Run(140);   // 30 kills
            Open(game);
            var hunt = Item("Daily Hunt");
            Assert.Equal("30/30", hunt.stepLabel.text);
            Assert.True(hunt.receiveBtn.isEnabled);
            int gold = Data.GetCurGold();

            hunt.OnClickReceive();
            // The second tap checks that a claimed reward is not paid again: gold rises by exactly
            // 1000 below.
            hunt.OnClickReceive();

            Assert.Equal(gold + 1000, Data.GetCurGold());
            Assert.Equal("Completed", hunt.receiveBtnLabel.text);
            Assert.False(hunt.receiveBtn.isEnabled);
            // Claiming one daily mission counts toward the daily that tracks claimed missions,
            // shown here as 1 of 3.
            Assert.Equal("1/3", Item("Daily Champion").stepLabel.text);
        }
    }

    [Fact]
    public void ARewardThatIsNotReadyCannotBeClaimed()
    {
        using (var game = Game.Started())
        {
            game.Run(20);
            Open(game);
            var hunt = Item("Daily Hunt");
            Assert.False(hunt.receiveBtn.isEnabled);
            Assert.Equal("In Progress", hunt.receiveBtnLabel.text);
            int gold = Data.GetCurGold();

            Assert.Equal(0, Achieve.ReceiveDailyReward(AchieveType.KillMonster).Count);
            // Gamble has no count yet today, so its claim returns an empty list, as the unready
            // KillMonster claims do.
            Assert.Equal(0, Achieve.ReceiveDailyReward(AchieveType.Gamble).Count);     // not counted yet today
            Assert.Equal(0, Achieve.ReceiveAchieveReward(AchieveType.KillMonster).Count);

            Assert.Equal(gold, Data.GetCurGold());
            Assert.Equal(AchieveStatus.Ongoing, Achieve.GetDailyInfo(1).Status);
        }
    }

    [Fact]
    public void ADailyLootPaysGamblePoints()
    {
        using (var game = Game.Started())
        {
            for (int i = 0; i < 3; i++) Achieve.AddCount(AchieveType.GetEquip);   // 3 items
            Data.AddGamblePoint(300);
            Open(game);
            int boxes = Data.GetAccountInfo().GBoxCount;

            Item("Daily Loot").OnClickReceive();

            // The daily loot reward feeds the gamble gauge, which ends at zero after paying one
            // box.
            Assert.Equal(boxes + 1, Data.GetAccountInfo().GBoxCount);   // 200 points fill the gauge: a gamble box
            Assert.Equal(0, Data.GameblePoint);
        }
    }

    [Fact]
    public void AnAchievementStepRaisesTheGoalAndTheDiamondRewardUntilTheLastStepCompletesIt()
    {
        using (var game = Game.Started())
        {
            Achieve.AddCount(AchieveType.GetSetEquip);
            Open(game, true);
            var seeker = Item("Set Seeker");
            Assert.Equal("Claim", seeker.receiveBtnLabel.text);

            seeker.OnClickReceive();
            // The labels are refreshed from the data before they are read.
            seeker.UpdateInfo();

            Assert.Equal(20, Data.GetCurCash());
            Assert.Equal("0/2", seeker.stepLabel.text);
            Assert.Equal("30", seeker.rewardCountLabel.text);
            Assert.False(seeker.receiveBtn.isEnabled);

            // Each later step needs as many sets as its level: 2, 3, 4 and 5. Its rewards of 30,
            // 40, 50 and 60 add to the first claim's 20, for 200 diamonds in all.
            for (int level = 2; level <= 5; level++)
            {
                for (int i = 0; i < level; i++) Achieve.AddCount(AchieveType.GetSetEquip);
                seeker.OnClickReceive();
            }
            seeker.UpdateInfo();

            Assert.Equal(20 + 30 + 40 + 50 + 60, Data.GetCurCash());
            Assert.Equal(AchieveStatus.Complete, Achieve.GetAchieveInfo(6).Status);
            Assert.Equal("Completed", seeker.receiveBtnLabel.text);
        }
    }

    [Fact]
    public void TheHeroLevelAchievementFollowsThePlayerLevel()
    {
        using (var game = Game.Started())
        {
            Open(game, true);
            Assert.Equal("1/2", Item("Growing Hunter").stepLabel.text);
            game.Run(80);   // level 2
            var grower = Item("Growing Hunter");
            grower.UpdateInfo();
            Assert.True(grower.receiveBtn.isEnabled);
            int gold = Data.GetCurGold();

            grower.OnClickReceive();
            grower.UpdateInfo();

            Assert.Equal(gold + 600, Data.GetCurGold());
            Assert.Equal("2/3", grower.stepLabel.text);
            Assert.False(grower.receiveBtn.isEnabled);
        }
    }

    [Fact]
    public void TheDailyResetClearsDailyProgressButNotAchievements()
    {
        using (var game = Game.Started())
        {
            game.Run(20);
            Assert.True(Achieve.GetDailyInfo(1).Count > 0);
            int kills = Achieve.GetAchieveInfo(2).Count;
            // Moving the last reset two days back makes the next update see a new day.
            Data.GetAchieveData().LastTime = DateTime.Now.AddDays(-2);

            game.Run(1.1f);

            Assert.Equal(0, Achieve.GetDailyInfo(1).Count);
            Assert.Equal(DateTime.Now.Date, Data.GetAchieveData().LastTime);
            // The count is compared with at least, as kills may go on during the extra second of
            // play.
            Assert.True(Achieve.GetAchieveInfo(2).Count >= kills);
        }
    }
}
