/*
 * Runs CommandController against a fresh InstrumentProcess per test, each disposed at the end of
 * its using block, and checks the parsed replies to version, real-time, polling, user, clock and
 * firmware-upload commands. Two tests check failure paths: a refused TCP connection comes back in
 * the returned COMEventArgs rather than as an exception, and a command fails when the line drops
 * or the reply's serial does not match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using ZalraNo.Connection;
using ZalraNo.Model;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;

namespace SuiteTests.Conn
{
    public class ConnectionTests
    {
        [Fact]
        public void VersionsAreRead()
        {
            using (InstrumentProcess instrument = new InstrumentProcess())
            using (CommandController cc = instrument.Connect())
            {
                Versions_SC v = Parser.ParseVersionsSC(cc.RunCommandNoThread(new CommandData { Command = "GetVersionsSC" }));
                Assert.Equal(InstrumentProcess.Serial, v.SerialNumber);
                Assert.True(CommandsUtil.IsVersionHigherOrEqualTo(v.VersionDSP.Split('.').Select(int.Parse).ToArray(), new[] { 0, 1, 1, 3 }));

                // The same GetVersion reply goes through both the Parser and BoParsing parsers,
                // and their results must agree.
                byte[] older = cc.RunCommandNoThread("GetVersion");
                Versions_PQ100 pq = Parser.ParseVersionsPQ100(older);
                Assert.Equal("0001.0002.0010.0005", pq.AvrVersion);
                Assert.Equal("0001.0000.0003.0021", pq.DspVersion);
                Assert.Equal(pq.AvrVersion, BoSC.BoParsing.ParseVersionsInfo(older).DisplayAvrVersion);
                // The last DSP field "0021" is read as hexadecimal, giving 0x21 (33) rather than
                // 21.
                Assert.Equal(new[] { 1, 0, 3, 0x21 }, BoSC.BoParsing.ParseVersionsInfo(older).DspVersion);
            }
        }

        [Fact]
        public void PollingRaisesRealTimeFlickerHarmonicsAndWaveform()
        {
            using (InstrumentProcess instrument = new InstrumentProcess())
            using (CommandController cc = instrument.Connect())
            {
                // Keyed by method name, so repeated polls overwrite earlier entries and the event
                // fires only once three distinct methods have completed: RealTime plus the two
                // enabled updates.
                Dictionary<string, CommandCompletedEventArgs> seen = new Dictionary<string, CommandCompletedEventArgs>();
                ManualResetEvent all = new ManualResetEvent(false);
                cc.CommandCompleted += (s, e) =>
                {
                    lock (seen)
                    {
                        seen[e.Method] = e;
                        if (seen.Count == 3)
                            all.Set();
                    }
                };
                // The channel lists are set before StartUpdate; the test expects them back in each
                // result's Info, which is passed to the parser.
                cc.UpdateFlickerHarmonicsChannels = new[] { "U1", "I2" };
                cc.UpdateWaveformChannels = new[] { "U3" };
                cc.UpdateFlickerHarmonics = true;
                cc.UpdateWaveform = true;
                cc.StartUpdate();
                // WaitOne returns false after 15 seconds, which fails the test instead of hanging
                // it.
                Assert.True(all.WaitOne(15000));
                cc.StopUpdate();

                Assert.All(seen.Values, e => Assert.True(e.Success, e.Message));
                RealTimeData rt = Parser.ParseRealTimeData((byte[])seen["RealTime"].Attachment, false);
                Assert.InRange(rt.U1, 220, 240);
                Assert.InRange(rt.Frequency, 49.9, 50.1);
                Assert.InRange(rt.PhU2, -121, -119);
                // The unit's clock must be within 10 seconds of this machine's.
                Assert.InRange((rt.UnitTime - DateTime.Now).TotalSeconds, -10, 10);
                // Apparent power lies between the active power and active plus the absolute
                // reactive power, with 1 of slack; for example P=3, Q=4 gives S=5, inside [3, 8].
                Assert.InRange(rt.PowApparent, rt.PowActive, rt.PowActive + Math.Abs(rt.PowReactive) + 1);

                CommandCompletedEventArgs fh = seen["RealTimeFlickerHarmonics"];
                RealTimeFlickerHarmonics h = Parser.ParseRealTimeFlickerHarmonics((byte[])fh.Attachment, (string[])fh.Info);
                Assert.Equal(new[] { "U1", "I2" }, h.IndHarmsByChannel.Keys.ToArray());
                Assert.Equal(50, h.IndHarmsByChannel["U1"].Count);
                // For I2, the value at index 0 must exceed the value at index 4.
                Assert.True(h.IndHarmsByChannel["I2"][0] > h.IndHarmsByChannel["I2"][4]);
                Assert.InRange(h.THD_U1, 1, 10);

                CommandCompletedEventArgs wf = seen["RealTimeWaveform"];
                RealTimeWaveform w = Parser.ParseRealTimeWaveform((byte[])wf.Attachment, (string[])wf.Info);
                Assert.Equal(256, w.WaveformsByChannel["U3"].Count);
                // A sine with an RMS of about 230 V peaks near 325 V (230 × √2), inside this
                // range.
                Assert.InRange(w.WaveformsByChannel["U3"].Max(), 280, 370);
            }
        }

        [Fact]
        public void UserCommandsAndClockCommands()
        {
            using (InstrumentProcess instrument = new InstrumentProcess())
            using (CommandController cc = instrument.Connect())
            {
                // A raw "?3I00" reply with the 10-character ASCII serial at offset 3 and a
                // single-precision voltage at offset 49 (26 + 23).
                byte[] snapshot = cc.RunCommandNoThread(new CommandData { Command = "USERCOMMAND", Arguments = new[] { "?3I00" } });
                Assert.True(snapshot.Length >= 1273);
                Assert.Equal(InstrumentProcess.Serial, Encoding.ASCII.GetString(snapshot, 3, 10));
                Assert.InRange(BitConverter.ToSingle(snapshot, 26 + 23), 220, 240);

                RealTimeTestData t = Parser.ParseRealTimeTestData(cc.RunCommandNoThread(new CommandData { Command = "USERCOMMAND", Arguments = new[] { "?1A" } }));
                Assert.InRange(t.U2_Data, 220, 240);

                // The LG command sets the unit's date and time; the next RealTime reading shows
                // the year 2020.
                cc.RunCommandNoThread(new CommandData { Command = "USERCOMMANDNODATA", Arguments = new[] { "LG2020-05-06;07:08:09;000;\r\n" } });
                Assert.Equal(2020, Parser.ParseRealTimeData(cc.RunCommandNoThread("RealTime"), false).UnitTime.Year);

                CommandCompletedEventArgs sync = null;
                ManualResetEvent done = new ManualResetEvent(false);
                // RunCommand reports through CommandCompleted, unlike the RunCommandNoThread calls
                // above, so the result is captured here. Afterwards the clock must be back within
                // 5 seconds of local time.
                cc.CommandCompleted += (s, e) => { sync = e; done.Set(); };
                cc.RunCommand("Synchronize");
                Assert.True(done.WaitOne(10000));
                Assert.True(sync.Success);
                Assert.Equal("Synchronize", sync.Method);
                Assert.InRange((Parser.ParseRealTimeData(cc.RunCommandNoThread("RealTime"), false).UnitTime - DateTime.Now).TotalSeconds, -5, 5);
            }
        }

        [Fact]
        public void FirmwareUploadReportsProgressAndProgramsTheModule()
        {
            using (InstrumentProcess instrument = new InstrumentProcess())
            using (CommandController cc = instrument.Connect())
            {
                // Builds a 5000-byte file from the pattern (i × 7) mod 256.
                byte[] file = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
                List<double> percents = new List<double>();
                cc.UploadedPercent += (s, e) => percents.Add(e.PercentDouble);

                cc.RunCommandNoThread(new CommandData { Command = "UploadAvrFile", CommandBytes = file });
                Assert.Contains("5000/5000 bytes", Encoding.ASCII.GetString(cc.RunCommandNoThread(new CommandData { Command = "r0" })));
                Assert.Contains("5000", Encoding.ASCII.GetString(cc.RunCommandNoThread(new CommandData { Command = "UpgradeTopAvr" })));
                // The progress steps are 1024 bytes each: 1024 of 5000 is 20.48 %, 2048 is 40.96
                // %, and so on, with the final 904 bytes reaching 100 %.
                Assert.Equal(new[] { 20.48, 40.96, 61.44, 81.92, 100 }, percents.Select(p => Math.Round(p, 2)));
                // The file is used up by the upgrade.
                Assert.Throws<ZalraNo.CalrevelGeneralException>(() => cc.RunCommandNoThread("UpgradeMotherboard"));
            }
        }

        [Fact]
        public void RefusedConnectionIsReturnedNotThrown()
        {
            // Port 0 lets the system pick a free port. Stopping the listener right away leaves
            // nothing listening there, so the connection is refused.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();

            COMEventArgs r = new MCOM_TCP_Socket().Connect(new MeterInfoModel { ConnType = "TCP_SOCKET", IpAddress = "127.0.0.1", IpPort = port.ToString() });

            Assert.False(r.Success);
            Assert.IsType<SocketException>(r.Exception);
        }

        [Fact]
        public void DroppedLineIsMarkedNoCarrierAndAnotherMetersReplyIsRefused()
        {
            // No using block here, because the instrument is disposed partway through the test to
            // drop the line.
            InstrumentProcess instrument = new InstrumentProcess();
            using (CommandController cc = instrument.Connect())
            {
                // A serial number that differs from the replying unit's makes its reply refused.
                // WildcardSerial then accepts any unit's reply again.
                cc.ConnectedMeter.SerialNumber = "1111111111";
                Assert.Throws<ZalraNo.CalrevelGeneralException>(() => cc.RunCommandNoThread("GetSystemInfo"));
                cc.ConnectedMeter.SerialNumber = CommandController.WildcardSerial;
                cc.RunCommandNoThread("GetSystemInfo");

                instrument.Dispose();
                Exception e = Assert.ThrowsAny<Exception>(() => cc.RunCommandNoThread("GetSystemInfo"));
                // The failure after the drop is recognised by the "exc. data: no carrier" entry in
                // the exception's Data.
                Assert.NotNull(e.Data["exc. data: no carrier"]);
            }
        }
    }
}
