namespace SC_Controller
{
    partial class UpdateFirmwareProgress
    {
        private System.ComponentModel.IContainer components;
        private SmoothProgressBar.SmoothProgressBar smoothProgressBarUpdateF;
        private System.Windows.Forms.Label label1;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateFirmwareProgress));
            this.smoothProgressBarUpdateF = new SmoothProgressBar.SmoothProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // smoothProgressBarUpdateF
            // 
            this.smoothProgressBarUpdateF.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.smoothProgressBarUpdateF.Location = new System.Drawing.Point(12, 40);
            this.smoothProgressBarUpdateF.Maximum = 100;
            this.smoothProgressBarUpdateF.Minimum = 0;
            this.smoothProgressBarUpdateF.Name = "smoothProgressBarUpdateF";
            this.smoothProgressBarUpdateF.ProgressBarColor = System.Drawing.Color.Green;
            this.smoothProgressBarUpdateF.Size = new System.Drawing.Size(267, 23);
            this.smoothProgressBarUpdateF.TabIndex = 19;
            this.smoothProgressBarUpdateF.TextOver = "";
            this.smoothProgressBarUpdateF.Value = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(13, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 16);
            this.label1.TabIndex = 20;
            // 
            // UpdateFirmwareProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(291, 75);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.smoothProgressBarUpdateF);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UpdateFirmwareProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
