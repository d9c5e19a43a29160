using System.Windows.Forms;

namespace DorviDor
{
    /// <summary>
    /// Shows the listing of the last snapshot (GETSNAPSHOT with its output-window argument TRUE):
    /// one "name: time \t\t value" line per value. Closing it only hides it, so it can be shown
    /// again by the next snapshot.
    /// </summary>
    public partial class OutputWindow : Form
    {
        public OutputWindow()
        {
            InitializeComponent();
        }

        public void UpdateOutputText(string text)
        {
            textBox_Output.Text = text;
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
