using System;
using System.Collections.Generic;
using System.Text;
using DomainEntities;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;
using System.Net;
using DaMetDac;
using static ZalraNo.Model.MeterInfoModel;

namespace BoMetDac {
    public static class BoConfiguration {

        // Stores a configuration (send as a set) on the server if the given configTime is newer than
        // the latest configuration for the device.
        public static void StoreConfigurationIfNewer(MeterWithData mwd, ParameterCollection config,
            DateTime configTime) {
            // An empty history counts as older than any configuration given.
            // Equal times are also rejected, so storing the same configuration time twice is a
            // no-op.
            if (mwd.ConfigHistory.Count > 0 && mwd.ConfigHistory[mwd.ConfigHistory.Count - 1].ConfigTime >= configTime) {
                return;
            }
            DaConfiguration.StoreConfiguration(mwd.DeviceId, ParamCollectionToString(config), configTime);
            // The stored row is read back within a one-minute window either side of configTime to
            // pick up the server's copy of it.
            List<ConfigSavePoint> newConfigList = GetConfigurations(mwd.DeviceId, configTime.AddMinutes(-1), configTime.AddMinutes(1));
            // If the window finds nothing, indexing [0] throws after the configuration has already
            // been stored.
            mwd.ConfigHistory.Add(newConfigList[0]); // Only one configuration should be obtained
        }

        // Returns a config save point with time of first found occurrence of event 203 (Current Settings) in the MPQ
        public static ConfigSavePoint GetConfigurationFromMPQ(MPQ mpq) {
            Event configEvent = null;
            // Only the first type 203 event in enumeration order of mpq.Events is used; later ones
            // are ignored.
            foreach (Event ev in mpq.Events.Values) {
                if (ev.EventType == "203") {
                    configEvent = ev;
                    break;
                }
            }
            if (configEvent == null) {
                return null;
            }            
            // The configuration itself always comes from mpq.Configuration; the event only
            // supplies the time.
            ParameterCollection config = mpq.Configuration;
            string configString = ParamCollectionToString(config);
            ConfigSavePoint configSave = new ConfigSavePoint();
            configSave.ConfigString = configString;
            configSave.ConfigTime = configEvent.Time;
            return configSave;
        }
        
        // Converts a string configuration to parameter collection
        public static ParameterCollection StringToParamCollection(string s) {
            try {
                // Reverses ParamCollectionToString, which separates parameters with '|', by
                // putting each parameter on its own line.
                s = s.Replace("|", Environment.NewLine);
                // The parser input is terminated by a final line holding "$".
                s = s + Environment.NewLine + "$";
                ParameterCollection param = Parser.ParseParameters(
                    System.Text.Encoding.ASCII.GetBytes(s));
                return param;
            }
            catch {
                throw;
            }
        }

        // Converts a config parameter collection to string. The parameters are sorted alphabetically
        public static string ParamCollectionToString(ParameterCollection p) {
            // Format is key immediately followed by value, entries joined by '|', e.g. "Ab12|Cd3"
            // for Ab=12 and Cd=3.
            string config = string.Empty;
            List<string> keys = new List<string>();
            foreach (string k in p.Keys) {
                keys.Add(k);
            }
            keys.Sort(); // Required to keep the config in some kind of order when edited, so that no new version is added if no parameter is changed
            foreach (string key in keys) {
                // Known system parameters are formatted by type; unknown keys fall back to
                // ToString.
                if (Parser.SysParams.ContainsKey(key)) {
                    config += key;
                    switch (Parser.SysParams[key].Type) {
                        case Parameter.ParameterType.Money:
                            config += Parser.DoubleToSpcAF((double)p[key]);
                            break;
                        case Parameter.ParameterType.CT:
                            config += (string)p[key];
                            break;
                        case Parameter.ParameterType.Date:
                            // Dates are written as e.g. "2020-03-04;05:06:07;089" for 5:06:07.089
                            // on 4 March 2020.
                            config += ((DateTime)p[key]).ToString("yyyy-MM-dd;HH:mm:ss;fff");
                            break;
                        default:
                            config += p[key].ToString();
                            break;
                    }
                    config += "|";
                }
                else {
                    config += key;
                    config += p[key].ToString();
                    config += "|";
                }
                
            }
            // Drops the trailing '|'. On an empty collection the string is empty and Remove(-1)
            // throws.
            config = config.Remove(config.Length - 1);
            return config;
        }

        /// <summary>
        /// Returns stored configurations for one device between from and to.
        /// </summary>
        public static List<ConfigSavePoint> GetConfigurations(int devid, DateTime from, DateTime to) {
            return DaConfiguration.GetConfigurations(devid, from, to);
        }

        // Returns the latest configuration of all devices in a Dictionary with deviceId as key
        public static Dictionary<int, ConfigSavePoint> GetLatest () {
            return DaConfiguration.GetLatest();
        }

        // Generates default configuration parameters from meter connection settings. To be used when a meter is installed
        public static void GenerateDefaultConfigParamsFromMeterSettings(MeterWithData mwd) {
            // Missing collection is created so the default parameters can be added.
            if (mwd.Configuration == null) {
                mwd.Configuration = new ParameterCollection();
            }
            // Use info from meter configuration
            try {
                string ipConfig = IPSettingsToConfigString(mwd.Meter.IpAddress, mwd.Meter.IpPort);
                // Add throws if "Qa" is already present; that is swallowed by the catch as well.
                mwd.Configuration.Add("Qa", ipConfig);
            }
            catch {

            }
        }

        // Converts IP settings to config string for parameter Qa
        // Throws if IP settings are wrong
        private static string IPSettingsToConfigString(string ipAddress, int ipPort) {
            // Parse only validates the address; the parsed value is not used further.
            IPAddress ip = IPAddress.Parse(ipAddress); // Check Ip settings are OK
            if (ipPort <= 0) {
                throw new Exception();
            }
            string[] ipS = ipAddress.Split(new char[] { '.' });
            if (ipS.Length != 4) {
                throw new Exception();
            }
            string[] ipMask = new string[] { "255", "255", "255", "0" };
            string[] ipGw = new string[] { ipS[0], ipS[1], ipS[2], "1" };

            string hex = IpToHex(ipS);
            hex += IpToHex(ipMask);
            hex += IpToHex(ipGw);
            // Port is appended as four hex digits, e.g. 502 gives "01F6".
            hex += ipPort.ToString("X4");

            return hex;
        }

        /// <summary>
        /// Each decimal octet becomes two hex digits, e.g. {"192","168","0","10"} gives "C0A8000A".
        /// </summary>
        private static string IpToHex(string[] ipS) {
            string hex = "";
            int ip;
            foreach (string s in ipS) {
                ip = int.Parse(s);
                hex += ip.ToString("X2");
            }
            return hex;
        }

        
    }
}
