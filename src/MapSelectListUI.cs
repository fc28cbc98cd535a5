/*
 * One chapter row in the map selection list. Init fills it from a chapter table row and the shared
 * managers, and OnClickItem asks the stage UI manager to switch to the stored chapter id.
 * MapSelectUI creates the rows and calls Init on each one.
 */
using UnityEngine;


public class MapSelectListUI : MonoBehaviour
{
    public UITexture mapTexture;
    public UISprite backSprite;
    public UISprite selectSprite;
    public UILabel nameLabel;
    public UIButton btn;

    public MapSelectUI rootUI;

    public GameObject lockObj;
    public GameObject newAlram;

    public int id;

    public void Init(MapSelectUI _root, Table.tbl_Chapter _tbl)
    {
        id = _tbl.id;
        rootUI = _root;

		nameLabel.text = SingletonLocal<LanguageManager>.Instance.GetStr(_tbl.chapterName);
		// The texture is loaded from Resources under "Textures/" plus the table's image name; the
		// `as` cast leaves it null if nothing loads.
		Texture tex = Resources.Load("Textures/" + _tbl.bgImgName) as Texture;
		mapTexture.mainTexture = tex;

        // Defaults are set first (unlocked, no badge, clickable), so each later check only has to
        // switch something on or off.
        lockObj.SetActive(false);
        newAlram.SetActive(false);
        btn.enabled = true;

        // A null list means there are no chapter-open alarms. Otherwise each entry is cast to int
        // and compared with this chapter's id.
        var alram = SingletonLocal<GameDataManager>.Instance.GetNewAlram(ClientEnum.NewAlarmType.ChapterOpen, true);
        if (alram != null)
        {
            for (int i = 0; i < alram.Count; i++)
            {
                if ((int)alram[i] == _tbl.id)
                {
                    newAlram.SetActive(true);
                }
            }
        }

        // Rows of Normal difficulty keep the prefab's back color; other difficulties take their
        // grade color.
        if (_tbl.difficulty != (int)ClientEnum.GradeType.Normal)
        {
            backSprite.color = SingletonLocal<ColorPrefab>.Instance.GetGradeColor((ClientEnum.GradeType)_tbl.difficulty);
        }

        if(_tbl.id == SingletonLocal<BattleDataManager>.Instance.CurChapterID)
        {
            selectSprite.gameObject.SetActive(true);
        }
        else
        {
            selectSprite.gameObject.SetActive(false);
        }

        // With last cleared chapter 5, chapter 6 is locked and chapter 5 stays open. A locked row
        // shows the lock and has its button component disabled.
        if (_tbl.id > SingletonLocal<GameDataManager>.Instance.GetLastClearChapterID())
        {
            lockObj.SetActive(true);
            btn.enabled = false;
        }
    }

    public void OnClickItem()
    {
        SingletonLocal<StageUIManger>.Instance.OnClickChangeChapter(id);
    }
}
