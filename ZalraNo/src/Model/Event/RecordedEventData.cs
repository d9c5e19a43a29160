using System;
using System.Collections.Generic;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// The data an instrument recorded with one event (waveforms, RMS traces), by data type.
    /// </summary>
    [Serializable]
    public class RecordedEventData : Dictionary<string, RecordDataModel>
    {
        public RecordedEventData()
        {
        }

        protected RecordedEventData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// One recorded data block of an event: its data type, length in bytes, channel count,
    /// pre- and post-trigger times, sample rate, and the channels by key ("0", "1", ...).
    /// </summary>
    [Serializable]
    public class RecordDataModel
    {
        private readonly Dictionary<string, ChannelDataModel> channels = new Dictionary<string, ChannelDataModel>();
        private string dataType = "";

        public string DataType { get { return dataType; } set { dataType = value; } }
        public int DataLength { get; set; }
        public int NrOfChannels { get; set; }
        public int PreTrigTime { get; set; }
        public int PostTrigTime { get; set; }
        public int SampleRate { get; set; }

        public Dictionary<string, ChannelDataModel> Channels
        {
            get { return channels; }
        }

        public void addChannelData(string key, ChannelDataModel channel)
        {
            channels[key] = channel;
        }
    }
}
