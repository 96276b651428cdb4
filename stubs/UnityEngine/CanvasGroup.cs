// Stand-in for UnityEngine's CanvasGroup: alpha and raycast blocking state (headless engine for this project).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}
