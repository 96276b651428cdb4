// Stand-in for UnityEngine.UI's ScrollRect: its scroll axes (headless engine for this project).
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal = true;
    }
}
