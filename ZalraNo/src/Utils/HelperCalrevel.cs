/*
 * Judges a serial only by its shape, so null or any length other than ten gives false.
 */
namespace ZalraNo.Utils
{
    public static class HelperCalrevel
    {
        /// <summary>Calrevel instruments have serial numbers of exactly ten digits.</summary>
        public static bool IsProbablyCalrevelDevice(string serial)
        {
            if (serial == null || serial.Length != 10)
                return false;
            foreach (char c in serial)
            {
                // Comparing with '0' and '9' rather than char.IsDigit means only ASCII digits
                // count.
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }
    }
}
