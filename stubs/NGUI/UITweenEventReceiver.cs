// Stand-in for the project's gu3.widget.UITweenEventReceiver: runs onComplete once every tween on its object has finished.
using System;
using UnityEngine;

namespace gu3.widget
{
    public class UITweenEventReceiver : MonoBehaviour
    {
        public Action<GameObject> onComplete;

        internal void OnTweenFinished()
        {
            foreach (var tween in GetComponents<UITweener>())
                if (tween.enabled) return;
            if (onComplete != null) onComplete(gameObject);
        }
    }
}
