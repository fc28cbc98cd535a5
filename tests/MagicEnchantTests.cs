/*
 * Tests the magic enchant window opened from an item's detail window. The player picks one
 * sub-option, a roll offers three candidates, and the chosen candidate replaces that sub-option.
 * Open creates a Tier 1 item and reaches the window through the same taps a player uses. Roll
 * selects an option, taps enchant and returns the candidates. The tests show the first roll is
 * free, later rolls cost 10 diamonds, and rolls are refused when no option is selected or diamonds
 * run short.
 */
using System.Linq;
using ClientEnum;
using Xunit;

public class MagicEnchantTests
{
    static GameDataManager Data { get { return SingletonLocal<GameDataManager>.Instance; } }


    // A Tier 1 drop (2 sub-options, one free enchant, then 10 diamonds a roll), opened from its detail window.
    static MagicEnchantUI Open(out ulong _serial)
    {
        // The SerialID goes out so that the tests can look up the same item after each roll.
        _serial = Data.CreateNewEquipItem(1001, null, TableData.Instance.FindItemNamingGradeForDifficulty(GradeType.Normal), GradeType.Normal, 1, false, TierType.Tier_1).SerialID;
        // The item button opens the compare window, whose enchant button then opens the enchant
        // window.
        StageUIManger.Instance.OnClickItemButton(_serial);
        Game.Get<ItemCompareUI>().itemInfoUI.OnClickMagicEnchant();
        return Game.Get<MagicEnchantUI>();
    }

    // Picks a sub-option, rolls, and returns the three candidates offered.
    static MagicEnchantStatUI[] Roll(MagicEnchantUI _ui, int _option)
    {
        // Clicking a row of curOptionListUI selects that sub-option for the next enchant.
        _ui.curOptionListUI.list[_option].OnClickItem();
        _ui.OnClickEnchant();
        // The candidates are found as children of the option-select window that the roll opened.
        return Game.Get<MagicEnchantOptionSelectUI>().GetComponentsInChildren<MagicEnchantStatUI>();
    }

    [Fact]
    public void ARollOffersTheOldOptionAndTwoNewOnesAndTheChosenOneReplacesIt()
    {
        using (var game = Game.Started())
        {
            ulong serial;
            var ui = Open(out serial);
            Assert.Equal("Free enchant [1 / 1]", ui.freeLabel.text);
            var old = Data.GetEquipmentItemInfo(serial).SubOptList[1];

            var offered = Roll(ui, 1);
            Assert.Equal(3, offered.Length);
            // The first candidate shows the current value, so keeping the old option is one of the
            // three choices.
            Assert.Equal(Client.Util.GetValueString(old), offered[0].valueLabel.text);
            // The free use is spent at the roll, before any candidate is chosen.
            Assert.Equal(0, Data.GetEquipmentItemInfo(serial).FreeEnchantRemainCount);

            // Index 2 is one of the two new candidates.
            offered[2].OnClickItem();
            Game.Get<MagicEnchantOptionSelectUI>().OnClickOk();
            var now = Data.GetEquipmentItemInfo(serial).SubOptList[1];
            Assert.Equal(offered[2].valueLabel.text, Client.Util.GetValueString(now));
            // changeCount records that this sub-option has been replaced once.
            Assert.Equal(1, now.changeCount);
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.MagicEnchantOptionSelect));
            // With the free use gone, the diamond button shows the price of 10.
            Assert.True(ui.diaBtnObj.activeSelf);
            Assert.Equal("10", ui.priceLabel.text);
        }
    }

    [Fact]
    public void AfterTheFreeUseARollCostsDiamondsAndRollsWithoutAPickOrDiamondsAreRefused()
    {
        using (var game = Game.Started())
        {
            ulong serial;
            var ui = Open(out serial);
            // With no sub-option selected, the tap only toasts and the free use is kept.
            ui.OnClickEnchant();
            Assert.Contains("Select an option to enchant first.", Game.Toasts());
            Assert.Equal(1, Data.GetEquipmentItemInfo(serial).FreeEnchantRemainCount);

            Roll(ui, 0);
            // OK with no candidate chosen only toasts and leaves the window open, so the test
            // hides it itself.
            Game.Get<MagicEnchantOptionSelectUI>().OnClickOk();
            Assert.Contains("Choose one of the options.", Game.Toasts());
            StageUIManger.Instance.HideUI(UIType.MagicEnchantOptionSelect);

            // The free use went on the roll above, so this roll is paid: 15 added minus 10 leaves
            // the 5 asserted next.
            Data.AddCash(15);
            Roll(ui, 0);
            Assert.Equal(5, Data.GetCurCash());
            StageUIManger.Instance.HideUI(UIType.MagicEnchantOptionSelect);

            // Five diamonds are under the price of 10, so the roll is refused: it toasts, opens no
            // window and takes nothing.
            ui.OnClickEnchant();
            Assert.Contains("Not enough diamonds.", Game.Toasts());
            Assert.False(StageUIManger.Instance.IsShowUI(UIType.MagicEnchantOptionSelect));
            Assert.Equal(5, Data.GetCurCash());
        }
    }
}
