/*
 * Builds the localized string table when the object wakes. The language comes from the device's
 * system language, and text rows are loaded from the Resources JSON. UpdateData flattens the rows
 * into an id-to-text dictionary for that one language. GetStr returns the id itself when no entry
 * exists. UpdateTip picks a random tip, and Detection shows a popup that can only quit the app.
 */
using System.Collections.Generic;
using UnityEngine;
using Table;
using JsonFx.Json;

public class LanguageManager : SingletonLocal<LanguageManager>
{
    public enum LanguageType
    {
        Kor,
        Eng,
        Jpn,
		Taiwan,
		/// <summary>
		/// An alias with the same value as Kor, so both names compare equal.
		/// </summary>
		Korean = Kor,
	}

    public LanguageType currentLanguage = LanguageType.Kor;
    [SerializeField]
    LanguageType startLanguage = LanguageType.Kor;

    /// <summary>
    /// Set only for Japanese or Traditional Chinese and loaded at most once; it stays null for
    /// Korean and English.
    /// </summary>
    public Font curFont = null;
    public List<int> strIdList;

    //툴팁
    public string tipStr;

    Dictionary<int, string> LangDict = new Dictionary<int, string>();

    public void UpdateTip()
    {
        if (strIdList != null && strIdList.Count > 0)
        {
            // Random.Range with ints excludes the maximum, so the index always falls between 0 and
            // Count-1.
            int randomid = Random.Range(0, strIdList.Count);
            tipStr = GetStr(strIdList[randomid]);
        }
        else
            tipStr = GetStr(682);
    }

    void Awake()
    {
        DontDestroyOnLoad(this);

		// Overrides any currentLanguage set in the inspector. Languages not listed here fall back
		// to English.
		switch (Application.systemLanguage) {
		case SystemLanguage.Korean:
			currentLanguage = LanguageType.Kor;
			break;
		case SystemLanguage.Japanese:
			currentLanguage = LanguageType.Jpn;
			break;
		case SystemLanguage.ChineseTraditional:
			currentLanguage = LanguageType.Taiwan;
			break;
		default:
			currentLanguage = LanguageType.Eng;
			break;
		}

        TextAsset jsonAssets = Resources.Load("Data/tbl_Language") as TextAsset;
        Dictionary<int, tbl_Language> langInfoDict = new Dictionary<int, tbl_Language>();
        string jsonText = SafeSaveUtil.GetString(jsonAssets.text);
        tbl_Language[] datas = JsonReader.Deserialize<tbl_Language[]>(jsonText);

        // The same JSON is read twice: once as tbl_Language for the text columns and once as
        // tbl_base for the ids. Both arrays come from the same text, so index i refers to the same
        // row in each.
        tbl_base[] tmpBase = JsonReader.Deserialize<tbl_base[]>(jsonText);

        langInfoDict = new Dictionary<int, tbl_Language>();
        for (int i = 0; i < datas.Length; ++i)
        {
            // Dictionary.Add throws if the table contains the same id twice.
            langInfoDict.Add(tmpBase[i].id, datas[i]);
        }

        UpdateData(langInfoDict);
        langInfoDict.Clear();

    }



    public void UpdateData(Dictionary<int, tbl_Language> _dict)
    {
        // Replaces the whole table, so strings from any earlier call are dropped.
        LangDict =  new Dictionary<int, string>();

        foreach (KeyValuePair<int, tbl_Language> _kvp in _dict)
        {
            string data = string.Empty;
            switch (currentLanguage)
            {
                case LanguageType.Kor:
                    data = _kvp.Value.kor;
                    break;
                case LanguageType.Eng:
                    data = _kvp.Value.Eng;
                    break;
                case LanguageType.Jpn:
                    if (curFont == null)
                    {
                        curFont = Resources.Load("Fonts/NotoSansCJKjp-Regular") as Font;
                    }
                    data = _kvp.Value.Jpn;
                    break;
				case LanguageType.Taiwan:
					if (curFont == null)
					{
						curFont = Resources.Load("Fonts/NotoSansCJKtc-Regular") as Font;
					}
					data = _kvp.Value.Tai;
					break;
            }

            // A missing column for the current language makes the id text stand in, for example
            // "682".
            if (data == null)
                data = _kvp.Key.ToString();


            if (!LangDict.ContainsKey(_kvp.Key))
            {
                LangDict.Add(_kvp.Key, data);
            }
        }
    }

    public string GetStr(int _id)
    {
        if (LangDict.ContainsKey(_id))
        {
            return LangDict[_id];
        }
        // An unknown id comes back as its own number as text, for example 1084 becomes "1084".
        return _id.ToString();
    }

    public void Detection()
    {
        SingletonLocal<DBManager>.Instance.SendLog("DetectionMemHack");
        PopupOkCancelUI ui = SingletonLocal<PopupManager>.Instance.ShowOkCancelPopup(
              GetStr(897),
              GetStr(1086), OnClickPopExit , OnClickPopExit);
        // With isBackKey false, PopupManager.OnBackBtn leaves the popup open, so the only ways out
        // are its two buttons, and both quit.
        ui.isBackKey = false;
    }
    public void OnClickPopExit()
    {
        Application.Quit();
    }
}
