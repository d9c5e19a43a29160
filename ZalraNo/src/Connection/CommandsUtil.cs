namespace ZalraNo.Connection
{
    public static class CommandsUtil
    {
        /// <summary>
        /// Compares versions part by part from the first; a missing part counts as 0.
        /// {0,2,4,82} is higher than {0,2,4,67}.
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
