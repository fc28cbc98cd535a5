/*
 * Shows the player's gold and cash from GameDataManager and replays a gold animation whenever gold
 * has grown since the last refresh. Its two buttons open the shop on the matching tab.
 */
using UnityEngine;
using DG.Tweening;
using ClientEnum;

public class GoodsUI : MonoBehaviour {
    public UISprite goldIcon;
	public UILabel goldLabel;
    public UILabel cashLabel;

    public DOTweenAnimation goldTween;

    private	int prevGold;

    public void Init()
    {
        // Seeding prevGold with the current amount keeps the first UpdateInfo from playing the
        // tween.
        prevGold = SingletonLocal<GameDataManager>.Instance.GetCurGold();
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        goldLabel.text = SingletonLocal<GameDataManager>.Instance.GetCurGold().ToString("N0");
        cashLabel.text = SingletonLocal<GameDataManager>.Instance.GetCurCash().ToString("N0");

        // For example, from 100 to 150 the tween plays, while a drop to 90 only updates prevGold
        // to 90.
        if (prevGold < SingletonLocal<GameDataManager>.Instance.GetCurGold())
        {
            goldTween.DORestart(false);
        }
        prevGold = SingletonLocal<GameDataManager>.Instance.GetCurGold();
    }

    public void OnClickGoldButton()
    {
        SingletonLocal<ShopDataManager>.Instance.openTapType = ShopTapType.Gold;

        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Shop);
        SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).Init();
    }

    public void OnClickCashButton()
    {
        SingletonLocal<ShopDataManager>.Instance.openTapType = ShopTapType.Dia;

        SingletonLocal<StageUIManger>.Instance.ShowUI(UIType.Shop);
        SingletonLocal<StageUIManger>.Instance.GetUI<ShopUI>(UIType.Shop).Init();
    }
}
