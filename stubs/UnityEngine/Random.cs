// Stand-in for UnityEngine's Random: one seeded generator (headless engine for this project).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random(0);

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        public static float value { get { return (float)s_Random.NextDouble(); } }

        // min inclusive, max exclusive (also when max < min).
        public static int Range(int min, int max) { return min + (int)(s_Random.NextDouble() * (max - min)); }

        public static float Range(float min, float max) { return min + value * (max - min); }
    }
}
