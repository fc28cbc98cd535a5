/*
 * Shows one stat row for the ModType chosen in the inspector. The label and icon come from the
 * option table, and the value comes from the stat's FinalDict, formatted by Util.GetValueString.
 */
using UnityEngine;

// 캐릭터 스탯 한 줄 (인스펙터에서 고른 ModType 의 최종 수치를 보여준다)
public class StatUI : MonoBehaviour
{
    public ClientEnum.ModType type;

    public UISprite iconSprite;
    public UILabel typeLabel;
    public UILabel valueLabel;

    public void UpdateInfo(ClientStructure.StatBase _stat)
    {
        // A missing stat blanks only the value; the label and icon keep their previous content.
        if (_stat == null || _stat.FinalDict == null || _stat.FinalDict.ContainsKey(type) == false)
        {
            valueLabel.text = string.Empty;
            return;
        }

        Table.tbl_OptionList opt = SingletonLocal<TableData>.Instance.FindOptionDict(type);
        if (opt != null)
        {
            if (typeLabel != null)
            {
                typeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(opt.name);
            }

            // An empty icon name keeps the current sprite.
            if (iconSprite != null && string.IsNullOrEmpty(opt.iconName) == false)
            {
                iconSprite.spriteName = opt.iconName;
            }
        }

        valueLabel.text = Client.Util.GetValueString(_stat.FinalDict[type]);
    }
}
