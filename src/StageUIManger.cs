/*
 * Acts as the battle scene's front end to UIManager. Init sets up panels for the current scene and
 * stores the battle manager; after that, UpdateInfo can refresh every visible panel from the
 * player's stats. Most show, hide and lookup calls are thin wrappers over UIManager.Instance,
 * keyed by UIType. Coins, drop items and character info bars are popped from ObjPoolManager and
 * parented under uiAttachRoot. UIs made through CreateUI are tracked in uiList so RemoveUI can
 * destroy them, and skill clicks go to battleManager, so Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientStructure;

public class StageUIManger : SingletonLocal<StageUIManger> {
	public Transform uiAttachRoot;
	public Transform backGroundRoot;
	public UITexture backGroundTexture;
	public GameObject backGroundObj;
	public GameObject blockPanelObj;
	public BattlePointAlarmUI battlePointAlarmUI;
	public GameObject LevelUpUI;
	public CoinUI coinRsc;
	public List<SkillButtonUI> skillButtonList;
	public InGameTestUI inGameTestUI;
	/// <summary>
	/// Set by Init and null until then; read by UpdateInfo, skill clicks and chapter changes.
	/// </summary>
	[HideInInspector] public BattleBase battleManager;
	public TempPopup tempPopupRsc;

	#region private Members
	/// <summary>
	/// Keeps UpdateInfo from running before Init has set battleManager and the panels.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Instances created by CreateUI, kept so RemoveUI can find and destroy them.
	/// </summary>
	private List<GameObject> uiList = new List<GameObject>();
	#endregion


	#region public UI Renewal
	public void Init(BattleBase _mgr) {
		// A stage battle hides only the PVP buttons. A PVP battle hides the stage indicator,
		// gamble info and both button groups. Other scenes leave the panels as they are.
		switch (SceneLoadManager.Instance.curScene) {
		case Scene.StageBattle:
			GetUI<FuncButtonsUI>(UIType.FuncButtons).pvpBtns.SetActive(false);
			break;
		case Scene.PvpBattle:
			HideUI(UIType.StageIndicator);
			HideUI(UIType.GamebleInfo);
			GetUI<FuncButtonsUI>(UIType.FuncButtons).stageBtns.SetActive(false);
			GetUI<FuncButtonsUI>(UIType.FuncButtons).pvpBtns.SetActive(false);
			break;
		}
		// Forgets objects recorded by earlier CreateUI calls; the objects themselves are not
		// destroyed here.
		uiList.Clear();
		
		battleManager = _mgr;
		// Checked after the scene switch, so in PVP the indicator hidden above is not initialised.
		if (IsShowUI(UIType.StageIndicator)) {
			GetUI<StageIndicatorUI>(UIType.StageIndicator).Init();
		}
		inGameTestUI.Init(battleManager);
		GetUI<GoodsUI>(UIType.Goods).Init();
		blockPanelObj.SetActive(false);
		// Inventory and tutorial panels are only initialised when the scene has them registered
		// with UIManager.
		if (UIManager.Instance.ExistUI(UIType.Inventory)) {
			GetUI<InventoryUI>(UIType.Inventory).Init();
		}
		isInit = true;

		if(UIManager.Instance.ExistUI(UIType.Tutorial))
			GetUI<TutorialUI>(UIType.Tutorial).Init();
	}

	public void InitTestUi() {
		inGameTestUI.InitPlayer();
	}

	public void InitPlayerSkill(CharacterBase _player) {
		// Buttons whose slotType has no entry in the player's SkillDict are skipped and keep
		// whatever skill they had before.
		for (int i = 0; i < skillButtonList.Count; ++i) {
			if (_player.SkillDict.ContainsKey(skillButtonList[i].slotType)) {
				skillButtonList[i].Init(_player.SkillDict[skillButtonList[i].slotType]);
			}
		}
	}

	public void UpdateInfo() {
		if (!isInit) {
			return;
		}
		// Each panel refreshes only while it is visible, and the stat panels also wait until a
		// player exists.
		if (UIManager.Instance.IsShow(UIType.StagePlayerInfo) &&
			battleManager != null && battleManager.player != null) {
			GetUI<StagePlayerInfoUI>(UIType.StagePlayerInfo).UpdateInfo(battleManager.player.stat);
		}
		if (UIManager.Instance.IsShow(UIType.PlayerInfo) &&
			battleManager != null && battleManager.player != null) {
			GetUI<PlayerInfoUI>(UIType.PlayerInfo).UpdateInfo(battleManager.player.stat);
		}
		if (UIManager.Instance.IsShow(UIType.Inventory)) {
			GetUI<InventoryUI>(UIType.Inventory).UpdateInfo();
		}
		// Skill buttons are rebuilt from the player's skills on every call and then refreshed, so
		// a changed skill set appears without a separate call.
		if(skillButtonList != null)
		{
			if (battleManager != null && battleManager.player != null)
				InitPlayerSkill(battleManager.player);
			for (int i = 0; i < skillButtonList.Count; ++i) {
				skillButtonList[i].UpdateInfo();
			}
		}
		if (UIManager.Instance.IsShow(UIType.ShadowCube)) {
			GetUI<ShadowCubeUI>(UIType.ShadowCube).UpdateInfo();
		}
		if (UIManager.Instance.IsShow(UIType.Achievement)) {
			GetUI<AchievementUI>(UIType.Achievement).UpdateInfo();
		}
		if (UIManager.Instance.IsShow(UIType.GamebleInfo)) {
			GetUI<GambleInfoUI>(UIType.GamebleInfo).UpdateInfo();
		}
		if (UIManager.Instance.IsShow(UIType.StageIndicator)) {
			GetUI<StageIndicatorUI>(UIType.StageIndicator).UpdateInfo();
		}
		if (UIManager.Instance.IsShow(UIType.Shop)) {
			GetUI<ShopUI>(UIType.Shop).UpdateInfo();
		}
		if (UIManager.Instance.IsShow(UIType.PvpMain)) {
			GetUI<PvpMainUI>(UIType.PvpMain).UpdateInfo();
		}
		// Goods, function buttons and main menu are refreshed whether or not they are shown.
		GetUI<GoodsUI>(UIType.Goods).UpdateInfo();
		GetUI<FuncButtonsUI>(UIType.FuncButtons).UpdateInfo();
		GetUI<MainMenuUI>(UIType.MainMenu).UpdateInfo();
	}

	public void UpdateSkillBtn(SkillCoolTimeInfo _info) {
		for (int i = 0; i < skillButtonList.Count; ++i) {
			skillButtonList[i].UpdateCoolTimeInfo(_info);
		}
	}
	public void SetSkillBtnEnabled(SkillCoolTimeInfo _info, bool _isEnable) {
		for (int i = 0; i < skillButtonList.Count; ++i) {
			skillButtonList[i].SetEnable(_info, _isEnable);
		}
	}

	public void UpdateParts() {
		if (UIManager.Instance.IsShow(UIType.ItemCompare)) {
			GetUI<ItemCompareUI>(UIType.ItemCompare).UpdateInfo();
		}
	}
	#endregion
	#region public UI Func
	/// <summary>
	/// _path is relative to Resources/Prefabs. Removing "(Clone)" makes the instance name equal the
	/// prefab name, and the early return only matches when _path equals that name. For example,
	/// "Forest" loads once, but "BG/Forest" gives an object named "Forest" and reloads on every
	/// call.
	/// </summary>
	public void ChangeBackGround(string _path) {
		if (backGroundObj != null && backGroundObj.name == _path) {
			return;
		}
		Destroy(backGroundObj);
		backGroundObj = null;
		GameObject _newBGObj = Resources.Load("Prefabs/" + _path) as GameObject;
		backGroundObj = Instantiate(_newBGObj);
		backGroundObj.name = backGroundObj.name.Replace("(Clone)", string.Empty);
	}

	/// <summary>
	/// The block panel also locks Escape, so UIManager cannot close panels underneath while input
	/// is blocked.
	/// </summary>
	public void SetBlockPanel(bool _isActive) {
		blockPanelObj.SetActive(_isActive);
		SetBackKeyLock(_isActive);
	}

	public void OnClickChangeChapter(int _id) {
		HideUI(UIType.MapSelect);
		// Only a stage battle manager handles chapters; for any other battle type the map just
		// closes.
		if (battleManager as BattleStageManager) {
			(battleManager as BattleStageManager).ChangeChapter(_id);
		}
	}
	#endregion

	#region main UI
	/// <summary>
	/// _toggle is the main-menu button's name, and unknown names are ignored. _isEnable true opens
	/// the matching panel and false hides it.
	/// </summary>
	public void OnClickMainUIButton(string _toggle, bool _isEnable) {
		switch (_toggle)
		{
			case "CharacterInfoButton":
				if (_isEnable) {
					// The tutorial is told about the hero-level-up step before the info panel
					// opens.
					if (UIManager.Instance.ExistUI(UIType.Tutorial))
						GetUI<TutorialUI>(UIType.Tutorial).OnClick(ClientEnum.Tutorial.HeroLevelUp);
					ShowUI(UIType.PlayerInfo);
				}
				else {
					HideUI(UIType.PlayerInfo);
				}
				break;
			case "InventoryButton":
				if (_isEnable) {
					ShowUI(UIType.Inventory);
					GetUI<InventoryUI>(UIType.Inventory).UpdateInfo();
				}
				else {
					HideUI(UIType.Inventory);
				}
				break;
			case "ShadowCubeButton":
				if (_isEnable) {
					ShowUI(UIType.ShadowCube);
					GetUI<ShadowCubeUI>(UIType.ShadowCube).Init();
				}
				else {
					HideUI(UIType.ShadowCube);
				}
				break;
			case "StoreButton":
				if (_isEnable) {
					ShowUI(UIType.Shop);
					GetUI<ShopUI>(UIType.Shop).Init();
				}
				else {
					HideUI(UIType.Shop);
				}
				break;
		}
	}

	public void OnClickItemButton(ulong _serialNo) {
		// Unlike most show helpers here, this panel is initialised with the item before it becomes
		// active.
		UIManager.Instance.GetUIRoot<ItemCompareUI>(UIType.ItemCompare).Init(_serialNo);
		UIManager.Instance.ShowUI(UIType.ItemCompare);
	}

	public void OnClickItemDetailInfo() {
		HideUI(UIType.ItemCompare);
	}

	#endregion

	public void OnClickSkillButton(ClientEnum.SkillSlotType _type) {
		battleManager.UseSkill(_type);
	}

	#region UIManager
	public void ShowUI(UIType _type) {
		UIManager.Instance.ShowUI(_type);
	}

	/// <summary>
	/// Skips panels that are already hidden, because UIManager.HideUI would otherwise still clear
	/// curShowUI and reset the toggles.
	/// </summary>
	public void HideUI(UIType _type) {
		if (UIManager.Instance.IsShow(_type)) {
			UIManager.Instance.HideUI(_type);
		}
	}

	public bool IsShowUI(UIType _type) {
		return UIManager.Instance.IsShow(_type);
	}

	/// <summary>
	/// Returns null when the type is not registered or its root has no T component.
	/// </summary>
	public T GetUI<T>(UIType _type) where T : Component {
		return UIManager.Instance.GetUIRoot<T>(_type);
	}

	public GameObject GetUIObj(UIType _type) {
		return UIManager.Instance.GetUIRoot(_type);
	}

	public void ShowMagicEnchantUI(ulong _serialNo) {
		ShowUI(UIType.MagicEnchant);
		GetUI<MagicEnchantUI>(UIType.MagicEnchant).Init(_serialNo);
	}

	public void ShowShadowCubeUI(ulong _serialNo) {
		// Closes every panel on the UI stack so the shadow cube opens alone; Init must run before
		// SelectItem.
		UIManager.Instance.AllHide();
		ShowUI(UIType.ShadowCube);
		GetUI<ShadowCubeUI>(UIType.ShadowCube).Init();
		GetUI<ShadowCubeUI>(UIType.ShadowCube).SelectItem(_serialNo);
	}


	/// <summary>
	/// Reparents the stat detail panel to _root and sets its background height by host: 715 under
	/// PlayerInfo, 646 under Inventory, and unchanged for any other host.
	/// </summary>
	public void ShowDetailUI(Transform _root, UIType _rootType) {
		HideUI(UIType.PlayerDetailStatInfo);
		Client.Util.ChangeParent(_root, GetUIObj(UIType.PlayerDetailStatInfo).transform, false);

		GetUI<PlayerDetailStatInfoUI>(UIType.PlayerDetailStatInfo).UpdateInfo(
			BattleDataManager.Instance.playerStat);

		if (_rootType == UIType.PlayerInfo) {
			GetUI<PlayerDetailStatInfoUI>(UIType.PlayerDetailStatInfo).bgSprite.height = 715;
		}
		else if(_rootType == UIType.Inventory) {
			GetUI<PlayerDetailStatInfoUI>(UIType.PlayerDetailStatInfo).bgSprite.height = 646;
		}
		ShowUI(UIType.PlayerDetailStatInfo);
	}
	public void ShowSetItemInfoUI(Transform _root) {
		HideUI(UIType.SetItemInfo);
		Client.Util.ChangeParent(_root, GetUIObj(UIType.SetItemInfo).transform, false);
		// Set after reparenting, so the offset is relative to the new root.
		GetUIObj(UIType.SetItemInfo).transform.localPosition = new Vector3(0, -248);
		GetUI<SetItemInfoUI>(UIType.SetItemInfo).Init(
			BattleDataManager.Instance.playerStat.SetItemDict);
		ShowUI(UIType.SetItemInfo);
	}

	public BuffIconUI ShowBuffInfo(ClientStructure.BuffInfo _info) {
		return GetUI<BuffStatusManagerUI>(UIType.BuffStatusManager).ShowInfo(_info);
	}
#endregion

	public void ShowBattlePointUpdate(double _prev, double _cur) {
		battlePointAlarmUI.UpdateInfo(_prev, _cur);
	}

	public QuickInfoUI AttachInfoUI(CharacterBase _target) {
		QuickInfoUI infoUI = null;
		// Normal, elite and boss monsters share the monster pool, while MagicSword uses the player
		// pool.
		switch (_target.stat.Type) {
			case ClientEnum.CharacterType.MonsterNormal:
			case ClientEnum.CharacterType.MonsterElite:
			case ClientEnum.CharacterType.MonsterBoss:
				GameObject monsterObj = ObjPoolManager.Instance.
					PopObj(ClientEnum.ObjPoolType.MonsterQuickInfoUI, uiAttachRoot);
				infoUI = monsterObj.GetComponent<QuickInfoUI>();
				break;
			case ClientEnum.CharacterType.MagicSword:
				GameObject playerObj = ObjPoolManager.Instance.
					PopObj(ClientEnum.ObjPoolType.PlayerQuickInfoUI, uiAttachRoot);
				infoUI = playerObj.GetComponent<QuickInfoUI>();
				break;
			default:
				break;
		}
		infoUI.Init(_target);
		// The bar is placed at the target's world position and activated only after Init.
		infoUI.transform.position = _target.transform.position;
		infoUI.gameObject.SetActive(true);
		return infoUI;
	}

	/// <summary>
	/// Both overloads instantiate, record the object in uiList and parent it under uiAttachRoot;
	/// this one loads the prefab from Resources first.
	/// </summary>
	public GameObject CreateUI(string _path) {
		GameObject uiObj = Instantiate(Resources.Load(_path) as GameObject);
		uiList.Add(uiObj);
		AttachUI(uiObj.transform);
		return uiObj;
	}
	public GameObject CreateUI(GameObject _obj) {
		GameObject uiObj = Instantiate(_obj);
		uiList.Add(uiObj);
		AttachUI(uiObj.transform);
		return uiObj;
	}
	public void AttachUI(Transform _trans) {
		Client.Util.ChangeParent(uiAttachRoot, _trans, false);
	}

	/// <summary>
	/// Destroys only the first tracked entry equal to obj; objects not made by CreateUI are left
	/// alone.
	/// </summary>
	public void RemoveUI(GameObject obj) {
		for (int _i = 0; _i < uiList.Count; ++_i) {
			if(uiList[_i] == obj)
			{
				Destroy(uiList[_i]);
				uiList[_i] = null;
				uiList.RemoveAt(_i);
				break;
			}
		}
	}

	public void ShowCoins(Vector3 _pos) {
		// The integer Random.Range excludes its upper bound, so 3 to 7 coins spawn.
		int _num = Random.Range(3, 8);
		for (int _i = 0; _i < _num; ++_i) {
			CoinUI _coin = ObjPoolManager.Instance.
				PopObj(ClientEnum.ObjPoolType.Coin, uiAttachRoot).GetComponent<CoinUI>();
			_coin.transform.position = _pos;
			Rigidbody2D _rb = _coin.GetComponent<Rigidbody2D>();

			// Horizontal force ranges from -30 to 10 and vertical from 10 to 50, so coins burst
			// upward and mostly leftward. Each coin is initialised with the gold icon's transform.
			float _xForce = Random.Range(-30f, 10f);
			float _yForce = Random.Range(10f, 50f);
			_coin.Init(GetUI<GoodsUI>(UIType.Goods).goldIcon.transform);
			_coin.gameObject.SetActive(true);
			_rb.AddRelativeForce(new Vector2(_xForce, _yForce), ForceMode2D.Force);
			// Objects on the coin's layer ignore each other, so coins do not collide among
			// themselves.
			Physics2D.IgnoreLayerCollision(_coin.gameObject.layer, _coin.gameObject.layer);
		}
	}

	public void ShowDropItem(ulong _serialNo, Vector3 _pos) {
		ClientStructure.EquipmentItem _info =
			GameDataManager.Instance.GetEquipmentItemInfo(_serialNo);
		// Serial numbers unknown to GameDataManager produce no drop.
		if (_info == null) {
			return;
		}

		GameObject dropItemObj = ObjPoolManager.Instance.PopObj(ClientEnum.ObjPoolType.DropItemUI, uiAttachRoot);
		DropItemTween dropItemTween = dropItemObj.GetComponent<DropItemTween>();
		dropItemTween.Init(_serialNo, _pos);
		dropItemTween.gameObject.SetActive(true);
	}

	/// <summary>
	/// The prompt appears when the item's slot is empty, or when the item's comparison power beats
	/// FightPowerBase; for example, 1350 against a current 1200 shows it. An occupied slot with no
	/// battle stats never shows it.
	/// </summary>
	public void ShowFastEquipUI(ulong _serialNo) {
		bool _isShow = false;
		ClientStructure.EquipmentItem _item =
			GameDataManager.Instance.GetEquipmentItemInfo(_serialNo);
		if (_item == null) {
			return;
		}
		ClientStructure.EquipmentItem _equipedItem =
			GameDataManager.Instance.GetEquippedItemOfType(_item.EquipPartsType);
		if (_equipedItem == null)	{
			_isShow = true;
		}
		else if (BattleDataManager._instance != null && BattleDataManager.Instance.playerStat != null) {
			double _curPower = BattleDataManager.Instance.playerStat.FightPowerBase;
			double _power = CalculateUtil.HeroItemCompareStat(BattleDataManager.Instance.playerStat, _item);
			if (_curPower < _power) {
				_isShow = true;
			}
		}

		// A prompt that is already open is not replaced by a newer item.
		if (_isShow && IsShowUI(UIType.ItemFastEquip) == false) {
			ShowUI(UIType.ItemFastEquip);
			GetUI<ItemFastEquipUI>(UIType.ItemFastEquip).Init(_serialNo);
		}
	}

	public void ShowTempPopup(string _msg) {
		PopupManager.Instance.ShowToastMsg(_msg);
	}

	/// <summary>
	/// Client.Util turns the error code into text, which is shown as the same toast.
	/// </summary>
	public void ShowTempPopup(ClientEnum.ErrorMessage _errMsg) {
		ShowTempPopup(Client.Util.GetErrorMessage(_errMsg));
	}

	public void SetBackKeyLock(bool isLock)
	{
		// UIManager.Update ignores Escape while this is true.
		UIManager.Instance.isBackKeyLock = isLock;
	}
}
