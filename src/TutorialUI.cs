/*
 * Maps each Tutorial step to an arrow object. ShowArr activates this UI and the step's arrow, and
 * OnClick hides the arrow and records the step complete with TutorialDataManager. Init calls that
 * manager's Init and hides all six arrows. Steps outside the switch have no arrow, so showing or
 * closing them does nothing.
 */
using UnityEngine;
using ClientEnum;

// 튜토리얼 안내 화살표 : 단계별 화살표를 보여주고, 해당 버튼을 누르면 단계를 완료한다
public class TutorialUI : MonoBehaviour
{
    public GameObject gambleArrObj;
    public GameObject chaptherArrObj;
    public GameObject enchantArrObj;
    public GameObject heroLevelUpArrObj;
    public GameObject battleArrObj;
    public GameObject shadowCubeArrObj;

    public void Init()
    {
        // 튜토리얼 진행 정보 로드 (CheckTuto / IsComplete 가 사용)
        SingletonLocal<TutorialDataManager>.Instance.Init();

        CloseUI(Tutorial.Gamble);
        CloseUI(Tutorial.Chapther);
        CloseUI(Tutorial.Enchant);
        CloseUI(Tutorial.HeroLevelUp);
        CloseUI(Tutorial.Battle);
        CloseUI(Tutorial.ShadowCube);
    }

    public void ShowArr(Tutorial _type)
    {
        GameObject arrObj = GetArrObj(_type);
        if (arrObj == null)
        {
            return;
        }

        if (gameObject.activeSelf == false)
        {
            // The root is activated too, since an arrow under an inactive root would stay hidden.
            gameObject.SetActive(true);
        }
        arrObj.SetActive(true);
    }

    // 안내한 버튼을 눌렀을 때 : 화살표를 끄고 단계 완료
    public void OnClick(Tutorial _type)
    {
        CloseUI(_type);
        // Completion is recorded even for steps that have no arrow.
        SingletonLocal<TutorialDataManager>.Instance.CompleteTuto(_type);
    }

    public void CloseUI(Tutorial _type)
    {
        GameObject arrObj = GetArrObj(_type);
        if (arrObj != null)
        {
            arrObj.SetActive(false);
        }
    }

    GameObject GetArrObj(Tutorial _type)
    {
        switch (_type)
        {
            case Tutorial.Gamble:
                return gambleArrObj;
            case Tutorial.Chapther:
                return chaptherArrObj;
            case Tutorial.Enchant:
                return enchantArrObj;
            case Tutorial.HeroLevelUp:
                return heroLevelUpArrObj;
            case Tutorial.Battle:
                return battleArrObj;
            case Tutorial.ShadowCube:
                return shadowCubeArrObj;
        }
        return null;
    }
}
