// Stand-in for UnityEngine's Camera: nothing is rendered; the game moves its transform (headless engine for this project).
namespace UnityEngine
{
    public class Camera : Behaviour { }
}
