/*
 * A small fixed dialog with two radio buttons plus OK and Cancel. When it is shown with
 * ShowDialog, each button's DialogResult ends it with that result, and the caller then reads
 * EraseRecordedData.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// Asks what to erase in the meter: all recorded data, or the events only.
    /// </summary>
    public class EraseForm : Form
    {
        private RadioButton rbAll = new RadioButton();
        private RadioButton rbEvents = new RadioButton();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        /// <summary>
        /// True erases all recorded data, false the events only.
        /// </summary>
        public bool EraseRecordedData
        {
            get { return rbAll.Checked; }
        }

        public EraseForm()
        {
            Text = AppTextsCalrevel.ERASE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 110);

            rbAll.Text = "All recorded data";
            rbAll.Location = new Point(12, 12);
            rbAll.Size = new Size(230, 20);
            // Preselected, so pressing OK straight away leaves EraseRecordedData true.
            rbAll.Checked = true;
            rbEvents.Text = AppTextsCalrevel.EVENTS;
            rbEvents.Location = new Point(12, 38);
            rbEvents.Size = new Size(230, 20);

            btnOK.Text = AppTextsCalrevel.OK;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(90, 75);
            btnCancel.Text = AppTextsCalrevel.CANCEL;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(172, 75);

            // Both radio buttons have this form as their parent, which makes them one group:
            // checking one clears the other.
            Controls.AddRange(new Control[] { rbAll, rbEvents, btnOK, btnCancel });
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
