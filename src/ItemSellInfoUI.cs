/*
 * Lets the player pick a level, tier and grade threshold with three sliders and sell items in bulk
 * by those values, with a confirm step and a result message. On enable, the last confirmed choice
 * is loaded from player prefs, pushed into the sliders and turned into labels through the same
 * handlers the sliders call. A price preview comes from GameDataManager before confirmation, while
 * the confirmed sale goes through GameManager, after which the choice is saved.
 */
using UnityEngine;

public class ItemSellInfoUI : MonoBehaviour {
    public UISprite levelIconSprite;
    public UILabel levelLabel;
    public UILabel tierLabel;
    public UILabel gradeLabel;

    public UILabel confirmDescLabel;
    public UILabel resultDescLabel;

    public GameObject confirmObj;
    public UILabel priceLabel;

    public GameObject resultObj;

    public UISlider levelSlider;
    public UISlider tierSlider;
    public UISlider gradeSlider;

    private int curLevel;
    private ClientEnum.TierType curTier;
    private ClientEnum.GradeType curGrade;

    private string levelStr;
    private string tierStr;
    private string gradeStr;

    //pref
    private string pref_Level = "ItemSellSaveLevel";
    private string pref_Tier = "ItemSellSaveTier";
    private string pref_Grade = "ItemSellSaveGrade";

    void OnEnable()
    {
        LoadSelectInfo();

        // Maps the stored values back to slider fractions clamped to 0..1; for example, level 30
        // gives (30 - 10) / 100 = 0.2, and tier 1 gives 0.
        levelSlider.SetStep(Mathf.Clamp01((curLevel - 10) / (float)100));
        tierSlider.SetStep(Mathf.Clamp01(((int)curTier - 1) / (float)12));
        gradeSlider.SetStep(Mathf.Clamp01(((int)curGrade - 1) / (float)5));

        // Reads each step back from its slider, so the current values and labels match what the
        // slider can show rather than the raw stored values.
        OnLevelValueChange(levelSlider.curStep);
        OnTierValueChange(tierSlider.curStep);
        OnGradeValueChange(gradeSlider.curStep);

        confirmObj.SetActive(false);
        resultObj.SetActive(false);
    }

    public void OnLevelValueChange(int _step)
    {
        // Step 0 gives level 10 and step 2 gives level 30, so the level always moves in steps of
        // ten.
        curLevel = (_step + 1) * 10;
        levelStr = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(720), curLevel.ToString());
        levelLabel.text = levelStr;
    }

    public void OnTierValueChange(int _step)
    {
        // Steps start at 0 while tier values start at 1, hence the +1; grade uses the same
        // mapping.
        curTier = (ClientEnum.TierType)(_step + 1);
        string str = Client.Util.ColorString(SingletonLocal<LanguageManager>.Instance.GetStr(789) + (int)curTier, SingletonLocal<ColorPrefab>.Instance.GetTierColor(curTier));
        tierStr = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(791), str);
        tierLabel.text = tierStr;
    }

    public void OnGradeValueChange(int _step)
    {
        curGrade = (ClientEnum.GradeType)(_step + 1);
        string str = Client.Util.ColorString(Client.Util.GetGradeString(curGrade), SingletonLocal<ColorPrefab>.Instance.GetGradeColor(curGrade));
        gradeStr = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(721), str);
        gradeLabel.text = gradeStr;
    }

    public void OnClickClose()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickOpenConfirm()
    {
        // Called with its last argument false, and only the returned Price is used, for the
        // confirm text.
        ClientStructure.ItemSellResult result = SingletonLocal<GameDataManager>.Instance.SellItemList(curLevel, curTier, curGrade, false);

        priceLabel.text = result.Price.ToString("N0");
        confirmDescLabel.text = levelStr + " / " + tierStr + " / \n" + gradeStr + " " + SingletonLocal<LanguageManager>.Instance.GetStr(722);

        confirmObj.SetActive(true);
    }

    public void OnClickConfirmCancel()
    {
        confirmObj.SetActive(false);
    }

    public void OnClickConfirmOK()
    {
        // The result text depends on the returned Count: above zero it reports the count and the
        // price, otherwise it shows a fixed message.
        ClientStructure.ItemSellResult result = SingletonLocal<GameManager>.Instance.SellItemList(curLevel, curTier, curGrade);

        if (result.Count > 0)
        {
            resultDescLabel.text = string.Format(SingletonLocal<LanguageManager>.Instance.GetStr(723), result.Count, result.Price.ToString("N0"));
            resultObj.SetActive(true);
        }
        else
        {
            resultDescLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(724);
            resultObj.SetActive(true);
        }

        // The selection is stored only after a confirmed sale; closing or cancelling keeps the
        // previously saved choice.
        SaveSelectInfo();
    }

    public void OnClickResultClose()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.ItemSellInfo);
    }

    void SaveSelectInfo()
    {
        Client.PlayerPref.Set(pref_Level, curLevel);
        Client.PlayerPref.Set(pref_Tier, (int)curTier);
        Client.PlayerPref.Set(pref_Grade, (int)curGrade);
    }

    void LoadSelectInfo()
    {
        // Defaults apply when nothing is saved: level 10, Tier_3 and Normal.
        curLevel = Client.PlayerPref.GetInt(pref_Level, 10);
        curTier = (ClientEnum.TierType)Client.PlayerPref.GetInt(pref_Tier, (int)ClientEnum.TierType.Tier_3);
        curGrade = (ClientEnum.GradeType)Client.PlayerPref.GetInt(pref_Grade, (int)ClientEnum.GradeType.Normal);
    }
}
