/*
 * Tests the PvP arena against five dummy players that the dummy tool writes to the server file.
 * WithOpponents starts such a game with the hero at level 29, and OpenLobby taps the PvP button.
 * Fight and ExitToLobby go through the PvP battle scene and back to the stage with the lobby open.
 * Info and Rank read the saved Parse rows for a user id, which lets the tests check what a fight
 * or claim wrote. ClockAhead moves the time manager's server time forward for the daily reward and
 * ticket tests.
 */
using System;
using System.Linq;
using System.Reflection;
using DbStructure;
using Parse;
using UnityEngine;
using Xunit;

public class PvpTests
{
    // The dummy-opponent tool run on the test's server file (a Play session of its own), then the start and
    // hero level 29: PvP opens at 5, and at 29 the hero beats the lowest-ranked dummy however the rolls go
    // (which dummies are listed and how a fight goes are left to the rolls).
    static Game WithOpponents()
    {
        var game = Game.WithDummies();
        // Adds 28 levels, and the lobby test then sees the hero saved at level 29.
        GameDataManager.Instance.AddLevel(28);
        return game;
    }

    static PvpMainUI OpenLobby(Game _game)
    {
        Game.Get<FuncButtonsUI>().OnClickPvp();
        // Three seconds of frames let the lobby finish loading its server data before it is read.
        _game.Run(3);
        return Ui<PvpMainUI>(UIType.PvpMain);
    }

    static T Ui<T>(UIType _type) where T : Component
    {
        // Looked up by UI type through StageUIManger rather than by a scene search.
        return StageUIManger.Instance.GetUI<T>(_type);
    }

    static PvpUserListInfoUI LastRow()
    {
        // Rows are in rank order, as the lobby test asserts, so the last one is the lowest-ranked
        // listed dummy.
        return Ui<PvpMainUI>(UIType.PvpMain).targetListObjList.Last();
    }


    static bool InBattle()
    {
        var battle = Game.Get<BattlePvpManager>();
        // False until the battle scene has created its manager and reached the Battle state.
        return battle != null && battle.state == ClientEnum.BattleState.Battle;
    }

    static bool ResultShown()
    {
        // Both must hold: the PvP battle scene is current and its result window is active in the
        // hierarchy.
        return SceneLoadManager.Instance.curScene == Scene.PvpBattle && Ui<PvpResultUI>(UIType.PvpResult).gameObject.activeInHierarchy;
    }

    // Fights the lowest-ranked listed opponent (a win), then goes back to the lobby.
    static void Fight(Game _game)
    {
        LastRow().OnClickFightBtn();
        _game.RunUntil(ResultShown);
        ExitToLobby(_game);
    }

    static void ExitToLobby(Game _game)
    {
        Ui<PvpResultUI>(UIType.PvpResult).OnClickExit();
        // Waits for the stage scene with the lobby open again, then runs three more seconds as
        // OpenLobby does.
        _game.RunUntil(() => SceneLoadManager.Instance.curScene == Scene.StageBattle && StageUIManger.Instance.IsShowUI(UIType.PvpMain));
        _game.Run(3);
    }

    static void Tab(PvpRankingUI _ui, string _name)
    {
        // Includes inactive toggles and picks the tab by its object name.
        var tab = _ui.GetComponentsInChildren<UIToggle>(true).First(t => t.name == _name);
        tab.value = true;
        // OnChangeTap is called with UIToggle.current set to the chosen tab, and current is
        // cleared afterwards so no later handler sees it.
        UIToggle.current = tab;
        _ui.OnChangeTap();
        UIToggle.current = null;
    }

    // Three parts of set 1 on the hero, as if their set rolls had come up.
    static void WearSet()
    {
        var naming = TableData.Instance.FindItemNamingGradeForDifficulty(ClientEnum.GradeType.Normal);
        foreach (int id in new[] { 1001, 1002, 1003 })
        {
            var item = GameDataManager.Instance.CreateNewEquipItem(id, null, naming, ClientEnum.GradeType.None, 1, false);
            // Every part gets set id 1 after creation, whatever it was made with.
            item.SetId = 1;
            GameDataManager.Instance.EquippedChange(item.SerialID);
        }
    }

    static PopupOkCancelUI GiveUpPopup()
    {
        // Single makes the test fail unless exactly one open popup has the Give Up title.
        return UnityEngine.Object.FindObjectsOfType<PopupOkCancelUI>().Single(p => p.titleLabel.text == "Give Up");
    }

    static string Me { get { return ParseUser.CurrentUser.ObjectId; } }

    static DbPvpUserInfo Info(string _userId)
    {
        // Blocks on the async query and takes the first row whose UserID matches.
        return new ParseQuery<DbPvpUserInfo>().WhereEqualTo("UserID", _userId).FirstAsync().Result;
    }

    static int Rank(string _userId)
    {
        return new ParseQuery<DbRanking>().WhereEqualTo("UserID", _userId).FirstAsync().Result.Rank;
    }


    // What the time server would answer once the clock has moved on by _span.
    static void ClockAhead(TimeSpan _span)
    {
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        // Both private fields are set together: server time jumps ahead of the current Now by
        // _span, and local time is read afresh.
        typeof(TimeManager).GetField("mServerTime", flags).SetValue(TimeManager.Instance, TimeManager.Instance.Now + _span);
        typeof(TimeManager).GetField("mLocalTime", flags).SetValue(TimeManager.Instance, DateTime.Now);
    }

    [Fact]
    public void TheDummyToolSavesEachTableRowAsAPlayerWithItsRank()
    {
        // A bare Game without Start, so the tool scene runs without logging in.
        using (var game = new Game())
        {
            Engine.LoadScene("CreateDummy");
            Engine.Frame();
            var tool = Game.Get<CreateDummyScene>();
            // The tool reports five rows loaded from its table.
            Assert.Equal("DummyDict Count = 5", tool.text.text);

            tool.OnClickStart();
            game.Run(1);
            // Dummy1 to Dummy5 are saved with ranks 1 to 5, in order.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Enumerable.Range(1, 5).Select(i => Rank("Dummy" + i)));
            var kael = Info("Dummy1");
            Assert.Equal("Kael", kael.Name);
            Assert.Equal(20, kael.Level);
            Assert.Equal(Enumerable.Repeat(5, 8), JsonFx.Json.JsonReader.Deserialize<JsonStructure.JEquipment[]>(kael.ItemData).Select(e => e.ti));   // the row's tier grades
            // The top-ranked dummy carries more fight power than the lowest.
            Assert.True(kael.FightPower > Info("Dummy5").FightPower);
        }
    }

    [Fact]
    public void OpeningTheLobbyRegistersThePlayerAndListsOpponentsFromTheRankWindows()
    {
        using (var game = WithOpponents())
        {
            var lobby = OpenLobby(game);
            Assert.True(StageUIManger.Instance.IsShowUI(UIType.PvpMain));
            // Opening the lobby saves the player below the five dummies, at rank 6.
            Assert.Equal(6, Rank(Me));
            Assert.Equal(29, Info(Me).Level);
            Assert.Equal("6", lobby.rankLabel.text);
            // Rank 6 out of 6 players shows as 100.00%.
            Assert.Equal("100.00%", lobby.rankPercentLabel.text);
            Assert.Equal("Reward List", lobby.rewardBtnLabel.text);
            // A new player starts with five tickets shown.
            Assert.Equal(5, lobby.TicketIconList.Count(t => t.gameObject.activeSelf));
            // three or more of the five better-ranked dummies, in rank order
            var listed = lobby.targetListObjList.Select(r => r.rankLabel.text).ToList();
            Assert.InRange(listed.Count, 3, 5);
            // Intersect keeps the order of the full rank list, so equality means the listed ranks
            // are distinct and ascending.
            Assert.Equal(new[] { "Rank 1", "Rank 2", "Rank 3", "Rank 4", "Rank 5" }.Intersect(listed), listed);

            GameDataManager.Instance.AddLevel(1);
            lobby.OnClickClose();
            lobby = OpenLobby(game);
            // Reopening the lobby saved the level raised to 30.
            Assert.Equal(30, Info(Me).Level);         // the changed profile is saved again
            Assert.Equal(listed, lobby.targetListObjList.Select(r => r.rankLabel.text));   // kept until the refresh time
        }
    }

    [Fact]
    public void InspectingAnOpponentRebuildsItsEquipmentAndStatsFromTheServer()
    {
        using (var game = WithOpponents())
        {
            // The first row is the best-ranked listed opponent.
            var row = OpenLobby(game).targetListObjList[0];
            row.OnClickShowDetailBtn();
            game.Run(1);
            var ui = Ui<PvpUserInfoUI>(UIType.PvpUserInfo);
            Assert.True(ui.gameObject.activeInHierarchy);
            Assert.Equal(row.playerNameLabel.text, ui.nameLabel.text);
            // The one opponent whose detail data was loaded by the inspection.
            var shown = PvpDataManager.Instance.TargetUserDict.Values.First(u => u.IsDetailData);
            // The opponent is rebuilt with eight equipped items.
            Assert.Equal(8, shown.EquippedItemDict.Count);
            var saved = JsonFx.Json.JsonReader.Deserialize<JsonStructure.JEquipment[]>(Info(shown.UserID).ItemData);
            int atk = (int)ClientEnum.ModType.atk;
            // Attack summed from the saved JSON, over each item's main option and its attack
            // sub-options.
            double savedAtk = saved.Sum(e => (e.main.t == atk ? e.main.v : 0) + e.sub.Where(o => o.t == atk).Sum(o => o.v));
            // The rebuilt item attack equals that sum to three decimal places.
            Assert.Equal(savedAtk, shown.Stat.ItemDict[ClientEnum.ModType.atk]._val, 3);
            var atkRow = ui.detailInfoUI.GetComponentsInChildren<StatUI>(true).First(r => r.type == ClientEnum.ModType.atk);
            // The detail row shows the final attack, which is read from FinalDict rather than from
            // the item sum.
            Assert.Equal(Client.Util.GetValueString(shown.Stat.FinalDict[ClientEnum.ModType.atk]), atkRow.valueLabel.text);
        }
    }

    [Fact]
    public void WinningAgainstABetterRankedOpponentSwapsRanksAndShowsTheResult()
    {
        using (var game = WithOpponents())
        {
            OpenLobby(game);
            int honor = GameDataManager.Instance.HonorPoint;
            var row = LastRow();
            // The rank number is parsed from a label of the form "Rank N".
            int rank = int.Parse(row.rankLabel.text.Substring("Rank ".Length));
            string name = row.playerNameLabel.text;
            row.OnClickFightBtn();
            game.RunUntil(() => SceneLoadManager.Instance.curScene == Scene.PvpBattle);
            Assert.Equal(Scene.PvpBattle, SceneLoadManager.Instance.curScene);
            // Starting the fight spent one of the five tickets.
            Assert.Equal(4, PvpDataManager.Instance.PvpData.TicketCount);
            string target = PvpDataManager.Instance.TargetInfo.UserID;

            game.RunUntil(ResultShown);
            var result = Ui<PvpResultUI>(UIType.PvpResult);
            Assert.True(result.gameObject.activeInHierarchy);
            Assert.Equal(rank.ToString(), result.rankLabel.text);
            // A win against a better rank swaps the two: the player takes that rank and the
            // opponent drops to 6.
            Assert.Equal(rank, Rank(Me));
            Assert.Equal(6, Rank(target));
            // A win gives 10 battle points, one win and 3 honor.
            Assert.Equal(10, Info(Me).BattlePoint);
            Assert.Equal(1, Info(Me).WinCount);
            Assert.Equal(honor + 3, GameDataManager.Instance.HonorPoint);
            // The result's info button shows the opponent who was fought.
            result.OnClickShowInfo();
            Assert.Equal(name, Ui<PvpUserInfoUI>(UIType.PvpUserInfo).nameLabel.text);

            ExitToLobby(game);
            Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);
            Assert.True(StageUIManger.Instance.IsShowUI(UIType.PvpMain));
            Assert.Equal(rank.ToString(), Ui<PvpMainUI>(UIType.PvpMain).rankLabel.text);
        }
    }

    [Fact]
    public void FightingAnInspectedOpponentFightsThatOpponent()
    {
        using (var game = WithOpponents())
        {
            var row = OpenLobby(game).targetListObjList[0];
            string name = row.playerNameLabel.text;
            row.OnClickShowDetailBtn();
            game.Run(1);
            Ui<PvpUserInfoUI>(UIType.PvpUserInfo).OnClickClose();
            row.OnClickFightBtn();
            game.RunUntil(InBattle);
            var target = Game.Get<BattlePvpManager>().target.stat;
            // The row's name label has the form "Lv.{level} {name}", built here from the battle
            // target's stats.
            Assert.Equal(name, "Lv." + target.Level + " " + target.Name);
        }
    }

    [Fact]
    public void GivingUpFromThePauseLosesAndResumingGoesOn()
    {
        using (var game = WithOpponents())
        {
            OpenLobby(game);
            // One win first, so that rank and honor are read after it.
            Fight(game);
            int honor = GameDataManager.Instance.HonorPoint;
            int rank = Rank(Me);
            LastRow().OnClickFightBtn();
            game.RunUntil(InBattle);

            // Give Up pauses the fight: the timer text stays the same over two seconds.
            Game.Get<FuncButtonsUI>().OnClickGiveUp();
            var timer = Ui<PvpBattleUI>(UIType.PvpBattle).timerLabel;
            string paused = timer.text;
            game.Run(2);
            Assert.Equal(paused, timer.text);
            GiveUpPopup().OnClickCancel();
            game.Run(0.2f);
            // Cancel resumes, and the timer moves again within 0.2 seconds.
            Assert.NotEqual(paused, timer.text);

            Game.Get<FuncButtonsUI>().OnClickGiveUp();
            GiveUpPopup().OnClickOk();
            game.RunUntil(ResultShown);
            Assert.True(ResultShown());
            // 15 is the 10 from the earlier win plus 5 for this loss.
            Assert.Equal(15, Info(Me).BattlePoint);
            // WinCount falls from the 1 earned by the win to 0 after the loss.
            Assert.Equal(0, Info(Me).WinCount);
            Assert.Equal(rank, Rank(Me));
            // The rank stays the same and the loss gives 1 honor.
            Assert.Equal(honor + 1, GameDataManager.Instance.HonorPoint);
        }
    }

    [Fact]
    public void WhenTimeRunsOutTheFightIsLostOnceThoughTheOpponentFallsDuringTheDelay()
    {
        using (var game = WithOpponents())
        {
            OpenLobby(game);
            int rank = Rank(Me);
            LastRow().OnClickFightBtn();
            game.RunUntil(InBattle);
            var battle = Game.Get<BattlePvpManager>();
            // Zeroing the private elapsedTime field makes the next frame end the fight on time.
            typeof(BattlePvpManager).GetField("elapsedTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(battle, TimeSpan.Zero);
            game.Run(0.1f);
            Assert.Equal(ClientEnum.BattleState.TimeOver, battle.state);
            // The opponent is killed after time ran out, during the result delay.
            battle.target.TakeDamage(new ClientStructure.DamageInfo { Actor = battle.player, Target = battle.target, Damage = 1000000 });

            game.RunUntil(ResultShown);
            game.Run(3);
            // The result still shows a loss, and 5 battle points from zero show it was counted
            // once.
            Assert.Equal("battle_p8_lose", Ui<PvpResultUI>(UIType.PvpResult).titleSprite.spriteName);
            Assert.Equal(5, Info(Me).BattlePoint);
            Assert.Equal(rank, Rank(Me));
        }
    }

    [Fact]
    public void TheRankingListsTheTopPlayersWhoseSetsShowAndTheGradeTable()
    {
        using (var game = WithOpponents())
        {
            // The set is worn before the lobby opens, so the saved profile carries it.
            WearSet();
            OpenLobby(game).OnClickRankingBtn();
            var ranking = Ui<PvpRankingUI>(UIType.PvpRanking);
            Tab(ranking, "Tap_Ranking");
            game.Run(1);
            // The five dummies by rank, then the player at level 29 with an empty name after the
            // space.
            Assert.Equal(new[] { "Lv.20 Kael", "Lv.15 Mira", "Lv.10 Dorn", "Lv.5 Lia", "Lv.1 Brom", "Lv.29 " }, ranking.uiList.Select(r => r.nameLabel.text));

            ranking.uiList[5].OnClickShowDetailInfo();
            game.Run(1);
            var ui = Ui<PvpUserInfoUI>(UIType.PvpUserInfo);
            Assert.Equal("Lv.29 ", ui.nameLabel.text);
            // Three parts of set 1 give the player an entry for set 1 alone.
            Assert.Equal(new[] { 1 }, PvpDataManager.Instance.GetRankUserData(Me).Stat.SetItemDict.Keys);
            ui.OnClickSetItemInfo();
            Assert.Equal("Warrior's Set", ui.setItemInfoUI.GetComponentsInChildren<SetItemDetailInfoUI>().Single().nameLabel.text);

            Tab(ranking, "Tap_Grade");
            // The grade tab clears the player list and shows the six grades.
            Assert.Empty(ranking.uiList);
            Assert.Equal(new[] { "Bronze", "Silver", "Gold", "Diamond", "Master", "Champion" }, ranking.gradeUiList.Select(g => g.nameLabel.text));
        }
    }

    [Fact]
    public void TheDailyRewardIsClaimedOnceTheNextDayByGradeAndBlocksFightsUntilThen()
    {
        using (var game = WithOpponents())
        {
            OpenLobby(game);
            // One win leaves the player with 10 battle points, which sets the grade for the
            // reward.
            Fight(game);
            Assert.Equal(10, Info(Me).BattlePoint);
            Ui<PvpMainUI>(UIType.PvpMain).OnClickClose();

            // A day later the lobby offers to claim the reward.
            ClockAhead(TimeSpan.FromDays(1));
            var lobby = OpenLobby(game);
            Assert.Equal("Claim", lobby.rewardBtnLabel.text);
            int tickets = PvpDataManager.Instance.PvpData.TicketCount;
            // Fighting before claiming stays on the stage scene, toasts and spends no ticket.
            LastRow().OnClickFightBtn();
            game.Run(2);
            Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);
            Assert.Contains("Claim your ranking reward first.", Game.Toasts());
            Assert.Equal(tickets, PvpDataManager.Instance.PvpData.TicketCount);

            int cash = GameDataManager.Instance.GetCurCash();
            int honor = GameDataManager.Instance.HonorPoint;
            lobby.OnClickRewardListBtn();
            Assert.True(lobby.rewardReceiveUI.gameObject.activeInHierarchy);
            lobby.rewardReceiveUI.OnClickOkBtn();
            game.Run(1);
            Assert.Equal(cash + 5, GameDataManager.Instance.GetCurCash());       // Bronze: under 20 battle points
            Assert.Equal(honor + 5, GameDataManager.Instance.HonorPoint);
            Assert.Contains("Reward received!", Game.Toasts());
            // The claim saves today's date, so the button returns to Reward List.
            Assert.Equal(TimeManager.Instance.ToDay, Info(Me).SaveDateTime.Date);

            lobby.OnClickClose();
            lobby = OpenLobby(game);
            Assert.Equal("Reward List", lobby.rewardBtnLabel.text);
            lobby.OnClickRewardListBtn();
            // Once claimed, the button opens the reward table and pays nothing more.
            Assert.True(StageUIManger.Instance.IsShowUI(UIType.PvpReward));
            Assert.Equal(cash + 5, GameDataManager.Instance.GetCurCash());
        }
    }

    [Fact]
    public void PvpIsLockedBeforeTheBattleTutorialLevel()
    {
        using (var game = Game.Started())
        {
            Game.Get<FuncButtonsUI>().OnClickPvp();
            // Below level 5 the button only toasts and opens no lobby.
            Assert.Contains("Unlocks at hero level 5.", Game.Toasts());
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.PvpMain));
        }
    }

    [Fact]
    public void WithoutATicketNoFightStartsUntilOneRegenerates()
    {
        using (var game = WithOpponents())
        {
            var lobby = OpenLobby(game);
            // UseTicket turns false once no ticket is left, so the loop spends all of them.
            while (PvpDataManager.Instance.UseTicket()) { }
            LastRow().OnClickFightBtn();
            game.Run(2);
            Assert.Equal(Scene.StageBattle, SceneLoadManager.Instance.curScene);
            Assert.Contains("Not enough battle tickets.", Game.Toasts());

            // Moves the clock by one ticket regeneration period.
            ClockAhead(TimeSpan.FromSeconds(g_Arg.battleTicketGainTime));
            // A little over a second of frames lets the ticket count and its icons catch up with
            // the moved clock.
            game.Run(1.1f);
            Assert.Equal(1, PvpDataManager.Instance.PvpData.TicketCount);
            Assert.Equal(1, lobby.TicketIconList.Count(t => t.gameObject.activeSelf));
            LastRow().OnClickFightBtn();
            game.RunUntil(() => SceneLoadManager.Instance.curScene == Scene.PvpBattle);
            Assert.Equal(Scene.PvpBattle, SceneLoadManager.Instance.curScene);
        }
    }
}
