/*
 * Builds, when constructed, the key-to-ParameterType catalogue that Parser.SysParams looks keys up
 * in, from a text resource embedded in the assembly. After trimming, each line that is neither
 * blank nor starting with "#" is split on spaces and tabs. The first field is the key and the
 * second is a ParameterType name; any further fields are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZalraNo.Parsing
{
    /// <summary>
    /// The catalogue of the system parameters (key to Parameter), read from the
    /// SystemParameters.txt document embedded in this library.
    /// </summary>
    public class SystemParameters : Dictionary<string, Parameter>
    {
        private const string RESOURCE_NAME = "ZalraNo.Parsing.SystemParameters.txt";

        /// <summary>
        /// Ordinal comparison makes keys case-sensitive, so "Ab" and "AB" are two separate
        /// parameters.
        /// </summary>
        public SystemParameters() : base(StringComparer.Ordinal)
        {
            using (Stream s = typeof(SystemParameters).Assembly.GetManifestResourceStream(RESOURCE_NAME))
            {
                if (s == null)
                    throw new CalrevelGeneralException("System parameter document missing: " + RESOURCE_NAME);
                using (StreamReader reader = new StreamReader(s))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (line.Length == 0 || line.StartsWith("#"))
                            continue;
                        string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        Parameter.ParameterType type = (Parameter.ParameterType)Enum.Parse(typeof(Parameter.ParameterType), parts[1]);
                        // When a key is repeated, its last line decides the type.
                        this[parts[0]] = new Parameter(type);
                    }
                }
            }
        }
    }
}
