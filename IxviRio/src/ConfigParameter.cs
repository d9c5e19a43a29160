using System;
using System.Globalization;

namespace IxviRio
{
    /// <summary>
    /// A leaf of the parameter tree: one device setting with its key, caption, type and value.
    /// Value holds the setting in the device's own form (as parsed from the device or a file, and
    /// as written back); GetValue and SetValue give and take it in the form the editor works with.
    /// </summary>
    internal class ConfigParameter : IConfigParameter
    {
        private string _key;
        private string _displayName;
        private string _description;
        private string _category = "";
        private ParameterAttributes _parameterAttributes;
        private ConfigParameterType _configParameterType;
        private object _value = "";

        /// <summary>
        /// The description is the type's description, such as "(Volts)".
        /// </summary>
        public ConfigParameter(string key, string displayName, ConfigParameterType configParameterType)
            : this(key, displayName, configParameterType, ParameterAttributes.None)
        {
        }

        public ConfigParameter(string key, string displayName, ConfigParameterType configParameterType,
            ParameterAttributes parameterAttributes)
        {
            _key = key;
            _displayName = displayName;
            _configParameterType = configParameterType;
            _description = configParameterType.Description ?? "";
            _parameterAttributes = parameterAttributes;
        }

        /// <summary>
        /// The type is made from the description, unit and editor type, without a display format.
        /// </summary>
        public ConfigParameter(string key, string displayName, string description, string unit, EditorTypes editorType)
            : this(key, displayName, new ConfigParameterType(description, unit, null, editorType))
        {
        }

        /// <summary>
        /// A number shown with the given display format in a spin editor.
        /// </summary>
        public ConfigParameter(string key, string displayName, string description, string unit, string displayFormat)
            : this(key, displayName, new ConfigParameterType(description, unit, displayFormat, EditorTypes.Spin))
        {
        }

        /// <summary>
        /// A parameter known only by its key and value: the key is its caption, and it is edited
        /// as text.
        /// </summary>
        public ConfigParameter(string key, object value)
            : this(key, key, new ConfigParameterType(EditorTypes.Text))
        {
            Value = value;
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public ParameterAttributes ParameterAttributes
        {
            get { return _parameterAttributes; }
            set { _parameterAttributes = value; }
        }

        public ConfigParameterType ConfigParameterType
        {
            get { return _configParameterType; }
        }

        /// <summary>
        /// The value in the device's form; null is kept out, as the grid asks the value its type.
        /// </summary>
        public object Value
        {
            get { return _value; }
            set { _value = value ?? ""; }
        }

        public bool IsVisible
        {
            get { return (_parameterAttributes & ParameterAttributes.Hidden) == 0; }
        }

        /// <summary>
        /// The value as its editor shows it: the two-option look-ups key their options by the bytes
        /// 0 and 1, and the check boxes by the strings "1" and "0".
        /// </summary>
        public object GetValue()
        {
            switch (_configParameterType.EditorType)
            {
                case EditorTypes.PrimarySecondary:
                case EditorTypes.HighToLow:
                case EditorTypes.PowerSupplyFrequency:
                case EditorTypes.ActiveInactive:
                case EditorTypes.PTCConfiguration:
                    double option;
                    if (double.TryParse(Convert.ToString(_value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out option)
                        && (option == 0 || option == 1))
                    {
                        return (byte)option;
                    }
                    return _value;
                case EditorTypes.Checkbox:
                    return Convert.ToString(_value, CultureInfo.InvariantCulture);
                default:
                    return _value;
            }
        }

        /// <summary>
        /// Takes a value from the device or from an editor. An editor's value is turned back into
        /// the type the parameter already holds (a spin editor gives decimals where the device
        /// value is a double, a look-up gives a byte where it is "0"/"1"); a value that does not
        /// convert is kept as given.
        /// </summary>
        public void SetValue(object value)
        {
            if (value != null && _value != null && !(_value is string && ((string)_value).Length == 0)
                && value.GetType() != _value.GetType())
            {
                try
                {
                    if (_value is string)
                    {
                        value = Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        value = Convert.ChangeType(value, _value.GetType(), CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception)
                {
                    // keeps the editor's value
                }
            }
            Value = value;
        }
    }
}
