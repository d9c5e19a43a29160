namespace ZalraNo.Parsing
{
    /// <summary>
    /// A system parameter: a configuration key the instrument knows, and the type of its value.
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// How a parameter's value is written in the configuration text and held in a
        /// ParameterCollection: Int as int; Float and Money as double (Money written with four
        /// significant figures, see Parser.DoubleToSpcAF); Date as DateTime
        /// ("yyyy-MM-dd;HH:mm:ss;fff"); Boolean as the string "0"/"1"; the others as strings.
        /// </summary>
        public enum ParameterType { Int, Float, Money, Baud, Boolean, Bitmask, String, DataValidator, CT, Date }

        private readonly ParameterType type;

        public Parameter(ParameterType type)
        {
            this.type = type;
        }

        public ParameterType Type
        {
            get { return type; }
        }
    }
}
