// Stand-in for Spine-Unity's inspector attributes ([SpineAnimation], [SpineEvent], [SpineSkin], [SpineBone]); the host reads them to name skeleton data.
using System;

namespace Spine.Unity
{
    public abstract class SpineAttributeBase : Attribute
    {
        public string startsWith, dataField;
        protected SpineAttributeBase(string startsWith, string dataField) { this.startsWith = startsWith; this.dataField = dataField; }
    }

    public class SpineAnimation : SpineAttributeBase { public SpineAnimation(string startsWith = "", string dataField = "") : base(startsWith, dataField) { } }
    public class SpineEvent : SpineAttributeBase { public SpineEvent(string startsWith = "", string dataField = "") : base(startsWith, dataField) { } }
    public class SpineSkin : SpineAttributeBase { public SpineSkin(string startsWith = "", string dataField = "") : base(startsWith, dataField) { } }
    public class SpineBone : SpineAttributeBase { public SpineBone(string startsWith = "", string dataField = "") : base(startsWith, dataField) { } }
}

namespace Spine.Unity.Modules
{
    // The enemies import this namespace but use nothing from it; a type is needed for the namespace to exist.
    internal static class ModulesNamespace { }
}
