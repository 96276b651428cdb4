// Placeholder.
namespace Host
{
    public static partial class Prefabs
    {
        static void RegisterActors()
        {
        }
    }
}
