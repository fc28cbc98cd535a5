// Stands in for the engine scenes and prefabs (Unity's .unity and .prefab files are not here):
// Register() tells the engine stand-in what each scene and prefab holds, through Engine.RegisterScene / RegisterPrefab.
// Fields a blank child can fill are left to the stand-in (see README.md, Stand-ins); this file sets only what a scene decides:
// which objects exist and start hidden, the lists, counts, names and references the code relies on.
using System;
using System.Collections.Generic;
using ClientEnum;
using Spine.Unity;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Logo", Logo);
        Engine.RegisterScene("Main", MainScene);
        Engine.RegisterScene("Loading", () => { });
        Engine.RegisterScene(Scene.StageBattle.ToString(), Battle<BattleStageManager>);
        Engine.RegisterScene(Scene.PvpBattle.ToString(), Battle<BattlePvpManager>);
        Engine.RegisterScene("CreateDummy", CreateDummy);

        Engine.RegisterPrefab("Prefabs/PlayerMagicSword", go => Character<CharacterPlayerMagicKnight>(go, "PlayerMagicSword", CharacterType.MagicSword));
        Engine.RegisterPrefab("Prefabs/MonsterNormal", go => Character<CharacterMonster>(go, "MonsterNormal", CharacterType.MonsterNormal));
        Engine.RegisterPrefab("UIPrefab/StageNameUI", go => Finisher(go.AddComponent<StageNameUI>(), 1.5f));
        Engine.RegisterPrefab("UIPrefab/FailUI", go =>
        {
            go.AddComponent<FailUI>().tween.duration = 1.5f;
            Label(go, "FAILED");
        });
        // Stage backgrounds (tbl_Stage.bgImgName): empty art holders.
        for (int i = 1; i <= 10; i++) Engine.RegisterPrefab("Prefabs/bg_chapter_" + i, go => { });
    }

    // ---- helpers --------------------------------------------------------------------------------------------

    // A new object named `name` holding T, under `parent`; hidden ones get Awake/OnEnable when first shown.
    static T Make<T>(string name, Transform parent = null, bool shown = true) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        if (!shown) go.SetActive(false);
        return go.AddComponent<T>();
    }

    static GameObject Empty(string name, Transform parent = null, bool shown = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(shown);
        return go;
    }

    // A prefab-like template kept hidden in the scene: Instantiate copies it, the code shows the copy.
    static T Template<T>(Transform parent, string name = null) where T : Component
    {
        return Make<T>(name ?? typeof(T).Name, parent, false);
    }

    // The game's *Rsc fields are prefab references it copies and then shows: their blank stand-ins stay hidden.
    static void HideTemplates(Transform root)
    {
        foreach (var t in root.GetComponentsInChildren<Transform>(true))
            if (t.name.Contains("Rsc")) t.gameObject.SetActive(false);
    }

    static void Hide(params Component[] list)
    {
        foreach (var c in list) c.gameObject.SetActive(false);
    }

    static UILabel Label(GameObject parent, string text)
    {
        var label = Make<UILabel>("Label", parent.transform);
        label.text = text;
        return label;
    }

    static UIToggle Toggle(Component owner, string name, int group = 0, bool on = false)
    {
        var t = Make<UIToggle>(name, owner.transform);
        t.group = group;
        t.value = on;
        return t;
    }

    static List<T> Many<T>(Component owner, string name, int count) where T : Component
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++) list.Add(Make<T>(name + (i + 1), owner.transform));
        return list;
    }

    // A reference the scene leaves empty (the code assigns it at run time): drop the blank object the stand-in made.
    static void None<T>(ref T field) where T : UnityEngine.Object
    {
        var c = field as Component;
        UnityEngine.Object.DestroyImmediate(c != null ? c.gameObject : (UnityEngine.Object)field);
        field = null;
    }

    // A tween on the object that calls `method` on it when done (NGUI's eventReceiver / callWhenFinished).
    static void Finisher(Component c, float seconds, string method = "OnTweenFinish")
    {
        var tween = c.gameObject.AddComponent<TweenAlpha>();
        tween.duration = seconds;
        tween.eventReceiver = c.gameObject;
        tween.callWhenFinished = method;
    }

    // ---- scenes ---------------------------------------------------------------------------------------------

    // Build index 0: consent, logo, and the singletons that carry inspector references (kept by DontDestroyOnLoad).
    static void Logo()
    {
        var logo = Make<LogoScene>("LogoScene");
        Label(logo.logo, "SHADOW HUNTER");
        Label(logo.SecurityRoot, "Terms of Service and Privacy Policy");
        logo.SecurityPopup.transform.parent = logo.SecurityRoot.transform;
        Label(logo.SecurityPopup, "Agree to the terms and start?");
        logo.logo.SetActive(false);
        logo.SecurityRoot.SetActive(false);
        logo.SecurityPopup.SetActive(false);

        // Popups: the toast and the Ok / OkCancel / purchase popups are prefabs (copied), the others live here hidden.
        var popups = Make<PopupManager>("PopupManager");
        Hide(popups.ToastPopupObj, popups.okPopupUI, popups.okCancelPopupUI, popups.purchaseConfirmPopupUI,
            popups.popupCoupon, popups.resultUI, popups.shopSaleUI, popups.NetLoadingObj.transform);
        ShopResult(popups.resultUI);
        HideTemplates(popups.transform);

        var game = Make<GameManager>("GameManager");
        None(ref game.battleStage);
        None(ref game.battlePvp);
        game.marketUrl = "market://details?id=com.example.shadowhunter";
        Make<SoundManager>("SoundManager");
        var lang = Make<LanguageManager>("LanguageManager");
        lang.strIdList = new List<int> { 682, 683, 684 };   // loading tips in tbl_Language
        Make<ColorPrefab>("ColorPrefab");
    }

    static void MainScene()
    {
        var login = Make<LoginUI>("LoginUI");
        // Hero level at which each tutorial step opens (TutoLevel is asked for Battle and ShadowCube).
        login.tutoDataList = new List<TutoData>
        {
            new TutoData { Type = Tutorial.Gamble, Level = 1 },
            new TutoData { Type = Tutorial.Chapther, Level = 1 },
            new TutoData { Type = Tutorial.HeroLevelUp, Level = 2 },
            new TutoData { Type = Tutorial.Enchant, Level = 3 },
            new TutoData { Type = Tutorial.Battle, Level = 5 },
            new TutoData { Type = Tutorial.ShadowCube, Level = 8 },
        };
        Label(login.gameObject, "Guest Login");
        Make<BaseScene>("BaseScene");
    }

    static void CreateDummy()
    {
        var dummy = Make<CreateDummyScene>("CreateDummyScene");
        dummy.dummyData = Resources.Load<TextAsset>("Data/tbl_BattleDummy");
    }

    // StageBattle and PvpBattle: pools and effects, the UI Root with every managed UI, then the battle manager
    // (made last so that the others have started when its Start builds the characters).
    static void Battle<T>() where T : BattleBase
    {
        // Object pools: each entry a hidden template the pool copies.
        var pool = Make<ObjPoolManager>("ObjPoolManager");
        var pt = pool.transform;
        pool.PoolInfoList = new List<ObjPoolManager.PoolInfo>();
        Action<ObjPoolType, Component, int> poolOf = (type, c, count) =>
            pool.PoolInfoList.Add(new ObjPoolManager.PoolInfo { Type = type, Obj = c.gameObject, Count = count });
        poolOf(ObjPoolType.ItemButtonUI, Template<ItemButtonUI>(pt), 20);
        poolOf(ObjPoolType.DamageUI, Template<DamageUI>(pt), 10);
        var coin = Template<CoinUI>(pt, "Coin");
        coin.rig = coin.gameObject.AddComponent<Rigidbody2D>();
        poolOf(ObjPoolType.Coin, coin, 10);
        var drop = Template<DropItemTween>(pt, "DropItemUI");
        drop.tweenScale.eventReceiver = drop.gameObject;   // the shrink into the inventory button ends the flight
        drop.tweenScale.callWhenFinished = "OnTweenComplete";
        poolOf(ObjPoolType.DropItemUI, drop, 3);
        poolOf(ObjPoolType.GameblePointFx, Template<GuidedMove>(pt, "GameblePointFx"), 5);
        poolOf(ObjPoolType.MonsterQuickInfoUI, Template<QuickInfoUI>(pt, "MonsterQuickInfoUI"), 2);
        poolOf(ObjPoolType.PlayerQuickInfoUI, Template<QuickInfoUI>(pt, "PlayerQuickInfoUI"), 2);
        var addValue = Template<UILabel>(pt, "AddValueLabelUI");
        addValue.gameObject.AddComponent<gu3.widget.UITweenEventReceiver>();
        addValue.gameObject.AddComponent<TweenPosition>();
        addValue.gameObject.AddComponent<TweenAlpha>();
        poolOf(ObjPoolType.AddValueLabelUI, addValue, 5);

        var uiRoot = Empty("UI Root").transform;
        var instanceRoot = Empty("InstanceRoot", uiRoot).transform;

        Make<ColorPrefab>("ColorPrefab");
        Hide(Make<HitFxManager>("HitFxManager").damageUI);

        var stageUI = Make<StageUIManger>("StageUIManger");
        stageUI.uiAttachRoot = instanceRoot;
        None(ref stageUI.battleManager);
        Label(stageUI.LevelUpUI, "LEVEL UP");
        Hide(stageUI.LevelUpUI.transform, stageUI.battlePointAlarmUI);
        HideTemplates(stageUI.transform);
        stageUI.skillButtonList = new List<SkillButtonUI>();
        foreach (var slot in new[] { SkillSlotType.HpPotion, SkillSlotType.AtkSpeed, SkillSlotType.Skill2, SkillSlotType.Skill3, SkillSlotType.Skill4 })
        {
            var button = Make<SkillButtonUI>("SkillButton_" + slot, uiRoot);
            button.slotType = slot;
            stageUI.skillButtonList.Add(button);
        }

        var ui = Make<UIManager>("UIManager");
        ui.managedObjList = new List<UIManager.ManagedObject>();
        Action<UIType, Component, bool> add = (type, c, shown) =>
        {
            c.gameObject.SetActive(shown);
            ui.managedObjList.Add(new UIManager.ManagedObject { type = type, key = type.ToString(), uiGameObject = c.gameObject });
        };

        // Always on screen in a battle.
        var mainMenu = Make<MainMenuUI>("MainMenuUI", uiRoot);
        mainMenu.inventoryToggle.name = "InventoryButton";
        mainMenu.shadowcubeToggle.name = "ShadowCubeButton";
        Toggle(mainMenu, "CharacterInfoButton");
        Toggle(mainMenu, "StoreButton");
        add(UIType.MainMenu, mainMenu, true);
        add(UIType.Goods, Make<GoodsUI>("GoodsUI", uiRoot), true);
        add(UIType.StagePlayerInfo, Make<StagePlayerInfoUI>("StagePlayerInfoUI", uiRoot), true);
        var indicator = Make<StageIndicatorUI>("StageIndicatorUI", uiRoot);
        indicator.stageStepList = Many<Transform>(indicator, "Step", 10);
        add(UIType.StageIndicator, indicator, true);
        var funcs = Make<FuncButtonsUI>("FuncButtonsUI", uiRoot);
        funcs.speedStepList = Many<Transform>(funcs, "SpeedStep", 3).ConvertAll(t => t.gameObject);
        Label(funcs.fightBossBtn, "BOSS");
        add(UIType.FuncButtons, funcs, true);
        add(UIType.GamebleInfo, Make<GambleInfoUI>("GambleInfoUI", uiRoot), true);
        add(UIType.BuffStatusManager, Make<BuffStatusManagerUI>("BuffStatusManagerUI", uiRoot), true);

        // Opened by the code.
        var playerInfo = Make<PlayerInfoUI>("PlayerInfoUI", uiRoot);
        Toggle(playerInfo, "Tap_Normal", 20, true);
        Toggle(playerInfo, "Tap_High", 20);
        Stats(playerInfo, ModType.hp, ModType.mp, ModType.atk, ModType.def);
        add(UIType.PlayerInfo, playerInfo, false);
        var detail = Make<PlayerDetailStatInfoUI>("PlayerDetailStatInfoUI", uiRoot);
        Stats(detail, DetailStats);
        add(UIType.PlayerDetailStatInfo, detail, false);
        add(UIType.Inventory, Slots(Make<InventoryUI>("InventoryUI", uiRoot)), false);
        var compare = Make<ItemCompareUI>("ItemCompareUI", uiRoot);
        Detail(compare.itemInfoUI);
        Detail(compare.equipInfoUI);
        add(UIType.ItemCompare, compare, false);
        add(UIType.ItemFastEquip, Make<ItemFastEquipUI>("ItemFastEquipUI", uiRoot), false);
        var sell = Make<ItemSellInfoUI>("ItemSellInfoUI", uiRoot);
        sell.levelSlider.numberOfSteps = 11;   // level 10 … 110
        sell.tierSlider.numberOfSteps = 13;    // tier 1 … 13
        sell.gradeSlider.numberOfSteps = 6;    // grade 1 … 6
        sell.confirmDescLabel.transform.parent = sell.confirmObj.transform;   // the confirm and result panels hold their texts
        sell.priceLabel.transform.parent = sell.confirmObj.transform;
        sell.resultDescLabel.transform.parent = sell.resultObj.transform;
        add(UIType.ItemSellInfo, sell, false);
        var setInfo = Make<SetItemInfoUI>("SetItemInfoUI", uiRoot);
        SetRow(setInfo.infoRsc);
        add(UIType.SetItemInfo, setInfo, false);
        var gamble = Make<GambleUI>("GambleUI", uiRoot);
        gamble.fillTween.eventReceiver = gamble.gameObject;   // the gauge fills, then the result shows
        gamble.fillTween.callWhenFinished = "OnFillTweenFinish";
        gamble.fillTween.from = 0f;
        gamble.fillTween.to = 1f;
        gamble.fillTween.duration = 1.5f;
        gamble.fillTween.enabled = false;   // played by the code (StartTween), not on showing
        Hide(gamble.FailObj.transform, gamble.SuccessObj.transform);
        gamble.goldCostLabel.transform.parent = gamble.goldButton.transform;   // each cost sits on its button
        gamble.cashCostLabel.transform.parent = gamble.cashButton.transform;
        Label(gamble.adButton.gameObject, "Free (video)");
        add(UIType.Gameble, gamble, false);
        var cube = Make<ShadowCubeUI>("ShadowCubeUI", uiRoot);
        cube.slotList = Many<Transform>(cube, "Slot", 5);
        cube.failObj.AddComponent<DestroyDelay>();      // result effects: gone after a while, then the cube UI resets
        cube.successObj.AddComponent<DestroyDelay>();
        Hide(cube.failObj.transform, cube.successObj.transform);
        None(ref cube.resultObj);
        None(ref cube.resultIconObj);
        add(UIType.ShadowCube, cube, false);
        var enchant = Make<MagicEnchantUI>("MagicEnchantUI", uiRoot);
        enchant.curOptionListUI.statUIRsc.gameObject.AddComponent<UIDragScrollView>();
        enchant.resultOptionListUI.statUIRsc.gameObject.AddComponent<UIDragScrollView>();
        enchant.freeLabel.transform.parent = enchant.freeBtnObj.transform;      // the free count and the price sit on their buttons
        enchant.priceLabel.transform.parent = enchant.diaBtnObj.transform;
        add(UIType.MagicEnchant, enchant, false);
        add(UIType.MagicEnchantOptionSelect, Make<MagicEnchantOptionSelectUI>("MagicEnchantOptionSelectUI", uiRoot), false);
        var map = Make<MapSelectUI>("MapSelectUI", uiRoot);
        Label(map.listItemRsc.lockObj, "Locked");
        map.difficultyBtnList = Many<DifficultySelectUI>(map, "Difficulty", 5);
        add(UIType.MapSelect, map, false);
        var shop = Make<ShopUI>("ShopUI", uiRoot);
        foreach (var tab in new[] { "Package", "Equipment", "Gold", "Dia", "Hornor", "Etc" })
            Toggle(shop, "Shop_" + tab + "_Tap", shop.toggleGroupID, tab == "Package").onChange = shop.OnClickTap;
        shop.honorPointLabel.transform.parent = shop.honorPointRoot.transform;   // the honor balance shows on the Honor tab only
        shop.honorPointRoot.SetActive(false);
        add(UIType.Shop, shop, false);
        var achieve = Make<AchievementUI>("AchievementUI", uiRoot);
        Toggle(achieve, "Tap_AchiDaily", 21, true);
        Toggle(achieve, "Tap_AchiMission", 21);
        add(UIType.Achievement, achieve, false);
        var option = Make<OptionUI>("OptionUI", uiRoot);
        Label(option.googlePlayLoginObj, "Google Play");
        Label(option.facebookLoginObj, "Facebook");
        Label(option.logoutObj, "Log Out");
        option.userInfoLabel.transform.parent = option.loginConfirmPopup.transform;   // "which save to keep" shows the server's save
        add(UIType.Option, option, false);
        add(UIType.Tutorial, Make<TutorialUI>("TutorialUI", uiRoot), false);
        var pvpMain = Make<PvpMainUI>("PvpMainUI", uiRoot);
        pvpMain.TiketObjList = Many<Transform>(pvpMain, "Ticket", 5).ConvertAll(t => t.gameObject);
        pvpMain.TicketIconList = Many<UISprite>(pvpMain, "TicketIcon", 5);
        Hide(pvpMain.rewardReceiveUI);   // shown when a daily reward is claimed
        add(UIType.PvpMain, pvpMain, false);
        add(UIType.PvpBattle, Make<PvpBattleUI>("PvpBattleUI", uiRoot), false);
        add(UIType.PvpResult, Make<PvpResultUI>("PvpResultUI", uiRoot), false);
        var ranking = Make<PvpRankingUI>("PvpRankingUI", uiRoot);
        Toggle(ranking, "Tap_Ranking", 22, true);
        Toggle(ranking, "Tap_Grade", 22);
        add(UIType.PvpRanking, ranking, false);
        add(UIType.PvpReward, Make<PvpRewardUI>("PvpRewardUI", uiRoot), false);
        var userInfo = Slots(Make<PvpUserInfoUI>("PvpUserInfoUI", uiRoot));   // another player's equipment, stats and sets
        Stats(userInfo.detailInfoUI, DetailStats);
        SetRow(userInfo.setItemInfoUI.infoRsc);
        add(UIType.PvpUserInfo, userInfo, false);

        HideTemplates(uiRoot);

        var battle = Make<T>(typeof(T).Name);
        battle.uiAttachRoot = instanceRoot;
        battle.uiInstanceRoot = instanceRoot;
        None(ref battle.player);
        None(ref battle.target);
        var stage = battle as BattleStageManager;
        if (stage != null)
            foreach (var chat in new[] { "Chat_1_1_Open", "Chat_1_10_End" })   // tbl_Stage chatDirectionOpening / Ending
            {
                var animation = Make<Animation>(chat, stage.chatDir.transform, false);
                animation.clip.length = 3f;
            }
        battle.playerRootTrans.localPosition = new Vector3(-1.5f, 0f, 0f);
        battle.targetRootTrans.localPosition = new Vector3(1.5f, 0f, 0f);
    }

    static readonly EquipmentType[] Parts =
    {
        EquipmentType.MainWeapon, EquipmentType.SubWeapon, EquipmentType.Helmet, EquipmentType.Amor, EquipmentType.Bracelet,
        EquipmentType.Earring, EquipmentType.Necklace, EquipmentType.Pants, EquipmentType.Ring, EquipmentType.Shoes,
    };

    static readonly ModType[] DetailStats =
    {
        ModType.str, ModType.dex, ModType.intelli, ModType.wis, ModType.sta, ModType.hp, ModType.mp,
        ModType.hpRec, ModType.mpRec, ModType.atk, ModType.def, ModType.atkSpd, ModType.criRate, ModType.criDmgRate,
        ModType.defPrcRate, ModType.blcRate, ModType.blcDmgRate, ModType.expRate, ModType.goldRate, ModType.dropRate,
    };

    // A set-bonus row (SetItemInfoUI copies one per set, an item detail holds one): an option per 3, 5 and 7 parts, a state icon per part.
    static void SetRow(SetItemDetailInfoUI ui)
    {
        ui.statUiList = Many<ItemStatUI>(ui, "SetOption", 3);
        ui.statUiWidgetList = Many<UIWidget>(ui, "SetOptionBg", 3);
        foreach (var part in Parts) Make<SetItemStateIconUI>("State_" + part, ui.transform).equipmentType = part;
    }

    // An item detail panel: its set row, and the function buttons it turns off for an item that is not the player's.
    static void Detail(ItemDetailInfoUI ui)
    {
        SetRow(ui.setItemInfoUI);
        var equip = Make<UIButton>("EquipButton", ui.transform);
        var enchant = Make<UIButton>("EnchantButton", ui.transform);
        ui.equipButtonLabel.transform.parent = equip.transform;
        ui.enchantButtonLabel.transform.parent = enchant.transform;
        ui.btnList = new List<UIButton> { ui.lockButton, ui.sellButton, equip, enchant, ui.shadowBtn };
    }

    // One equipment slot per part (InventoryUI and PvpUserInfoUI collect their ItemSlotUI children).
    static T Slots<T>(T ui) where T : Component
    {
        foreach (var part in Parts) Make<ItemSlotUI>("Slot_" + part, ui.transform).type = part;
        return ui;
    }

    // One stat row per type (PlayerInfoUI and PlayerDetailStatInfoUI collect their StatUI children).
    static void Stats(Component ui, params ModType[] types)
    {
        foreach (var type in types) Make<StatUI>("Stat_" + type, ui.transform).type = type;
    }

    // The reward icons ShopResultUI copies per reward.
    static void ShopResult(ShopResultUI ui)
    {
        Hide(ui.goldIcon, ui.diaIcon, ui.honorIcon, ui.inventory, ui.gamblePoint, ui.gambleBoxCount, ui.consumeItemUI);
    }

    // ---- prefabs --------------------------------------------------------------------------------------------

    // A character: its Spine skeleton (Resources/Spine/<skeleton>.json) on the same object, as CharacterBase expects.
    static void Character<T>(GameObject go, string skeleton, CharacterType type) where T : CharacterBase
    {
        var anim = go.AddComponent<SkeletonAnimation>();
        anim.skeletonDataAsset.skeletonJSON = Resources.Load<TextAsset>("Spine/" + skeleton);
        go.AddComponent<MeshRenderer>();
        var c = go.AddComponent<T>();
        None(ref c.skeletonAnim);
        c.skeletonAnim = anim;
        None(ref c.target);
        None(ref c.battleMgr);
        None(ref c.quickInfoUi);
        None(ref c.shaderManager);
        c.stat.Type = type;
        c.stat.Level = 1;
    }
}
