/*
 * Animates a dropped item in two phases. First it rises 100 units in local space over 1.5 s. Then
 * it flies in world space to the main menu's inventory toggle over 0.7 s while scaling. The item
 * icon is an ItemButtonUI popped from the pool as a child. OnGuideComplete opens the fast equip UI
 * for it and returns both pooled objects.
 */
using UnityEngine;

public class DropItemTween : MonoBehaviour
{
    public TweenAlpha tweenAlpha;
    public TweenScale tweenScale;
    public TweenPosition posTween;
    ItemButtonUI ui;

    bool tweenFlag;

    public void Init(ulong _serialNo, Vector3 _pos)
    {
        transform.position = _pos;
        transform.localScale = Vector3.one;

        // The icon is parented to this object so it moves and scales with the tweens.
        ui = SingletonLocal<ObjPoolManager>.Instance.PopObj(ClientEnum.ObjPoolType.ItemButtonUI, transform).GetComponent<ItemButtonUI>();

        ui.Init(SingletonLocal<GameDataManager>.Instance.GetEquipmentItemInfo(_serialNo));
        ui.gameObject.SetActive(true);
        ui.transform.localPosition = Vector3.zero;

        // The inspector curve is copied once, on the first Init, because the second phase
        // overwrites posTween.animationCurve; restoring the copy lets a reused object rise with
        // the original curve.
        if (startCurve == null)
        {
            startCurve = new AnimationCurve(posTween.animationCurve.keys);
        }
        posTween.animationCurve = startCurve;

        posTween.eventReceiver = gameObject;
        posTween.callWhenFinished = "OnTweenComplete";
        posTween.duration = 1.5f;
        posTween.worldSpace = false;
        posTween.from = transform.localPosition;
        // The target z comes from _pos.z, not from the local start position.
        posTween.to = new Vector3(posTween.from.x, posTween.from.y + 100f, _pos.z);

        posTween.ResetToBeginning();
        posTween.PlayForward();
        // Marks the rising phase so the next OnTweenComplete starts the flight instead of
        // finishing.
        tweenFlag = true;

        // Scale stays off while rising and is only played in the flight phase.
        tweenScale.enabled = false;
    }

    AnimationCurve startCurve;

    public void OnTweenComplete()
    {
        if (tweenFlag)
        {
            tweenFlag = false;
            // The flight runs in world space because its target is another UI's world position.
            posTween.worldSpace = true;
            posTween.from = transform.position;
            posTween.to = SingletonLocal<StageUIManger>.Instance.GetUI<MainMenuUI>(UIType.MainMenu).inventoryToggle.transform.position;
            posTween.duration = 0.7f;
            posTween.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

            posTween.ResetToBeginning();
            posTween.PlayForward();
            posTween.eventReceiver = gameObject;
            // The flight's finish callback is OnTweenComplete2, not this method.
            posTween.callWhenFinished = "OnTweenComplete2";

            tweenScale.enabled = true;
            tweenScale.duration = 0.7f;
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
        }
        else if (tweenFlag == false)
        {
            OnGuideComplete(gameObject);
        }
    }

    public void OnTweenComplete2()
    {
    }

    /// <summary>
    /// SerialNo is read before the icon goes back to the pool. The icon, a child, is returned
    /// before its parent.
    /// </summary>
    public void OnGuideComplete(GameObject obj)
    {
        SingletonLocal<StageUIManger>.Instance.ShowFastEquipUI(ui.SerialNo);
        SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.ItemButtonUI, ui.gameObject);
        SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.DropItemUI, gameObject);
    }
}
