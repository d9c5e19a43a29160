/*
 * Shows one labelled text box per caption and fills them from State.CurrentSystemInfo, using the
 * string array from Parser.ParseSystemInfo. The form subscribes to the static Main.SysInfoRead
 * event in its constructor and unsubscribes on close. That event may fire off the UI thread, so
 * the refresh is marshalled with BeginInvoke. Write parses the boxes back into a SystemInfo and
 * runs the write and the read-back on a background thread.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using BoSC;
using ZalraNo;
using ZalraNo.Connection;
using ZalraNo.Model;
using ZalraNo.Parsing;

namespace SC_Controller
{
    /// <summary>
    /// The connected meter's system info (BoSC.State.CurrentSystemInfo), one field a line in the
    /// order of Parser.ParseSystemInfo. Read asks the meter again; Main stores the answer and
    /// raises SysInfoRead, which refreshes the fields. Write sends the fields with SetSystemInfo
    /// after W_WRITE_SYSINFO_TO_UNIT and reads them back.
    /// </summary>
    public class SystemInfoForm : Form
    {
        /// <summary>
        /// Position is the shared contract: fields[i], values[i] in UpdateView and the parse order
        /// in GetSystemInfo all use the same index. Adding a caption means changing all three, and
        /// ParseSystemInfo must return at least captions.Length entries.
        /// </summary>
        private static readonly string[] captions =
        {
            AppTextsCalrevel.SERIAL_NUMBER, AppTextsCalrevel.MODEL, "MAC", "FPGA", "COM " + AppTextsCalrevel.SPEED,
            "USB " + AppTextsCalrevel.SPEED, "CL " + AppTextsCalrevel.SPEED, "RS-485 " + AppTextsCalrevel.SPEED,
            AppTextsCalrevel.IP_ADDRESS, "Subnet", "Gateway", AppTextsCalrevel.PORT_NUMBER, "Remote IP", "Remote " + AppTextsCalrevel.PORT_NUMBER
        };
        private readonly TextBox[] fields = new TextBox[captions.Length];
        private readonly Button btnRead = new Button(), btnWrite = new Button();

        public SystemInfoForm()
        {
            Text = "System info";
            Icon = Properties.Resources.CAIxralin;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // Each row takes 24 px, with 44 px more for the button row; with 14 captions the
            // height is 24*14+44 = 380.
            ClientSize = new Size(300, 24 * captions.Length + 44);

            for (int i = 0; i < captions.Length; i++)
            {
                Controls.Add(new Label { Text = captions[i], Location = new Point(8, 12 + 24 * i), Size = new Size(110, 16) });
                // The first two boxes, serial number and model, are read-only, but GetSystemInfo
                // still reads them, so they are sent back as last shown.
                fields[i] = new TextBox { Location = new Point(120, 9 + 24 * i), Width = 170, ReadOnly = i < 2 };
                Controls.Add(fields[i]);
            }
            // The buttons go just below the last row: 12+24*14 = 348.
            int y = 12 + 24 * captions.Length;
            btnRead.Text = "Read";
            btnRead.Location = new Point(134, y);
            btnRead.Click += delegate
            {
                try
                {
                    // Nothing is updated here; the boxes change only when Main stores the answer
                    // and raises SysInfoRead.
                    State.CurrentCommandController.RunCommand("GetSystemInfo");
                }
                catch (Exception ex)
                {
                    Utilities.Utilities.HandleException(ex);
                }
            };
            btnWrite.Text = "Write";
            btnWrite.Location = new Point(215, y);
            btnWrite.Click += Write_Click;
            Controls.Add(btnRead);
            Controls.Add(btnWrite);

            Main.SysInfoRead += Main_SysInfoRead;
            UpdateView();
        }

        private void Main_SysInfoRead(object sender, EventArgs e)
        {
            // Ignores an event that arrives after disposal, so it touches no controls of a
            // disposed form.
            if (IsDisposed)
                return;
            // WinForms controls may only be changed on the thread that created them; BeginInvoke
            // queues UpdateView there without blocking the thread that raised the event.
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateView));
            else
                UpdateView();
        }

        private void UpdateView()
        {
            SystemInfo si = State.CurrentSystemInfo;
            // With no info read yet, an array of nulls is used, and the ?? "" below turns each
            // entry into an empty box.
            string[] values = si == null ? new string[captions.Length] : Parser.ParseSystemInfo(si);
            for (int i = 0; i < fields.Length; i++)
                fields[i].Text = values[i] ?? "";
            btnRead.Enabled = State.CurrentCommandController != null;
            // Write needs a controller and info that has already been read.
            btnWrite.Enabled = btnRead.Enabled && si != null;
        }

        /// <summary>
        /// The system info in the fields; a field that does not parse throws a FormatException
        /// naming it.
        /// </summary>
        internal SystemInfo GetSystemInfo()
        {
            SystemInfo si = new SystemInfo();
            // i always holds the index of the box being parsed, because each ++i runs before that
            // box's read, so the catch can name its caption.
            int i = 0;
            try
            {
                si.SerialNumber = fields[i].Text.Trim();
                si.ModelName = fields[++i].Text.Trim();
                // Plain hex digits only: "0011AABBCCDD" gives 0x0011AABBCCDD, while
                // "00:11:AA:BB:CC:DD" or a "0x" prefix throws FormatException.
                si.MACAddress = ulong.Parse(fields[++i].Text.Trim(), NumberStyles.HexNumber);
                // A byte, so the value must be 0–255; "300" throws OverflowException, which is
                // reported as "FPGA: …".
                si.FPGA = byte.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
                si.ComBaudRate = int.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
                si.USBBaudRate = int.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
                si.CLBaudRate = int.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
                si.RS485BaudRate = int.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
                si.IP = IPAddress.Parse(fields[++i].Text.Trim());
                si.Subnet = IPAddress.Parse(fields[++i].Text.Trim());
                si.Gateway = IPAddress.Parse(fields[++i].Text.Trim());
                si.Port = int.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
                si.RemoteIP = IPAddress.Parse(fields[++i].Text.Trim());
                si.RemotePort = int.Parse(fields[++i].Text, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                // Both failure kinds become a FormatException prefixed with the caption, for
                // example "Gateway: …", and the original exception is kept as the inner exception.
                throw new FormatException(captions[i] + ": " + ex.Message, ex);
            }
            return si;
        }

        private void Write_Click(object sender, EventArgs e)
        {
            SystemInfo si;
            try
            {
                si = GetSystemInfo();
            }
            catch (FormatException ex)
            {
                // A parse error shows the message and sends nothing.
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (MessageBox.Show(this, AppTexts_SC.W_WRITE_SYSINFO_TO_UNIT, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                WriteSystemInfo(si);
        }

        /// <summary>
        /// Sends the system info on a worker and then asks the meter for it again; Main's
        /// GetSystemInfo result refreshes this form.
        /// </summary>
        internal void WriteSystemInfo(SystemInfo si)
        {
            // The controller is captured on the UI thread, so the worker uses it even if State
            // changes in the meantime.
            CommandController cc = State.CurrentCommandController;
            // The button stays disabled until the queued UpdateView enables it again.
            btnWrite.Enabled = false;
            Thread t = new Thread(() =>
            {
                try
                {
                    // The values are converted back to strings in the same format the view shows;
                    // RunCommandNoThread blocks this worker, not the UI.
                    cc.RunCommandNoThread("SetSystemInfo", Parser.ParseSystemInfo(si));
                    Trace.WriteLine("SetSystemInfo succeeded", "I");
                }
                catch (Exception ex)
                {
                    Utilities.Utilities.HandleException(new Exception("Command SetSystemInfo failed", ex));
                }
                finally
                {
                    // Write comes back on here too, not only when the read-back succeeds.
                    if (!IsDisposed)
                        BeginInvoke(new MethodInvoker(UpdateView));
                }
                // This runs whether the write succeeded or failed, because the catch above handles
                // the error and lets execution continue.
                cc.RunCommand("GetSystemInfo");
            });
            // A background thread does not keep the process alive after the last form closes.
            t.IsBackground = true;
            t.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The static event holds a reference to this form; removing the handler stops updates
            // to a closed form and lets it be collected.
            Main.SysInfoRead -= Main_SysInfoRead;
            base.OnFormClosed(e);
        }
    }
}
