// Stand-in for Spine-Unity's SkeletonDataAsset: the skeleton data asset, built in code by the host instead of loaded from an export.
using Spine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        internal readonly SkeletonData m_Data = new SkeletonData();

        public static SkeletonDataAsset Create(string name) { return new SkeletonDataAsset { name = name }; }

        /// <summary>Adds an animation of the given length with its events (name, time); events of one name share one EventData.</summary>
        public SkeletonDataAsset AddAnimation(string name, float duration, params (string evt, float time)[] events)
        {
            Animation animation = new Animation(name, duration);
            foreach (var e in events)
            {
                EventData data = m_Data.FindEvent(e.evt);
                if (data == null) m_Data.Events.Add(data = new EventData(e.evt));
                animation.Events.Add(new Event(e.time, data));
            }
            animation.Events.Sort((a, b) => a.Time.CompareTo(b.Time));
            m_Data.Animations.Add(animation);
            return this;
        }

        public SkeletonDataAsset AddBone(string name) { m_Data.Bones.Add(name); return this; }

        public SkeletonDataAsset AddSkin(string name) { m_Data.Skins.Add(new Skin(name)); return this; }
    }
}
