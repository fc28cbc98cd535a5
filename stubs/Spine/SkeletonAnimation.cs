// Stand-in for spine-unity's components and assets (SkeletonDataAsset, AtlasAsset, SkeletonRenderer, SkeletonAnimation, BoneFollower): the skeleton is read from its JSON and played on the engine clock; nothing is drawn.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class AtlasAsset : ScriptableObject
    {
        public Material[] materials;
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets;
        public TextAsset skeletonJSON;
        public float scale = 0.01f;
        [NonSerialized] SkeletonData data;
        [NonSerialized] string dataText;

        // Parsed once per JSON text and shared by every skeleton of this asset, as in Spine.
        public SkeletonData GetSkeletonData(bool quiet)
        {
            string text = skeletonJSON != null ? skeletonJSON.text : null;
            if (string.IsNullOrEmpty(text))
            {
                if (quiet) return null;
                throw new InvalidOperationException("SkeletonDataAsset '" + name + "' has no skeletonJSON");
            }
            if (data == null || text != dataText)
            {
                data = SkeletonData.FromJson(text);
                dataText = text;
            }
            return data;
        }
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] Skeleton skel;

        public SkeletonDataAsset SkeletonDataAsset { get { Initialize(false); return skeletonDataAsset; } }
        public Skeleton Skeleton { get { Initialize(false); return skel; } }
        public Skeleton skeleton { get { Initialize(false); return skel; } }

        // Builds the skeleton the first time it is asked for. The JSON is skeletonDataAsset.skeletonJSON; when that is
        // missing or empty, Resources/Spine/<name>.json, <name> being the asset's name, else the name (without "(Clone)")
        // of this object or of the nearest parent that has such a file.
        public virtual void Initialize(bool overwrite)
        {
            if (skel != null && !overwrite) return;
            if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset();
            if (skeletonDataAsset.GetSkeletonData(true) == null)
            {
                TextAsset json = Find(skeletonDataAsset.name);
                for (var t = transform; t != null && json == null; t = t.parent) json = Find(t.name);
                skeletonDataAsset.skeletonJSON = json;
            }
            if (skeletonDataAsset.atlasAssets == null || skeletonDataAsset.atlasAssets.Length == 0)
            {
                var atlas = new AtlasAsset();
                atlas.materials = new[] { new Material(Shader.Find("Spine/Skeleton")) };
                skeletonDataAsset.atlasAssets = new[] { atlas };
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            skel = new Skeleton(data);
            OnSkeletonBuilt(data);
        }

        protected virtual void OnSkeletonBuilt(SkeletonData data) { }

        static TextAsset Find(string name)
        {
            string key = (name ?? "").Replace("(Clone)", "").Replace("_SkeletonData", "").Trim();
            return key.Length > 0 ? Resources.Load<TextAsset>("Spine/" + key) : null;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;
        [NonSerialized] AnimationState state;

        public AnimationState AnimationState { get { Initialize(false); return state; } }

        protected override void OnSkeletonBuilt(SkeletonData data) { state = new AnimationState(data); }

        // Plays once the skeleton exists (the game builds it when it first asks for it).
        public void Update() { Update(Time.deltaTime); }

        public void Update(float deltaTime)
        {
            if (state != null) state.Update(deltaTime * timeScale);
        }
    }

    // Keeps its object on the named bone's setup position (Spine units times the asset's scale).
    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        [NonSerialized] public Bone bone;

        public bool SetBone(string name)
        {
            boneName = name;
            bone = skeletonRenderer != null ? skeletonRenderer.Skeleton.FindBone(name) : null;
            Follow();
            return bone != null;
        }

        void Update() { Follow(); }

        void Follow()
        {
            if (bone == null || skeletonRenderer == null) return;
            float scale = skeletonRenderer.SkeletonDataAsset.scale;
            transform.position = skeletonRenderer.transform.position + new Vector3(bone.WorldX * scale, bone.WorldY * scale, 0f);
        }
    }
}
