/*
 * Builds a settings dialog in code: each group box is appended to a top-down flow panel and grows
 * by one row at a time, and each input control carries its configuration key in Tag. EnableDisable
 * greys the controls whose key is absent and refreshes their values from the current
 * configuration. GetConfiguration lays the edited values, the advanced sub-configuration and the
 * report norm over the current configuration. Write_Click checks for read failures and asks for
 * confirmation before WriteConfig runs on a background thread. While it runs, the writing flag
 * keeps the meter buttons disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BoSC;
using SC_Controller.Utilities;
using SC_Controller.ViewObjects;
using ZalraNo;
using ZalraNo.Connection;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;

namespace SC_Controller
{
    /// <summary>
    /// The meter's configuration (BoSC.State.CurrentConfiguration) in controls tagged with their
    /// configuration keys, filled and read back by Utilities.UpdateControlAndChildren and
    /// GetValuesControlAndChildren. Read asks the meter again; Main stores the answer and raises
    /// ConfigRead, which refreshes the controls. Write sends the edited configuration, with the
    /// chosen report norm applied over it, and reads it back. Main keeps one instance, so closing
    /// only hides it.
    /// </summary>
    public class ConfigurationForm : Form
    {
        /// <summary>The storage intervals: a change erases the recorded data in the unit.</summary>
        internal static readonly string[] StorageIntervalTags = { "B6", "B8", "B9", "C0", "C1", "BI", "DM" };

        /// <summary>
        /// Tagged C8 like the other keyed controls, but its items are ViewReportNorm objects
        /// rebuilt in EnableDisable, and GetConfiguration applies the selected norm separately
        /// through GetValuesReport.
        /// </summary>
        private readonly ComboBox cbNorm = new ComboBox { Tag = "C8", DropDownStyle = ComboBoxStyle.DropDownList, Width = 170 };
        /// <summary>
        /// Shown without blocking from the "..." button. Its SubConfig entries override the form's
        /// own values in GetConfiguration, and Reset runs on every refresh that has a
        /// configuration.
        /// </summary>
        private readonly AdvancedRMSWave advanced = new AdvancedRMSWave();
        private readonly Button btnRead = new Button(), btnWrite = new Button(), btnResetEnergy = new Button(), btnAdvanced = new Button();
        /// <summary>
        /// Group boxes land here in creation order, top to bottom, and wrap into further columns
        /// when the panel's height runs out.
        /// </summary>
        private readonly FlowLayoutPanel columns = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
        /// <summary>
        /// Set for the whole write. While it is true, EnableActions keeps Read, Write and Reset
        /// energy disabled even when asked to enable them.
        /// </summary>
        private bool writing;

        public ConfigurationForm()
        {
            Text = AppTextsCalrevel.METER_SETTINGS;
            Icon = Properties.Resources.CAIxralin;
            ClientSize = new Size(720, 470);

            GroupBox g = Group(AppTextsCalrevel.GENERAL);
            Row(g, AppTextsCalrevel.UNIT_NAME, new TextBox { Tag = "AH", Width = 170 });
            Row(g, AppTextsCalrevel.NOMINAL_VOLTAGE + " (V)", Numeric("B3"));
            Row(g, AppTextsCalrevel.REPORT + " / " + AppTextsCalrevel.NORM, cbNorm);
            Row(g, AppTextsCalrevel.PT_CONSTANTS, Numeric("E0"), Numeric("E1"), Numeric("E2"));
            Row(g, AppTextsCalrevel.CT_CONSTANTS, Numeric("E3"), Numeric("E4"), Numeric("E5"), Numeric("E6"));

            g = Group(AppTextsCalrevel.STORAGE_INTERVALS + " (" + AppTextsCalrevel.SECONDS.ToLower() + ")");
            string[] intervalNames = { AppTextsCalrevel.VOLTAGE, AppTextsCalrevel.UNBALANCE, AppTextsCalrevel.HARMONICS, "Pst", "Plt", AppTextsCalrevel.ENERGY, AppTextsCalrevel.POWER };
            // intervalNames[i] pairs with StorageIntervalTags[i], so both arrays must keep the
            // same length and order; 86400 seconds is one day.
            for (int i = 0; i < StorageIntervalTags.Length; i++)
                Row(g, intervalNames[i], UpDown(StorageIntervalTags[i], 0, 86400));

            g = Group(AppTextsCalrevel.SAGS + " / " + AppTextsCalrevel.SWELLS);
            // UpDown's second argument is the number of decimal places and the third is the
            // maximum; the minimum stays at NumericUpDown's default of 0.
            Row(g, AppTextsCalrevel.SAG_VOLTAGE_LIMIT + " (%)", UpDown("A1", 2, 100));
            Row(g, AppTextsCalrevel.SWELL_VOLTAGE_LIMIT + " (%)", UpDown("A2", 2, 1000));
            Row(g, AppTextsCalrevel.HYSTERESIS + " (%)", UpDown("C6", 2, 100));
            Row(g, AppTextsCalrevel.PRETRIG + " (s)", UpDown("C4", 2, 1000));
            Row(g, AppTextsCalrevel.POSTTRIG + " (s)", UpDown("C5", 2, 1000));
            Row(g, AppTextsCalrevel.SLIDING_REFERENCE, new CheckBox { Tag = "A3" });
            Row(g, AppTextsCalrevel.RECORD_WAVEFORMS, new CheckBox { Tag = "B5" });
            Row(g, AppTextsCalrevel.PRETRIG + " (" + AppTextsCalrevel.CYCLES.ToLower() + ")", UpDown("BF", 0, 1000));
            Row(g, AppTextsCalrevel.POSTTRIG + " (" + AppTextsCalrevel.CYCLES.ToLower() + ")", UpDown("BG", 0, 1000));

            g = Group(AppTextsCalrevel.ENERGY);
            Row(g, AppTexts_SC.LIMIT_VAL_ENERGY_REG, Numeric("VD"));
            Row(g, "", Caption(btnResetEnergy, AppTexts_SC.RESET_ENERGY, ResetEnergy_Click));

            g = Group(AppTextsCalrevel.EVENTS);
            // The button shows the single AdvancedRMSWave instance owned by this form and brings
            // it to the front if it is already open.
            Row(g, AppTexts_SC.ENABLE_DIGITAL_TRIG, new CheckBox { Tag = "VF" }, Caption(btnAdvanced, "...", delegate { advanced.Show(this); advanced.BringToFront(); }));
            Row(g, AppTexts_SC.ENABLE_PROTROL_TRIG, new CheckBox { Tag = "VO" });

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            Button close = Caption(new Button(), AppTextsCalrevel.CANCEL, delegate { Hide(); });
            // A right-to-left flow puts the first control at the right edge, so the buttons read
            // Read, Write, Cancel from left to right.
            buttons.Controls.AddRange(new Control[] { close, Caption(btnWrite, "Write", Write_Click), Caption(btnRead, "Read", Read_Click) });
            // Docking is laid out starting from the control added last. The bottom button strip
            // therefore claims its space first, and the Fill panel takes only what remains.
            Controls.Add(columns);
            Controls.Add(buttons);

            // Subscribes to a static event, so this handler stays attached to Main for as long as
            // Main keeps it; Main_ConfigRead checks IsDisposed for that reason.
            Main.ConfigRead += Main_ConfigRead;
        }

        #region layout
        /// <summary>
        /// Starts at height 22 so the first Row sits just below the caption; each Row then adds 26.
        /// </summary>
        private GroupBox Group(string caption)
        {
            GroupBox g = new GroupBox { Text = caption, Width = 350, Height = 22 };
            columns.Controls.Add(g);
            return g;
        }

        /// <summary>A caption and its controls on the next line of the group.</summary>
        private static void Row(GroupBox g, string caption, params Control[] controls)
        {
            // The row's top comes from the group's current height. The first row of a new group
            // (height 22) sits at y 18; the second sits at 44, after the height has grown to 48.
            int y = g.Height - 4;
            g.Controls.Add(new Label { Text = caption, Location = new Point(8, y + 3), Size = new Size(150, 17), AutoEllipsis = true });
            int x = 160;
            foreach (Control c in controls)
            {
                // Controls are placed left to right from x 160 with 4 pixels between them; three
                // Numeric boxes of width 40 start at 160, 204 and 248.
                c.Location = new Point(x, y);
                // Narrowed to the box alone, so a following control sits right beside it, as the
                // "..." button does in the digital trigger row.
                if (c is CheckBox)
                    c.Width = 20;
                x += c.Width + 4;
                g.Controls.Add(c);
            }
            // Grows the group by one row, which also moves the next row's y down by 26.
            g.Height += 26;
        }

        private static NumericTextBox Numeric(string tag)
        {
            return new NumericTextBox { Tag = tag, Width = 40 };
        }

        private static NumericUpDown UpDown(string tag, int decimals, int max)
        {
            return new NumericUpDown { Tag = tag, Width = 80, DecimalPlaces = decimals, Maximum = max };
        }

        private static Button Caption(Button b, string text, EventHandler click)
        {
            b.Text = text;
            b.AutoSize = true;
            b.Click += click;
            return b;
        }
        #endregion

        /// <summary>
        /// Greys the meter actions while Main is busy or not connected.
        /// </summary>
        public void EnableActions(bool enable)
        {
            // May be called from the write worker thread, so the call is posted to the UI thread
            // and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(EnableActions), enable);
                return;
            }
            // The argument can only be narrowed here. With no command controller, or while
            // writing, all three buttons stay disabled, and Write also needs a configuration to
            // start from.
            enable &= State.CurrentCommandController != null && !writing;
            btnRead.Enabled = enable;
            btnResetEnergy.Enabled = enable;
            btnWrite.Enabled = enable && State.CurrentConfiguration != null;
        }

        /// <summary>
        /// Fills the controls from the current configuration before the form is shown: the norm
        /// combo from the report norms, the controls whose key the meter does not have (all of
        /// them when no meter is connected) greyed, so they are neither shown nor written. Keys that fail to show are reported.
        /// </summary>
        public void EnableDisable()
        {
            cbNorm.Items.Clear();
            // Clearing first avoids duplicate items when the form is refreshed again, and sorting
            // by name keeps the same order each time.
            foreach (string norm in State.ReportNorms.Keys.OrderBy(n => n))
                cbNorm.Items.Add(new ViewReportNorm(norm));

            List<string> failedTags = new List<string>();
            ParameterCollection config = State.CurrentConfiguration;
            // With no configuration, every tagged control is disabled, cbNorm included.
            foreach (Control c in TaggedControls(this))
                c.Enabled = config != null && config.ContainsKey((string)c.Tag);
            if (config != null)
            {
                // Runs only with a configuration; otherwise the controls keep their last values
                // but are disabled.
                foreach (Control c in Controls)
                    Utilities.Utilities.UpdateControlAndChildren(failedTags, c);
                advanced.Reset();
            }
            btnAdvanced.Enabled = config != null;
            EnableActions(true);

            if (failedTags.Count > 0)
            {
                foreach (string failed in failedTags)
                    Trace.WriteLine(AppTextsCalrevel.FAILED + ": " + failed.TrimEnd(), "W");
                // An entry starting with C8 belongs to the norm combo, so a failed norm adds one
                // extra warning after the list.
                if (failedTags.Any(t => t.StartsWith("C8")))
                    Trace.WriteLine(AppTexts_SC.W_NORM_NOT_RECOGNIZED, "W");
            }
        }

        /// <summary>
        /// Walks the control tree depth first, yielding a tagged control before its children.
        /// Containers without a string Tag, such as the group boxes, are searched but not yielded.
        /// </summary>
        private static IEnumerable<Control> TaggedControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c.Tag is string)
                    yield return c;
                foreach (Control child in TaggedControls(c))
                    yield return child;
            }
        }

        /// <summary>
        /// The configuration to write: the current one with the form's values, the advanced
        /// settings and then the chosen report norm over it. Values that cannot be read are
        /// listed in failedTags.
        /// </summary>
        internal ParameterCollection GetConfiguration(List<string> failedTags)
        {
            // Advanced values are written into edited after the control values, so they win over a
            // control with the same key.
            ParameterCollection edited = new ParameterCollection();
            foreach (Control c in Controls)
                Utilities.Utilities.GetValuesControlAndChildren(edited, failedTags, c);
            foreach (string tag in advanced.SubConfig.Keys)
                edited[tag] = advanced.SubConfig[tag];

            // Starts from the current configuration, so keys the form has no control for are still
            // written; edited values then replace those with the same key.
            ParameterCollection config = new ParameterCollection(State.CurrentConfiguration);
            foreach (KeyValuePair<string, object> kv in edited)
                config[kv.Key] = kv.Value;
            ViewReportNorm norm = cbNorm.SelectedItem as ViewReportNorm;
            // A disabled combo means the configuration has no C8 key, so no norm is applied. A
            // norm failure ends with a line break so that the entries join into separate lines in
            // Write_Click's message.
            if (norm != null && cbNorm.Enabled)
            {
                try
                {
                    Utilities.Utilities.GetValuesReport(config, norm.NormNameInternal);
                }
                catch (Exception ex)
                {
                    failedTags.Add("C8 " + ex.Message + Environment.NewLine);
                }
            }
            return config;
        }

        /// <summary>True when config changes one of the storage intervals of the current configuration.</summary>
        internal static bool ChangesStorageIntervals(ParameterCollection config)
        {
            foreach (string tag in StorageIntervalTags)
            {
                // A null value on either side is skipped rather than counted as a change.
                object now = State.CurrentConfiguration[tag], then = config[tag];
                if (now == null || then == null)
                    continue;
                // Values are scaled by 60 and rounded before comparing. 1.0 and 1.005 both give 60
                // and count as equal, while 1.0 and 1.01 give 60 and 61 (60.6 rounds up) and count
                // as a change.
                if (Math.Round(Convert.ToDouble(now) * 60) != Math.Round(Convert.ToDouble(then) * 60))
                    return true;
            }
            return false;
        }

        private bool Ask(string text)
        {
            return MessageBox.Show(this, text, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

        /// <summary>
        /// Any read failure stops the write before any question is asked. A storage interval change
        /// needs its own OK before the general write confirmation.
        /// </summary>
        private void Write_Click(object sender, EventArgs e)
        {
            List<string> failedTags = new List<string>();
            ParameterCollection config = GetConfiguration(failedTags);
            if (failedTags.Count > 0)
            {
                MessageBox.Show(this, AppTextsCalrevel.FAILED + ":" + Environment.NewLine + string.Concat(failedTags), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Only informs the user; the write still continues.
            if ("USER_DEFINED".Equals(config.ReportNormName))
                MessageBox.Show(this, AppTexts_SC.W_NO_REPORT, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            if (ChangesStorageIntervals(config) && !Ask(AppTexts_SC.W_CHANGE_STORAGE_INTERVALS))
                return;
            if (Ask(AppTexts_SC.W_WRITE_CONFIG_TO_UNIT))
                WriteConfig(config);
        }

        /// <summary>
        /// Sends the configuration on a worker and then asks the meter for it again; Main's
        /// ReadConfig result refreshes this form.
        /// </summary>
        internal void WriteConfig(ParameterCollection config)
        {
            // Captured now, so the worker keeps using this controller even if
            // State.CurrentCommandController changes meanwhile.
            CommandController cc = State.CurrentCommandController;
            writing = true;
            EnableActions(false);
            // The bytes are built on the UI thread before the worker starts, so later edits in the
            // form do not change what is sent.
            byte[] text = Parser.ParseParameters(config);
            Thread t = new Thread(() =>
            {
                try
                {
                    // Runs synchronously on this worker, so ReadConfig is requested only after the
                    // write has returned without an exception.
                    cc.RunCommandNoThread(new CommandData { Command = "WriteConfig", CommandBytes = text });
                    Trace.WriteLine("WriteConfig succeeded", "I");
                    cc.RunCommand("ReadConfig");
                }
                catch (Exception ex)
                {
                    Utilities.Utilities.HandleException(new Exception("Command WriteConfig failed", ex));
                }
                finally
                {
                    // Cleared in finally so a failed write does not leave the buttons greyed;
                    // EnableActions then posts itself to the UI thread.
                    writing = false;
                    EnableActions(true);
                }
            });
            // A background thread does not keep the process alive if the program exits during the
            // write.
            t.IsBackground = true;
            t.Start();
        }

        private void Read_Click(object sender, EventArgs e)
        {
            try
            {
                State.CurrentCommandController.RunCommand("ReadConfig");
            }
            catch (Exception ex)
            {
                Utilities.Utilities.HandleException(ex);
            }
        }

        private void ResetEnergy_Click(object sender, EventArgs e)
        {
            // Nothing is sent unless the user confirms with OK.
            if (!Ask(AppTexts_SC.W_RESET_ENERGY))
                return;
            try
            {
                State.CurrentCommandController.RunCommand("ResetEnergy");
            }
            catch (Exception ex)
            {
                Utilities.Utilities.HandleException(ex);
            }
        }

        private void Main_ConfigRead(object sender, EventArgs e)
        {
            // Main's static event can still reach a disposed form, so such late calls are ignored.
            if (IsDisposed)
                return;
            // ConfigRead may be raised off the UI thread; BeginInvoke queues the refresh there
            // without waiting for it.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(EnableDisable));
            else
                EnableDisable();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling and hiding keeps this instance, its control values and the advanced form
            // for the next Show.
            e.Cancel = true;
            Hide();
        }
    }
}
