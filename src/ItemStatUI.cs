/*
 * Draws one stat row: icon, name, value and, when a comparison value is given, the signed
 * difference. Colours come from the option table entry for the stat type, and rare options are
 * tinted. Init hides the background every time, so SetBGColor must be called after it;
 * InitRandomCount and InitSetOption reuse the row for fixed entries.
 */
using UnityEngine;

public class ItemStatUI : MonoBehaviour
{
    public UISprite annotationSprite;
    public UISprite iconSprite;
    public UISprite bgSprite;

    public UILabel typeLabel;
    public UILabel valueLabel;
    public UILabel addValueLabel;

    public void Init(ClientStructure.ValMod _mod, ClientStructure.ValMod _dest = null)
    {
        gameObject.SetActive(true);

        Table.tbl_OptionList opt = SingletonLocal<TableData>.Instance.FindOptionDict(_mod.Type);

        // Without a table entry the row stays active, but its labels keep whatever they held
        // before.
        if (opt == null)
        {
            return;
        }

        //색상 변경
        Color color = Color.white;
        // rareType 1 switches every coloured element to the rare option colour; any other value
        // keeps white.
        if (opt.rareType == 1)
        {
            color = SingletonLocal<ColorPrefab>.Instance.rareOptionColor;
        }

        if (annotationSprite != null)
        {
            annotationSprite.color = color;
        }

        if (iconSprite != null)
        {
            iconSprite.color = color;

            if(string.IsNullOrEmpty(opt.iconName) == false)
            {
                iconSprite.spriteName = opt.iconName;
            }
        }

        if (typeLabel != null)
        {
            typeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(opt.name);
            typeLabel.color = color;
        }

        valueLabel.text = Client.Util.GetValueString(_mod);
        valueLabel.color = color;

        if (_dest != null)
        {
            // The difference is this value minus the comparison value. For example, 120 against
            // 100 gives 20, which is formatted with the same VarType and shown in parentheses in
            // the plus colour; a negative result uses the minus colour, and zero clears the text.
            double value = _mod._val - _dest._val;

            ClientStructure.ValMod addMod = new ClientStructure.ValMod();
            addMod.VarType = _mod.VarType;
            addMod.Type = _mod.Type;
            addMod._val = value;

            addValueLabel.text = "(" + Client.Util.GetValueString(addMod) + ")";

            if (value < 0)
            {
                addValueLabel.color = SingletonLocal<ColorPrefab>.Instance.itemCompareMinus;
            }
            else if (value > 0)
            {
                addValueLabel.color = SingletonLocal<ColorPrefab>.Instance.itemComparePlus;
            }
            else
            {
                addValueLabel.text = string.Empty;
            }
        }
        else if (addValueLabel != null)
        {
            addValueLabel.text = string.Empty;
        }

        if (bgSprite != null)
        {
            bgSprite.gameObject.SetActive(false);
        }
    }

    public void SetBGColor(Color _color)
    {
        // Alpha is always forced to 0.2, whatever the colour passed in.
        _color.a = 0.2f;
        bgSprite.gameObject.SetActive(true);
        bgSprite.color = _color;

    }

    public void SetValueColor(Color _color)
    {
        if (valueLabel != null)
        {
            valueLabel.color = _color;
        }
    }

    public void InitRandomCount(int _randomCount)
    {
        gameObject.SetActive(true);

        iconSprite.spriteName = "perspective-dice-six-faces-random";
        typeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1016);
        valueLabel.text = _randomCount.ToString();
    }

    public void InitSetOption()
    {
        gameObject.SetActive(true);

        iconSprite.spriteName = "stabbed-note";
        typeLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(1017);
        valueLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(725);
    }
}
