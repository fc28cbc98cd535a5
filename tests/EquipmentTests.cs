/*
 * Plays the equipment features through their UI handlers as a tap would: the inventory, the
 * compare window, equip and unequip, lock, sell and bulk sell, expansion, stat level-ups and set
 * bonuses. Items are created through the data manager and saved at once. The helpers then open
 * windows from the main menu and find the list button, slot or row to act on, and each assertion
 * reads the labels those windows show. Each test runs in a fresh game; Restart is used where a
 * change must survive a reload.
 */
using System;
using System.Linq;
using ClientEnum;
using ClientStructure;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }
    /// <summary>
    /// The hero is fetched from the battle stage at each use, so its stats are read as they stand
    /// after each equip.
    /// </summary>
    static CharacterBase Hero { get { return Game.Get<BattleStageManager>().player; } }

    static T Ui<T>(UIType _type) where T : Component
    {
        // Windows are found by their UI type through the stage UI manager, whether or not they are
        // showing.
        return SingletonLocal<StageUIManger>.Instance.GetUI<T>(_type);
    }

    // An item as a drop or a reward brings it, through the game's own item maker (saved at once).
    static EquipmentItem Give(int _id, GradeType _grade = GradeType.Normal, TierType _tier = TierType.Tier_1)
    {
        // The naming grade comes from the table for the requested grade, so the new item gets the
        // name that grade would give a drop.
        var naming = TableData.Instance.FindItemNamingGradeForDifficulty(_grade);
        return Data.CreateNewEquipItem(_id, null, naming, _grade, 1, false, _tier);
    }

    // A tap on the toggle NAME under OWNER: the handler reads UIToggle.current, as NGUI's onChange does.
    static void Tap(Component _owner, string _name, Action _handler)
    {
        // The toggle is searched among inactive children too, since a tab's toggle may be hidden
        // while its page is closed.
        UIToggle.current = _owner.GetComponentsInChildren<UIToggle>(true).First(t => t.name == _name);
        UIToggle.current.value = true;
        _handler();
        // Clearing current afterwards keeps a later handler from reading a toggle left over from
        // this tap.
        UIToggle.current = null;
    }

    static InventoryUI OpenInventory()
    {
        var menu = Game.Get<MainMenuUI>();
        Tap(menu, "InventoryButton", menu.OnClickMainMenu);
        return Ui<InventoryUI>(UIType.Inventory);
    }

    // A tap on the item's button in the inventory list: its detail opens in the compare window.
    static ItemDetailInfoUI Inspect(InventoryUI _inventory, EquipmentItem _item)
    {
        _inventory.inventoryListUI.GetItemButtonUI(_item.SerialID).OnClick();
        return Ui<ItemCompareUI>(UIType.ItemCompare).itemInfoUI;
    }

    static ItemButtonUI Slot(InventoryUI _inventory, EquipmentType _part)
    {
        // First throws if the window has no slot for the part. FirstOrDefault returns null for an
        // empty slot, which is how an unequip is checked.
        return _inventory.GetComponentsInChildren<ItemSlotUI>().First(s => s.type == _part).GetComponentsInChildren<ItemButtonUI>().FirstOrDefault();
    }

    static ItemStatUI[] Rows(ItemDetailInfoUI _detail)
    {
        return _detail.statRootGrid.GetComponentsInChildren<ItemStatUI>();
    }


    static LevelUpListUI Row(PlayerInfoUI _info, string _name)
    {
        // Matching the name plus two spaces and "Lv." keeps a row such as "Power  Lv.0" from
        // matching another row whose name only begins with the same word.
        return _info.GetComponentsInChildren<LevelUpListUI>().First(r => r.typeNameLabel.text.StartsWith(_name + "  Lv."));
    }

    static PlayerInfoUI OpenPlayerInfo()
    {
        var menu = Game.Get<MainMenuUI>();
        Tap(menu, "CharacterInfoButton", menu.OnClickMainMenu);
        return Ui<PlayerInfoUI>(UIType.PlayerInfo);
    }

    // ---- inventory and item detail --------------------------------------------------------------------------

    [Fact]
    public void TheInventoryButtonListsEquipmentAndPotionsByTabWithTheCountAgainstTheMaximum()
    {
        using (var game = Game.Started())
        {
            var sword = Give(1001);
            var ring = Give(1009);
            var potion = Data.CreateNewConsumeItem(2001, 3);
            var inventory = OpenInventory();
            var list = inventory.inventoryListUI;

            Assert.True(inventory.gameObject.activeInHierarchy);
            // The count covers equipment only: two items against the 30 starting slots, with the
            // potion left out.
            Assert.Equal("2/30", inventory.countLabel.text);
            // Keys are sorted, since a dictionary's order is not to be relied on.
            Assert.Equal(new[] { sword.SerialID, ring.SerialID }, list.itemDict.Keys.OrderBy(k => k));
            Assert.Equal("Lv.1", list.GetItemButtonUI(ring.SerialID).levelLabel.text);

            // The consumable tab swaps the list over to potions, and the count label shows the
            // stack of 3.
            Tap(list, "consumableToggle", list.OnClickTap);
            Assert.Equal(new[] { potion.SerialID }, list.itemDict.Keys);
            Assert.Equal("3", list.GetItemButtonUI(potion.SerialID).countLabel.text);
        }
    }

    [Fact]
    public void InspectingAnItemShowsItsNameGradePartAndOptionsAgainstTheEquippedOne()
    {
        using (var game = Game.Started())
        {
            var worn = Give(1009);
            // A ring is worn first, so the compare window has an equipped item to set the new ring
            // against.
            SingletonLocal<GameManager>.Instance.EquippedChange(worn.SerialID);
            var ring = Give(1009, GradeType.Hell, TierType.Tier_3);
            var detail = Inspect(OpenInventory(), ring);
            game.Run(0.1f);

            var compare = Ui<ItemCompareUI>(UIType.ItemCompare);
            Assert.True(compare.gameObject.activeInHierarchy);
            Assert.Equal("Iron Ring", detail.nameLabel.text);
            Assert.Matches(@"^\(.*Hell.* Ring\)$", detail.typeLabel.text);
            Assert.Equal("Equip", detail.equipButtonLabel.text);
            var main = Rows(detail)[0];
            Assert.Equal(Client.Util.GetValueString(ring.MainOpt), main.valueLabel.text);
            // The expected gain is the new main option less the worn ring's value of the same
            // type, formatted by the same helper inside parentheses.
            double more = ring.MainOpt._val - worn.ValueDict[ring.MainOpt.Type]._val;
            Assert.Equal("(" + Client.Util.GetValueString(ring.MainOpt.VarType, more) + ")", main.addValueLabel.text);
            // One row for the main option and one for each sub option.
            Assert.Equal(1 + ring.SubOptList.Count, Rows(detail).Length);

            Assert.True(compare.equipInfoUI.gameObject.activeSelf);
            Assert.Equal("Iron Ring", compare.equipInfoUI.nameLabel.text);
            Assert.Equal("Unequip", compare.equipInfoUI.equipButtonLabel.text);
        }
    }

    [Fact]
    public void AnotherPlayersItemShowsFromItsProfileComparedWithTheOwnEquippedOne()
    {
        using (var game = Game.WithDummies())
        {
            // The hero starts at level 1, so four levels reach the PvP level.
            Data.AddLevel(4);   // PvP opens at level 5
            var sword = Give(1001);
            SingletonLocal<GameManager>.Instance.EquippedChange(sword.SerialID);
            Game.Get<FuncButtonsUI>().OnClickPvp();
            // Three seconds let the PvP window load its list of targets.
            game.Run(3);
            Ui<PvpMainUI>(UIType.PvpMain).targetListObjList[0].OnClickShowDetailBtn();
            game.Run(1);
            var profile = Ui<PvpUserInfoUI>(UIType.PvpUserInfo);
            profile.GetComponentsInChildren<ItemSlotUI>().First(s => s.type == EquipmentType.MainWeapon).GetComponentsInChildren<ItemButtonUI>().FirstOrDefault().OnClick();

            var compare = Ui<ItemCompareUI>(UIType.ItemCompare);
            // The target whose detail data has loaded is the one whose profile was opened.
            var theirs = PvpDataManager.Instance.TargetUserDict.Values.First(u => u.IsDetailData).EquippedItemDict[EquipmentType.MainWeapon];
            Assert.True(compare.gameObject.activeInHierarchy);
            Assert.Equal(LanguageManager.Instance.GetStr(theirs.ItemTbl.itemName), compare.itemInfoUI.nameLabel.text);
            Assert.Equal(Client.Util.GetValueString(theirs.MainOpt), Rows(compare.itemInfoUI)[0].valueLabel.text);
            // The right-hand side shows the viewer's own equipped sword, not the target's.
            Assert.Equal("Rusty Sword", compare.equipInfoUI.nameLabel.text);
        }
    }

    // ---- equip and unequip ----------------------------------------------------------------------------------

    [Fact]
    public void EquippingShowsTheBattlePointRiseAndPutsTheItemOnTheHeroUnequippingTakesItOff()
    {
        using (var game = Game.Started())
        {
            var ring = Give(1009);
            var inventory = OpenInventory();
            // Battle points are taken as long so the rise and its N0 text are whole numbers. For
            // example, 1234 then 1334 show as "1,334" and "( +100)" with a comma as group
            // separator.
            long before = (long)Hero.stat.FightPowerAll;
            Inspect(inventory, ring).OnClickEquip();

            long after = (long)Hero.stat.FightPowerAll;
            var alarm = SingletonLocal<StageUIManger>.Instance.battlePointAlarmUI;
            Assert.True(ring.IsEuqipped);
            Assert.True(after > before);
            Assert.True(alarm.gameObject.activeSelf);
            Assert.Equal(after.ToString("N0"), alarm.currentPoint.text);
            Assert.Equal("( +" + (after - before).ToString("N0") + ")", alarm.changePoint.text);
            Assert.Contains(ring, Hero.stat.EquippedItemList);
            // The tolerance is three decimal places, as the stat is a double.
            Assert.Equal(ring.ValueDict[ring.MainOpt.Type]._val, Hero.stat.ItemDict[ring.MainOpt.Type]._val, 3);
            Assert.False(Ui<ItemCompareUI>(UIType.ItemCompare).gameObject.activeSelf);
            Assert.Equal(ring.SerialID, Slot(inventory, EquipmentType.Ring).SerialNo);

            // Tapping the worn ring's slot opens it in the compare window, where the same equip
            // button takes it off.
            Slot(inventory, EquipmentType.Ring).OnClick();
            Ui<ItemCompareUI>(UIType.ItemCompare).itemInfoUI.OnClickEquip();
            Assert.False(ring.IsEuqipped);
            Assert.DoesNotContain(ring, Hero.stat.EquippedItemList);
            Assert.Equal(0, Hero.stat.ItemDict[ring.MainOpt.Type]._val, 3);
            // The unequip reports a fall of the same size as the rise from equipping.
            Assert.Equal("( -" + (after - before).ToString("N0") + ")", alarm.changePoint.text);
            Assert.Null(Slot(inventory, EquipmentType.Ring));
        }
    }

    [Fact]
    public void AnItemAboveTheHerosLevelIsNotEquippedAndSaysWhy()
    {
        using (var game = Game.Started())
        {
            var blade = Give(1011);   // level 10
            Inspect(OpenInventory(), blade).OnClickEquip();

            Assert.False(blade.IsEuqipped);
            Assert.Contains("Your level is too low to equip this item.", Game.Toasts());
            Assert.DoesNotContain(blade, Hero.stat.EquippedItemList);
            // The window stays open after the refusal.
            Assert.True(Ui<ItemCompareUI>(UIType.ItemCompare).gameObject.activeSelf);
        }
    }

    [Fact]
    public void EquippingAnItemTakesOffTheOneWornOnThatPart()
    {
        using (var game = Game.Started())
        {
            var first = Give(1009);
            var second = Give(1009);
            var sword = Give(1001);
            // The second ring replaces the first on the ring part, and the sword on the weapon
            // part is left in place.
            foreach (var item in new[] { first, sword, second })
                SingletonLocal<GameManager>.Instance.EquippedChange(item.SerialID);

            Assert.False(first.IsEuqipped);
            Assert.Same(second, Data.GetEquippedItemOfType(EquipmentType.Ring));
            Assert.Same(sword, Data.GetEquippedItemOfType(EquipmentType.MainWeapon));
            // The list is sorted by part, so the check does not depend on the order of equipping.
            Assert.Equal(new[] { sword, second }, Hero.stat.EquippedItemList.OrderBy(i => i.EquipPartsType));
        }
    }

    // ---- lock and sell --------------------------------------------------------------------------------------

    [Fact]
    public void ALockIsShownBlocksTheSaleAndIsKeptAfterARestartThenUnlocks()
    {
        using (var game = Game.Started())
        {
            var ring = Give(1009);
            var inventory = OpenInventory();
            var detail = Inspect(inventory, ring);
            Assert.Equal("Lock", detail.lockButtonLabel.text);
            detail.OnClickLock();

            Assert.Equal("Unlock", detail.lockButtonLabel.text);
            Assert.False(detail.sellButton.isEnabled);
            Assert.True(inventory.inventoryListUI.GetItemButtonUI(ring.SerialID).lockObj.activeSelf);

            game.Restart();
            // The lock was saved, so the reloaded item still has it.
            Assert.True(Data.GetEquipmentItemInfo(ring.SerialID).IsLock);

            inventory = OpenInventory();
            // The item is fetched again by serial, so the detail shows it as loaded after the
            // restart.
            detail = Inspect(inventory, Data.GetEquipmentItemInfo(ring.SerialID));
            Assert.Equal("Unlock", detail.lockButtonLabel.text);
            detail.OnClickLock();
            Assert.Equal("Lock", detail.lockButtonLabel.text);
            Assert.True(detail.sellButton.isEnabled);
            Assert.False(Data.GetEquipmentItemInfo(ring.SerialID).IsLock);
        }
    }

    [Fact]
    public void SellingAnItemPaysItsSellPriceAndTakesItOutOfTheInventory()
    {
        using (var game = Game.Started())
        {
            var ring = Give(1009);
            var inventory = OpenInventory();
            int gold = Data.GetCurGold();
            Inspect(inventory, ring).OnClickSell();

            Assert.Null(Data.GetEquipmentItemInfo(ring.SerialID));
            // This ring sells for 10 gold, which the toast also names.
            Assert.Equal(gold + 10, Data.GetCurGold());
            Assert.Contains("10 Gold", Game.Toasts());
            Assert.False(Ui<ItemCompareUI>(UIType.ItemCompare).gameObject.activeSelf);
            Assert.Null(inventory.inventoryListUI.GetItemButtonUI(ring.SerialID));
            Assert.Equal("0/30", inventory.countLabel.text);

            game.Restart();   // the sale's gold was saved with it
            // At least, since play after the restart may add gold.
            Assert.True(Data.GetCurGold() >= gold + 10);
        }
    }

    [Fact]
    public void AnEquippedItemsSellButtonIsOff()
    {
        using (var game = Game.Started())
        {
            var worn = Give(1009);
            SingletonLocal<GameManager>.Instance.EquippedChange(worn.SerialID);
            Assert.False(Inspect(OpenInventory(), worn).sellButton.isEnabled);
        }
    }

    // ---- bulk sell ------------------------------------------------------------------------------------------

    [Fact]
    public void BulkSellPreviewsTheFilterSellsOnConfirmReportsAndRemembersTheFilter()
    {
        using (var game = Game.Started())
        {
            var swords = new[] { Give(1001), Give(1002) };
            var nightmare = Give(1003, GradeType.Nightmare);
            var inventory = OpenInventory();
            int gold = Data.GetCurGold();
            inventory.OnClickSellButton();
            var sell = Ui<ItemSellInfoUI>(UIType.ItemSellInfo);
            Assert.True(sell.gameObject.activeInHierarchy);
            // The starting filter is level 10, tier 3 and Normal grade or lower. It takes both
            // Normal swords and leaves the Nightmare one.
            Assert.Equal("Level 10 or lower", sell.levelLabel.text);
            Assert.Matches("Tier 3.* or lower$", sell.tierLabel.text);
            Assert.Matches("Normal.* grade or lower$", sell.gradeLabel.text);

            sell.OnClickOpenConfirm();
            Assert.True(sell.confirmObj.activeSelf);
            Assert.Equal("20", sell.priceLabel.text);
            // Opening the confirm only previews the total: all three items remain until OK is
            // pressed.
            Assert.Equal(3, Data.GetCurInvenCount());
            sell.OnClickConfirmOK();
            Assert.True(sell.resultObj.activeSelf);
            Assert.Equal("Sold 2 items for 20 gold.", sell.resultDescLabel.text);
            Assert.Equal(gold + 20, Data.GetCurGold());
            Assert.All(swords, s => Assert.Null(Data.GetEquipmentItemInfo(s.SerialID)));
            Assert.Equal("1/30", inventory.countLabel.text);

            sell.OnClickResultClose();
            inventory.OnClickSellButton();
            // Raising the grade filter one step takes in the Nightmare item; the later reopen
            // shows this setting kept.
            sell.OnGradeValueChange(1);
            sell.OnClickOpenConfirm();
            sell.OnClickConfirmOK();
            Assert.Null(Data.GetEquipmentItemInfo(nightmare.SerialID));
            sell.OnClickResultClose();

            inventory.OnClickSellButton();
            Assert.Matches("Nightmare.* grade or lower$", sell.gradeLabel.text);
            // A reopen starts on the filter page, with neither the confirm nor the result showing.
            Assert.False(sell.confirmObj.activeSelf);
            Assert.False(sell.resultObj.activeSelf);
        }
    }

    [Fact]
    public void BulkSellSkipsEquippedLockedAndAboveFilterItemsAndSaysWhenNothingMatches()
    {
        using (var game = Game.Started())
        {
            var worn = Give(1001);
            SingletonLocal<GameManager>.Instance.EquippedChange(worn.SerialID);
            var locked = Give(1002);
            Data.SetItemLock(locked.SerialID, true);
            // Each item is kept for a different reason: one is worn, one is locked, one is tier 4
            // above the tier filter, and one is Hell grade above the grade filter.
            var kept = new[] { worn, locked, Give(1003, GradeType.Normal, TierType.Tier_4), Give(1004, GradeType.Hell) };
            var inventory = OpenInventory();
            int gold = Data.GetCurGold();
            inventory.OnClickSellButton();
            var sell = Ui<ItemSellInfoUI>(UIType.ItemSellInfo);
            sell.OnClickOpenConfirm();
            Assert.Equal("0", sell.priceLabel.text);
            sell.OnClickConfirmOK();

            Assert.Equal("There are no items to sell.", sell.resultDescLabel.text);
            Assert.All(kept, k => Assert.NotNull(Data.GetEquipmentItemInfo(k.SerialID)));
            Assert.Equal(gold, Data.GetCurGold());
        }
    }

    // ---- inventory expansion --------------------------------------------------------------------------------

    [Fact]
    public void ExpandingTheInventoryPaysDiamondsForFiveMoreSlots()
    {
        using (var game = Game.Started())
        {
            Data.AddCash(100);
            var inventory = OpenInventory();
            // The first expansion costs 10 diamonds and the next 20. In the later test, forty
            // steps of five slots take 30 slots to 230, at 10 up to 400 diamonds, which sum to
            // 8200.
            Assert.Equal("10", inventory.extendCostLabel.text);
            inventory.OnClickExtendButton();

            Assert.Equal(90, Data.GetCurCash());
            Assert.Equal("0/35", inventory.countLabel.text);
            Assert.Equal("20", inventory.extendCostLabel.text);
        }
    }

    [Fact]
    public void ExpansionFailsWithoutEnoughDiamondsAndAfterTheLastStep()
    {
        using (var game = Game.Started())
        {
            var inventory = OpenInventory();
            inventory.OnClickExtendButton();
            Assert.Contains("Not enough diamonds.", Game.Toasts());
            Assert.Equal("0/30", inventory.countLabel.text);

            Data.AddCash(10000);
            // Every allowed step is bought, after which the button turns off and a further tap
            // only toasts.
            for (int i = 0; i < g_Arg.invenExtendLimit; i++) inventory.OnClickExtendButton();
            Assert.Equal(10000 - 8200, Data.GetCurCash());
            Assert.Equal("0/230", inventory.countLabel.text);
            Assert.False(inventory.extendButton.isEnabled);
            inventory.OnClickExtendButton();
            Assert.Contains("The inventory cannot be expanded any further.", Game.Toasts());
            Assert.Equal(1800, Data.GetCurCash());
            Assert.Equal("0/230", inventory.countLabel.text);
        }
    }

    // ---- stat and skill level-up ----------------------------------------------------------------------------

    [Fact]
    public void LevellingUpAStatWithGoldChargesItsPriceAndRaisesTheStat()
    {
        using (var game = Game.Started())
        {
            Data.AddGold(1000);
            int gold = Data.GetCurGold();
            var info = OpenPlayerInfo();
            var power = Row(info, "Power");
            double attack = BattleDataManager.Instance.playerStat.FinalDict[ModType.atk]._val;
            // Power's first level costs 75 gold and its next 120; it raises attack by 2 and is
            // stored under key 3.
            Assert.Equal("75", power.priceLabel.text);
            power.OnClickLevelUpButton();

            Assert.Equal(gold - 75, Data.GetCurGold());
            Assert.Equal(1, Data.GetCurStatLevelDict()[3]);
            Assert.StartsWith("Power  Lv.1", power.typeNameLabel.text);
            Assert.Equal("120", power.priceLabel.text);
            Assert.Equal(attack + 2, BattleDataManager.Instance.playerStat.FinalDict[ModType.atk]._val, 3);
        }
    }

    [Fact]
    public void ASkillTabLevelUpPricedInDiamondsChargesDiamonds()
    {
        using (var game = Game.Started())
        {
            Data.AddCash(100);
            int gold = Data.GetCurGold();
            var info = OpenPlayerInfo();
            // The high tab holds levels priced in diamonds; Wisdom costs 10 and is stored under
            // key 7, with gold left unchanged.
            Tap(info, "Tap_High", info.OnChangeTap);
            var wisdom = Row(info, "Wisdom");
            Assert.Equal("10", wisdom.priceLabel.text);
            wisdom.OnClickLevelUpButton();

            Assert.Equal(90, Data.GetCurCash());
            Assert.Equal(gold, Data.GetCurGold());
            Assert.Equal(1, Data.GetCurStatLevelDict()[7]);
            Assert.StartsWith("Wisdom  Lv.1", wisdom.typeNameLabel.text);
        }
    }

    [Fact]
    public void APriceAboveTheGoldHeldTurnsTheButtonOffAndLeavesTheLevel()
    {
        using (var game = Game.Started())
        {
            // Gold is set to exactly 74, one below Power's price of 75.
            Data.AddGold(-Data.GetCurGold() + 74);
            var power = Row(OpenPlayerInfo(), "Power");
            Assert.False(power.levelUpBtn.isEnabled);
            power.OnClickLevelUpButton();

            Assert.Equal(74, Data.GetCurGold());
            // No level entry is written for the stat when the purchase is refused.
            Assert.False(Data.GetCurStatLevelDict().ContainsKey(3));
            Assert.StartsWith("Power  Lv.0", power.typeNameLabel.text);
        }
    }

    // ---- detailed stats and set bonuses ---------------------------------------------------------------------

    // Set 1 on three parts, as if their set rolls had come up.
    static EquipmentItem[] WearSet(params int[] _ids)
    {
        var items = _ids.Select(id => Give(id)).ToArray();
        foreach (var item in items)
        {
            // The set id is given before equipping, so the equip counts the item toward set 1.
            item.SetId = 1;
            SingletonLocal<GameManager>.Instance.EquippedChange(item.SerialID);
        }
        return items;
    }

    [Fact]
    public void TheDetailedStatsAndTheActiveSetBonusShowFromTheInventoryAndThePlayerInfo()
    {
        using (var game = Game.Started())
        {
            WearSet(1001, 1002, 1003);
            var inventory = OpenInventory();
            inventory.OnClickSetItemButton();
            var sets = Ui<SetItemInfoUI>(UIType.SetItemInfo);
            var warrior = sets.GetComponentsInChildren<SetItemDetailInfoUI>().Single();
            Assert.Equal("Warrior's Set", warrior.nameLabel.text);
            // With three parts worn, only the first bonus row shows at full alpha and the higher
            // ones are dimmed to half.
            Assert.Equal(new[] { 1f, 0.5f, 0.5f }, warrior.statUiWidgetList.Select(w => w.alpha));
            Assert.Equal("Attack", warrior.statUiList[0].typeLabel.text);

            inventory.OnClickDetailButton();
            var detail = Ui<PlayerDetailStatInfoUI>(UIType.PlayerDetailStatInfo);
            Assert.False(sets.gameObject.activeSelf);
            Assert.True(detail.gameObject.activeInHierarchy);
            var stat = BattleDataManager.Instance.playerStat;
            // Every stat row shows the hero's final value for its type, formatted by the same
            // helper.
            Assert.All(detail.GetComponentsInChildren<StatUI>(), r => Assert.Equal(Client.Util.GetValueString(stat.FinalDict[r.type]), r.valueLabel.text));

            // The inventory is hidden first, so the same detail window can then open under the
            // player info.
            SingletonLocal<StageUIManger>.Instance.HideUI(UIType.Inventory);
            var info = OpenPlayerInfo();
            info.OnClickDetailButton();
            Assert.True(detail.gameObject.activeInHierarchy);
            // Opened from the player info, the detail window is moved under that window's detail
            // root, and a second click closes it.
            Assert.Same(info.detailInfoRoot, detail.transform.parent);
            info.OnClickDetailButton();
            Assert.False(detail.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ASetBonusCountsFromThreePartsOfTheSameSet()
    {
        using (var game = Game.Started())
        {
            WearSet(1001, 1002);
            var inventory = OpenInventory();
            inventory.OnClickSetItemButton();
            var sets = Ui<SetItemInfoUI>(UIType.SetItemInfo);
            // Two parts of the set give no entry and no attack bonus.
            Assert.Empty(sets.GetComponentsInChildren<SetItemDetailInfoUI>());
            Assert.Equal(0, Hero.stat.SetItemModDict[ModType.atk]._val);

            WearSet(1003);
            // The button is pressed twice, as the set window is already open from the first press;
            // the list is read after the second.
            inventory.OnClickSetItemButton();
            inventory.OnClickSetItemButton();
            Assert.Single(sets.GetComponentsInChildren<SetItemDetailInfoUI>());
            // The third part brings the set's attack bonus of 10.
            Assert.Equal(10, Hero.stat.SetItemModDict[ModType.atk]._val);
        }
    }
}
