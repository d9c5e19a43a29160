using System.Collections.Generic;

namespace ZalraNo.Model
{
    /// <summary>
    /// Samples of the asked channels ("U1".."U4", "I1".."I4") as read with "RealTimeWaveform".
    /// </summary>
    public class RealTimeWaveform
    {
        public Dictionary<string, List<double>> WaveformsByChannel { get; } = new Dictionary<string, List<double>>();
    }
}
