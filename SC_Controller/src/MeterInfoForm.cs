/*
 * A dialog that edits one MeterInfoModel in place. The constructor adds COM port entries, an icon
 * and localized captions, then UpdateView copies the meter's fields into the controls. The
 * connection type is shown as a tab choice plus the GPRS and Modem checkboxes. On OK, CheckInput
 * validates the selected tab, and only if it passes does UpdateData write the fields back to the
 * same object and close with DialogResult.OK; Cancel closes without writing.
 */
using System;
using System.Windows.Forms;
using ZalraNo;
using ZalraNo.Model;

namespace SC_Controller
{
    /// <summary>
    /// Meter settings window. User enters serial number and connection settings.
    /// </summary>
    public partial class MeterInfoForm : Form
    {
        /// <summary>
        /// This is the object the caller passed in, and UpdateData changes its fields directly, so
        /// the caller sees the edits through its own reference or through Meter.
        /// </summary>
        private MeterInfoModel meter;
        public MeterInfoModel Meter
        {
            get { return meter; }
            set { meter = value; }
        }

        /// <summary>
        /// Meter settings form for the given meter.
        /// </summary>
        public MeterInfoForm(MeterInfoModel mim)
        {
            meter = mim;
            InitializeComponent();
            for (int i = 1; i < 31; i++)
            {
                cmbComPortModem.Items.Add("COM" + i);
            }
            Icon = Properties.Resources.Calrevel;
            if (Utilities.Utilities.CAMode)
            {
                Icon = Properties.Resources.CAIxralin;
            }

            // IPPMode is checked after CAMode, so it wins and leaves the form with no icon even
            // when both are set.
            if (Utilities.Utilities.IPPMode)
            {
                Icon = null;
            }

            tabPageModem.Text = ZalraNo.AppTextsCalrevel.SERIAL + "/" + ZalraNo.AppTextsCalrevel.MODEM.ToLower();
            lblIp.Text = ZalraNo.AppTextsCalrevel.IP_ADDRESS;
            lblPort.Text = ZalraNo.AppTextsCalrevel.PORT_NUMBER;
            lblPhone.Text = ZalraNo.AppTextsCalrevel.PHONE_NUMBER;
            lblSpeedModem.Text = ZalraNo.AppTextsCalrevel.SPEED;
            lblCOMModem.Text = ZalraNo.AppTextsCalrevel.COM_PORT;
            chkModem.Text = ZalraNo.AppTextsCalrevel.MODEM;
            this.Text = ZalraNo.AppTextsCalrevel.METER_SETTINGS;
            btnOKConfig.Text = ZalraNo.AppTextsCalrevel.OK;
            btnCancelConfig.Text = ZalraNo.AppTextsCalrevel.CANCEL;
            UpdateView();
        }
        #region Helper methods

        private void UpdateView()
        {
            try
            {
                // Any ConnType other than TCP_SOCKET or GPRS, such as SERIAL or MODEM, opens the
                // serial/modem tab.
                tabControlConnect.SelectedTab = (meter.ConnType == "TCP_SOCKET" || meter.ConnType == "GPRS") ? tabPageIp : tabPageModem;
                chkGPRS.Checked = (meter.ConnType == "GPRS");
                chkModem.Checked = (meter.ConnType == "MODEM");
                // Set directly because assigning Checked raises CheckedChanged only when the value
                // changes, so an already unchecked box would not update the phone field.
                txtPhone.Enabled = chkModem.Checked;
                txtIp.Text = meter.IpAddress;
                txtIpPort.Text = meter.IpPort;
                txtPhone.Text = meter.PhoneNumber;
                // ComPort is stored without the prefix: "3" shows as "COM3", and UpdateData strips
                // it back to "3".
                cmbComPortModem.Text = "COM" + meter.ComPort;
                // This selects the list entry whose string equals Speed, such as "9600", one of
                // the designer's rates.
                cmbSpeedModem.SelectedItem = meter.Speed;
                txtSerial.Text = meter.SerialNumber;
            }
            catch
            {
                throw;
            }
        }

        private void UpdateData()
        {
            try
            {
                // Starts at TCP_SOCKET and lets later checks override: the GPRS box gives GPRS,
                // and the serial/modem tab overrides both with MODEM or SERIAL.
                meter.ConnType = "TCP_SOCKET";
                if (chkGPRS.Checked)
                {
                    meter.ConnType = "GPRS";
                }
                if (tabControlConnect.SelectedTab == tabPageModem)
                {
                    meter.ConnType = (chkModem.Checked ? "MODEM" : "SERIAL");
                }
                meter.SerialNumber = txtSerial.Text;
                // Only the fields of the visible tab are written, so the other transport's values
                // stay as they were in the model.
                if (tabControlConnect.SelectedTab == tabPageIp)
                {
                    meter.IpAddress = txtIp.Text;
                    meter.IpPort = txtIpPort.Text;
                }
                else
                {
                    meter.ComPort = cmbComPortModem.Text.Replace("COM", "");
                    meter.Speed = (string)cmbSpeedModem.SelectedItem;
                    meter.PhoneNumber = txtPhone.Text;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// cFault and message are moved to each field just before its parse, so whichever parse
        /// throws, the catch warns about that field; for example, port "80a" selects the port box.
        /// </summary>
        private bool CheckInput()
        {
            bool success = false;
            Control cFault = txtSerial;
            string message = "Serial must be 10 digits";
            try
            {
                // The serial must be exactly 10 characters and parse as a long, e.g. "0012345678".
                if (txtSerial.Text.Length != 10)
                {
                    throw new Exception();
                }
                long.Parse(txtSerial.Text);
                if (tabControlConnect.SelectedTab == tabPageIp)
                {
                    cFault = txtIp;
                    message = AppTextsCalrevel.IP_ADDRESS;

                    cFault = txtIpPort;
                    message = AppTextsCalrevel.PORT_NUMBER;
                    int.Parse(txtIpPort.Text);
                }
                else
                {
                    cFault = cmbComPortModem;
                    message = AppTextsCalrevel.COM_PORT;
                    int.Parse(cmbComPortModem.Text.Replace("COM", ""));
                    cFault = cmbSpeedModem;
                    message = AppTextsCalrevel.SPEED;
                    // With no speed chosen, SelectedItem is null, so int.Parse throws and the
                    // speed warning is shown.
                    int.Parse((string)cmbSpeedModem.SelectedItem);
                    cFault = txtPhone;
                    message = AppTextsCalrevel.PHONE_NUMBER;
                    if (chkModem.Checked)
                    {
                        long.Parse(txtPhone.Text);
                    }
                }
                success = true;
            }
            catch
            {
                Warn(cFault, message);
            }
            return success;
        }
        private void Warn(Control c, string message)
        {
            // Focus moves to the failing control before the blocking message box opens.
            c.Select();
            MessageBox.Show(AppTextsCalrevel.ERROR + ": " + message);
        }
        #endregion

        #region Eventhandlers

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            txtPhone.Enabled = chkModem.Checked;
        }

        private void btnCancelConfig_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOKConfig_Click(object sender, EventArgs e)
        {
            // Validation runs before UpdateData, so rejected input leaves the meter untouched and
            // the dialog open.
            if (CheckInput())
            {
                UpdateData();
                // Set before Close so that ShowDialog returns OK; Cancel gets DialogResult.Cancel
                // from the designer.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void chkModem_CheckedChanged(object sender, EventArgs e)
        {
            txtPhone.Enabled = chkModem.Checked;
        }

        #endregion
    }
}
