namespace SC_Controller
{
    partial class Main
    {
        private System.Windows.Forms.LinkLabel linkLabel1;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.programSettingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.latestLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.buttonSyncTime = new System.Windows.Forms.Button();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.buttonErase = new System.Windows.Forms.Button();
            this.buttonTrendGraphs = new System.Windows.Forms.Button();
            this.smoothProgressBarDownloadErase = new SmoothProgressBar.SmoothProgressBar();
            this.picturePanel1 = new ZalraNo.Utils.PicturePanel();
            this.cbComPort = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.buttonRefreshUsb = new System.Windows.Forms.Button();
            this.txtMeterInfo = new DevExpress.XtraEditors.TextEdit();
            this.btnEditCustom = new System.Windows.Forms.Button();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.cbSpeed = new System.Windows.Forms.ComboBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnReboot = new System.Windows.Forms.Button();
            this.btnTest = new DevExpress.XtraEditors.SimpleButton();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.labelModel = new System.Windows.Forms.Label();
            this.lblModel = new DevExpress.XtraEditors.LabelControl();
            this.label18 = new System.Windows.Forms.Label();
            this.lblSerialConnected = new DevExpress.XtraEditors.LabelControl();
            this.lblMeterName = new DevExpress.XtraEditors.LabelControl();
            this.lblClock = new DevExpress.XtraEditors.LabelControl();
            this.labelComputerTime = new System.Windows.Forms.Label();
            this.textBoxComputerTime = new System.Windows.Forms.TextBox();
            this.labelUnitTime = new System.Windows.Forms.Label();
            this.textBoxUnitTime = new System.Windows.Forms.TextBox();
            this.lblDataStorage = new DevExpress.XtraEditors.LabelControl();
            this.labelDataFrom = new System.Windows.Forms.Label();
            this.textBoxDataFrom = new System.Windows.Forms.TextBox();
            this.labelTo = new System.Windows.Forms.Label();
            this.textBoxDataTo = new System.Windows.Forms.TextBox();
            this.labelMemoryUsage = new System.Windows.Forms.Label();
            this.smoothProgressBarMemory = new SmoothProgressBar.SmoothProgressBar();
            this.labelMemoryPercentage = new System.Windows.Forms.Label();
            this.lblEvents = new DevExpress.XtraEditors.LabelControl();
            this.labelSags = new System.Windows.Forms.Label();
            this.textBoxNoOfSags = new System.Windows.Forms.TextBox();
            this.labelSwells = new System.Windows.Forms.Label();
            this.textBoxNoOfSwells = new System.Windows.Forms.TextBox();
            this.labelTransients = new System.Windows.Forms.Label();
            this.textBoxNoOfTransients = new System.Windows.Forms.TextBox();
            this.labelShortIntrr = new System.Windows.Forms.Label();
            this.textBoxShortIntrr = new System.Windows.Forms.TextBox();
            this.labelLongIntr = new System.Windows.Forms.Label();
            this.textBoxLongIntrr = new System.Windows.Forms.TextBox();
            this.lblReports = new DevExpress.XtraEditors.LabelControl();
            this.labelLatestReport = new System.Windows.Forms.Label();
            this.textBoxReportStatus = new System.Windows.Forms.TextBox();
            this.labelNorm = new System.Windows.Forms.Label();
            this.textBoxReportNorm = new System.Windows.Forms.TextBox();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.tabControlRealTime = new System.Windows.Forms.TabControl();
            this.richTextBoxOutput = new System.Windows.Forms.RichTextBox();
            this.tabPageRealTime = new System.Windows.Forms.TabPage();
            this.tabPageHarmonics = new System.Windows.Forms.TabPage();
            this.splitContainerControl3 = new DevExpress.XtraEditors.SplitContainerControl();
            this.lblVoltage = new System.Windows.Forms.Label();
            this.lblPhase = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtU1 = new System.Windows.Forms.TextBox();
            this.txtPhU1 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtI1 = new System.Windows.Forms.TextBox();
            this.txtPhI1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtU2 = new System.Windows.Forms.TextBox();
            this.txtPhU2 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtI2 = new System.Windows.Forms.TextBox();
            this.txtPhI2 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtU3 = new System.Windows.Forms.TextBox();
            this.txtPhU3 = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.txtI3 = new System.Windows.Forms.TextBox();
            this.txtPhI3 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtU4 = new System.Windows.Forms.TextBox();
            this.txtPhU4 = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.txtI4 = new System.Windows.Forms.TextBox();
            this.txtPhI4 = new System.Windows.Forms.TextBox();
            this.lblPower = new System.Windows.Forms.Label();
            this.lblEnergy = new System.Windows.Forms.Label();
            this.lblActive = new System.Windows.Forms.Label();
            this.txtPoAct = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.txtEAct = new System.Windows.Forms.TextBox();
            this.lbl_kWh = new System.Windows.Forms.Label();
            this.lblReactive = new System.Windows.Forms.Label();
            this.txtPoRe = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.txtERe = new System.Windows.Forms.TextBox();
            this.lbl_kVArh = new System.Windows.Forms.Label();
            this.lblApparent = new System.Windows.Forms.Label();
            this.txtPoApp = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtEApp = new System.Windows.Forms.TextBox();
            this.lbl_kVAh = new System.Windows.Forms.Label();
            this.labelFreq = new System.Windows.Forms.Label();
            this.textBoxFrequency = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.labelUnb = new System.Windows.Forms.Label();
            this.textBoxUnb = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.lblFlicker = new System.Windows.Forms.Label();
            this.labelIfl = new System.Windows.Forms.Label();
            this.labelPst = new System.Windows.Forms.Label();
            this.labelPlt = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.txtIflU1 = new System.Windows.Forms.TextBox();
            this.txtPstU1 = new System.Windows.Forms.TextBox();
            this.txtPltU1 = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.txtIflU2 = new System.Windows.Forms.TextBox();
            this.txtPstU2 = new System.Windows.Forms.TextBox();
            this.txtPltU2 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtIflU3 = new System.Windows.Forms.TextBox();
            this.txtPstU3 = new System.Windows.Forms.TextBox();
            this.txtPltU3 = new System.Windows.Forms.TextBox();
            this.textBoxFlickerIfl = new System.Windows.Forms.TextBox();
            this.textBoxFlickerPst = new System.Windows.Forms.TextBox();
            this.textBoxFlickerPlt = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.zedPhase = new ZedGraph.ZedGraphControl();
            this.gaugeControl1 = new DevExpress.XtraGauges.Win.GaugeControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.zedWaveform = new ZedGraph.ZedGraphControl();
            this.panelWaveChannels = new System.Windows.Forms.Panel();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.checkBox10 = new System.Windows.Forms.CheckBox();
            this.checkBox11 = new System.Windows.Forms.CheckBox();
            this.checkBox12 = new System.Windows.Forms.CheckBox();
            this.checkBox13 = new System.Windows.Forms.CheckBox();
            this.checkBox14 = new System.Windows.Forms.CheckBox();
            this.checkBox15 = new System.Windows.Forms.CheckBox();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.label24 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.txtThdU1 = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.txtThdI1 = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.txtThdU2 = new System.Windows.Forms.TextBox();
            this.label28 = new System.Windows.Forms.Label();
            this.txtThdI2 = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.txtThdU3 = new System.Windows.Forms.TextBox();
            this.label32 = new System.Windows.Forms.Label();
            this.txtThdI3 = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.txtThdU4 = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.txtThdI4 = new System.Windows.Forms.TextBox();
            this.labelTHD = new System.Windows.Forms.Label();
            this.textBoxTHD = new System.Windows.Forms.TextBox();
            this.chkPercOfFund_U = new System.Windows.Forms.CheckBox();
            this.chkPercFund_I = new System.Windows.Forms.CheckBox();
            this.gaugeControl2 = new DevExpress.XtraGauges.Win.GaugeControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.zedGraphControl_Harmonics = new ZedGraph.ZedGraphControl();
            this.panelHarmChannels = new System.Windows.Forms.Panel();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBoxHarmonicsNEarth = new System.Windows.Forms.CheckBox();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.checkBoxHarmonicsLN = new System.Windows.Forms.CheckBox();
            this.saveFileDialogDownloadMPQ = new System.Windows.Forms.SaveFileDialog();
            this.stateIndicatorGauge1 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge();
            this.stateIndicatorComponent1 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent();
            this.stateIndicatorGauge2 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorGauge();
            this.stateIndicatorComponent2 = new DevExpress.XtraGauges.Win.Gauges.State.StateIndicatorComponent();
            this.menuStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupControl1.SuspendLayout();
            this.tabControlRealTime.SuspendLayout();
            this.tabPageRealTime.SuspendLayout();
            this.panelWaveChannels.SuspendLayout();
            this.tabPageHarmonics.SuspendLayout();
            this.panelHarmChannels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1200, 24);
            this.menuStrip1.TabIndex = 1;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.programSettingsMenuItem,
            this.configurationToolStripMenuItem,
            this.languageToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // programSettingsMenuItem
            // 
            this.programSettingsMenuItem.Name = "programSettingsMenuItem";
            this.programSettingsMenuItem.Size = new System.Drawing.Size(180, 22);
            this.programSettingsMenuItem.Text = "Program settings";
            this.programSettingsMenuItem.Click += new System.EventHandler(this.programSettingsMenuItem_Click);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.configurationToolStripMenuItem.Text = "Meter settings";
            this.configurationToolStripMenuItem.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.languageToolStripMenuItem.Text = "Language";
            this.languageToolStripMenuItem.Click += new System.EventHandler(this.languageToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateFirmwareToolStripMenuItem,
            this.xToolStripMenuItem});
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.toolsToolStripMenuItem.Text = "Tools";
            // 
            // updateFirmwareToolStripMenuItem
            // 
            this.updateFirmwareToolStripMenuItem.Name = "updateFirmwareToolStripMenuItem";
            this.updateFirmwareToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.updateFirmwareToolStripMenuItem.Text = "Update firmware";
            this.updateFirmwareToolStripMenuItem.Click += new System.EventHandler(this.updateFirmwareToolStripMenuItem_Click);
            // 
            // xToolStripMenuItem
            // 
            this.xToolStripMenuItem.Name = "xToolStripMenuItem";
            this.xToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.xToolStripMenuItem.Text = "System info";
            this.xToolStripMenuItem.Click += new System.EventHandler(this.xToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem,
            this.latestLogToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(60, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // latestLogToolStripMenuItem
            // 
            this.latestLogToolStripMenuItem.Name = "latestLogToolStripMenuItem";
            this.latestLogToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.latestLogToolStripMenuItem.Text = "Log files";
            this.latestLogToolStripMenuItem.Click += new System.EventHandler(this.latestLogToolStripMenuItem_Click);
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainerControl1.Panel1.Controls.Add(this.groupControl1);
            this.splitContainerControl1.Panel1.Controls.Add(this.buttonSyncTime);
            this.splitContainerControl1.Panel1.Controls.Add(this.buttonDownload);
            this.splitContainerControl1.Panel1.Controls.Add(this.buttonErase);
            this.splitContainerControl1.Panel1.Controls.Add(this.buttonTrendGraphs);
            this.splitContainerControl1.Panel1.Controls.Add(this.smoothProgressBarDownloadErase);
            this.splitContainerControl1.Panel1.Controls.Add(this.picturePanel1);
            this.splitContainerControl1.Panel2.Controls.Add(this.splitContainerControl2);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.TabIndex = 0;
            this.splitContainerControl1.Size = new System.Drawing.Size(1200, 776);
            this.splitContainerControl1.SplitterDistance = 330;
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbComPort);
            this.groupBox1.Controls.Add(this.buttonRefreshUsb);
            this.groupBox1.Controls.Add(this.txtMeterInfo);
            this.groupBox1.Controls.Add(this.btnEditCustom);
            this.groupBox1.Controls.Add(this.labelSpeed);
            this.groupBox1.Controls.Add(this.cbSpeed);
            this.groupBox1.Controls.Add(this.btnConnect);
            this.groupBox1.Controls.Add(this.btnReboot);
            this.groupBox1.Controls.Add(this.btnTest);
            this.groupBox1.Controls.Add(this.linkLabel1);
            this.groupBox1.Controls.Add(this.pictureBox4);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(326, 175);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.Text = "Connection";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.labelModel);
            this.groupControl1.Controls.Add(this.lblModel);
            this.groupControl1.Controls.Add(this.label18);
            this.groupControl1.Controls.Add(this.lblSerialConnected);
            this.groupControl1.Controls.Add(this.lblMeterName);
            this.groupControl1.Controls.Add(this.lblClock);
            this.groupControl1.Controls.Add(this.labelComputerTime);
            this.groupControl1.Controls.Add(this.textBoxComputerTime);
            this.groupControl1.Controls.Add(this.labelUnitTime);
            this.groupControl1.Controls.Add(this.textBoxUnitTime);
            this.groupControl1.Controls.Add(this.lblDataStorage);
            this.groupControl1.Controls.Add(this.labelDataFrom);
            this.groupControl1.Controls.Add(this.textBoxDataFrom);
            this.groupControl1.Controls.Add(this.labelTo);
            this.groupControl1.Controls.Add(this.textBoxDataTo);
            this.groupControl1.Controls.Add(this.labelMemoryUsage);
            this.groupControl1.Controls.Add(this.smoothProgressBarMemory);
            this.groupControl1.Controls.Add(this.labelMemoryPercentage);
            this.groupControl1.Controls.Add(this.lblEvents);
            this.groupControl1.Controls.Add(this.labelSags);
            this.groupControl1.Controls.Add(this.textBoxNoOfSags);
            this.groupControl1.Controls.Add(this.labelSwells);
            this.groupControl1.Controls.Add(this.textBoxNoOfSwells);
            this.groupControl1.Controls.Add(this.labelTransients);
            this.groupControl1.Controls.Add(this.textBoxNoOfTransients);
            this.groupControl1.Controls.Add(this.labelShortIntrr);
            this.groupControl1.Controls.Add(this.textBoxShortIntrr);
            this.groupControl1.Controls.Add(this.labelLongIntr);
            this.groupControl1.Controls.Add(this.textBoxLongIntrr);
            this.groupControl1.Controls.Add(this.lblReports);
            this.groupControl1.Controls.Add(this.labelLatestReport);
            this.groupControl1.Controls.Add(this.textBoxReportStatus);
            this.groupControl1.Controls.Add(this.labelNorm);
            this.groupControl1.Controls.Add(this.textBoxReportNorm);
            this.groupControl1.Location = new System.Drawing.Point(0, 178);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(326, 468);
            this.groupControl1.TabIndex = 3;
            // 
            // buttonSyncTime
            // 
            this.buttonSyncTime.Location = new System.Drawing.Point(4, 650);
            this.buttonSyncTime.Name = "buttonSyncTime";
            this.buttonSyncTime.Size = new System.Drawing.Size(82, 24);
            this.buttonSyncTime.TabIndex = 4;
            this.buttonSyncTime.Text = "Synchronize";
            this.buttonSyncTime.Click += new System.EventHandler(this.buttonSyncTime_Click);
            // 
            // buttonDownload
            // 
            this.buttonDownload.Location = new System.Drawing.Point(89, 650);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(75, 24);
            this.buttonDownload.TabIndex = 5;
            this.buttonDownload.Text = "Download";
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // buttonErase
            // 
            this.buttonErase.Location = new System.Drawing.Point(167, 650);
            this.buttonErase.Name = "buttonErase";
            this.buttonErase.Size = new System.Drawing.Size(62, 24);
            this.buttonErase.TabIndex = 6;
            this.buttonErase.Text = "Erase";
            this.buttonErase.Click += new System.EventHandler(this.buttonErase_Click);
            // 
            // buttonTrendGraphs
            // 
            this.buttonTrendGraphs.Location = new System.Drawing.Point(232, 650);
            this.buttonTrendGraphs.Name = "buttonTrendGraphs";
            this.buttonTrendGraphs.Size = new System.Drawing.Size(93, 24);
            this.buttonTrendGraphs.TabIndex = 7;
            this.buttonTrendGraphs.Text = "Trend graphs";
            this.buttonTrendGraphs.Click += new System.EventHandler(this.buttonTrendGraphs_Click);
            // 
            // smoothProgressBarDownloadErase
            // 
            this.smoothProgressBarDownloadErase.Location = new System.Drawing.Point(4, 678);
            this.smoothProgressBarDownloadErase.Name = "smoothProgressBarDownloadErase";
            this.smoothProgressBarDownloadErase.Size = new System.Drawing.Size(321, 14);
            this.smoothProgressBarDownloadErase.TabIndex = 8;
            this.smoothProgressBarDownloadErase.Minimum = 0;
            this.smoothProgressBarDownloadErase.Maximum = 100;
            this.smoothProgressBarDownloadErase.Value = 0;
            this.smoothProgressBarDownloadErase.ProgressBarColor = System.Drawing.Color.Green;
            this.smoothProgressBarDownloadErase.BackColor = System.Drawing.SystemColors.ControlLightLight;
            // 
            // picturePanel1
            // 
            this.picturePanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.picturePanel1.Location = new System.Drawing.Point(0, 0);
            this.picturePanel1.Name = "picturePanel1";
            this.picturePanel1.Size = new System.Drawing.Size(330, 70);
            this.picturePanel1.TabIndex = 9;
            // 
            // cbComPort
            // 
            this.cbComPort.Location = new System.Drawing.Point(10, 22);
            this.cbComPort.Name = "cbComPort";
            this.cbComPort.Size = new System.Drawing.Size(250, 22);
            this.cbComPort.TabIndex = 10;
            this.cbComPort.SelectedIndexChanged += new System.EventHandler(this.cbComPort_SelectedIndexChanged);
            // 
            // buttonRefreshUsb
            // 
            this.buttonRefreshUsb.Location = new System.Drawing.Point(268, 20);
            this.buttonRefreshUsb.Name = "buttonRefreshUsb";
            this.buttonRefreshUsb.Size = new System.Drawing.Size(26, 26);
            this.buttonRefreshUsb.TabIndex = 11;
            this.buttonRefreshUsb.Image = global::SC_Controller.Properties.Resources.usb1;
            this.buttonRefreshUsb.Click += new System.EventHandler(this.buttonRefreshUsb_Click);
            // 
            // txtMeterInfo
            // 
            this.txtMeterInfo.Location = new System.Drawing.Point(10, 52);
            this.txtMeterInfo.Name = "txtMeterInfo";
            this.txtMeterInfo.Size = new System.Drawing.Size(250, 22);
            this.txtMeterInfo.TabIndex = 12;
            // 
            // btnEditCustom
            // 
            this.btnEditCustom.Location = new System.Drawing.Point(268, 51);
            this.btnEditCustom.Name = "btnEditCustom";
            this.btnEditCustom.Size = new System.Drawing.Size(52, 24);
            this.btnEditCustom.TabIndex = 13;
            this.btnEditCustom.Text = "Edit";
            this.btnEditCustom.Click += new System.EventHandler(this.btnEditCustom_Click);
            // 
            // labelSpeed
            // 
            this.labelSpeed.Location = new System.Drawing.Point(10, 85);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(50, 15);
            this.labelSpeed.TabIndex = 14;
            this.labelSpeed.Text = "Speed";
            this.labelSpeed.Visible = false;
            // 
            // cbSpeed
            // 
            this.cbSpeed.Location = new System.Drawing.Point(65, 82);
            this.cbSpeed.Name = "cbSpeed";
            this.cbSpeed.Size = new System.Drawing.Size(100, 21);
            this.cbSpeed.TabIndex = 15;
            this.cbSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSpeed.Visible = false;
            this.cbSpeed.Items.AddRange(new object[] {"300", "600", "1200", "2400", "4800", "9600", "14400", "38400", "57600", "115200", "230400", "460800", "921600"});
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(10, 112);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(120, 30);
            this.btnConnect.TabIndex = 16;
            this.btnConnect.Text = "Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnReboot
            // 
            this.btnReboot.Location = new System.Drawing.Point(140, 112);
            this.btnReboot.Name = "btnReboot";
            this.btnReboot.Size = new System.Drawing.Size(80, 30);
            this.btnReboot.TabIndex = 17;
            this.btnReboot.Text = "Reboot";
            this.btnReboot.Visible = false;
            this.btnReboot.Click += new System.EventHandler(this.btnReboot_Click);
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(230, 112);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(80, 30);
            this.btnTest.TabIndex = 18;
            this.btnTest.Text = "Test";
            this.btnTest.Visible = false;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(10, 150);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(150, 15);
            this.linkLabel1.TabIndex = 19;
            this.linkLabel1.Text = "Device manager";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // pictureBox4
            // 
            this.pictureBox4.Location = new System.Drawing.Point(216, 145);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(104, 26);
            this.pictureBox4.TabIndex = 20;
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox4.Visible = false;
            // 
            // labelModel
            // 
            this.labelModel.Location = new System.Drawing.Point(8, 26);
            this.labelModel.Name = "labelModel";
            this.labelModel.Size = new System.Drawing.Size(90, 15);
            this.labelModel.TabIndex = 21;
            this.labelModel.Text = "Model";
            // 
            // lblModel
            // 
            this.lblModel.Location = new System.Drawing.Point(105, 26);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new System.Drawing.Size(200, 15);
            this.lblModel.TabIndex = 22;
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(8, 46);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(90, 15);
            this.label18.TabIndex = 23;
            this.label18.Text = "S/N";
            // 
            // lblSerialConnected
            // 
            this.lblSerialConnected.Location = new System.Drawing.Point(105, 46);
            this.lblSerialConnected.Name = "lblSerialConnected";
            this.lblSerialConnected.Size = new System.Drawing.Size(200, 15);
            this.lblSerialConnected.TabIndex = 24;
            // 
            // lblMeterName
            // 
            this.lblMeterName.Location = new System.Drawing.Point(105, 66);
            this.lblMeterName.Name = "lblMeterName";
            this.lblMeterName.Size = new System.Drawing.Size(200, 15);
            this.lblMeterName.TabIndex = 25;
            // 
            // lblClock
            // 
            this.lblClock.Location = new System.Drawing.Point(8, 90);
            this.lblClock.Name = "lblClock";
            this.lblClock.Size = new System.Drawing.Size(150, 15);
            this.lblClock.TabIndex = 26;
            this.lblClock.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // labelComputerTime
            // 
            this.labelComputerTime.Location = new System.Drawing.Point(8, 110);
            this.labelComputerTime.Name = "labelComputerTime";
            this.labelComputerTime.Size = new System.Drawing.Size(90, 15);
            this.labelComputerTime.TabIndex = 27;
            this.labelComputerTime.Text = "Computer time";
            // 
            // textBoxComputerTime
            // 
            this.textBoxComputerTime.Location = new System.Drawing.Point(105, 107);
            this.textBoxComputerTime.Name = "textBoxComputerTime";
            this.textBoxComputerTime.Size = new System.Drawing.Size(150, 20);
            this.textBoxComputerTime.TabIndex = 28;
            this.textBoxComputerTime.ReadOnly = true;
            // 
            // labelUnitTime
            // 
            this.labelUnitTime.Location = new System.Drawing.Point(8, 134);
            this.labelUnitTime.Name = "labelUnitTime";
            this.labelUnitTime.Size = new System.Drawing.Size(90, 15);
            this.labelUnitTime.TabIndex = 29;
            this.labelUnitTime.Text = "Unit time";
            // 
            // textBoxUnitTime
            // 
            this.textBoxUnitTime.Location = new System.Drawing.Point(105, 131);
            this.textBoxUnitTime.Name = "textBoxUnitTime";
            this.textBoxUnitTime.Size = new System.Drawing.Size(150, 20);
            this.textBoxUnitTime.TabIndex = 30;
            this.textBoxUnitTime.ReadOnly = true;
            // 
            // lblDataStorage
            // 
            this.lblDataStorage.Location = new System.Drawing.Point(8, 164);
            this.lblDataStorage.Name = "lblDataStorage";
            this.lblDataStorage.Size = new System.Drawing.Size(150, 15);
            this.lblDataStorage.TabIndex = 31;
            this.lblDataStorage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // labelDataFrom
            // 
            this.labelDataFrom.Location = new System.Drawing.Point(8, 184);
            this.labelDataFrom.Name = "labelDataFrom";
            this.labelDataFrom.Size = new System.Drawing.Size(90, 15);
            this.labelDataFrom.TabIndex = 32;
            this.labelDataFrom.Text = "Data from";
            // 
            // textBoxDataFrom
            // 
            this.textBoxDataFrom.Location = new System.Drawing.Point(105, 181);
            this.textBoxDataFrom.Name = "textBoxDataFrom";
            this.textBoxDataFrom.Size = new System.Drawing.Size(150, 20);
            this.textBoxDataFrom.TabIndex = 33;
            this.textBoxDataFrom.ReadOnly = true;
            // 
            // labelTo
            // 
            this.labelTo.Location = new System.Drawing.Point(8, 208);
            this.labelTo.Name = "labelTo";
            this.labelTo.Size = new System.Drawing.Size(90, 15);
            this.labelTo.TabIndex = 34;
            this.labelTo.Text = "To";
            // 
            // textBoxDataTo
            // 
            this.textBoxDataTo.Location = new System.Drawing.Point(105, 205);
            this.textBoxDataTo.Name = "textBoxDataTo";
            this.textBoxDataTo.Size = new System.Drawing.Size(150, 20);
            this.textBoxDataTo.TabIndex = 35;
            this.textBoxDataTo.ReadOnly = true;
            // 
            // labelMemoryUsage
            // 
            this.labelMemoryUsage.Location = new System.Drawing.Point(8, 232);
            this.labelMemoryUsage.Name = "labelMemoryUsage";
            this.labelMemoryUsage.Size = new System.Drawing.Size(90, 15);
            this.labelMemoryUsage.TabIndex = 36;
            this.labelMemoryUsage.Text = "Memory usage";
            // 
            // smoothProgressBarMemory
            // 
            this.smoothProgressBarMemory.Location = new System.Drawing.Point(105, 229);
            this.smoothProgressBarMemory.Name = "smoothProgressBarMemory";
            this.smoothProgressBarMemory.Size = new System.Drawing.Size(150, 20);
            this.smoothProgressBarMemory.TabIndex = 37;
            this.smoothProgressBarMemory.Minimum = 0;
            this.smoothProgressBarMemory.Maximum = 100;
            this.smoothProgressBarMemory.Value = 0;
            this.smoothProgressBarMemory.ProgressBarColor = System.Drawing.Color.Green;
            this.smoothProgressBarMemory.BackColor = System.Drawing.SystemColors.ControlLightLight;
            // 
            // labelMemoryPercentage
            // 
            this.labelMemoryPercentage.Location = new System.Drawing.Point(260, 232);
            this.labelMemoryPercentage.Name = "labelMemoryPercentage";
            this.labelMemoryPercentage.Size = new System.Drawing.Size(50, 15);
            this.labelMemoryPercentage.TabIndex = 38;
            // 
            // lblEvents
            // 
            this.lblEvents.Location = new System.Drawing.Point(8, 262);
            this.lblEvents.Name = "lblEvents";
            this.lblEvents.Size = new System.Drawing.Size(150, 15);
            this.lblEvents.TabIndex = 39;
            this.lblEvents.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // labelSags
            // 
            this.labelSags.Location = new System.Drawing.Point(8, 282);
            this.labelSags.Name = "labelSags";
            this.labelSags.Size = new System.Drawing.Size(90, 15);
            this.labelSags.TabIndex = 40;
            this.labelSags.Text = "Sags";
            // 
            // textBoxNoOfSags
            // 
            this.textBoxNoOfSags.Location = new System.Drawing.Point(105, 279);
            this.textBoxNoOfSags.Name = "textBoxNoOfSags";
            this.textBoxNoOfSags.Size = new System.Drawing.Size(80, 20);
            this.textBoxNoOfSags.TabIndex = 41;
            this.textBoxNoOfSags.ReadOnly = true;
            this.textBoxNoOfSags.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelSwells
            // 
            this.labelSwells.Location = new System.Drawing.Point(8, 304);
            this.labelSwells.Name = "labelSwells";
            this.labelSwells.Size = new System.Drawing.Size(90, 15);
            this.labelSwells.TabIndex = 42;
            this.labelSwells.Text = "Swells";
            // 
            // textBoxNoOfSwells
            // 
            this.textBoxNoOfSwells.Location = new System.Drawing.Point(105, 301);
            this.textBoxNoOfSwells.Name = "textBoxNoOfSwells";
            this.textBoxNoOfSwells.Size = new System.Drawing.Size(80, 20);
            this.textBoxNoOfSwells.TabIndex = 43;
            this.textBoxNoOfSwells.ReadOnly = true;
            this.textBoxNoOfSwells.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelTransients
            // 
            this.labelTransients.Location = new System.Drawing.Point(8, 326);
            this.labelTransients.Name = "labelTransients";
            this.labelTransients.Size = new System.Drawing.Size(90, 15);
            this.labelTransients.TabIndex = 44;
            this.labelTransients.Text = "Transients";
            // 
            // textBoxNoOfTransients
            // 
            this.textBoxNoOfTransients.Location = new System.Drawing.Point(105, 323);
            this.textBoxNoOfTransients.Name = "textBoxNoOfTransients";
            this.textBoxNoOfTransients.Size = new System.Drawing.Size(80, 20);
            this.textBoxNoOfTransients.TabIndex = 45;
            this.textBoxNoOfTransients.ReadOnly = true;
            this.textBoxNoOfTransients.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelShortIntrr
            // 
            this.labelShortIntrr.Location = new System.Drawing.Point(8, 348);
            this.labelShortIntrr.Name = "labelShortIntrr";
            this.labelShortIntrr.Size = new System.Drawing.Size(90, 15);
            this.labelShortIntrr.TabIndex = 46;
            this.labelShortIntrr.Text = "Short interr.";
            // 
            // textBoxShortIntrr
            // 
            this.textBoxShortIntrr.Location = new System.Drawing.Point(105, 345);
            this.textBoxShortIntrr.Name = "textBoxShortIntrr";
            this.textBoxShortIntrr.Size = new System.Drawing.Size(80, 20);
            this.textBoxShortIntrr.TabIndex = 47;
            this.textBoxShortIntrr.ReadOnly = true;
            this.textBoxShortIntrr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelLongIntr
            // 
            this.labelLongIntr.Location = new System.Drawing.Point(8, 370);
            this.labelLongIntr.Name = "labelLongIntr";
            this.labelLongIntr.Size = new System.Drawing.Size(90, 15);
            this.labelLongIntr.TabIndex = 48;
            this.labelLongIntr.Text = "Long interr.";
            // 
            // textBoxLongIntrr
            // 
            this.textBoxLongIntrr.Location = new System.Drawing.Point(105, 367);
            this.textBoxLongIntrr.Name = "textBoxLongIntrr";
            this.textBoxLongIntrr.Size = new System.Drawing.Size(80, 20);
            this.textBoxLongIntrr.TabIndex = 49;
            this.textBoxLongIntrr.ReadOnly = true;
            this.textBoxLongIntrr.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblReports
            // 
            this.lblReports.Location = new System.Drawing.Point(8, 398);
            this.lblReports.Name = "lblReports";
            this.lblReports.Size = new System.Drawing.Size(150, 15);
            this.lblReports.TabIndex = 50;
            this.lblReports.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // labelLatestReport
            // 
            this.labelLatestReport.Location = new System.Drawing.Point(8, 418);
            this.labelLatestReport.Name = "labelLatestReport";
            this.labelLatestReport.Size = new System.Drawing.Size(90, 15);
            this.labelLatestReport.TabIndex = 51;
            this.labelLatestReport.Text = "Result";
            // 
            // textBoxReportStatus
            // 
            this.textBoxReportStatus.Location = new System.Drawing.Point(105, 415);
            this.textBoxReportStatus.Name = "textBoxReportStatus";
            this.textBoxReportStatus.Size = new System.Drawing.Size(150, 20);
            this.textBoxReportStatus.TabIndex = 52;
            this.textBoxReportStatus.ReadOnly = true;
            // 
            // labelNorm
            // 
            this.labelNorm.Location = new System.Drawing.Point(8, 442);
            this.labelNorm.Name = "labelNorm";
            this.labelNorm.Size = new System.Drawing.Size(90, 15);
            this.labelNorm.TabIndex = 53;
            this.labelNorm.Text = "Norm";
            // 
            // textBoxReportNorm
            // 
            this.textBoxReportNorm.Location = new System.Drawing.Point(105, 439);
            this.textBoxReportNorm.Name = "textBoxReportNorm";
            this.textBoxReportNorm.Size = new System.Drawing.Size(150, 20);
            this.textBoxReportNorm.TabIndex = 54;
            this.textBoxReportNorm.ReadOnly = true;
            // 
            // splitContainerControl2
            // 
            this.splitContainerControl2.Panel1.Controls.Add(this.tabControlRealTime);
            this.splitContainerControl2.Panel2.Controls.Add(this.richTextBoxOutput);
            this.splitContainerControl2.Name = "splitContainerControl2";
            this.splitContainerControl2.TabIndex = 55;
            this.splitContainerControl2.Size = new System.Drawing.Size(866, 776);
            this.splitContainerControl2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerControl2.SplitterDistance = 600;
            this.splitContainerControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // tabControlRealTime
            // 
            this.tabControlRealTime.Controls.Add(this.tabPageRealTime);
            this.tabControlRealTime.Controls.Add(this.tabPageHarmonics);
            this.tabControlRealTime.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlRealTime.Location = new System.Drawing.Point(0, 0);
            this.tabControlRealTime.Name = "tabControlRealTime";
            this.tabControlRealTime.Size = new System.Drawing.Size(866, 600);
            this.tabControlRealTime.TabIndex = 56;
            // 
            // richTextBoxOutput
            // 
            this.richTextBoxOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxOutput.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxOutput.Name = "richTextBoxOutput";
            this.richTextBoxOutput.Size = new System.Drawing.Size(866, 172);
            this.richTextBoxOutput.TabIndex = 57;
            this.richTextBoxOutput.Font = new System.Drawing.Font("Courier New", 8.25F);
            this.richTextBoxOutput.ReadOnly = true;
            // 
            // tabPageRealTime
            // 
            this.tabPageRealTime.Controls.Add(this.splitContainerControl3);
            this.tabPageRealTime.Location = new System.Drawing.Point(4, 22);
            this.tabPageRealTime.Name = "tabPageRealTime";
            this.tabPageRealTime.Size = new System.Drawing.Size(858, 574);
            this.tabPageRealTime.TabIndex = 58;
            this.tabPageRealTime.Text = "Real time values";
            this.tabPageRealTime.UseVisualStyleBackColor = true;
            // 
            // tabPageHarmonics
            // 
            this.tabPageHarmonics.Controls.Add(this.splitContainer5);
            this.tabPageHarmonics.Location = new System.Drawing.Point(4, 22);
            this.tabPageHarmonics.Name = "tabPageHarmonics";
            this.tabPageHarmonics.Size = new System.Drawing.Size(858, 574);
            this.tabPageHarmonics.TabIndex = 59;
            this.tabPageHarmonics.Text = "Harmonics";
            this.tabPageHarmonics.UseVisualStyleBackColor = true;
            // 
            // splitContainerControl3
            // 
            this.splitContainerControl3.Panel1.Controls.Add(this.lblVoltage);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblPhase);
            this.splitContainerControl3.Panel1.Controls.Add(this.label17);
            this.splitContainerControl3.Panel1.Controls.Add(this.label16);
            this.splitContainerControl3.Panel1.Controls.Add(this.label1);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtU1);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhU1);
            this.splitContainerControl3.Panel1.Controls.Add(this.label7);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtI1);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhI1);
            this.splitContainerControl3.Panel1.Controls.Add(this.label2);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtU2);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhU2);
            this.splitContainerControl3.Panel1.Controls.Add(this.label8);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtI2);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhI2);
            this.splitContainerControl3.Panel1.Controls.Add(this.label3);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtU3);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhU3);
            this.splitContainerControl3.Panel1.Controls.Add(this.label9);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtI3);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhI3);
            this.splitContainerControl3.Panel1.Controls.Add(this.label6);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtU4);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhU4);
            this.splitContainerControl3.Panel1.Controls.Add(this.label10);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtI4);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPhI4);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblPower);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblEnergy);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblActive);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPoAct);
            this.splitContainerControl3.Panel1.Controls.Add(this.label11);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtEAct);
            this.splitContainerControl3.Panel1.Controls.Add(this.lbl_kWh);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblReactive);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPoRe);
            this.splitContainerControl3.Panel1.Controls.Add(this.label12);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtERe);
            this.splitContainerControl3.Panel1.Controls.Add(this.lbl_kVArh);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblApparent);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPoApp);
            this.splitContainerControl3.Panel1.Controls.Add(this.label13);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtEApp);
            this.splitContainerControl3.Panel1.Controls.Add(this.lbl_kVAh);
            this.splitContainerControl3.Panel1.Controls.Add(this.labelFreq);
            this.splitContainerControl3.Panel1.Controls.Add(this.textBoxFrequency);
            this.splitContainerControl3.Panel1.Controls.Add(this.label21);
            this.splitContainerControl3.Panel1.Controls.Add(this.labelUnb);
            this.splitContainerControl3.Panel1.Controls.Add(this.textBoxUnb);
            this.splitContainerControl3.Panel1.Controls.Add(this.label22);
            this.splitContainerControl3.Panel1.Controls.Add(this.lblFlicker);
            this.splitContainerControl3.Panel1.Controls.Add(this.labelIfl);
            this.splitContainerControl3.Panel1.Controls.Add(this.labelPst);
            this.splitContainerControl3.Panel1.Controls.Add(this.labelPlt);
            this.splitContainerControl3.Panel1.Controls.Add(this.label23);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtIflU1);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPstU1);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPltU1);
            this.splitContainerControl3.Panel1.Controls.Add(this.label19);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtIflU2);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPstU2);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPltU2);
            this.splitContainerControl3.Panel1.Controls.Add(this.label4);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtIflU3);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPstU3);
            this.splitContainerControl3.Panel1.Controls.Add(this.txtPltU3);
            this.splitContainerControl3.Panel1.Controls.Add(this.textBoxFlickerIfl);
            this.splitContainerControl3.Panel1.Controls.Add(this.textBoxFlickerPst);
            this.splitContainerControl3.Panel1.Controls.Add(this.textBoxFlickerPlt);
            this.splitContainerControl3.Panel1.Controls.Add(this.label5);
            this.splitContainerControl3.Panel1.Controls.Add(this.zedPhase);
            this.splitContainerControl3.Panel1.Controls.Add(this.gaugeControl1);
            this.splitContainerControl3.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainerControl3.Panel2.Controls.Add(this.zedWaveform);
            this.splitContainerControl3.Panel2.Controls.Add(this.panelWaveChannels);
            this.splitContainerControl3.Name = "splitContainerControl3";
            this.splitContainerControl3.TabIndex = 60;
            this.splitContainerControl3.Size = new System.Drawing.Size(858, 574);
            this.splitContainerControl3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerControl3.SplitterDistance = 300;
            this.splitContainerControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl3.SplitGroupPanelCollapsed += new DevExpress.XtraEditors.SplitGroupPanelCollapsedEventHandler(this.splitContainerControl3_SplitGroupPanelCollapsed);
            // 
            // lblVoltage
            // 
            this.lblVoltage.Location = new System.Drawing.Point(40, 8);
            this.lblVoltage.Name = "lblVoltage";
            this.lblVoltage.Size = new System.Drawing.Size(90, 15);
            this.lblVoltage.TabIndex = 61;
            this.lblVoltage.Text = "Voltage (V)";
            // 
            // lblPhase
            // 
            this.lblPhase.Location = new System.Drawing.Point(135, 8);
            this.lblPhase.Name = "lblPhase";
            this.lblPhase.Size = new System.Drawing.Size(90, 15);
            this.lblPhase.TabIndex = 62;
            this.lblPhase.Text = "Phase";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(260, 8);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(90, 15);
            this.label17.TabIndex = 63;
            this.label17.Text = "Current (A)";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(355, 8);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(90, 15);
            this.label16.TabIndex = 64;
            this.label16.Text = "Phase";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(30, 15);
            this.label1.TabIndex = 65;
            this.label1.Text = "U1";
            // 
            // txtU1
            // 
            this.txtU1.Location = new System.Drawing.Point(40, 26);
            this.txtU1.Name = "txtU1";
            this.txtU1.Size = new System.Drawing.Size(90, 20);
            this.txtU1.TabIndex = 66;
            this.txtU1.ReadOnly = true;
            this.txtU1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhU1
            // 
            this.txtPhU1.Location = new System.Drawing.Point(135, 26);
            this.txtPhU1.Name = "txtPhU1";
            this.txtPhU1.Size = new System.Drawing.Size(90, 20);
            this.txtPhU1.TabIndex = 67;
            this.txtPhU1.ReadOnly = true;
            this.txtPhU1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(228, 29);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(30, 15);
            this.label7.TabIndex = 68;
            this.label7.Text = "I1";
            // 
            // txtI1
            // 
            this.txtI1.Location = new System.Drawing.Point(260, 26);
            this.txtI1.Name = "txtI1";
            this.txtI1.Size = new System.Drawing.Size(90, 20);
            this.txtI1.TabIndex = 69;
            this.txtI1.ReadOnly = true;
            this.txtI1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhI1
            // 
            this.txtPhI1.Location = new System.Drawing.Point(355, 26);
            this.txtPhI1.Name = "txtPhI1";
            this.txtPhI1.Size = new System.Drawing.Size(90, 20);
            this.txtPhI1.TabIndex = 70;
            this.txtPhI1.ReadOnly = true;
            this.txtPhI1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 15);
            this.label2.TabIndex = 71;
            this.label2.Text = "U2";
            // 
            // txtU2
            // 
            this.txtU2.Location = new System.Drawing.Point(40, 50);
            this.txtU2.Name = "txtU2";
            this.txtU2.Size = new System.Drawing.Size(90, 20);
            this.txtU2.TabIndex = 72;
            this.txtU2.ReadOnly = true;
            this.txtU2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhU2
            // 
            this.txtPhU2.Location = new System.Drawing.Point(135, 50);
            this.txtPhU2.Name = "txtPhU2";
            this.txtPhU2.Size = new System.Drawing.Size(90, 20);
            this.txtPhU2.TabIndex = 73;
            this.txtPhU2.ReadOnly = true;
            this.txtPhU2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(228, 53);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(30, 15);
            this.label8.TabIndex = 74;
            this.label8.Text = "I2";
            // 
            // txtI2
            // 
            this.txtI2.Location = new System.Drawing.Point(260, 50);
            this.txtI2.Name = "txtI2";
            this.txtI2.Size = new System.Drawing.Size(90, 20);
            this.txtI2.TabIndex = 75;
            this.txtI2.ReadOnly = true;
            this.txtI2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhI2
            // 
            this.txtPhI2.Location = new System.Drawing.Point(355, 50);
            this.txtPhI2.Name = "txtPhI2";
            this.txtPhI2.Size = new System.Drawing.Size(90, 20);
            this.txtPhI2.TabIndex = 76;
            this.txtPhI2.ReadOnly = true;
            this.txtPhI2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 15);
            this.label3.TabIndex = 77;
            this.label3.Text = "U3";
            // 
            // txtU3
            // 
            this.txtU3.Location = new System.Drawing.Point(40, 74);
            this.txtU3.Name = "txtU3";
            this.txtU3.Size = new System.Drawing.Size(90, 20);
            this.txtU3.TabIndex = 78;
            this.txtU3.ReadOnly = true;
            this.txtU3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhU3
            // 
            this.txtPhU3.Location = new System.Drawing.Point(135, 74);
            this.txtPhU3.Name = "txtPhU3";
            this.txtPhU3.Size = new System.Drawing.Size(90, 20);
            this.txtPhU3.TabIndex = 79;
            this.txtPhU3.ReadOnly = true;
            this.txtPhU3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(228, 77);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(30, 15);
            this.label9.TabIndex = 80;
            this.label9.Text = "I3";
            // 
            // txtI3
            // 
            this.txtI3.Location = new System.Drawing.Point(260, 74);
            this.txtI3.Name = "txtI3";
            this.txtI3.Size = new System.Drawing.Size(90, 20);
            this.txtI3.TabIndex = 81;
            this.txtI3.ReadOnly = true;
            this.txtI3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhI3
            // 
            this.txtPhI3.Location = new System.Drawing.Point(355, 74);
            this.txtPhI3.Name = "txtPhI3";
            this.txtPhI3.Size = new System.Drawing.Size(90, 20);
            this.txtPhI3.TabIndex = 82;
            this.txtPhI3.ReadOnly = true;
            this.txtPhI3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 101);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(30, 15);
            this.label6.TabIndex = 83;
            this.label6.Text = "U4";
            // 
            // txtU4
            // 
            this.txtU4.Location = new System.Drawing.Point(40, 98);
            this.txtU4.Name = "txtU4";
            this.txtU4.Size = new System.Drawing.Size(90, 20);
            this.txtU4.TabIndex = 84;
            this.txtU4.ReadOnly = true;
            this.txtU4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhU4
            // 
            this.txtPhU4.Location = new System.Drawing.Point(135, 98);
            this.txtPhU4.Name = "txtPhU4";
            this.txtPhU4.Size = new System.Drawing.Size(90, 20);
            this.txtPhU4.TabIndex = 85;
            this.txtPhU4.ReadOnly = true;
            this.txtPhU4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(228, 101);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(30, 15);
            this.label10.TabIndex = 86;
            this.label10.Text = "I4";
            // 
            // txtI4
            // 
            this.txtI4.Location = new System.Drawing.Point(260, 98);
            this.txtI4.Name = "txtI4";
            this.txtI4.Size = new System.Drawing.Size(90, 20);
            this.txtI4.TabIndex = 87;
            this.txtI4.ReadOnly = true;
            this.txtI4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPhI4
            // 
            this.txtPhI4.Location = new System.Drawing.Point(355, 98);
            this.txtPhI4.Name = "txtPhI4";
            this.txtPhI4.Size = new System.Drawing.Size(90, 20);
            this.txtPhI4.TabIndex = 88;
            this.txtPhI4.ReadOnly = true;
            this.txtPhI4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblPower
            // 
            this.lblPower.Location = new System.Drawing.Point(90, 130);
            this.lblPower.Name = "lblPower";
            this.lblPower.Size = new System.Drawing.Size(90, 15);
            this.lblPower.TabIndex = 89;
            this.lblPower.Text = "Power";
            this.lblPower.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // lblEnergy
            // 
            this.lblEnergy.Location = new System.Drawing.Point(260, 130);
            this.lblEnergy.Name = "lblEnergy";
            this.lblEnergy.Size = new System.Drawing.Size(90, 15);
            this.lblEnergy.TabIndex = 90;
            this.lblEnergy.Text = "Energy";
            this.lblEnergy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // lblActive
            // 
            this.lblActive.Location = new System.Drawing.Point(8, 153);
            this.lblActive.Name = "lblActive";
            this.lblActive.Size = new System.Drawing.Size(80, 15);
            this.lblActive.TabIndex = 91;
            this.lblActive.Text = "Active";
            // 
            // txtPoAct
            // 
            this.txtPoAct.Location = new System.Drawing.Point(90, 150);
            this.txtPoAct.Name = "txtPoAct";
            this.txtPoAct.Size = new System.Drawing.Size(90, 20);
            this.txtPoAct.TabIndex = 92;
            this.txtPoAct.ReadOnly = true;
            this.txtPoAct.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(185, 153);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 15);
            this.label11.TabIndex = 93;
            this.label11.Text = "kW";
            // 
            // txtEAct
            // 
            this.txtEAct.Location = new System.Drawing.Point(260, 150);
            this.txtEAct.Name = "txtEAct";
            this.txtEAct.Size = new System.Drawing.Size(90, 20);
            this.txtEAct.TabIndex = 94;
            this.txtEAct.ReadOnly = true;
            this.txtEAct.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lbl_kWh
            // 
            this.lbl_kWh.Location = new System.Drawing.Point(355, 153);
            this.lbl_kWh.Name = "lbl_kWh";
            this.lbl_kWh.Size = new System.Drawing.Size(50, 15);
            this.lbl_kWh.TabIndex = 95;
            this.lbl_kWh.Text = "kWh";
            // 
            // lblReactive
            // 
            this.lblReactive.Location = new System.Drawing.Point(8, 177);
            this.lblReactive.Name = "lblReactive";
            this.lblReactive.Size = new System.Drawing.Size(80, 15);
            this.lblReactive.TabIndex = 96;
            this.lblReactive.Text = "Reactive";
            // 
            // txtPoRe
            // 
            this.txtPoRe.Location = new System.Drawing.Point(90, 174);
            this.txtPoRe.Name = "txtPoRe";
            this.txtPoRe.Size = new System.Drawing.Size(90, 20);
            this.txtPoRe.TabIndex = 97;
            this.txtPoRe.ReadOnly = true;
            this.txtPoRe.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(185, 177);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(40, 15);
            this.label12.TabIndex = 98;
            this.label12.Text = "kVAr";
            // 
            // txtERe
            // 
            this.txtERe.Location = new System.Drawing.Point(260, 174);
            this.txtERe.Name = "txtERe";
            this.txtERe.Size = new System.Drawing.Size(90, 20);
            this.txtERe.TabIndex = 99;
            this.txtERe.ReadOnly = true;
            this.txtERe.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lbl_kVArh
            // 
            this.lbl_kVArh.Location = new System.Drawing.Point(355, 177);
            this.lbl_kVArh.Name = "lbl_kVArh";
            this.lbl_kVArh.Size = new System.Drawing.Size(50, 15);
            this.lbl_kVArh.TabIndex = 100;
            this.lbl_kVArh.Text = "kVArh";
            // 
            // lblApparent
            // 
            this.lblApparent.Location = new System.Drawing.Point(8, 201);
            this.lblApparent.Name = "lblApparent";
            this.lblApparent.Size = new System.Drawing.Size(80, 15);
            this.lblApparent.TabIndex = 101;
            this.lblApparent.Text = "Apparent";
            // 
            // txtPoApp
            // 
            this.txtPoApp.Location = new System.Drawing.Point(90, 198);
            this.txtPoApp.Name = "txtPoApp";
            this.txtPoApp.Size = new System.Drawing.Size(90, 20);
            this.txtPoApp.TabIndex = 102;
            this.txtPoApp.ReadOnly = true;
            this.txtPoApp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(185, 201);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(40, 15);
            this.label13.TabIndex = 103;
            this.label13.Text = "kVA";
            // 
            // txtEApp
            // 
            this.txtEApp.Location = new System.Drawing.Point(260, 198);
            this.txtEApp.Name = "txtEApp";
            this.txtEApp.Size = new System.Drawing.Size(90, 20);
            this.txtEApp.TabIndex = 104;
            this.txtEApp.ReadOnly = true;
            this.txtEApp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lbl_kVAh
            // 
            this.lbl_kVAh.Location = new System.Drawing.Point(355, 201);
            this.lbl_kVAh.Name = "lbl_kVAh";
            this.lbl_kVAh.Size = new System.Drawing.Size(50, 15);
            this.lbl_kVAh.TabIndex = 105;
            this.lbl_kVAh.Text = "kVAh";
            // 
            // labelFreq
            // 
            this.labelFreq.Location = new System.Drawing.Point(8, 233);
            this.labelFreq.Name = "labelFreq";
            this.labelFreq.Size = new System.Drawing.Size(80, 15);
            this.labelFreq.TabIndex = 106;
            this.labelFreq.Text = "Frequency";
            // 
            // textBoxFrequency
            // 
            this.textBoxFrequency.Location = new System.Drawing.Point(90, 230);
            this.textBoxFrequency.Name = "textBoxFrequency";
            this.textBoxFrequency.Size = new System.Drawing.Size(90, 20);
            this.textBoxFrequency.TabIndex = 107;
            this.textBoxFrequency.ReadOnly = true;
            this.textBoxFrequency.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(185, 233);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(40, 15);
            this.label21.TabIndex = 108;
            this.label21.Text = "Hz";
            // 
            // labelUnb
            // 
            this.labelUnb.Location = new System.Drawing.Point(228, 233);
            this.labelUnb.Name = "labelUnb";
            this.labelUnb.Size = new System.Drawing.Size(80, 15);
            this.labelUnb.TabIndex = 109;
            this.labelUnb.Text = "Unbalance";
            // 
            // textBoxUnb
            // 
            this.textBoxUnb.Location = new System.Drawing.Point(310, 230);
            this.textBoxUnb.Name = "textBoxUnb";
            this.textBoxUnb.Size = new System.Drawing.Size(90, 20);
            this.textBoxUnb.TabIndex = 110;
            this.textBoxUnb.ReadOnly = true;
            this.textBoxUnb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(405, 233);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(30, 15);
            this.label22.TabIndex = 111;
            this.label22.Text = "%";
            // 
            // lblFlicker
            // 
            this.lblFlicker.Location = new System.Drawing.Point(470, 8);
            this.lblFlicker.Name = "lblFlicker";
            this.lblFlicker.Size = new System.Drawing.Size(80, 15);
            this.lblFlicker.TabIndex = 112;
            this.lblFlicker.Text = "Flicker";
            this.lblFlicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // labelIfl
            // 
            this.labelIfl.Location = new System.Drawing.Point(510, 26);
            this.labelIfl.Name = "labelIfl";
            this.labelIfl.Size = new System.Drawing.Size(70, 15);
            this.labelIfl.TabIndex = 113;
            this.labelIfl.Text = "Ifl";
            // 
            // labelPst
            // 
            this.labelPst.Location = new System.Drawing.Point(585, 26);
            this.labelPst.Name = "labelPst";
            this.labelPst.Size = new System.Drawing.Size(70, 15);
            this.labelPst.TabIndex = 114;
            this.labelPst.Text = "Pst";
            // 
            // labelPlt
            // 
            this.labelPlt.Location = new System.Drawing.Point(660, 26);
            this.labelPlt.Name = "labelPlt";
            this.labelPlt.Size = new System.Drawing.Size(70, 15);
            this.labelPlt.TabIndex = 115;
            this.labelPlt.Text = "Plt";
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(470, 47);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(35, 15);
            this.label23.TabIndex = 116;
            this.label23.Text = "U1";
            // 
            // txtIflU1
            // 
            this.txtIflU1.Location = new System.Drawing.Point(510, 44);
            this.txtIflU1.Name = "txtIflU1";
            this.txtIflU1.Size = new System.Drawing.Size(70, 20);
            this.txtIflU1.TabIndex = 117;
            this.txtIflU1.ReadOnly = true;
            this.txtIflU1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPstU1
            // 
            this.txtPstU1.Location = new System.Drawing.Point(585, 44);
            this.txtPstU1.Name = "txtPstU1";
            this.txtPstU1.Size = new System.Drawing.Size(70, 20);
            this.txtPstU1.TabIndex = 118;
            this.txtPstU1.ReadOnly = true;
            this.txtPstU1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPltU1
            // 
            this.txtPltU1.Location = new System.Drawing.Point(660, 44);
            this.txtPltU1.Name = "txtPltU1";
            this.txtPltU1.Size = new System.Drawing.Size(70, 20);
            this.txtPltU1.TabIndex = 119;
            this.txtPltU1.ReadOnly = true;
            this.txtPltU1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(470, 71);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(35, 15);
            this.label19.TabIndex = 120;
            this.label19.Text = "U2";
            // 
            // txtIflU2
            // 
            this.txtIflU2.Location = new System.Drawing.Point(510, 68);
            this.txtIflU2.Name = "txtIflU2";
            this.txtIflU2.Size = new System.Drawing.Size(70, 20);
            this.txtIflU2.TabIndex = 121;
            this.txtIflU2.ReadOnly = true;
            this.txtIflU2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPstU2
            // 
            this.txtPstU2.Location = new System.Drawing.Point(585, 68);
            this.txtPstU2.Name = "txtPstU2";
            this.txtPstU2.Size = new System.Drawing.Size(70, 20);
            this.txtPstU2.TabIndex = 122;
            this.txtPstU2.ReadOnly = true;
            this.txtPstU2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPltU2
            // 
            this.txtPltU2.Location = new System.Drawing.Point(660, 68);
            this.txtPltU2.Name = "txtPltU2";
            this.txtPltU2.Size = new System.Drawing.Size(70, 20);
            this.txtPltU2.TabIndex = 123;
            this.txtPltU2.ReadOnly = true;
            this.txtPltU2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(470, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 15);
            this.label4.TabIndex = 124;
            this.label4.Text = "U3";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // txtIflU3
            // 
            this.txtIflU3.Location = new System.Drawing.Point(510, 92);
            this.txtIflU3.Name = "txtIflU3";
            this.txtIflU3.Size = new System.Drawing.Size(70, 20);
            this.txtIflU3.TabIndex = 125;
            this.txtIflU3.ReadOnly = true;
            this.txtIflU3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPstU3
            // 
            this.txtPstU3.Location = new System.Drawing.Point(585, 92);
            this.txtPstU3.Name = "txtPstU3";
            this.txtPstU3.Size = new System.Drawing.Size(70, 20);
            this.txtPstU3.TabIndex = 126;
            this.txtPstU3.ReadOnly = true;
            this.txtPstU3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtPltU3
            // 
            this.txtPltU3.Location = new System.Drawing.Point(660, 92);
            this.txtPltU3.Name = "txtPltU3";
            this.txtPltU3.Size = new System.Drawing.Size(70, 20);
            this.txtPltU3.TabIndex = 127;
            this.txtPltU3.ReadOnly = true;
            this.txtPltU3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxFlickerIfl
            // 
            this.textBoxFlickerIfl.Location = new System.Drawing.Point(510, 116);
            this.textBoxFlickerIfl.Name = "textBoxFlickerIfl";
            this.textBoxFlickerIfl.Size = new System.Drawing.Size(70, 20);
            this.textBoxFlickerIfl.TabIndex = 128;
            this.textBoxFlickerIfl.ReadOnly = true;
            this.textBoxFlickerIfl.Visible = false;
            // 
            // textBoxFlickerPst
            // 
            this.textBoxFlickerPst.Location = new System.Drawing.Point(585, 116);
            this.textBoxFlickerPst.Name = "textBoxFlickerPst";
            this.textBoxFlickerPst.Size = new System.Drawing.Size(70, 20);
            this.textBoxFlickerPst.TabIndex = 129;
            this.textBoxFlickerPst.ReadOnly = true;
            this.textBoxFlickerPst.Visible = false;
            // 
            // textBoxFlickerPlt
            // 
            this.textBoxFlickerPlt.Location = new System.Drawing.Point(660, 116);
            this.textBoxFlickerPlt.Name = "textBoxFlickerPlt";
            this.textBoxFlickerPlt.Size = new System.Drawing.Size(70, 20);
            this.textBoxFlickerPlt.TabIndex = 130;
            this.textBoxFlickerPlt.ReadOnly = true;
            this.textBoxFlickerPlt.Visible = false;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(470, 120);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(150, 15);
            this.label5.TabIndex = 131;
            this.label5.Text = "Vector diagram";
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // zedPhase
            // 
            this.zedPhase.Location = new System.Drawing.Point(470, 138);
            this.zedPhase.Name = "zedPhase";
            this.zedPhase.Size = new System.Drawing.Size(160, 150);
            this.zedPhase.TabIndex = 132;
            // 
            // gaugeControl1
            // 
            this.gaugeControl1.Location = new System.Drawing.Point(670, 140);
            this.gaugeControl1.Name = "gaugeControl1";
            this.gaugeControl1.Size = new System.Drawing.Size(40, 40);
            this.gaugeControl1.TabIndex = 133;
            this.gaugeControl1.Gauges.Add(this.stateIndicatorGauge1);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(675, 190);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(28, 28);
            this.pictureBox1.TabIndex = 134;
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // zedWaveform
            // 
            this.zedWaveform.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedWaveform.Name = "zedWaveform";
            this.zedWaveform.TabIndex = 135;
            this.zedWaveform.Size = new System.Drawing.Size(700, 220);
            // 
            // panelWaveChannels
            // 
            this.panelWaveChannels.Controls.Add(this.checkBox8);
            this.panelWaveChannels.Controls.Add(this.checkBox9);
            this.panelWaveChannels.Controls.Add(this.checkBox10);
            this.panelWaveChannels.Controls.Add(this.checkBox11);
            this.panelWaveChannels.Controls.Add(this.checkBox12);
            this.panelWaveChannels.Controls.Add(this.checkBox13);
            this.panelWaveChannels.Controls.Add(this.checkBox14);
            this.panelWaveChannels.Controls.Add(this.checkBox15);
            this.panelWaveChannels.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelWaveChannels.Name = "panelWaveChannels";
            this.panelWaveChannels.TabIndex = 136;
            this.panelWaveChannels.Size = new System.Drawing.Size(60, 220);
            // 
            // checkBox8
            // 
            this.checkBox8.Location = new System.Drawing.Point(8, 6);
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Size = new System.Drawing.Size(48, 20);
            this.checkBox8.TabIndex = 137;
            this.checkBox8.Text = "U1";
            this.checkBox8.Checked = true;
            this.checkBox8.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox9
            // 
            this.checkBox9.Location = new System.Drawing.Point(8, 28);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new System.Drawing.Size(48, 20);
            this.checkBox9.TabIndex = 138;
            this.checkBox9.Text = "U2";
            this.checkBox9.Checked = true;
            this.checkBox9.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox10
            // 
            this.checkBox10.Location = new System.Drawing.Point(8, 50);
            this.checkBox10.Name = "checkBox10";
            this.checkBox10.Size = new System.Drawing.Size(48, 20);
            this.checkBox10.TabIndex = 139;
            this.checkBox10.Text = "U3";
            this.checkBox10.Checked = true;
            this.checkBox10.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox11
            // 
            this.checkBox11.Location = new System.Drawing.Point(8, 72);
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.Size = new System.Drawing.Size(48, 20);
            this.checkBox11.TabIndex = 140;
            this.checkBox11.Text = "U4";
            // 
            // checkBox12
            // 
            this.checkBox12.Location = new System.Drawing.Point(8, 94);
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.Size = new System.Drawing.Size(48, 20);
            this.checkBox12.TabIndex = 141;
            this.checkBox12.Text = "I1";
            this.checkBox12.Checked = true;
            this.checkBox12.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox13
            // 
            this.checkBox13.Location = new System.Drawing.Point(8, 116);
            this.checkBox13.Name = "checkBox13";
            this.checkBox13.Size = new System.Drawing.Size(48, 20);
            this.checkBox13.TabIndex = 142;
            this.checkBox13.Text = "I2";
            this.checkBox13.Checked = true;
            this.checkBox13.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox14
            // 
            this.checkBox14.Location = new System.Drawing.Point(8, 138);
            this.checkBox14.Name = "checkBox14";
            this.checkBox14.Size = new System.Drawing.Size(48, 20);
            this.checkBox14.TabIndex = 143;
            this.checkBox14.Text = "I3";
            this.checkBox14.Checked = true;
            this.checkBox14.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox15
            // 
            this.checkBox15.Location = new System.Drawing.Point(8, 160);
            this.checkBox15.Name = "checkBox15";
            this.checkBox15.Size = new System.Drawing.Size(48, 20);
            this.checkBox15.TabIndex = 144;
            this.checkBox15.Text = "I4";
            // 
            // splitContainer5
            // 
            this.splitContainer5.Panel1.Controls.Add(this.label24);
            this.splitContainer5.Panel1.Controls.Add(this.label27);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdU1);
            this.splitContainer5.Panel1.Controls.Add(this.label26);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdI1);
            this.splitContainer5.Panel1.Controls.Add(this.label25);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdU2);
            this.splitContainer5.Panel1.Controls.Add(this.label28);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdI2);
            this.splitContainer5.Panel1.Controls.Add(this.label31);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdU3);
            this.splitContainer5.Panel1.Controls.Add(this.label32);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdI3);
            this.splitContainer5.Panel1.Controls.Add(this.label29);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdU4);
            this.splitContainer5.Panel1.Controls.Add(this.label30);
            this.splitContainer5.Panel1.Controls.Add(this.txtThdI4);
            this.splitContainer5.Panel1.Controls.Add(this.labelTHD);
            this.splitContainer5.Panel1.Controls.Add(this.textBoxTHD);
            this.splitContainer5.Panel1.Controls.Add(this.chkPercOfFund_U);
            this.splitContainer5.Panel1.Controls.Add(this.chkPercFund_I);
            this.splitContainer5.Panel1.Controls.Add(this.gaugeControl2);
            this.splitContainer5.Panel1.Controls.Add(this.pictureBox2);
            this.splitContainer5.Panel2.Controls.Add(this.zedGraphControl_Harmonics);
            this.splitContainer5.Panel2.Controls.Add(this.panelHarmChannels);
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.TabIndex = 145;
            this.splitContainer5.Size = new System.Drawing.Size(858, 574);
            this.splitContainer5.SplitterDistance = 200;
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(8, 8);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(150, 15);
            this.label24.TabIndex = 146;
            this.label24.Text = "THD (%)";
            this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            // 
            // label27
            // 
            this.label27.Location = new System.Drawing.Point(8, 31);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(25, 15);
            this.label27.TabIndex = 147;
            this.label27.Text = "U1";
            // 
            // txtThdU1
            // 
            this.txtThdU1.Location = new System.Drawing.Point(35, 28);
            this.txtThdU1.Name = "txtThdU1";
            this.txtThdU1.Size = new System.Drawing.Size(60, 20);
            this.txtThdU1.TabIndex = 148;
            this.txtThdU1.ReadOnly = true;
            this.txtThdU1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label26
            // 
            this.label26.Location = new System.Drawing.Point(100, 31);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(25, 15);
            this.label26.TabIndex = 149;
            this.label26.Text = "I1";
            // 
            // txtThdI1
            // 
            this.txtThdI1.Location = new System.Drawing.Point(127, 28);
            this.txtThdI1.Name = "txtThdI1";
            this.txtThdI1.Size = new System.Drawing.Size(60, 20);
            this.txtThdI1.TabIndex = 150;
            this.txtThdI1.ReadOnly = true;
            this.txtThdI1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(8, 55);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(25, 15);
            this.label25.TabIndex = 151;
            this.label25.Text = "U2";
            // 
            // txtThdU2
            // 
            this.txtThdU2.Location = new System.Drawing.Point(35, 52);
            this.txtThdU2.Name = "txtThdU2";
            this.txtThdU2.Size = new System.Drawing.Size(60, 20);
            this.txtThdU2.TabIndex = 152;
            this.txtThdU2.ReadOnly = true;
            this.txtThdU2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(100, 55);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(25, 15);
            this.label28.TabIndex = 153;
            this.label28.Text = "I2";
            // 
            // txtThdI2
            // 
            this.txtThdI2.Location = new System.Drawing.Point(127, 52);
            this.txtThdI2.Name = "txtThdI2";
            this.txtThdI2.Size = new System.Drawing.Size(60, 20);
            this.txtThdI2.TabIndex = 154;
            this.txtThdI2.ReadOnly = true;
            this.txtThdI2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label31
            // 
            this.label31.Location = new System.Drawing.Point(8, 79);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(25, 15);
            this.label31.TabIndex = 155;
            this.label31.Text = "U3";
            // 
            // txtThdU3
            // 
            this.txtThdU3.Location = new System.Drawing.Point(35, 76);
            this.txtThdU3.Name = "txtThdU3";
            this.txtThdU3.Size = new System.Drawing.Size(60, 20);
            this.txtThdU3.TabIndex = 156;
            this.txtThdU3.ReadOnly = true;
            this.txtThdU3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label32
            // 
            this.label32.Location = new System.Drawing.Point(100, 79);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(25, 15);
            this.label32.TabIndex = 157;
            this.label32.Text = "I3";
            // 
            // txtThdI3
            // 
            this.txtThdI3.Location = new System.Drawing.Point(127, 76);
            this.txtThdI3.Name = "txtThdI3";
            this.txtThdI3.Size = new System.Drawing.Size(60, 20);
            this.txtThdI3.TabIndex = 158;
            this.txtThdI3.ReadOnly = true;
            this.txtThdI3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(8, 103);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(25, 15);
            this.label29.TabIndex = 159;
            this.label29.Text = "U4";
            // 
            // txtThdU4
            // 
            this.txtThdU4.Location = new System.Drawing.Point(35, 100);
            this.txtThdU4.Name = "txtThdU4";
            this.txtThdU4.Size = new System.Drawing.Size(60, 20);
            this.txtThdU4.TabIndex = 160;
            this.txtThdU4.ReadOnly = true;
            this.txtThdU4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label30
            // 
            this.label30.Location = new System.Drawing.Point(100, 103);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(25, 15);
            this.label30.TabIndex = 161;
            this.label30.Text = "I4";
            // 
            // txtThdI4
            // 
            this.txtThdI4.Location = new System.Drawing.Point(127, 100);
            this.txtThdI4.Name = "txtThdI4";
            this.txtThdI4.Size = new System.Drawing.Size(60, 20);
            this.txtThdI4.TabIndex = 162;
            this.txtThdI4.ReadOnly = true;
            this.txtThdI4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelTHD
            // 
            this.labelTHD.Location = new System.Drawing.Point(8, 127);
            this.labelTHD.Name = "labelTHD";
            this.labelTHD.Size = new System.Drawing.Size(25, 15);
            this.labelTHD.TabIndex = 163;
            this.labelTHD.Text = "THD";
            this.labelTHD.Visible = false;
            // 
            // textBoxTHD
            // 
            this.textBoxTHD.Location = new System.Drawing.Point(35, 124);
            this.textBoxTHD.Name = "textBoxTHD";
            this.textBoxTHD.Size = new System.Drawing.Size(60, 20);
            this.textBoxTHD.TabIndex = 164;
            this.textBoxTHD.ReadOnly = true;
            this.textBoxTHD.Visible = false;
            // 
            // chkPercOfFund_U
            // 
            this.chkPercOfFund_U.Location = new System.Drawing.Point(8, 152);
            this.chkPercOfFund_U.Name = "chkPercOfFund_U";
            this.chkPercOfFund_U.Size = new System.Drawing.Size(185, 20);
            this.chkPercOfFund_U.TabIndex = 165;
            this.chkPercOfFund_U.Text = "U in % of fundamental";
            // 
            // chkPercFund_I
            // 
            this.chkPercFund_I.Location = new System.Drawing.Point(8, 174);
            this.chkPercFund_I.Name = "chkPercFund_I";
            this.chkPercFund_I.Size = new System.Drawing.Size(185, 20);
            this.chkPercFund_I.TabIndex = 166;
            this.chkPercFund_I.Text = "I in % of fundamental";
            // 
            // gaugeControl2
            // 
            this.gaugeControl2.Location = new System.Drawing.Point(8, 204);
            this.gaugeControl2.Name = "gaugeControl2";
            this.gaugeControl2.Size = new System.Drawing.Size(40, 40);
            this.gaugeControl2.TabIndex = 167;
            this.gaugeControl2.Gauges.Add(this.stateIndicatorGauge2);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new System.Drawing.Point(60, 210);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(28, 28);
            this.pictureBox2.TabIndex = 168;
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // zedGraphControl_Harmonics
            // 
            this.zedGraphControl_Harmonics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zedGraphControl_Harmonics.Name = "zedGraphControl_Harmonics";
            this.zedGraphControl_Harmonics.TabIndex = 169;
            this.zedGraphControl_Harmonics.Size = new System.Drawing.Size(500, 480);
            // 
            // panelHarmChannels
            // 
            this.panelHarmChannels.Controls.Add(this.checkBox2);
            this.panelHarmChannels.Controls.Add(this.checkBox3);
            this.panelHarmChannels.Controls.Add(this.checkBox4);
            this.panelHarmChannels.Controls.Add(this.checkBoxHarmonicsNEarth);
            this.panelHarmChannels.Controls.Add(this.checkBox5);
            this.panelHarmChannels.Controls.Add(this.checkBox6);
            this.panelHarmChannels.Controls.Add(this.checkBox7);
            this.panelHarmChannels.Controls.Add(this.checkBoxHarmonicsLN);
            this.panelHarmChannels.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelHarmChannels.Name = "panelHarmChannels";
            this.panelHarmChannels.TabIndex = 170;
            this.panelHarmChannels.Size = new System.Drawing.Size(60, 480);
            // 
            // checkBox2
            // 
            this.checkBox2.Location = new System.Drawing.Point(8, 6);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(48, 20);
            this.checkBox2.TabIndex = 171;
            this.checkBox2.Text = "U1";
            this.checkBox2.Checked = true;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox3
            // 
            this.checkBox3.Location = new System.Drawing.Point(8, 28);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(48, 20);
            this.checkBox3.TabIndex = 172;
            this.checkBox3.Text = "U2";
            // 
            // checkBox4
            // 
            this.checkBox4.Location = new System.Drawing.Point(8, 50);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(48, 20);
            this.checkBox4.TabIndex = 173;
            this.checkBox4.Text = "U3";
            // 
            // checkBoxHarmonicsNEarth
            // 
            this.checkBoxHarmonicsNEarth.Location = new System.Drawing.Point(8, 72);
            this.checkBoxHarmonicsNEarth.Name = "checkBoxHarmonicsNEarth";
            this.checkBoxHarmonicsNEarth.Size = new System.Drawing.Size(48, 20);
            this.checkBoxHarmonicsNEarth.TabIndex = 174;
            this.checkBoxHarmonicsNEarth.Text = "U4";
            // 
            // checkBox5
            // 
            this.checkBox5.Location = new System.Drawing.Point(8, 94);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(48, 20);
            this.checkBox5.TabIndex = 175;
            this.checkBox5.Text = "I1";
            this.checkBox5.Checked = true;
            this.checkBox5.CheckState = System.Windows.Forms.CheckState.Checked;
            // 
            // checkBox6
            // 
            this.checkBox6.Location = new System.Drawing.Point(8, 116);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new System.Drawing.Size(48, 20);
            this.checkBox6.TabIndex = 176;
            this.checkBox6.Text = "I2";
            // 
            // checkBox7
            // 
            this.checkBox7.Location = new System.Drawing.Point(8, 138);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new System.Drawing.Size(48, 20);
            this.checkBox7.TabIndex = 177;
            this.checkBox7.Text = "I3";
            // 
            // checkBoxHarmonicsLN
            // 
            this.checkBoxHarmonicsLN.Location = new System.Drawing.Point(8, 160);
            this.checkBoxHarmonicsLN.Name = "checkBoxHarmonicsLN";
            this.checkBoxHarmonicsLN.Size = new System.Drawing.Size(48, 20);
            this.checkBoxHarmonicsLN.TabIndex = 178;
            this.checkBoxHarmonicsLN.Text = "I4";
            // 
            // stateIndicatorGauge1
            // 
            this.stateIndicatorGauge1.Indicators.Add(this.stateIndicatorComponent1);
            // 
            // stateIndicatorGauge2
            // 
            this.stateIndicatorGauge2.Indicators.Add(this.stateIndicatorComponent2);
            // 
            // saveFileDialogDownloadMPQ
            // 
            this.saveFileDialogDownloadMPQ.DefaultExt = "mpq";
            // 
            // Main
            // 
            this.Controls.Add(this.splitContainerControl1);
            this.Controls.Add(this.menuStrip1);
            this.ClientSize = new System.Drawing.Size(1200, 800);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SC Controller";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Main_KeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            this.tabControlRealTime.ResumeLayout(false);
            this.tabPageRealTime.ResumeLayout(false);
            this.tabPageRealTime.PerformLayout();
            this.panelWaveChannels.ResumeLayout(false);
            this.panelWaveChannels.PerformLayout();
            this.tabPageHarmonics.ResumeLayout(false);
            this.tabPageHarmonics.PerformLayout();
            this.panelHarmChannels.ResumeLayout(false);
            this.panelHarmChannels.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
