/*
 * Shared static state and helpers for the service: TCP message names, a custom service command
 * code, the current Parameters, the latest ConfigSavePoint per int key, and email settings. The
 * static fields are set and read by any caller in the process. Two app.config readers swallow
 * every error and fall back to a default. GetServiceExePath finds the install folder from the
 * registry, or else from Program Files. SetAppSetting writes a value back to the exe config and
 * refreshes the cached section so the readers see it at once.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ZalraNo;
using DomainEntities;
using System.Configuration;
using ZalraNo.Utils;

namespace CommonMetDac
{
    public static class Common
    {

        /// <summary>
        /// Windows services accept custom commands only in the range 128–255, so 128 is the lowest
        /// usable code.
        /// </summary>
        public const int CUSTOM_COMMAND_STOP_GRACEFULLY = 128;

        /// <summary>
        /// Both ends of the TCP link must use these exact strings, since they are matched as text.
        /// </summary>
        public const string TCP_MESSAGE_CHECK_METDAC_RESPONDING = "CheckMetDacResponding";
        public const string TCP_MESSAGE_SET_DB_CONNECTION = "SetDbConnection";
        public const string TCP_MESSAGE_GET_DB_CONNECTION = "GetDbConnection";
        public const string TCP_MESSAGE_START_JOB_NOW = "StartJobNow";

        static Parameters currentSettings;

        public static Parameters CurrentSettings
        {
            get { return currentSettings; }
            set { currentSettings = value; }
        }

        /// <summary>
        /// Starts as an empty dictionary, so reads see null only if the setter is given null.
        /// </summary>
        static Dictionary<int, ConfigSavePoint> latestConfigs = new Dictionary<int, ConfigSavePoint>();

        public static Dictionary<int, ConfigSavePoint> LatestConfigurations
        {
            get { return latestConfigs; }
            set { latestConfigs = value; }
        }

        /// <summary>
        /// True only when the key exists and equals "true" in any letter case; a missing key or any
        /// exception gives false.
        /// </summary>
        public static bool SkipSafemodeModem
        {
            get
            {
                try
                {
                    if (ConfigurationManager.AppSettings["skipSafeModeModem"] != null &&
                        ConfigurationManager.AppSettings["skipSafeModeModem"].ToLower().Equals("true"))
                        return true;
                }
                catch
                {
                }

                return false;
            }
        }

        /// <summary>
        /// "15" returns 15, while a missing key, "abc" or a number too large for int is swallowed
        /// and returns 0.
        /// </summary>
        public static int SynchIfTimeDriftedNoOfMinutes
        {
            get
            {
                try
                {
                    if (ConfigurationManager.AppSettings["synchIfTimeDriftedMinutes"] != null)
                        return int.Parse(ConfigurationManager.AppSettings["synchIfTimeDriftedMinutes"]);
                }
                catch
                {
                }

                return 0;
            }
        }

        static EmailSettings emailSettings;


        public static EmailSettings EventMailSettings
        {
            set { emailSettings = value; }
            get { return emailSettings; }
        }

        public static bool EventMailEnabled
        {
            // False while no settings have been assigned.
            get { return emailSettings != null && emailSettings.Enabled; }
        }

        /// <summary>
        /// Returns the registry path if the helper finds one; otherwise it builds a Program Files
        /// path. Either way it returns null unless that folder exists.
        /// </summary>
        public static string GetServiceExePath()
        {
            string retVal = null;

            try
            {
                retVal = CalrevelAppInfoHelper.GetInstalledPathFromRegistry("MetDac.exe", Utilities.CAMode);
            }
            catch { }

            if (retVal == null)
            {
                string pf = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                // The OS is treated as 64-bit when this process is 64-bit (pointer size 8) or is a
                // 32-bit process that has PROCESSOR_ARCHITEW6432 set; then the x86 Program Files
                // folder is used.
                bool osIs64bit = 8 == IntPtr.Size ||
                    !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"));
                if (osIs64bit)
                    pf = Environment.GetEnvironmentVariable("ProgramFiles(x86)");

                // The subpath starts and ends with a backslash, so the result joins cleanly to pf
                // and ends with a separator.
                string subpath = Utilities.CAMode ? @"\CA Ixralin\CADac Multiple Port\" : @"\Calrevel Sweden AB\Calrevel MetDac Multiple Port\";
                retVal = pf + subpath;
            }

            if (Directory.Exists(retVal))
                return retVal;

            return null;
        }

        public static void SetAppSetting(string settingName, string settingValue)
        {
            System.Configuration.Configuration SystemConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
            // Removing first leaves the key holding only the new value, instead of Add merging it
            // with an existing entry.
            SystemConfiguration.AppSettings.Settings.Remove(settingName);
            SystemConfiguration.AppSettings.Settings.Add(settingName, settingValue);
            SystemConfiguration.Save(System.Configuration.ConfigurationSaveMode.Modified);
            // Without this refresh, later ConfigurationManager.AppSettings reads, such as
            // SkipSafemodeModem, would return the cached old value.
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
