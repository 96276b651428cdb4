// The "MainScene" scene: the menus.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildMainScene()
        {
        }
    }
}
