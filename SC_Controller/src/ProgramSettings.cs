/*
 * A dialog that edits two user settings, useDb and dbServer, held in Properties.Settings.Default.
 * OnVisibleChanged copies the stored values into the controls each time the form is shown. OK
 * writes both values back and saves them before hiding. Cancel and the window's close box only
 * hide, so the stored values stay as they were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// Edits the program's own settings: whether meters are listed from the database, and its
    /// server. Main keeps one instance, so closing only hides it. The list uses the settings at
    /// its next refresh.
    /// </summary>
    public class ProgramSettings : Form
    {
        private CheckBox chkUseDb = new CheckBox();
        private TextBox txtServer = new TextBox();

        public ProgramSettings()
        {
            Text = AppTextsCalrevel.PROGRAM_SETTINGS;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(300, 110);

            chkUseDb.Text = AppTexts_SC.COLLECT_METERS_FROM_DB;
            chkUseDb.Location = new Point(12, 12);
            chkUseDb.Size = new Size(270, 20);
            Label l = new Label();
            l.Text = AppTexts_SC.SERVER_NAME;
            l.Location = new Point(12, 43);
            l.Size = new Size(90, 15);
            txtServer.Location = new Point(105, 40);
            txtServer.Size = new Size(180, 20);

            Button ok = new Button();
            ok.Text = AppTextsCalrevel.OK;
            ok.Location = new Point(130, 75);
            ok.Click += delegate
            {
                Properties.Settings.Default.useDb = chkUseDb.Checked;
                // Trimmed so that spaces typed around the server name are not stored.
                Properties.Settings.Default.dbServer = txtServer.Text.Trim();
                // Save writes the user-scoped values to the user's config file; without it the
                // change would last only until the process ends.
                Properties.Settings.Default.Save();
                Hide();
            };
            Button cancel = new Button();
            cancel.Text = AppTextsCalrevel.CANCEL;
            cancel.Location = new Point(212, 75);
            cancel.Click += delegate { Hide(); };
            Controls.AddRange(new Control[] { chkUseDb, l, txtServer, ok, cancel });
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible)
            {
                // The values are reloaded here rather than in the constructor, so edits dropped
                // with Cancel are replaced by the stored values the next time the form is shown.
                chkUseDb.Checked = Properties.Settings.Default.useDb;
                txtServer.Text = Properties.Settings.Default.dbServer;
            }
            base.OnVisibleChanged(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close keeps this instance and its controls alive for reuse; Hide then
            // makes it invisible, and OnVisibleChanged does nothing while Visible is false.
            e.Cancel = true;
            Hide();
        }
    }
}
