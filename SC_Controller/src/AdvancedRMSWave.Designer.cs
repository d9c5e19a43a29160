namespace SC_Controller
{
    partial class AdvancedRMSWave
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.groupBoxSagSwellWaveForm = new System.Windows.Forms.GroupBox();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.numericUpDown11 = new System.Windows.Forms.NumericUpDown();
            this.labelRecWavef = new System.Windows.Forms.Label();
            this.labelPosttrigWavf = new System.Windows.Forms.Label();
            this.labelPretrigWavf = new System.Windows.Forms.Label();
            this.numericUpDown12 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownHysteresis = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numericUpDownPosttrig = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.numericUpDownPretrig = new System.Windows.Forms.NumericUpDown();
            this.labelStorageintervalPower = new System.Windows.Forms.Label();
            this.checkBoxSlidingReference = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.numericUpDownSwellLimit = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.numericUpDownSagLimit = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.lblRecWave = new System.Windows.Forms.Label();
            this.lblWavePost = new System.Windows.Forms.Label();
            this.lblWavePre = new System.Windows.Forms.Label();
            this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown4 = new System.Windows.Forms.NumericUpDown();
            this.lblRMSPre = new System.Windows.Forms.Label();
            this.numericUpDown5 = new System.Windows.Forms.NumericUpDown();
            this.lblRMSPost = new System.Windows.Forms.Label();
            this.groupRMS = new System.Windows.Forms.GroupBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.lblRecRMS = new System.Windows.Forms.Label();
            this.btnCancelConfig = new System.Windows.Forms.Button();
            this.btnOKConfig = new System.Windows.Forms.Button();
            this.numericTextBox9 = new Utilities.NumericTextBox();
            this.groupBoxSagSwellWaveForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHysteresis)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosttrig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPretrig)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSwellLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSagLimit)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).BeginInit();
            this.groupRMS.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSagSwellWaveForm
            // 
            this.groupBoxSagSwellWaveForm.Controls.Add(this.checkBox3);
            this.groupBoxSagSwellWaveForm.Controls.Add(this.numericUpDown11);
            this.groupBoxSagSwellWaveForm.Controls.Add(this.labelRecWavef);
            this.groupBoxSagSwellWaveForm.Controls.Add(this.labelPosttrigWavf);
            this.groupBoxSagSwellWaveForm.Controls.Add(this.labelPretrigWavf);
            this.groupBoxSagSwellWaveForm.Controls.Add(this.numericUpDown12);
            this.groupBoxSagSwellWaveForm.Location = new System.Drawing.Point(24, 176);
            this.groupBoxSagSwellWaveForm.Name = "groupBoxSagSwellWaveForm";
            this.groupBoxSagSwellWaveForm.Size = new System.Drawing.Size(301, 117);
            this.groupBoxSagSwellWaveForm.TabIndex = 23;
            this.groupBoxSagSwellWaveForm.TabStop = false;
            this.groupBoxSagSwellWaveForm.Text = "Waveforms";
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(227, 23);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(15, 14);
            this.checkBox3.TabIndex = 25;
            this.checkBox3.Tag = "B5";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // numericUpDown11
            // 
            this.numericUpDown11.Location = new System.Drawing.Point(227, 76);
            this.numericUpDown11.Name = "numericUpDown11";
            this.numericUpDown11.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown11.TabIndex = 22;
            this.numericUpDown11.Tag = "BG";
            // 
            // labelRecWavef
            // 
            this.labelRecWavef.Location = new System.Drawing.Point(29, 18);
            this.labelRecWavef.Name = "labelRecWavef";
            this.labelRecWavef.Size = new System.Drawing.Size(192, 23);
            this.labelRecWavef.TabIndex = 24;
            this.labelRecWavef.Text = "Record waveforms";
            this.labelRecWavef.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelPosttrigWavf
            // 
            this.labelPosttrigWavf.Location = new System.Drawing.Point(29, 73);
            this.labelPosttrigWavf.Name = "labelPosttrigWavf";
            this.labelPosttrigWavf.Size = new System.Drawing.Size(192, 23);
            this.labelPosttrigWavf.TabIndex = 20;
            this.labelPosttrigWavf.Text = "Posttrig (cycles)";
            this.labelPosttrigWavf.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelPretrigWavf
            // 
            this.labelPretrigWavf.Location = new System.Drawing.Point(32, 47);
            this.labelPretrigWavf.Name = "labelPretrigWavf";
            this.labelPretrigWavf.Size = new System.Drawing.Size(189, 23);
            this.labelPretrigWavf.TabIndex = 19;
            this.labelPretrigWavf.Text = "Pretrig (cycles)";
            this.labelPretrigWavf.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDown12
            // 
            this.numericUpDown12.Location = new System.Drawing.Point(227, 50);
            this.numericUpDown12.Name = "numericUpDown12";
            this.numericUpDown12.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown12.TabIndex = 21;
            this.numericUpDown12.Tag = "BF";
            // 
            // numericUpDownHysteresis
            // 
            this.numericUpDownHysteresis.Location = new System.Drawing.Point(252, 140);
            this.numericUpDownHysteresis.Name = "numericUpDownHysteresis";
            this.numericUpDownHysteresis.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownHysteresis.TabIndex = 15;
            this.numericUpDownHysteresis.Tag = "C6";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(63, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(183, 23);
            this.label3.TabIndex = 5;
            this.label3.Text = "Trig level (%) - sags";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDownPosttrig
            // 
            this.numericUpDownPosttrig.Location = new System.Drawing.Point(252, 114);
            this.numericUpDownPosttrig.Name = "numericUpDownPosttrig";
            this.numericUpDownPosttrig.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownPosttrig.TabIndex = 16;
            this.numericUpDownPosttrig.Tag = "C5";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(60, 59);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(186, 23);
            this.label4.TabIndex = 8;
            this.label4.Text = "Trig level (%) - swells";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(9, 74);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(237, 44);
            this.label5.TabIndex = 9;
            this.label5.Text = "Sag/swell pretrig (s)";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDownPretrig
            // 
            this.numericUpDownPretrig.Location = new System.Drawing.Point(252, 88);
            this.numericUpDownPretrig.Name = "numericUpDownPretrig";
            this.numericUpDownPretrig.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownPretrig.TabIndex = 14;
            this.numericUpDownPretrig.Tag = "C4";
            // 
            // labelStorageintervalPower
            // 
            this.labelStorageintervalPower.Location = new System.Drawing.Point(6, 311);
            this.labelStorageintervalPower.Name = "labelStorageintervalPower";
            this.labelStorageintervalPower.Size = new System.Drawing.Size(240, 38);
            this.labelStorageintervalPower.TabIndex = 24;
            this.labelStorageintervalPower.Text = "storage interval power";
            this.labelStorageintervalPower.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkBoxSlidingReference
            // 
            this.checkBoxSlidingReference.AutoSize = true;
            this.checkBoxSlidingReference.Enabled = false;
            this.checkBoxSlidingReference.Location = new System.Drawing.Point(270, 347);
            this.checkBoxSlidingReference.Name = "checkBoxSlidingReference";
            this.checkBoxSlidingReference.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSlidingReference.TabIndex = 18;
            this.checkBoxSlidingReference.Tag = "A3";
            this.checkBoxSlidingReference.UseVisualStyleBackColor = true;
            this.checkBoxSlidingReference.Visible = false; 
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(72, 342);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(192, 23);
            this.label8.TabIndex = 17;
            this.label8.Text = "Sliding reference";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label8.Visible = false; 
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(6, 103);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(240, 38);
            this.label6.TabIndex = 10;
            this.label6.Text = "Sag/swell posttrig (s)";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDownSwellLimit
            // 
            this.numericUpDownSwellLimit.Location = new System.Drawing.Point(252, 62);
            this.numericUpDownSwellLimit.Name = "numericUpDownSwellLimit";
            this.numericUpDownSwellLimit.Size = new System.Drawing.Size(55, 20);
            this.numericUpDownSwellLimit.TabIndex = 13;
            this.numericUpDownSwellLimit.Tag = "A2";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(63, 137);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(183, 23);
            this.label7.TabIndex = 11;
            this.label7.Text = "Hysteresis (%)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDownSagLimit
            // 
            this.numericUpDownSagLimit.Location = new System.Drawing.Point(252, 36);
            this.numericUpDownSagLimit.Name = "numericUpDownSagLimit";
            this.numericUpDownSagLimit.Size = new System.Drawing.Size(54, 20);
            this.numericUpDownSagLimit.TabIndex = 12;
            this.numericUpDownSagLimit.Tag = "A1";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.numericUpDown1);
            this.groupBox1.Controls.Add(this.lblRecWave);
            this.groupBox1.Controls.Add(this.lblWavePost);
            this.groupBox1.Controls.Add(this.lblWavePre);
            this.groupBox1.Controls.Add(this.numericUpDown2);
            this.groupBox1.Location = new System.Drawing.Point(12, 137);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(301, 117);
            this.groupBox1.TabIndex = 34;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Waveforms";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(227, 23);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 25;
            this.checkBox1.Tag = "VI";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(227, 76);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown1.TabIndex = 22;
            this.numericUpDown1.Tag = "VN";
            // 
            // lblRecWave
            // 
            this.lblRecWave.Location = new System.Drawing.Point(29, 18);
            this.lblRecWave.Name = "lblRecWave";
            this.lblRecWave.Size = new System.Drawing.Size(192, 23);
            this.lblRecWave.TabIndex = 24;
            this.lblRecWave.Text = "Record waveforms";
            this.lblRecWave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblWavePost
            // 
            this.lblWavePost.Location = new System.Drawing.Point(29, 73);
            this.lblWavePost.Name = "lblWavePost";
            this.lblWavePost.Size = new System.Drawing.Size(192, 23);
            this.lblWavePost.TabIndex = 20;
            this.lblWavePost.Text = "Posttrig (cycles)";
            this.lblWavePost.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblWavePre
            // 
            this.lblWavePre.Location = new System.Drawing.Point(32, 47);
            this.lblWavePre.Name = "lblWavePre";
            this.lblWavePre.Size = new System.Drawing.Size(189, 23);
            this.lblWavePre.TabIndex = 19;
            this.lblWavePre.Text = "Pretrig (cycles)";
            this.lblWavePre.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDown2
            // 
            this.numericUpDown2.Location = new System.Drawing.Point(227, 50);
            this.numericUpDown2.Name = "numericUpDown2";
            this.numericUpDown2.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown2.TabIndex = 21;
            this.numericUpDown2.Tag = "VM";
            // 
            // numericUpDown4
            // 
            this.numericUpDown4.Location = new System.Drawing.Point(227, 73);
            this.numericUpDown4.Name = "numericUpDown4";
            this.numericUpDown4.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown4.TabIndex = 33;
            this.numericUpDown4.Tag = "VL";
            // 
            // lblRMSPre
            // 
            this.lblRMSPre.Location = new System.Drawing.Point(6, 33);
            this.lblRMSPre.Name = "lblRMSPre";
            this.lblRMSPre.Size = new System.Drawing.Size(215, 44);
            this.lblRMSPre.TabIndex = 26;
            this.lblRMSPre.Text = "Sag/swell pretrig (s)";
            this.lblRMSPre.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDown5
            // 
            this.numericUpDown5.Location = new System.Drawing.Point(227, 47);
            this.numericUpDown5.Name = "numericUpDown5";
            this.numericUpDown5.Size = new System.Drawing.Size(55, 20);
            this.numericUpDown5.TabIndex = 31;
            this.numericUpDown5.Tag = "VK";
            // 
            // lblRMSPost
            // 
            this.lblRMSPost.Location = new System.Drawing.Point(6, 62);
            this.lblRMSPost.Name = "lblRMSPost";
            this.lblRMSPost.Size = new System.Drawing.Size(215, 38);
            this.lblRMSPost.TabIndex = 27;
            this.lblRMSPost.Text = "Sag/swell posttrig (s)";
            this.lblRMSPost.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupRMS
            // 
            this.groupRMS.Controls.Add(this.checkBox2);
            this.groupRMS.Controls.Add(this.lblRecRMS);
            this.groupRMS.Controls.Add(this.numericUpDown4);
            this.groupRMS.Controls.Add(this.numericUpDown5);
            this.groupRMS.Controls.Add(this.lblRMSPost);
            this.groupRMS.Controls.Add(this.lblRMSPre);
            this.groupRMS.Location = new System.Drawing.Point(12, 14);
            this.groupRMS.Name = "groupRMS";
            this.groupRMS.Size = new System.Drawing.Size(301, 117);
            this.groupRMS.TabIndex = 35;
            this.groupRMS.TabStop = false;
            this.groupRMS.Text = "RMS";
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(227, 23);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(15, 14);
            this.checkBox2.TabIndex = 25;
            this.checkBox2.Tag = "VJ";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // lblRecRMS
            // 
            this.lblRecRMS.Location = new System.Drawing.Point(29, 18);
            this.lblRecRMS.Name = "lblRecRMS";
            this.lblRecRMS.Size = new System.Drawing.Size(192, 23);
            this.lblRecRMS.TabIndex = 24;
            this.lblRecRMS.Text = "Record waveforms";
            this.lblRecRMS.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnCancelConfig
            // 
            this.btnCancelConfig.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelConfig.Location = new System.Drawing.Point(238, 274);
            this.btnCancelConfig.Name = "btnCancelConfig";
            this.btnCancelConfig.Size = new System.Drawing.Size(75, 23);
            this.btnCancelConfig.TabIndex = 37;
            this.btnCancelConfig.Text = "Cancel";
            this.btnCancelConfig.UseVisualStyleBackColor = true;
            this.btnCancelConfig.Click += new System.EventHandler(this.btnCancelConfig_Click);
            // 
            // btnOKConfig
            // 
            this.btnOKConfig.Location = new System.Drawing.Point(157, 274);
            this.btnOKConfig.Name = "btnOKConfig";
            this.btnOKConfig.Size = new System.Drawing.Size(75, 23);
            this.btnOKConfig.TabIndex = 36;
            this.btnOKConfig.Text = "OK";
            this.btnOKConfig.UseVisualStyleBackColor = true;
            this.btnOKConfig.Click += new System.EventHandler(this.btnOKConfig_Click);
            // 
            // numericTextBox9
            // 
            this.numericTextBox9.Location = new System.Drawing.Point(252, 321);
            this.numericTextBox9.Name = "numericTextBox9";
            this.numericTextBox9.Size = new System.Drawing.Size(54, 20);
            this.numericTextBox9.TabIndex = 25;
            this.numericTextBox9.Tag = "DM";
            // 
            // AdvancedRMSWave
            // 
            this.AcceptButton = this.btnOKConfig;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(322, 308);
            this.Controls.Add(this.btnCancelConfig);
            this.Controls.Add(this.btnOKConfig);
            this.Controls.Add(this.groupRMS);
            this.Controls.Add(this.groupBox1);
            this.Name = "AdvancedRMSWave";
            this.Text = "Form1";
            this.TopMost = true;
            this.groupBoxSagSwellWaveForm.ResumeLayout(false);
            this.groupBoxSagSwellWaveForm.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHysteresis)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPosttrig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPretrig)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSwellLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSagLimit)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown5)).EndInit();
            this.groupRMS.ResumeLayout(false);
            this.groupRMS.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBoxSagSwellWaveForm;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.NumericUpDown numericUpDown11;
        private System.Windows.Forms.Label labelRecWavef;
        private System.Windows.Forms.Label labelPosttrigWavf;
        private System.Windows.Forms.Label labelPretrigWavf;
        private System.Windows.Forms.NumericUpDown numericUpDown12;
        private System.Windows.Forms.NumericUpDown numericUpDownHysteresis;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numericUpDownPosttrig;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numericUpDownPretrig;
        private Utilities.NumericTextBox numericTextBox9;
        private System.Windows.Forms.Label labelStorageintervalPower;
        private System.Windows.Forms.CheckBox checkBoxSlidingReference;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown numericUpDownSwellLimit;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown numericUpDownSagLimit;

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label lblRecWave;
        private System.Windows.Forms.Label lblWavePost;
        private System.Windows.Forms.Label lblWavePre;
        private System.Windows.Forms.NumericUpDown numericUpDown2;
        private System.Windows.Forms.NumericUpDown numericUpDown4;
        private System.Windows.Forms.Label lblRMSPre;
        private System.Windows.Forms.NumericUpDown numericUpDown5;
        private System.Windows.Forms.Label lblRMSPost;
        private System.Windows.Forms.GroupBox groupRMS;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label lblRecRMS;

        private System.Windows.Forms.Button btnCancelConfig;
        private System.Windows.Forms.Button btnOKConfig;


    }
}
