namespace DorviDor
{
    partial class Help
    {
        private System.Windows.Forms.ListBox listBox_Commands;
        private System.Windows.Forms.Label label_CalibrationConstants;

        private void InitializeComponent()
        {
            this.listBox_Commands = new System.Windows.Forms.ListBox();
            this.label_CalibrationConstants = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listBox_Commands
            // 
            this.listBox_Commands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_Commands.Name = "listBox_Commands";
            this.listBox_Commands.Sorted = true;
            this.listBox_Commands.DoubleClick += new System.EventHandler(this.listBox_Commands_DoubleClick);
            // 
            // label_CalibrationConstants
            // 
            this.label_CalibrationConstants.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label_CalibrationConstants.Height = 130;
            this.label_CalibrationConstants.Name = "label_CalibrationConstants";
            // 
            // Help
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 560);
            this.Controls.Add(this.listBox_Commands);
            this.Controls.Add(this.label_CalibrationConstants);
            this.Name = "Help";
            this.Text = "Script commands (double-click to insert)";
            this.ResumeLayout(false);
        }
    }
}
