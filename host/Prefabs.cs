// The Resources prefabs the game loads by path, each built from code as the Unity prefab holds it.
namespace Host
{
    public static partial class Prefabs
    {
        public static void Register()
        {
            RegisterPlaneAndItems();
            RegisterActors();
            RegisterBlocksAndGroups();
        }
    }
}
