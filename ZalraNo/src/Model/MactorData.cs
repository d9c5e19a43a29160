using System;
using System.Collections.Generic;

namespace ZalraNo.Model
{
    /// <summary>
    /// Export data for Mactor: per parameter name (a column of the export), its time-stamped
    /// values. A parameter may be registered without values so that its column still appears.
    /// </summary>
    [Serializable]
    public class MactorData
    {
        private readonly SortedDictionary<string, SortedDictionary<DateTime, object>> parameters =
            new SortedDictionary<string, SortedDictionary<DateTime, object>>(StringComparer.Ordinal);

        /// <summary>Registers the parameter (its column) without adding a value.</summary>
        public void Add(string parameter)
        {
            GetValues(parameter);
        }

        public void Add(string parameter, DateTime time, double value)
        {
            GetValues(parameter)[time] = value;
        }

        public void Add(string parameter, DateTime time, int value)
        {
            GetValues(parameter)[time] = value;
        }

        /// <summary>True when at least one parameter is registered.</summary>
        public bool HasData
        {
            get { return parameters.Count > 0; }
        }

        private SortedDictionary<DateTime, object> GetValues(string parameter)
        {
            SortedDictionary<DateTime, object> values;
            if (!parameters.TryGetValue(parameter, out values))
            {
                values = new SortedDictionary<DateTime, object>();
                parameters.Add(parameter, values);
            }
            return values;
        }
    }
}
