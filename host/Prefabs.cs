// The Resources prefabs the game loads by path, each built from code as the Unity prefab holds it.
using UnityEngine;

namespace Host
{
    public static partial class Prefabs
    {
        public static void Register()
        {
        }
    }
}
