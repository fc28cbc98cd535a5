/*
 * Runs one battle stage as a chain of coroutine states. It builds the player and a monster, then
 * moves through Ready, Battle, LevelUp, StoryOpen, StoryEnd, Lose and Restart, and replaces the
 * monster each time one dies. Each transition goes through NextState, which finds a protected
 * method named after the state and starts it as a coroutine. Transitions also come from outside
 * that chain: character deaths, chat callbacks and popup buttons. The player, target,
 * characterList and state fields are shared by every step and are rebuilt in a fixed order: stage
 * data first, then characters, then stats, then the next state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleStageManager : BattleBase
{
	private bool isLoadComplete = false;

    /// <summary>
    /// Shows the opening and ending dialogue; its completion callbacks, OnCompleteOpen and
    /// OnCompleteEnd, resume the state machine.
    /// </summary>
    public ChatDirection chatDir;
    public override void Start()
    {
		base.Start();

		isLoadComplete = false;
		// The data managers are set up before Init because character creation and the Ready state
		// read the current stage table and the next monster from BattleDataManager.
		SingletonLocal<BattleDataManager>.Instance.Init(this);
		SingletonLocal<GameManager>.Instance.Init();
		SingletonLocal<GameManager>.Instance.battleStage = this;
		Init();
    }

    public override void Init()
    {
        // The UI manager must be ready before characters are created, since CreateCharacter
        // registers the player's skills with it.
        SingletonLocal<StageUIManger>.Instance.Init(this);

        // A fresh list means the ReSet loop in CharactersInit has nothing to reset on this first
        // pass.
        characterList = new List<CharacterBase>();

        base.Init();

        SingletonLocal<SoundManager>.Instance.PlayMusic("StageBattleBGM");

        CharactersInit();

        SingletonLocal<AchieveDataManager>.Instance.CheckRestReward();

        // The PvP main UI is reopened only when returning from the PvP battle scene and that UI
        // still exists.
        if (SingletonLocal<SceneLoadManager>.Instance.prefScene == Scene.PvpBattle &&
            SingletonLocal<UIManager>.Instance.ExistUI(UIType.PvpMain))
        {
            SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.PvpMain);
            SingletonLocal<StageUIManger>.Instance.GetUI<PvpMainUI>(UIType.PvpMain).Init();
        }

        NextState(ClientEnum.BattleState.Ready);
    }

    /// <summary>
    /// Resets and clears all listed characters and destroys the current monster. A living player is
    /// kept, set back to idle and re-listed, while a dead one is destroyed and recreated. A new
    /// monster is then spawned, the two are linked as each other's targets, skill cool times are
    /// applied, and both stat blocks are handed to BattleDataManager.
    /// </summary>
    public override void CharactersInit()
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            characterList[i].ReSet();
        }
        if (target != null)
        {
            MonoBehaviour.Destroy(target.gameObject);
        }
        characterList.Clear();
        if (player != null && player.state == ClientEnum.CharacterState.Die)
        {
            MonoBehaviour.Destroy(player.gameObject);
            player = null;
        }
        if (player == null)
        {
            player = CreateCharacter("PlayerMagicSword", playerRootTrans);
        }
        else
        {
            player.PlayAnimation("idle", true);
            player.NextState(ClientEnum.CharacterState.Idle);

            characterList.Add(player);
        }
        target = CreateMonster("MonsterNormal", targetRootTrans);

        // The monster is hidden when the stage has opening dialogue whose id is not yet in
        // storyDict. ReadyState adds that entry afterwards, so this check must run before Ready
        // does.
        bool isStory = false;
        if (SingletonLocal<BattleDataManager>.Instance.curStageTbl != null &&
            !string.IsNullOrEmpty(SingletonLocal<BattleDataManager>.Instance.curStageTbl.chatDirectionOpening))
        {
            if (!SingletonLocal<GameDataManager>.Instance.storyDict.ContainsKey(SingletonLocal<BattleDataManager>.Instance.curStageTbl.id))
            {
                isStory = true;
            }
        }
        if (isStory)
        {
            target.gameObject.SetActive(false);
            if (target.quickInfoUi != null)
            {
                target.quickInfoUi.gameObject.SetActive(false);
            }
        }

        player.SetTarget(target);
        target.SetTarget(player);

        // Cool-time records come from GameDataManager so that skills used earlier keep their
        // remaining cooldown.
        Dictionary<int, System.DateTime> dic = SingletonLocal<GameDataManager>.Instance.GetSkillCoolTimeDict();
        player.InitSkillCoolTime(dic);

        SingletonLocal<BattleDataManager>.Instance.SetPlayerStat(ref player.stat);
        SingletonLocal<BattleDataManager>.Instance.SetMonsterStat(ref target.stat);
    }

    /// <summary>
    /// Spawns the player from "Prefabs/" plus the name and parents it under the given transform.
    /// Name, level and stat levels are written after Init but before InitStat, so InitStat works
    /// from the saved progress. The character is added to characterList, and its hits route through
    /// HitFxManager.
    /// </summary>
    public CharacterBase CreateCharacter(string _prefabName, Transform _parent)
    {
        GameObject ch = MonoBehaviour.Instantiate(Resources.Load("Prefabs/" + _prefabName) as GameObject);
        Client.Util.ChangeParent(_parent, ch.transform);

        CharacterBase character = ch.GetComponent<CharacterBase>();
        character.stat.EquippedItemList = SingletonLocal<GameDataManager>.Instance.UpdateCurrentEquippedDict();
        character.Init(this);
            character.stat.Name = SingletonLocal<GameDataManager>.Instance.NickName;
            character.stat.Level = SingletonLocal<GameDataManager>.Instance.GetCurLevel();
            character.stat.StatLevelDict = SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict();
        character.InitStat();

        character.AttachQuickInfoUI(null);

        character.PlayAnimation("idle", true);
        character.NextState(ClientEnum.CharacterState.Idle);

        character.OnTakeDamage = SingletonLocal<HitFxManager>.Instance.OnTakeDamage;

        SingletonLocal<StageUIManger>.Instance.InitPlayerSkill(character);

        characterList.Add(character);

        return character;
    }

    /// <summary>
    /// Spawns the monster that BattleDataManager says comes next. It loads "Monster/" plus that
    /// entry's prefab name and falls back to "Prefabs/" plus _prefabName when no such resource
    /// exists. Id and Type are set before Init and InitStat so both see them; unlike the player, no
    /// skill UI is registered.
    /// </summary>
    public CharacterBase CreateMonster(string _prefabName, Transform _parent)
    {
        ClientStructure.NextMonsterInfo ni = SingletonLocal<BattleDataManager>.Instance.GetNextMonsterInfo();

        GameObject resObj = Resources.Load("Monster/" + ni.prefabName) as GameObject;
        if (resObj == null)
        {
            resObj = Resources.Load("Prefabs/" + _prefabName) as GameObject;
        }

        GameObject ch = MonoBehaviour.Instantiate(resObj);
        Client.Util.ChangeParent(_parent, ch.transform);

        CharacterBase character = ch.GetComponent<CharacterBase>();
        character.stat.Id = ni.Id;
        character.stat.Type = ni.Type;
        character.Init(this);

        character.InitStat();

        character.AttachQuickInfoUI(null);

        character.PlayAnimation("idle", true);
        character.NextState(ClientEnum.CharacterState.Idle);

        character.OnTakeDamage = SingletonLocal<HitFxManager>.Instance.OnTakeDamage;

        characterList.Add(character);

        return character;
    }

    /// <summary>
    /// A monster death advances the stage and a player death ends in the Lose state; any other
    /// character is ignored.
    /// </summary>
    public override void CharacterDie(CharacterBase _dieCharacter)
    {
        if (_dieCharacter == target)
        {
            CheckNextStage();
        }
        else if (_dieCharacter == player)
        {
            GameOver();
        }
    }

    public void NextState(ClientEnum.BattleState _next)
    {
        // The enum value's name plus "State" picks the method; for example, Ready resolves to
        // ReadyState. Only non-public instance methods are searched, so renaming a state method or
        // enum value silently drops that transition.
        string methodName = _next + "State";
        System.Reflection.MethodInfo mi = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        if (mi != null)
        {
            StartCoroutine((System.Collections.IEnumerator)mi.Invoke(this, null));
        }
    }


    protected IEnumerator ReadyState()
    {
        // Guards against entering Ready twice while already in it; state is only assigned inside
        // these coroutines.
        if (state == ClientEnum.BattleState.Ready)
        {
            yield break;
        }
        state = ClientEnum.BattleState.Ready;


        bool isStory = false;
        if (SingletonLocal<BattleDataManager>.Instance.curStageTbl != null &&
            !string.IsNullOrEmpty(SingletonLocal<BattleDataManager>.Instance.curStageTbl.chatDirectionOpening))
        {
            if (!SingletonLocal<GameDataManager>.Instance.storyDict.ContainsKey(SingletonLocal<BattleDataManager>.Instance.curStageTbl.id))
            {
                isStory = true;
                // Recording StoryInfo(true, false) and saving it makes the opening dialogue play
                // only on the first visit to a stage.
                SingletonLocal<GameDataManager>.Instance.storyDict.Add(SingletonLocal<BattleDataManager>.Instance.curStageTbl.id,
                    new ClientStructure.StoryInfo(true, false));
                SingletonLocal<GameDataManager>.Instance.SaveStory();
            }
        }

        // A player who reaches Ready dead is revived in place, and the monster is swapped for a
        // fresh one linked to it. If the opening story is pending, the new monster is hidden
        // again.
        if (player != null && player.state == ClientEnum.CharacterState.Die)
        {
            player.InitStat();
            player.ReSet();
            characterList.Remove(target);
            MonoBehaviour.Destroy(target.gameObject);
            target = CreateMonster("MonsterNormal", targetRootTrans);
            target.SetTarget(player);
            player.SetTarget(target);

            SingletonLocal<BattleDataManager>.Instance.SetPlayerStat(ref player.stat);
            SingletonLocal<BattleDataManager>.Instance.SetMonsterStat(ref target.stat);
            if (isStory)
            {
                target.gameObject.SetActive(false);
                target.quickInfoUi.gameObject.SetActive(false);
            }
            yield return 0;
        }

        SingletonLocal<GameDataManager>.Instance.RemoveAlram(ClientEnum.NewAlarmType.ChapterOpen,
            SingletonLocal<BattleDataManager>.Instance.CurChapterID);

        SingletonLocal<StageUIManger>.Instance.ChangeBackGround(SingletonLocal<BattleDataManager>.Instance.curStageTbl.bgImgName);

        // The stage name banner is polled each frame until its onFinish callback clears isTween;
        // only then is the info refreshed and the banner destroyed.
        GameObject obj = SingletonLocal<StageUIManger>.Instance.CreateUI("UIPrefab/StageNameUI");
        StageNameUI ui = obj.GetComponent<StageNameUI>();
        ui.Init();
        SingletonLocal<StageUIManger>.Instance.AttachUI(ui.transform);
        bool isTween = true;
        ui.onFinish = () => { isTween = false; };

        while (isTween)
        {
            yield return 0;
        }

        SingletonLocal<StageUIManger>.Instance.UpdateInfo();

        // The fight-boss button is shown only when a failed boss chapter id is recorded (nonzero)
        // and the current monster is not a boss.
        if (SingletonLocal<GameDataManager>.Instance.FailedBossChapterID != 0 &&
            target.stat.Type != ClientEnum.CharacterType.MonsterBoss)
        {
            SingletonLocal<StageUIManger>.Instance.GetUI<FuncButtonsUI>(UIType.FuncButtons).fightBossBtn.SetActive(true);
        }
        else
        {
            SingletonLocal<StageUIManger>.Instance.GetUI<FuncButtonsUI>(UIType.FuncButtons).fightBossBtn.SetActive(false);
        }

        MonoBehaviour.Destroy(ui.gameObject);

        // A pending opening story delays the fight until the dialogue finishes.
        if (isStory)
        {
            NextState(ClientEnum.BattleState.StoryOpen);
        }
        else
        {
            NextState(ClientEnum.BattleState.Battle);
        }
    }

    /// <summary>
    /// Rebuilds the characters, which replaces a dead player, and waits a frame before entering
    /// Ready. State is Lose at this point, so Ready's re-entry guard does not block it.
    /// </summary>
    protected IEnumerator RestartState()
    {
        CharactersInit();
        yield return 0;
        NextState(ClientEnum.BattleState.Ready);
        yield return 0;
    }

    /// <summary>
    /// Starts both fighters attacking; the fight ends through CharacterDie, not here.
    /// </summary>
    protected IEnumerator BattleState()
    {
        state = ClientEnum.BattleState.Battle;
        player.NextState(ClientEnum.CharacterState.Attack);
        target.NextState(ClientEnum.CharacterState.Attack);
        yield return 0;
    }

    protected IEnumerator LevelUpState()
    {
        state = ClientEnum.BattleState.LevelUp;
        // Clearing the flag before CheckNextStage runs keeps that call from sending the flow
        // straight back into LevelUp.
        SingletonLocal<BattleDataManager>.Instance.IsLevelUp = false;

        GameObject levelUpUI = SingletonLocal<StageUIManger>.Instance.CreateUI(SingletonLocal<StageUIManger>.Instance.LevelUpUI);
        levelUpUI.SetActive(true);

        // The level-up effect is placed 0.5 units above the player root and removed after 2
        // seconds.
        Vector3 pos = playerRootTrans.position;
        pos.y += 0.5f;
        levelUpUI.transform.position = pos;

        SingletonLocal<BattleDataManager>.Instance.UpdatePlayerLevelUpStat();

        SingletonLocal<StageUIManger>.Instance.UpdateInfo();

        yield return new UnityEngine.WaitForSeconds(2.0f);

        SingletonLocal<StageUIManger>.Instance.RemoveUI(levelUpUI);

        CheckNextStage();
        yield return 0;
    }

    protected IEnumerator StoryOpenState()
    {
        // The monster stays hidden until the dialogue's callback runs.
        chatDir.ShowChat(SingletonLocal<BattleDataManager>.Instance.curStageTbl.chatDirectionOpening, OnCompleteOpen);
        yield return 0;
    }

    public void OnCompleteOpen()
    {
        // Reveals the monster and its info UI that CharactersInit or ReadyState hid, then starts
        // the fight.
        target.gameObject.SetActive(true);
        if (target.quickInfoUi != null)
        {
            target.quickInfoUi.gameObject.SetActive(true);
        }
        NextState(ClientEnum.BattleState.Battle);
    }

    protected IEnumerator StoryEndState()
    {
        chatDir.ShowChat(SingletonLocal<BattleDataManager>.Instance.curStageTbl.chatDirectionEnding, OnCompleteEnd);
        yield return 0;
    }

    /// <summary>
    /// Calls CheckNextStage again; the ending flag is already true by then, so the flow goes on to
    /// the next stage instead of repeating the dialogue.
    /// </summary>
    public void OnCompleteEnd()
    {
        CheckNextStage();
    }

    protected IEnumerator WinState()
    {
        yield return 0;
    }

    protected IEnumerator LoseState()
    {
        // Guards against entering Lose twice.
        if (state == ClientEnum.BattleState.Lose)
        {
            yield break;
        }
        state = ClientEnum.BattleState.Lose;
        SingletonLocal<StageUIManger>.Instance.UpdateInfo();

        GameObject obj = SingletonLocal<StageUIManger>.Instance.CreateUI("UIPrefab/FailUI");

		FailUI ui = obj.GetComponent<FailUI>();
		SingletonLocal<StageUIManger>.Instance.AttachUI(ui.transform);
		
        obj.SetActive(true);
        bool isTween = true;

		ui.onFinish = () => { isTween = false; };

		while (isTween)
		{
			yield return 0;
		}

		if (obj != null)
		{
			SingletonLocal<StageUIManger>.Instance.RemoveUI(obj);
		}

		// CheckDead returns true on every path, so Restart follows whenever the fail banner
		// finishes.
		if (CheckDead())
		{
			NextState(ClientEnum.BattleState.Restart);
		}
        yield return 0;
    }

    /// <summary>
    /// Keeps a per-day death counter. If the saved date differs from today's date taken from
    /// TimeManager, the record is reset to zero and saved. The counter is then incremented and
    /// saved, and a shop sale is looked up by the new count; for example, a third death today looks
    /// up key 3. When a sale exists, the purchase callback is hooked and the offer popup shown.
    /// </summary>
    private bool CheckDead()
    {
        System.DateTime saveDay = SingletonLocal<GameDataManager>.Instance.deadCountInfo.SaveTime.Date;
        System.DateTime now = SingletonLocal<TimeManager>.Instance.Now;
        if (saveDay != now.Date)
        {
            SingletonLocal<GameDataManager>.Instance.deadCountInfo = new ClientStructure.DeadCountInfo();
            SingletonLocal<GameDataManager>.Instance.deadCountInfo.SaveTime = SingletonLocal<TimeManager>.Instance.Now;
            SingletonLocal<GameDataManager>.Instance.deadCountInfo.IsReady = true;
            SingletonLocal<GameDataManager>.Instance.deadCountInfo.DeadCount = 0;
            SingletonLocal<GameDataManager>.Instance.SaveDeadCount();
        }

        SingletonLocal<GameDataManager>.Instance.deadCountInfo.DeadCount++;
        SingletonLocal<GameDataManager>.Instance.SaveDeadCount();

        Table.tbl_ShopSale shopSale = SingletonLocal<TableData>.Instance.FindShopSale(SingletonLocal<GameDataManager>.Instance.deadCountInfo.DeadCount);
        if (shopSale != null)
        {
            Table.tbl_Shop shop = SingletonLocal<TableData>.Instance.FindShop(shopSale.shop_id);
            SingletonLocal<ShopDataManager>.Instance._onComplete = OnCallbackPurchase;
            SingletonLocal<PopupManager>.Instance.ShowShopSale(shopSale.shop_id, OnClickPurchaseOk);
        }

        return true;
    }

    /// <summary>
    /// Always hides the sale popup and refreshes the UI. On failure it shows a toast for the error;
    /// on success it shows the reward popup, whose OK button leads to OnClickPurchaseOk.
    /// </summary>
    public void OnCallbackPurchase(
        ClientEnum.ErrorMessage _result,
        int _tblID,
        System.Collections.Generic.List<ClientStructure.ShopResultInfo> _list)
    {
        SingletonLocal<PopupManager>.Instance.HideShopSale();

        if (_result != ClientEnum.ErrorMessage.Success)
        {
            SingletonLocal<PopupManager>.Instance.ShowToastMsg(_result);
        }
        else
        {
            SingletonLocal<PopupManager>.Instance.ShowShopReward(_tblID, _list, OnClickPurchaseOk);
        }

        SingletonLocal<StageUIManger>.Instance.UpdateInfo();
    }

    /// <summary>
    /// Restarts only while the battle is still in Lose.
    /// </summary>
    private void OnClickPurchaseOk()
    {
        if (state == ClientEnum.BattleState.Lose)
        {
            NextState(ClientEnum.BattleState.Restart);
        }
    }

    /// <summary>
    /// Picks what follows a monster death, in this order: a pending level up, then a one-time
    /// ending dialogue, then the next stage. The ending dialogue plays only when the stage index is
    /// 10, the monster count is 11 and the stage has ending text.
    /// </summary>
    public void CheckNextStage()
    {
        if (SingletonLocal<BattleDataManager>.Instance.IsLevelUp)
        {
            NextState(ClientEnum.BattleState.LevelUp);
            return;
        }

        bool isStoryEnd = false;
        if (SingletonLocal<BattleDataManager>.Instance.curStageTbl != null &&
            SingletonLocal<BattleDataManager>.Instance.CurStageIndex == 10 &&
            SingletonLocal<BattleDataManager>.Instance.CurMonsterCount == 11 &&
            !string.IsNullOrEmpty(SingletonLocal<BattleDataManager>.Instance.curStageTbl.chatDirectionEnding))
        {
            // A missing entry is created as StoryInfo(false, false) so that the Ending flag below
            // can be read and set; saving it makes the ending play once.
            if (!SingletonLocal<GameDataManager>.Instance.storyDict.ContainsKey(SingletonLocal<BattleDataManager>.Instance.curStageTbl.id))
            {
                SingletonLocal<GameDataManager>.Instance.storyDict.Add(SingletonLocal<BattleDataManager>.Instance.curStageTbl.id,
                    new ClientStructure.StoryInfo(false, false));
            }
            if (!SingletonLocal<GameDataManager>.Instance.storyDict[SingletonLocal<BattleDataManager>.Instance.curStageTbl.id].Ending)
            {
                isStoryEnd = true;
                SingletonLocal<GameDataManager>.Instance.storyDict[SingletonLocal<BattleDataManager>.Instance.curStageTbl.id].Ending = true;
                SingletonLocal<GameDataManager>.Instance.SaveStory();
            }
        }

        if (isStoryEnd)
        {
            NextState(ClientEnum.BattleState.StoryEnd);
            return;
        }

        // BattleDataManager advances the stage and returns the state to enter; the UI is refreshed
        // here only when that state is Battle.
        ClientEnum.BattleState nextState = SingletonLocal<BattleDataManager>.Instance.NextStage();
        if (nextState == ClientEnum.BattleState.Battle)
        {
            SingletonLocal<StageUIManger>.Instance.UpdateInfo();
        }

        // The monster is replaced, the player reset and the stats pushed before the transition,
        // because the next state acts on target and player.
        characterList.Remove(target);
        MonoBehaviour.Destroy(target.gameObject);
        target = CreateMonster("MonsterNormal", targetRootTrans);
        target.SetTarget(player);
        player.ReSet();
        player.SetTarget(target);

        SingletonLocal<BattleDataManager>.Instance.SetPlayerStat(ref player.stat);
        SingletonLocal<BattleDataManager>.Instance.SetMonsterStat(ref target.stat);

        NextState(nextState);
    }

    /// <summary>
    /// Chapter data changes first so that CharactersInit spawns a monster from the new chapter.
    /// </summary>
    public void ChangeChapter(int _id)
    {
        SingletonLocal<BattleDataManager>.Instance.ChangeChapter(_id);
        CharactersInit();
        NextState(ClientEnum.BattleState.Ready);
    }

    public void GoBoss()
    {
        // Does nothing unless a failed boss chapter id is recorded.
        if (SingletonLocal<GameDataManager>.Instance.FailedBossChapterID != 0)
        {
            SingletonLocal<BattleDataManager>.Instance.GoBoss(SingletonLocal<GameDataManager>.Instance.FailedBossChapterID);
            CharactersInit();
            NextState(ClientEnum.BattleState.Ready);
        }
    }

    private void GameOver()
    {

        // BattleDataManager is told about the loss before the Lose state starts.
        SingletonLocal<BattleDataManager>.Instance.GameOver();
        NextState(ClientEnum.BattleState.Lose);
    }

    public void TapAttack()
    {

    }
}
