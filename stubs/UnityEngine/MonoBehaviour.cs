// Stand-in for UnityEngine.MonoBehaviour, coroutines and the asynchronous operations they wait for.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_EnabledNow;
        [NonSerialized] internal bool m_Started;

        /// <summary>
        /// Unity also accepts an IEnumerator or one argument for the named method; here only a name
        /// is taken and the method gets no arguments.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal object m_Wait;
    }

    public class AsyncOperation
    {
        internal float m_Progress;
        internal bool m_IsDone;
        public bool allowSceneActivation { get; set; } = true;
        public virtual bool isDone { get { return m_IsDone; } }
        public virtual float progress { get { return m_Progress; } }
    }

    // A Resources load is done one frame after it was asked for.
    public class ResourceRequest : AsyncOperation
    {
        readonly int m_Frame = Time.frameCount;
        readonly Object m_Asset;
        internal ResourceRequest(Object asset) { m_Asset = asset; }
        public override bool isDone { get { return Time.frameCount > m_Frame; } }
        public override float progress { get { return isDone ? 1f : 0f; } }
        public Object asset { get { return m_Asset; } }
    }
}
