using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BoSC;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// The meter's configuration (BoSC.State.CurrentConfiguration), one row a key. Read asks the
    /// meter again; Main stores the answer and raises ConfigRead, which refreshes the list. Main
    /// keeps one instance, so closing only hides it.
    /// </summary>
    public class ConfigurationForm : Form
    {
        private ListView list = new ListView();
        private Button btnRead = new Button();

        public ConfigurationForm()
        {
            Text = AppTextsCalrevel.METER_SETTINGS;
            ClientSize = new Size(420, 480);

            list.View = View.Details;
            list.FullRowSelect = true;
            list.Columns.Add("", 120);
            list.Columns.Add("", 260);
            list.Location = new Point(8, 8);
            list.Size = new Size(404, 430);
            list.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnRead.Text = "Read";
            btnRead.Location = new Point(337, 448);
            btnRead.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRead.Click += delegate
            {
                try
                {
                    EnableActions(false);
                    State.CurrentCommandController.RunCommand("ReadConfig");
                }
                catch (Exception ex)
                {
                    Utilities.Utilities.HandleException(ex);
                }
            };
            Controls.Add(list);
            Controls.Add(btnRead);

            Main.ConfigRead += Main_ConfigRead;
        }

        /// <summary>
        /// Greys the meter actions while Main is busy or not connected.
        /// </summary>
        public void EnableActions(bool enable)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(EnableActions), enable);
                return;
            }
            btnRead.Enabled = enable;
        }

        /// <summary>
        /// Refreshes the view from the current configuration before the form is shown.
        /// </summary>
        public void EnableDisable()
        {
            EnableActions(State.CurrentCommandController != null && State.CurrentConfiguration != null);
            UpdateView();
        }

        private void Main_ConfigRead(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(EnableDisable));
            else
                EnableDisable();
        }

        private void UpdateView()
        {
            list.BeginUpdate();
            list.Items.Clear();
            if (State.CurrentConfiguration != null)
            {
                foreach (string key in State.CurrentConfiguration.Keys)
                {
                    object value = State.CurrentConfiguration[key];
                    list.Items.Add(new ListViewItem(new string[] { key, value == null ? "" : value.ToString() }));
                }
            }
            list.EndUpdate();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
