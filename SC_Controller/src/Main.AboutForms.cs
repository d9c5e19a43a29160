/*
 * Declares shared members of the main form and two About dialogs that show the application version
 * and, in one of them, meter details. In AboutFormCalrevel the constructor builds the layout,
 * applies one of three brandings from the CA and IPP mode flags, then sets the shared localized
 * texts. UpdateView copies the meter fields from State.CurrentVersions, and closing only hides
 * that dialog, so one instance can be updated and shown again. AboutFormCAIxralin takes its layout
 * and texts from its resource file and then replaces some captions and logos with localized texts
 * and images.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Management;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using DevExpress.XtraEditors;
using DevExpress.XtraGauges.Win;
using ZedGraph;

using DomainEntities;
using BoSC;

using ZalraNo;
using ZalraNo.Utils;
using ZalraNo.Connection;

using IxviRio;
using SC_Controller.Utilities;

using DevExpress.Utils;
using DevExpress.LookAndFeel;

using SC.DomainEntities;


namespace SC_Controller
{
    /// <summary>
    /// The main form for the Calrevel Graphic User Interface
    /// </summary>
    public partial class Main : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Fully opaque (alpha 255) color; being static, one value is shared by every Main
        /// instance.
        /// </summary>
        private static Color lighterScreen = Color.FromArgb(255, 240, 240, 225);        

        /// <summary>
        /// Values run NOT_CONNECTED = 0, INITIAL = 0, CONNECTED = 1, DISABLE_ACTIONS = 2,
        /// ENABLE_ABORT_CONNECTION = 3 and ENABLE_ABORT_DOWNLOAD = 4, because each member without
        /// an initializer is one more than the member before it.
        /// </summary>
        private enum GuiModeType
        {
            NOT_CONNECTED,
            /// <summary>
            /// An alias that shares the value 0 with NOT_CONNECTED, so a switch cannot have case
            /// labels for both, and converting 0 to text can give either name.
            /// </summary>
            INITIAL = NOT_CONNECTED,
            CONNECTED,
            DISABLE_ACTIONS,
            ENABLE_ABORT_CONNECTION,
            ENABLE_ABORT_DOWNLOAD
        }

        private delegate void NoArgsDelegate();
        private delegate void ObjectArrayDelegate(object[] args);

        public delegate void UpdateViewDelegate(CommandCompletedEventArgs cea);

        /// <summary>
        /// Static, so the flag is shared by the whole application rather than held per form; it
        /// starts false.
        /// </summary>
        internal static bool PQ_INCLUDED = false;
    }

    /// <summary>
    /// About dialog for the Calrevel edition, whose branding switches on the CA and IPP modes. It is
    /// hidden rather than closed so it can be reused.
    /// </summary>
    public class AboutFormCalrevel : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label labelSerial;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelModel;
        private System.Windows.Forms.Label labelModelName;
        private System.Windows.Forms.GroupBox groupBoxApp;
        private System.Windows.Forms.Label labelApp;
        private System.Windows.Forms.Label appVersionLabel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelAppName;
        private System.Windows.Forms.Label labelDsp;
        private System.Windows.Forms.Label labelDspVersion;
        private System.Windows.Forms.Label labelTopAvr;
        private System.Windows.Forms.Label labelTopAvrVersion;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelMotherBoardAvrVersion;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelFPGAVersion;
        private System.Windows.Forms.PictureBox picCA;

        protected override void Dispose( bool disposing )
        {
            // Only an explicit Dispose releases the contained components; the finalizer path
            // passes false and leaves managed objects alone.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutFormCalrevel));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelMotherBoardAvrVersion = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelFPGAVersion = new System.Windows.Forms.Label();
            this.labelDsp = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelDspVersion = new System.Windows.Forms.Label();
            this.labelTopAvr = new System.Windows.Forms.Label();
            this.labelModel = new System.Windows.Forms.Label();
            this.labelModelName = new System.Windows.Forms.Label();
            this.labelTopAvrVersion = new System.Windows.Forms.Label();
            this.groupBoxApp = new System.Windows.Forms.GroupBox();
            this.labelApp = new System.Windows.Forms.Label();
            this.appVersionLabel = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelAppName = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.picCA = new System.Windows.Forms.PictureBox();
            this.groupBox2.SuspendLayout();
            this.groupBoxApp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCA)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.labelMotherBoardAvrVersion);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.labelFPGAVersion);
            this.groupBox2.Controls.Add(this.labelDsp);
            this.groupBox2.Controls.Add(this.labelSerial);
            this.groupBox2.Controls.Add(this.labelSerialNumber);
            this.groupBox2.Controls.Add(this.labelDspVersion);
            this.groupBox2.Controls.Add(this.labelTopAvr);
            this.groupBox2.Controls.Add(this.labelModel);
            this.groupBox2.Controls.Add(this.labelModelName);
            this.groupBox2.Controls.Add(this.labelTopAvrVersion);
            this.groupBox2.Location = new System.Drawing.Point(12, 120);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(320, 191);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Meter";
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(34, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 14;
            this.label3.Text = "Motherboard AVR";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelMotherBoardAvrVersion
            // 
            this.labelMotherBoardAvrVersion.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelMotherBoardAvrVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelMotherBoardAvrVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelMotherBoardAvrVersion.Location = new System.Drawing.Point(144, 135);
            this.labelMotherBoardAvrVersion.Name = "labelMotherBoardAvrVersion";
            this.labelMotherBoardAvrVersion.Size = new System.Drawing.Size(160, 16);
            this.labelMotherBoardAvrVersion.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(34, 161);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(104, 16);
            this.label5.TabIndex = 12;
            this.label5.Text = "FPGA";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelFPGAVersion
            // 
            this.labelFPGAVersion.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelFPGAVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelFPGAVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelFPGAVersion.Location = new System.Drawing.Point(144, 160);
            this.labelFPGAVersion.Name = "labelFPGAVersion";
            this.labelFPGAVersion.Size = new System.Drawing.Size(160, 16);
            this.labelFPGAVersion.TabIndex = 13;
            // 
            // labelDsp
            // 
            this.labelDsp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDsp.Location = new System.Drawing.Point(34, 86);
            this.labelDsp.Name = "labelDsp";
            this.labelDsp.Size = new System.Drawing.Size(104, 16);
            this.labelDsp.TabIndex = 10;
            this.labelDsp.Text = "DSP";
            this.labelDsp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelSerial
            // 
            this.labelSerial.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSerial.Location = new System.Drawing.Point(34, 51);
            this.labelSerial.Name = "labelSerial";
            this.labelSerial.Size = new System.Drawing.Size(104, 16);
            this.labelSerial.TabIndex = 6;
            this.labelSerial.Text = "Serial number";
            this.labelSerial.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelSerialNumber.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelSerialNumber.Location = new System.Drawing.Point(144, 50);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(160, 16);
            this.labelSerialNumber.TabIndex = 7;
            // 
            // labelDspVersion
            // 
            this.labelDspVersion.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelDspVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelDspVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelDspVersion.Location = new System.Drawing.Point(144, 85);
            this.labelDspVersion.Name = "labelDspVersion";
            this.labelDspVersion.Size = new System.Drawing.Size(160, 16);
            this.labelDspVersion.TabIndex = 11;
            // 
            // labelTopAvr
            // 
            this.labelTopAvr.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTopAvr.Location = new System.Drawing.Point(34, 111);
            this.labelTopAvr.Name = "labelTopAvr";
            this.labelTopAvr.Size = new System.Drawing.Size(104, 16);
            this.labelTopAvr.TabIndex = 8;
            this.labelTopAvr.Text = "Top AVR";
            this.labelTopAvr.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelModel
            // 
            this.labelModel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelModel.Location = new System.Drawing.Point(34, 26);
            this.labelModel.Name = "labelModel";
            this.labelModel.Size = new System.Drawing.Size(104, 16);
            this.labelModel.TabIndex = 2;
            this.labelModel.Text = "Model";
            this.labelModel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelModelName
            // 
            this.labelModelName.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelModelName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelModelName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelModelName.Location = new System.Drawing.Point(144, 25);
            this.labelModelName.Name = "labelModelName";
            this.labelModelName.Size = new System.Drawing.Size(160, 16);
            this.labelModelName.TabIndex = 3;
            // 
            // labelTopAvrVersion
            // 
            this.labelTopAvrVersion.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelTopAvrVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelTopAvrVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelTopAvrVersion.Location = new System.Drawing.Point(144, 110);
            this.labelTopAvrVersion.Name = "labelTopAvrVersion";
            this.labelTopAvrVersion.Size = new System.Drawing.Size(160, 16);
            this.labelTopAvrVersion.TabIndex = 9;
            // 
            // groupBoxApp
            // 
            this.groupBoxApp.Controls.Add(this.labelApp);
            this.groupBoxApp.Controls.Add(this.appVersionLabel);
            this.groupBoxApp.Location = new System.Drawing.Point(12, 46);
            this.groupBoxApp.Name = "groupBoxApp";
            this.groupBoxApp.Size = new System.Drawing.Size(320, 56);
            this.groupBoxApp.TabIndex = 7;
            this.groupBoxApp.TabStop = false;
            this.groupBoxApp.Text = "Calrevel PQ Controller";
            // 
            // labelApp
            // 
            this.labelApp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelApp.Location = new System.Drawing.Point(34, 29);
            this.labelApp.Name = "labelApp";
            this.labelApp.Size = new System.Drawing.Size(104, 16);
            this.labelApp.TabIndex = 2;
            this.labelApp.Text = "Version";
            this.labelApp.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // appVersionLabel
            // 
            this.appVersionLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.appVersionLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.appVersionLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.appVersionLabel.Location = new System.Drawing.Point(144, 28);
            this.appVersionLabel.Name = "appVersionLabel";
            this.appVersionLabel.Size = new System.Drawing.Size(160, 16);
            this.appVersionLabel.TabIndex = 3;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(257, 403);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "button1";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // labelAppName
            // 
            this.labelAppName.AutoSize = true;
            this.labelAppName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAppName.Location = new System.Drawing.Point(13, 13);
            this.labelAppName.Name = "labelAppName";
            this.labelAppName.Size = new System.Drawing.Size(57, 20);
            this.labelAppName.TabIndex = 10;
            this.labelAppName.Text = "label1";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::SC_Controller.Properties.Resources.Calrevel_logga;
            this.pictureBox1.Location = new System.Drawing.Point(12, 328);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(145, 63);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 394);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(135, 16);
            this.label1.TabIndex = 12;
            this.label1.Text = "Calrevel Sweden AB";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 410);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(135, 16);
            this.label2.TabIndex = 13;
            this.label2.Text = "www.calrevel.example";
            // 
            // picCA
            // 
            this.picCA.Image = global::SC_Controller.Properties.Resources.Logo_Ixralin;
            this.picCA.Location = new System.Drawing.Point(12, 352);
            this.picCA.Name = "picCA";
            this.picCA.Size = new System.Drawing.Size(226, 74);
            this.picCA.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picCA.TabIndex = 14;
            this.picCA.TabStop = false;
            this.picCA.Visible = false;
            // 
            // AboutFormCalrevel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 438);
            this.Controls.Add(this.picCA);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelAppName);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBoxApp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AboutFormCalrevel";
            this.Text = "AboutFormCalrevel";
            this.groupBox2.ResumeLayout(false);
            this.groupBoxApp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCA)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// InitializeComponent must run first, because every later line writes to controls that it
        /// creates.
        /// </summary>
        public AboutFormCalrevel()
        {
            InitializeComponent();
            // Replaces the icon that InitializeComponent loaded from the form resources.
            this.Icon = Properties.Resources.Calrevel;
            this.buttonOK.Click += new EventHandler(buttonOK_Click);

            // The chained assignment gives the group title and the large heading the same default
            // product name.
            this.groupBoxApp.Text = this.labelAppName.Text = "Calrevel SC Controller";

            // The branding checks run in order, so a later block overrides an earlier one. With
            // both CAMode and IPPMode true, the IPP block runs last: the icon becomes null, both
            // logos are hidden and the IPP name is shown.
            if (Utilities.Utilities.CAMode)
            {
                this.Icon = Properties.Resources.CAIxralin;
                // Hides the default logo and the two text lines under it; picCA uses the same area
                // of the form.
                this.pictureBox1.Visible = this.label1.Visible = this.label2.Visible = false;
                this.picCA.Visible = true;

                this.groupBoxApp.Text = this.labelAppName.Text = Utilities.Utilities.CA_ApplicationName;
            }

            if (Utilities.Utilities.IPPMode)
            {
                this.Icon = null;
                this.pictureBox1.Visible = this.label1.Visible = this.label2.Visible = false;
                this.picCA.Visible = false;

                this.groupBoxApp.Text = this.labelAppName.Text = Utilities.Utilities.IPP_ApplicationName;
            }

            // These captions are applied after the branding blocks and do not touch groupBoxApp or
            // labelAppName, so the branded application name stays in place.
            this.Text = AppTextsCalrevel.ABOUT;
            this.groupBox2.Text = AppTextsCalrevel.METER;
            this.labelApp.Text = AppTextsCalrevel.VERSION;
            this.labelModel.Text = AppTextsCalrevel.MODEL;
            this.labelSerial.Text = AppTextsCalrevel.SERIAL_NUMBER;
            this.buttonOK.Text = AppTextsCalrevel.OK;

            // The version comes from the running application's assembly, not from the meter.
            this.appVersionLabel.Text = Application.ProductVersion;
        }

        /// <summary>
        /// Refreshes the six meter fields from State.CurrentVersions. When no versions are known,
        /// each field is set to an empty string, so values from an earlier read do not stay on
        /// screen. Every write goes through InvokeHelper.SetText rather than assigning Text
        /// directly.
        /// </summary>
        public void UpdateView()
        {
            if (State.CurrentVersions != null)
            {
                ZalraNo.Utils.InvokeHelper.SetText(this.labelSerialNumber, State.CurrentVersions.SerialNumber);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelModelName, State.CurrentVersions.ModelName);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelDspVersion, State.CurrentVersions.VersionDSP);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelTopAvrVersion, State.CurrentVersions.VersionTopAVR);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelMotherBoardAvrVersion, State.CurrentVersions.VersionMotherBoardAVR);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelFPGAVersion, State.CurrentVersions.VersionFPGA);
            }
            else
            {
                ZalraNo.Utils.InvokeHelper.SetText(this.labelSerialNumber, string.Empty);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelModelName, string.Empty);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelDspVersion, string.Empty);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelTopAvrVersion, string.Empty);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelMotherBoardAvrVersion, string.Empty);
                ZalraNo.Utils.InvokeHelper.SetText(this.labelFPGAVersion, string.Empty);
            }
        }

        /// <summary>
        /// Close raises OnClosing, which cancels the close, so this button only hides the dialog.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Cancels every close, including from the title bar, and hides the form instead, so the
        /// instance and its labels stay alive for later UpdateView calls. base.OnClosing is not
        /// called, so handlers attached to the Closing event are not raised.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }

    /// <summary>
    /// About dialog with CA and Ixralin branding. Layout and texts come from the form's resource
    /// file.
    /// </summary>
    public class AboutFormCAIxralin : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.GroupBox groupBoxApp;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label appVersionLabel;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Panel panelCalrevelTech;
        private System.Windows.Forms.Panel panelHeadCA;
        private System.Windows.Forms.PictureBox pictureBoxIxralin;
        private System.Windows.Forms.PictureBox pictureBoxCalrevelTech;
        private System.Windows.Forms.Label labelAppName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;

        private System.Windows.Forms.Label labelDsp;
        private System.Windows.Forms.Label labelSerial;
        private System.Windows.Forms.Label labelSerialNumber;
        private System.Windows.Forms.Label labelDspVersion;
        private System.Windows.Forms.Label labelContr;
        private System.Windows.Forms.Label labelModel;
        private System.Windows.Forms.Label labelModelName;
        private System.Windows.Forms.Label labelContVersion;

        /// <summary>
        /// InitializeComponent applies the layout and texts from the resource file. The assignments
        /// below then replace some of those texts with localized strings, and replace the logos
        /// with images from the project resources.
        /// </summary>
        public AboutFormCAIxralin()
        {
            InitializeComponent();

            this.groupBox2.Text = AppTextsCalrevel.METER;
            this.Text = AppTextsCalrevel.ABOUT;
            this.pictureBoxIxralin.Image = Properties.Resources.Logo_Ixralin;
            this.pictureBoxCalrevelTech.Image = Properties.Resources.calrevel_technology_logo_utantext;
 
            this.appVersionLabel.Text = Application.ProductVersion;
            this.okButton.Text = AppTextsCalrevel.OK;

            this.labelModel.Text = AppTextsCalrevel.MODEL;
            this.labelSerial.Text = AppTextsCalrevel.SERIAL_NUMBER;
            this.labelContr.Text = AppTextsCalrevel.CONTROLLER_VERSION;
            this.labelDsp.Text = AppTextsCalrevel.DSP_VERSION;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutFormCAIxralin));
            this.okButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.appVersionLabel = new System.Windows.Forms.Label();
            this.groupBoxApp = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.labelDsp = new System.Windows.Forms.Label();
            this.labelSerial = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelDspVersion = new System.Windows.Forms.Label();
            this.labelContr = new System.Windows.Forms.Label();
            this.labelModel = new System.Windows.Forms.Label();
            this.labelModelName = new System.Windows.Forms.Label();
            this.labelContVersion = new System.Windows.Forms.Label();
            this.panelCalrevelTech = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.pictureBoxCalrevelTech = new System.Windows.Forms.PictureBox();
            this.panelHeadCA = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.labelAppName = new System.Windows.Forms.Label();
            this.pictureBoxIxralin = new System.Windows.Forms.PictureBox();
            this.groupBoxApp.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panelCalrevelTech.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCalrevelTech)).BeginInit();
            this.panelHeadCA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIxralin)).BeginInit();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // appVersionLabel
            // 
            this.appVersionLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.appVersionLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.appVersionLabel, "appVersionLabel");
            this.appVersionLabel.Name = "appVersionLabel";
            // 
            // groupBoxApp
            // 
            this.groupBoxApp.Controls.Add(this.label2);
            this.groupBoxApp.Controls.Add(this.appVersionLabel);
            resources.ApplyResources(this.groupBoxApp, "groupBoxApp");
            this.groupBoxApp.Name = "groupBoxApp";
            this.groupBoxApp.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelDsp);
            this.groupBox2.Controls.Add(this.labelSerial);
            this.groupBox2.Controls.Add(this.labelSerialNumber);
            this.groupBox2.Controls.Add(this.labelDspVersion);
            this.groupBox2.Controls.Add(this.labelContr);
            this.groupBox2.Controls.Add(this.labelModel);
            this.groupBox2.Controls.Add(this.labelModelName);
            this.groupBox2.Controls.Add(this.labelContVersion);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // labelDsp
            // 
            resources.ApplyResources(this.labelDsp, "labelDsp");
            this.labelDsp.Name = "labelDsp";
            // 
            // labelSerial
            // 
            resources.ApplyResources(this.labelSerial, "labelSerial");
            this.labelSerial.Name = "labelSerial";
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelSerialNumber.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelSerialNumber, "labelSerialNumber");
            this.labelSerialNumber.Name = "labelSerialNumber";
            // 
            // labelDspVersion
            // 
            this.labelDspVersion.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelDspVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelDspVersion, "labelDspVersion");
            this.labelDspVersion.Name = "labelDspVersion";
            // 
            // labelContr
            // 
            resources.ApplyResources(this.labelContr, "labelContr");
            this.labelContr.Name = "labelContr";
            // 
            // labelModel
            // 
            resources.ApplyResources(this.labelModel, "labelModel");
            this.labelModel.Name = "labelModel";
            // 
            // labelModelName
            // 
            this.labelModelName.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelModelName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelModelName, "labelModelName");
            this.labelModelName.Name = "labelModelName";
            // 
            // labelContVersion
            // 
            this.labelContVersion.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.labelContVersion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.labelContVersion, "labelContVersion");
            this.labelContVersion.Name = "labelContVersion";
            // 
            // panelCalrevelTech
            // 
            this.panelCalrevelTech.Controls.Add(this.label8);
            this.panelCalrevelTech.Controls.Add(this.pictureBoxCalrevelTech);
            resources.ApplyResources(this.panelCalrevelTech, "panelCalrevelTech");
            this.panelCalrevelTech.Name = "panelCalrevelTech";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // pictureBoxCalrevelTech
            // 
            resources.ApplyResources(this.pictureBoxCalrevelTech, "pictureBoxCalrevelTech");
            this.pictureBoxCalrevelTech.Name = "pictureBoxCalrevelTech";
            this.pictureBoxCalrevelTech.TabStop = false;
            // 
            // panelHeadCA
            // 
            this.panelHeadCA.Controls.Add(this.label6);
            this.panelHeadCA.Controls.Add(this.label4);
            this.panelHeadCA.Controls.Add(this.labelAppName);
            this.panelHeadCA.Controls.Add(this.pictureBoxIxralin);
            resources.ApplyResources(this.panelHeadCA, "panelHeadCA");
            this.panelHeadCA.Name = "panelHeadCA";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // labelAppName
            // 
            resources.ApplyResources(this.labelAppName, "labelAppName");
            this.labelAppName.Name = "labelAppName";
            // 
            // pictureBoxIxralin
            // 
            this.pictureBoxIxralin.Image = global::SC_Controller.Properties.Resources.Logo_Ixralin;
            resources.ApplyResources(this.pictureBoxIxralin, "pictureBoxIxralin");
            this.pictureBoxIxralin.Name = "pictureBoxIxralin";
            this.pictureBoxIxralin.TabStop = false;
            // 
            // AboutFormCAIxralin
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.panelHeadCA);
            this.Controls.Add(this.panelCalrevelTech);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBoxApp);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AboutFormCAIxralin";
            this.TopMost = true;
            this.Paint += new PaintEventHandler(OnPaint);
            this.groupBoxApp.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panelCalrevelTech.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCalrevelTech)).EndInit();
            this.panelHeadCA.ResumeLayout(false);
            this.panelHeadCA.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIxralin)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
       
        /// <summary>
        /// This form's OnClosing leaves Cancel false, so unlike AboutFormCalrevel this button
        /// really closes the dialog.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void reqVerInfoButton_Click(object sender, EventArgs e)
        {
        }

        public delegate void ControlTextUpateMethod(Control control, string text);
        /// <summary>
        /// Its signature matches ControlTextUpateMethod, so it can be wrapped in that delegate. It
        /// assigns Text directly, which Windows Forms allows only on the thread that created the
        /// control.
        /// </summary>
        public void SetControlText(Control control, string text)
        {
            control.Text = text;
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
        }
    }

}
