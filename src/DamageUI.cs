/*
 * Shows one pooled floating damage number: picks a font and icons from the hit's flags, colors the
 * digits by element, plays an animation, and returns itself to ObjPoolManager after a fixed delay.
 * Every toggle and scale is reset on each call because the object is reused.
 */
using UnityEngine;

public class DamageUI : MonoBehaviour
{
    public Transform root;

    public UILabel damageLabel;
    public GameObject criObject;
    public GameObject rftIcon;
    public GameObject blockIcon;
    public Animator ani;
    public UIFont norFont;
    public UIFont criFont;
    public UIFont blockFont;

    public void ShowDamage(ClientStructure.DamageInfo _info)
    {
        if (_info.IsCri)
        {
            damageLabel.bitmapFont = criFont;
        }
        else if (_info.IsBlock)
        {
            damageLabel.bitmapFont = blockFont;
        }
        else
        {
            damageLabel.bitmapFont = norFont;
        }
        // The cast to ulong makes the label show an unsigned whole number.
        ulong damage = (ulong)_info.Damage;
        damageLabel.text = damage.ToString();

        // Icons are switched off first because a pooled object still shows the flags of its last
        // hit.
        criObject.SetActive(false);
        rftIcon.SetActive(false);
        blockIcon.SetActive(false);

        transform.localScale = new Vector3(1f, 1f, 1f);
        root.localScale = new Vector3(1f, 1f, 1f);
        if (_info.IsRft)
        {
            rftIcon.SetActive(true);
            ani.Play("damage_02");
        }
        else
        {
            ani.Play("damage_01");
        }
        if (_info.IsCri)
        {
            criObject.SetActive(true);
        }
        if (_info.IsBlock)
        {
            blockIcon.SetActive(true);
        }
        damageLabel.color = SingletonLocal<ColorPrefab>.Instance.GetDamageColor(_info.EleType);
        // Numbers on the left half of world space are mirrored on both transforms.
        if (transform.position.x < 0)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            root.localScale = new Vector3(-1f, 1f, 1f);
        }

        // Called by name, so renaming OnTweenComplete breaks the return to the pool; 1.5 s is the
        // display time.
        Invoke("OnTweenComplete", 1.5f);
    }

    public void OnTweenComplete()
    {
        SingletonLocal<ObjPoolManager>.Instance.ReturnObj(ClientEnum.ObjPoolType.DamageUI, gameObject);
    }
}
