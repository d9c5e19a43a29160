using System.Reflection;
using System.Windows.Forms;

namespace DorviDor
{
    /// <summary>
    /// Command help, opened with F1 in the editor: lists the script commands (the COMMAND_
    /// constants of ScriptCommand) and the calibration-constant keys; a double-click inserts the
    /// command into the editor. Closing it only hides it, so F1 can show it again.
    /// </summary>
    public partial class Help : Form
    {
        private DorviDor m_Parent;

        public Help(DorviDor parent)
        {
            m_Parent = parent;
            InitializeComponent();

            foreach (FieldInfo field in typeof(ScriptCommand).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && field.Name.StartsWith("COMMAND_") && !field.Name.StartsWith("COMMAND_PARAMETER"))
                {
                    listBox_Commands.Items.Add(field.GetRawConstantValue());
                }
            }
            label_CalibrationConstants.Text = "Calibration constants (TESTCALCONST):\r\n" + CalibrationConstants.HelpString;
        }

        /// <summary>
        /// Turns the version that starts a firmware file name, "NNNN.NNNN.NNNN.NNNN", into a number
        /// that grows with the version: each part counts as four decimal digits.
        /// </summary>
        public static long GetVersionsAsNumber(string version)
        {
            long number = 0;
            foreach (string part in version.Split('.'))
            {
                number = number * 10000 + long.Parse(part);
            }
            return number;
        }

        private void listBox_Commands_DoubleClick(object sender, System.EventArgs e)
        {
            if (listBox_Commands.SelectedItem != null)
            {
                m_Parent.InsertCommand((string)listBox_Commands.SelectedItem);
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
