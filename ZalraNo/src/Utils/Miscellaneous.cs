using System.Diagnostics;

namespace ZalraNo.Utils
{
    public static class Miscellaneous
    {
        /// <summary>Opens a file or folder with the program the system associates with it.</summary>
        public static void StartDefaultProcess(string path)
        {
            ProcessStartInfo psi = new ProcessStartInfo(path);
            psi.UseShellExecute = true;
            Process.Start(psi);
        }
    }
}
