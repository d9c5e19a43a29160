/*
 * Builds a fixed dialog in code with four data-type check boxes, all ticked, a start and a stop
 * picker and an open-file option. Their current states are exposed as read-only properties that
 * Main reads after OKbutton fires. Because the form hides instead of closing, the last choices are
 * kept between uses, except the stop time, which is reset whenever the form becomes visible.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// Chooses what to download and the time range. Main keeps one instance and shows it again,
    /// so closing only hides it. OK hides it and raises OKbutton; Main then asks for the file.
    /// </summary>
    public class DownloadForm : Form
    {
        /// <summary>
        /// Raised only by the OK button, after the form is hidden; Cancel and the close box raise
        /// nothing.
        /// </summary>
        public event EventHandler OKbutton;

        private CheckBox chkAvgMinMax = new CheckBox();
        private CheckBox chkHarm = new CheckBox();
        private CheckBox chkFreq = new CheckBox();
        private CheckBox chkEnergy = new CheckBox();
        private CheckBox chkOpenFile = new CheckBox();
        private DateTimePicker dtpStart = new DateTimePicker();
        private DateTimePicker dtpStop = new DateTimePicker();

        public bool OpenFileOnCompletedDownload { get { return chkOpenFile.Checked; } }
        public bool AvgMinMax { get { return chkAvgMinMax.Checked; } }
        public bool Harm { get { return chkHarm.Checked; } }
        public bool Freq { get { return chkFreq.Checked; } }
        public bool Energy { get { return chkEnergy.Checked; } }
        public DateTime StartTime { get { return dtpStart.Value; } }
        public DateTime StopTime { get { return dtpStop.Value; } }

        public DownloadForm()
        {
            Text = AppTextsCalrevel.DOWNLOAD;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(300, 250);

            int y = 12;
            // Each check box goes 24 pixels below the previous one from y 12, so the four sit at
            // 12, 36, 60 and 84, and y ends at 108.
            foreach (CheckBox c in new CheckBox[] { chkAvgMinMax, chkHarm, chkFreq, chkEnergy })
            {
                c.Location = new Point(12, y);
                c.Size = new Size(270, 20);
                c.Checked = true;
                Controls.Add(c);
                y += 24;
            }
            chkAvgMinMax.Text = "Avg/min/max";
            chkHarm.Text = AppTextsCalrevel.HARMONICS;
            chkFreq.Text = AppTextsCalrevel.FREQUENCY;
            chkEnergy.Text = AppTextsCalrevel.ENERGY;

            // The pickers follow 6 pixels lower, at 114 and 140, and the open-file box lands at
            // 170.
            y += 6;
            foreach (DateTimePicker d in new DateTimePicker[] { dtpStart, dtpStop })
            {
                Label l = new Label();
                // The loop tells the two pickers apart by reference to choose their labels.
                l.Text = d == dtpStart ? AppTextsCalrevel.DATA_FROM : AppTextsCalrevel.TO;
                l.Location = new Point(12, y + 3);
                l.Size = new Size(80, 15);
                d.Format = DateTimePickerFormat.Custom;
                d.CustomFormat = "yyyy-MM-dd HH:mm";
                d.Location = new Point(95, y);
                d.Size = new Size(190, 20);
                Controls.Add(l);
                Controls.Add(d);
                y += 26;
            }
            // The whole memory by default: from long ago to now.
            dtpStart.Value = DateTime.Now.AddYears(-1);
            // Set again in OnVisibleChanged each time the form is shown, while the start value
            // stays as the user left it.
            dtpStop.Value = DateTime.Now;

            chkOpenFile.Text = AppTexts_SC.OPEN_FILE_ON_COMPLETED_DOWNLOAD;
            chkOpenFile.Location = new Point(12, y + 4);
            chkOpenFile.Size = new Size(270, 20);
            Controls.Add(chkOpenFile);

            Button ok = new Button();
            ok.Text = AppTextsCalrevel.OK;
            // OK and Cancel use fixed positions at y 215 rather than the running y, which ends at
            // 166 after the pickers.
            ok.Location = new Point(130, 215);
            ok.Click += delegate
            {
                Hide();
                if (OKbutton != null)
                    OKbutton(this, EventArgs.Empty);
            };
            Button cancel = new Button();
            cancel.Text = AppTextsCalrevel.CANCEL;
            cancel.Location = new Point(212, 215);
            cancel.Click += delegate { Hide(); };
            Controls.Add(ok);
            Controls.Add(cancel);
        }

        /// <summary>
        /// The form is kept between downloads, so the range ends now each time it is shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
                dtpStop.Value = DateTime.Now;
            base.OnVisibleChanged(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close keeps the instance and its choices, so the window's close box
            // acts like Cancel.
            e.Cancel = true;
            Hide();
        }
    }
}
