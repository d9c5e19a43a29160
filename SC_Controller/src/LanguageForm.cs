/*
 * Offers a fixed list of four cultures by their native names and saves the chosen culture name to
 * the Language setting. The combo's item index doubles as the index into cultures, which is how
 * the displayed name maps back to the stored code.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ZalraNo;

namespace SC_Controller
{
    /// <summary>
    /// Picks the user interface language. Main reads the Language setting when it starts, so the
    /// choice applies at the next start.
    /// </summary>
    public class LanguageForm : Form
    {
        /// <summary>
        /// The order must match the combo items, which are added in this same order.
        /// </summary>
        private static readonly string[] cultures = { "en-US", "sv-SE", "da-DK", "nb-NO" };
        private ComboBox cbLanguage = new ComboBox();

        public LanguageForm()
        {
            Text = AppTextsCalrevel.LANGUAGE;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(260, 80);

            cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLanguage.Location = new Point(12, 12);
            cbLanguage.Size = new Size(236, 21);
            foreach (string c in cultures)
                cbLanguage.Items.Add(new CultureInfo(c).NativeName);
            int i = Array.IndexOf(cultures, Properties.Settings.Default.Language);
            // A stored value that is not in the list falls back to the first culture.
            cbLanguage.SelectedIndex = i < 0 ? 0 : i;

            Button ok = new Button();
            ok.Text = AppTextsCalrevel.OK;
            ok.Location = new Point(90, 45);
            ok.Click += delegate
            {
                Properties.Settings.Default.Language = cultures[cbLanguage.SelectedIndex];
                // Saved at once so the choice survives until the next start; Cancel leaves the
                // setting untouched.
                Properties.Settings.Default.Save();
                Close();
            };
            Button cancel = new Button();
            cancel.Text = AppTextsCalrevel.CANCEL;
            cancel.Location = new Point(172, 45);
            cancel.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { cbLanguage, ok, cancel });
        }
    }
}
