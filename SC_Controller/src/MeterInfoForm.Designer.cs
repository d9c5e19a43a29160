namespace SC_Controller
{
    partial class MeterInfoForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSerial = new System.Windows.Forms.TextBox();
            this.lblSerial = new System.Windows.Forms.Label();
            this.tabControlConnect = new System.Windows.Forms.TabControl();
            this.tabPageIp = new System.Windows.Forms.TabPage();
            this.chkGPRS = new System.Windows.Forms.CheckBox();
            this.txtIp = new System.Windows.Forms.TextBox();
            this.txtIpPort = new System.Windows.Forms.TextBox();
            this.lblIp = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.tabPageModem = new System.Windows.Forms.TabPage();
            this.chkModem = new System.Windows.Forms.CheckBox();
            this.lblCOMModem = new System.Windows.Forms.Label();
            this.cmbComPortModem = new System.Windows.Forms.ComboBox();
            this.cmbSpeedModem = new System.Windows.Forms.ComboBox();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.lblPhone = new System.Windows.Forms.Label();
            this.lblSpeedModem = new System.Windows.Forms.Label();
            this.btnCancelConfig = new System.Windows.Forms.Button();
            this.btnOKConfig = new System.Windows.Forms.Button();
            this.tabControlConnect.SuspendLayout();
            this.tabPageIp.SuspendLayout();
            this.tabPageModem.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtSerial
            // 
            this.txtSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSerial.Location = new System.Drawing.Point(40, 11);
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.Size = new System.Drawing.Size(100, 22);
            this.txtSerial.TabIndex = 9;
            // 
            // lblSerial
            // 
            this.lblSerial.AutoSize = true;
            this.lblSerial.Location = new System.Drawing.Point(12, 16);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Size = new System.Drawing.Size(27, 13);
            this.lblSerial.TabIndex = 10;
            this.lblSerial.Text = "S/N";
            // 
            // tabControlConnect
            // 
            this.tabControlConnect.Controls.Add(this.tabPageIp);
            this.tabControlConnect.Controls.Add(this.tabPageModem);
            this.tabControlConnect.Location = new System.Drawing.Point(1, 48);
            this.tabControlConnect.Name = "tabControlConnect";
            this.tabControlConnect.SelectedIndex = 0;
            this.tabControlConnect.Size = new System.Drawing.Size(186, 192);
            this.tabControlConnect.TabIndex = 8;
            // 
            // tabPageIp
            // 
            this.tabPageIp.Controls.Add(this.chkGPRS);
            this.tabPageIp.Controls.Add(this.txtIp);
            this.tabPageIp.Controls.Add(this.txtIpPort);
            this.tabPageIp.Controls.Add(this.lblIp);
            this.tabPageIp.Controls.Add(this.lblPort);
            this.tabPageIp.Location = new System.Drawing.Point(4, 22);
            this.tabPageIp.Name = "tabPageIp";
            this.tabPageIp.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageIp.Size = new System.Drawing.Size(178, 166);
            this.tabPageIp.TabIndex = 1;
            this.tabPageIp.Text = "TCP/IP";
            this.tabPageIp.UseVisualStyleBackColor = true;
            // 
            // chkGPRS
            // 
            this.chkGPRS.AutoSize = true;
            this.chkGPRS.Location = new System.Drawing.Point(35, 126);
            this.chkGPRS.Name = "chkGPRS";
            this.chkGPRS.Size = new System.Drawing.Size(56, 17);
            this.chkGPRS.TabIndex = 6;
            this.chkGPRS.Text = "GPRS";
            this.chkGPRS.UseVisualStyleBackColor = true;
            // 
            // txtIp
            // 
            this.txtIp.Location = new System.Drawing.Point(35, 48);
            this.txtIp.Name = "txtIp";
            this.txtIp.Size = new System.Drawing.Size(100, 20);
            this.txtIp.TabIndex = 2;
            // 
            // txtIpPort
            // 
            this.txtIpPort.Location = new System.Drawing.Point(35, 87);
            this.txtIpPort.Name = "txtIpPort";
            this.txtIpPort.Size = new System.Drawing.Size(100, 20);
            this.txtIpPort.TabIndex = 3;
            // 
            // lblIp
            // 
            this.lblIp.AutoSize = true;
            this.lblIp.Location = new System.Drawing.Point(32, 32);
            this.lblIp.Name = "lblIp";
            this.lblIp.Size = new System.Drawing.Size(16, 13);
            this.lblIp.TabIndex = 5;
            this.lblIp.Text = "Ip";
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(32, 71);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(37, 13);
            this.lblPort.TabIndex = 4;
            this.lblPort.Text = "Ip-port";
            // 
            // tabPageModem
            // 
            this.tabPageModem.Controls.Add(this.chkModem);
            this.tabPageModem.Controls.Add(this.lblCOMModem);
            this.tabPageModem.Controls.Add(this.cmbComPortModem);
            this.tabPageModem.Controls.Add(this.cmbSpeedModem);
            this.tabPageModem.Controls.Add(this.txtPhone);
            this.tabPageModem.Controls.Add(this.lblPhone);
            this.tabPageModem.Controls.Add(this.lblSpeedModem);
            this.tabPageModem.Location = new System.Drawing.Point(4, 22);
            this.tabPageModem.Name = "tabPageModem";
            this.tabPageModem.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageModem.Size = new System.Drawing.Size(178, 166);
            this.tabPageModem.TabIndex = 2;
            this.tabPageModem.Text = "Serial/Modem";
            this.tabPageModem.UseVisualStyleBackColor = true;
            // 
            // chkModem
            // 
            this.chkModem.AutoSize = true;
            this.chkModem.Location = new System.Drawing.Point(16, 105);
            this.chkModem.Name = "chkModem";
            this.chkModem.Size = new System.Drawing.Size(61, 17);
            this.chkModem.TabIndex = 5;
            this.chkModem.Text = "Modem";
            this.chkModem.UseVisualStyleBackColor = true;
            this.chkModem.CheckedChanged += new System.EventHandler(this.chkModem_CheckedChanged);
            // 
            // lblCOMModem
            // 
            this.lblCOMModem.AutoSize = true;
            this.lblCOMModem.Location = new System.Drawing.Point(33, 7);
            this.lblCOMModem.Name = "lblCOMModem";
            this.lblCOMModem.Size = new System.Drawing.Size(52, 13);
            this.lblCOMModem.TabIndex = 10;
            this.lblCOMModem.Text = "COM port";
            // 
            // cmbComPortModem
            // 
            this.cmbComPortModem.FormattingEnabled = true;
            this.cmbComPortModem.Location = new System.Drawing.Point(35, 24);
            this.cmbComPortModem.Name = "cmbComPortModem";
            this.cmbComPortModem.Size = new System.Drawing.Size(100, 21);
            this.cmbComPortModem.TabIndex = 3;
            // 
            // cmbSpeedModem
            // 
            this.cmbSpeedModem.FormattingEnabled = true;
            this.cmbSpeedModem.Items.AddRange(new object[] {
            "300",
            "600",
            "1200",
            "2400",
            "4800",
            "9600",
            "14400",
            "38400",
            "57600",
            "115200",
            "230400",
            "460800",
            "921600"});
            this.cmbSpeedModem.Location = new System.Drawing.Point(35, 65);
            this.cmbSpeedModem.Name = "cmbSpeedModem";
            this.cmbSpeedModem.Size = new System.Drawing.Size(100, 21);
            this.cmbSpeedModem.TabIndex = 4;
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new System.Drawing.Point(35, 140);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(100, 20);
            this.txtPhone.TabIndex = 6;
            // 
            // lblPhone
            // 
            this.lblPhone.AutoSize = true;
            this.lblPhone.Location = new System.Drawing.Point(32, 124);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new System.Drawing.Size(38, 13);
            this.lblPhone.TabIndex = 11;
            this.lblPhone.Text = "Phone";
            // 
            // lblSpeedModem
            // 
            this.lblSpeedModem.AutoSize = true;
            this.lblSpeedModem.Location = new System.Drawing.Point(33, 48);
            this.lblSpeedModem.Name = "lblSpeedModem";
            this.lblSpeedModem.Size = new System.Drawing.Size(38, 13);
            this.lblSpeedModem.TabIndex = 13;
            this.lblSpeedModem.Text = "Speed";
            // 
            // btnCancelConfig
            // 
            this.btnCancelConfig.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelConfig.Location = new System.Drawing.Point(120, 258);
            this.btnCancelConfig.Name = "btnCancelConfig";
            this.btnCancelConfig.Size = new System.Drawing.Size(63, 23);
            this.btnCancelConfig.TabIndex = 12;
            this.btnCancelConfig.Text = "Cancel";
            this.btnCancelConfig.UseVisualStyleBackColor = true;
            this.btnCancelConfig.Click += new System.EventHandler(this.btnCancelConfig_Click);
            // 
            // btnOKConfig
            // 
            this.btnOKConfig.Location = new System.Drawing.Point(51, 258);
            this.btnOKConfig.Name = "btnOKConfig";
            this.btnOKConfig.Size = new System.Drawing.Size(63, 23);
            this.btnOKConfig.TabIndex = 11;
            this.btnOKConfig.Text = "OK";
            this.btnOKConfig.UseVisualStyleBackColor = true;
            this.btnOKConfig.Click += new System.EventHandler(this.btnOKConfig_Click);
            // 
            // MeterInfoForm
            // 
            this.AcceptButton = this.btnOKConfig;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(185, 293);
            this.Controls.Add(this.btnCancelConfig);
            this.Controls.Add(this.btnOKConfig);
            this.Controls.Add(this.lblSerial);
            this.Controls.Add(this.txtSerial);
            this.Controls.Add(this.tabControlConnect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "MeterInfoForm";
            this.Text = "MeterInfo";
            this.tabControlConnect.ResumeLayout(false);
            this.tabPageIp.ResumeLayout(false);
            this.tabPageIp.PerformLayout();
            this.tabPageModem.ResumeLayout(false);
            this.tabPageModem.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TextBox txtSerial;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.TabControl tabControlConnect;
        private System.Windows.Forms.TabPage tabPageIp;
        private System.Windows.Forms.TextBox txtIp;
        private System.Windows.Forms.TextBox txtIpPort;
        private System.Windows.Forms.Label lblIp;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.TabPage tabPageModem;
        private System.Windows.Forms.CheckBox chkModem;
        private System.Windows.Forms.Label lblCOMModem;
        private System.Windows.Forms.ComboBox cmbComPortModem;
        private System.Windows.Forms.ComboBox cmbSpeedModem;
        private System.Windows.Forms.TextBox txtPhone;
        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.Label lblSpeedModem;
        private System.Windows.Forms.Button btnCancelConfig;
        private System.Windows.Forms.Button btnOKConfig;
        private System.Windows.Forms.CheckBox chkGPRS;
    }
}
