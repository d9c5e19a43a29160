using System.Configuration;

namespace DorviDor.Properties
{
    /// <summary>
    /// The user settings of the scripting window: the folder the script explorer shows and the
    /// script opened last. Both start as "" (the window then uses StartupPath\Scripts and opens
    /// nothing).
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ScriptsFolder
        {
            get { return (string)this["ScriptsFolder"]; }
            set { this["ScriptsFolder"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastScriptFile
        {
            get { return (string)this["LastScriptFile"]; }
            set { this["LastScriptFile"] = value; }
        }
    }
}
