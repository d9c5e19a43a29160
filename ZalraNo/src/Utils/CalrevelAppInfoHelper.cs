using System.IO;
using Microsoft.Win32;

namespace ZalraNo.Utils
{
    public static class CalrevelAppInfoHelper
    {
        /// <summary>
        /// The folder an installed program lives in, from the registry's App Paths entry of its
        /// exe (HKEY_LOCAL_MACHINE, also the 32-bit view). caMode picks the CA Ixralin
        /// installation folder over the Calrevel one when both are registered. Null when the
        /// program is not registered or its folder does not exist. The folder ends with a backslash.
        /// </summary>
        public static string GetInstalledPathFromRegistry(string exeName, bool caMode)
        {
            string[] keys = {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + exeName,
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\" + exeName };
            string found = null;
            foreach (string keyName in keys)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName))
                {
                    string exePath = key == null ? null : key.GetValue("") as string;
                    if (string.IsNullOrEmpty(exePath))
                        continue;
                    string dir = Path.GetDirectoryName(exePath.Trim('"'));
                    if (!Directory.Exists(dir))
                        continue;
                    bool isCa = dir.IndexOf("CA Ixralin", System.StringComparison.OrdinalIgnoreCase) >= 0;
                    if (found == null || isCa == caMode)
                        found = dir + "\\";
                }
            }
            return found;
        }
    }
}
