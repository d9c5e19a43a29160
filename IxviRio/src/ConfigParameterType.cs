/*
 * Holds the editing and display settings for one configuration parameter: value range, step, unit,
 * format, edit mask, default value, attributes and the editor kind. The editor kind can come from
 * a parameter type in a constructor, from a name string through SetEditorType, or be assigned
 * directly. The range setters return the same instance, so they can be chained onto a constructor
 * call. No member checks one setting against another, so callers must keep Min, Max and Default
 * consistent.
 */
using static ZalraNo.Parsing.Parameter;

namespace IxviRio
{
    internal class ConfigParameterType
    {
        /// <summary>
        /// Min and Max are typed object. The decimal setters below store boxed decimals here, while
        /// the property setters accept any value.
        /// </summary>
        private object _max;
        private object _min;
        private string _editMask;
        private string _displayFormat;
        private decimal _increment;
        private EditorTypes _editorType;
        private string _unit;
        private object _default;
        private string _name;
        private string _description;
        private bool _useFourSignificantFigures;
        private bool _useUnitPrefixes;
        private ParameterAttributes _parameterAttributes;

        public ParameterAttributes ParameterAttributes
        {
            get { return _parameterAttributes; }
            set { _parameterAttributes = value; }
        }

        public bool UseUnitPrefixes
        {
            get { return _useUnitPrefixes; }
            set { _useUnitPrefixes = value; }
        }

        public bool UseFourSignificantFigures
        {
            get { return _useFourSignificantFigures; }
            set { _useFourSignificantFigures = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public object Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public decimal Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        public string DisplayFormat
        {
            get { return _displayFormat; }
            set { _displayFormat = value; }
        }

        public string EditMask
        {
            get { return _editMask; }
            set { _editMask = value; }
        }

        public object Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public object Max
        {
            get { return _max; }
            set { _max = value; }
        }

        /// <summary>
        /// Stores both bounds and returns this instance, so a call such as new
        /// ConfigParameterType(t).SetMinAndMax(0, 100) can build and bound the object in one
        /// expression.
        /// </summary>
        public ConfigParameterType SetMinAndMax(decimal min, decimal max)
        {
            _min = min;
            _max = max;
            return this;
        }

        public ConfigParameterType SetMin(decimal min)
        {
            _min = min;
            return this;
        }

        public ConfigParameterType SetMax(decimal max)
        {
            _max = max;
            return this;
        }

        /// <summary>
        /// Enum.IsDefined matches a string against the member names case-sensitively, so only an
        /// exact name reaches the parse. Any other name leaves the current editor type unchanged
        /// without an error. A null string makes IsDefined throw.
        /// </summary>
        public void SetEditorType(string editorType)
        {
            if (System.Enum.IsDefined(typeof (EditorTypes), editorType))
            {
                _editorType = (EditorTypes) System.Enum.Parse(typeof (EditorTypes), editorType, true);
            }
        }
        public EditorTypes EditorType
        {
            get { return _editorType; }
            set { _editorType = value; }
        }

        /// <summary>
        /// Maps a parameter type to a default editor: Int and Float both give Spin, String and
        /// DataValidator give Text, and any unlisted type falls back to Text.
        /// </summary>
        public ConfigParameterType(ParameterType parameterType)
        {
            switch (parameterType)
            {
                case ParameterType.Int:
                case ParameterType.Float:
                    _editorType = EditorTypes.Spin;
                    break;
                case ParameterType.Baud:
                    _editorType = EditorTypes.Baud;
                    break;
                case ParameterType.String:
                case ParameterType.DataValidator:
                    _editorType = EditorTypes.Text;
                    break;
                case ParameterType.Boolean:
                    _editorType = EditorTypes.Checkbox;
                    break;
                // Bitmask sets nothing, so the editor type keeps the enum's zero value.
                case ParameterType.Bitmask:
                    break;
                default:
                    _editorType = EditorTypes.Text;
                    break;
            }
        }

        public ConfigParameterType(ConfigTypes configType, int decimalPlaces)
        {
        }

        public ConfigParameterType()
        {
        }

        public ConfigParameterType(EditorTypes editorType)
        {
            _editorType = editorType;
        }

        /// <summary>
        /// Chains to the full constructor with both unit prefixes and four significant figures
        /// turned off.
        /// </summary>
        public ConfigParameterType(string description, string unit, string displayFormat, EditorTypes editorType)
            : this(description, unit, displayFormat, editorType, false, false)
        {
        }

        public ConfigParameterType(string description, string unit, string displayFormat, EditorTypes editorType,
            bool useUnitPrefixes, bool useFourSignificantFigures)
        {
            _description = description;
            _unit = unit;
            _displayFormat = displayFormat;
            _editorType = editorType;
            _useUnitPrefixes = useUnitPrefixes;
            _useFourSignificantFigures = useFourSignificantFigures;
        }
    }
}
