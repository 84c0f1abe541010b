// Stand-in for UnityEngine.Random: seedable with InitState so that runs repeat.
namespace UnityEngine
{
    /// <summary>
    /// One seed gives System.Random's sequence, not the numbers Unity gives for the same seed.
    /// </summary>
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        public static void InitState(int seed) => s_Rng = new System.Random(seed);
        public static int seed { set => InitState(value); }
        public static float value => (float)s_Rng.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static Vector2 insideUnitCircle { get { float a = Range(0f, Mathf.PI * 2), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); } }
        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);
        public static Vector3 onUnitSphere { get { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); return v == Vector3.zero ? Vector3.up : v.normalized; } }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
