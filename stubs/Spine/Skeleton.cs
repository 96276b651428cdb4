// Stand-in for Spine's Skeleton and Bone: facing (ScaleX), tint, skin and bone positions of one skeleton instance.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        readonly Dictionary<string, Bone> m_Bones = new Dictionary<string, Bone>();

        public SkeletonData Data { get; private set; }
        public float ScaleX = 1f;
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public Skin Skin { get; private set; }

        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (string bone in data.Bones) m_Bones[bone] = new Bone();
        }

        public Bone FindBone(string boneName)
        {
            Bone bone;
            m_Bones.TryGetValue(boneName, out bone);
            return bone;
        }

        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null) Debug.LogError("Skin not found: " + skinName);
            else Skin = skin;
        }

        // Slots carry no pose of their own here, so there is nothing to reset.
        public void SetSlotsToSetupPose() { }

        public void SetColor(Color color) { R = color.r; G = color.g; B = color.b; A = color.a; }
    }

    public class Bone
    {
        public float X, Y;
        public void SetLocalPosition(Vector2 position) { X = position.x; Y = position.y; }
    }
}
