using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BoSC;
using DevExpress.XtraEditors;
using DevExpress.XtraGauges.Core.Model;
using SuiteTests.Conn;
using Xunit;
using ZalraNo;
using ZalraNo.Connection;
using ZalraNo.Model;
using ZalraNo.Parsing;

namespace SuiteTests.Sc
{
    /// <summary>
    /// The window draws text and charts through libgdiplus, which other tests' forms must not use
    /// at the same time: this collection runs alone. Its classes share one window: Mono's Windows
    /// Forms serves one program window thread a process, as the program has.
    /// </summary>
    [CollectionDefinition("SC_Controller main window", DisableParallelization = true)]
    public class MainWindowCollection : ICollectionFixture<MainWindow>
    {
    }

    /// <summary>
    /// SC_Controller's main window: its connection list, its connect and disconnect, and the
    /// live values, through Main's own handlers against the instrument stand-in.
    /// </summary>
    [Collection("SC_Controller main window")]
    public class MainTests
    {
        private readonly MainWindow w;

        public MainTests(MainWindow w)
        {
            this.w = w;
            Assert.True(w.WaitFor(() => w.Get<ImageComboBoxEdit>("cbComPort").Properties.Items.Count > 0 && w.GuiMode == "NOT_CONNECTED", 30000));
        }

        [Fact]
        public void ConnectShowsLiveValuesAndDisconnectResetsState()
        {
            using (InstrumentProcess instrument = new InstrumentProcess())
            {
                MeterInfoModel meter = instrument.Meter();
                meter.Protocol = MeterInfoModel.ProtocolType.NET;
                w.EditCustomEntry(meter);

                w.Call("btnConnect_Click", null, EventArgs.Empty);

                Assert.True(w.WaitFor(() => w.GuiMode == "CONNECTED", 30000), "not connected");
                Assert.NotNull(State.CurrentConfiguration);
                TextBox u1 = w.Get<TextBox>("txtU1");
                Assert.True(w.WaitFor(() => u1.Text != "0" && u1.Text != "", 15000), "no real-time value reached the view");
                // The apparent energy is at least the active energy, in the same unit.
                double x;
                Func<string, double> energy = box => double.TryParse(w.Get<TextBox>(box).Text, NumberStyles.Number, CultureInfo.InvariantCulture, out x) ? x : 0;
                Assert.True(w.WaitFor(() => energy("txtEAct") > 0, 15000), "no energy reached the view");
                Assert.True(energy("txtEApp") >= energy("txtEAct"), w.Get<TextBox>("txtEApp").Text);

                // Pause and resume: the play/pause picture toggles the live values and the lamp.
                IStateIndicator lamp = w.Get<IStateIndicator>("stateIndicatorComponent1");
                Assert.Equal(3, lamp.StateIndex);
                w.Call("pictureBox1_Click", null, EventArgs.Empty);
                Assert.False(State.CurrentCommandController.UpdateRealTime);
                Assert.Equal(1, lamp.StateIndex);
                w.Call("pictureBox1_Click", null, EventArgs.Empty);
                Assert.True(State.CurrentCommandController.UpdateRealTime);
                Assert.Equal(3, lamp.StateIndex);

                w.Call("btnConnect_Click", null, EventArgs.Empty);

                Assert.True(w.WaitFor(() => w.GuiMode == "NOT_CONNECTED" && u1.Text == "0", 15000), "not disconnected");
                Assert.Null(State.CurrentConfiguration);
                Assert.Null(State.CurrentSystemInfo);
            }
        }

        [Fact]
        public void WrongSerialIsRefusedWithoutConnecting()
        {
            w.EditCustomEntry(new MeterInfoModel { SerialNumber = "123456789", ConnType = "TCP_SOCKET", IpAddress = "127.0.0.1", IpPort = "1" });
            State.CurrentCommandController = null;

            w.Call("btnConnect_Click", null, EventArgs.Empty);

            Assert.True(w.WaitFor(() => w.Get<RichTextBox>("richTextBoxOutput").Text.Contains("Invalid serial"), 5000));
            Assert.Equal("NOT_CONNECTED", w.GuiMode);
            Assert.Null(State.CurrentCommandController);
        }

        /// <summary>
        /// A USB unit: the instrument stand-in on a serial line that the WMI stand-in reports as an
        /// FTDI port (a link named COM&lt;n&gt; in the working folder). Main's watcher sees it come
        /// and go, and scans again.
        /// </summary>
        private static InstrumentProcess UsbUnit(string options)
        {
            return new InstrumentProcess("--line \"" + Path.Combine(Environment.CurrentDirectory, "COM41") + "\" " + options);
        }

        private bool Listed(int count)
        {
            ImageComboBoxEdit combo = w.Get<ImageComboBoxEdit>("cbComPort");
            return w.WaitFor(() => combo.Enabled && combo.Properties.Items.Count == count, 30000);
        }

        [Fact]
        public void UsbUnitIsListedFirstAndConnects()
        {
            using (UsbUnit(""))
            {
                Assert.True(Listed(2), "unit not listed");
                w.OnUi(() =>
                {
                    ImageComboBoxEdit combo = w.Get<ImageComboBoxEdit>("cbComPort");
                    Assert.Equal(0, combo.Properties.Items[0].ImageIndex);
                    Assert.Equal("[" + InstrumentProcess.Serial + "]", combo.Properties.Items[0].Value.ToString());
                    Assert.Equal(2, combo.Properties.Items[1].ImageIndex);
                    // The USB unit is selected first; it can't be edited.
                    Assert.Equal("FTDIBUS (COM41)", w.Get<TextEdit>("txtMeterInfo").EditValue.ToString());
                    Assert.False(w.Get<Button>("btnEditCustom").Enabled);
                    return null;
                });

                w.Call("btnConnect_Click", null, EventArgs.Empty);

                Assert.True(w.WaitFor(() => w.GuiMode == "CONNECTED", 30000), "not connected");
                Assert.Equal("SC-200", w.Get<LabelControl>("lblModel").Text);
                Assert.Equal(InstrumentProcess.Serial, w.Get<LabelControl>("lblSerialConnected").Text);
                w.Call("btnConnect_Click", null, EventArgs.Empty);
                Assert.True(w.WaitFor(() => w.GuiMode == "NOT_CONNECTED", 15000), "not disconnected");
            }
            Assert.True(Listed(1), "unit still listed after its line went");
        }

        [Fact]
        public void OldAvrIsUpgradedByScript()
        {
            // The script and its firmware file are taken from the program's folder, here the test
            // host's.
            string script = Path.Combine(Application.StartupPath, "script.mps");
            File.Copy(Path.Combine(Environment.CurrentDirectory, "script.mps"), script, true);
            string firmware = Path.Combine(Application.StartupPath, "0000.0002.0004.0082.hex");
            File.Copy(Path.Combine(Environment.CurrentDirectory, "0000.0002.0004.0082.hex"), firmware, true);
            using (InstrumentProcess unit = UsbUnit("--avr 0.2.4.70"))
            {
                Assert.True(Listed(2), "unit not listed");
                w.Call("btnConnect_Click", null, EventArgs.Empty);

                // The question comes from the connect worker; OK, as the user would. A walk that
                // a form opening or closing on another thread interrupts is tried again.
                Form question = null;
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    try
                    {
                        return (question = Application.OpenForms.OfType<Form>()
                            .FirstOrDefault(f => f.Text == AppTextsCalrevel.UPDATING_FIRMWARE)) != null;
                    }
                    catch (InvalidOperationException)
                    {
                        return false;
                    }
                }, 30000), "no upgrade offered");
                question.Invoke((Action)(() => question.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick()));

                RichTextBox output = w.Get<RichTextBox>("richTextBoxOutput");
                Assert.True(w.WaitFor(() => output.Text.Contains("Script execution completed with no errors") && w.Form.Enabled, 60000), output.Text);
                using (CommandController c = unit.Connect())
                    Assert.Equal("0.2.4.82", Parser.ParseSystemInfo(c.RunCommandNoThread(new CommandData { Command = "GetSystemInfo" })).AvrVersion);
            }
            File.Delete(script);
            File.Delete(firmware);
            Assert.True(Listed(1), "unit still listed after its line went");
        }
    }
}
