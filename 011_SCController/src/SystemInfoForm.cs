using System;
using System.Drawing;
using System.Windows.Forms;
using BoSC;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// Shows the connected meter's system info (BoSC.State.CurrentSystemInfo). Read asks the meter
    /// again; Main stores the answer and raises SysInfoRead, which refreshes this view.
    /// </summary>
    public class SystemInfoForm : Form
    {
        private Label lblSerial = new Label();
        private Label lblModel = new Label();
        private Label lblAvr = new Label();
        private Button btnRead = new Button();

        public SystemInfoForm()
        {
            Text = "System info";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ClientSize = new Size(300, 125);

            int y = 12;
            foreach (var row in new[] { Tuple.Create(AppTextsCalrevel.SERIAL_NUMBER, lblSerial), Tuple.Create(AppTextsCalrevel.MODEL, lblModel), Tuple.Create("AVR", lblAvr) })
            {
                Label caption = new Label();
                caption.Text = row.Item1;
                caption.Location = new Point(12, y);
                caption.Size = new Size(100, 16);
                row.Item2.Location = new Point(115, y);
                row.Item2.Size = new Size(170, 16);
                row.Item2.BorderStyle = BorderStyle.FixedSingle;
                Controls.Add(caption);
                Controls.Add(row.Item2);
                y += 24;
            }
            btnRead.Text = "Read";
            btnRead.Location = new Point(210, 90);
            btnRead.Click += delegate
            {
                try
                {
                    State.CurrentCommandController.RunCommand("GetSystemInfo");
                }
                catch (Exception ex)
                {
                    Utilities.Utilities.HandleException(ex);
                }
            };
            Controls.Add(btnRead);

            Main.SysInfoRead += Main_SysInfoRead;
            UpdateView();
        }

        private void Main_SysInfoRead(object sender, EventArgs e)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateView));
            else
                UpdateView();
        }

        private void UpdateView()
        {
            var si = State.CurrentSystemInfo;
            lblSerial.Text = si == null ? "" : si.SerialNumber;
            lblModel.Text = si == null ? "" : si.ModelName;
            lblAvr.Text = si == null ? "" : si.AvrVersion;
            btnRead.Enabled = State.CurrentCommandController != null && si != null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Main.SysInfoRead -= Main_SysInfoRead;
            base.OnFormClosed(e);
        }
    }
}
