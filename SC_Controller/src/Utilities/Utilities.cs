/*
 * Copies configuration values between a tree of WinForms controls and parameter collections, using
 * each control's string Tag as the parameter key. UpdateControlAndChildren fills controls from
 * BoSC.State.CurrentConfiguration, and GetValuesControlAndChildren reads enabled controls back
 * into a ParameterCollection. Both recurse through every child control and add a message to a
 * shared failedTags list for each tag that fails, then carry on. For six tags, NumericUpDown
 * controls show seconds while the stored values are minutes. GetValuesReport overlays a named
 * report norm onto a collection, and static flags hold the current product mode.
 */
using System;
using System.Diagnostics;

namespace SC_Controller.Utilities
{
    public static class Utilities
    {
        public static string CA_ProductName = "MAP Compact";
        public static string CA_ApplicationName = "Qual-SRTc";
        public static string IPP_ProductName = "IPP Quality Optimum";
        public static string IPP_ApplicationName = "IPP Quality Optimum Controller";
        /// <summary>
        /// Mode flags start with CAMode on and the other two off; they change only through the
        /// properties below.
        /// </summary>
        private static bool _iPPMode = false;
        private static bool _cAMode = true;
        private static bool _danskSpecial = false;

        public static void UpdateControlAndChildren(System.Collections.Generic.List<string> failedTags, System.Windows.Forms.Control c)
        {
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            nfi.NumberDecimalDigits = 2;

            if (c.Tag != null)
            {
                // The cast sits outside the try, so a Tag that is not a string throws to the
                // caller rather than being recorded in failedTags.
                string tag = (string)c.Tag;
                try
                {
                    System.Type type = c.GetType();
                    // Types are compared exactly, so a subclass of any listed control skips these
                    // branches and falls through to the final branch that sets Text.
                    if (type.Equals(typeof(NumericTextBox)))
                    {
                        // The stored value must be a boxed double or the cast throws; it is
                        // rounded to two decimals, so 3.14159 is shown as 3.14.
                        double val = Math.Round((double)BoSC.State.CurrentConfiguration[tag], 2);
                        ((NumericTextBox)c).Text = val.ToString();
                    }
                    else if (type.Equals(typeof(System.Windows.Forms.NumericUpDown)))
                        ((System.Windows.Forms.NumericUpDown)c).Value = ConvertMinutesToSecondsIfNeeded((double)BoSC.State.CurrentConfiguration[tag], tag);
                    else if (type.Equals(typeof(System.Windows.Forms.CheckBox)))
                        ((System.Windows.Forms.CheckBox)c).Checked = BoSC.State.CurrentConfiguration[tag].Equals("1") ? true : false;
                    else if (type.Equals(typeof(System.Windows.Forms.RadioButton)))
                        ((System.Windows.Forms.RadioButton)c).Checked = BoSC.State.CurrentConfiguration[tag].Equals("1") ? true : false;
                    else if (type.Equals(typeof(System.Windows.Forms.ComboBox)))
                    {
                        // The C8 combo holds ViewReportNorm objects, so it is matched on
                        // NormNameInternal rather than on the stored value itself.
                        if (tag.Equals("C8"))
                        {
                            System.Windows.Forms.ComboBox combo = (System.Windows.Forms.ComboBox)c;
                            bool found = false;

                            // The loop does not break, so if several items match, the last one
                            // stays selected.
                            foreach (object item in combo.Items)
                            {
                                SC_Controller.ViewObjects.ViewReportNorm viewObj = (SC_Controller.ViewObjects.ViewReportNorm)item;
                                if (viewObj.NormNameInternal.Equals(BoSC.State.CurrentConfiguration[tag]))
                                {
                                    combo.SelectedItem = viewObj;
                                    found = true;
                                }
                            }
                            
                            // An unmatched norm is thrown here and recorded by the catch below,
                            // like any other failure.
                            if (!found)
                                throw new Exception("Report norm " + BoSC.State.CurrentConfiguration[tag] + " not supported");
                        }
                        else
                            ((System.Windows.Forms.ComboBox)c).SelectedItem = BoSC.State.CurrentConfiguration[tag];
                    }
                    else
                        c.Text = BoSC.State.CurrentConfiguration[tag].ToString();
                }
                catch (System.Exception ex)
                {
                    // Each entry ends with a newline, so the list can be joined straight into one
                    // message.
                    failedTags.Add(tag + " " + ex.Message + Environment.NewLine);
                    // The control is cleared so it does not keep a value that was not loaded.
                    c.Text = "";
                }
            }

            // Children are visited even when this control has no Tag, so untagged panels and group
            // boxes are still searched.
            foreach (System.Windows.Forms.Control child in c.Controls)
                UpdateControlAndChildren(failedTags, child);

        }

        /// <summary>
        /// For the six listed tags the minutes are turned into whole seconds, so 2.5 becomes 150;
        /// other tags pass through unchanged.
        /// </summary>
        public static decimal ConvertMinutesToSecondsIfNeeded(double value, string tag)
        {
            if (tag.Equals("B6") || tag.Equals("B8") || tag.Equals("B9") || tag.Equals("C0") || tag.Equals("C1") || tag.Equals("BI"))
                return (decimal)Math.Round(value * 60, 0);
            else
                return (decimal)value;
        }

        public static double ConvertSecondsToMinutesIfNeeded(decimal value, string tag)
        {
            if (tag.Equals("B6") || tag.Equals("B8") || tag.Equals("B9") || tag.Equals("C0") || tag.Equals("C1") || tag.Equals("BI"))
            {
                // With the 0.1 offset, 150 seconds is stored as 150.1 / 60, about 2.5017 minutes;
                // converting back gives 150.1, which rounds to 150.
                decimal adjusted = value + 0.1m;
                return (double)adjusted / 60d;
            }
            else
                return (double)value;
        }

        /// <summary>
        /// This is the reverse of UpdateControlAndChildren: values are read from the controls and
        /// added to config under their tags.
        /// </summary>
        public static void GetValuesControlAndChildren(ZalraNo.Model.Event.ParameterCollection config, System.Collections.Generic.List<string> failedTags, System.Windows.Forms.Control c)
        {
            if (c.Tag != null)
            {
                string tag = (string)c.Tag;

                // An empty tag is skipped without an error, but the control's children are still
                // visited below.
                if (tag !="")
                {
                    try
                    {
                        // The tag must be a known system parameter; otherwise the failure is
                        // recorded and nothing is added.
                        if (!ZalraNo.Parsing.Parser.SysParams.ContainsKey(tag))
                            throw new Exception("Parameter doesn't exist!");

                        // A disabled control adds nothing and reports no error.
                        if (c.Enabled)
                        {
                            System.Type type = c.GetType();
                            if (type.Equals(typeof(NumericTextBox)))
                            {
                                // Text that is empty or not a number makes Parse throw, and the
                                // catch records it under this tag.
                                double value = double.Parse(((NumericTextBox)c).Text);
                                config.Add(tag, value);
                            }
                            else if (type.Equals(typeof(System.Windows.Forms.NumericUpDown)))
                                config.Add(tag, ConvertSecondsToMinutesIfNeeded(((System.Windows.Forms.NumericUpDown)c).Value, tag));
                            else if (type.Equals(typeof(System.Windows.Forms.CheckBox)))
                                config.Add(tag, ((System.Windows.Forms.CheckBox)c).Checked ? "1" : "0");
                            else if (type.Equals(typeof(System.Windows.Forms.RadioButton)))
                                config.Add(tag, ((System.Windows.Forms.RadioButton)c).Checked ? "1" : "0");
                            else if (type.Equals(typeof(System.Windows.Forms.ComboBox)))
                            {
                                // A combo box may only feed a String parameter; any other type is
                                // reported as a failure.
                                if (ZalraNo.Parsing.Parser.SysParams[tag].Type == ZalraNo.Parsing.Parameter.ParameterType.String)
                                {
                                    if (tag.Equals("C8"))
                                    {
                                        System.Windows.Forms.ComboBox combo = (System.Windows.Forms.ComboBox)c;
                                        // If nothing is selected, SelectedItem is null and reading
                                        // NormNameInternal throws, which is recorded as a failure.
                                        SC_Controller.ViewObjects.ViewReportNorm viewObj = (SC_Controller.ViewObjects.ViewReportNorm)combo.SelectedItem;
                                        config.Add(tag, viewObj.NormNameInternal);
                                    }
                                    else
                                        config.Add(tag, ((System.Windows.Forms.ComboBox)c).SelectedItem.ToString());
                                }
                                else
                                    throw new Exception("combo box, but not a string");
                            }
                            else if (ZalraNo.Parsing.Parser.SysParams[tag].Type == ZalraNo.Parsing.Parameter.ParameterType.String)
                                config.Add(tag, c.Text);
                            else
                                throw new Exception("not a string");
                        }
                    }
                    catch (System.Exception ex)
                    {
                        failedTags.Add(tag + " " + ex.Message + Environment.NewLine);
                    }
                }
            }

            foreach (System.Windows.Forms.Control child in c.Controls)
                Utilities.GetValuesControlAndChildren(config, failedTags, child);
        }

        /// <summary>
        /// Every tag in the named norm overwrites or adds to config, so the norm's values win over
        /// earlier entries while other tags in config stay as they are.
        /// </summary>
        internal static void GetValuesReport(ZalraNo.Model.Event.ParameterCollection config, string norm)
        {
            try
            {
                ZalraNo.Model.Event.ParameterCollection normValues = BoSC.State.ReportNorms[norm];

                foreach (string tag in normValues.Keys)
                {
                    if (config.ContainsKey(tag))
                        config[tag] = normValues[tag];
                    else
                        config.Add(tag, normValues[tag]);
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public static bool IPPMode
        {
            get { return _iPPMode; }
            set { _iPPMode = value; }
        }

        public static bool CAMode
        {
            get { return _cAMode; }
            set { _cAMode = value; }
        }

        public static bool DanskSpecial
        {
            get { return _danskSpecial; }
            set { _danskSpecial = value; }
        }

        /// <summary>
        /// Writes exceptions to the trace under category "E"; a no-carrier exception becomes a
        /// single "NO CARRIER" line, and any other exception logs its message plus one level of
        /// inner message, indented by three spaces.
        /// </summary>
        public static void HandleException(System.Exception exc)
        {
            // don't show no carrier to cancel unit search
            if (HelperGeneral.ExceptionIsNoCarrier(exc))
            {
                Trace.WriteLine("NO CARRIER", "E");
            }
            else
            {
                Trace.WriteLine(exc.Message, "E");
                try
                {
                    if (exc.InnerException != null)
                    {
                        Trace.WriteLine("   " + exc.InnerException.Message, "E");
                    }
                }
                catch { } // to prevent null ref exception
            }
        }
    }
}
