// Stand-in for DOTween's DOTweenAnimation component: its tween is a timed no-op (what it animates is set in the inspector and not rebuilt).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay = 0f;
        public float duration = 1f;
        [NonSerialized] public Tween tween;

        public void DORestart() { DORestart(false); }

        public void DORestart(bool fromHere)
        {
            if (tween == null) tween = new Tweener(duration, null, null, Vector3.zero) { delay = delay };
            tween.Restart(true, -1);
        }
    }
}
