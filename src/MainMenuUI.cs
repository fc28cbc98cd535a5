/*
 * Refreshes the main menu's badges and lock icons from shared game singletons, and routes menu
 * toggle clicks. UpdateInfo works out how full the inventory is and raises the stat-upgrade alarm
 * once any stat's next level is affordable. It then copies the alarm, tutorial and shop-ad flags
 * onto sprite visibility. OnClickMainMenu keeps the shadow cube toggle from turning on until its
 * tutorial is complete, and passes every other toggle change to the stage UI manager by name and
 * value.
 */
using UnityEngine;

public class MainMenuUI : MonoBehaviour
{
    public UILabel invenPercentLabel;
    public UISprite statEnableAlramSprite;
    public UISprite newItemAlramSprite;
    public UISprite shopAlramSprite;
    public UIToggle inventoryToggle;
    public UIToggle shadowcubeToggle;
    public UISprite shadowcubeLockSprite;

    public void UpdateInfo()
    {
        float invenPercent = (float)SingletonLocal<GameDataManager>.Instance.GetCurInvenCount()/(float)SingletonLocal<GameDataManager>.Instance.GetMaxInvenCount() * 100;
        // The fill ratio is truncated, not rounded: 2 of 3 slots gives 66.67, which shows as
        // "66%".
        invenPercentLabel.text = ((int)invenPercent).ToString() + "%";

        // The affordability scan runs only while the alarm is unset and the player info panel is
        // closed. Nothing in this method clears the alarm once it is inserted.
        if (!SingletonLocal<GameDataManager>.Instance.CheckAlram(ClientEnum.NewAlarmType.EnableStatLevelUp))
        {
            if (!SingletonLocal<StageUIManger>.Instance.IsShowUI(UIType.PlayerInfo))
            {
                var levelUpList = SingletonLocal<TableData>.Instance.GetLevelUpList();

                for (int i = 0; i < levelUpList.Count; i++)
                {
                    // A stat missing from the current level dictionary counts as level 0, so its
                    // cost is that of the first level-up.
                    int level = 0;
                    if (SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict().ContainsKey(levelUpList[i].id))
                    {
                        level = SingletonLocal<GameDataManager>.Instance.GetCurStatLevelDict()[levelUpList[i].id];
                    }
                    else
                    {
                        level = 0;
                    }

                    int cost = CalculateUtil.StatLevelUpCost(levelUpList[i], level);
                    var curgold = SingletonLocal<GameDataManager>.Instance.GetCurGold();
                    // The first affordable stat is enough: it inserts the alarm and stops the
                    // scan.
                    if (cost <= curgold)
                    {
                        SingletonLocal<GameDataManager>.Instance.InsertNewAlram(ClientEnum.NewAlarmType.EnableStatLevelUp);
                        break;
                    }
                }
            }
        }

        // The alarm is read again after the scan, so an alarm inserted just above shows in this
        // same call.
        if (SingletonLocal<GameDataManager>.Instance.CheckAlram(ClientEnum.NewAlarmType.EnableStatLevelUp))
        {
            statEnableAlramSprite.gameObject.SetActive(true);
        }
        else
        {
            statEnableAlramSprite.gameObject.SetActive(false);
        }

        if (SingletonLocal<GameDataManager>.Instance.CheckAlram(ClientEnum.NewAlarmType.Item))
        {
            newItemAlramSprite.gameObject.SetActive(true);
        }
        else
        {
            newItemAlramSprite.gameObject.SetActive(false);
        }

        // The same tutorial check gates the toggle in OnClickMainMenu, so the lock icon and the
        // click block always agree.
        if (SingletonLocal<TutorialDataManager>.Instance.IsComplete(ClientEnum.Tutorial.ShadowCube))
        {
            shadowcubeLockSprite.gameObject.SetActive(false);
        }
        else
        {
            shadowcubeLockSprite.gameObject.SetActive(true);
        }

        shopAlramSprite.gameObject.SetActive(SingletonLocal<ShopDataManager>.Instance.isReadyAd);
    }

    public void OnClickMainMenu()
    {
        // UIToggle.current is the NGUI toggle whose change is being dispatched, so this method
        // only works as a toggle's change handler.
        UIToggle toggle = UIToggle.current;

        // Only switching the shadow cube button on is blocked. Switching it off, or any other
        // button, passes through. Set(false) reverts the toggle, and the toast fills string 1100
        // with the tutorial's level.
        if (toggle.name == "ShadowCubeButton" && toggle.value == true && !SingletonLocal<TutorialDataManager>.Instance.IsComplete(ClientEnum.Tutorial.ShadowCube))
        {
            toggle.Set(false);

            SingletonLocal<PopupManager>.Instance.ShowToastMsg(string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(1100), SingletonLocal<TutorialDataManager>.Instance.TutoLevel(ClientEnum.Tutorial.ShadowCube)));
            return;
        }

        // Buttons are told apart by GameObject name, so renaming a toggle changes what the manager
        // receives.
        SingletonLocal<StageUIManger>.Instance.OnClickMainUIButton(toggle.name, toggle.value);
    }

    public void OnPressTapAttackBtn()
    {
    }
}
