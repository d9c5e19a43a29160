/*
 * Logging helpers that build Enterprise Library LogEntry objects with a local timestamp and an
 * optional meter serial in the title. Process-wide license values are held as plain static fields
 * with set/get, plus the CA/Calrevel product mode. Two persisted properties, ServerPath and
 * Language, live in properties.xml beside the executing assembly. They are loaded lazily when
 * their field is null, and setting one rewrites the whole file with both values.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using DomainEntities;

namespace CommonMetDac
{
    public static class Utilities
    {
        static bool licenseMeasurementPoints = false;
        static bool _cAMode = false;
        /// <summary>
        /// Defaults until a caller sets them: zero licensed units, an empty customer name and no
        /// time limit (DateTime.MaxValue).
        /// </summary>
        static int noOfLicensedUnits = 0;
        static string customer = "";
        static bool emailService = false;
        static bool foL2013 = false;

        static DateTime licenseTimeLimit = DateTime.MaxValue;

        #region Logging related

        public static LogEntry MakeLogEntry(string message, int priority)
        {
            return MakeLogEntry(message, priority, null, false);
        }

        /// <summary>
        /// Calls d.GetMeterInfoModel() directly, so d must not be null; the MeterWithData overload
        /// likewise reads mwd.Meter.
        /// </summary>
        public static LogEntry MakeLogEntry(string message, int priority, Device d)
        {
            return MakeLogEntry(message, priority, d.GetMeterInfoModel());
        }

        public static LogEntry MakeLogEntry(string message, int priority, MeterWithData mwd)
        {
            return MakeLogEntry(message, priority, mwd.Meter);
        }

        public static LogEntry MakeLogEntry(string message, int priority, ZalraNo.Model.MeterInfoModel meter)
        {
            return MakeLogEntry(message, priority, meter, false);
        }

        /// <summary>
        /// The title is "yyyy-MM-dd_HH:mm:ss" in local time, followed by a space and the serial
        /// number when a meter is given; with no meter, the title is the timestamp alone.
        /// </summary>
        public static LogEntry MakeLogEntry(string message, int priority, ZalraNo.Model.MeterInfoModel meter, bool eDuDumEller)
        {
            LogEntry l = new LogEntry();
            l.Message = message;
            l.Priority = priority;
            string meterStr = (meter != null) ? " " + meter.SerialNumber : string.Empty;
            l.Title = DateTime.Now.ToString("yyyy-MM-dd_HH:mm:ss") + meterStr;

            return l;
        }

        public static LogEntry MakeErrorLogEntry(Exception exc)
        {
            return MakeErrorLogEntry(exc, null);
        }

        /// <summary>
        /// The message is the full exc.ToString(), including inner exceptions and the stack trace,
        /// at the fixed error priority 10, with the title prefixed "ERROR ".
        /// </summary>
        public static LogEntry MakeErrorLogEntry(Exception exc, ZalraNo.Model.MeterInfoModel meter)
        {
            LogEntry l = new LogEntry();
            l.Message = exc.ToString();
            const int errorPrio = 10;
            l.Priority = errorPrio;
            string meterStr = (meter != null) ? " " + meter.SerialNumber : string.Empty;
            l.Title = "ERROR " + DateTime.Now.ToString("yyyy-MM-dd_HH:mm:ss") + meterStr;

            return l;
        }

        public static void HandleException(Exception exc)
        {
            HandleException(exc, null);
        }

        /// <summary>
        /// Writes a short summary entry (exception type and message) and then the full exception
        /// entry. Any failure, including a null exc, is swallowed so reporting an error never
        /// throws.
        /// </summary>
        public static void HandleException(Exception exc, ZalraNo.Model.MeterInfoModel meter)
        {
            try
            {
                Logger.Write(MakeLogEntry("ERROR, see exception log. <" + exc.GetType() + "> " + exc.Message, 10, meter));
                Logger.Write(MakeErrorLogEntry(exc, meter));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike HandleException, an exception from Logger.Write reaches the caller here.
        /// </summary>
        public static void Log(string s, int prio, ZalraNo.Model.MeterInfoModel meter)
        {
            Logger.Write(MakeLogEntry(s, prio, meter));
        }

        public static void Log(string s, int prio)
        {
            Logger.Write(MakeLogEntry(s, prio));
        }  
        #endregion

        #region ServerPath handling

        // properties

        static string serverName;
        /// <summary>
        /// A null field means not loaded yet; LoadProps sets both back to null before reading, so a
        /// failed read leaves both null.
        /// </summary>
        static string language;

        /// <summary>
        /// Reads the text of every element except the root "properties" into a table keyed by
        /// element name. A missing file, bad XML or a duplicate element name (Hashtable.Add throws)
        /// is caught before the fields are assigned, so both stay null.
        /// </summary>
        private static void LoadProps()
        {
            serverName = null;
            language = null;

            System.Xml.XmlTextReader r = null;
            string fileName = System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\properties.xml";
            System.Collections.Hashtable ht = new System.Collections.Hashtable();
            try
            {
                r = new System.Xml.XmlTextReader(fileName);
                while (r.Read())
                {
                    if (r.NodeType == System.Xml.XmlNodeType.Element &&
                        !r.Name.Equals("properties"))
                        ht.Add(r.Name, r.ReadString());
                }
                if (ht.Contains("serverPath"))
                    serverName = (string)ht["serverPath"];
                if (ht.Contains("language"))
                    language = (string)ht["language"];
            }
            catch (Exception) { }
            finally
            {
                if (r != null)
                    r.Close();
            }
        }

        /// <summary>
        /// Always rewrites both values, so setting one property also saves the other's current
        /// field, which each setter loads from the file first if it is still null. Write failures
        /// reach the caller.
        /// </summary>
        private static void SaveProps()
        {
            // write the properties file
            string fileName = System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\properties.xml";
            
            System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(fileName, null);
            w.Formatting = System.Xml.Formatting.Indented;
            w.WriteStartDocument();
            w.WriteStartElement("properties");

            w.WriteElementString("serverPath", serverName);
            w.WriteElementString("language", language);

            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();
            w.Close();
        }

        /// <summary>
        /// Selects between the two product names here and the two install subpaths in
        /// Common.GetServiceExePath.
        /// </summary>
        public static bool CAMode
        {
            set { _cAMode = value; }
            get { return _cAMode; }
        }

        public static string MetDacName
        {
            get
            {
                return CAMode ? @"CADac Multiple Port" : @"Calrevel MetDac Multiple Port";
            }
        }

        public static string ServerPath
        {
            // Loads first when language is still null, so SaveProps writes the stored language
            // back instead of null. LoadProps also resets serverName, but value replaces it right
            // after.
            set { if (language == null) LoadProps(); serverName = value; SaveProps(); }
            // While the file yields no serverPath, the field stays null and every get reads the
            // file again.
            get { if (serverName == null) LoadProps(); return serverName; }
        }

        public static bool LicenseMeasurementPoints
        {
            set { licenseMeasurementPoints = value; }
            get { return licenseMeasurementPoints; }
        }

        public static int DevicesLimit
        {
            set { noOfLicensedUnits = value; }
            get { return noOfLicensedUnits; }
        }


        public static string Customer
        {
            set { customer = value; }
            get { return customer; }
        }

        public static bool EmailService
        {
            set { emailService = value; }
            get { return emailService; }
        }

        public static bool FoL2013
        {
            set { foL2013 = value; }
            get { return foL2013; }
        }

        public static string Language
        {
            // Mirrors ServerPath: the stored serverPath is loaded first so saving the language
            // does not blank it in the file.
            set { if (serverName == null) LoadProps(); language = value; SaveProps(); }
            get { if (language == null) LoadProps(); return language; }
        }

        /// <summary>
        /// Stays DateTime.MaxValue until a caller assigns a limit.
        /// </summary>
        public static DateTime LicenseTimeLimit
        {
            set { licenseTimeLimit = value; }
            get { return licenseTimeLimit; }
        }
        #endregion
    }
}
