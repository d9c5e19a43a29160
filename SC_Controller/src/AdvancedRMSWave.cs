/*
 * A dialog for RMS and waveform recording settings. The constructor picks the window icon and sets
 * the captions. OK reads the controls into a new ParameterCollection, which callers get through
 * SubConfig. Closing only hides the form, so the same instance and its last collection stay
 * available.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using ZalraNo.Model.Event;
using SC_Controller.Utilities;
using System.Windows.Forms;

namespace SC_Controller
{
    public partial class AdvancedRMSWave : Form
    {
        /// <summary>
        /// OK and Reset replace this object rather than clearing it, so a reference taken from
        /// SubConfig earlier keeps the old values.
        /// </summary>
        private ParameterCollection subConfig = new ParameterCollection();
        public ParameterCollection SubConfig
        {
            get { return subConfig; }
        }

        public AdvancedRMSWave()
        {
            InitializeComponent();
            // The mode checks run in order and later ones win; with IPPMode set, the form has no
            // icon.
            Icon = Properties.Resources.Calrevel;
            if (Utilities.Utilities.CAMode)
            {
                Icon = Properties.Resources.CAIxralin;
            }
            if (Utilities.Utilities.IPPMode)
            {
                Icon = null;
            }
            this.Text = "Dravivio";
            groupBox1.Text = ZalraNo.AppTextsCalrevel.WAVEFORMS;
            lblRecWave.Text = ZalraNo.AppTextsCalrevel.RECORD_WAVEFORMS;
            lblRecRMS.Text = AppTexts_SC.RECORD_RMS;
            lblRMSPost.Text = ZalraNo.AppTextsCalrevel.POSTTRIG + " (s)";
            lblRMSPre.Text = ZalraNo.AppTextsCalrevel.PRETRIG + " (s)";
            lblWavePre.Text = ZalraNo.AppTextsCalrevel.PRETRIG + " (" + ZalraNo.AppTextsCalrevel.CYCLES.ToLower() + ")";
            lblWavePost.Text = ZalraNo.AppTextsCalrevel.POSTTRIG + " (" + ZalraNo.AppTextsCalrevel.CYCLES.ToLower() + ")";
            btnCancelConfig.Text = ZalraNo.AppTextsCalrevel.CANCEL;
            btnOKConfig.Text = ZalraNo.AppTextsCalrevel.OK;
        }

        private void UpdateViewFromConfig()
        {
            // Only the four top-level controls are walked: the two group boxes and the two
            // buttons.
            foreach (Control c in Controls)
            {
                Utilities.Utilities.UpdateControlAndChildren(new List<string>(), c);
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close and hiding keeps the form reusable. Cancel leaves subConfig as
            // it was.
            e.Cancel = true;
            Hide();
        }

        private void btnOKConfig_Click(object sender, EventArgs e)
        {
            // A fresh collection keeps values from an earlier OK from carrying over.
            subConfig = new ParameterCollection();
            foreach (Control c in Controls)
            {
                Utilities.Utilities.GetValuesControlAndChildren(subConfig, new List<string>(), c);
            }
            this.Close();
        }

        private void btnCancelConfig_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        internal void Reset()
        {
            subConfig = new ParameterCollection();
            UpdateViewFromConfig();
        }
    }
}
