/*
 * Starts the stub instrument executable that sits beside the test assembly, and reads its
 * listening port from the first line the stub prints. When the Mono runtime is detected, the stub
 * runs under mono. Meter builds the connection description for that port with the fixed serial.
 * Connect opens a TCP socket with that description and wraps the socket in a CommandController.
 * Dispose kills the process if it is still running and then releases it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ZalraNo.Connection;
using ZalraNo.Model;

namespace SuiteTests.Conn
{
    /// <summary>
    /// Runs stubs/Instrument on a free loopback port for one test (with its further options, e.g.
    /// a serial line), and opens controllers to it over MCOM_TCP_Socket.
    /// </summary>
    internal sealed class InstrumentProcess : IDisposable
    {
        public const string Serial = "0123456789";
        private readonly Process process;
        public int Port { get; }

        public InstrumentProcess(string options = "")
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Instrument.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            // The arguments are 0, the serial and then any options. Under mono the quoted
            // executable path comes first, so a path with spaces stays one argument.
            ProcessStartInfo psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "0 " + Serial + " " + options)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            process = Process.Start(psi);
            // This blocks until the stub writes its first line. If the output ends first, the
            // empty string makes int.Parse below throw, which fails the test.
            string line = process.StandardOutput.ReadLine() ?? "";
            // The port is the text after the last colon, so a line ending in ":50123" gives 50123.
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
        }

        public MeterInfoModel Meter()
        {
            return new MeterInfoModel { SerialNumber = Serial, ConnType = "TCP_SOCKET", IpAddress = "127.0.0.1", IpPort = Port.ToString(), Protocol = MeterInfoModel.ProtocolType.PQ200 };
        }

        public CommandController Connect()
        {
            MeterInfoModel meter = Meter();
            MCOM_TCP_Socket socket = new MCOM_TCP_Socket();
            COMEventArgs r = socket.Connect(meter);
            if (!r.Success)
                throw new Exception("Connect failed: " + r.Message);
            return new CommandController(meter, socket);
        }

        public void Dispose()
        {
            // HasExited or Kill throw InvalidOperationException when the process is already gone
            // or has no process behind it. That exception is swallowed so the handle is still
            // disposed.
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
            }
            catch (InvalidOperationException)
            {
            }
            process.Dispose();
        }
    }
}
