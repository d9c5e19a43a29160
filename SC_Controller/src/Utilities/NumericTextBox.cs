using System;
using System.Windows.Forms;
using System.Globalization;
namespace SC_Controller.Utilities
{
    /// <summary>
    /// Textbox That Only Allows Numbers And Decimal Point
    /// </summary>
    public class NumericTextBox : TextBox
    {
        public NumericTextBox()
        {			
            //Key Press
            this.KeyPress += new KeyPressEventHandler( OnKeyPressed );
        }

        /// <summary>
        /// Handle Key Press
        /// </summary>
        private void OnKeyPressed(object sender, KeyPressEventArgs e)
        {
            //If It Is A Number Or Decimal Or BackSpace
            if (( e.KeyChar >= '0'
                && e.KeyChar <= '9')
                || e.KeyChar == '.'
                || e.KeyChar == ','
                || e.KeyChar == (char)(Keys.Back)
                || e.KeyChar == '-'
                )
            {
                // Both '.' and ',' are treated as the separator key, so either key works whatever
                // the current culture uses.
                string separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

                //If It Is Decimal Point Make Locale Specific
                if (e.KeyChar == '.' || e.KeyChar == ',')
                {
                    // Only one separator is allowed; a second press is swallowed because Handled
                    // is still set below.
                    if (this.Text.IndexOfAny(new char[] { '.', ',' }) == -1)//Not Found
                    {
                        this.Text += separator;
                        // Setting Text moves the caret to the start; any index past the end clamps
                        // to the end, so typing continues after the separator.
                        this.SelectionStart = 100;
                        this.SelectionLength = 0;
                    }
                    // The raw key is always suppressed, since the culture separator was appended
                    // by hand instead.
                    e.Handled = true;
                }
                else if (AllZeroes(this.Text) && e.KeyChar != '0' && e.KeyChar != '.' && e.KeyChar != ',')
                {
                    // Clears a run of zeros (or an empty box) before a nonzero key, so "00" then
                    // '5' gives "5"; the key itself still goes through.
                    this.Text = "";
                }
            }
            else//Do Not Show
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns true for an empty string.
        /// </summary>
        private bool AllZeroes(string str)
        {
            bool allZeroes = true;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != '0')
                {
                    allZeroes = false;
                }
            }

            return allZeroes;
        }
    }
}
