/*
 * Chapter selection panel. It builds one MapSelectListUI row per chapter of the chosen difficulty
 * under a grid, and keeps the difficulty buttons in step with that choice. Each difficulty button
 * calls back into Init. Init rebuilds the rows unless the same difficulty is already shown, and
 * OnDisable destroys the rows so the next Init rebuilds them.
 */
using UnityEngine;
using System.Collections.Generic;
using Client;

public class MapSelectUI : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIGrid itemsRoot;
    public MapSelectListUI listItemRsc;
    public List<DifficultySelectUI> difficultyBtnList;

    /// <summary>
    /// Rows spawned by Init; this panel owns them and ClearChild destroys them.
    /// </summary>
    List<GameObject> objList = new List<GameObject>();

    ClientEnum.GradeType curDifficulty;

    bool isDifficultComboOpen = false;

    void Start()
    {
        for (int i=0; i<difficultyBtnList.Count; i++)
        {
            // Button index i stands for grade i + 1, so the list must follow grade order starting
            // at grade 1.
            difficultyBtnList[i].Init((ClientEnum.GradeType)(i + 1), SingletonLocal<BattleDataManager>.Instance.CurDifficulty);
            difficultyBtnList[i].OnClick = OnClickDifficulty;
        }
    }

    public void Init(ClientEnum.GradeType _difficulty)
    {
        // The rebuild is skipped only when rows exist and the difficulty is unchanged. After
        // OnDisable the list is empty, so reopening always rebuilds.
        if (objList.Count != 0 && _difficulty == curDifficulty)
        {
            return;
        }
        ClearChild();

        List<Table.tbl_Chapter> lstTbl = SingletonLocal<TableData>.Instance.FindChapterForDifficulty(_difficulty);
        for (int i = 0; i < lstTbl.Count; i++)
        {
            MapSelectListUI instItem = Instantiate(listItemRsc);
            instItem.gameObject.SetActive(true);
            Client.Util.ChangeParent(itemsRoot.transform, instItem.transform, false);
            instItem.Init(this, lstTbl[i]);
            objList.Add(instItem.gameObject);
        }

        itemsRoot.enabled = true;
        // The scroll position resets only on a real difficulty change. The comparison runs before
        // curDifficulty is updated below.
        if (curDifficulty != _difficulty)
        {
            scrollView.ResetPosition();
        }
        curDifficulty = _difficulty;

        // Every button is re-initialised with the new difficulty so its state follows the
        // selection.
        for (int i = 0; i < difficultyBtnList.Count; i++)
        {
            difficultyBtnList[i].Init((ClientEnum.GradeType)(i + 1), _difficulty);
            difficultyBtnList[i].OnClick = OnClickDifficulty;
        }
    }

    void ClearChild()
    {
        for (int i = 0; i < objList.Count; i++)
        {
            Destroy(objList[i]);
        }

        objList.Clear();
    }

    public void OnDisable()
    {
        ClearChild();
        // Closing the panel also resets the difficulty combo flag.
        isDifficultComboOpen = false;
    }

    public void OnClickItem(int _chapterId)
    {
        
    }

    public void OnClickDifficulty(DifficultySelectUI _btn)
    {
        Init(_btn.difficulty);
    }

    public void OnClickClose()
    {
        SingletonLocal<StageUIManger>.Instance.HideUI(UIType.MapSelect);
    }
}
