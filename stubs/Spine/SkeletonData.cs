// Stand-in for the Spine runtime's data side (SkeletonData, Animation, timelines, events, skins, bones, Skeleton), read from a skeleton in Spine's own JSON export form.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Spine
{
    /// <summary>
    /// This stub derives from List&lt;T&gt; and has no public Items array, unlike Spine's own
    /// ExposedList, which keeps its items in an array that callers can read directly.
    /// </summary>
    public class ExposedList<T> : List<T>
    {
    }

    public class EventData
    {
        public string name;

        public EventData(string name) { this.name = name; }

        public string Name { get { return name; } }
    }

    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }

        public EventData Data { get; private set; }
        public float Time { get; private set; }
    }

    /// <summary>
    /// This interface is empty in this stub, unlike Spine's Timeline, which declares Apply so that
    /// it can pose a skeleton.
    /// </summary>
    public interface Timeline
    {
    }

    // Any bone, slot or other timeline: only its key times are kept.
    public class KeyTimeline : Timeline
    {
        public KeyTimeline(string name, float[] frames) { Name = name; Frames = frames; }

        public string Name { get; private set; }
        public float[] Frames { get; private set; }
    }

    public class EventTimeline : Timeline
    {
        public EventTimeline(Event[] events) { Events = events; }

        public Event[] Events { get; private set; }
    }

    public class Animation
    {
        public Animation(string name, ExposedList<Timeline> timelines, float duration)
        {
            Name = name;
            Timelines = timelines;
            Duration = duration;
        }

        public string Name { get; private set; }
        public ExposedList<Timeline> Timelines { get; private set; }
        public float Duration { get; set; }
    }

    public class Attachment
    {
        public Attachment(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class Skin
    {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public Skin(string name) { Name = name; }

        public string Name { get; private set; }

        public void SetAttachment(int slotIndex, string name, Attachment attachment)
        {
            // A null attachment is ignored in this stub, unlike Spine, which throws
            // ArgumentNullException.
            if (attachment != null) attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment a;
            return attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out a) ? a : null;
        }

        public void Append(Skin skin)
        {
            if (skin == null) return;
            foreach (var e in skin.attachments) attachments[e.Key] = e.Value;
        }
    }

    public class BoneData
    {
        public BoneData(string name, BoneData parent, float x, float y) { Name = name; Parent = parent; X = x; Y = y; }

        public string Name { get; private set; }
        public BoneData Parent { get; private set; }
        public float X { get; private set; }
        public float Y { get; private set; }
    }

    // A bone of one skeleton, at its setup position (bones are not animated here).
    public class Bone
    {
        public Bone(BoneData data) { Data = data; }

        public BoneData Data { get; private set; }

        /// <summary>
        /// World position in this stub is the sum of the setup offsets up the parent chain,
        /// ignoring rotation and scale, unlike Spine, which computes it in UpdateWorldTransform.
        /// </summary>
        public float WorldX { get { float x = 0; for (var b = Data; b != null; b = b.Parent) x += b.X; return x; } }
        public float WorldY { get { float y = 0; for (var b = Data; b != null; b = b.Parent) y += b.Y; return y; } }
    }

    public class SkeletonData
    {
        public ExposedList<BoneData> Bones = new ExposedList<BoneData>();
        public ExposedList<string> SlotNames = new ExposedList<string>();
        public ExposedList<Skin> Skins = new ExposedList<Skin>();
        public ExposedList<Animation> Animations = new ExposedList<Animation>();
        public Skin DefaultSkin;

        public Skin FindSkin(string name) { return Skins.Find(s => s.Name == name); }

        public Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }

        // Reads {"bones":[{"name","parent","x","y"}], "slots":[{"name"}], "skins":{skin:{slot:{attachment:{}}}},
        // "events":{name:{}}, "animations":{name:{"bones":…, "slots":…, "events":[{"time","name"}]}}}.
        // An animation lasts until its last key, as Spine computes it.
        public static SkeletonData FromJson(string json)
        {
            var root = JObject.Parse(json);
            var data = new SkeletonData();
            foreach (JObject b in Items(root["bones"]))
            {
                string parent = (string)b["parent"];
                // A parent name that is not found gives a root bone in this stub, unlike Spine's
                // JSON reader, which throws.
                data.Bones.Add(new BoneData((string)b["name"], data.Bones.Find(p => p.Name == parent),
                    (float?)b["x"] ?? 0f, (float?)b["y"] ?? 0f));
            }
            foreach (JObject s in Items(root["slots"])) data.SlotNames.Add((string)s["name"]);
            foreach (var skinProp in Props(root["skins"]))
            {
                var skin = new Skin(skinProp.Name);
                foreach (var slotProp in Props(skinProp.Value))
                    foreach (var attProp in Props(slotProp.Value))
                        skin.SetAttachment(data.SlotNames.IndexOf(slotProp.Name), attProp.Name, new Attachment(attProp.Name));
                data.Skins.Add(skin);
                if (skin.Name == "default") data.DefaultSkin = skin;
            }
            var events = new Dictionary<string, EventData>();
            foreach (var e in Props(root["events"])) events[e.Name] = new EventData(e.Name);
            foreach (var animProp in Props(root["animations"]))
            {
                var timelines = new ExposedList<Timeline>();
                foreach (var part in Props(animProp.Value))
                {
                    if (part.Name == "events")
                    {
                        var keys = new List<Event>();
                        foreach (JObject k in Items(part.Value))
                        {
                            string name = (string)k["name"];
                            EventData ed;
                            if (!events.TryGetValue(name, out ed)) events[name] = ed = new EventData(name);
                            keys.Add(new Event((float?)k["time"] ?? 0f, ed));
                        }
                        timelines.Add(new EventTimeline(keys.ToArray()));
                    }
                    else if (part.Value is JArray)
                        timelines.Add(new KeyTimeline(part.Name, Times(part.Value)));
                    else
                        foreach (var target in Props(part.Value))
                            foreach (var kind in Props(target.Value))
                                timelines.Add(new KeyTimeline(part.Name + "/" + target.Name + "/" + kind.Name, Times(kind.Value)));
                }
                float duration = 0f;
                foreach (var t in animProp.Value.SelectTokens("$..time")) duration = Math.Max(duration, (float)t);
                data.Animations.Add(new Animation(animProp.Name, timelines, duration));
            }
            return data;
        }

        static IEnumerable<JToken> Items(JToken t) { return t is JArray ? (IEnumerable<JToken>)t : new JToken[0]; }

        static IEnumerable<JProperty> Props(JToken t) { return t is JObject ? ((JObject)t).Properties() : new JProperty[0]; }

        static float[] Times(JToken keys)
        {
            var times = new List<float>();
            foreach (var k in Items(keys)) times.Add(k is JObject ? ((float?)k["time"] ?? 0f) : 0f);
            return times.ToArray();
        }
    }

    public class Skeleton
    {
        readonly ExposedList<Bone> bones = new ExposedList<Bone>();

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (var b in data.Bones) bones.Add(new Bone(b));
            // The skin starts as the default skin in this stub; Spine's Skeleton starts with no
            // skin and falls back to the default skin when it looks up attachments.
            Skin = data.DefaultSkin;
        }

        public SkeletonData Data { get; private set; }
        public Skin Skin { get; private set; }

        public int FindSlotIndex(string slotName) { return Data.SlotNames.IndexOf(slotName); }

        public Bone FindBone(string boneName) { return bones.Find(b => b.Data.Name == boneName); }

        /// <summary>
        /// This stub only stores the skin, unlike Spine, which also changes the slots' attachments.
        /// </summary>
        public void SetSkin(Skin newSkin) { Skin = newSkin; }

        /// <summary>
        /// This does nothing in this stub (it has no slots), unlike Spine, which resets every
        /// slot's color and attachment.
        /// </summary>
        public void SetSlotsToSetupPose() { }
    }
}
