/*
 * Sets up the main window and finds the meters it can connect to. The constructor restores
 * settings, picks the UI culture, wires the background workers and event handlers, applies
 * localized texts and branding, routes Debug and Trace output into the output box, and loads
 * report norms. Once the form is shown, a WMI watcher on USB hub changes and the first call both
 * lead to DetectSelectUsbPort. That method clears the list and starts a worker, which probes
 * serial ports and reads database meters into State.ValidatedConnections. Its completion handler
 * fills the port combo box and appends an editable custom entry last. Channel tick boxes, tab
 * switches and panel collapse tell the current command controller which waveform and harmonic
 * channels to refresh.
 */
using System;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using SC.DomainEntities;
using DomainEntities;
using Microsoft.VisualBasic;
using ZedGraph;

using ZalraNo.Parsing;
using ZalraNo.Connection;
using ZalraNo.Utils;
using ZalraNo;
using DorviDor;
using ZalraNo.Model;

using BoSC;
using SC_Controller.ViewObjects;

namespace SC_Controller
{
    public partial class Main : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set in the constructor to two decimal digits with a point separator, so it does not
        /// follow the chosen UI culture.
        /// </summary>
        NumberFormatInfo nfi = new NumberFormatInfo();
        private CalrevelInstrumentScripting scripting = new CalrevelInstrumentScripting();
        private List<DorviDor.ScriptCommand> allScriptLinesInAllFiles = new List<ScriptCommand>();
        /// <summary>
        /// Replaced in the constructor by the culture chosen from the Language setting. The
        /// detection worker copies it onto its own thread so text it produces uses the same culture
        /// as the form.
        /// </summary>
        private CultureInfo cultureInfoToUse = new CultureInfo("en-US");
        private object guiMonitor = new object();
        private bool openFileOnCompleteDownload = true;
        private string filePathDownload = "";
        /// <summary>
        /// Set when detection is asked for while the worker is still running. The completion
        /// handler clears it and starts a fresh run instead of filling the list from the finished
        /// one.
        /// </summary>
        private bool detectUsbAgain = false;

        public Main()
        {
            try
            {
                // While the UpgradeSettings flag is set, values from an earlier settings store are
                // copied in with Upgrade, and the flag is then cleared and saved so the copy
                // happens only once.
                if (Properties.Settings.Default.UpgradeSettings)
                {
                    Properties.Settings.Default.Upgrade();
                    Properties.Settings.Default.UpgradeSettings = false;
                    Properties.Settings.Default.Save();
                }
            }
            catch
            {
                // Antar hvis det feiler her
                //  er før upgrade er kalt
            }

            // Fallback culture. If the Language setting is null or not a valid culture name, the
            // constructor below throws, the empty catch swallows it, and this value is kept.
            CultureInfo culture = new CultureInfo("en-Us");

            try
            {
                culture = new CultureInfo(Properties.Settings.Default.Language);
                // Spesialsituasjon
                if (Properties.Settings.Default.Language.Equals("da-DK"))
                {
                    // Only the exact name "da-DK" sets this flag. Further down it swaps four event
                    // labels for shorter texts.
                    Utilities.Utilities.DanskSpecial = true;
                }
            }
            catch {}

            // The chained assignment sets the UI culture, the formatting culture and the field in
            // one step. It runs before InitializeComponent and before any text below is read, so
            // localized strings follow the setting.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = cultureInfoToUse = culture;

            InitializeComponent();

            zedPhase.Enabled = false;

            aboutForm = new AboutFormCalrevel();
            df = new DownloadForm();
            // Pressing OK in the download form starts DownloadFile.
            df.OKbutton += df_OKbutton;

            // AddSCUnit reads cbSpeed.Text for every port it probes, so this default becomes the
            // speed used for USB detection.
            cbSpeed.SelectedItem = "921600";

            this.bgwUpdateFirmware = new System.ComponentModel.BackgroundWorker();
            this.bgwUpdateFirmware.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwUpdateFirmware_DoWork);
            this.bgwUpdateFirmware.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwUpdateFirmware_RunWorkerCompleted);
            // RunWorkerAsync is always called from the UI thread, so this worker raises
            // RunWorkerCompleted on the UI thread. That lets the completion handler fill the combo
            // box directly.
            this.bgwDetectUsb = new System.ComponentModel.BackgroundWorker();
            this.bgwDetectUsb.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwDetectUsb_DoWork);
            this.bgwDetectUsb.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwDetectUsb_RunWorkerCompleted);
            this.bgwConnectButton = new System.ComponentModel.BackgroundWorker();
            this.bgwConnectButton.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwConnectButton_DoWork);

            // Detection and the USB watcher start from Shown, so the window is on screen before
            // any WMI query runs.
            Shown += Main_Shown;

            // Branding depends on two mode flags in Utilities. The first swaps the icon, shows
            // pictureBox4 and adds its logo. The second removes the icon and hides pictureBox4.
            // With neither flag set, the default logo is added right-aligned.
            if (Utilities.Utilities.CAMode)
            {
                this.Icon = Properties.Resources.CAIxralin;
                pictureBox4.Visible = true;
                picturePanel1.AddImage(Properties.Resources.Logo_Ixralin, ZalraNo.Utils.PicturePanel.PicturePanelAlign.Right);
            }
            else if (Utilities.Utilities.IPPMode)
            {
                this.Icon = null;
                pictureBox4.Visible = false;
            }
            else
            {
                picturePanel1.AddImage(Properties.Resources.Calrevel_logga, ZalraNo.Utils.PicturePanel.PicturePanelAlign.Right);
            }

            // TOOLSTRIPMENU
            fileToolStripMenuItem.Text = AppTextsCalrevel.FILE_MENU;
            settingsToolStripMenuItem.Text = AppTextsCalrevel.SETTINGS;
            exitToolStripMenuItem.Text = AppTextsCalrevel.EXIT;
            programSettingsMenuItem.Text = AppTextsCalrevel.PROGRAM_SETTINGS;
            configurationToolStripMenuItem.Text = AppTextsCalrevel.METER_SETTINGS;
            languageToolStripMenuItem.Text = AppTextsCalrevel.LANGUAGE;
            toolsToolStripMenuItem.Text = AppTextsCalrevel.TOOLS_MENU;
            updateFirmwareToolStripMenuItem.Text = AppTextsCalrevel.UPDATE_FIRMWARE;
            helpToolStripMenuItem.Text = AppTextsCalrevel.HELP;
            aboutToolStripMenuItem.Text = AppTextsCalrevel.ABOUT;
            latestLogToolStripMenuItem.Text = AppTextsCalrevel.LOG_FILES;

            // TabPages
            tabPageHarmonics.Text = AppTextsCalrevel.HARMONICS;
            tabPageRealTime.Text = AppTextsCalrevel.REAL_TIME_VALUES;

            groupBox1.Text = AppTextsCalrevel.CONNECTION;
            lblVoltage.Text = AppTextsCalrevel.VOLTAGE + " (V)";
            lblPhase.Text = AppTextsCalrevel.PHASE + " (°)";
            buttonRefreshUsb.Text = "";

            labelIfl.Text = "Ifl";
            labelPlt.Text = "Plt";
            labelPst.Text = "Pst";
            labelUnb.Text = AppTextsCalrevel.UNBALANCE;
            labelFreq.Text = AppTextsCalrevel.FREQUENCY;
            lblPower.Text = AppTextsCalrevel.POWER;
            lblEnergy.Text = AppTextsCalrevel.ENERGY;
            lblActive.Text = AppTextsCalrevel.ACTIVE;
            lblReactive.Text = AppTextsCalrevel.REACTIVE;
            lblApparent.Text = AppTextsCalrevel.APPARENT;
            buttonTrendGraphs.Text = AppTexts_SC.TREND_GRAPHS;

            // GroupBox Info
            labelModel.Text = AppTextsCalrevel.MODEL;
            lblClock.Text = AppTextsCalrevel.CLOCK;
            labelComputerTime.Text = AppTextsCalrevel.COMPUTER_TIME;
            labelUnitTime.Text = AppTextsCalrevel.UNIT_TIME;
            buttonSyncTime.Text = AppTextsCalrevel.SYNCHRONIZE;
            lblDataStorage.Text = AppTexts_SC.DATA_STORAGE;
            labelDataFrom.Text = AppTextsCalrevel.DATA_FROM;
            labelTo.Text = AppTextsCalrevel.TO;
            labelMemoryUsage.Text = AppTextsCalrevel.MEMORY_USAGE;
            lblEvents.Text = AppTextsCalrevel.EVENTS;
            labelLongIntr.Text = AppTextsCalrevel.EVENT_010;
            labelShortIntrr.Text = AppTextsCalrevel.EVENT_000;
            labelSags.Text = AppTextsCalrevel.SAGS;
            labelSwells.Text = AppTextsCalrevel.SWELLS;
            labelTransients.Text = AppTextsCalrevel.TRANSIENTS;

            // Report Info
            lblReports.Text = AppTextsCalrevel.LATEST_REPORT;
            labelLatestReport.Text = AppTextsCalrevel.RESULT;
            labelNorm.Text = AppTextsCalrevel.NORM;
            buttonDownload.Text = AppTextsCalrevel.DOWNLOAD;
            buttonErase.Text = AppTextsCalrevel.ERASE;

            // Both "percent of fundamental" check boxes share one text.
            chkPercOfFund_U.Text = chkPercFund_I.Text = AppTextsCalrevel.IN_PERCENT_OF_FUNDAMENTAL;

            // The filter alternates description and pattern. Its first entry matches both .mpq2
            // and .mpq files, and the second matches all files.
            this.saveFileDialogDownloadMPQ.Filter = AppTextsCalrevel.MPQ_FILES + "|*.mpq2;*.mpq|" + AppTextsCalrevel.ALL_FILES + "|*.*";
            this.saveFileDialogDownloadMPQ.Title = AppTextsCalrevel.DOWNLOAD;

            // The title carries the assembly version. Either mode flag replaces the name before
            // the version while keeping the version.
            this.Text = "Calrevel SC Controller " + Assembly.GetExecutingAssembly().GetName().Version.ToString();

            if (Utilities.Utilities.CAMode)
            {
                this.Text = Utilities.Utilities.CA_ApplicationName + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            else if (Utilities.Utilities.IPPMode)
            {
                this.Text = Utilities.Utilities.IPP_ApplicationName + " " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }

            if (Utilities.Utilities.DanskSpecial)
            {
                labelLongIntr.Text = "Lang afbr.";
                labelShortIntrr.Text = "Kort afbr.";
                labelSags.Text = "Undersp.";
                labelSwells.Text = "Oversp.";
            }

            // Only controls whose exact runtime type is TextBox are recoloured. GetType is
            // compared for equality, so subclasses of TextBox keep their colour.
            foreach (TabPage p in tabControlRealTime.TabPages)
            {
                p.BackColor = CalrevelLook.Lighter;
                foreach (Control c in p.Controls)
                    if (c.GetType().Equals(typeof(TextBox)))
                        c.BackColor = CalrevelLook.Lighter;
                foreach (Control c in this.splitContainerControl3.Panel1.Controls)
                    if (c.GetType().Equals(typeof(TextBox)))
                        c.BackColor = CalrevelLook.Lighter;
                foreach (Control c in this.splitContainer5.Panel1.Controls)
                    if (c.GetType().Equals(typeof(TextBox)))
                        c.BackColor = CalrevelLook.Lighter;
            }

            tabControlRealTime.SelectedIndexChanged += new EventHandler(tabControlRealTime_SelectedIndexChanged);

            // Event
            foreach (Control c in panelWaveChannels.Controls)
            {
                CheckBox chk = c as CheckBox;
                if (chk != null)
                    chk.CheckedChanged += chk_CheckedChanged;
            }

            foreach (Control c in panelHarmChannels.Controls)
            {
                CheckBox chk = c as CheckBox;
                if (chk != null)
                    chk.CheckedChanged += chk_CheckedChanged;
            }

            // Debug output and the three Trace listeners all write into richTextBoxOutput. The
            // Trace listeners differ only in the one-letter argument they are built with.
            debugListener = new RichTextboxTraceListener(richTextBoxOutput);
            Debug.Listeners.Add(debugListener);

            infoListener = new RichTextboxTraceListener(richTextBoxOutput, "I");
            warningListener = new RichTextboxTraceListener(richTextBoxOutput, "W");
            errorListener = new RichTextboxTraceListener(richTextBoxOutput, "E");

            Trace.Listeners.Add(infoListener);
            Trace.Listeners.Add(warningListener);
            Trace.Listeners.Add(errorListener);

            nfi.NumberDecimalDigits = 2;
            nfi.NumberDecimalSeparator = ".";

            try 
            {
                zedGraphControl_Harmonics.ZoomEvent += new ZedGraphControl.ZoomEventHandler(zedGraphControl_Harmonics_ZoomEvent);

                // Bitmap throws on zero width or height. The waveform control may still have no
                // size here, so it gets a 10×10 buffer instead. The harmonics buffer has no such
                // guard, and a failure there is reported through HandleException.
                backBufferHarmonics = new Bitmap(zedGraphControl_Harmonics.Width, zedGraphControl_Harmonics.Height);

                if (zedWaveform.Width > 0 && zedWaveform.Height > 0)
                {
                    backBufferOsc = new Bitmap(zedWaveform.Width, zedWaveform.Height);
                }
                else
                {
                    backBufferOsc = new Bitmap(10, 10);
                }
            }
            catch (Exception ex)
            {
                HandleException(new Exception("Graph settings failed", ex));
            }

            // Update connect button
            SetNoConnectionState();
            // Sets the initial phase text colours from the tick boxes as the designer left them.
            UpdatePhaseTextColors();
            this.updateFirmwareToolStripMenuItem.Visible = false;

            // Norm reports
            try 
            { 
                // Norms are read from the norm_reports folder beside the executable. A failure is
                // reported, but startup continues without them.
                State.ReportNorms.LoadFromDirectory(System.IO.Path.Combine(Application.StartupPath, "norm_reports"));
            }
            catch (Exception ex)
            {
                HandleException(new Exception("Failed to load report norms", ex));
            }

            DebugPrint("Got norm reports");

            this.scripting.CommandResult += new CommandResultEventHandler(scripting_CommandResult);    
        }

        private void df_OKbutton(object sender, EventArgs e)
        {
            DownloadFile();
        }

        /// <summary>
        /// A tick change in either channel panel recolours the phase texts and passes the new
        /// channel selection to the command controller.
        /// </summary>
        void chk_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePhaseTextColors();
            SetWaveformFlickerHarmonicsSetting();
        }

        private void UpdatePhaseTextColors()
        {
            // A phase text is drawn in its channel colour only while that channel is ticked in the
            // waveform panel, and is black otherwise. The tags U1–U4 and I1–I4 must be keys in
            // CalrevelLook.ColorsByTag.
            List<string> waveformChannels = GetSelectedChannels(panelWaveChannels);

            txtPhU1.ForeColor = waveformChannels.Contains("U1") ? CalrevelLook.ColorsByTag["U1"] : Color.Black;
            txtPhU2.ForeColor = waveformChannels.Contains("U2") ? CalrevelLook.ColorsByTag["U2"] : Color.Black;
            txtPhU3.ForeColor = waveformChannels.Contains("U3") ? CalrevelLook.ColorsByTag["U3"] : Color.Black;
            txtPhU4.ForeColor = waveformChannels.Contains("U4") ? CalrevelLook.ColorsByTag["U4"] : Color.Black;

            txtPhI1.ForeColor = waveformChannels.Contains("I1") ? CalrevelLook.ColorsByTag["I1"] : Color.Black;
            txtPhI2.ForeColor = waveformChannels.Contains("I2") ? CalrevelLook.ColorsByTag["I2"] : Color.Black;
            txtPhI3.ForeColor = waveformChannels.Contains("I3") ? CalrevelLook.ColorsByTag["I3"] : Color.Black;
            txtPhI4.ForeColor = waveformChannels.Contains("I4") ? CalrevelLook.ColorsByTag["I4"] : Color.Black;
        }

        private void splitContainerControl3_SplitGroupPanelCollapsed(object sender, SplitGroupPanelCollapsedEventArgs e)
        {
            SetWaveformFlickerHarmonicsSetting();
        }

        void tabControlRealTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetWaveformFlickerHarmonicsSetting();
        }

        /// <summary>
        /// Does nothing until a command controller exists. It is hopped onto the UI thread with a
        /// blocking Invoke because it reads tab and split-panel state. Waveform updates are on only
        /// when the real-time tab is selected and its waveform panel is not collapsed. Flicker and
        /// harmonics updates are always on, but harmonic channels are sent only from the harmonics
        /// tab. Example: on the real-time tab with the panel collapsed, UpdateWaveform is false and
        /// both channel arrays are empty.
        /// </summary>
        private void SetWaveformFlickerHarmonicsSetting()
        {
            if (State.CurrentCommandController != null)
            {
                if (tabControlRealTime.InvokeRequired)
                {
                    this.Invoke(new NoArgsDelegate(SetWaveformFlickerHarmonicsSetting));
                    return;
                }

                bool updateWaveform = false;
                bool updateFlicker = true;
                List<string> selectedChannels_Harmonics = new List<string>();
                List<string> selectedChannels_Waveform = new List<string>();

                if (tabControlRealTime.SelectedTab == tabPageHarmonics)
                {
                    selectedChannels_Harmonics = GetSelectedChannels(panelHarmChannels);
                }
                else if (tabControlRealTime.SelectedTab == tabPageRealTime && !splitContainerControl3.Collapsed)
                {
                    updateWaveform = true;
                    selectedChannels_Waveform = GetSelectedChannels(panelWaveChannels);
                }

                State.CurrentCommandController.UpdateWaveform = updateWaveform;
                State.CurrentCommandController.UpdateFlickerHarmonics = updateFlicker;
                State.CurrentCommandController.UpdateFlickerHarmonicsChannels = selectedChannels_Harmonics.ToArray();
                State.CurrentCommandController.UpdateWaveformChannels = selectedChannels_Waveform.ToArray();
            }
        }

        void Main_Shown(object sender, EventArgs e)
        {
            DetectSelectUsbPort();

            try
            {
                // __InstanceOperationEvent covers creation, deletion and modification of
                // Win32_USBHub instances. WITHIN 2 makes WMI poll for them every two seconds.
                WqlEventQuery q = new WqlEventQuery("SELECT * FROM __InstanceOperationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_USBHub'");

                managementWatcher = new ManagementEventWatcher(q);
                managementWatcher.EventArrived += new EventArrivedEventHandler(HandleManagementEvent);
                managementWatcher.Start();
            }
            catch (ManagementException err)
            {
                // Watcher failures are only shown to the user. The first detection above has
                // already been started.
                MessageBox.Show(err.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Raised on a WMI thread for every hub change. It waits about half a second (50 × 10 ms)
        /// before acting. While connected, it only sets searchUsbPortsOnDisconnect and does not
        /// rescan. Otherwise it calls DetectSelectUsbPort, which reposts itself to the UI thread.
        /// </summary>
        void HandleManagementEvent(object sender, EventArrivedEventArgs e)
        {
            for (int i = 0; i < 50; i++)
            {
                Thread.Sleep(10);
                Application.DoEvents();
            }

            if (guiMode == GuiModeType.CONNECTED)
            {
                searchUsbPortsOnDisconnect = true;
            }
            else
            {
                DetectSelectUsbPort();
            }
        }

        /// <summary>
        /// The dialog edits the selected connection's meter info. On OK, a clone of the result is
        /// written into the last combo item, which is the custom entry that the detection
        /// completion handler always appends last. Its name is cleared and it is selected.
        /// UpdateConnectionInfo then refreshes the info box even when that item was already
        /// selected and no index change fired.
        /// </summary>
        private void btnEditCustom_Click(object sender, EventArgs e)
        {
            var viewConn = (ViewConnection_ConnectionInfo)txtMeterInfo.EditValue;
            MeterInfoForm nform = new MeterInfoForm(viewConn.Connection.MeterInfo);
            DialogResult d = nform.ShowDialog();

            if (d == System.Windows.Forms.DialogResult.OK)
            {
                // Til slutt
                int count = cbComPort.Properties.Items.Count - 1;
                var vm = (ViewConnection_MeterList)cbComPort.Properties.Items[count].Value;
                vm.Connection.MeterInfo = (MeterInfoModel)nform.Meter.Clone();
                vm.Connection.MeterInfo.MeterName = "";

                cbComPort.SelectedIndex = count;

                UpdateConnectionInfo();
            }
            // A dialog is not disposed by closing it. Undisposed, Mono's finalizer later lays out
            // its owner from the finalizer thread and ends the program.
            nform.Dispose();
        }

        #region DetectUsb
        private void bgwDetectUsb_DoWork(object sender, DoWorkEventArgs e)
        {
            // Copies the form's culture onto the pool thread before probing and logging.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = cultureInfoToUse;
            DetectSelectUsbPortInternal();
        }

        /// <summary>
        /// If another detection was requested during the run, the results of this run are
        /// discarded: DetectSelectUsbPort clears State.ValidatedConnections and the list, then
        /// restarts. Icon indexes 0 for USB, 1 for database and 2 for custom match the image order
        /// set in DetectSelectUsbPort.
        /// </summary>
        private void bgwDetectUsb_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (detectUsbAgain)
            {
                detectUsbAgain = false;
                DetectSelectUsbPort();
                return;
            }

            foreach (var conn in State.ValidatedConnections)
            {
                int index = conn.Type == ValidatedConnection.ValidConnectionType.USB ? 0 : 1;
                cbComPort.Properties.Items.Add(new ImageComboBoxItem(
                       new ViewConnection_MeterList(conn), index));
            }

            ZalraNo.Utils.InvokeHelper.SetEnabledValue(cbComPort, true);
            cbComPort.Properties.NullText = AppTexts_SC.NO_SC_FOUND;

            // Blank entry for user
            ValidatedConnection c = new ValidatedConnection();
            c.Type = ValidatedConnection.ValidConnectionType.CUSTOM;
            c.MeterInfo = new MeterInfoModel();
            c.MeterInfo.Protocol = MeterInfoModel.ProtocolType.NET;

            // The custom entry starts from the saved modem and network settings, or from fixed
            // defaults for those left empty.
            GetSavedValuesOrDefault(c.MeterInfo);

            ViewConnection_MeterList vm = new ViewConnection_MeterList(c);
            cbComPort.Properties.Items.Add(new ImageComboBoxItem(vm, 2));

            if (cbComPort.Properties.Items.Count > 0)
            {
                // Selects the first item. That is the first detected meter if there is one, and
                // otherwise the custom entry.
                cbComPort.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Each setting that is null or empty gets a fixed default. Example: an empty serial
        /// becomes "0000000000" and an empty speedModem becomes "115200". An empty connType leaves
        /// the model's own value untouched. If reading a setting throws, the remaining fields are
        /// skipped, while the ones already set are kept.
        /// </summary>
        private void GetSavedValuesOrDefault(MeterInfoModel meterInfoModel)
        {
            try
            {
                if (String.IsNullOrEmpty(Properties.Settings.Default.serial))
                {
                    meterInfoModel.SerialNumber = "0000000000";
                }
                else
                {
                    meterInfoModel.SerialNumber = Properties.Settings.Default.serial;
                }

                if (!String.IsNullOrEmpty(Properties.Settings.Default.connType))
                {
                    meterInfoModel.ConnType = Properties.Settings.Default.connType;
                }

                if (String.IsNullOrEmpty(Properties.Settings.Default.speedModem))
                {
                    meterInfoModel.Speed = "115200";
                }
                else
                {
                    meterInfoModel.Speed = Properties.Settings.Default.speedModem;
                }

                if (String.IsNullOrEmpty(Properties.Settings.Default.comPortModem))
                {
                    meterInfoModel.ComPort = "1";
                }
                else
                {
                    meterInfoModel.ComPort = Properties.Settings.Default.comPortModem;
                }

                if (String.IsNullOrEmpty(Properties.Settings.Default.phone))
                {
                    meterInfoModel.PhoneNumber = "";
                }
                else
                {
                    meterInfoModel.PhoneNumber = Properties.Settings.Default.phone;
                }

                if (String.IsNullOrEmpty(Properties.Settings.Default.ipString))
                {
                    meterInfoModel.IpAddress = "xxx.xxx.xxx.xxx";
                }
                else
                {
                    meterInfoModel.IpAddress = Properties.Settings.Default.ipString;
                }

                if (String.IsNullOrEmpty(Properties.Settings.Default.ipPortString))
                {
                    meterInfoModel.IpPort = "0";
                }
                else
                {
                    meterInfoModel.IpPort = Properties.Settings.Default.ipPortString;
                }
            }
            catch { }
            DebugPrint("Got user settings");
        }

        /// <summary>
        /// Only USB entries lock the edit button. Database and custom entries can be edited.
        /// </summary>
        private void cbComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            ViewConnection_ConnectionInfo info = UpdateConnectionInfo();

            if (info.Connection.Type == ValidatedConnection.ValidConnectionType.USB)
            {
                btnEditCustom.Enabled = false;
            }
            else
            {
                btnEditCustom.Enabled = true;
            }
        }

        /// <summary>
        /// Reads the selected list entry and wraps its connection for the info box. It returns the
        /// wrapper so callers can check the connection type.
        /// </summary>
        private ViewConnection_ConnectionInfo UpdateConnectionInfo()
        {
            var viewConn = (ViewConnection_MeterList)cbComPort.EditValue;
            var viewModel = new ViewConnection_ConnectionInfo(viewConn.Connection);

            txtMeterInfo.EditValue = viewModel;

            return viewModel;
        }

        /// <summary>
        /// Can be reached from the WMI thread, so it reposts itself to the UI thread without
        /// waiting. It clears the combo box and State.ValidatedConnections before the worker
        /// refills the list, so both always start empty. A call while the worker runs is kept
        /// and made again when the worker ends.
        /// </summary>
        private void DetectSelectUsbPort()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new NoArgsDelegate(DetectSelectUsbPort));
                    return;
                }

                if (bgwDetectUsb.IsBusy)
                {
                    detectUsbAgain = true;
                    return;
                }

                cbComPort.Enabled = false;

                // The order in which images are added fixes the icon indexes used by the
                // completion handler: USB first, then server, then the custom entry's edit icon.
                ImageList images = new ImageList();
                images.Images.Add(Properties.Resources.usb1);
                images.Images.Add(Properties.Resources.server);
                images.Images.Add(Properties.Resources.page_white_edit);

                cbComPort.Properties.SmallImages = images;

                cbComPort.Properties.Items.Clear();
                State.ValidatedConnections.Clear();

                cbComPort.Properties.NullText = AppTextsCalrevel.LOADING + "...";
                cbComPort.Refresh();

                txtMeterInfo.EditValue = null;
                txtMeterInfo.Enabled = false;

                bgwDetectUsb.RunWorkerAsync();     
            }
            catch { }
        }

        /// <summary>
        /// Runs on the detection worker. WMI's MSSerial_PortName lists the serial ports together
        /// with their driver instance names. Only ports whose instance name, upper-cased, contains
        /// a fixed vendor string are probed. Each port is probed once and retried once if the probe
        /// throws. A second failure drops the port without a message. Database meters are added
        /// only when useDb is on and a server name is set.
        /// </summary>
        private void DetectSelectUsbPortInternal()
        {
            try
            {
                DebugPrint("Detecting Usb ports...");
                DebugPrint("1");

                List<string> usbPortNames = new List<string>();
                try
                {
                    var searcher = new ManagementObjectSearcher("root\\WMI", "SELECT InstanceName, PortName FROM MSSerial_PortName");
                    DebugPrint("2 " + searcher.ToString());
                    if (searcher != null)
                    {
                        ManagementObjectCollection collection = searcher.Get();
                        DebugPrint("3 " + collection.ToString());
                        if (collection != null)
                        {
                            // This pass only logs each object. The collection is enumerated again
                            // below for the filtering.
                            foreach (ManagementBaseObject obj in collection)
                            {
                                DebugPrint(Environment.NewLine + "  >> " + obj.ToString() + Environment.NewLine);
                            }

                            DebugPrint("4" + collection.Count.ToString());
                            foreach (ManagementObject obj in collection)
                            {
                                DebugPrint("5: " + obj.ToString());
                                String portName = obj["PortName"].ToString();
                                DebugPrint("6: " + portName);
                                if (obj["InstanceName"].ToString().ToUpper().Contains("FTDI"))
                                {
                                    DebugPrint("7: " + obj["InstanceName"].ToString());
                                    usbPortNames.Add(portName);
                                }
                            }
                        }
                    }
                }
                catch (ManagementException mex)
                {
                    DebugPrint(mex.ToString());
                }

                for (int i = 0; i < usbPortNames.Count; i++)
                {
                    string usbPortName = usbPortNames[i];
                    try
                    {
                        AddSCUnit(usbPortName);
                    }
                    catch (Exception ex)
                    {
                        DebugPrint(ex.ToString());
                        
                        try
                        {
                            AddSCUnit(usbPortName);
                        }
                        catch { }
                    }
                }

                if (SC_Controller.Properties.Settings.Default.useDb && !String.IsNullOrEmpty(SC_Controller.Properties.Settings.Default.dbServer))
                {
                    try 
                    {
                        BoMetDac.BoGeneral.SetServer(SC_Controller.Properties.Settings.Default.dbServer); 
                        MwdList mwds = BoMetDac.BoLocMwd.GetMeters();
                        LocationTreeList locList = new LocationTreeList();

                        // If the location tree cannot be read, the list stays empty. Every
                        // database meter is then added without a location, and LocationMode is
                        // false.
                        try
                        {
                            locList = BoMetDac.BoLocMwd.GetLocationTree(mwds);
                        }
                        catch { }

                        SC.DomainEntities.ValidatedConnection.LocationMode = locList.Count > 0 ? true : false;

                        // Meters attached to a location are added first, with their node. The loop
                        // after this adds the meters that are on no node, with a null location.
                        // Example: with meters A, B and C and one node holding A, this gives
                        // (node, A), then (null, B) and (null, C).
                        foreach (LocationNode node in locList)
                        {
                            // Locations
                            MeterWithData m = node.CurrentMeter;

                            if (m != null)
                            {
                                AddLocationMeter(node, m);
                            }
                        }

                        foreach (MeterWithData mwd in mwds)
                        {
                            bool ok = true;
                            foreach (LocationNode node in locList)
                            {
                                if (node.CurrentMeter != null &&
                                    node.CurrentMeter.Equals(mwd))
                                {
                                    ok = false;
                                    break;
                                }
                            }

                            if (ok)
                            {
                                AddLocationMeter(null, mwd);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(new Exception("Getting db meters failed", ex));
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(new Exception("Detecting USB ports failed", ex));
            }
        }

        /// <summary>
        /// Adds a database meter as a DB connection only when its protocol is NET or PQ_INCLUDED is
        /// set. Other meters are skipped without notice.
        /// </summary>
        private static void AddLocationMeter(LocationNode loc, MeterWithData mwd)
        {
            if (mwd.Meter.GetMeterInfoModel().Protocol == MeterInfoModel.ProtocolType.NET || PQ_INCLUDED)
            {
                ValidatedConnection c = new ValidatedConnection();
                c.SetMeter(mwd);
                c.SetLocation(loc);
                c.Type = ValidatedConnection.ValidConnectionType.DB;

                State.ValidatedConnections.Add(c);
            }
        }

        /// <summary>
        /// Opens the port at the speed shown in cbSpeed and sends a synchronous GetSystemInfo
        /// command. A connection is added only if the reply parses. Any exception is passed to the
        /// caller, which retries once. Example: "COM3" gives ComPort "3" in both the model and the
        /// connection.
        /// </summary>
        private void AddSCUnit(string portString)
        {
            try
            {
                MeterInfoModel modelInfo = new MeterInfoModel();
                modelInfo.ComPort = portString.ToUpper().Replace("COM", "");
                modelInfo.Speed = this.cbSpeed.Text;
                modelInfo.Protocol = MeterInfoModel.ProtocolType.NET;
                modelInfo.SerialNumber = "9999999999";

                using (MCOM_SerialPort sp = new MCOM_SerialPort())
                {
                    // The controller is disposed before the serial port, because the inner using
                    // block ends first.
                    using (CommandController controller = new CommandController(modelInfo, sp))
                    {
                        sp.Connect(modelInfo);

                        Thread.Sleep(300);

                        CommandData data = new CommandData();
                        data.Command = "GetSystemInfo";

                        byte[] comCommands = controller.RunCommandNoThread(data);
                        DebugPrint(System.Text.Encoding.ASCII.GetString(comCommands));

                        SystemInfo systemInfoModel = Parser.ParseSystemInfo(comCommands);
                        ValidatedConnection c = new ValidatedConnection();
                        c.UnitSystemInfo = systemInfoModel;
                        c.ComPort = portString.Replace("COM", "");
                        c.MeterInfo = modelInfo;

                        State.ValidatedConnections.Add(c);
                    }
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Detection messages go to Logger.Log, not to the Debug or Trace listeners set up in the
        /// constructor.
        /// </summary>
        private void DebugPrint(string p)
        {
            Logger.Log(p);
        }
        #endregion DetectUsb
    }
}
