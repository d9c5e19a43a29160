namespace DorviDor
{
    partial class OutputWindow
    {
        private System.Windows.Forms.TextBox textBox_Output;

        private void InitializeComponent()
        {
            this.textBox_Output = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBox_Output
            // 
            this.textBox_Output.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_Output.Font = new System.Drawing.Font("Courier New", 9F);
            this.textBox_Output.Multiline = true;
            this.textBox_Output.Name = "textBox_Output";
            this.textBox_Output.ReadOnly = true;
            this.textBox_Output.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_Output.WordWrap = false;
            // 
            // OutputWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 500);
            this.Controls.Add(this.textBox_Output);
            this.Name = "OutputWindow";
            this.Text = "Output";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
