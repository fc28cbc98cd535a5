using UnityEngine;
using System.Collections.Generic;
using ClientStructure;
using Table;
using Client;

/// <summary>
/// Manage the data of a Battle.
/// </summary>
public class BattleDataManager : SingletonLocal<BattleDataManager>
{
    public Table.tbl_Stage curStageTbl;                      ///< Target Stage table data
    public Table.tbl_Chapter curChapterTbl;                  ///< Target Chapter table data
    public Table.tbl_ItemNamingGrade curItemNamingGradeTbl;  ///< Equipment Naming Grade table data

    public StatBase playerStat;         ///< Player Stat
    public StatBase monsterStat;        ///< Monster Stat
    public NextMonsterInfo nextMonsterInfo;   ///< Next Monster Info

    private BattleStageManager battleManager;

    /// <summary>
    /// Get or Set ID of Chapter.
    /// </summary>
    public int CurChapterID
    {
        // The getter and setter use different GameDataManager calls. The getter returns the play
        // chapter, while the setter calls SetLastClearChapter, so a set value need not read back.
        get
        {
            return SingletonLocal<GameDataManager>.Instance.GetPlayChapterId();
        }
        set
        {
            SingletonLocal<GameDataManager>.Instance.SetLastClearChapter(value);
        }
    }

    /// <summary>
    /// Get or Set the stage index of Chapter.
    /// </summary>
    public int CurStageIndex
    {
        get
        {
            return SingletonLocal<GameDataManager>.Instance.GetPlayStageIndex();
        }
        set
        {
            SingletonLocal<GameDataManager>.Instance.SetPlayStageIndex(value);
        }
    }
    public bool IsLevelUp;  ///< Set when the player levels up in a battle.

    /// <summary>
    /// 1-based count of monsters within the current stage; a stage has 10 monsters.
    /// </summary>
    public int CurMonsterCount = 1; ///< Current Monster count in a Battle

    public ClientEnum.GradeType CurDifficulty = ClientEnum.GradeType.Normal;    ///< Target Difficulty value

    /// <summary>
    /// Init Battle data.
    /// </summary>
    /// <param name="_mgr">battle stage ref.</param>
    public void Init(BattleStageManager _mgr)
    {
        battleManager = _mgr;

        UpdateData();
        CreateNextMonsterInfo();
    }

    /// <summary>
    /// Method of Updating Battle data.
    /// </summary>
    private void UpdateData()
    {
        // If no row matches, the previous tables and difficulty stay in place.
        tbl_Stage _stageData = SingletonLocal<TableData>.Instance.FindChapterInStage(CurChapterID, CurStageIndex);

        if (_stageData == null) return;

        CurChapterID = _stageData.chapter;

        tbl_Chapter _chapterData = SingletonLocal<TableData>.Instance.FindChapter(_stageData.chapter);

        curStageTbl = _stageData;
        curChapterTbl = _chapterData;
        // Difficulty comes from the stage row and overrides whatever ChangeDifficulty set.
        CurDifficulty = (ClientEnum.GradeType)_stageData.difficulty;
        curItemNamingGradeTbl = SingletonLocal<TableData>.Instance.FindItemNamingGradeForDifficulty(CurDifficulty);

    }

    /// <summary>
    /// Method of GameOver in Battle.
    /// </summary>
    public void GameOver()
    {
        // Checked before CreateNextMonsterInfo below replaces nextMonsterInfo. Dying at the boss
        // records the chapter for GoBoss.
        if (nextMonsterInfo.Type == ClientEnum.CharacterType.MonsterBoss)
        {
            SingletonLocal<GameDataManager>.Instance.FailedBossChapterID = curChapterTbl.id;
            SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
        }
        // Defeat restarts at stage 1, monster 1 of the current chapter.
        CurStageIndex = 1;
        CurMonsterCount = 1;

        UpdateData();
        CreateNextMonsterInfo();
    }

    /// <summary>
    /// Method of Changing Chapter.
    /// </summary>
    /// <param name="_id">Id of Chapter</param>
    public void ChangeChapter(int _id)
    {
        CurChapterID = _id;
        CurStageIndex = 1;

        SingletonLocal<GameDataManager>.Instance.SetLastPlayChapter(_id);

        UpdateData();

        CreateNextMonsterInfo();

        // The failed-boss marker is kept only when switching to that same chapter.
        if (SingletonLocal<GameDataManager>.Instance.FailedBossChapterID != _id)
        {
            SingletonLocal<GameDataManager>.Instance.FailedBossChapterID = 0;
            SingletonLocal<GameDataManager>.Instance.SaveAccountInfo();
        }
    }

    /// <summary>
    /// Method of Moving specific stage.
    /// </summary>
    /// <param name="_id">Id of Chapter</param>
    public void GoBoss(int _id)
    {
        // The chapter comes from FailedBossChapterID. Stage 10 with monster 10 makes
        // CreateNextMonsterInfo pick the boss.
        CurChapterID = SingletonLocal<GameDataManager>.Instance.FailedBossChapterID;
        CurStageIndex = 10;
        CurMonsterCount = 10;

        UpdateData();

        CreateNextMonsterInfo();
    }

    /// <summary>
    /// Method of Changing Difficulty.
    /// </summary>
    /// <param name="_difficulty">Type of changing Difficulty</param>
    public void ChangeDifficulty(ClientEnum.GradeType _difficulty)
    {
        if (CurDifficulty == _difficulty) return;

        // Lasts only until the next UpdateData, which reloads the difficulty from the stage row.
        CurDifficulty = _difficulty;
    }

    /// <summary>
    /// Start NextStage.
    /// </summary>
    /// <returns>Type of Battle State after start</returns>
    public ClientEnum.BattleState NextStage()
    {
        // KillMonster increments the count after every kill, so only after the 10th kill (count
        // 11) does the stage advance and the count return to 1.
        if (CurMonsterCount <= 10)
            return ClientEnum.BattleState.Battle;
        else
            CurMonsterCount = 1;

        //check chapter progress
        int _targetID = curStageTbl.id + 1;
        tbl_Stage _stageData = SingletonLocal<TableData>.Instance.FindStage(_targetID);

        if (_stageData != null) //Next Stage start
        {
            // A row from another chapter means the current chapter's last stage was cleared.
            if (_stageData.chapter != CurChapterID)     //Check Stage Data in Chapter Data
            {
                // When SetLastClearChapter returns false, the current chapter is replayed from
                // stage 1 instead.
                if (SingletonLocal<GameDataManager>.Instance.SetLastClearChapter(_stageData.chapter))
                {
                    SingletonLocal<GameDataManager>.Instance.InsertNewAlram(ClientEnum.NewAlarmType.ChapterOpen, _stageData.chapter);  // update new chapter alarm.
                    curStageTbl = _stageData;
                    tbl_Chapter chapterData = SingletonLocal<TableData>.Instance.FindChapter(_stageData.chapter);
                    if (chapterData != null)
                    {
                        curChapterTbl = chapterData;

                        SingletonLocal<GameDataManager>.Instance.SetLastPlayChapter(curStageTbl.chapter);
                    }

                    //Review Popup
                    if (CurChapterID == 2)
                    {
                        // The stored flag limits the review prompt to once per PlayerPref store.
                        bool existReview = PlayerPref.GetBool("ShowReview");
                        if (!existReview)
                        {
                            PlayerPref.Set("ShowReview", true);  // after this. never appear.
                            string reviewMessage = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(ClientEnum.Language.REVIEW_MESSAGE), SingletonLocal<GameDataManager>.Instance.NickName);
                            SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(SingletonLocal<LanguageManager>.Instance.GetStr(ClientEnum.Language.REVIEW_TITLE), reviewMessage, OnClickPopupReview);
                        }
                    }

                    CurStageIndex = 1;
                }
                else
                {
                    curChapterTbl = SingletonLocal<TableData>.Instance.FindChapter(curStageTbl.chapter);
                    CurChapterID = curStageTbl.chapter;
                    curStageTbl = SingletonLocal<TableData>.Instance.FindChapterInStage(curStageTbl.chapter, 1);
                    CurStageIndex = 1;
                }
                CurStageIndex = 1;

                return ClientEnum.BattleState.Ready;
            }
            else
            {
                // The stage index never exceeds 10.
                if (CurStageIndex + 1 > 10)
                {
                    return ClientEnum.BattleState.Ready; // popup.
                }
                else
                {
                    CurStageIndex += 1;
                    curStageTbl = _stageData;

                    return ClientEnum.BattleState.Ready;
                }
            }
        }
        else
        {
            // With no next stage row, the current chapter restarts from stage 1.
            curChapterTbl = SingletonLocal<TableData>.Instance.FindChapter(curStageTbl.chapter);
            CurChapterID = curStageTbl.chapter;
            curStageTbl = SingletonLocal<TableData>.Instance.FindChapterInStage(curStageTbl.chapter, 1);
            CurStageIndex = 1;
            CurMonsterCount = 1;

            return ClientEnum.BattleState.Ready; //Ready State.
        }
    }

    /// <summary>
    /// Show a Review popup.
    /// </summary>
    public void OnClickPopupReview()
    {
        SingletonLocal<GameManager>.Instance.OpenReviewPage();  // Review Popup btn event
    }

    /// <summary>
    /// Method of creating Next monster infomation.
    /// </summary>
    private void CreateNextMonsterInfo()
    {
        nextMonsterInfo = new NextMonsterInfo();
        nextMonsterInfo.Type = ClientEnum.CharacterType.MonsterNormal;

        // Monster 10 of a stage is an elite, and on stage 10 it is the boss. Monsters 1–9 are
        // normal.
        if (CurMonsterCount == 10)
        {
            nextMonsterInfo.Type = ClientEnum.CharacterType.MonsterElite;
            if (CurStageIndex == 10)
            {
                nextMonsterInfo.Type = ClientEnum.CharacterType.MonsterBoss;
            }
        }

        if (nextMonsterInfo.Type == ClientEnum.CharacterType.MonsterBoss)
        {
            nextMonsterInfo.Id = curChapterTbl.bossImgName;
        }
        else
        {
            List<int> _tempList = new List<int>();

            _tempList.Add(curChapterTbl.monster1ImgName);
            _tempList.Add(curChapterTbl.monster2ImgName);
            _tempList.Add(curChapterTbl.monster3ImgName);
            // The int overload of Random.Range excludes the max, so each of the three ids is
            // equally likely.
            nextMonsterInfo.Id = _tempList[Random.Range(0, _tempList.Count)];
        }

        // Every id picked above must have a monster basic row.
        Table.tbl_MonsterBasic t = SingletonLocal<TableData>.Instance.FindMonsterBasic(nextMonsterInfo.Id);

        nextMonsterInfo.prefabName = t.monsterImgName;
    }

    /// <summary>
    /// Get the infomation of Next monster by Monster info set.
    /// </summary>
    /// <returns></returns>
    public NextMonsterInfo GetNextMonsterInfo()
    {
        return nextMonsterInfo;
    }

    /// <summary>
    /// Set the stat of player.
    /// </summary>
    /// <param name="_stat">Ref. Stat info.</param>
    public void SetPlayerStat(ref StatBase _stat)
    {
        playerStat = _stat;
        playerStat.UpdateSetItemDict();
    }

    /// <summary>
    /// Set the stat of monster.
    /// </summary>
    /// <param name="_stat">Ref. Stat info.</param>
    public void SetMonsterStat(ref StatBase _stat)
    {
        monsterStat = _stat;
    }

    /// <summary>
    /// Method of Updating the stat of player.
    /// </summary>
    public void UpdatePlayerStat()
    {
        battleManager.player.InitStat(false);
    }

    /// <summary>
    /// Method of Updating the stat of LevelUp player.
    /// </summary>
    public void UpdatePlayerLevelUpStat()
    {
        battleManager.player.stat.Level = SingletonLocal<GameDataManager>.Instance.GetCurLevel();

        battleManager.player.InitStat(false);
    }

    /// <summary>
    /// Method of Killing Monster.
    /// </summary>
    /// <param name="_monster">Stat of monster</param>
    /// <returns>Animation info of drop item</returns>
    public DropItemInfo KillMonster(ClientStructure.StatBase _monster)
    {
        ///Result data of Type for drop item
        DropItemInfo _result = new DropItemInfo();

        // Rates act as bonuses on top of 1. With Exp 100 and an expRate of 0.25, the exp is 125.
        // The casts below truncate, so 12.9 gold becomes 12.
        double _exp = _monster.Exp * (battleManager.player.stat.FinalDict[ClientEnum.ModType.expRate]._val + 1f);
        double _gold = _monster.Gold * (battleManager.player.stat.FinalDict[ClientEnum.ModType.goldRate]._val + 1f);
        double _gPoint = _monster.GamblePoint * (battleManager.player.stat.FinalDict[ClientEnum.ModType.gamblePoint]._val + 1f);
        _result.Gold = (int)_gold;
        _result.GamblePoint = (int)_gPoint;

        SingletonLocal<GameDataManager>.Instance.AddExp((long)_exp);      // Method of Adding Exp from the Game data
        SingletonLocal<GameDataManager>.Instance.AddGold((int)_gold);     // Method of Adding Gold from the Game data
        SingletonLocal<GameDataManager>.Instance.AddGamblePoint((int)_gPoint);    // Method of Adding Gamle Point from the Game data
        SingletonLocal<AchieveDataManager>.Instance.KillMonster(_monster, CurDifficulty);   // Method of Updating AchieveDataManager if killed Monster

        // Killing any boss clears the marker; only the monster type is checked.
        if (SingletonLocal<GameDataManager>.Instance.FailedBossChapterID != 0)
        {
            if (_monster.Type == ClientEnum.CharacterType.MonsterBoss)
            {
                SingletonLocal<GameDataManager>.Instance.FailedBossChapterID = 0;
            }
        }

        battleManager.player.stat.Exp = SingletonLocal<GameDataManager>.Instance.GetCurExp();

        // The battle stat's exp is capped for display before the level check.
        if (battleManager.player.stat.Exp > battleManager.player.stat.RequireExp)
        {
            battleManager.player.stat.Exp = battleManager.player.stat.RequireExp;
        }

        // At most one level per kill, with the excess carried over. With RequireExp 1000 and exp
        // 1300, the player gains one level and keeps 300.
        if (SingletonLocal<GameDataManager>.Instance.GetCurExp() >= playerStat.RequireExp)
        {
            SingletonLocal<GameDataManager>.Instance.AddLevel(1);
            SingletonLocal<GameDataManager>.Instance.SetExp(SingletonLocal<GameDataManager>.Instance.GetCurExp() - playerStat.RequireExp);
            playerStat.Exp = SingletonLocal<GameDataManager>.Instance.GetCurExp();

            IsLevelUp = true;

            SingletonLocal<TutorialDataManager>.Instance.CheckTuto(ClientEnum.Tutorial.HeroLevelUp);
            SingletonLocal<TutorialDataManager>.Instance.CheckTuto(ClientEnum.Tutorial.Battle);
            SingletonLocal<TutorialDataManager>.Instance.CheckTuto(ClientEnum.Tutorial.ShadowCube);
        }

        // Gold and exp have already been granted at this point; only the item drop is skipped when
        // the inventory check fails.
        if (!SingletonLocal<GameDataManager>.Instance.GetInventoryCountCheck(2))
        {
            SingletonLocal<GameManager>.Instance.ShowErrMsgPopup(ClientEnum.ErrorMessage.InvenIsMax);
        }
        else
        {
            ItemInfoBase iibInfo = SingletonLocal<GameDataManager>.Instance.DropItemMonster(curStageTbl, curItemNamingGradeTbl);
            if (iibInfo != null)
            {
                _result.ItemSerialNo = iibInfo.SerialID;
            }
        }

        // Read before the increment below, so this is the monster just killed.
        if (CurMonsterCount == 10 && _monster.Type == ClientEnum.CharacterType.MonsterBoss)
        {
            if (curChapterTbl.id == 1) //when first chapter boss killed
            {
                SingletonLocal<TutorialDataManager>.Instance.CheckTuto(ClientEnum.Tutorial.Chapther);
            }
        }

        // Saved once per kill, after every change above.
        SingletonLocal<GameDataManager>.Instance.SaveAccountInfo(); //save to playerpref
        // Incremented before CreateNextMonsterInfo. At 11 the next monster is Normal until
        // NextStage resets the count.
        CurMonsterCount++;

        //update monster info.
        CreateNextMonsterInfo();

        return _result;
    }
}
