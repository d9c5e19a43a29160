using System;
using System.Collections.Generic;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// The contents of an instrument data file (.mpq): events by sequence number, the data
    /// recorded with them (same keys), long-time data, the configuration, and the model
    /// names and serial numbers of the meters it comes from (';'-separated).
    /// </summary>
    [Serializable]
    public class MPQ
    {
        private readonly Dictionary<int, Event> events = new Dictionary<int, Event>();
        private readonly Dictionary<int, RecordedEventData> eventData = new Dictionary<int, RecordedEventData>();
        private readonly List<LongTimeData> longTimeData = new List<LongTimeData>();
        private ParameterCollection configuration = new ParameterCollection();
        private string modelNames = "";
        private string serialNumbers = "";

        public Dictionary<int, Event> Events { get { return events; } }
        public Dictionary<int, RecordedEventData> EventData { get { return eventData; } }
        public List<LongTimeData> LongTimeData { get { return longTimeData; } }
        public ParameterCollection Configuration { get { return configuration; } set { configuration = value; } }
        public string ModelNames { get { return modelNames; } set { modelNames = value; } }
        public string SerialNumbers { get { return serialNumbers; } set { serialNumbers = value; } }
    }
}
