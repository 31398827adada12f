// Stand-in for the Unity engine: Random (shared pseudo-random number source).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>A random float in [0, 1], both ends included.</summary>
        public static float value => generator.Next(0, 0x1000001) / (float)0x1000000;

        /// <summary>A random float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A random int in [min, max), max excluded; returns min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

        /// <summary>Reseeds the shared generator.</summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }
    }
}
