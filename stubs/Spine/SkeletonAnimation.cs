// Stand-in for Spine-Unity's SkeletonAnimation and SkeletonGraphic: a skeleton and its AnimationState, advanced every frame.
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>What SkeletonAnimation and SkeletonGraphic share: the data asset, the skeleton, the state and the clock.</summary>
    public abstract class SkeletonComponent : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool initialFlipX;
        public float timeScale = 1f;

        Skeleton m_Skeleton;
        AnimationState m_State;

        public Skeleton Skeleton { get { Initialize(false); return m_Skeleton; } }
        public Skeleton skeleton { get { return Skeleton; } }
        public AnimationState AnimationState { get { Initialize(false); return m_State; } }

        public void Initialize(bool overwrite)
        {
            if (m_State != null && !overwrite) return;
            // Throws with no data asset; Spine-Unity instead logs an error and returns.
            SkeletonData data = skeletonDataAsset.m_Data;
            m_Skeleton = new Skeleton(data) { ScaleX = initialFlipX ? -1f : 1f };
            m_State = new AnimationState(data);
        }

        void Update()
        {
            if (skeletonDataAsset != null) AnimationState.Update(Time.deltaTime * timeScale);
        }
    }

    public class SkeletonAnimation : SkeletonComponent { }

    public class SkeletonGraphic : SkeletonComponent { }
}
