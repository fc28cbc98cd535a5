// Stand-in for NGUI's UIToggle: value, radio groups, the live-toggle registry (list), the firing toggle (current)
// and the scene's On Value Change binding (onChange), fired at Start by a toggle that starts on.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    [SerializeField] bool mValue;

    public System.Action onChange;

    public bool value { get { return mValue; } set { Set(value); } }

    void Start()
    {
        if (!mValue || onChange == null) return;
        current = this;
        onChange();
    }

    // Turning a grouped toggle on turns the other toggles of its group off.
    public void Set(bool state, bool notify = true)
    {
        mValue = state;
        if (!state || group == 0) return;
        for (int i = 0; i < list.size; ++i)
        {
            UIToggle other = list[i];
            if (other != this && other.group == group) other.mValue = false;
        }
    }

    protected virtual void OnEnable()
    {
        // Toggles dropped without OnDisable (Engine.Reset) are gone too.
        for (int i = list.size - 1; i >= 0; --i)
            if (list[i] == null) list.RemoveAt(i);
        list.Add(this);
    }

    protected virtual void OnDisable() { list.Remove(this); }
}
