/*
 * Checks the library's host-side helpers against a temporary log and download folder. The checks
 * cover trace output to UDP and to per-meter and error log files, weekly zipping and deletion of
 * old logs, and the server path and language kept in properties.xml. Each test points
 * Common.CurrentSettings at its folder and a loopback UDP address, and Dispose clears the settings
 * and deletes the folder. Sharing the Database collection keeps these tests from running at the
 * same time as the others that set the same static settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CommonMetDac;
using DomainEntities;
using Xunit;
using ZalraNo.Model;

namespace SuiteTests.Db
{
    /// <summary>
    /// The library's own host side: log listeners, log housekeeping, local settings.
    /// </summary>
    [Collection("Database")]
    public class HostTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test, so files from other runs do not count.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "metdac-" + Guid.NewGuid().ToString("N"));

        public HostTests()
        {
            Directory.CreateDirectory(root);
            Common.CurrentSettings = new Parameters { LogAndDownloadPath = root, MetDacUdpAddress = "127.0.0.1" };
        }

        public void Dispose()
        {
            Common.CurrentSettings = null;
            Directory.Delete(root, true);
        }

        [Fact]
        public void LogReachesFilesAndUdp()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // The receiver binds to a free port, and the settings send the UDP listener there.
                // The five-second timeout makes Receive throw instead of hanging.
                udp.Client.ReceiveTimeout = 5000;
                Common.CurrentSettings.MetDacUdpPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
                TraceListener toUdp = new UDPTraceListener(), toFiles = new MeterRollingTraceListener();
                Trace.Listeners.Add(toUdp);
                Trace.Listeners.Add(toFiles);
                try
                {
                    Utilities.Log("download started", 2, new MeterInfoModel { SerialNumber = "0508000019" });
                    Utilities.HandleException(new InvalidOperationException("no answer"));
                }
                finally
                {
                    // The listeners are removed in finally so they never stay on the global Trace
                    // list. The file listener is closed before its files are read.
                    Trace.Listeners.Remove(toUdp);
                    Trace.Listeners.Remove(toFiles);
                    toFiles.Close();
                }
                // Other tests' trace lines may arrive too.
                IPEndPoint from = null;
                string text;
                // The loop reads datagrams until the one with this message arrives. If it never
                // arrives, the timeout throws and fails the test.
                do
                    text = Encoding.Unicode.GetString(udp.Receive(ref from));
                while (!text.Contains("download started"));
                Assert.EndsWith(" 0508000019> download started\r\n", text);
            }
            string date = DateTime.Now.ToString("yyyy-MM-dd");
            // For the meter given to Log, trace lines go to log/<serial>/trace.<date>.txt under
            // the settings' path, and exceptions go to log/error.<date>.txt.
            Assert.Contains("> download started", File.ReadAllText(Path.Combine(root, "log", "0508000019", "trace." + date + ".txt")));
            Assert.Contains("no answer", File.ReadAllText(Path.Combine(root, "log", "error." + date + ".txt")));
        }

        [Fact]
        public void OldLogsZippedByWeekThenDeleted()
        {
            string log = Path.Combine(root, "log");
            Directory.CreateDirectory(log);
            // Two files dated in one week and one dated in the next, each with its write time set
            // to its own day.
            foreach (DateTime day in new[] { new DateTime(2021, 1, 4), new DateTime(2021, 1, 5), new DateTime(2021, 1, 12) })
            {
                string f = Path.Combine(log, "trace." + day.ToString("yyyy-MM-dd") + ".txt");
                File.WriteAllText(f, "x");
                File.SetLastWriteTime(f, day);
            }
            // Archiving zips the two same-week files into one archive named from the first day to
            // the second and removes them, leaving one file in the log folder.
            FileArchiveHelper.ActionResult archived = FileArchiveHelper.ArchiveLogsOlderThan(new DateTime(2021, 2, 1));
            Assert.Equal(2, archived.DeletedArchivedFiles);
            Assert.Single(Directory.GetFiles(log));
            Assert.Single(Directory.GetFiles(Path.Combine(root, "archive", "log"), "210104_000000 - 210105_000000.zip"));

            // Deleting then removes the remaining file and the one archive, leaving the log folder
            // empty.
            FileArchiveHelper.ActionResult deleted = FileArchiveHelper.DeleteLogsOlderThan(new DateTime(2021, 2, 1));
            Assert.Equal(1, deleted.DeletedArchivedFiles);
            Assert.Equal(1, deleted.DeletedArchives);
            Assert.Empty(Directory.GetFiles(log));
        }

        [Fact]
        public void ServerPathAndLanguageKeptInPropertiesXml()
        {
            // Setting ServerPath and Language writes them into properties.xml beside the library
            // assembly, and the getter then returns the written value.
            Utilities.ServerPath = "127.0.0.1,14330";
            Utilities.Language = "sv";
            string file = Path.Combine(Path.GetDirectoryName(typeof(Utilities).Assembly.Location), "properties.xml");
            string xml = File.ReadAllText(file);
            Assert.Contains("<serverPath>127.0.0.1,14330</serverPath>", xml);
            Assert.Contains("<language>sv</language>", xml);
            Assert.Equal("127.0.0.1,14330", Utilities.ServerPath);
            Assert.False(Common.SkipSafemodeModem);
            Assert.Equal(0, Common.SynchIfTimeDriftedNoOfMinutes);
        }
    }
}
