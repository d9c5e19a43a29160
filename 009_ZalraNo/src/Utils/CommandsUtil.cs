namespace ZalraNo.Utils
{
    public static partial class CommandsUtil
    {
        /// <summary>
        /// True when version (e.g. {0, 2, 4, 82}) is the same as or later than reference, comparing
        /// part by part from the first; a missing part counts as 0.
        /// </summary>
        public static bool IsVersionHigherOrEqualTo(int[] version, int[] reference)
        {
            int n = System.Math.Max(version.Length, reference.Length);
            for (int i = 0; i < n; i++)
            {
                int v = i < version.Length ? version[i] : 0;
                int r = i < reference.Length ? reference[i] : 0;
                if (v != r)
                    return v > r;
            }
            return true;
        }
    }
}
