/*
 * Holds a unit's model name, serial, maximum memory, and AVR and DSP version strings as plain
 * settable properties with no validation or derived values.
 */
namespace SC.DomainEntities
{
    /// <summary>
    /// Contains unit parameters
    /// </summary>
    public class SCUnit
    {
        /// <summary>
        /// String fields start empty rather than null, so reads return null only if null is
        /// assigned; MemoryMax starts at zero.
        /// </summary>
        private string _modelname = "";
        public string ModelName
        {
            get { return _modelname; }
            set { _modelname = value; }
        }
        private string _serial = "";
        public string Serial
        {
            get { return _serial; }
            set { _serial = value; }
        }
        
        private double _memoryMax;
        public double MemoryMax
        {
            get { return _memoryMax; }
            set { _memoryMax = value; }
        }

        private string _aVRVersion = "";
        public string AVRVersion
        {
            get { return _aVRVersion; }
            set { _aVRVersion = value; }
        }

        private string _dSPVersion = "";
        public string DSPVersion
        {
            get { return _dSPVersion; }
            set { _dSPVersion = value; }
        }
    }
}
