/*
 * Shows live meter readings in the main window and switches the window between connection-related
 * modes. UpdateRealTimeData fills the readings, energy, vector graph, memory bar and clock check.
 * After more than eight failed updates in a row it falls back to SetNoConnectionState. Each state
 * setter records guiMode and then changes button states while holding guiMonitor; the connected
 * and not-connected setters first re-post themselves to the UI thread. The firmware menu builds
 * three commands, a background worker runs them in order, and its completion handler either
 * returns to the connected state or disconnects. The Download button's action depends on the
 * current guiMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZalraNo;
using ZalraNo.Connection;
using System.IO;
using System.IO.Ports;
using System.Threading;
using ZalraNo.Model;
using SC;
using SC.DomainEntities;
using DevExpress.XtraEditors;
using ZedGraph;
using DevExpress.XtraEditors.Repository;
using SC_Controller.Utilities;
using SC_Controller.ViewObjects;

namespace SC_Controller {
    public partial class Main : DevExpress.XtraEditors.XtraForm    {
        #region fields and properties

        /// <summary>
        /// Single funnel for error reporting; the handlers below pass caught exceptions here rather
        /// than showing them themselves.
        /// </summary>
        public void HandleException(Exception exc)
        {
            Utilities.Utilities.HandleException(exc);
        }
      
        #endregion

        #region real time data methods

        /// <summary>
        /// Every reading is formatted with nfi and written through InvokeHelper. Any exception
        /// inside the block, including one rethrown by UpdateEnergy, counts as a failed update. A
        /// complete pass resets noOfFailedRealTimeDataInARow to zero. Failures only count toward
        /// disconnection when they are consecutive: eight failures leave the counter at 8 with
        /// nothing else happening, the ninth pushes it to 9 and switches to the no-connection
        /// state, and the counter then starts again from zero.
        /// </summary>
        private void UpdateRealTimeData(RealTimeData rtd)
        {
            try
            {
                // The "N" format adds group separators, and the number of decimals comes from nfi,
                // so all these boxes share one numeric style.
                InvokeHelper.SetText(txtU1, rtd.U1.ToString("N", nfi));
                InvokeHelper.SetText(txtU2, rtd.U2.ToString("N", nfi));
                InvokeHelper.SetText(txtU3, rtd.U3.ToString("N", nfi));
                InvokeHelper.SetText(txtU4, rtd.U4.ToString("N", nfi));
                InvokeHelper.SetText(txtI1, rtd.I1.ToString("N", nfi));
                InvokeHelper.SetText(txtI2, rtd.I2.ToString("N", nfi));
                InvokeHelper.SetText(txtI3, rtd.I3.ToString("N", nfi));
                InvokeHelper.SetText(txtI4, rtd.I4.ToString("N", nfi));
                InvokeHelper.SetText(txtPhU1, rtd.PhU1.ToString("N", nfi));
                InvokeHelper.SetText(txtPhU2, rtd.PhU2.ToString("N", nfi));
                InvokeHelper.SetText(txtPhU3, rtd.PhU3.ToString("N", nfi));
                InvokeHelper.SetText(txtPhU4, rtd.PhU4.ToString("N", nfi));
                InvokeHelper.SetText(txtPhI1, rtd.PhI1.ToString("N", nfi));
                InvokeHelper.SetText(txtPhI2, rtd.PhI2.ToString("N", nfi));
                InvokeHelper.SetText(txtPhI3, rtd.PhI3.ToString("N", nfi));
                InvokeHelper.SetText(txtPhI4, rtd.PhI4.ToString("N", nfi));
                InvokeHelper.SetText(txtPoAct, rtd.PowActive.ToString("N", nfi));
                InvokeHelper.SetText(txtPoRe, rtd.PowReactive.ToString("N", nfi));
                InvokeHelper.SetText(txtPoApp, rtd.PowApparent.ToString("N", nfi));

                // Energy gets its own unit scaling. Because it rethrows, a failure there also
                // skips everything below and counts toward the failure limit.
                UpdateEnergy(rtd);

                InvokeHelper.SetText(textBoxFrequency, rtd.Frequency.ToString("N", nfi));
                InvokeHelper.SetText(textBoxUnb, rtd.Unbalance.ToString("N", nfi));

                // Only the channels whose check boxes are ticked in panelWaveChannels are passed
                // to the vector graph, so unticking one removes its vector on the next update.
                List<string> checkedChannels = GetSelectedChannels(panelWaveChannels);
                DrawVectorGraph(rtd, zedPhase, checkedChannels);

                // MemoryUsedPercentage is a fraction that is scaled to percent and truncated by
                // the cast. For example, 0.756 becomes 75, which is still green because the tests
                // below are strict greater-than checks, while 0.76 becomes 76 and turns goldenrod.
                int memoryPercentage = (int)(rtd.MemoryUsedPercentage * 100);
                InvokeHelper.SetSmoothProgressBarValue(smoothProgressBarMemory, memoryPercentage);

                // The colour bands are green up to 75, goldenrod from 76 to 90 and red above 90.
                // The second test runs after the first, so it overrides it for high values.
                Color col = System.Drawing.Color.Green;
                if (memoryPercentage > 75) {
                    col = Color.Goldenrod;
                }
                if (memoryPercentage > 90) {
                    col = Color.Red;
                }
                InvokeHelper.SetSmoothProgressBarColor(smoothProgressBarMemory, col);

                InvokeHelper.SetText(labelMemoryPercentage, memoryPercentage + " %");
                InvokeHelper.SetText(textBoxDataFrom, rtd.DataFrom.ToString(Thread.CurrentThread.CurrentCulture));
                InvokeHelper.SetText(textBoxDataTo, rtd.DataTo.ToString(Thread.CurrentThread.CurrentCulture));
                InvokeHelper.SetText(textBoxComputerTime, DateTime.Now.ToString(Thread.CurrentThread.CurrentCulture));
                InvokeHelper.SetText(textBoxUnitTime, rtd.UnitTime.ToString(Thread.CurrentThread.CurrentCulture));

                // The difference is signed, and Negate lets both tests catch a unit clock that is
                // ahead or behind. For example, a unit 12 minutes behind gives TotalMinutes of
                // -12; negated that is 12, which is greater than 10, so the box turns red.
                TimeSpan timeDifference = rtd.UnitTime - DateTime.Now;
                if ((timeDifference.TotalMinutes > 10) ||
                    (timeDifference.Negate().TotalMinutes > 10))
                {
                    InvokeHelper.SetForeColor(textBoxUnitTime, System.Drawing.Color.Red);
                    // The warning is traced only while the flag is still false. Both branches set
                    // the same flag, so whichever warning is traced first suppresses every later
                    // one, including the stronger 10-minute warning.
                    if (!userHasBeenWarnedAboutUnitTime)
                    {
                        Trace.WriteLine(string.Format(AppTexts_SC.W_UNIT_TIME_OUT_OF_SYNC, "10 " + AppTextsCalrevel.MINUTES.ToLower()), "W");
                    }
                    userHasBeenWarnedAboutUnitTime = true;
                }
                else if ((timeDifference.TotalMinutes > 1) ||
                        (timeDifference.Negate().TotalMinutes > 1))
                {
                    InvokeHelper.SetForeColor(textBoxUnitTime, System.Drawing.Color.Goldenrod);
                    if (!userHasBeenWarnedAboutUnitTime)
                    {
                        Trace.WriteLine(string.Format(AppTexts_SC.W_UNIT_TIME_OUT_OF_SYNC, "1 " + AppTextsCalrevel.MINUTE.ToLower()), "W");
                    }
                    userHasBeenWarnedAboutUnitTime = true;
                }
                else
                {
                    // A drift of one minute or less only recolours the box; it does not clear
                    // userHasBeenWarnedAboutUnitTime.
                    InvokeHelper.SetForeColor(textBoxUnitTime, System.Drawing.Color.Green);
                }
                noOfFailedRealTimeDataInARow = 0;
            }
            catch (Exception)
            {
                // The failure count is only reset by a complete update or by reaching the limit
                // below.
                noOfFailedRealTimeDataInARow++;
                if (noOfFailedRealTimeDataInARow > 8)
                {
                    SetNoConnectionState();
                    noOfFailedRealTimeDataInARow = 0;
                }
            }
        }

        /// <summary>
        /// One prefix is chosen for all three energies from the largest of them, so the three boxes
        /// always share a unit. For example, with a maximum of 1500, 1500 &gt; 999 sets factor 1000
        /// and "M", and an active energy of 1500 is shown as 1.5 MWh. A maximum of 999 or less
        /// keeps the "k" labels that SetNoConnectionState also restores.
        /// </summary>
        private void UpdateEnergy(RealTimeData rtd) {
            try {
                double factor = 1;
                string unit = "k";
                double max = Math.Max(rtd.EnergyApparent, Math.Max(rtd.EnergyActive, rtd.EnergyReactive));
                if (max > 999) {
                    factor = 1000;
                    unit = "M";
                }
                if (max > 999999) {
                    factor = 1000000;
                    unit = "G";
                }
                InvokeHelper.SetText(lbl_kVAh, unit + "VAh");
                InvokeHelper.SetText(lbl_kVArh, unit + "VArh");
                InvokeHelper.SetText(lbl_kWh, unit + "Wh");
                InvokeHelper.SetText(txtEAct, (rtd.EnergyActive / factor).ToString("N", nfi));
                InvokeHelper.SetText(txtERe, (rtd.EnergyReactive / factor).ToString("N", nfi));
                InvokeHelper.SetText(txtEApp, (rtd.EnergyApparent / factor).ToString("N", nfi));
            } catch { throw; }
        }

        /// <summary>
        /// Only direct children that are CheckBox controls are inspected; check boxes inside nested
        /// containers are not found. The returned list holds their Text values in Controls order
        /// and is empty when nothing is ticked.
        /// </summary>
        private List<string> GetSelectedChannels(Control checkBoxContainer) {
            List<string> checkedChannels = new List<string>();
            foreach (Control c in checkBoxContainer.Controls) {
                CheckBox cb = c as CheckBox;
                if (cb != null && cb.Checked) {
                    checkedChannels.Add(cb.Text);
                }
            }
            return checkedChannels;
        }

        #endregion

        #region statistics

        private void StoreValues(DateTime time, double lN_avg, double nE_avg, double lN_min, double nE_min, double lN_max, double nE_max) {
        }
        #endregion

        #region connection states

        /// <summary>
        /// When this is called off the UI thread, it queues itself with BeginInvoke and returns at
        /// once, so the caller does not wait for the change. guiMode is written before the lock is
        /// taken, and guiMonitor keeps this sequence of control updates from overlapping the other
        /// state setters.
        /// </summary>
        private void SetConnectionState()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NoArgsDelegate(SetConnectionState));
                return;
            }

            guiMode = GuiModeType.CONNECTED;
            Monitor.Enter(guiMonitor);
            try
            {
                SetRealtimeIndicator();
                InvokeHelper.SetEnabledValue(buttonDownload, true);
                InvokeHelper.SetEnabledValue(buttonErase, true);
                InvokeHelper.SetEnabledValue(buttonSyncTime, true);
                InvokeHelper.SetEnabledValue(btnConnect, true);
                InvokeHelper.SetText(btnConnect, ZalraNo.AppTextsCalrevel.DISCONNECT);
                InvokeHelper.SetText(buttonDownload, AppTextsCalrevel.DOWNLOAD);
                InvokeHelper.SetEnabledValue(buttonTrendGraphs, true);
                // The USB refresh button is disabled only for USB connections. For other
                // connection types it keeps whatever state it had before.
                if (((ViewConnection_ConnectionInfo)txtMeterInfo.EditValue).Connection.Type == ValidatedConnection.ValidConnectionType.USB) {
                    InvokeHelper.SetEnabledValue(buttonRefreshUsb, false);
                }

                // This point is reached only if every earlier step worked, including the cast of
                // txtMeterInfo.EditValue. An exception anywhere above jumps to the empty outer
                // catch and skips the enabling below.
                foreach (Control c in groupControl1.Controls) {
                    c.Enabled = true;
                }
                groupControl1.CaptionImage = Properties.Resources.connect;
                if (configForm != null) {
                    configForm.EnableActions(true);
                }
                
                // An exception from the menu items is swallowed here, so it does not reach the
                // outer catch.
                try {
                    configurationToolStripMenuItem.Enabled = true;
                    updateFirmwareToolStripMenuItem.Enabled = true;
                }
                catch {
                }
            }
            catch { }
            finally
            {
                try
                {
                    // Releasing the lock has its own try, so nothing escapes the state change,
                    // even from the finally block.
                    Monitor.Exit(guiMonitor);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same UI-thread re-posting as SetConnectionState. The shared BoSC.State, guiMode and
        /// failedAttempts are reset before the lock is taken, and then the readouts are cleared.
        /// Connect and USB refresh stay enabled and the device actions are disabled. The energy
        /// labels go back to the "k" units that UpdateEnergy uses for small values.
        /// </summary>
        private void SetNoConnectionState()
        {
            if (InvokeRequired) {
                BeginInvoke(new NoArgsDelegate(SetNoConnectionState));
                return; 
            }

            BoSC.State.Reset();
            guiMode = GuiModeType.NOT_CONNECTED;
            failedAttempts = 0;
            Monitor.Enter(guiMonitor);
            try {
                SetRealtimeIndicator();
                InvokeHelper.SetText(textBoxDataFrom, "");
                InvokeHelper.SetText(textBoxDataTo, "");
                InvokeHelper.SetText(textBoxNoOfSags, "");
                InvokeHelper.SetText(textBoxNoOfSwells, "");
                InvokeHelper.SetText(textBoxNoOfTransients, "");
                InvokeHelper.SetText(textBoxShortIntrr, "");
                InvokeHelper.SetText(textBoxLongIntrr, "");
                InvokeHelper.SetText(textBoxReportStatus, "");
                InvokeHelper.SetText(textBoxReportNorm, "");
                // groupControl1.Text and the two labels are set directly instead of through
                // InvokeHelper; by this point the method is running on the UI thread.
                groupControl1.Text = "<" + AppTexts_SC.NO_DEVICE_CONNECTED + ">";
                groupControl1.CaptionImage = Properties.Resources.disconnect;
                lblSerialConnected.Text = "";
                lblMeterName.Text = "";
                InvokeHelper.SetText(lblModel, "");
                InvokeHelper.SetText(textBoxUnitTime, "");
                InvokeHelper.SetText(textBoxComputerTime, "");
                InvokeHelper.SetEnabledValue(buttonDownload, false);
                InvokeHelper.SetEnabledValue(buttonErase, false);
                InvokeHelper.SetEnabledValue(buttonTrendGraphs, false);
                InvokeHelper.SetEnabledValue(buttonSyncTime, false);
                InvokeHelper.SetEnabledValue(btnConnect, true);
                InvokeHelper.SetEnabledValue(buttonRefreshUsb, true);
                InvokeHelper.SetText(btnConnect, AppTextsCalrevel.CONNECT);
                InvokeHelper.SetText(buttonDownload, AppTextsCalrevel.DOWNLOAD);
                InvokeHelper.SetText(lbl_kVAh, "kVAh");
                InvokeHelper.SetText(lbl_kVArh, "kVArh");
                InvokeHelper.SetText(lbl_kWh, "kWh");
                try {
                    configurationToolStripMenuItem.Enabled = false;
                    updateFirmwareToolStripMenuItem.Enabled = false;
                }
                catch {
                }
                if (configForm != null) {
                    configForm.EnableActions(false);
                }
                // The controls inside groupControl1 are left enabled in this state as well, just
                // as in the connected state.
                foreach (Control c in groupControl1.Controls)
                {
                    c.Enabled = true;
                }
                InvokeHelper.SetText(labelMemoryPercentage, "");
                InvokeHelper.SetSmoothProgressBarValue(smoothProgressBarMemory, 0);

                // Only controls whose exact type is TextBox are zeroed, so subclasses and
                // DevExpress editors are left as they are. The two panel loops sit inside the tab
                // loop, so they repeat once per tab page, which gives the same result as a single
                // pass.
                foreach (TabPage tab in tabControlRealTime.TabPages)
                {
                    foreach (Control c in tab.Controls)
                    {
                        if (c.GetType().Equals(typeof(TextBox)))
                        {
                            c.Text = "0";
                        }
                    }
                    foreach (Control c in splitContainerControl3.Panel1.Controls) {
                        if (c.GetType().Equals(typeof(TextBox))) {
                            c.Text = "0";
                        }
                    }
                    foreach (Control c in splitContainer5.Panel1.Controls) {
                        if (c.GetType().Equals(typeof(TextBox))) {
                            c.Text = "0";
                        }
                    }
                }

                // The graphs and the about window are refreshed last, after the readouts are
                // cleared.
                ResetGraphs();
                aboutForm.UpdateView();
            } catch { } finally {
                try {
                    Monitor.Exit(guiMonitor);
                }
                catch {
                }
            }
        }

        /// <summary>
        /// There is no InvokeRequired check here. DisableActions takes and releases the lock first
        /// and leaves guiMode at DISABLE_ACTIONS. This method then moves guiMode to
        /// ENABLE_ABORT_CONNECTION and re-enables only the Connect button, relabelled to Abort.
        /// </summary>
        private void SetEnableAbortConnectionState()
        {
            DisableActions();

            guiMode = GuiModeType.ENABLE_ABORT_CONNECTION;
            Monitor.Enter(guiMonitor);
            try
            {
                SetRealtimeIndicator();
                InvokeHelper.SetEnabledValue(btnConnect, true);
                InvokeHelper.SetText(btnConnect, AppTextsCalrevel.ABORT);
            }
            catch
            {
            }
            finally
            {
                try
                {
                    Monitor.Exit(guiMonitor);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This follows the same pattern for downloads. Only the Download button comes back,
        /// labelled Abort, and buttonDownload_Click recognises ENABLE_ABORT_DOWNLOAD as the request
        /// to abort.
        /// </summary>
        private void SetEnableAbortDownloadState()
        {
            DisableActions();
            guiMode = GuiModeType.ENABLE_ABORT_DOWNLOAD;
            Monitor.Enter(guiMonitor);
            try
            {
                SetRealtimeIndicator();
                InvokeHelper.SetEnabledValue(buttonDownload, true);
                InvokeHelper.SetText(buttonDownload, AppTextsCalrevel.ABORT);
            }
            catch
            {
            }
            finally
            {
                try
                {
                    Monitor.Exit(guiMonitor);
                }
                catch
                {
                }
            }
        }
        
        /// <summary>
        /// This is the base "busy" state: all device actions are disabled, including Connect and
        /// USB refresh, and so are the configuration window's actions. The abort states and the
        /// firmware worker build on it.
        /// </summary>
        private void DisableActions()
        {
            guiMode = GuiModeType.DISABLE_ACTIONS;
            Monitor.Enter(guiMonitor);
            try
            {
                SetRealtimeIndicator();
                InvokeHelper.SetEnabledValue(buttonDownload, false);
                InvokeHelper.SetEnabledValue(buttonErase, false);
                InvokeHelper.SetEnabledValue(buttonTrendGraphs, false);
                InvokeHelper.SetEnabledValue(buttonSyncTime, false);
                InvokeHelper.SetEnabledValue(btnConnect, false);
                InvokeHelper.SetEnabledValue(buttonRefreshUsb, false);
                // Failures from the menu items are swallowed locally, so configForm is still
                // disabled afterwards.
                try {
                    configurationToolStripMenuItem.Enabled = false;
                    updateFirmwareToolStripMenuItem.Enabled = false;
                }
                catch {
                }
                if (configForm != null) {
                    configForm.EnableActions(false);
                }
            }
            catch
            {
            }
            finally
            {
                try
                {
                    Monitor.Exit(guiMonitor);
                }
                catch
                {
                }
            }
        }
        #endregion

        #region gui events

        private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenConfiguration();
        }

        /// <summary>
        /// The configuration form is created on first use and reused after that. Hide followed by
        /// Show brings an already open form forward, and EnableDisable runs in between so it
        /// reappears with up-to-date controls.
        /// </summary>
        private void OpenConfiguration()
        {
            if (configForm == null)
            {
                configForm = new ConfigurationForm();
            }
            configForm.Hide();
            configForm.EnableDisable();
            configForm.Show();
        }

        /// <summary>
        /// aboutForm is never created here, so it must already exist; Hide and Show re-display it.
        /// </summary>
        private void OpenAbout()
        {
            aboutForm.Hide();
            aboutForm.Show();
        }

        /// <summary>
        /// The download options form df is also created elsewhere. buttonDownload_Click opens it,
        /// and DownloadFile later reads the chosen options from it.
        /// </summary>
        private void OpenDwnld()
        { 
            df.Hide();
            df.Show();
        }

        /// <summary>
        /// USER_DEFINED is replaced before underscores become spaces; otherwise it would turn into
        /// "USER DEFINED" and no longer match. For example, "NORSK FORSKRIFT EN_50160" becomes "EN
        /// 50160".
        /// </summary>
        private string GetShortReportName(string reportName)
        {
            reportName = reportName.Replace("NORSK FORSKRIFT ", "");
            reportName = reportName.Replace("USER_DEFINED", AppTextsCalrevel.USER_DEFINED);
            reportName = reportName.Replace("_", " ");
            return reportName;
        }

        private void generateReportToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        #region tab navigation
        /// <summary>
        /// Each click opens a new, non-modal trend window owned by this form.
        /// </summary>
        private void buttonTrendGraphs_Click(object sender, EventArgs e)
        {
            new TrendGraphs().Show(this);
        }

        #endregion

        private void languageToolStripMenuItem_Click(object sender, EventArgs e) {
            LanguageForm languageForm = new LanguageForm();
            languageForm.Show(this);
        }

        #region form events

        /// <summary>
        /// The form is closed and then disposed explicitly.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
            Dispose();
        }

        /// <summary>
        /// The module is chosen from the start of the file name, checked case-sensitively: "sctb"
        /// maps to tb, "scmb" to mb and "scdsp" to dsp. For example, "scmb_x.hex" selects the
        /// motherboard. Any other name throws, is reported, and nothing is sent. Three commands are
        /// built in a fixed order: upload the file bytes, upgrade, then either SetSystemInfo with
        /// eleven empty arguments or Reboot for the DSP.
        /// </summary>
        private void updateFirmwareToolStripMenuItem_Click(object sender, EventArgs e) {
            WarningFirmwareUpgrade wfu = new WarningFirmwareUpgrade();
            DialogResult result = wfu.ShowDialog();
            if (result == DialogResult.OK) {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                // The filter text is derived from the MPQ label. For example, "MPQ files" is
                // lowercased to "mpq files" and then becomes "Firmware files".
                string fileDesc = AppTextsCalrevel.MPQ_FILES.ToLower().Replace("mpq", "Firmware");
                openFileDialog1.Filter = fileDesc + " | *.hex;*.a90";
                DialogResult dr = openFileDialog1.ShowDialog();
                if (dr == DialogResult.OK) {
                    List<CommandData> commands = new List<CommandData>();
                    try {
                        byte[] fileData = new byte[0];
                        string moduleName = null;
                        string fileName = Path.GetFileName(openFileDialog1.FileName);
                        if (fileName.StartsWith("sctb")) {
                            moduleName = "tb";
                        }
                        else if (fileName.StartsWith("scmb")) {
                            moduleName = "mb";
                        }
                        else if (fileName.StartsWith("scdsp")) {
                            moduleName = "dsp";
                        }
                        else {
                            throw new Exception("Invalid file name");
                        }
                        // The whole file is read into one byte array. Its length is cast to int,
                        // which limits the file to what an int can index.
                        using (Stream openFilestream = openFileDialog1.OpenFile()) {
                            fileData = new byte[openFilestream.Length];
                            openFilestream.Read(fileData, 0, (int)openFilestream.Length);
                        }
                        CommandData c1 = new CommandData();
                        CommandData c2 = new CommandData();
                        CommandData c3 = new CommandData();
                        switch (moduleName) {
                            case "tb":
                                c1.Command = "UploadAvrFile";
                                c2.Command = "UpgradeTopAvr";
                                c3.Command = "SetSystemInfo";
                                c3.Arguments = new string[11];
                                break;
                            case "mb":
                                c1.Command = "UploadAvrFile";
                                c2.Command = "UpgradeMotherboard";
                                c3.Command = "SetSystemInfo";
                                c3.Arguments = new string[11];
                                break;
                            case "dsp":
                                c1.Command = "UploadDspFile";
                                c2.Command = "UpgradeDsp";
                                c3.Command = "Reboot";
                                break;
                        }
                        c1.CommandBytes = fileData;
                        commands.Add(c1);
                        commands.Add(c2);
                        commands.Add(c3);
                    }
                    catch (Exception ex) {
                        HandleException(ex);
                        return;
                    }
                    // The worker receives the list and runs it off the UI thread, while the
                    // progress window is opened here on the UI thread.
                    bgwUpdateFirmware.RunWorkerAsync(commands);
                    ShowUpdateFirmwareProgress(100);
                }
            }
        }

        /// <summary>
        /// On an error, the progress window is closed, the controller's updating is started again
        /// (DoWork stopped it) and the window returns to the connected state. On success, the user
        /// is told to erase all data, the progress window is closed and the meter is disconnected.
        /// </summary>
        private void bgwUpdateFirmware_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (e.Error != null) {
                HandleException(new Exception(AppTextsCalrevel.FIRMWARE_UPDATE_FAILED, e.Error));
                if (ufp != null) {
                    ufp.StopUpdateContinuous();
                    ufp.Close();
                    ufp.Dispose();
                }
                BoSC.State.CurrentCommandController.StartUpdate();
                SetConnectionState();
            }
            else {
                MessageBox.Show(AppTextsCalrevel.FIRMWARE_UPDATED + Environment.NewLine + AppTextsCalrevel.PLEASE_ERASE_ALL_DATA);
                if (ufp != null) {
                    ufp.StopUpdateContinuous();
                    ufp.Close();
                    ufp.Dispose();
                }
                Disconnect();
            }
        }

        /// <summary>
        /// This runs on the worker thread, with the chosen culture applied so the traced texts use
        /// the selected language. Commands run at indexes 0, 1 and 2 in the order the menu handler
        /// built them. The wait before the third command is 30 s for a DSP upgrade and 60 s for any
        /// other. An exception from any step ends the work and arrives as e.Error in the completion
        /// handler.
        /// </summary>
        private void bgwUpdateFirmware_DoWork(object sender, DoWorkEventArgs e) {
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = cultureInfoToUse;
            List<CommandData> commands = (List<CommandData>)e.Argument;
            DisableActions();
            BoSC.State.CurrentCommandController.StopUpdate();
            Trace.WriteLine(AppTextsCalrevel.UPLOADING_FILE, "I");
            BoSC.State.CurrentCommandController.RunCommandNoThread(commands[0]);
            Trace.WriteLine(AppTextsCalrevel.UPDATING_FIRMWARE, "I");
            BoSC.State.CurrentCommandController.RunCommandNoThread(commands[1]);
            string updateCommand = commands[1].Command;
            if (updateCommand.Equals("UpgradeDsp")) {
                Thread.Sleep(30000);
                Trace.WriteLine(AppTextsCalrevel.REBOOTING, "I");
            }
            else {
                Thread.Sleep(60000);
                Trace.WriteLine(AppTextsCalrevel.LOADING, "I");
            }
            BoSC.State.CurrentCommandController.RunCommandNoThread(commands[2]);
            
            Trace.WriteLine(AppTextsCalrevel.FIRMWARE_UPDATED, "I");
        }

        #endregion form events

        /// <summary>
        /// A new progress window is created on every call and stored in ufp, which the completion
        /// handler closes.
        /// </summary>
        private void ShowUpdateFirmwareProgress(int noOfSeconds)
        {
            ufp = new UpdateFirmwareProgress();
            ufp.Show(this);
            ufp.StartShowingUpdateContinuous();
        }

        /// <summary>
        /// Any failure starting the synchronize command is reported, and the button states are left
        /// unchanged.
        /// </summary>
        private void buttonSyncTime_Click(object sender, EventArgs e)
        {
            try
            {
                BoSC.State.CurrentCommandController.RunCommand("Synchronize");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Nothing happens unless the modal erase dialog returns OK. EraseRecordedData selects
        /// between erasing all data and erasing event data only. DisableActions runs first, and the
        /// 2 s sleep blocks the UI thread.
        /// </summary>
        private void buttonErase_Click(object sender, EventArgs e)
        {
            EraseForm eraseForm = new EraseForm();
            DialogResult result = eraseForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                DisableActions();
                try
                {
                    if (eraseForm.EraseRecordedData)
                    {
                        BoSC.State.CurrentCommandController.RunCommand("EraseAllData");
                    }
                    else
                    {
                        BoSC.State.CurrentCommandController.RunCommand("EraseEventData");
                    }
                    Thread.Sleep(2000);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
        }

        /// <summary>
        /// The same button opens the download options when connected and aborts a running download
        /// in ENABLE_ABORT_DOWNLOAD. In any other mode a click does nothing.
        /// </summary>
        private void buttonDownload_Click(object sender, EventArgs e)
        {

            if (guiMode == GuiModeType.CONNECTED)
            {
                OpenDwnld();
            }
            else if (guiMode == GuiModeType.ENABLE_ABORT_DOWNLOAD)
            {
                try
                {
                    if (BoSC.State.CurrentCommandController != null)
                    {
                        BoSC.State.CurrentCommandController.AbortDownload();
                    }
                    DisableActions();
                    Trace.WriteLine(AppTextsCalrevel.ABORTING + "...", "I");
                    // abortingDownload is set even when there is no controller to abort, and any
                    // exception in this block is swallowed.
                    abortingDownload = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The suggested name combines the meter serial number with a yyyy-MM-dd_HHmmss timestamp
        /// and the .mpq extension. The abort-download state is entered before the download starts,
        /// so the Download button already reads Abort. If starting fails, the error is reported and
        /// the window returns to the connected state.
        /// </summary>
        private void DownloadFile()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = AppTextsCalrevel.MPQ_FILES + "|*.mpq;*.mpq2|" + AppTextsCalrevel.ALL_FILES + "|*.*";
            saveFileDialog.FileName = String.Format("{0}_{1}.mpq", BoSC.State.CurrentCommandController.ConnectedMeter.SerialNumber, DateTime.Now.ToString("yyyy-MM-dd_HHmmss"));
            DialogResult result = saveFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                filePathDownload = saveFileDialog.FileName;
                try
                {
                    SetEnableAbortDownloadState();
                    openFileOnCompleteDownload = df.OpenFileOnCompletedDownload;
                    // The content flags and the time range all come from the options chosen in df.
                    BoSC.State.CurrentCommandController.RunDownloadCommand(saveFileDialog.FileName, df.AvgMinMax, df.Harm, df.Freq, false, df.Energy, df.StartTime, df.StopTime);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    SetConnectionState();
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Each click opens a new, non-modal system information window.
        /// </summary>
        private void xToolStripMenuItem_Click(object sender, EventArgs e) {
            SystemInfoForm sysinfo = new SystemInfoForm();
            sysinfo.Show();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e) {
            OpenAbout();
        }



    }
}
