using System.Collections.Generic;

namespace DorviDor.SpecializedScriptingCommand
{
    /// <summary>
    /// The test waveforms of one GETREALTIMETESTWAVEFORM reply, one array of samples per channel.
    /// The reply holds the channels in CHANNEL_NAME_ARRAY order.
    /// </summary>
    public class RealTimeTestWaveforms
    {
        public string[] CHANNEL_NAME_ARRAY = new string[]
        {
            ScriptCommand.U1, ScriptCommand.U2, ScriptCommand.U3,
            ScriptCommand.I1, ScriptCommand.I2, ScriptCommand.I3, ScriptCommand.I4,
            ScriptCommand.G1, ScriptCommand.G2, ScriptCommand.G3, ScriptCommand.G4,
            ScriptCommand.HV1, ScriptCommand.HV2, ScriptCommand.HV3
        };

        public Dictionary<string, double[]> WaveformsByChannel = new Dictionary<string, double[]>();
    }
}
