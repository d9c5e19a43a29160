using System;
using System.Collections.Generic;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// A block of long-time (trend) data: a header (id, description byte, channel number and
    /// description, unit, sample rate, start, data length in bytes) and, once filled, the values
    /// per channel. The values lie channel by channel in rounds: 4-byte floats, or 8-byte doubles
    /// when ChannelNumber is "01". The low nibble of DescriptionByte holds the number of channels.
    /// 
    /// </summary>
    [Serializable]
    public class LongTimeData
    {
        public enum LtdType { Voltage, Current, Powers, CosPhi, Maximum, MinGated }

        public enum LtdValueType { FLOAT_32, FLOAT_64 }

        private readonly Dictionary<int, ChannelDataModel> channelData = new Dictionary<int, ChannelDataModel>();
        private string id = "";
        private string channelNumber = "";
        private string channelDescription = "";
        private string unit = "";

        public LongTimeData()
        {
        }

        public LongTimeData(string id, int descriptionByte, string channelNumber, string channelDescription,
            string unit, int sampleRate, DateTime startTime, long dataLength)
        {
            this.id = id;
            DescriptionByte = descriptionByte;
            this.channelNumber = channelNumber;
            this.channelDescription = channelDescription;
            this.unit = unit;
            SampleRate = sampleRate;
            StartTime = startTime;
            DataLength = dataLength;
        }

        public string Id { get { return id; } set { id = value; } }
        public int DescriptionByte { get; set; }
        public string ChannelNumber { get { return channelNumber; } set { channelNumber = value; } }
        public string ChannelDescription { get { return channelDescription; } set { channelDescription = value; } }
        public string Unit { get { return unit; } set { unit = value; } }
        /// <summary>Seconds between two samples.</summary>
        public int SampleRate { get; set; }
        public DateTime StartTime { get; set; }
        /// <summary>Length of the value data in bytes.</summary>
        public long DataLength { get; set; }

        public Dictionary<int, ChannelDataModel> ChannelData
        {
            get { return channelData; }
        }

        public LtdValueType ValueType
        {
            get { return "01".Equals(channelNumber) ? LtdValueType.FLOAT_64 : LtdValueType.FLOAT_32; }
        }

        public int GetNoOfChannels()
        {
            if (channelData.Count > 0)
                return channelData.Count;
            int n = DescriptionByte & 0x0F;
            return n > 0 ? n : 1;
        }

        /// <summary>Number of values per channel the data length holds.</summary>
        internal long GetNoOfValues()
        {
            int bytesPerValue = ValueType == LtdValueType.FLOAT_32 ? 4 : 8;
            return DataLength / ((long)bytesPerValue * GetNoOfChannels());
        }

        /// <summary>Time of the last sample.</summary>
        public DateTime StopTime
        {
            get
            {
                long n = GetNoOfValues();
                if (n <= 0)
                    return StartTime;
                return StartTime.AddSeconds((double)(n - 1) * SampleRate);
            }
        }

        /// <summary>
        /// A copy of the header cut to the samples from start up to stop (inclusive); channel data
        /// present is cut the same way.
        /// </summary>
        public static LongTimeData TrimTo(LongTimeData ltd, DateTime start, DateTime stop)
        {
            int bytesPerValue = ltd.ValueType == LtdValueType.FLOAT_32 ? 4 : 8;
            long total = ltd.GetNoOfValues();
            long skip = 0;
            if (start > ltd.StartTime && ltd.SampleRate > 0)
                skip = (long)Math.Ceiling((start - ltd.StartTime).TotalSeconds / ltd.SampleRate);
            long last = total - 1;
            if (stop < ltd.StopTime && ltd.SampleRate > 0)
                last = (long)Math.Floor((stop - ltd.StartTime).TotalSeconds / ltd.SampleRate);
            long count = Math.Max(0, Math.Min(total - 1, last) - skip + 1);

            LongTimeData result = new LongTimeData(ltd.Id, ltd.DescriptionByte, ltd.ChannelNumber, ltd.ChannelDescription,
                ltd.Unit, ltd.SampleRate, ltd.StartTime.AddSeconds((double)skip * ltd.SampleRate),
                count * bytesPerValue * ltd.GetNoOfChannels());
            foreach (KeyValuePair<int, ChannelDataModel> kv in ltd.ChannelData)
            {
                ChannelDataModel c = new ChannelDataModel();
                c.StartTime = result.StartTime;
                c.SampleRate = ltd.SampleRate;
                c.ChannelIndex = kv.Value.ChannelIndex;
                for (long i = skip; i < skip + count && i < kv.Value.Values.Count; i++)
                    c.addValue(kv.Value.Values[(int)i], kv.Value.IsIndexFlagged((int)i));
                result.ChannelData.Add(kv.Key, c);
            }
            return result;
        }
    }
}
