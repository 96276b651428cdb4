// Stand-in for UnityEngine's immediate-mode GUI: nothing is drawn headless, so no button is ever pressed (headless engine for this project).
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
    }
}
