/*
 * Plays the idle battle frame by frame and drives its buttons, checking stage progress, drops,
 * skills, deaths, chapter changes, damage rules and the back key. The helper properties read the
 * singletons again on each access, because each test starts a new game. Fighting runs frames until
 * the battle is on and the target is attacking; most tests wait on it after any stage change
 * before they assert. FaceBoss and BossNearlyBeaten build on it by marking chapter 1's boss as
 * lost and pressing the fight-boss button. Printed captures Console output, where the tests find
 * calls such as OpenURL.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ClientEnum;
using UnityEngine;
using Xunit;

public class StageBattleTests
{
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }
    static BattleDataManager Stage { get { return SingletonLocal<BattleDataManager>.Instance; } }
    static StageUIManger StageUI { get { return SingletonLocal<StageUIManger>.Instance; } }
    /// <summary>
    /// Found in the scene with Game.Get rather than through a singleton.
    /// </summary>
    static BattleStageManager Battle { get { return Game.Get<BattleStageManager>(); } }

    static T Ui<T>(UIType _type) where T : Component
    {
        return StageUI.GetUI<T>(_type);
    }

    /// <summary>
    /// The indicator reads chapter-stage, for example "1-2" for chapter 1, stage 2.
    /// </summary>
    static string Indicator { get { return Ui<StageIndicatorUI>(UIType.StageIndicator).stageLabel.text; } }


    // Both sides attacking: the stage's name has faded and no story is playing.
    static void Fighting(Game _game)
    {
        // Both conditions are needed: the state turns to Battle while the stage's name is still
        // fading or a story is playing, before the target attacks.
        _game.RunUntil(() => Battle.state == BattleState.Battle && Battle.target.state == CharacterState.Attack);
    }

    // The hero once lost to the boss of chapter 1: the fight-boss button takes him to it.
    static void FaceBoss(Game _game)
    {
        Fighting(_game);
        // A lost boss recorded for chapter 1 is what makes the fight-boss button act.
        Data.FailedBossChapterID = 1;
        Ui<FuncButtonsUI>(UIType.FuncButtons).OnClickFightBoss();
        Fighting(_game);
    }

    // The boss at its last breath: the hero's next hit kills it.
    static void BossNearlyBeaten(Game _game)
    {
        FaceBoss(_game);
        // With 1 health left, the hero's next hit kills the boss.
        Battle.target.stat.Health = 1;
    }

    static SkillButtonUI Button(SkillSlotType _slot)
    {
        // First throws if no button has the slot.
        return StageUI.skillButtonList.First(b => b.slotType == _slot);
    }


    static PopupOkCancelUI OkCancel { get { return Game.Get<PopupOkCancelUI>(); } }

    static string Printed(Action _action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        // The finally restores the console even when the action throws, so later output is not
        // captured.
        try { _action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }

    static void PressBack(Game _game)
    {
        Engine.PressKey(KeyCode.Escape);
        // Running 0.1 s lets the game handle the key before the test checks the result.
        _game.Run(0.1f);
    }

    // ---- idle battle and progression ------------------------------------------------------------------

    [Fact]
    public void TheIdleBattleEarnsExpGoldAndGamblePointsAndTenMonstersClearAStage()
    {
        using (var game = Game.Started())
        {
            // The tenth monster of a stage is an elite.
            game.RunUntil(() => Battle.target.stat.Type == CharacterType.MonsterElite);
            Assert.Equal(10, Stage.CurMonsterCount);
            Assert.StartsWith("Lv.1 Elite ", Battle.target.quickInfoUi.nameLabel.text);
            // Clearing the stage levels the hero up; Fighting then waits until stage 1-2 is under
            // way.
            game.RunUntil(() => Battle.state == BattleState.LevelUp);
            Fighting(game);

            Assert.Equal("1-2", Indicator);
            Assert.Equal("Lv.2 ", Ui<StagePlayerInfoUI>(UIType.StagePlayerInfo).levelNameLabel.text);
            Assert.True(Data.GetCurGold() > 0);
            Assert.Equal(Data.GetCurGold().ToString("N0"), Ui<GoodsUI>(UIType.Goods).goldLabel.text);
            Assert.True(Ui<GambleInfoUI>(UIType.GamebleInfo).slider.value > 0f);
            // The account is saved after the clear: gold, stage 2 and level 2 read back from the
            // prefs.
            var saved = Client.PlayerPref.LoadClassPref<ClientStructure.AccountInfo>("AccountInfo");
            Assert.Equal(Data.GetCurGold(), saved.Gold);
            Assert.Equal(2, saved.LastPlayStageIndex);
            Assert.Equal(2, saved.Level);
        }
    }

    [Fact]
    public void ANearlyFullInventoryGetsNoDropButAToast()
    {
        using (var game = Game.Started())
        {
            // The inventory is filled to two below its maximum.
            while (Data.GetCurInvenCount() < Data.GetMaxInvenCount() - 2)
                Data.CreateNewEquipItem(1001, Stage.playerStat, Stage.curItemNamingGradeTbl, GradeType.None, 1, false);
            int count = Data.GetCurInvenCount();
            int potions = Data.GetItemDict().Values.Sum(i => i.Count);

            // Even with two slots free the next drop is refused with a toast; the run goes on to
            // monster 6 so any later drop would also have been counted.
            game.RunUntil(() => Game.Toasts().Contains("Your inventory is full."));
            game.RunUntil(() => Stage.CurMonsterCount == 6);

            Assert.Equal(count, Data.GetCurInvenCount());
            // Consumable counts are unchanged too, so nothing went into the inventory at all.
            Assert.Equal(potions, Data.GetItemDict().Values.Sum(i => i.Count));
        }
    }

    // ---- drop and quick equip -------------------------------------------------------------------------

    [Fact]
    public void ADroppedItemReachesTheInventoryAndTheQuickEquipPopupEquipsIt()
    {
        using (var game = Game.Started())
        {
            game.RunUntil(() => StageUI.IsShowUI(UIType.ItemFastEquip));
            var popup = Ui<ItemFastEquipUI>(UIType.ItemFastEquip);
            ulong serial = popup.itemBtn.SerialNo;
            Assert.False(Data.IsEquipped(serial));
            // The drop's flying animation has finished by the time the popup shows.
            Assert.Null(Game.Get<DropItemTween>());

            popup.OnClickEquip();

            Assert.True(Data.IsEquipped(serial));
            Assert.False(StageUI.IsShowUI(UIType.ItemFastEquip));
            StageUI.ShowFastEquipUI(serial);      // no better than what is worn now
            Assert.False(StageUI.IsShowUI(UIType.ItemFastEquip));

            // a candidate with fire damage is only compared: the hero's own element damage stays
            var candidate = Data.CreateNewEquipItem(Data.GetEquipmentItemInfo(serial).ItemTblId, Stage.playerStat, Stage.curItemNamingGradeTbl, GradeType.None, 1, false);
            candidate.SubOptList.Add(new ClientStructure.ValMod { Type = ModType.fireDmg, _val = 50 });
            StageUI.ShowFastEquipUI(candidate.SerialID);
            // The fire slot stays 0 after the popup shows the candidate.
            Assert.Equal(0, Stage.playerStat.EleDamageArr[(int)ElementType.Fire]);
        }
    }

    // ---- skills and potions ---------------------------------------------------------------------------

    [Fact]
    public void ASkillButtonSpendsMpAndStartsItsCooldown()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            Button(SkillSlotType.Skill2).OnClick();
            game.Run(0.1f);

            // The hero starts with 30 MP (see the stage-start test below), so Skill2 costs 10.
            Assert.Equal(20, Battle.player.stat.Mp);
            Assert.False(Button(SkillSlotType.Skill2).button.isEnabled);
            Assert.EndsWith(" s", Button(SkillSlotType.Skill2).remainSecLabel.text);
            // A click during the cooldown spends nothing.
            Button(SkillSlotType.Skill2).OnClick();
            Assert.Equal(20, Battle.player.stat.Mp);

            // the skill's armor break lowers the monster's defence once
            var monster = Battle.target.stat;
            // Waits up to 3 for the armor break to reach the monster's defence buff.
            game.RunUntil(() => monster.BuffDict[ModType.def]._val != 0, 3);
            // Final defence equals table defence plus the buff, within three decimal places.
            Assert.Equal(monster.TableStatDict[ModType.def]._val + monster.BuffDict[ModType.def]._val, monster.FinalDict[ModType.def]._val, 3);
        }
    }

    [Fact]
    public void APotionHealsAndIsUsedUpAndWithoutOneOnlyAToastShows()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            Button(SkillSlotType.HpPotion).OnClick();
            Assert.Contains("You have no potions left.", Game.Toasts());
            // A click without a potion does not start the potion's cooldown.
            Assert.False(Battle.player.SkillDict[SkillSlotType.HpPotion].IsCoolTime);

            Data.CreateNewConsumeItem(2001, 1);
            Battle.player.stat.Health = 50;
            Button(SkillSlotType.HpPotion).OnClick();

            Assert.True(Battle.player.stat.Health > 50);
            Assert.Equal(0, Data.GetItemInfoForTableId(2001).Count);
            // The potion is used up: 0 left and the button shows 0.
            Assert.Equal("0", Button(SkillSlotType.HpPotion).countLabel.text);
        }
    }

    [Fact]
    public void TooLittleMpOnlyGivesAToast()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            // 5 MP is below the skill's 10.
            Battle.player.stat.Mp = 5;
            Button(SkillSlotType.Skill2).OnClick();

            Assert.Contains("Not enough MP.", Game.Toasts());
            Assert.Equal(5, Battle.player.stat.Mp);
            Assert.False(Battle.player.SkillDict[SkillSlotType.Skill2].IsCoolTime);
        }
    }

    [Fact]
    public void SkillsWaitUntilTheStageHasStarted()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            StageUI.OnClickChangeChapter(1);
            // Changing chapter puts the battle back in Ready.
            Assert.Equal(BattleState.Ready, Battle.state);
            Button(SkillSlotType.Skill2).OnClick();

            // The click is ignored silently: MP stays 30 and no toast shows.
            Assert.Equal(30, Battle.player.stat.Mp);
            Assert.Empty(Game.Toasts());
        }
    }

    // ---- death, daily death count, sale offer, boss re-challenge -------------------------------------

    [Fact]
    public void DyingToABossShowsTheFailBannerAndRestartsStageOneWithASaleOffer()
    {
        using (var game = Game.Started())
        {
            FaceBoss(game);
            game.RunUntil(() => Game.Get<FailUI>() != null);
            Assert.Equal("FAILED", Game.Get<FailUI>().GetComponentsInChildren<UILabel>()[0].text);
            // After the boss death the hero restarts at 1-1.
            Assert.Equal("1-1", Indicator);

            Fighting(game);
            Assert.Null(Game.Get<FailUI>());
            Assert.Equal(1, Data.deadCountInfo.DeadCount);
            // The lost boss is remembered, so the fight-boss button shows and the first death of
            // the day brings the sale offer.
            Assert.Equal(1, Data.FailedBossChapterID);
            Assert.True(Ui<FuncButtonsUI>(UIType.FuncButtons).fightBossBtn.activeSelf);
            Assert.Equal("Comeback Offer", Game.Get<PopupShopSaleUI>().itemInfoUI.titleLabel.text);
        }
    }

    [Fact]
    public void ANormalDeathKeepsNoBossAndTheDeathCountStartsOverEachDayWithSalesOnlyForListedCounts()
    {
        using (var game = Game.Started())
        {
            // A count of 2 saved yesterday: the first death today starts the count again at 1, not
            // 3.
            Data.deadCountInfo = new ClientStructure.DeadCountInfo { DeadCount = 2, SaveTime = DateTime.Now.AddDays(-1) };
            Data.SetLastClearChapter(3);
            // Chapter 3 is marked cleared so it can be chosen.
            StageUI.OnClickChangeChapter(3);     // Nightmare: its monsters beat a new hero
            game.RunUntil(() => Battle.state == BattleState.Lose);
            Fighting(game);

            Assert.Equal("3-1", Indicator);
            // A normal death restarts the same chapter at monster 1 and records no boss.
            Assert.Equal(1, Stage.CurMonsterCount);
            Assert.Equal(0, Data.FailedBossChapterID);
            Assert.False(Ui<FuncButtonsUI>(UIType.FuncButtons).fightBossBtn.activeSelf);
            Assert.Equal(1, Data.deadCountInfo.DeadCount);
            Game.Get<PopupShopSaleUI>().OnClose();

            game.RunUntil(() => Battle.state == BattleState.Lose);
            Fighting(game);
            Assert.Equal(2, Data.deadCountInfo.DeadCount);
            // The second death of the day brings no sale popup.
            Assert.Null(Game.Get<PopupShopSaleUI>());
        }
    }

    [Fact]
    public void TheFightBossButtonTakesTheHeroBackToTheBossThatBeatHim()
    {
        using (var game = Game.Started())
        {
            FaceBoss(game);
            game.RunUntil(() => Battle.state == BattleState.Lose);
            Fighting(game);
            Assert.Equal("1-1", Indicator);

            // The button returns the hero to chapter 1's boss at 1-10 and is hidden once he is
            // there.
            Ui<FuncButtonsUI>(UIType.FuncButtons).OnClickFightBoss();
            Fighting(game);

            Assert.Equal("1-10", Indicator);
            Assert.Equal(10, Stage.CurMonsterCount);
            Assert.Equal(CharacterType.MonsterBoss, Battle.target.stat.Type);
            Assert.False(Ui<FuncButtonsUI>(UIType.FuncButtons).fightBossBtn.activeSelf);
        }
    }

    [Fact]
    public void TheFightBossButtonDoesNothingWhenNoBossWasLost()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            var monster = Battle.target;
            // With no lost boss recorded the button changes nothing: same state, same target,
            // stage 1.
            Ui<FuncButtonsUI>(UIType.FuncButtons).OnClickFightBoss();
            game.Run(0.1f);

            Assert.Equal(BattleState.Battle, Battle.state);
            Assert.Same(monster, Battle.target);
            Assert.Equal(1, Stage.CurStageIndex);
        }
    }

    [Fact]
    public void TheSpeedButtonStepsTheGameSpeedAndStartsNoBossFight()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            Data.FailedBossChapterID = 1;
            var funcs = Ui<FuncButtonsUI>(UIType.FuncButtons);
            funcs.OnClickGameSpeed();
            Assert.Equal(2f, Time.timeScale);
            // The speed steps 1, 2, 3 and back to 1; at 2x the second step marker is the one
            // active.
            Assert.Equal(new[] { false, true, false }, funcs.speedStepList.Select(o => o.activeSelf));
            funcs.OnClickGameSpeed();
            Assert.Equal(3f, Time.timeScale);
            funcs.OnClickGameSpeed();
            Assert.Equal(1f, Time.timeScale);

            game.Run(0.1f);
            // The speed button shares the function bar with the fight-boss button but does not
            // start a boss fight, even with a lost boss recorded.
            Assert.Equal(CharacterType.MonsterNormal, Battle.target.stat.Type);
            Assert.Equal(1, Stage.CurStageIndex);
        }
    }

    // ---- damage rules ---------------------------------------------------------------------------------

    [Fact]
    public void AMonsterHitAgainAfterItsDeathDiesOnce()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            var monster = Battle.target;
            // Daily entry 1 counts kills; a missing entry counts as 0.
            Func<int> kills = () => { var hunt = SingletonLocal<AchieveDataManager>.Instance.GetDailyInfo(1); return hunt == null ? 0 : hunt.Count; };
            int before = kills();
            var hit = new ClientStructure.DamageInfo { Actor = Battle.player, Target = monster, Damage = 1000000 };
            monster.TakeDamage(hit);
            // The second hit lands on a monster already dead.
            monster.TakeDamage(hit);     // a hit already in flight
            game.RunUntil(() => Battle.target != monster && Battle.state == BattleState.Battle);

            // Only one kill is counted.
            Assert.Equal(before + 1, kills());
        }
    }

    [Fact]
    public void ResistanceCutsElementDamageAndCritAndBlockRollApart()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            var hero = Battle.player;
            var monster = Battle.target;
            hero.stat.EleDamageArr[(int)ElementType.Fire] = 100;
            monster.stat.ElementType = ElementType.Fire;
            monster.stat.EleDamageRedRateArr[(int)ElementType.Fire] = 0;
            Assert.Equal(100, CalculateUtil.CalculateDamage(hero, monster).EleDamage, 3);
            monster.stat.EleDamageRedRateArr[(int)ElementType.Fire] = 0.25;
            // A fire resistance of 0.25 cuts 100 fire damage to 100 x (1 - 0.25) = 75.
            Assert.Equal(75, CalculateUtil.CalculateDamage(hero, monster).EleDamage, 3);

            hero.stat.FinalDict[ModType.criRate]._val = 0.5;
            monster.stat.FinalDict[ModType.blcRate]._val = 0.5;
            var hits = Enumerable.Range(0, 100).Select(i => CalculateUtil.CalculateDamage(hero, monster)).ToList();
            // With 50% crit and 50% block, some of 100 hits must have exactly one of the two, so
            // the two are rolled separately.
            Assert.Contains(hits, h => h.IsCri != h.IsBlock);
            hero.stat.FinalDict[ModType.criRate]._val = 0;
            // With a crit rate of 0, none of 300 hits crits.
            Assert.DoesNotContain(Enumerable.Range(0, 300).Select(i => CalculateUtil.CalculateDamage(hero, monster)), h => h.IsCri);
        }
    }

    // ---- chapters: clearing, choosing on the map, the review prompt ----------------------------------

    [Fact]
    public void ClearingChapterOneOpensChapterTwoAndAsksForAReviewThatOpensTheStore()
    {
        using (var game = Game.Started())
        {
            BossNearlyBeaten(game);
            // Waits until the chapter-1 ending story shows.
            game.RunUntil(() => Battle.chatDir.transform.Find("Chat_1_10_End").gameObject.activeSelf);
            Fighting(game);

            Assert.Equal("2-1", Indicator);
            Assert.Equal(2, Data.GetLastClearChapterID());
            Assert.Equal(2, Data.GetPlayChapterId());
            Assert.Equal(0, Data.FailedBossChapterID);
            // The clear records the ending of story 10.
            Assert.True(Data.storyDict[10].Ending);
            Assert.Null(Data.GetNewAlram(NewAlarmType.ChapterOpen));    // entered, so no longer new
            Assert.Equal("Enjoying Shadow Hunter?", OkCancel.titleLabel.text);
            // Ok on the review prompt opens the store page, which shows in the console output.
            Assert.Contains("OpenURL market://details?id=com.example.shadowhunter", Printed(OkCancel.OnClickOk));
        }
    }

    [Fact]
    public void TheReviewPromptIsAskedOnlyOnce()
    {
        using (var game = Game.Started())
        {
            // Marked as already shown, so clearing the chapter asks nothing.
            Client.PlayerPref.Set("ShowReview", true);
            BossNearlyBeaten(game);
            game.RunUntil(() => Indicator == "2-1");

            Assert.Null(OkCancel);
        }
    }

    [Fact]
    public void AChapterClearedBeforeStartsOverAfterItsBoss()
    {
        using (var game = Game.Started())
        {
            // With chapter 2 already cleared, beating chapter 1's boss starts chapter 1 over at
            // 1-1 and asks no review.
            Data.SetLastClearChapter(2);
            BossNearlyBeaten(game);
            game.RunUntil(() => Indicator == "1-1" && Battle.state == BattleState.Battle);

            Assert.Equal(1, Data.GetPlayChapterId());
            Assert.Equal(2, Data.GetLastClearChapterID());
            Assert.Null(OkCancel);
        }
    }

    [Fact]
    public void TheMapListsTheChaptersOfADifficultyAndAnOpenOneCanBeChosen()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            Data.SetLastClearChapter(2);
            Ui<StageIndicatorUI>(UIType.StageIndicator).OnClickIndicator();
            var map = Ui<MapSelectUI>(UIType.MapSelect);
            // Difficulty 0 lists its two chapters.
            Assert.Equal(new[] { "Goblin Woods", "Wolf Plains" }, UnityEngine.Object.FindObjectsOfType<MapSelectListUI>().Select(i => i.nameLabel.text));

            map.difficultyBtnList[1].OnClickButton();
            game.Run(0.1f);
            var locked = Game.Get<MapSelectListUI>();
            Assert.Equal("Haunted Crypt", locked.nameLabel.text);
            Assert.True(locked.lockObj.activeSelf);
            // Difficulty 1's first chapter is locked, and its button is disabled.
            Assert.False(locked.btn.enabled);

            map.difficultyBtnList[0].OnClickButton();
            game.Run(0.1f);
            UnityEngine.Object.FindObjectsOfType<MapSelectListUI>().First(i => i.nameLabel.text == "Wolf Plains").OnClickItem();
            // Choosing an open chapter closes the map, and the choice is saved to the account.
            Assert.False(StageUI.IsShowUI(UIType.MapSelect));
            Fighting(game);

            Assert.Equal("2-1", Indicator);
            Assert.Equal(2, Client.PlayerPref.LoadClassPref<ClientStructure.AccountInfo>("AccountInfo").LastPlayChapter);
        }
    }

    [Fact]
    public void ChoosingAnotherChapterForgetsTheLostBossButTheSameChapterKeepsIt()
    {
        using (var game = Game.Started())
        {
            Fighting(game);
            Data.SetLastClearChapter(2);
            Data.FailedBossChapterID = 1;

            // Choosing the lost boss's own chapter keeps it; another chapter clears it.
            StageUI.OnClickChangeChapter(1);
            Assert.Equal(1, Data.FailedBossChapterID);
            StageUI.OnClickChangeChapter(2);
            Assert.Equal(0, Data.FailedBossChapterID);
        }
    }

    // ---- the back key ---------------------------------------------------------------------------------

    [Fact]
    public void TheBackKeyClosesTheTopScreenAndThenOffersTheExitAd()
    {
        using (var game = Game.Started())
        {
            var menu = Game.Get<MainMenuUI>();
            // The toggle is set as ShopTests.Tap does, because the menu handler reads
            // UIToggle.current.
            UIToggle.current = menu.GetComponentsInChildren<UIToggle>(true).First(t => t.name == "CharacterInfoButton");
            UIToggle.current.value = true;
            menu.OnClickMainMenu();
            Assert.True(StageUI.IsShowUI(UIType.PlayerInfo));

            // The first back press only closes the player info screen, with no exit ad.
            Assert.DoesNotContain("exit ad", Printed(() => PressBack(game)));
            Assert.False(StageUI.IsShowUI(UIType.PlayerInfo));

            // With nothing left open, the back key shows the exit ad, with no popup and no quit.
            Assert.Contains("BC21ADLib: exit ad", Printed(() => PressBack(game)));
            Assert.Null(OkCancel);
            Assert.False(Engine.QuitRequested);
        }
    }

    [Fact]
    public void TheBackKeyClosesTheNewestPopupAndSkipsOnesClosedByTheirButtons()
    {
        using (var game = Game.Started())
        {
            PopupManager.Instance.ShowOkCancelPopup("First", "", null);
            PopupManager.Instance.ShowOkCancelPopup("Second", "", null);
            PressBack(game);
            // The newest popup closes first, leaving First.
            Assert.Equal("First", OkCancel.titleLabel.text);

            PopupManager.Instance.ShowOkCancelPopup("Third", "", null).OnClickCancel();
            game.Run(0.1f);
            // Third was closed by its own button, so this press closes First and no popup is left.
            PressBack(game);
            Assert.Null(OkCancel);
        }
    }

    [Fact]
    public void WithoutAdsTheBackKeyAsksBeforeQuitting()
    {
        using (var game = Game.Started())
        {
            Data.GetAccountInfo().IsRemoveAd = true;
            // Without ads the back key asks before quitting instead of showing the exit ad.
            PressBack(game);
            Assert.Equal("Exit", OkCancel.titleLabel.text);
            Assert.Equal("Quit the game?", OkCancel.descLabel.text);

            PressBack(game);
            // A second press closes the exit prompt without quitting.
            Assert.Null(OkCancel);
            Assert.False(Engine.QuitRequested);

            PressBack(game);
            // The prompt's private onOk callback is read through reflection so the quit handler
            // can be checked without being called.
            var ok = (Action)typeof(PopupOkCancelUI).GetField("onOk", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(OkCancel);
            Assert.Equal("OnClickExit", ok.Method.Name);     // Application.Quit: not called here, it would end every later test
        }
    }
}
