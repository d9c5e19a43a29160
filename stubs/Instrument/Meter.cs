// Stands in for the power-quality instrument's firmware: its identity, versions, configuration,
// clock, recorded data and calibration tables, and the measured values, which it computes from
// its configuration (nominal voltage B3, PT constants E0-E2, CT constants E3-E6, storage interval
// B6, general-input scale AL-AO and offset AP-AS) as slowly varying three-phase sinusoids with
// harmonics. Units: V, A (mA in the snapshot), degrees, W and var (kW and kvar in "RealTime"),
// kWh, kvarh and kVAh. Commands arrive as (code, payload) from Program.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Instrument
{
    public class Meter
    {
        private const string TimeFormat = "yyyy-MM-dd;HH:mm:ss;fff";
        private const int DownloadBlock = 4096;
        private const int RecordBytes = 256;
        private const double MemoryBytes = 4 * 1024 * 1024;
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly string[] SystemInfoKeys =
        {
            "SerialNumber", "ModelName", "MACAddress", "FPGA", "ComBaudRate", "USBBaudRate", "CLBaudRate",
            "RS485BaudRate", "IP", "Subnet", "Gateway", "Port", "RemoteIP", "RemotePort"
        };

        private readonly object sync = new object();
        private string config;
        private TimeSpan clockOffset = TimeSpan.Zero;
        private DateTime dataStart;
        private readonly List<string> events = new List<string>();
        private readonly double[] energyActive = new double[4], energyReactive = new double[4], energyApparent = new double[4];
        private DateTime energyLast;
        private readonly Dictionary<string, string> systemInfo = new Dictionary<string, string>();
        private readonly Dictionary<byte, byte[]> uploads = new Dictionary<byte, byte[]>();
        private readonly Dictionary<byte, int> uploaded = new Dictionary<byte, int>();
        private readonly SortedDictionary<float, float[]> calibrationPoints = new SortedDictionary<float, float[]>();
        private readonly double[] calibrationConstants = new double[32];
        private readonly double[] phaseCorrection = { 0.12, -0.08, 0.05, 0.0, 0.31, -0.22, 0.18, 0.0 };
        private Dictionary<string, byte[]> downloadCache = new Dictionary<string, byte[]>();

        public string Serial { get; private set; }
        public int ListeningPort { get; set; }
        public string VersionMotherBoardAVR = "0.2.4.82", VersionTopAVR = "0.2.4.82", VersionDSP = "0.1.1.3", VersionFPGA = "3";
        private readonly ushort[] pq100Avr = { 1, 2, 0x10, 5 }, pq100Dsp = { 1, 0, 3, 0x21 };

        public Meter(string serial, string configText)
        {
            Serial = serial;
            config = SetLine(configText, "G0", serial);
            systemInfo["SerialNumber"] = serial;
            systemInfo["ModelName"] = ConfigText("AJ", "SC-200");
            systemInfo["MACAddress"] = "0050C2" + (serial.Aggregate(0, (a, c) => a * 31 + c) & 0xFFFFFF).ToString("X6");
            systemInfo["FPGA"] = VersionFPGA;
            systemInfo["ComBaudRate"] = "115200";
            systemInfo["USBBaudRate"] = "921600";
            systemInfo["CLBaudRate"] = "9600";
            systemInfo["RS485BaudRate"] = "19200";
            systemInfo["Subnet"] = "255.0.0.0";
            systemInfo["Gateway"] = "127.0.0.1";
            systemInfo["RemoteIP"] = "0.0.0.0";
            systemInfo["RemotePort"] = "0";
            DateTime now = Now;
            dataStart = new DateTime(now.Ticks - now.Ticks % Interval.Ticks).AddHours(-24);
            energyLast = now;
            // The counters hold the energy of the day the recorded data covers.
            Values v = Compute(now);
            for (int k = 0; k < 3; k++)
            {
                energyActive[k] = v.Pk[k] * 24 / 1000;
                energyReactive[k] = v.Qk[k] * 24 / 1000;
                energyApparent[k] = Math.Sqrt(v.Pk[k] * v.Pk[k] + v.Qk[k] * v.Qk[k]) * 24 / 1000;
            }
            events.Add(Event(dataStart.AddMinutes(197), "SAG", 78.5, 120));
            events.Add(Event(dataStart.AddMinutes(662), "SWELL", 111.2, 60));
            events.Add(Event(dataStart.AddMinutes(1201), "TRANSIENT", 145.0, 1));
            for (int i = 0; i < 6; i++)
            {
                float setPoint = new[] { 0.05f, 0.5f, 1f, 5f, 10f, 20f }[i];
                calibrationPoints[setPoint] = new[] { setPoint * 1.0012f, setPoint * 0.9991f, setPoint * 1.0004f, setPoint * 0.9997f };
            }
            for (int i = 0; i < 32; i++)
                calibrationConstants[i] = (i % 8 < 4) ? 1.0 + 0.0005 * (i % 4 + 1) : 0.001 * (i % 4);
        }

        private DateTime Now { get { return DateTime.Now + clockOffset; } }

        private static string Event(DateTime t, string kind, double percent, int ms)
        {
            return t.ToString(TimeFormat, Inv) + ";" + kind + ";" + percent.ToString("0.0", Inv) + ";" + ms;
        }

        #region Configuration
        private static string SetLine(string text, string key, string value)
        {
            List<string> lines = text.Replace("\r\n", "\n").Split('\n').ToList();
            int i = lines.FindIndex(l => l.StartsWith(key));
            if (i >= 0)
                lines[i] = key + value;
            else
                lines.Insert(0, key + value);
            return string.Join("\r\n", lines);
        }

        private string ConfigText(string key, string fallback)
        {
            foreach (string line in config.Replace("\r", "").Split('\n'))
                if (line.Length > 2 && line.StartsWith(key))
                    return line.Substring(2).Trim();
            return fallback;
        }

        private double ConfigNumber(string key, double fallback)
        {
            double v;
            return double.TryParse(ConfigText(key, ""), NumberStyles.Float, Inv, out v) ? v : fallback;
        }

        private TimeSpan Interval
        {
            // B6 is in minutes, as SC_Controller keeps it; whole seconds.
            get { double s = Math.Round(ConfigNumber("B6", 10) * 60); return TimeSpan.FromSeconds(s >= 1 ? s : 600); }
        }
        #endregion

        #region Computed values
        /// <summary>
        /// Everything the meter measures at one moment.
        /// </summary>
        private class Values
        {
            public DateTime Time;
            public double Frequency, P, Q, S, Unbalance;
            public double[] U = new double[4], I = new double[4], PhU = new double[4], PhI = new double[4];
            public double[] Pk = new double[4], Qk = new double[4], UThd = new double[4], IThd = new double[4];
            public double[] Pst = new double[4], Plt = new double[4], Ifl = new double[4], G = new double[4];
            public double[][] UHarm = new double[4][], IHarm = new double[4][];
        }

        private static double Rel(int h, bool current)
        {
            if (h == 1) return 1;
            double[] table = current ? new[] { 0, 0, 0.004, 0.12, 0.003, 0.08, 0.002, 0.05, 0.001, 0.02, 0.001, 0.03, 0.001, 0.02 }
                                     : new[] { 0, 0, 0.002, 0.012, 0.001, 0.025, 0.001, 0.015, 0.0005, 0.004, 0.0005, 0.008, 0.0005, 0.006 };
            return h < table.Length ? table[h] : (h % 2 == 1 ? 0.02 : 0.002) / h;
        }

        private static double Thd(bool current)
        {
            double sum = 0;
            for (int h = 2; h <= 50; h++)
                sum += Rel(h, current) * Rel(h, current);
            return Math.Sqrt(sum);
        }

        private Values Compute(DateTime t)
        {
            Values v = new Values();
            v.Time = t;
            double secs = (t - new DateTime(2000, 1, 1)).TotalSeconds;
            double w = 2 * Math.PI;
            double unom = ConfigNumber("B3", 230);
            v.Frequency = 50 + 0.03 * Math.Sin(w * secs / 317);
            double thdU = Thd(false), thdI = Thd(true);
            double reN = 0, imN = 0, reNeg = 0, imNeg = 0, rePos = 0, imPos = 0;
            for (int k = 0; k < 3; k++)
            {
                // A slow swing of a few minutes and a daily load cycle.
                double uf = unom * ConfigNumber("E" + k, 1) * (1 + 0.01 * Math.Sin(w * secs / 61.3 + 2.1 * k) - 0.015 * Math.Sin(w * secs / 86400 + 0.3 * k));
                double ifund = 5 * ConfigNumber("E" + (3 + k), 1) * (0.6 + 0.3 * Math.Sin(w * secs / 86400 + k) + 0.05 * Math.Sin(w * secs / 613 + k));
                double lag = 20 + 5 * Math.Sin(w * secs / 907 + k);
                v.PhU[k] = new[] { 0.0, -120.0, 120.0 }[k];
                v.PhI[k] = v.PhU[k] - lag;
                v.U[k] = uf * Math.Sqrt(1 + thdU * thdU);
                v.I[k] = ifund * Math.Sqrt(1 + thdI * thdI);
                v.Pk[k] = uf * ifund * Math.Cos(lag * Math.PI / 180);
                v.Qk[k] = uf * ifund * Math.Sin(lag * Math.PI / 180);
                v.UThd[k] = thdU * 100;
                v.IThd[k] = thdI * 100;
                v.UHarm[k] = Enumerable.Range(1, 50).Select(h => uf * Rel(h, false)).ToArray();
                v.IHarm[k] = Enumerable.Range(1, 50).Select(h => ifund * Rel(h, true)).ToArray();
                double a = v.PhI[k] * Math.PI / 180;
                reN += ifund * Math.Cos(a); imN += ifund * Math.Sin(a);
                // Symmetrical components: positive U1 + aU2 + a²U3, negative U1 + a²U2 + aU3.
                double au = v.PhU[k] * Math.PI / 180;
                rePos += uf * Math.Cos(au + k * w / 3); imPos += uf * Math.Sin(au + k * w / 3);
                reNeg += uf * Math.Cos(au - k * w / 3); imNeg += uf * Math.Sin(au - k * w / 3);
                v.Pst[k] = 0.25 + 0.1 * (1 + Math.Sin(w * secs / 3600 + k));
                v.Plt[k] = 0.35 + 0.02 * Math.Sin(w * secs / 86400 + k);
                v.Ifl[k] = 0.8 * v.Pst[k] + 0.05 * Math.Sin(w * secs / 10 + k);
            }
            // Neutral: the sum of the phase currents; the triplen harmonics add up in it.
            double triplens = 0;
            for (int h = 3; h <= 50; h += 3)
                triplens += Math.Pow(v.IHarm[0][h - 1] + v.IHarm[1][h - 1] + v.IHarm[2][h - 1], 2);
            double inf = Math.Sqrt(reN * reN + imN * imN);
            v.I[3] = Math.Sqrt(inf * inf + triplens);
            v.PhI[3] = Math.Atan2(imN, reN) * 180 / Math.PI;
            v.U[3] = 0.004 * unom;
            v.UHarm[3] = Enumerable.Range(1, 50).Select(h => h == 1 ? v.U[3] : 0.0).ToArray();
            v.IHarm[3] = Enumerable.Range(1, 50).Select(h => h == 1 ? inf : (h % 3 == 0 ? Math.Abs(v.IHarm[0][h - 1] + v.IHarm[1][h - 1] + v.IHarm[2][h - 1]) : 0.0)).ToArray();
            v.IThd[3] = inf > 0 ? Math.Sqrt(triplens) / inf * 100 : 0;
            v.Unbalance = Math.Sqrt(reNeg * reNeg + imNeg * imNeg) / Math.Sqrt(rePos * rePos + imPos * imPos) * 100;
            v.P = v.Pk.Sum();
            v.Q = v.Qk.Sum();
            v.S = Math.Sqrt(v.P * v.P + v.Q * v.Q);
            for (int k = 0; k < 4; k++)
                v.G[k] = ConfigNumber("A" + "LMNO"[k], 1) * (12 + 4 * Math.Sin(w * secs / 120 + k)) + ConfigNumber("A" + "PQRS"[k], 0);
            return v;
        }

        /// <summary>
        /// The measured values now, with the energy counters brought up to date.
        /// </summary>
        private Values Measure()
        {
            Values v = Compute(Now);
            double hours = Math.Max(0, (v.Time - energyLast).TotalHours);
            energyLast = v.Time;
            for (int k = 0; k < 3; k++)
            {
                energyActive[k] += v.Pk[k] * hours / 1000;
                energyReactive[k] += v.Qk[k] * hours / 1000;
                energyApparent[k] += Math.Sqrt(v.Pk[k] * v.Pk[k] + v.Qk[k] * v.Qk[k]) * hours / 1000;
            }
            return v;
        }

        /// <summary>
        /// Samples of one channel ("U1".."U4", "I1".."I4"): the harmonics summed as sinusoids.
        /// </summary>
        private static float[] Samples(Values v, string channel, int perPeriod, int periods)
        {
            int k = channel[1] - '1';
            bool current = channel[0] == 'I';
            double[] harm = current ? v.IHarm[k] : v.UHarm[k];
            double phase = (current ? v.PhI[k] : v.PhU[k]) * Math.PI / 180;
            float[] s = new float[perPeriod * periods];
            for (int n = 0; n < s.Length; n++)
            {
                double x = 0;
                for (int h = 1; h <= harm.Length; h++)
                    x += Math.Sqrt(2) * harm[h - 1] * Math.Sin(2 * Math.PI * h * n / perPeriod + h * phase);
                s[n] = (float)x;
            }
            return s;
        }
        #endregion

        #region Recorded data
        private List<DateTime> RecordTimes()
        {
            List<DateTime> times = new List<DateTime>();
            DateTime now = Now;
            for (DateTime t = dataStart + Interval; t <= now; t += Interval)
                times.Add(t);
            return times;
        }

        private byte[] BuildDownload(string kinds, DateTime from, DateTime to)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MPQ;" + Serial + ";" + systemInfo["ModelName"] + ";" + from.ToString(TimeFormat, Inv) + ";" + to.ToString(TimeFormat, Inv) + ";" + kinds + "\r\n");
            sb.Append("[CONFIGURATION]\r\n" + config.TrimEnd() + "\r\n[RECORDS]\r\n");
            bool avg = kinds[0] == '1', harm = kinds[1] == '1', freq = kinds[2] == '1', energy = kinds[3] == '1';
            double wa = 0;
            foreach (DateTime t in RecordTimes().Where(t => t >= from && t <= to))
            {
                Values v = Compute(t);
                List<string> cols = new List<string> { t.ToString(TimeFormat, Inv) };
                if (avg)
                    for (int k = 0; k < 4; k++)
                        cols.AddRange(new[] { v.U[k], v.U[k] * 0.99, v.U[k] * 1.01, v.I[k], v.I[k] * 0.95, v.I[k] * 1.05 }.Select(x => x.ToString("0.###", Inv)));
                if (harm)
                    cols.AddRange(v.UThd.Concat(v.IThd).Select(x => x.ToString("0.###", Inv)));
                if (freq)
                    cols.Add(v.Frequency.ToString("0.####", Inv));
                if (energy)
                {
                    wa += v.P * Interval.TotalHours / 1000;
                    cols.Add(wa.ToString("0.#", Inv));
                }
                sb.Append(string.Join(";", cols) + "\r\n");
            }
            sb.Append("[EVENTS]\r\n");
            foreach (string e in events)
                sb.Append(e + "\r\n");
            return Encoding.ASCII.GetBytes(sb.ToString());
        }
        #endregion

        #region Replies
        private static byte[] Text(string s)
        {
            return Encoding.ASCII.GetBytes(s);
        }

        private static string[] Arguments(byte[] payload)
        {
            return Encoding.ASCII.GetString(payload).Split('\0');
        }

        private string SystemInfoText()
        {
            systemInfo["SerialNumber"] = Serial;
            if (!systemInfo.ContainsKey("IP"))
                systemInfo["IP"] = "127.0.0.1";
            if (!systemInfo.ContainsKey("Port"))
                systemInfo["Port"] = ListeningPort.ToString(Inv);
            return string.Concat(SystemInfoKeys.Select(k => k + "=" + systemInfo[k] + "\r\n")) + "AvrVersion=" + VersionMotherBoardAVR + "\r\n";
        }

        private byte[] RealTime()
        {
            Values v = Measure();
            List<DateTime> records = RecordTimes();
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write(Text(v.Time.ToString(TimeFormat, Inv)));
            bw.Write(Text((records.Count > 0 ? records[0] : DateTime.MinValue).ToString(TimeFormat, Inv)));
            bw.Write(Text((records.Count > 0 ? records[records.Count - 1] : DateTime.MinValue).ToString(TimeFormat, Inv)));
            foreach (double x in v.U.Concat(v.I).Concat(v.PhU).Concat(v.PhI))
                bw.Write((float)x);
            double memory = Math.Min(1.0, (records.Count + events.Count) * RecordBytes / MemoryBytes);
            foreach (double x in new[] { v.P / 1000, v.Q / 1000, v.S / 1000, v.Frequency, v.Unbalance, memory })
                bw.Write((float)x);
            bw.Write(energyActive.Sum());
            bw.Write(energyReactive.Sum());
            bw.Write(energyApparent.Sum());
            return ms.ToArray();
        }

        private static void WriteChannels(BinaryWriter bw, string[] channels, Func<string, float[]> values)
        {
            foreach (string ch in channels.Where(c => c.Length > 0))
            {
                if (ch.Length != 2 || "UI".IndexOf(ch[0]) < 0 || ch[1] < '1' || ch[1] > '4')
                    throw new ArgumentException("Unknown channel " + ch);
                float[] x = values(ch);
                bw.Write(Text(ch));
                bw.Write((ushort)x.Length);
                foreach (float f in x)
                    bw.Write(f);
            }
        }

        private byte[] FlickerHarmonics(string[] channels)
        {
            Values v = Measure();
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            foreach (double x in v.Ifl.Take(3).Concat(v.Pst.Take(3)).Concat(v.Plt.Take(3)).Concat(v.UThd).Concat(v.IThd))
                bw.Write((float)x);
            WriteChannels(bw, channels, ch => (ch[0] == 'U' ? v.UHarm : v.IHarm)[ch[1] - '1'].Select(x => (float)x).ToArray());
            return ms.ToArray();
        }

        private byte[] Waveform(string[] channels)
        {
            Values v = Measure();
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            WriteChannels(bw, channels, ch => Samples(v, ch, 128, 2));
            return ms.ToArray();
        }

        /// <summary>
        /// The "?3I00" snapshot block (1247 bytes): the values now, then the last stored record.
        /// </summary>
        private byte[] Snapshot()
        {
            Values v = Measure();
            byte[] block = new byte[1247];
            BinaryWriter bw = new BinaryWriter(new MemoryStream(block));
            bw.Write(Text(v.Time.ToString(TimeFormat, Inv)));
            foreach (double x in v.U.Concat(v.I.Select(i => i * 1000)).Concat(v.PhU).Concat(v.PhI).Concat(v.Pk).Concat(v.Qk))
                bw.Write((float)x);
            double[] energies = energyActive.Concat(energyReactive).Concat(new[] { energyActive.Where(e => e > 0).Sum(), -energyActive.Where(e => e < 0).Sum(), energyReactive.Where(e => e > 0).Sum(), -energyReactive.Where(e => e < 0).Sum() }).ToArray();
            foreach (double e in energies)
                bw.Write(e);
            double[] hv = v.U.Select(u => u * Math.Sqrt(2)).ToArray();
            foreach (double x in v.UThd.Concat(v.IThd).Concat(v.U.Select(u => u * 0.99)).Concat(v.U.Select(u => u * 1.01))
                .Concat(v.I.Select(i => i * 0.95)).Concat(v.I.Select(i => i * 1.05)).Concat(v.G).Concat(phaseCorrection).Concat(v.I).Concat(hv))
                bw.Write((float)x);
            List<DateTime> records = RecordTimes();
            Values last = Compute(records.Count > 0 ? records[records.Count - 1] : v.Time);
            byte[] stamp = Text(last.Time.ToString(TimeFormat, Inv));
            bw.Seek(823, SeekOrigin.Begin);
            Action<IEnumerable<double>> floats = xs => { bw.Write(stamp); foreach (double x in xs) bw.Write((float)x); };
            floats(last.U);
            floats(last.I.Select(i => i * 1000));
            floats(last.Pk.Concat(last.Qk));
            bw.Write(stamp);
            foreach (double e in energies)
                bw.Write(e);
            floats(last.UThd.Concat(last.IThd));
            floats(last.Pst);
            floats(last.Plt);
            floats(last.G);
            return block;
        }

        private byte[] TestData()
        {
            Values v = Measure();
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            foreach (double x in v.U.Take(3).Concat(v.I).Concat(v.G).Concat(v.U.Take(3).Select(u => u * Math.Sqrt(2))))
                bw.Write((float)x);
            return ms.ToArray();
        }

        /// <summary>
        /// 14 channels (U1-U3, I1-I4, G1-G4, HV1-HV3) of 256 samples per period.
        /// </summary>
        private byte[] TestWaveform(int periods)
        {
            Values v = Measure();
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            foreach (string ch in new[] { "U1", "U2", "U3", "I1", "I2", "I3", "I4" })
                foreach (float f in Samples(v, ch, 256, periods))
                    bw.Write(f);
            for (int k = 0; k < 4; k++)
                for (int n = 0; n < 256 * periods; n++)
                    bw.Write((float)v.G[k]);
            foreach (string ch in new[] { "U1", "U2", "U3" })
                foreach (float f in Samples(v, ch, 256, periods))
                    bw.Write(f / 1000);
            return ms.ToArray();
        }

        private byte[] CalibrationTable()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            foreach (KeyValuePair<float, float[]> p in calibrationPoints.Take(6))
            {
                bw.Write(p.Key);
                foreach (float f in p.Value)
                    bw.Write(f);
            }
            for (int i = calibrationPoints.Count; i < 6; i++)
                bw.Write(new byte[20]);
            return ms.ToArray();
        }

        /// <summary>
        /// "u10": an 89-byte text head, then the 32 calibration constants as doubles (at byte 115
        /// of the whole reply).
        /// </summary>
        private byte[] CalibrationConstants()
        {
            byte[] r = new byte[89 + 32 * 8];
            byte[] head = Text("CALCONST " + Serial + " " + Now.ToString(TimeFormat, Inv));
            Array.Copy(head, r, Math.Min(head.Length, 89));
            for (int i = 0; i < 32; i++)
                BitConverter.GetBytes(calibrationConstants[i]).CopyTo(r, 89 + 8 * i);
            return r;
        }

        private byte[] UploadStatus(byte code, string name)
        {
            byte[] file;
            if (!uploads.TryGetValue(code, out file))
                return Text(name + " upload: none");
            int got = uploaded[code];
            byte x = 0;
            foreach (byte b in file.Take(got))
                x ^= b;
            return Text(name + " upload: " + got + "/" + file.Length + " bytes, checksum 0x" + x.ToString("X2") + (got == file.Length ? ", complete" : ", incomplete"));
        }

        /// <summary>
        /// Programs the module with the uploaded file. The module then reports the version that its
        /// image holds (the first "a.b.c.d" text in the data of the Intel HEX file), if any.
        /// </summary>
        private byte[] Upgrade(byte uploadCode, string module, Action<string> setVersion)
        {
            byte[] file;
            if (!uploads.TryGetValue(uploadCode, out file) || uploaded[uploadCode] != file.Length)
                throw new InvalidOperationException("No complete file uploaded for " + module);
            uploads.Remove(uploadCode);
            List<byte> image = new List<byte>();
            foreach (string record in Encoding.ASCII.GetString(file).Split('\n').Select(l => l.Trim()))
            {
                // ":", byte count, address (2 bytes), record type (00: data), data, checksum
                if (record.Length >= 11 && record[0] == ':' && record.Substring(7, 2) == "00")
                    for (int i = 0; i < Convert.ToInt32(record.Substring(1, 2), 16); i++)
                        image.Add(Convert.ToByte(record.Substring(9 + 2 * i, 2), 16));
            }
            Match version = Regex.Match(Encoding.ASCII.GetString(image.ToArray()), @"\d+\.\d+\.\d+\.\d+");
            if (version.Success)
                setVersion(version.Value);
            return Text(module + " programmed with " + file.Length + " bytes" + (version.Success ? ", version " + version.Value : ""));
        }

        /// <summary>
        /// The text commands of USERCOMMAND / USERCOMMANDNODATA and the raw named ones.
        /// </summary>
        private byte[] UserCommand(string text)
        {
            if (text == "?3I00")
                return Snapshot();
            if (text == "?1A")
                return TestData();
            if (text == "?1K")
            {
                calibrationPoints.Clear();
                return Text("Calibration points erased");
            }
            if (text == "?1L")
                return CalibrationTable();
            if (text == "u10")
                return CalibrationConstants();
            if (text == "u11")
                return Text(string.Join(" ", phaseCorrection.Select((p, i) => (i < 4 ? "PCF U" : "PCF I") + (i % 4 + 1) + "=" + p.ToString("0.000", Inv))));
            if (text.StartsWith("*;7"))
            {
                SetSerial(text.Substring(3).Trim());
                return Text("Serial number " + Serial);
            }
            if (text.StartsWith("LG"))
            {
                DateTime t = DateTime.ParseExact(text.Substring(2, 23), TimeFormat, Inv);
                clockOffset = t - DateTime.Now;
                return Text("Time set " + t.ToString(TimeFormat, Inv));
            }
            if (text == "E01")
                return Text(config);
            if (text == "r0")
                return UploadStatus(0x40, "AVR");
            if (text == "p0")
                return UploadStatus(0x41, "DSP");
            throw new ArgumentException("Unknown command " + text);
        }

        private void SetSerial(string serial)
        {
            if (serial.Length != 10)
                throw new ArgumentException("A serial number has 10 characters");
            Serial = serial;
            config = SetLine(config, "G0", serial);
        }
        #endregion

        /// <summary>
        /// Executes one command and returns the reply payload. Replies sent in blocks (Download)
        /// say which block this is and how many there are.
        /// </summary>
        public byte[] Handle(byte code, byte[] payload, out int block, out int blocks)
        {
            block = 0;
            blocks = 1;
            lock (sync)
            {
                string[] args = Arguments(payload);
                switch (code)
                {
                    case 0x01: return Text(SystemInfoText());
                    case 0x02:
                    case 0x03:
                        for (int i = 0; i < args.Length && i < SystemInfoKeys.Length; i++)
                        {
                            if (args[i].Length == 0)
                                continue;
                            if (SystemInfoKeys[i] == "SerialNumber")
                                SetSerial(args[i]);
                            else
                                systemInfo[SystemInfoKeys[i]] = args[i];
                        }
                        return Text("System info set");
                    case 0x04: return Text(config);
                    case 0x05:
                        if (!args[0].Contains("$"))
                            throw new ArgumentException("Configuration text must end with $");
                        config = args[0];
                        return Text("Configuration written");
                    case 0x06:
                        return Text("SerialNumber=" + Serial + "\r\nModelName=" + systemInfo["ModelName"] + "\r\nVersionMotherBoardAVR=" + VersionMotherBoardAVR
                            + "\r\nVersionTopAVR=" + VersionTopAVR + "\r\nVersionDSP=" + VersionDSP + "\r\nVersionFPGA=" + VersionFPGA + "\r\n");
                    case 0x07:
                        return pq100Avr.Concat(pq100Dsp).SelectMany(x => BitConverter.GetBytes(x)).ToArray();
                    case 0x10: return RealTime();
                    case 0x11: return FlickerHarmonics(args);
                    case 0x12: return Waveform(args);
                    case 0x20:
                        clockOffset = DateTime.ParseExact(args[0], TimeFormat, Inv) - DateTime.Now;
                        return Text("Time synchronised " + Now.ToString(TimeFormat, Inv));
                    case 0x21:
                        dataStart = Now;
                        events.Clear();
                        downloadCache.Clear();
                        return Text("All data erased");
                    case 0x22:
                        events.Clear();
                        downloadCache.Clear();
                        return Text("Events erased");
                    case 0x23:
                        Array.Clear(energyActive, 0, 4);
                        Array.Clear(energyReactive, 0, 4);
                        Array.Clear(energyApparent, 0, 4);
                        return Text("Energy reset");
                    case 0x30:
                        {
                            // kinds (average/min/max, harmonics, frequency, energy as 0/1), from, to, block
                            string key = args[0] + args[1] + args[2];
                            int n = int.Parse(args[3], Inv);
                            if (n == 0 || !downloadCache.ContainsKey(key))
                                downloadCache[key] = BuildDownload(args[0], DateTime.ParseExact(args[1], "yyyy-MM-dd;HH:mm:ss", Inv), DateTime.ParseExact(args[2], "yyyy-MM-dd;HH:mm:ss", Inv));
                            byte[] all = downloadCache[key];
                            blocks = Math.Max(1, (all.Length + DownloadBlock - 1) / DownloadBlock);
                            if (n < 0 || n >= blocks)
                                throw new ArgumentException("No block " + n);
                            block = n;
                            return all.Skip(n * DownloadBlock).Take(DownloadBlock).ToArray();
                        }
                    case 0x40:
                    case 0x41:
                    case 0x42:
                        {
                            int offset = BitConverter.ToInt32(payload, 0), total = BitConverter.ToInt32(payload, 4);
                            if (offset == 0)
                            {
                                uploads[code] = new byte[total];
                                uploaded[code] = 0;
                            }
                            if (!uploads.ContainsKey(code) || offset != uploaded[code] || offset + payload.Length - 8 > total)
                                throw new ArgumentException("Upload block out of order");
                            Array.Copy(payload, 8, uploads[code], offset, payload.Length - 8);
                            uploaded[code] = offset + payload.Length - 8;
                            return Text("Received " + uploaded[code] + "/" + total);
                        }
                    case 0x48: return Upgrade(0x40, "Top AVR", v => VersionTopAVR = v);
                    case 0x49: return Upgrade(0x40, "Motherboard AVR", v => VersionMotherBoardAVR = v);
                    case 0x4A: return Upgrade(0x41, "DSP", v => VersionDSP = v);
                    // The USB unit's AVR: the version its system info reports.
                    case 0x4B: return Upgrade(0x40, "PQX1 AVR", v => VersionMotherBoardAVR = v);
                    case 0x4C: return Text("Rebooting");
                    case 0x50:
                    case 0x51:
                    case 0x5F:
                        return UserCommand(code == 0x5F ? Encoding.ASCII.GetString(payload) : args[0]);
                    case 0x52:
                        {
                            // "?EJ" + set point and I1-I4 as floats: store one calibration point.
                            if (payload.Length < 23 || Encoding.ASCII.GetString(payload, 0, 3) != "?EJ")
                                throw new ArgumentException("Unknown binary command");
                            float setPoint = BitConverter.ToSingle(payload, 3);
                            calibrationPoints[setPoint] = Enumerable.Range(0, 4).Select(i => BitConverter.ToSingle(payload, 7 + 4 * i)).ToArray();
                            return Text("Calibration point " + setPoint.ToString(Inv) + " stored");
                        }
                    case 0x53:
                    case 0x54:
                        return Text("TOPAVR " + args[0] + " OK");
                    case 0x55:
                        return TestWaveform(Math.Max(1, int.Parse(args[0], Inv)));
                    case 0x60:
                    case 0x61:
                        if (args[0] != Serial && args[0] != "9999999999")
                            throw new ArgumentException("Wrong serial " + args[0]);
                        return Text(code == 0x60 ? "Logged in" : "Logged out");
                }
                throw new ArgumentException("Unknown command 0x" + code.ToString("X2"));
            }
        }
    }
}
