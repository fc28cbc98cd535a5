/*
 * Shows the gamble point gauge and the gamble box count, and opens the gamble screen on click. The
 * counter switches to the full look, with an effect object and ColorPrefab's full color, whenever
 * at least one box is held. Opening checks box count and inventory room only when no saved gamble
 * info exists.
 */
using UnityEngine;

public class GambleInfoUI : MonoBehaviour
{
    public UISlider slider;

    public UISprite circleSprite;
    public UIButton circleBtn;
    public UILabel gambleCountLabel;

    public GameObject fuulEftObj;

    public void Init()
    {
        
    }

    public void UpdateInfo()
    {
        // The float cast avoids integer division; 150 points with a maximum of 300 gives 0.5, and
        // the value is clamped to 0 to 1.
        slider.value = Mathf.Clamp01((float)SingletonLocal<GameDataManager>.Instance.GameblePoint / g_Arg.maxGamblePoint);

        int maxGambleBoxCount = SingletonLocal<GameDataManager>.Instance.GambleBoxCountMax;

        // For example "2/5": boxes held over the maximum count.
        gambleCountLabel.text = SingletonLocal<GameDataManager>.Instance.GetGambleBoxCount().ToString()+"/"+ maxGambleBoxCount;

        if (SingletonLocal<GameDataManager>.Instance.GetGambleBoxCount() > 0)
        {
            fuulEftObj.SetActive(true);
            circleSprite.color = SingletonLocal<ColorPrefab>.Instance.gambleCountBgFull;
            // The button's default color is set as well, so its hover and press states return to
            // the same color.
            circleBtn.defaultColor = SingletonLocal<ColorPrefab>.Instance.gambleCountBgFull;
        }
        else
        {
            fuulEftObj.SetActive(false);
            circleSprite.color = SingletonLocal<ColorPrefab>.Instance.gambleCountBgDefalut;
            circleBtn.defaultColor = SingletonLocal<ColorPrefab>.Instance.gambleCountBgDefalut;
        }
    }

    public void OnClickGamble()
    {
        // A non-null result skips both checks, so saved gamble info can be reopened with zero
        // boxes or a full inventory.
        if (SingletonLocal<GameDataManager>.Instance.LoadGambleInfo() == null)
        {
            if (SingletonLocal<GameDataManager>.Instance.GetGambleBoxCount() <= 0)
            {
                SingletonLocal<StageUIManger>.Instance.ShowTempPopup(SingletonLocal<LanguageManager>.Instance.GetStr(739));
                return;
            }

            // Called with 2; a failed check shows the inventory-full message.
            if (!SingletonLocal<GameDataManager>.Instance.GetInventoryCountCheck(2))
            {
                SingletonLocal<StageUIManger>.Instance.ShowTempPopup(ClientEnum.ErrorMessage.InvenIsMax);
                return;
            }
        }

        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Gameble);
        SingletonLocal<StageUIManger>.Instance.GetUI<GambleUI>(UIType.Gameble).Init();
        // The counter is refreshed right after the gamble screen opens.
        this.UpdateInfo();

        // An open tutorial is told that the Gamble step was clicked.
        if (SingletonLocal<UIManager>.Instance.ExistUI(UIType.Tutorial))
        {
            SingletonLocal<StageUIManger>.Instance.GetUI<TutorialUI>(UIType.Tutorial).OnClick(ClientEnum.Tutorial.Gamble);
        }
    }
}
