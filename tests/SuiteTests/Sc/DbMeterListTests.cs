using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BoMetDac;
using DevExpress.XtraEditors;
using DomainEntities;
using SuiteTests.Tds;
using Xunit;

namespace SuiteTests.Sc
{
    /// <summary>
    /// SC_Controller's database meter list: with the database turned on in its settings, a refresh
    /// lists the measurement points and then the meters without one, read through BoLocMwd from the
    /// SQL Server stand-in; a stopped server gives the program's own trace and no entries. The
    /// collection's one window is left with only the custom entry.
    /// </summary>
    [Collection("SC_Controller main window")]
    public class DbMeterListTests
    {
        private readonly MainWindow w;

        public DbMeterListTests(MainWindow w)
        {
            this.w = w;
            Assert.True(w.WaitFor(() => w.Get<ImageComboBoxEdit>("cbComPort").Properties.Items.Count > 0, 30000));
        }

        private string[] Refresh()
        {
            w.Call("DetectSelectUsbPort");
            ImageComboBoxEdit cb = w.Get<ImageComboBoxEdit>("cbComPort");
            Assert.True(w.WaitFor(() => cb.Enabled && cb.Properties.Items.Count > 0, 60000), "the list was not refilled");
            return (string[])w.OnUi(() => cb.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>()
                .Select(i => i.ImageIndex + " " + i.Value).ToArray());
        }

        [Fact]
        public void DatabaseMetersAreListedPointsFirstAndAStoppedServerIsTraced()
        {
            // The program's own settings (internal to it), as its settings form sets them.
            ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(SC_Controller.Main).Assembly
                .GetType("SC_Controller.Properties.Settings").GetProperty("Default").GetValue(null);
            object useDb = settings["useDb"], dbServer = settings["dbServer"];
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            try
            {
                using (SqlServerProcess server = new SqlServerProcess())
                {
                    BoGeneral.SetServer(server.Server);
                    MeterWithData loose = new MeterWithData(BoDevice.GetOrCreate("0508000101", "Spare meter"));
                    MeterWithData installed = new MeterWithData(BoDevice.GetOrCreate("0508000102", "Feeder meter"));
                    MwdList meters = BoLocMwd.GetMeters();
                    LocationTreeList tree = BoLocMwd.GetLocationTree(meters);
                    LocationNode point = LocationNode.UserCreate("Substation");
                    tree.Add(point);
                    BoLocMeterHistory.InstallMeter(point, meters.GetByDeviceId(installed.DeviceId), DateTime.Now.AddDays(-1));
                    BoLocMwd.UpdateLocationsAndMeters(tree, meters);

                    settings["useDb"] = true;
                    settings["dbServer"] = server.Server;
                    Assert.Equal(new[] { "1 Substation [0508000102]", "1 [0508000101]", "2 <Custom>" }, Refresh());
                }

                Trace.Listeners.Add(listener);
                Assert.Equal(new[] { "2 <Custom>" }, Refresh());
                Trace.Flush();
                Assert.Contains("Getting db meters failed", trace.ToString());
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                settings["useDb"] = useDb;
                settings["dbServer"] = dbServer;
            }
        }
    }
}
