// Stand-in for NGUI's NGUITools (the members the game calls, plus this project's isSoundMute).
using UnityEngine;

public static class NGUITools
{
    public static bool isSoundMute { get; set; }

    // Includes the maximum, as NGUI's does.
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return Random.Range(min, max + 1);
    }

    // Detaches the children at once (so a list rebuilt right after does not see them), then destroys them.
    public static void DestroyChildren(this Transform t)
    {
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }
}
