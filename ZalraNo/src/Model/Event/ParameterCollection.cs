using System;
using System.Collections.Generic;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// A meter configuration: parameter key (two characters, e.g. "B3") to its value. Numbers are
    /// boxed doubles, booleans the strings "1"/"0", dates DateTime, everything else strings
    /// (see Parser.ParseParam). Reading a key that is not there gives null.
    /// </summary>
    [Serializable]
    public class ParameterCollection : Dictionary<string, object>
    {
        /// <summary>Key of the unit name.</summary>
        public const string KEY_METER_NAME = "AH";
        /// <summary>Key of the model name.</summary>
        public const string KEY_METER_MODEL = "AJ";
        /// <summary>Key of the serial number.</summary>
        public const string KEY_METER_SERIAL = "G0";
        /// <summary>Key of the report norm name.</summary>
        public const string KEY_REPORT_NORM = "C8";
        /// <summary>Key of the nominal voltage.</summary>
        public const string KEY_NOMINAL_VOLTAGE = "B3";

        private readonly List<string> notRecognizedParameters = new List<string>();

        public ParameterCollection()
        {
        }

        public ParameterCollection(IDictionary<string, object> other)
            : base(other)
        {
        }

        protected ParameterCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public new object this[string key]
        {
            get
            {
                object value;
                return key != null && TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        /// <summary>
        /// Keys the parser met that are not system parameters (filled by Parser.ParseParameters,
        /// both directions).
        /// </summary>
        public List<string> NotRecognizedParameters
        {
            get { return notRecognizedParameters; }
        }

        public string MeterName
        {
            get { return GetText(KEY_METER_NAME); }
            set { this[KEY_METER_NAME] = value; }
        }

        public string MeterModel
        {
            get { return GetText(KEY_METER_MODEL); }
            set { this[KEY_METER_MODEL] = value; }
        }

        public string MeterSerial
        {
            get { return GetText(KEY_METER_SERIAL); }
            set { this[KEY_METER_SERIAL] = value; }
        }

        public string ReportNormName
        {
            get { return GetText(KEY_REPORT_NORM); }
            set { this[KEY_REPORT_NORM] = value; }
        }

        /// <summary>Nominal voltage in volts, or null when the configuration does not hold it.</summary>
        public double? NominalVoltage
        {
            get
            {
                object v = this[KEY_NOMINAL_VOLTAGE];
                if (v == null)
                    return null;
                if (v is double)
                    return (double)v;
                double d;
                if (double.TryParse(v.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                    return d;
                return null;
            }
        }

        private string GetText(string key)
        {
            object v = this[key];
            return v == null ? null : v.ToString();
        }
    }
}
