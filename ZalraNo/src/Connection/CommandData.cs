using System;

namespace ZalraNo.Connection
{
    /// <summary>
    /// One request for CommandController.RunCommandNoThread: a command name with its text
    /// arguments or bytes, and for "Download" the kinds of data, the time range and the file.
    /// </summary>
    public class CommandData
    {
        public string Command { get; set; }
        public string[] Arguments { get; set; }
        public byte[] CommandBytes { get; set; }

        public bool ReqMedMinMax { get; set; }
        public bool ReqHarmonics { get; set; }
        public bool ReqFreq { get; set; }
        public bool ReqAllExceptEnergy { get; set; }
        public bool ReqEnergy { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string FilePath { get; set; }
    }
}
