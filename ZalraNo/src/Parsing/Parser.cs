using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ZalraNo.Model.Event;

namespace ZalraNo.Parsing
{
    /// <summary>
    /// Turns instrument text into model objects and back. This part holds the text side: the
    /// configuration text (one parameter per line, the two-character key immediately followed by
    /// its value, closed by a line "$"; the same text the report norm and .rpt files hold) and
    /// the number, unit, time and version formatting. The reply-byte parsers are in
    /// Parser.Replies.cs.
    /// </summary>
    public static partial class Parser
    {
        /// <summary>The line that closes a configuration text.</summary>
        public const string CONFIG_END = "$";
        /// <summary>How dates are written in the configuration text.</summary>
        public const string CONFIG_DATE_FORMAT = "yyyy-MM-dd;HH:mm:ss;fff";

        private static SystemParameters sysParams;
        private static readonly object sysParamsLock = new object();

        /// <summary>Every configuration key the instrument knows, with its type.</summary>
        public static SystemParameters SysParams
        {
            get
            {
                lock (sysParamsLock)
                {
                    if (sysParams == null)
                        sysParams = new SystemParameters();
                    return sysParams;
                }
            }
        }

        /// <summary>The 8-bit text encoding of the instrument's texts (ISO-8859-1).</summary>
        public static Encoding GetEncoding()
        {
            return Encoding.GetEncoding(28591);
        }

        /// <summary>
        /// Parses a configuration text. Zero bytes and carriage returns are ignored, empty lines
        /// skipped, and reading stops at the "$" line. Keys that are not system parameters are
        /// kept as strings and listed in NotRecognizedParameters.
        /// </summary>
        public static ParameterCollection ParseParameters(byte[] reply)
        {
            if (reply == null)
                throw new CalrevelParsingException("No configuration data");
            string text = GetEncoding().GetString(reply).Replace("\0", "").Replace("\r", "");
            ParameterCollection pc = new ParameterCollection();
            foreach (string line in text.Split('\n'))
            {
                if (line.Trim() == CONFIG_END)
                    break;
                if (line.Trim().Length == 0)
                    continue;
                if (line.Length < 2)
                    throw new CalrevelParsingException("Configuration line without value: \"" + line + "\"");
                string key = line.Substring(0, 2);
                pc[key] = ParseParam(key, line.Substring(2));
                if (!SysParams.ContainsKey(key) && !pc.NotRecognizedParameters.Contains(key))
                    pc.NotRecognizedParameters.Add(key);
            }
            return pc;
        }

        /// <summary>Parses a configuration text read from a stream (e.g. a .rpt file).</summary>
        public static ParameterCollection ParseParameters(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ParseParameters(ms.ToArray());
            }
        }

        /// <summary>
        /// Writes a configuration as text: one "key+value" line per system parameter, closed by
        /// "$". Keys that are not system parameters are left out and listed in the collection's
        /// NotRecognizedParameters.
        /// </summary>
        public static byte[] ParseParameters(ParameterCollection pc)
        {
            StringBuilder sb = new StringBuilder();
            pc.NotRecognizedParameters.Clear();
            foreach (KeyValuePair<string, object> kv in pc)
            {
                if (!SysParams.ContainsKey(kv.Key))
                {
                    pc.NotRecognizedParameters.Add(kv.Key);
                    continue;
                }
                sb.Append(kv.Key).Append(ParamToString(kv.Key, kv.Value)).Append("\r\n");
            }
            sb.Append(CONFIG_END).Append("\r\n");
            return GetEncoding().GetBytes(sb.ToString());
        }

        /// <summary>
        /// The value of one parameter from its text, typed by the parameter's ParameterType (see
        /// there); an unknown key gives the text.
        /// </summary>
        public static object ParseParam(string key, string value)
        {
            Parameter p;
            if (value == null || !SysParams.TryGetValue(key, out p))
                return value;
            try
            {
                switch (p.Type)
                {
                    case Parameter.ParameterType.Int:
                        return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                    case Parameter.ParameterType.Float:
                    case Parameter.ParameterType.Money:
                        return SpcAFToDouble(value);
                    case Parameter.ParameterType.Date:
                        return DateTime.ParseExact(value.Trim(), CONFIG_DATE_FORMAT, CultureInfo.InvariantCulture);
                    case Parameter.ParameterType.Boolean:
                        return value.Trim();
                    default:
                        return value;
                }
            }
            catch (FormatException ex)
            {
                throw new CalrevelParsingException("Parameter " + key + ": bad value \"" + value + "\"", ex);
            }
        }

        /// <summary>The configuration text of one parameter value (the reverse of ParseParam).</summary>
        private static string ParamToString(string key, object value)
        {
            if (value == null)
                return "";
            switch (SysParams[key].Type)
            {
                case Parameter.ParameterType.Money:
                    return DoubleToSpcAF(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                case Parameter.ParameterType.Float:
                    if (value is string)
                        return (string)value;
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
                case Parameter.ParameterType.Date:
                    return value is DateTime ? ((DateTime)value).ToString(CONFIG_DATE_FORMAT, CultureInfo.InvariantCulture) : value.ToString();
                case Parameter.ParameterType.Boolean:
                    if (value is bool)
                        return (bool)value ? "1" : "0";
                    return value.ToString();
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A number in the instrument's four-significant-figure form ("230", "0.1235",
        /// "1.235E+04").
        /// </summary>
        public static string DoubleToSpcAF(double value)
        {
            return value.ToString("G4", CultureInfo.InvariantCulture);
        }

        /// <summary>The number of a four-significant-figure text (a comma is read as the decimal point).</summary>
        public static double SpcAFToDouble(string value)
        {
            if (value == null)
                throw new CalrevelParsingException("No number");
            return double.Parse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static readonly string[] unitPrefixes = { "p", "n", "\u00b5", "m", "", "k", "M", "G", "T" };

        /// <summary>
        /// The value with the SI prefix that puts it between 1 and 1000, and the unit:
        /// 23000, "V" gives "23 kV"; 4.6, "V" gives "4.6 V"; 0.012, "A" gives "12 mA".
        /// </summary>
        public static string DoubleToUnit(double value, string unit)
        {
            int exp = 0;
            if (value != 0 && !double.IsNaN(value) && !double.IsInfinity(value))
            {
                exp = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
                exp = Math.Max(-4, Math.Min(4, exp));
                value = value / Math.Pow(1000, exp);
                if (Math.Round(Math.Abs(value), 3) >= 1000 && exp < 4)
                {
                    value /= 1000;
                    exp++;
                }
            }
            return value.ToString("0.###") + " " + unitPrefixes[exp + 4] + unit;
        }

        /// <summary>
        /// A duration in seconds as text in the largest whole unit: 600 gives "10 min", 7200
        /// "2 h", 90 "90 s", 1.5 "1.5 s".
        /// </summary>
        public static string SecondsToTimeString(double seconds)
        {
            if (seconds != 0 && seconds % 3600 == 0)
                return (seconds / 3600).ToString("0") + " h";
            if (seconds != 0 && seconds % 60 == 0)
                return (seconds / 60).ToString("0") + " min";
            return seconds.ToString("0.###") + " s";
        }

        /// <summary>
        /// A time as text adapted to how near it is: "Today 14:05", "Yesterday 09:30", or the
        /// date and time.
        /// </summary>
        public static string DateTimeToStringAdapted(DateTime time)
        {
            DateTime today = DateTime.Today;
            if (time.Date == today)
                return AppTextsCalrevel.TODAY + " " + time.ToString("HH:mm");
            if (time.Date == today.AddDays(-1))
                return AppTextsCalrevel.YESTERDAY + " " + time.ToString("HH:mm");
            return time.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// The numbers of a dotted version text, at least four: "0.2.4.67" gives {0, 2, 4, 67},
        /// "1.2" gives {1, 2, 0, 0}. Text around the digits of a part is ignored ("v1" is 1).
        /// </summary>
        public static int[] VersionStringToIntArray(string version)
        {
            if (version == null)
                throw new CalrevelParsingException("No version");
            string[] parts = version.Trim().Split('.');
            int[] result = new int[Math.Max(4, parts.Length)];
            for (int i = 0; i < parts.Length; i++)
            {
                StringBuilder digits = new StringBuilder();
                foreach (char c in parts[i])
                {
                    if (char.IsDigit(c))
                        digits.Append(c);
                    else if (digits.Length > 0)
                        break;
                }
                if (digits.Length == 0)
                    throw new CalrevelParsingException("Not a version: \"" + version + "\"");
                result[i] = int.Parse(digits.ToString(), CultureInfo.InvariantCulture);
            }
            return result;
        }
    }
}
