using System;
using System.Collections.Generic;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// The values of one channel, sampled every SampleRate seconds from StartTime, each with a
    /// flag (set when the instrument marked the value, e.g. during an interruption).
    /// </summary>
    [Serializable]
    public class ChannelDataModel
    {
        private readonly List<double> values = new List<double>();
        private readonly List<bool> flags = new List<bool>();

        public DateTime StartTime { get; set; }
        public int SampleRate { get; set; }
        public int ChannelIndex { get; set; }

        public List<double> Values
        {
            get { return values; }
        }

        public void addValue(double value, bool flagged)
        {
            values.Add(value);
            flags.Add(flagged);
        }

        public bool IsIndexFlagged(int index)
        {
            return index >= 0 && index < flags.Count && flags[index];
        }
    }
}
