// Stand-in for Spine's skeleton data (SkeletonData, Animation, EventData, Event, Skin): names, durations and event times.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        internal readonly List<Animation> Animations = new List<Animation>();
        internal readonly List<EventData> Events = new List<EventData>();
        internal readonly List<string> Bones = new List<string>();
        internal readonly List<Skin> Skins = new List<Skin>();

        /// <summary>
        /// These lookups take a null name like any other and match by it, where Spine's runtime
        /// throws ArgumentNullException for a null name.
        /// </summary>
        public Animation FindAnimation(string animationName) { return Animations.Find(a => a.Name == animationName); }
        public EventData FindEvent(string eventDataName) { return Events.Find(e => e.Name == eventDataName); }
        public Skin FindSkin(string skinName) { return Skins.Find(s => s.Name == skinName); }
    }

    public class Animation
    {
        public readonly string Name;
        public readonly float Duration;
        internal readonly List<Event> Events = new List<Event>();
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class EventData
    {
        public readonly string Name;
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public readonly EventData Data;
        public readonly float Time;
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class Skin
    {
        public readonly string Name;
        public Skin(string name) { Name = name; }
    }
}
