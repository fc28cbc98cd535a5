/*
 * Exercises the tier-upgrade cube opened from an equipment item's detail window. Drop creates Lv.1
 * equipment 1001 at a chosen tier and returns its serial, which every later call uses as the key.
 * OpenWith opens the cube with that item as its target, and Tap toggles inventory entries in and
 * out of the material list. AtLevel8 meets the cube's level gate and gives enough gold for its
 * price. Before Play, tests set Time.timeScale to zero so battle kills cannot change gold while
 * the cube's eight-second run plays.
 */
using System.Linq;
using ClientEnum;
using UnityEngine;
using Xunit;

public class ShadowCubeTests
{
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }


    // An equipment drop, made as the game makes drops: Lv.1 item 1001 (cube exp 10 x tier, needs 30 x tier, costs 100 x tier gold).
    static ulong Drop(TierType _tier)
    {
        // Created through the game's own drop call at Normal grade for Normal difficulty, so the
        // item's cube exp, need and price follow its tier as the comment above gives them.
        return Data.CreateNewEquipItem(1001, null, TableData.Instance.FindItemNamingGradeForDifficulty(GradeType.Normal), GradeType.Normal, 1, false, _tier).SerialID;
    }

    // The cube button of the item's detail window (inventory tap -> ItemCompareUI); the cube picks the item as its target.
    static ShadowCubeUI OpenWith(Game _game, ulong _target)
    {
        StageUIManger.Instance.OnClickItemButton(_target);
        // Run(0.2f) gives the window time to open before ShadowCubeUI is looked up.
        Game.Get<ItemCompareUI>().itemInfoUI.OnClickShadowCube();
        _game.Run(0.2f);
        return Game.Get<ShadowCubeUI>();
    }

    static void Tap(ShadowCubeUI _cube, ulong _item)
    {
        // A tap toggles the item: a second tap on the same item takes it back out of the
        // materials.
        _cube.inventoryListUI.GetItemButtonUI(_item).OnClick();
    }

    static Game AtLevel8()
    {
        var game = Game.Started();
        // The hero starts at level 1, so seven levels bring him to 8.
        Data.AddLevel(7);   // the cube opens at hero level 8
        Data.AddGold(10000);
        return game;
    }

    [Fact]
    public void MaterialsAreConsumedTheCostChargedAndAFullChanceRaisesTheTier()
    {
        using (var game = AtLevel8())
        {
            ulong target = Drop(TierType.Tier_1);
            ulong[] mats = { Drop(TierType.Tier_1), Drop(TierType.Tier_1), Drop(TierType.Tier_1) };
            var cube = OpenWith(game, target);
            // The price is 100 x the target's tier: 100 gold for tier 1.
            Assert.Equal("100", cube.priceLabel.text);
            Assert.Equal("Tier 2", cube.toLabel.text);
            cube.OnClickAuto();
            // Auto picks the three tier-1 drops: 3 x 10 cube exp against a need of 30 x 1 gives
            // 100.00%.
            Assert.Equal("100.00%", cube.percentLabel.text);

            Time.timeScale = 0f;   // the battle stands still: no kill adds gold while the cube plays
            int gold = Data.GetCurGold();
            cube.OnClickPlay();
            game.Run(8);
            // Only the 100-gold price leaves the gold, because the frozen battle earns nothing.
            Assert.Equal(gold - 100, Data.GetCurGold());
            Assert.All(mats, m => Assert.Null(Data.GetEquipmentItemInfo(m)));
            Assert.Equal(TierType.Tier_2, Data.GetEquipmentItemInfo(target).Tier);
            // The raised item takes the sub-option count that the tier table gives tier 2.
            Assert.Equal(TableData.Instance.FindTierGrade(TierType.Tier_2).optionCount, Data.GetEquipmentItemInfo(target).SubOptList.Count);
            Assert.Equal("Tier 2", cube.fromLabel.text);
        }
    }

    [Fact]
    public void TheChanceIsTheMaterialsCubeExpOverTheTargetsNeedAndALostDrawStillConsumesThem()
    {
        using (var game = AtLevel8())
        {
            // The tier-3 target needs 30 x 3 = 90 exp; low (tier 1) gives 10 and high (tier 2)
            // gives 20.
            ulong target = Drop(TierType.Tier_3), low = Drop(TierType.Tier_1), high = Drop(TierType.Tier_2);
            var cube = OpenWith(game, target);
            Tap(cube, low);
            Assert.Equal("11.11%", cube.percentLabel.text);   // 10 / 90
            Tap(cube, high);
            Assert.Equal("33.33%", cube.percentLabel.text);   // (10 + 20) / 90
            Tap(cube, low);
            Assert.Equal("22.22%", cube.percentLabel.text);   // a second tap takes it back out

            Time.timeScale = 0f;
            UnityEngine.Random.InitState(1);                   // draws 1.0: the cube fails
            int gold = Data.GetCurGold();
            cube.OnClickPlay();
            game.Run(8);
            // The price follows the target's tier: 100 x 3 = 300 gold, charged even though the
            // draw failed.
            Assert.Equal(gold - 300, Data.GetCurGold());
            Assert.Null(Data.GetEquipmentItemInfo(high));
            // low was tapped out before Play, so only high was consumed.
            Assert.NotNull(Data.GetEquipmentItemInfo(low));
            Assert.Equal(TierType.Tier_3, Data.GetEquipmentItemInfo(target).Tier);

            game.Restart();   // the charge was saved with the used materials
            // The lower bound requires the 300-gold charge to have been saved; the range above it
            // allows for gold the restarted battle may already have earned.
            Assert.InRange(Data.GetCurGold(), gold - 300, gold - 1);
            Assert.Null(Data.GetEquipmentItemInfo(high));
        }
    }

    [Fact]
    public void EachRefusalGivesItsMessage()
    {
        using (var game = Game.Started())
        {
            ulong item = Drop(TierType.Tier_1);
            StageUIManger.Instance.OnClickItemButton(item);
            Game.Get<ItemCompareUI>().itemInfoUI.OnClickShadowCube();
            // At hero level 1 the cube refuses to open and says why.
            Assert.Contains("Unlocks at hero level 8.", Game.Toasts());
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.ShadowCube));

            Data.AddLevel(7);
            Data.AddGold(10000);
            // Tier 12 is treated as the highest tier, so this item cannot be a target; locked and
            // worn serve as refused materials.
            ulong top = Drop(TierType.Tier_12), locked = Drop(TierType.Tier_1), worn = Drop(TierType.Tier_1);
            Data.SetItemLock(locked, true);
            Data.EquippedChange(worn);
            var cube = OpenWith(game, top);
            Assert.Contains("This item is already at the highest tier.", Game.Toasts());
            // The refused item does not become the target.
            Assert.Null(cube.destItem);

            cube.OnClickAuto();
            Assert.Contains("Select the item to upgrade first.", Game.Toasts());
            // With no target chosen, the tapped item becomes the target, so Play then asks for
            // materials.
            Tap(cube, item);
            cube.OnClickPlay();
            Assert.Contains("Add material items first.", Game.Toasts());
            Tap(cube, locked);
            Assert.Contains("Locked items cannot be used as material.", Game.Toasts());
            Tap(cube, worn);
            Assert.Contains("Equipped items cannot be used as material.", Game.Toasts());
            // Auto leaves the locked and worn items unselected but selects the top-tier item as a
            // material.
            cube.OnClickAuto();                                // Auto passes over them too
            Assert.False(cube.inventoryListUI.GetItemButtonUI(locked).isSelected);
            Assert.False(cube.inventoryListUI.GetItemButtonUI(worn).isSelected);
            Assert.True(cube.inventoryListUI.GetItemButtonUI(top).isSelected);

            // Adding the negative of the current gold brings it to zero.
            Data.AddGold(-Data.GetCurGold());
            cube.OnClickPlay();
            var popup = Game.Get<PopupOkCancelUI>();
            Assert.Equal("Not enough gold", popup.titleLabel.text);
            // Ok on the gold popup opens the shop on the tab that sells gold.
            popup.OnClickOk();
            Assert.Contains(Game.Get<ShopUI>().itemObjList, i => i.titleLabel.text == "Pouch of Gold");
            // The refused upgrade consumed nothing: the target is still in the inventory.
            Assert.NotNull(Data.GetEquipmentItemInfo(item));
        }
    }
}
