/*
 * Turns the meter's reply bytes into model objects, and one SystemInfo back into command
 * arguments. Text replies go through ParseKeyValueLines into a dictionary, from which Required
 * takes each mandatory key or throws CalrevelParsingException. Binary replies are read at fixed
 * offsets: each parser first checks the reply is long enough for its whole layout, then a local
 * lambda reads consecutive floats by advancing a captured offset. Channel blocks at the end of a
 * reply are read by ReadChannels in the order the caller asked for them. The methods keep no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace ZalraNo.Parsing
{
    using ZalraNo.Model;

    /// <summary>
    /// The meter's replies as model objects (see ZalraNo.Connection.Frame for the framing).
    /// Text replies are "Key=Value" lines; binary replies hold little-endian floats and
    /// "yyyy-MM-dd;HH:mm:ss;fff" time stamps (23 ASCII characters).
    /// </summary>
    public static partial class Parser
    {
        /// <summary>
        /// Each part has a fixed width: 10 + 1 + 8 + 1 + 3 = 23 characters, the width ReadTime
        /// takes.
        /// </summary>
        private const string ReplyTimeFormat = "yyyy-MM-dd;HH:mm:ss;fff";
        /// <summary>
        /// Used only by ParseRealTimeTestData, which skips these bytes without checking them.
        /// </summary>
        private const int ReplyHeaderLength = 26;

        private static Dictionary<string, string> ParseKeyValueLines(byte[] reply)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // NUL bytes are removed so that padding after the text does not end up in the last
            // value.
            string text = Encoding.ASCII.GetString(reply).Replace("\0", "");
            // Splitting on both CR and LF with empty entries removed accepts CRLF, LF or CR line
            // ends alike.
            foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = line.IndexOf('=');
                // A line without '=' or starting with '=' is ignored. A repeated key keeps its
                // last value. "Port= 502" gives key "Port" and value "502" after trimming.
                if (eq > 0)
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return values;
        }

        private static string Required(Dictionary<string, string> values, string key, string what)
        {
            string v;
            if (!values.TryGetValue(key, out v))
                throw new CalrevelParsingException("Not a " + what + " reply: " + key + " is missing");
            return v;
        }

        /// <summary>
        /// Throws CalrevelParsingException when the reply is not system info.
        /// </summary>
        public static SystemInfo ParseSystemInfo(byte[] reply)
        {
            Dictionary<string, string> v = ParseKeyValueLines(reply);
            SystemInfo si = new SystemInfo();
            // Keys are case-sensitive, because the dictionary uses the default comparer.
            si.SerialNumber = Required(v, "SerialNumber", "system info");
            si.ModelName = Required(v, "ModelName", "system info");
            try
            {
                // The MAC address is hexadecimal without separators, e.g. "001122AABBCC". The
                // other writer, ParseSystemInfo(SystemInfo), writes it back with "X12".
                si.MACAddress = ulong.Parse(Required(v, "MACAddress", "system info"), NumberStyles.HexNumber);
                si.FPGA = byte.Parse(Required(v, "FPGA", "system info"), CultureInfo.InvariantCulture);
                si.ComBaudRate = int.Parse(Required(v, "ComBaudRate", "system info"), CultureInfo.InvariantCulture);
                si.USBBaudRate = int.Parse(Required(v, "USBBaudRate", "system info"), CultureInfo.InvariantCulture);
                si.CLBaudRate = int.Parse(Required(v, "CLBaudRate", "system info"), CultureInfo.InvariantCulture);
                si.RS485BaudRate = int.Parse(Required(v, "RS485BaudRate", "system info"), CultureInfo.InvariantCulture);
                si.IP = IPAddress.Parse(Required(v, "IP", "system info"));
                si.Subnet = IPAddress.Parse(Required(v, "Subnet", "system info"));
                si.Gateway = IPAddress.Parse(Required(v, "Gateway", "system info"));
                si.Port = int.Parse(Required(v, "Port", "system info"), CultureInfo.InvariantCulture);
                si.RemoteIP = IPAddress.Parse(Required(v, "RemoteIP", "system info"));
                si.RemotePort = int.Parse(Required(v, "RemotePort", "system info"), CultureInfo.InvariantCulture);
            }
            catch (FormatException exc)
            {
                throw new CalrevelParsingException("Bad value in system info: " + exc.Message);
            }
            string avr;
            // AvrVersion is the only optional key; it becomes "" when absent.
            si.AvrVersion = v.TryGetValue("AvrVersion", out avr) ? avr : "";
            return si;
        }

        /// <summary>
        /// The argument array of "SetSystemInfoAdmin"/"SetSystemInfo": every settable value, as
        /// the meter writes it in "GetSystemInfo", in this order (a null argument leaves that
        /// value as it is).
        /// </summary>
        public static string[] ParseSystemInfo(SystemInfo si)
        {
            // Fourteen strings, in the same order ParseSystemInfo(byte[]) reads the values;
            // AvrVersion is not written. Numbers use the invariant culture so the meter sees no
            // locale separators.
            return new string[]
            {
                si.SerialNumber, si.ModelName, si.MACAddress.ToString("X12"), si.FPGA.ToString(CultureInfo.InvariantCulture),
                si.ComBaudRate.ToString(CultureInfo.InvariantCulture), si.USBBaudRate.ToString(CultureInfo.InvariantCulture),
                si.CLBaudRate.ToString(CultureInfo.InvariantCulture), si.RS485BaudRate.ToString(CultureInfo.InvariantCulture),
                Convert.ToString(si.IP), Convert.ToString(si.Subnet), Convert.ToString(si.Gateway),
                si.Port.ToString(CultureInfo.InvariantCulture), Convert.ToString(si.RemoteIP), si.RemotePort.ToString(CultureInfo.InvariantCulture)
            };
        }

        public static Versions_SC ParseVersionsSC(byte[] reply)
        {
            Dictionary<string, string> v = ParseKeyValueLines(reply);
            Versions_SC vs = new Versions_SC();
            vs.SerialNumber = Required(v, "SerialNumber", "versions");
            vs.ModelName = Required(v, "ModelName", "versions");
            vs.VersionMotherBoardAVR = Required(v, "VersionMotherBoardAVR", "versions");
            vs.VersionTopAVR = Required(v, "VersionTopAVR", "versions");
            vs.VersionDSP = Required(v, "VersionDSP", "versions");
            vs.VersionFPGA = Required(v, "VersionFPGA", "versions");
            return vs;
        }

        /// <summary>
        /// "GetVersion" answers eight UInt16 LE: the AVR version's four parts, then the DSP's.
        /// </summary>
        public static Versions_PQ100 ParseVersionsPQ100(byte[] reply)
        {
            // Eight UInt16 values take 16 bytes; any bytes after them are ignored.
            if (reply.Length < 16)
                throw new CalrevelParsingException("Not a PQ100 versions reply: " + reply.Length + " bytes");
            Versions_PQ100 v = new Versions_PQ100();
            // Bytes 0..7 hold the AVR version and bytes 8..15 the DSP version.
            v.AvrVersion = HexVersion(reply, 0);
            v.DspVersion = HexVersion(reply, 8);
            return v;
        }

        private static string HexVersion(byte[] data, int offset)
        {
            string[] parts = new string[4];
            for (int i = 0; i < 4; i++)
                parts[i] = BitConverter.ToUInt16(data, offset + 2 * i).ToString("x4");
            return string.Join(".", parts);
        }

        private static DateTime ReadTime(byte[] data, int offset)
        {
            // ParseExact with the invariant culture demands exactly this layout, so a reply that
            // does not match throws FormatException.
            return DateTime.ParseExact(Encoding.ASCII.GetString(data, offset, 23), ReplyTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The "RealTime" reply: unit time, first and last stored data time (23 characters each),
        /// 22 floats (U1-U4, I1-I4, phase U1-U4, phase I1-I4, P, Q, S, frequency, unbalance,
        /// memory used 0..1) and 3 doubles (active, reactive and apparent energy). With
        /// leadingStatusByte the reply starts with one extra byte, which is skipped.
        /// </summary>
        public static RealTimeData ParseRealTimeData(byte[] reply, bool leadingStatusByte)
        {
            // The status byte only shifts every later offset by one.
            int o = leadingStatusByte ? 1 : 0;
            // The length needed is 181 bytes: 3 time stamps (69), 22 floats (88) and 3 doubles
            // (24), plus the optional status byte.
            if (reply.Length < o + 181)
                throw new CalrevelParsingException("Real-time reply too short: " + reply.Length + " bytes");
            RealTimeData d = new RealTimeData();
            d.UnitTime = ReadTime(reply, o);
            d.DataFrom = ReadTime(reply, o + 23);
            d.DataTo = ReadTime(reply, o + 46);
            int i = o + 69;
            // The lambda captures i, so each call reads the next float and moves on by 4. The
            // order of the assignments below is the reply's field order.
            Func<double> f = () => { double x = BitConverter.ToSingle(reply, i); i += 4; return x; };
            d.U1 = f(); d.U2 = f(); d.U3 = f(); d.U4 = f();
            d.I1 = f(); d.I2 = f(); d.I3 = f(); d.I4 = f();
            d.PhU1 = f(); d.PhU2 = f(); d.PhU3 = f(); d.PhU4 = f();
            d.PhI1 = f(); d.PhI2 = f(); d.PhI3 = f(); d.PhI4 = f();
            d.PowActive = f(); d.PowReactive = f(); d.PowApparent = f();
            d.Frequency = f(); d.Unbalance = f(); d.MemoryUsedPercentage = f();
            // After 22 floats i is o + 157, so the doubles lie at o + 157, o + 165 and o + 173 and
            // end exactly at o + 181.
            d.EnergyActive = BitConverter.ToDouble(reply, i);
            d.EnergyReactive = BitConverter.ToDouble(reply, i + 8);
            d.EnergyApparent = BitConverter.ToDouble(reply, i + 16);
            return d;
        }

        /// <summary>
        /// Reads the per-channel blocks that follow offset: the channel's name (2 characters), a
        /// count (UInt16 LE) and that many floats. The blocks come in the order asked.
        /// </summary>
        private static void ReadChannels(byte[] reply, int offset, string[] channels, Dictionary<string, List<double>> into)
        {
            // A null channel list reads no blocks. Bytes after the last asked block are ignored.
            foreach (string channel in channels ?? new string[0])
            {
                // The 4-byte block header is checked before it is read, so a short reply throws
                // CalrevelParsingException rather than an index error.
                if (reply.Length < offset + 4)
                    throw new CalrevelParsingException("Reply ends before channel " + channel);
                string name = Encoding.ASCII.GetString(reply, offset, 2);
                if (name != channel)
                    throw new CalrevelParsingException("Reply holds channel " + name + " where " + channel + " was asked");
                // For example, "U1" with count 3 takes 4 + 3 × 4 = 16 bytes, and the next block
                // starts right after.
                int count = BitConverter.ToUInt16(reply, offset + 2);
                offset += 4;
                if (reply.Length < offset + 4 * count)
                    throw new CalrevelParsingException("Reply ends inside channel " + channel);
                List<double> values = new List<double>(count);
                for (int k = 0; k < count; k++, offset += 4)
                    values.Add(BitConverter.ToSingle(reply, offset));
                // Asking for the same channel twice reads two blocks and keeps the second.
                into[channel] = values;
            }
        }

        /// <summary>
        /// The "RealTimeFlickerHarmonics" reply: 17 floats (Ifl U1-U3, Pst U1-U3, Plt U1-U3, THD
        /// U1-U4, THD I1-I4), then the harmonics (order 1 first) of each asked channel.
        /// </summary>
        public static RealTimeFlickerHarmonics ParseRealTimeFlickerHarmonics(byte[] reply, string[] channels)
        {
            // 17 floats take 68 bytes; the harmonic blocks start right there.
            if (reply.Length < 68)
                throw new CalrevelParsingException("Flicker/harmonics reply too short: " + reply.Length + " bytes");
            RealTimeFlickerHarmonics h = new RealTimeFlickerHarmonics();
            int i = 0;
            Func<double> f = () => { double x = BitConverter.ToSingle(reply, i); i += 4; return x; };
            h.Ifl_U1 = f(); h.Ifl_U2 = f(); h.Ifl_U3 = f();
            h.Pst_U1 = f(); h.Pst_U2 = f(); h.Pst_U3 = f();
            h.Plt_U1 = f(); h.Plt_U2 = f(); h.Plt_U3 = f();
            h.THD_U1 = f(); h.THD_U2 = f(); h.THD_U3 = f(); h.THD_U4 = f();
            h.THD_I1 = f(); h.THD_I2 = f(); h.THD_I3 = f(); h.THD_I4 = f();
            // After the 17 reads i is 68, so the channel blocks are read from offset 68.
            ReadChannels(reply, i, channels, h.IndHarmsByChannel);
            return h;
        }

        /// <summary>
        /// The "RealTimeWaveform" reply: the samples of each asked channel.
        /// </summary>
        public static RealTimeWaveform ParseRealTimeWaveform(byte[] reply, string[] channels)
        {
            RealTimeWaveform w = new RealTimeWaveform();
            // A waveform reply has no fixed part, so its channel blocks start at byte 0.
            ReadChannels(reply, 0, channels, w.WaveformsByChannel);
            return w;
        }

        /// <summary>
        /// The whole "?1A" reply: 14 floats after the 26-byte header (U1-U3, I1-I4, G1-G4, HV1-HV3).
        /// </summary>
        public static RealTimeTestData ParseRealTimeTestData(byte[] reply)
        {
            // The reply must hold the 26-byte header plus 14 × 4 = 56 bytes, 82 in all.
            if (reply.Length < ReplyHeaderLength + 56)
                throw new CalrevelParsingException("Test data reply too short: " + reply.Length + " bytes");
            RealTimeTestData t = new RealTimeTestData();
            int i = ReplyHeaderLength;
            Func<double> f = () => { double x = BitConverter.ToSingle(reply, i); i += 4; return x; };
            t.U1_Data = f(); t.U2_Data = f(); t.U3_Data = f();
            t.I1_Data = f(); t.I2_Data = f(); t.I3_Data = f(); t.I4_Data = f();
            t.G1_Data = f(); t.G2_Data = f(); t.G3_Data = f(); t.G4_Data = f();
            t.HV1_Data = f(); t.HV2_Data = f(); t.HV3_Data = f();
            return t;
        }
    }
}
