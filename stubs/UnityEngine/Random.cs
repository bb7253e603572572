// Stand-in for the Unity engine's Random (UnityEngine): a seeded generator the host can reset.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unlike Unity, which seeds its generator from a varying value at startup, this stub
        /// always starts from the same seed, so runs repeat.
        /// </summary>
        private const int DefaultSeed = 12345;
        private static System.Random rng = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        internal static void Reset()
        {
            InitState(DefaultSeed);
        }

        // In [0, 1], both ends included.
        public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }
}
