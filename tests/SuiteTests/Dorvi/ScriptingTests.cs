extern alias lab;

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SuiteTests.Conn;
using Xunit;
using ZalraNo.Parsing;

namespace SuiteTests.Dorvi
{
    /// <summary>
    /// One script per command group through the DorviDor engine, against stubs/Instrument (over
    /// TCP) and stubs/LabSerial; then the parser's rules.
    /// </summary>
    public class ScriptingTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance's folder name is
        /// unique.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dorvi-" + Guid.NewGuid().ToString("N"));

        public ScriptingTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Deletes the folder with its contents. An IOException here is swallowed, so a failed
            // cleanup never fails the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        private static string Connect(InstrumentProcess meter, string protocol = "SC")
        {
            return "CONNECT:" + InstrumentProcess.Serial + ";X;921600;127.0.0.1;" + meter.Port + ";;" + protocol + ";TCP_SOCKET";
        }

        [Fact]
        public void SessionConnectsReconnectsAndReportsARefusedConnection()
        {
            int port;
            using (var meter = new InstrumentProcess())
            {
                port = meter.Port;
                // The script lines are 1 CONNECT, 2 GETSYSINFO, 3 DISCONNECT, 4 the bare CONNECT
                // (asserted to succeed), 5 GETVERSIONS, 6 DISCONNECT and 7 the appended
                // COMPUTERTIME.
                var run = new ScriptRun().Run(folder, Connect(meter, "PQ100"), "GETSYSINFO", "DISCONNECT", "CONNECT", "GETVERSIONS", "DISCONNECT");
                Assert.True(run.Completed);
                Assert.Contains(InstrumentProcess.Serial, run.At(2).Data);
                Assert.True(run.At(4).Success);
                Assert.Contains("AVR:", run.At(5).Data);
            }
            // Nothing listens there any more: the failure carries its exception, which SC_Controller reads.
            var refused = new ScriptRun().Run(folder, "EXIT_ON_FAIL:TRUE", "CONNECT:0123456789;X;921600;127.0.0.1;" + port + ";;SC;TCP_SOCKET", "GETSYSINFO");
            Assert.True(refused.At(2).Stopped);
            Assert.NotNull(refused.At(2).Exception);
            Assert.False(refused.Engine.CurrentlyExecuting);
        }

        [Fact]
        public void ConfigurationParameterIsWrittenToTheMeter()
        {
            using (var meter = new InstrumentProcess())
            {
                var run = new ScriptRun().Run(folder, Connect(meter), "GETCONFIGURATION", "SETCONFIGURATIONPARAMETER:B3;110.0", "SETCONFIGURATION", "GETCONFIGURATION", "DISCONNECT");
                Assert.True(run.Completed);
                Assert.Contains("B3230", run.At(2).Data);
                Assert.Contains("B3110", run.At(5).Data);
            }
        }

        [Fact]
        public void SystemInfoChangesAndVersionsAreRead()
        {
            using (var meter = new InstrumentProcess())
            {
                var run = new ScriptRun().Run(folder, Connect(meter), "GETSYSINFO", "SETREMOTEIPADDRESS:10.1.2.3", "SETMODELNAME:SC-300", "SETSYSINFO", "GETSYSINFO", "GETVERSIONS", "DISCONNECT");
                Assert.True(run.Completed);
                Assert.Contains("SC-300", run.At(6).Data);
                Assert.Contains("10.1.2.3", run.At(6).Data);
                Assert.Contains("MB-AVR:  0.2.4.82", run.At(7).Data);
            }
        }

        [Fact]
        public void SnapshotValuesAreTestedAgainstTheirLimits()
        {
            using (var meter = new InstrumentProcess())
            {
                var run = new ScriptRun().Run(folder, Connect(meter), "GETSNAPSHOT:" + folder + ";snapshot;txt;FALSE;FALSE",
                    "TESTSNAPSHOTVALUE:SS_URMS1;200;260;" + folder + ";tests;txt;TRUE", "TESTSNAPSHOTVALUE:SS_URMS1;0;1;" + folder + ";tests;txt;TRUE",
                    "REALTIMEFLICKERHARMONICS", "DISCONNECT");
                Assert.True(run.Completed);
                Assert.Contains("Snapshot, URMS1", File.ReadAllText(Path.Combine(folder, "snapshot.txt")));
                Assert.True(run.At(3).Success);
                Assert.False(run.At(4).Success);
                Assert.Contains("ABOVE MAX", File.ReadAllText(Path.Combine(folder, "tests.txt")));
                // The reply follows a leading '1', as REALTIMEDATA's does.
                byte[] flicker = run.At(5).Raw;
                // 49 is the ASCII code of '1', which Skip(1) drops before parsing.
                Assert.Equal(49, flicker[0]);
                Assert.InRange(Parser.ParseRealTimeFlickerHarmonics(flicker.Skip(1).ToArray(), new string[0]).Pst_U1, 0.25, 0.45);
            }
        }

        [Fact]
        public void CalibrationConstantsAreDownloadedAndTested()
        {
            using (var meter = new InstrumentProcess())
            {
                // The stand-in's constants: VGL1..4 = 1.0005..1.002, VOL1..4 = 0..0.003.
                var run = new ScriptRun().Run(folder, Connect(meter), "DOWNLOADCALCONST",
                    "TESTCALCONST:VGL2;1.0009;1.0011;" + folder + ";cal;txt;TRUE", "TESTCALCONST:VOL4;0.0029;0.0031;" + folder + ";cal;txt;TRUE",
                    "SAVECALIBRATIONPOINT:0", "UPLOADCALIBRATIONPOINTS", "DOWNLOADCALIBRATIONPOINTS", "DISCONNECT");
                Assert.True(run.Completed);
                Assert.True(run.At(2).Success);
                Assert.True(run.At(3).Success);
                Assert.True(run.At(4).Success);
                // The point goes below the meter's lowest (0.05), so it heads the table read back.
                Assert.True(run.At(6).Success);
                Assert.Contains("Set point: 0.00. I1: 0.00", run.At(7).Data);
            }
        }

        [Fact]
        public void FirmwareIsUploadedProgrammedAndTheMeterRebooted()
        {
            using (var meter = new InstrumentProcess())
            {
                string firmware = "0000.0002.0004.0082.hex";
                // The run uses the test host's base directory as its files folder, so UPLOADAVR
                // finds the bare file name there.
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, firmware)));
                var run = new ScriptRun().Run(AppDomain.CurrentDomain.BaseDirectory, Connect(meter), "UPLOADAVR:" + firmware, "GETAVRUPLOADSTATUS", "PROGRAMAVR", "REBOOT", "DISCONNECT");
                Assert.True(run.Completed);
                Assert.Contains("complete", run.At(3).Data);
                Assert.Contains("programmed", run.At(4).Data);
                Assert.Contains("Rebooting", run.At(5).Data);
            }
        }

        [Fact]
        public void FilesAreCreatedWrittenAndDownloaded()
        {
            using (var meter = new InstrumentProcess())
            {
                string download = Path.Combine(folder, "meter.mpq");
                var run = new ScriptRun().Run(folder, Connect(meter), "CREATEFILE:" + folder + ";result_;AUTOCREATE;txt;Header;report",
                    "WRITETOFILE:" + folder + ";$report;txt;TRUE;Second line", "DOWNLOAD:" + download, "DISCONNECT");
                Assert.True(run.Completed);
                // Single fails unless exactly one file named result_<serial>_*.txt was created.
                string report = Directory.GetFiles(folder, "result_" + InstrumentProcess.Serial + "_*.txt").Single();
                // Each write ends with CRLF, so the header and the written line give exactly this
                // text.
                Assert.Equal("Header\r\nSecond line\r\n", File.ReadAllText(report));
                Assert.True(new FileInfo(download).Length > 0);
            }
        }

        [Fact]
        public void FlowControlFollowsVariablesConditionsAndExit()
        {
            using (var meter = new InstrumentProcess())
            {
                var run = new ScriptRun().Run(folder, "SETVARIABLE:meter;" + InstrumentProcess.Serial, Connect(meter).Replace(InstrumentProcess.Serial, "$meter"),
                    "GETVERSIONS", "CONTINUEIF:STARTSWITH;MB-AVR", "CONTINUEIF:CONTAINS;no such text", "GETSYSINFO");
                Assert.True(run.At(4).Success);
                Assert.True(run.At(5).Stopped);
                Assert.NotNull(run.At(5).Exception);
                Assert.DoesNotContain(run.Reports, r => r.Line == 6);

                var exit = new ScriptRun().Run(folder, "WAIT:100", "EXIT", "GETSYSINFO");
                Assert.True(exit.Completed);
                Assert.DoesNotContain(exit.Reports, r => r.Line == 3);
            }
        }

        [Fact]
        public void LabSerialPortIsDriven()
        {
            string link = Path.Combine(folder, "labserial");
            bool mono = Type.GetType("Mono.Runtime") != null;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabSerial.exe");
            // Under Mono the program runs through the mono runtime, with its quoted path as the
            // first argument, and the link path follows in both cases.
            using (var lab = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + link) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    // The script starts only after LabSerial has written its first line.
                    lab.StandardOutput.ReadLine();
                    var run = new ScriptRun().Run(folder, "OPENSERIALPORT:" + link + ";9600;NONE", "SERIALPORTSENDRAW:OUTP ON;300;OUTP",
                        "SERIALPORTSENDGPIBNODATA:VOLT 230", "LOOP:1-3;1;10;CURR {0}", "LOOP:1-3;1;10", "CLOSESERIALPORT");
                    Assert.True(run.Completed);
                    Assert.Equal("OUTP ON", run.At(2).Data);
                    Assert.True(run.At(3).Success);
                    Assert.True(run.At(4).Success);
                    Assert.False(run.At(5).Success);

                    // An exception in a serial command ends the run, and the engine can run again.
                    var failed = new ScriptRun().Run(folder, "EXIT_ON_FAIL:TRUE", "OPENSERIALPORT:" + link + ";9600;NONE", "SERIALPORTSENDRAW:OUTP ON;soon");
                    Assert.True(failed.At(3).Stopped);
                    Assert.False(failed.Engine.CurrentlyExecuting);
                    // Run clears the reports first, so the same engine can close the port left
                    // open by the stopped run.
                    Assert.True(failed.Run(folder, "CLOSESERIALPORT").Completed);

                    // An instrument that leaves the status query unanswered fails the command.
                    string silent = Path.Combine(folder, "silent");
                    using (new lab::LabSerial.PseudoTerminal(silent))
                        Assert.False(new ScriptRun().Run(folder, "OPENSERIALPORT:" + silent + ";9600;NONE", "SERIALPORTSENDGPIBNODATA:VOLT 230").At(2).Success);
                }
                finally
                {
                    // Runs even when an assertion throws, so LabSerial never outlives the test.
                    // The wait is capped at 5 seconds.
                    lab.Kill();
                    lab.WaitForExit(5000);
                }
            }
        }

        [Fact]
        public void ParserAcceptsWhatTheEngineRunsAndRefusesTheRest()
        {
            string file = Path.Combine(folder, "send.txt");
            // The file must exist, or the SERIALPORTSENDFILE line below would be refused.
            File.WriteAllText(file, "*IDN?\n");
            var parser = new ScriptRun();
            Assert.Empty(parser.Parse(folder, "# comment", "GETSYSINFO", "SETREMOTEIPADDRESS:10.1.2.3", "CONTINUEIF:STARTSWITH;OK",
                "SERIALPORTSENDFILE:" + file + ";100;OK", "LOOP:1-3;1;10;CURR {0}", "exit_on_fail:true"));

            var refused = parser.Parse(folder, "SETIPADDRESS:10.1.2.3", "LOOP:1-3;1;10", "WAIT:2000000", "GETSNAPSHOT:a;b", "NOSUCHCOMMAND", "CONTINUEIF:ENDSWITH;x", "UPLOADAVR:missing.hex");
            // All seven lines are refused, in order. Their errors are illegal command, the
            // template-less LOOP, WAIT above its range, GETSNAPSHOT with too few fields, an
            // unknown name, ENDSWITH, and a firmware file missing from the folder.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, refused.Select(r => r.Line).ToArray());
            Assert.Equal("PARSE_ERROR_ILLEGAL_COMMAND", refused[0].ParseError);
            Assert.Equal("PARSE_ERROR_ARGUMENT_OUT_OF_RANGE", refused[2].ParseError);
            Assert.Equal("PARSE_ERROR_UNRECOGNIZED_COMMAND", refused[4].ParseError);
            Assert.Equal("PARSE_ERROR_CANNOT_FIND_FILE", refused[6].ParseError);
        }
    }
}
