using System;
using System.Windows.Forms;
using BoSC;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGauges.Core.Model;
using SC.DomainEntities;
using SC_Controller.ViewObjects;
using SuiteTests.Conn;
using Xunit;
using ZalraNo.Model;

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

        [Fact]
        public void ConnectionListPutsDetectedUnitsFirstAndTheCustomEntryLast()
        {
            w.OnUi(() =>
            {
                ImageComboBoxEdit cb = w.Get<ImageComboBoxEdit>("cbComPort");
                cb.Properties.Items.Clear();
                // A unit found on a USB port: AddSCUnit never sets its Type.
                State.ValidatedConnections.Clear();
                State.ValidatedConnections.Add(new ValidatedConnection
                {
                    ComPort = "7",
                    MeterInfo = new MeterInfoModel(),
                    UnitSystemInfo = new SystemInfo { SerialNumber = "0123456789" }
                });
                w.Call("bgwDetectUsb_RunWorkerCompleted", null, null);
                return null;
            });

            ImageComboBoxEdit combo = w.Get<ImageComboBoxEdit>("cbComPort");
            w.OnUi(() =>
            {
                Assert.Equal(2, combo.Properties.Items.Count);
                ImageComboBoxItem usb = combo.Properties.Items[0];
                ImageComboBoxItem custom = combo.Properties.Items[1];
                Assert.Equal(0, usb.ImageIndex);
                Assert.Equal("[0123456789]", usb.Value.ToString());
                Assert.Equal(2, custom.ImageIndex);
                Assert.Equal(MeterInfoModel.ProtocolType.NET, ((ViewConnection_MeterList)custom.Value).Connection.MeterInfo.Protocol);

                // The USB unit is selected first; it can't be edited.
                Assert.Equal("FTDIBUS (COM7)", w.Get<TextEdit>("txtMeterInfo").EditValue.ToString());
                Assert.False(w.Get<Button>("btnEditCustom").Enabled);
                combo.SelectedIndex = 1;
                Assert.True(w.Get<Button>("btnEditCustom").Enabled);
                return null;
            });
        }
    }
}
