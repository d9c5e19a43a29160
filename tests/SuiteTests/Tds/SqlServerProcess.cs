using System;
using System.Diagnostics;
using System.IO;

namespace SuiteTests.Tds
{
    /// <summary>
    /// Runs stubs/SqlServer (the SQL Server stand-in) on a free loopback port for one test, with the
    /// database made from the given schema script (null: the one that ships with DaMetDac).
    /// </summary>
    internal sealed class SqlServerProcess : IDisposable
    {
        private readonly Process process;
        public int Port { get; }

        /// <summary>The server name as SqlClient and BoGeneral.SetServer take it.</summary>
        public string Server => "127.0.0.1," + Port;

        public SqlServerProcess(string schemaFile = null)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "SqlServer", "sqlserver.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            string args = "\"" + Path.Combine(dir, "stubs", "SqlServer", "sqlserver.py") + "\" --port 0";
            if (schemaFile != null)
                args += " --schema \"" + schemaFile + "\"";
            process = Process.Start(new ProcessStartInfo("python3", args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            });
            string line = process.StandardOutput.ReadLine() ?? "";
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
        }

        public void Dispose()
        {
            // The stand-in stops when its stdin closes.
            process.StandardInput.Close();
            if (!process.WaitForExit(5000))
                process.Kill();
            process.Dispose();
        }
    }
}
