/*
 * Describes a measuring device's configuration as a categorized tree of ConfigParameter,
 * ConfigParameterWithBranch and ConfigParameterBranch nodes keyed by short register codes, and
 * maps values between that tree and a flat ParameterCollection. GetParameterTree builds the full
 * tree: PType supplies the unit, number format and editor for each parameter, and MakeCategory
 * stamps each group with a space-padded category. GetConfigParameters matches device values
 * against a fresh tree through GetConfigParametersRecursive, which removes each matched key from a
 * copy, and then lists the leftover keys as report or unknown parameters. Report definitions read
 * from .rpt files in ReportManager.ParametersDir make report parameters read-only or mark them as
 * differing, and ConvertListToParameterCollection flattens an edited tree back to key/value pairs.
 */
using ZalraNo.Model.Event;
using System;
using System.Collections.Generic;

using System.IO;
using ZalraNo;
using ZalraNo.Parsing;
using System.Collections;
using CalrevelReports;

namespace IxviRio
{
    /// <summary>
    /// Instances hold state: SortString loses one space on every MakeCategory call. One instance
    /// therefore allows 20 MakeCategory calls, which is three full GetParameterTree builds of six
    /// groups each. GetConfigParameters creates a new instance for every conversion for this
    /// reason.
    /// </summary>
    class ParameterTree
    {
        /// <summary>
        /// Get ConfigParameterType from the ConfigTypes enum, with default no decimal places.
        /// </summary>
        /// <param name="configType">Type of config parameter.</param>
        /// <returns>ConfigParameterType object .</returns>
        public ConfigParameterType PType(ConfigTypes configType)
        {
            // Delegates with zero decimal places, so every type that uses an "N" format gets "N0".
            // For example, PType(ConfigTypes.Volts) formats with "N0", while
            // PType(ConfigTypes.Volts, 1), used for the nominal voltage B3, formats with "N1".
            return PType(configType, 0);
        }

        public static string CapitalizeFirstLetter(string s)
        {
            // Only the first character is upper-cased, using current-culture rules, and the rest
            // is appended unchanged, so "eVENT" becomes "EVENT". An empty string makes s[0] throw
            // IndexOutOfRangeException and null throws NullReferenceException, so callers must
            // pass at least one character.
            return s[0].ToString().ToUpper() + s.Substring(1);
        }

        public static System.Drawing.Image GetCategoryImage(string category)
        {
            // Uses exact string.Equals against the unpadded category names, so callers must pass a
            // trimmed category. A Category value from MakeCategory still carries its leading
            // spaces, matches no branch and gets the gear default. CAT_MISC and any unrecognised
            // name share the gear image, and a null category throws on Equals.
            if (category.Equals(ParameterTree.CAT_EVENTS))
                return IxviRio.Properties.Resources.lightning;
            else if (category.Equals(ParameterTree.CAT_GENERAL))
                return IxviRio.Properties.Resources.property_blue;
            else if (category.Equals(ParameterTree.CAT_GENERAL_INPUTS))
                return IxviRio.Properties.Resources.system_monitor;
            else if (category.Equals(ParameterTree.CAT_MISC))
                return IxviRio.Properties.Resources.gear;
            else if (category.Equals(ParameterTree.CAT_REPORTS))
                return IxviRio.Properties.Resources.report;
            else if (category.Equals(ParameterTree.CAT_STORAGE_INTERVALS))
                return IxviRio.Properties.Resources.chart_line;
            else if (category.Equals(ParameterTree.CAT_UNKNOWN))
                return IxviRio.Properties.Resources.exclamation;
            else
                return IxviRio.Properties.Resources.gear;
        }

        /// <summary>
        /// Get ConfigParameterType from the ConfigTypes enum.
        /// </summary>
        /// <param name="configType">Type of config parameter.</param>
        /// <param name="decimalPlaces">Number of decimal places wanted.</param>
        /// <returns>ConfigParameterType object.</returns>
        public ConfigParameterType PType(ConfigTypes configType, int decimalPlaces)
        {
            // Only the Seconds case needs ret, because it adds the NonNegative flag to the built
            // type before returning it. Every other case returns its new type directly.
            ConfigParameterType ret;
            // decimalPlaces reaches only the "N" formats of Percent, NoUnit, NoUnit4Sig, Volts,
            // Seconds, MilliSeconds and Amps. Periods, Hz and Chunks use the fixed formats "D0",
            // "N0" and "N2". The checkbox, Baud, TriggerEvents and DateTime types ignore
            // decimalPlaces, and each call builds a new ConfigParameterType.
            switch (configType)
            {
                case ConfigTypes.Percent:
                    // Example: PType(ConfigTypes.Percent, 2) gives the description IN_PERCENT
                    // followed by " (%)", the unit "%" and the format "N2", with a spin editor.
                    // This is the form used by the sag and swell limits A1 and A2.
                    return new ConfigParameterType(ConfigTexts.IN_PERCENT + " (%)", "%", "N" + decimalPlaces, EditorTypes.Spin);
                case ConfigTypes.Periods:
                    // Periods are whole counts, so the format stays "D0" whatever decimalPlaces is
                    // passed. Examples are the waveform pre- and post-trigger parameters BF and
                    // BG.
                    return new ConfigParameterType(ConfigTexts.IN_PERIODS, "", "D0", EditorTypes.Spin);
                case ConfigTypes.NoUnit:
                    // NoUnit and NoUnit4Sig differ only in the last constructor argument: false
                    // here and true in the next case. The general-input scale factors and offsets
                    // AL to AS are the parameters that use NoUnit4Sig.
                    return new ConfigParameterType("", "", "N" + decimalPlaces, EditorTypes.Spin, false, false);
                case ConfigTypes.NoUnit4Sig:
                    return new ConfigParameterType("", "", "N" + decimalPlaces, EditorTypes.Spin, false, true);
                case ConfigTypes.Volts:
                    return new ConfigParameterType(ConfigTexts.IN_VOLTS, "V", "N" + decimalPlaces, EditorTypes.Spin, true, true);
                case ConfigTypes.Seconds:
                    ret = new ConfigParameterType(ConfigTexts.IN_SECONDS, "s", "N" + decimalPlaces, EditorTypes.Spin, true, false);
                    // The |= keeps whatever attributes the constructor set and adds NonNegative.
                    // Every Seconds parameter in the tree therefore carries it, from the storage
                    // intervals B6 to C2 to the S0 pulse width V9.
                    ret.ParameterAttributes |= ParameterAttributes.NonNegative;
                    return ret;
                case ConfigTypes.YesNo:
                    // YesNo, OnOff and FailPass all use a checkbox editor with no unit or format
                    // and differ only in their description text.
                    return new ConfigParameterType(ConfigTexts.YESNO, "", "", EditorTypes.Checkbox);
                case ConfigTypes.OnOff:
                    return new ConfigParameterType(ConfigTexts.ONOFF, "", "", EditorTypes.Checkbox);
                case ConfigTypes.Hz:
                    // The format is fixed at "N0", so the Hz parameters D6 to D9, which are built
                    // with PType(ConfigTypes.Hz, 2), still display with no decimals.
                    return new ConfigParameterType(ConfigTexts.IN_HZ, "Hz", "N0", EditorTypes.Spin, true, true);
                case ConfigTypes.Chunks:
                    // Chunks always formats with two decimals ("N2"), whatever decimalPlaces is
                    // passed. The HF trigger zoom and all pre- and post-trigger values DB to DE
                    // use this type.
                    return new ConfigParameterType(ConfigTexts.CHUNKS, "", "N2", EditorTypes.Spin, false, true);
                case ConfigTypes.MilliSeconds:
                    return new ConfigParameterType(ConfigTexts.IN_MILLISECONDS, "ms", "N" + decimalPlaces, EditorTypes.Spin, false, false);
                case ConfigTypes.Baud:
                    // Baud has its own editor type, an empty format and the unit text "BAUD". It
                    // is used for the three port speeds F1, F2 and F3.
                    return new ConfigParameterType(ConfigTexts.IN_BAUD, "BAUD", "", EditorTypes.Baud, false, false);
                case ConfigTypes.TriggerEvents:
                    return new ConfigParameterType("", "", "", EditorTypes.TriggerEvents, false, false);
                case ConfigTypes.DateTime:
                    // DateTime uses the "D" format with the DateTime editor. The EQC start and
                    // stop times W2 and W3 are built this way.
                    return new ConfigParameterType("", "", "D", EditorTypes.DateTime);
                case ConfigTypes.Amps:
                    // decimalPlaces.ToString() gives the same text as the implicit conversion in
                    // the other cases. BJ and BK call PType(ConfigTypes.Amps) without a count, so
                    // they get "N0".
                    return new ConfigParameterType(ConfigTexts.IN_AMPS, "A", "N" + decimalPlaces.ToString(), EditorTypes.Spin, true, true);
                case ConfigTypes.FailPass:
                    return new ConfigParameterType(ConfigTexts.FAILPASS, "", "", EditorTypes.Checkbox);
                // Every other value, including ConfigTypes.String, lands here and gets a plain
                // text type from the one-argument constructor. decimalPlaces is then ignored, so
                // PType(ConfigTypes.String, 10) for G0 gives the same type as
                // PType(ConfigTypes.String).
                default: return new ConfigParameterType(EditorTypes.Text);
            }
        }

        /// <summary>
        /// Get the config parameter tree.
        /// </summary>
        /// <returns>List of IConfigParameter.</returns>
        public List<IConfigParameter> GetParameterTree()
        {
            // The groups are appended in a fixed order: General, Reports, Storage intervals,
            // Events, General inputs, Misc. Each group gets MakeCategory before AddRange. Because
            // every MakeCategory call hands out a prefix one space shorter than the last, the call
            // order decides how long each category's prefix is.
            List<IConfigParameter> parameterTree = new List<IConfigParameter>();

            #region General
            List<IConfigParameter> cog = new List<IConfigParameter>();
            cog.Add(new ConfigParameter("AH", AppTextsCalrevel.UNIT_NAME, ConfigTexts.UNIT_NAME_DESCRIPTION, "", EditorTypes.Text));
            // G0 serial number (register value)
            cog.Add(new ConfigParameter("G0", AppTextsCalrevel.SERIAL_NUMBER, PType(ConfigTypes.String, 10), ParameterAttributes.ReadOnly));
            // AJ model name
            cog.Add(new ConfigParameter("AJ", ConfigTexts.MODELL_NAME, ConfigTexts.MODEL_NAME_DESCRIPTION, "", EditorTypes.ReadOnly));
            // AK uses its own WireConfiguration editor rather than a PType type, so its editing is
            // left to that editor type.
            cog.Add(new ConfigParameter("AK", AppTextsCalrevel.WIRE_CONFIGURATION, ConfigTexts.WIRE_CONFIGURATION_DESCRIPTION, "", EditorTypes.WireConfiguration));
            //B3 nominal voltage
            cog.Add(new ConfigParameter("B3", AppTextsCalrevel.NOMINAL_VOLTAGE, PType(ConfigTypes.Volts, 1)));
            //Custom PTs branch
            List<IConfigParameter> cogPT = new List<IConfigParameter>();
            // The PT constants E0, E1, E2 and DL are unitless with zero decimals ("N0"), because
            // PType(NoUnit) passes 0.
            cogPT.Add(new ConfigParameter("E0", ConfigTexts.PT_CONSTANT + ", U1", PType(ConfigTypes.NoUnit)));
            cogPT.Add(new ConfigParameter("E1", ConfigTexts.PT_CONSTANT + ", U2", PType(ConfigTypes.NoUnit)));
            cogPT.Add(new ConfigParameter("E2", ConfigTexts.PT_CONSTANT + ", U3", PType(ConfigTypes.NoUnit)));
            cogPT.Add(new ConfigParameter("DL", ConfigTexts.PT_CONSTANT + ", " + ConfigTexts.ZERO_SEQUENCE_VOLTAGE, PType(ConfigTypes.NoUnit)));
            // GetConfigParametersRecursive never looks up a grouping node's key such as "PT" or
            // "CT" in the device values. The node is kept only when at least one of its child keys
            // is present.
            cog.Add(new ConfigParameterBranch("PT", AppTextsCalrevel.PT_CONSTANTS, cogPT));
            //Custom CTs branch
            List<IConfigParameter> cogCT = new List<IConfigParameter>();
            cogCT.Add(new ConfigParameter("E3", ConfigTexts.CT_CONSTANT + ", L1", PType(ConfigTypes.NoUnit)));
            cogCT.Add(new ConfigParameter("E4", ConfigTexts.CT_CONSTANT + ", L2", PType(ConfigTypes.NoUnit)));
            cogCT.Add(new ConfigParameter("E5", ConfigTexts.CT_CONSTANT + ", L3", PType(ConfigTypes.NoUnit)));
            cogCT.Add(new ConfigParameter("E6", ConfigTexts.CT_CONSTANT + ", L4", PType(ConfigTypes.NoUnit)));
            // The CT constants E3 to E6 mirror the PT branch, with one unitless value per line L1
            // to L4.
            cog.Add(new ConfigParameterBranch("CT", AppTextsCalrevel.CT_CONSTANTS, cogCT));
            //Put category to general parameters
            MakeCategory(cog, ParameterTree.CAT_GENERAL);
            //Put general parameters in the tree list
            parameterTree.AddRange(cog);
            #endregion

            #region Reports
            // Get the report configuration parameters
            List<IConfigParameter> reportsConfigList = GetReportConfigParameters();
            //Make from category
            MakeCategory(reportsConfigList, ParameterTree.CAT_REPORTS);
            //Add parameters to list
            parameterTree.AddRange(reportsConfigList);
            #endregion

            #region Storage interval
            //Add storage interval configuration parameters.
            List<IConfigParameter> storageIntervals = new List<IConfigParameter>();
            // All seven storage intervals are Seconds with zero decimals, so they format as "N0"
            // and carry the NonNegative flag.
            storageIntervals.Add(new ConfigParameter("B6", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.VOLTAGE, PType(ConfigTypes.Seconds, 0)));
            storageIntervals.Add(new ConfigParameter("B7", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.FREQUENCY, PType(ConfigTypes.Seconds, 0)));
            storageIntervals.Add(new ConfigParameter("B8", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.UNBALANCE, PType(ConfigTypes.Seconds, 0)));
            storageIntervals.Add(new ConfigParameter("B9", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.HARMONICS, PType(ConfigTypes.Seconds, 0)));
            storageIntervals.Add(new ConfigParameter("C0", ConfigTexts.SAVE_INTERVAL + ", " + ConfigTexts.PST, PType(ConfigTypes.Seconds, 0)));
            storageIntervals.Add(new ConfigParameter("C1", ConfigTexts.SAVE_INTERVAL + ", " + ConfigTexts.PLT, PType(ConfigTypes.Seconds, 0)));
            storageIntervals.Add(new ConfigParameter("C2", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.SIGNALLING_VOLTAGES, PType(ConfigTypes.Seconds, 0)));
            //Make from category
            MakeCategory(storageIntervals, ParameterTree.CAT_STORAGE_INTERVALS);
            //Add parameters to list
            parameterTree.AddRange(storageIntervals);
            #endregion 

            #region Events

            // Every node added to events, including nested children, receives the events category
            // when MakeCategory walks the list below.
            List<IConfigParameter> events = new List<IConfigParameter>();

            //Sags/Swells
            List<IConfigParameter> cevsags = new List<IConfigParameter>();
            // The sag and swell limits are percentages with two decimals ("N2"), while the
            // hysteresis C6 uses one.
            cevsags.Add(new ConfigParameter("A1", AppTextsCalrevel.SAG_VOLTAGE_LIMIT, PType(ConfigTypes.Percent, 2)));
            cevsags.Add(new ConfigParameter("A2", AppTextsCalrevel.SWELL_VOLTAGE_LIMIT, PType(ConfigTypes.Percent, 2)));
            cevsags.Add(new ConfigParameter("C4", ConfigTexts.PRETRIG_TIME, PType(ConfigTypes.Seconds, 2)));
            cevsags.Add(new ConfigParameter("C5", ConfigTexts.POSTTRIG_TIME, PType(ConfigTypes.Seconds, 2)));
            cevsags.Add(new ConfigParameter("C6", AppTextsCalrevel.HYSTERESIS, PType(ConfigTypes.Percent, 1)));
            cevsags.Add(new ConfigParameter("A3", AppTextsCalrevel.SLIDING_REFERENCE, PType(ConfigTypes.YesNo)));
            // B5 is a ConfigParameterWithBranch, so C9, BF and BG are matched only when the device
            // also reports B5. Without B5 these three keys stay unmatched and end up in the
            // leftover lists of GetConfigParameters. The -1 argument becomes the node's ImageIndex
            // when it is rebuilt.
            cevsags.Add(new ConfigParameterWithBranch("B5",
                AppTextsCalrevel.RECORD_WAVEFORMS + ", " + AppTextsCalrevel.SAG + "/" + AppTextsCalrevel.SWELL.ToLower(),
                "", ParameterAttributes.None, -1, 
                new List<IConfigParameter>(new IConfigParameter[] {
                    new ConfigParameter("C9", ConfigTexts.SAMPLING_FREQUENCY + ", " + ConfigTexts.REDUCED, PType(ConfigTypes.Hz)),
                    new ConfigParameter("BF", ConfigTexts.PRETRIG_TIME + ", " + AppTextsCalrevel.WAVEFORM.ToLower(), PType(ConfigTypes.Periods)),
                    new ConfigParameter("BG", ConfigTexts.POSTTRIG_TIME + ", " + AppTextsCalrevel.WAVEFORM.ToLower(), PType(ConfigTypes.Periods)),
                })
                ));
            // The branch key "U4 settings" is never looked up. The node appears only when at least
            // one of the keys 80 to 83 is present.
            cevsags.Add(
                new ConfigParameterBranch("U4 settings", ConfigTexts.U4,
                    new List<IConfigParameter>(new IConfigParameter[] {
                        new ConfigParameter("80", ConfigTexts.CALCULATE + " " + ConfigTexts.U4 + " (" + ConfigTexts.ZERO + AppTextsCalrevel.VOLTAGE + ")", PType(ConfigTypes.NoUnit)),
                        new ConfigParameter("81", ConfigTexts.U4 + ", " + AppTextsCalrevel.SWELL + ", " + AppTextsCalrevel.VOLTAGE, PType(ConfigTypes.Volts, 2)),
                        new ConfigParameter("82", ConfigTexts.U4 + ", " + AppTextsCalrevel.TRANSIENT + ", " + ConfigTexts.POSITIVE, PType(ConfigTypes.Volts, 2)),
                        new ConfigParameter("83", ConfigTexts.U4 + ", " + AppTextsCalrevel.TRANSIENT + ", " + ConfigTexts.NEGATIVE, PType(ConfigTypes.Volts, 2)),
                    }))
                );
            //Finish sags/swells branch
            events.Add(new ConfigParameterBranch("SAGS_SWELLS", AppTextsCalrevel.SAGS + "/" + AppTextsCalrevel.SWELLS.ToLower(), cevsags));

            //Transients
            List<IConfigParameter> cevTransients = new List<IConfigParameter>();
            // The transient trigger levels CA and CB are percentages with one decimal. A5 and A6
            // count periods, and CC is a frequency with no decimals.
            cevTransients.Add(new ConfigParameter("CA", AppTextsCalrevel.TRANSIENT + ", " + AppTextsCalrevel.TRIG_LEVEL + ", " + ConfigTexts.NEGATIVE + " (%)", PType(ConfigTypes.Percent, 1)));
            cevTransients.Add(new ConfigParameter("CB", AppTextsCalrevel.TRANSIENT + ", " + AppTextsCalrevel.TRIG_LEVEL + ", " + ConfigTexts.POSITIVE + " (%)", PType(ConfigTypes.Percent, 1)));
            cevTransients.Add(new ConfigParameter("A5", AppTextsCalrevel.PRETRIG + ", " + AppTextsCalrevel.TIME + ", " + AppTextsCalrevel.TRANSIENTS, PType(ConfigTypes.Periods)));
            cevTransients.Add(new ConfigParameter("A6", AppTextsCalrevel.POSTTRIG + ", " + AppTextsCalrevel.TIME + ", " + AppTextsCalrevel.TRANSIENTS, PType(ConfigTypes.Periods)));
            cevTransients.Add(new ConfigParameter("CC", AppTextsCalrevel.TRANSIENT + ", " + ConfigTexts.SAMPLING_FREQUENCY, PType(ConfigTypes.Hz)));
            //Finish transients branch
            events.Add(new ConfigParameterBranch("TRANSIENTS", AppTextsCalrevel.TRANSIENTS, ParameterAttributes.None, -1, cevTransients));

            //Rms, waveform transient branch
            events.Add(new ConfigParameterWithBranch("BL", ConfigTexts.CURRENT_TRIG, "", ParameterAttributes.None, -1,
                new List<IConfigParameter>(new IConfigParameter[] {
                    new ConfigParameter("BJ", ConfigTexts.CURRENT_TRIG + ", " + ConfigTexts.RMS_LEVEL, PType(ConfigTypes.Amps)),
                    new ConfigParameter("BK", ConfigTexts.CURRENT_TRIG + ", " + ConfigTexts.WAVEFORM_LEVEL, PType(ConfigTypes.Amps))
                    }
                ))
                );

            //Event alarm
            List<IConfigParameter> cevAlarms = new List<IConfigParameter>();
            // D1 (the minimum) is added before D0 (the maximum). The list order is also the
            // display order, because the recursion keeps each subtree's order.
            cevAlarms.Add(new ConfigParameter("D1", AppTextsCalrevel.VOLTAGE_VARIATIONS + ", " + ConfigTexts.MIN_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", PType(ConfigTypes.Volts, 1)));
            cevAlarms.Add(new ConfigParameter("D0", AppTextsCalrevel.VOLTAGE_VARIATIONS + ", " + ConfigTexts.MAX_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", PType(ConfigTypes.Volts, 1)));
            cevAlarms.Add(new ConfigParameter("D2", AppTextsCalrevel.UNBALANCE + ", " + ConfigTexts.MAX_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", PType(ConfigTypes.Percent, 1)));
            cevAlarms.Add(new ConfigParameter("D3", AppTextsCalrevel.HARMONICS + ", " + ConfigTexts.UTHD + ", " + ConfigTexts.MAX_LIMIT+ " (" + AppTextsCalrevel.EVENT + ")", PType(ConfigTypes.Percent, 1)));
            cevAlarms.Add(new ConfigParameter("D4", AppTextsCalrevel.FLICKER + ", " + ConfigTexts.PST + ", " + ConfigTexts.MAX_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", PType(ConfigTypes.NoUnit, 2)));
            cevAlarms.Add(new ConfigParameter("D5", AppTextsCalrevel.FLICKER + ", " + ConfigTexts.PLT + ", " + ConfigTexts.MAX_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", PType(ConfigTypes.NoUnit, 2)));

            //Max active and reactive power levels from PC Config
            cevAlarms.Add(new ConfigParameter("BM", AppTextsCalrevel.ACTIVE_POWER + ", " + ConfigTexts.MAX_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", ConfigTexts.IN_WATT, "W", EditorTypes.Spin));
            // BM and BN use the description/unit overload with a spin editor instead of a PType
            // type, so they get no number format from PType.
            cevAlarms.Add(new ConfigParameter("BN", AppTextsCalrevel.REACTIVE_POWER + ", " + ConfigTexts.MAX_LIMIT + " (" + AppTextsCalrevel.EVENT + ")", ConfigTexts.IN_VA, "VA", EditorTypes.Spin));


            // Zalvivo alarm level
            cevAlarms.Add(new ConfigParameter("7C", AppTextsCalrevel.VOLTAGE + ", " + ConfigTexts.ALARM_LEVEL + " (" + ConfigTexts.ZALVIVO + ")", PType(ConfigTypes.Volts, 1)));
            // Event alarm category
            events.Add(new ConfigParameterWithBranch("BB", AppTextsCalrevel.EVENT_ALARM, "", ParameterAttributes.None, -1, cevAlarms));

            //Hf transients
            List<IConfigParameter> cevHf = new List<IConfigParameter>();
            // The HF pre- and post-trigger times count periods, while the trigger limit A4 is in
            // volts with two decimals. The DI parent below is the only branch node given
            // ImageIndex 1.
            cevHf.Add(new ConfigParameter("DJ", ConfigTexts.HF_TRANSIENTS + ", " + ConfigTexts.PRETRIG_TIME, PType(ConfigTypes.Periods)));
            cevHf.Add(new ConfigParameter("DK", ConfigTexts.HF_TRANSIENTS + ", " + ConfigTexts.POSTTRIG_TIME, PType(ConfigTypes.Periods)));
            // A4 belongs to the DI parent, so it is matched only when the device reports DI.
            cevHf.Add(new ConfigParameter("A4", ConfigTexts.HF + ", " + AppTextsCalrevel.TRANSIENTS + ", " + ConfigTexts.TRIG_LIMIT, PType(ConfigTypes.Volts, 2)));
            //HF category
            events.Add(new ConfigParameterWithBranch("DI", ZalraNo.Model.Event.Event.GetName("045"), "", ParameterAttributes.None, 1, cevHf));


            // Other
            List<IConfigParameter> cevOther = new List<IConfigParameter>();
            //Short and long interrupt time limit
            cevOther.Add(new ConfigParameter("A0", ConfigTexts.SHORT_LONG_INTERRUPT + ", " + ConfigTexts.TIME_LIMIT,
                ConfigTexts.IN_SECONDS + ". " + ConfigTexts.DEFAULT  + ": 3 " + AppTextsCalrevel.MINUTES, "s", "n1"));
            // A0 is the only child of this group, so the group is dropped from the converted list
            // whenever the device lacks A0.
            events.Add(new ConfigParameterBranch("EVENTS_OTHER", AppTextsCalrevel.EVENTS + ", " + AppTextsCalrevel.OTHER, cevOther));
            // This is the fourth MakeCategory call on a new instance, so the events category gets
            // a prefix of 16 spaces.
            MakeCategory(events, ParameterTree.CAT_EVENTS);
            parameterTree.AddRange(events);
            #endregion

            #region General input parameters
            //all parameters in this category
            List<IConfigParameter> cgip = new List<IConfigParameter>();


            // General input branch
            List<IConfigParameter> cgipInput = new List<IConfigParameter>();
            // AL to AO hold the channel scale factors, AP to AS the offsets, AT to AW the names
            // and AX to A[ the units, four channels each.
            cgipInput.Add(new ConfigParameter("AL", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.SCALE_FACTOR + " - " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AM", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.SCALE_FACTOR + " - " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AN", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.SCALE_FACTOR + " - " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AO", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.SCALE_FACTOR + " - " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AP", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.OFFSET + " - " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AQ", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.OFFSET + " - " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AR", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.OFFSET + " - " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AS", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.OFFSET + " - " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.NoUnit4Sig)));
            cgipInput.Add(new ConfigParameter("AT", ConfigTexts.GENERAL_INPUT + ", " + AppTextsCalrevel.NAME + " - " + AppTextsCalrevel.CHANNEL + " 1", "", "", EditorTypes.Text));
            cgipInput.Add(new ConfigParameter("AU", ConfigTexts.GENERAL_INPUT + ", " + AppTextsCalrevel.NAME + " - " + AppTextsCalrevel.CHANNEL + " 2", "", "", EditorTypes.Text));
            cgipInput.Add(new ConfigParameter("AV", ConfigTexts.GENERAL_INPUT + ", " + AppTextsCalrevel.NAME + " - " + AppTextsCalrevel.CHANNEL + " 3", "", "", EditorTypes.Text));
            cgipInput.Add(new ConfigParameter("AW", ConfigTexts.GENERAL_INPUT + ", " + AppTextsCalrevel.NAME + " - " + AppTextsCalrevel.CHANNEL + " 4", "", "", EditorTypes.Text));
            cgipInput.Add(new ConfigParameter("AX", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.UNIT + " - " + AppTextsCalrevel.CHANNEL + " 1", "", "", EditorTypes.Text));
            cgipInput.Add(new ConfigParameter("AY", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.UNIT + " - " + AppTextsCalrevel.CHANNEL + " 2", "", "", EditorTypes.Text));
            cgipInput.Add(new ConfigParameter("AZ", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.UNIT + " - " + AppTextsCalrevel.CHANNEL + " 3", "", "", EditorTypes.Text));
            // The key after "AZ" is "A[" because '[' is the character that follows 'Z'. The same
            // step appears in the compensation constant keys of GetHarmonicsBranch.
            cgipInput.Add(new ConfigParameter("A[", ConfigTexts.GENERAL_INPUT + ", " + ConfigTexts.UNIT + " - " + AppTextsCalrevel.CHANNEL + " 4", "", "", EditorTypes.Text));
            // This group and the Voltage leaps group below only gather children. Their keys are
            // never matched against device values.
            cgip.Add(new ConfigParameterBranch("General input", ConfigTexts.GENERAL_INPUT, cgipInput));

            //Voltage leaps branch
            List<IConfigParameter> cgipVoltageLeaps = new List<IConfigParameter>();
            // The voltage leap counts 78, 79 and 7A are unitless, while 7B is a percentage with
            // one decimal.
            cgipVoltageLeaps.Add(new ConfigParameter("78", AppTextsCalrevel.VOLTAGE_LEAPS + ", 1 " + ConfigTexts.PER_DAY, PType(ConfigTypes.NoUnit)));
            cgipVoltageLeaps.Add(new ConfigParameter("79", AppTextsCalrevel.VOLTAGE_LEAPS + ", 24 " + ConfigTexts.PER_DAY, PType(ConfigTypes.NoUnit)));
            cgipVoltageLeaps.Add(new ConfigParameter("7A", AppTextsCalrevel.VOLTAGE_LEAPS + ", " + ConfigTexts.MORE_THAN + " 24 " + ConfigTexts.PER_DAY, PType(ConfigTypes.NoUnit)));
            cgipVoltageLeaps.Add(new ConfigParameter("7B", AppTextsCalrevel.HARMONICS + ", " + ConfigTexts.UTHD + ", "+ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));
            cgip.Add(new ConfigParameterBranch("Voltage leaps", AppTextsCalrevel.VOLTAGE, cgipVoltageLeaps));

            //flagging
            cgip.Add(new ConfigParameter("B4", ConfigTexts.FLAGGING, PType(ConfigTypes.YesNo)));
            // BA and the flags after it are checkbox values built with PType(ConfigTypes.YesNo).
            cgip.Add(new ConfigParameter("BA", AppTextsCalrevel.SAVE + " 3 " + AppTextsCalrevel.SECONDS + " " + AppTextsCalrevel.MIN_SHORT_MINIMUM + "/" + AppTextsCalrevel.MAX_SHORT_MAXIMUM, PType(ConfigTypes.YesNo)));
            cgip.Add(new ConfigParameter("BC", ConfigTexts.TRIGGER_EVENTS + ", " + AppTextsCalrevel.VOLTAGE_LEAP, PType(ConfigTypes.YesNo)));
            cgip.Add(new ConfigParameter("BD", AppTextsCalrevel.RECORD_WAVEFORMS + ", " + AppTextsCalrevel.VOLTAGE_LEAP, PType(ConfigTypes.YesNo)));

            //Power supply frequency for Zalvivo
            cgip.Add(new ConfigParameter("BH", "50 " + ConfigTexts.OR + " 60 Hz", ConfigTexts.POWER_SUPPLY_FREQUENCY_DESCRIPTION, "", EditorTypes.PowerSupplyFrequency));

            //Save interval for meas. and supply
            cgip.Add(new ConfigParameter("CD", ConfigTexts.SAVE_INTERVAL + ", " + ConfigTexts.GENERAL_INPUTS, PType(ConfigTypes.Seconds, 1)));

            //Hf parameters
            cgip.Add(new ConfigParameter("D6", ConfigTexts.START_FREQUENCY, PType(ConfigTypes.Hz, 2)));
            cgip.Add(new ConfigParameter("D7", ConfigTexts.STOP_FREQUENCY, PType(ConfigTypes.Hz, 2)));
            cgip.Add(new ConfigParameter("D8", ConfigTexts.TRIG_CENTER + ", " + AppTextsCalrevel.FREQUENCY, PType(ConfigTypes.Hz, 2)));
            cgip.Add(new ConfigParameter("D9", ConfigTexts.TRIG_SPAN + ", " + AppTextsCalrevel.FREQUENCY, PType(ConfigTypes.Hz, 2)));
            cgip.Add(new ConfigParameter("DA", AppTextsCalrevel.TRIG_LEVEL, PType(ConfigTypes.NoUnit, 2)));
            // DB to DE use Chunks, which always formats with two decimals.
            cgip.Add(new ConfigParameter("DB", ConfigTexts.HF_TRIG + ", " + ConfigTexts.PRETRIG + ", " + ConfigTexts.ZOOM, PType(ConfigTypes.Chunks)));
            cgip.Add(new ConfigParameter("DC", ConfigTexts.HF_TRIG + ", " + ConfigTexts.POSTTRIG + ", " + ConfigTexts.ZOOM, PType(ConfigTypes.Chunks)));
            cgip.Add(new ConfigParameter("DD", ConfigTexts.HF_TRIG + ", " + ConfigTexts.PRETRIG + ", " + ConfigTexts.ALL, PType(ConfigTypes.Chunks)));
            cgip.Add(new ConfigParameter("DE", ConfigTexts.HF_TRIG + ", " + ConfigTexts.POSTTRIG + ", " + ConfigTexts.ALL, PType(ConfigTypes.Chunks)));
            // DF switches the HF trigger with a YesNo checkbox.
            cgip.Add(new ConfigParameter("DF", ConfigTexts.HF_TRIG + ", "+ConfigTexts.ENABLE, PType(ConfigTypes.YesNo)));

            //Zero voltage measurements
            cgip.Add(new ConfigParameter("DG", ConfigTexts.ZERO_VOLTAGE + ", " + ConfigTexts.MEASUREMENT + " " + ConfigTexts.ACTIVATED, PType(ConfigTypes.YesNo)));
            // DG and DH are separate YesNo flags for zero-voltage measurement and zero-voltage
            // events.
            cgip.Add(new ConfigParameter("DH", ConfigTexts.ZERO_VOLTAGE + ", " + AppTextsCalrevel.EVENTS + " " + ConfigTexts.ACTIVATED, PType(ConfigTypes.YesNo)));

            // Save intervals power (Zalvivo)
            cgip.Add(new ConfigParameter("DM", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.POWER, PType(ConfigTypes.Seconds)));

            // digital triggers
            List<IConfigParameter> cgipDelay = new List<IConfigParameter>();
            // E8 to E11 through EV are grouped under the E7 parent added below: rising edge,
            // falling edge, level, low level, high level and width, one of each per channel 1 to
            // 4.
            cgipDelay.Add(new ConfigParameter("E8", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RISING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("E9", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RISING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EA", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RISING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EB", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RISING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EC", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.FALLING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("ED", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.FALLING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EE", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.FALLING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EF", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.FALLING_EDGE + ", " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EG", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.Percent, 2)));
            cgipDelay.Add(new ConfigParameter("EH", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.Percent, 2)));
            cgipDelay.Add(new ConfigParameter("EI", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.Percent, 2)));
            cgipDelay.Add(new ConfigParameter("EJ", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.Percent, 2)));
            cgipDelay.Add(new ConfigParameter("EK", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LOW_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EL", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LOW_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EM", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LOW_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EN", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.LOW_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EO", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.HIGH_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EP", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.HIGH_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("EQ", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.HIGH_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("ER", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.HIGH_LEVEL + ", " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.YesNo)));
            cgipDelay.Add(new ConfigParameter("ES", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WIDTH + ", " + AppTextsCalrevel.CHANNEL + " 1", PType(ConfigTypes.MilliSeconds, 2)));
            cgipDelay.Add(new ConfigParameter("ET", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WIDTH + ", " + AppTextsCalrevel.CHANNEL + " 2", PType(ConfigTypes.MilliSeconds, 2)));
            cgipDelay.Add(new ConfigParameter("EU", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WIDTH + ", " + AppTextsCalrevel.CHANNEL + " 3", PType(ConfigTypes.MilliSeconds, 2)));
            cgipDelay.Add(new ConfigParameter("EV", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WIDTH + ", " + AppTextsCalrevel.CHANNEL + " 4", PType(ConfigTypes.MilliSeconds, 2)));
            // E7 is a ConfigParameterWithBranch, so the 24 digital trigger children are matched
            // only when the device reports E7. Without E7 they stay unmatched and appear as
            // unknown parameters.
            cgip.Add(new ConfigParameterWithBranch("E7", ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.ACTIVATED, "", ParameterAttributes.None, -1, cgipDelay));

            // Current spike removal
            cgip.Add(new ConfigParameter("EW", ConfigTexts.ACTIVATE_CURRENT_SPIKE_REMOVAL, PType(ConfigTypes.YesNo), ParameterAttributes.Hidden));

            // Communication and callback
            cgip.Add(new ConfigParameter("F0", ConfigTexts.RING_SIGNAL_COUNT, PType(ConfigTypes.NoUnit).SetMin(1).SetMax(9)));
            // F1, F2 and F3 share the Baud type, with its own editor and the unit "BAUD".
            cgip.Add(new ConfigParameter("F1", ConfigTexts.PC_PORT + ", " + ConfigTexts.BAUD_RATE, PType(ConfigTypes.Baud)));
            cgip.Add(new ConfigParameter("F2", ConfigTexts.CL_PORT + ", " + ConfigTexts.BAUD_RATE, PType(ConfigTypes.Baud)));
            cgip.Add(new ConfigParameter("F3", ConfigTexts.MODEM_PORT + ", " + ConfigTexts.BAUD_RATE, PType(ConfigTypes.Baud)));
            cgip.Add(new ConfigParameter("F4", ConfigTexts.SMS + ", " + ConfigTexts.CALLBACK + ", " + ConfigTexts.ENABLED, PType(ConfigTypes.YesNo)));
            List<IConfigParameter> cgipMail = new List<IConfigParameter>();
            // The callback and SMS keys include lower-case letters such as "Fa" and "Fs", so they
            // are distinct from upper-case keys such as "FA" only if the collection compares keys
            // case-sensitively.
            cgipMail.Add(new ConfigParameter("F5", ConfigTexts.EMAIL + ", " + ConfigTexts.CALLBACK, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("F6", ConfigTexts.EMAIL + ", " + ConfigTexts.ADDRESSES + " #1", "", "", EditorTypes.Text));
            cgipMail.Add(new ConfigParameter("F7", ConfigTexts.EMAIL + ", " + ConfigTexts.ADDRESSES + " #2", "", "", EditorTypes.Text));
            cgipMail.Add(new ConfigParameter("F8", ConfigTexts.EMAIL + ", " + ConfigTexts.ADDRESSES + " #3", "", "", EditorTypes.Text));
            // FG and FH are minimum callback intervals in seconds with no decimals.
            cgipMail.Add(new ConfigParameter("FG", ConfigTexts.CALLBACK + ", " + AppTextsCalrevel.MIN_SHORT_MINIMUM + " " + ConfigTexts.INTERVAL + ", " + ConfigTexts.SMS, PType(ConfigTypes.Seconds)));
            cgipMail.Add(new ConfigParameter("FH", ConfigTexts.CALLBACK + ", " + AppTextsCalrevel.MIN_SHORT_MINIMUM + " " + ConfigTexts.INTERVAL + ", " + ConfigTexts.EMAIL, PType(ConfigTypes.Seconds)));
            cgipMail.Add(new ConfigParameter("FJ", ConfigTexts.SMS + ", " + ConfigTexts.NUMBER, PType(ConfigTypes.String)));
            cgipMail.Add(new ConfigParameter("FO", ConfigTexts.SEND_SMS_VIA_MODEM_POOL, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("FP", ConfigTexts.CALLBACK_TEXT + ", " + ConfigTexts.INCLUDE + ", " + AppTextsCalrevel.SERIAL_NUMBER, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("FQ", ConfigTexts.CALLBACK_TEXT + ", " + ConfigTexts.INCLUDE + ", " + ConfigTexts.DATE_AND_TIME, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("FR", ConfigTexts.CALLBACK_TEXT + ", " + ConfigTexts.INCLUDE + ", " + ConfigTexts.EVENTS_TEXT, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("FS", ConfigTexts.CALLBACK_TEXT + ", " + ConfigTexts.INCLUDE + ", " + ConfigTexts.DETAILED_EVENT_INFO, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fa", ConfigTexts.SMS + ", " + ConfigTexts.REPORT_DEVIATION, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fd", ConfigTexts.SMS + ", " + AppTextsCalrevel.SHORT_INTERRUPTS, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fg", ConfigTexts.SMS + ", " + AppTextsCalrevel.LONG_INTERRUPTS, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fj", ConfigTexts.SMS + ", " + AppTextsCalrevel.SAG, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fm", ConfigTexts.SMS + ", " + AppTextsCalrevel.SWELL, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fp", ConfigTexts.SMS + ", " + AppTextsCalrevel.TRANSIENTS, PType(ConfigTypes.YesNo)));
            cgipMail.Add(new ConfigParameter("Fs", ConfigTexts.SMS + ", " + AppTextsCalrevel.EVENT_ALARM, PType(ConfigTypes.YesNo)));
            cgip.Add(new ConfigParameterBranch("Email", ConfigTexts.CALLBACK_SETTINGS, cgipMail));


            // Qa is edited as free text.
            cgip.Add(new ConfigParameter("Qa", ConfigTexts.IP_SETTINGS, ConfigTexts.IP_SETTINGS_DESCRIPTION, "", EditorTypes.Text));

            // Signalling voltages
            cgip.Add(new ConfigParameter("V0", AppTextsCalrevel.SIGNALLING_VOLTAGES + ", " + ConfigTexts.EVENT_TRIG + ", " + AppTextsCalrevel.FREQUENCY, PType(ConfigTypes.Hz)));
            // V1 uses the Percent editor with its own description instead of
            // PType(ConfigTypes.Percent), so it gets no "N" format from PType.
            cgip.Add(new ConfigParameter("V1", AppTextsCalrevel.SIGNALLING_VOLTAGES + ", " + ConfigTexts.EVENT_TRIG + ", " + ConfigTexts.LEVEL, ConfigTexts.IN_PERCENT_OF_UNOM, "%", EditorTypes.Percent));
            cgip.Add(new ConfigParameter("V2", AppTextsCalrevel.SIGNALLING_VOLTAGES + ", " + ConfigTexts.EVENT_TRIG + ", " + ConfigTexts.TIME_SPAN, PType(ConfigTypes.Seconds)));
            cgip.Add(new ConfigParameter("V3", AppTextsCalrevel.SIGNALLING_VOLTAGES + ", " + ConfigTexts.EVENT_TRIG + ", " + ConfigTexts.ACTIVATED, PType(ConfigTypes.OnOff)));

            //Parameter storage, short time flicker and dc offset removal
            cgip.Add(new ConfigParameter("V4", ConfigTexts.PARAMETER_STORAGE, PType(ConfigTypes.OnOff)));
            // V5 is in seconds, while V4 and V6 are on/off checkboxes.
            cgip.Add(new ConfigParameter("V5", ConfigTexts.SHORT_TIME_FLICKER_AND, PType(ConfigTypes.Seconds)));
            cgip.Add(new ConfigParameter("V6", ConfigTexts.CURRENT_DC_OFFSET_REMOVAL, PType(ConfigTypes.OnOff)));

            //S0
            cgip.Add(new ConfigParameter("V7", "S0 " + ConfigTexts.PRIMARY + " " + ConfigTexts.OR + " " + ConfigTexts.SECONDARY, "", "", EditorTypes.PrimarySecondary));
            cgip.Add(new ConfigParameter("V8", ConfigTexts.NUMBER_OF_S0_PULSES, PType(ConfigTypes.NoUnit)));
            // Each PType call builds a new ConfigParameterType, so chaining SetMinAndMax(10, 300)
            // on it affects only V9's type.
            cgip.Add(new ConfigParameter("V9", ConfigTexts.S0_PULSE_WIDTH, PType(ConfigTypes.Seconds).SetMinAndMax(10, 300)));
            cgip.Add(new ConfigParameter("VA", "S0 " + ConfigTexts.ACTIVATED, PType(ConfigTypes.OnOff)));

            //Fuse
            cgip.Add(new ConfigParameter("VB", ConfigTexts.FUSE, PType(ConfigTypes.NoUnit)));
            //Save update frequency
            cgip.Add(new ConfigParameter("VC", ConfigTexts.SAVE_SPC_UPDATE, PType(ConfigTypes.NoUnit)));
            //Zeroing values for energy registers
            cgip.Add(new ConfigParameter("VD", ConfigTexts.ZEROING_VALUE_FOR_ENERGY_REGISTERS, PType(ConfigTypes.NoUnit)));

            //Serial drive
            cgip.Add(new ConfigParameter("VE", "SC, " + ConfigTexts.DIGITAL_INPUT + ", " + ConfigTexts.ENABLED, PType(ConfigTypes.OnOff)));
            // The serial drive keys VE to VT all begin their display name with "SC, ".
            cgip.Add(new ConfigParameter("VF", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.ENABLED, PType(ConfigTypes.OnOff)));
            cgip.Add(new ConfigParameter("VG", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.HIGH_TO_LOW + " " + ConfigTexts.OR + " " + ConfigTexts.LOW_TO_HIGH, "", "", EditorTypes.HighToLow));
            cgip.Add(new ConfigParameter("VH", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.EVENTS_TEXT, PType(ConfigTypes.String)));
            cgip.Add(new ConfigParameter("VI", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WAVEFORM + ", " + ConfigTexts.RECORDING, PType(ConfigTypes.OnOff)));
            cgip.Add(new ConfigParameter("VJ", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RMS + ", " + ConfigTexts.RECORDING, PType(ConfigTypes.OnOff)));
            cgip.Add(new ConfigParameter("VK", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RMS + ", " + ConfigTexts.PRETRIG, PType(ConfigTypes.Seconds)));
            cgip.Add(new ConfigParameter("VL", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.RMS + ", " + ConfigTexts.POSTTRIG, PType(ConfigTypes.Seconds)));
            cgip.Add(new ConfigParameter("VM", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WAVEFORM + ", " + ConfigTexts.PRETRIG, PType(ConfigTypes.Periods)));
            cgip.Add(new ConfigParameter("VN", "SC, " + ConfigTexts.DIGITAL_TRIGGING + ", " + ConfigTexts.WAVEFORM + ", " + ConfigTexts.POSTTRIG, PType(ConfigTypes.Periods)));
            // VO to VT configure the SC triggering. VQ and VR are strings, VS is unitless, and VP
            // and VT are in seconds.
            cgip.Add(new ConfigParameter("VO", "SC, " + ConfigTexts.PROTROL + ", " + ConfigTexts.TRIGGING + ", " + ConfigTexts.ENABLED, PType(ConfigTypes.OnOff)));
            cgip.Add(new ConfigParameter("VP", "SC, " + ConfigTexts.PROTROL + ", " + ConfigTexts.TRIGGING + ", " + ConfigTexts.TIME_TRESHOLD, PType(ConfigTypes.Seconds)));
            cgip.Add(new ConfigParameter("VQ", "SC, " + ConfigTexts.PROTROL + ", " + ConfigTexts.EVENTS_TEXT + ", " + ConfigTexts.FAST, PType(ConfigTypes.String)));
            cgip.Add(new ConfigParameter("VR", "SC, " + ConfigTexts.PROTROL + ", " + ConfigTexts.EVENTS_TEXT + ", " + ConfigTexts.SLOW, PType(ConfigTypes.String)));
            cgip.Add(new ConfigParameter("VS", "SC, " + ConfigTexts.PROTROL + ", " + ConfigTexts.MAX_NUMBER_OF_FAST_EVENTS + ", " + ConfigTexts.SLOW, PType(ConfigTypes.NoUnit)));
            cgip.Add(new ConfigParameter("VT", "SC, " + ConfigTexts.PROTROL+ ", " + ConfigTexts.TIME_WINDOW + ", " + ConfigTexts.SLOW, PType(ConfigTypes.Seconds)));

            //Sags fail/pass
            cgip.Add(new ConfigParameter("VU", "EIFS, "+ConfigTexts.SAG_TABLE, new ConfigParameterType("0 = N/A 1 = <45 kV 2 = >45 kV", "", "", EditorTypes.Spin).SetMinAndMax(0,2)));
            // VV and VW are unitless counts.
            cgip.Add(new ConfigParameter("VV", ConfigTexts.MAX_B_SAGS_ALLOWED, PType(ConfigTypes.NoUnit)));
            cgip.Add(new ConfigParameter("VW", ConfigTexts.MAX_B_SWELLS_ALLOWED, PType(ConfigTypes.NoUnit)));

            //16.6 Hz option
            cgip.Add(new ConfigParameter("VZ", "16 Hz", ConfigTexts.ONOFF+ " (" + ConfigTexts.OVERRIDES_50_60_HZ_SETTING + ")", "", EditorTypes.Checkbox));

            // Hidden parameters
            cgip.Add(new ConfigParameter("C7", "Common meas/supply", new ConfigParameterType(), ParameterAttributes.Hidden));
            // The hidden parameters use an empty ConfigParameterType with the Hidden attribute.
            // They are still matched and removed like any other key, so they never appear among
            // the unknown parameters.
            cgip.Add(new ConfigParameter("BE", "Recorded waveform voltage level (3, 5 or 10%)", new ConfigParameterType(), ParameterAttributes.Hidden));
            cgip.Add(new ConfigParameter("U0", "Debugging parameter", new ConfigParameterType(), ParameterAttributes.Hidden));
            cgip.Add(new ConfigParameter("U1", "Debugging parameter", new ConfigParameterType(), ParameterAttributes.Hidden));
            // BI uses the description/unit overload with a spin editor rather than a PType type.
            cgip.Add(new ConfigParameter("BI", ConfigTexts.SAVE_INTERVAL + ", " + AppTextsCalrevel.ENERGY, ConfigTexts.IN_MINUTES, "", EditorTypes.Spin));

            // Voltage dc offset removal
            cgip.Add(new ConfigParameter("BO", ConfigTexts.REMOVE_VOLTAGE_DC_OFFSET, "", "", EditorTypes.ActiveInactive));

            // PTC configuration
            cgip.Add(new ConfigParameter("Us", ConfigTexts.PTC_CONFIGURATION, "", "", EditorTypes.PTCConfiguration));

            //Digital output parameters
            cgip.Add(new ConfigParameter("EX", ConfigTexts.DIGITAL_OUTPUT + ", " + ConfigTexts.CONTROL, ConfigTexts.NOTE_3, "", EditorTypes.Text));
            // EY is in seconds with no decimals. EX is free text.
            cgip.Add(new ConfigParameter("EY", ConfigTexts.DIGITAL_OUTPUT + ", " + ConfigTexts.PULSE_WIDTH, PType(ConfigTypes.Seconds)));

            // PC Config parameters
            cgip.Add(new ConfigParameter("XH", "FPGA, S0, " + ConfigTexts.PULSE + " " + AppTextsCalrevel.ACTIVE, PType(ConfigTypes.OnOff)));
            // XI reuses the S0 pulse width text with an "FPGA, " prefix, but is a plain Seconds
            // type without the 10 to 300 range that V9 has.
            cgip.Add(new ConfigParameter("XI", "FPGA, " + ConfigTexts.S0_PULSE_WIDTH, PType(ConfigTypes.Seconds)));

            // PC Config parameters MWM 2.0
            cgip.Add(new ConfigParameter("XJ", AppTextsCalrevel.STORAGE_INTERVAL + ", " + AppTextsCalrevel.PHASE, "", ConfigTexts.IN_MINUTES, EditorTypes.Spin));

            //Make from category
            MakeCategory(cgip, ParameterTree.CAT_GENERAL_INPUTS);
            //Add parameters to list
            parameterTree.AddRange(cgip);
            #endregion

            #region Misc
            //all parameters in this category
            List<IConfigParameter> misc = new List<IConfigParameter>();

            // AG is a percentage with two decimals, filed under Misc rather than the report
            // limits.
            misc.Add(new ConfigParameter("AG", AppTextsCalrevel.HARMONICS + ", " + ConfigTexts.UTHD + ", " + ConfigTexts.MAX_LIMIT + ", " + AppTextsCalrevel.ONE_WEEK, PType(ConfigTypes.Percent, 2)));

            //Zalvivo
            misc.Add(new ConfigParameter("QS", "EIFS sags fail/pass", PType(ConfigTypes.FailPass)));
            // QS gets a checkbox type, while QT to QZ are unitless numbers with two decimals.
            misc.Add(new ConfigParameter("QT", "EIFS swells fail/pass", PType(ConfigTypes.NoUnit, 2)));
            misc.Add(new ConfigParameter("QU", "EIFS A sags", PType(ConfigTypes.NoUnit, 2)));
            misc.Add(new ConfigParameter("QV", "EIFS B sags", PType(ConfigTypes.NoUnit, 2)));
            misc.Add(new ConfigParameter("QW", "EIFS C sags", PType(ConfigTypes.NoUnit, 2)));
            misc.Add(new ConfigParameter("QX", "EIFS A swells", PType(ConfigTypes.NoUnit, 2)));
            misc.Add(new ConfigParameter("QY", "EIFS B swells", PType(ConfigTypes.NoUnit, 2)));
            misc.Add(new ConfigParameter("QZ", "EIFS C swells", PType(ConfigTypes.NoUnit, 2)));

            //EQC
            misc.Add(new ConfigParameter("W0", "EQC measurement ongoing", PType(ConfigTypes.OnOff)));
            // W1 falls through PType's default case to a plain text type.
            misc.Add(new ConfigParameter("W1", "EQC Site ID", PType(ConfigTypes.String)));
            misc.Add(new ConfigParameter("W2", "EQC Measurement start time", PType(ConfigTypes.DateTime)));
            misc.Add(new ConfigParameter("W3", "EQC Measurement stop time", PType(ConfigTypes.DateTime)));
            // W4 and W5 are edited as text, while W6 and W7 use a spin editor. All four show
            // "kWh".
            misc.Add(new ConfigParameter("W4", "EQC Energy reading start value", "", "kWh", EditorTypes.Text));
            misc.Add(new ConfigParameter("W5", "EQC Energy reading stop value", "", "kWh", EditorTypes.Text));
            misc.Add(new ConfigParameter("W6", "EQC Energy measured start value", "", "kWh", EditorTypes.Spin));
            misc.Add(new ConfigParameter("W7", "EQC Energy measured stop value", "", "kWh", EditorTypes.Spin));

            //Make from category
            MakeCategory(misc, ParameterTree.CAT_MISC);
            //Add parameters to list
            parameterTree.AddRange(misc);
            #endregion

            // Every node now carries its padded category. The caller owns the returned list and
            // its nodes, and GetConfigParametersRecursive later mutates their values and
            // attributes.
            return parameterTree;
        }

        /// <summary>
        /// Get the two-digit key of a harmonic voltage limit parameter.
        /// </summary>
        /// <param name="i">Harmonic number</param>
        /// <returns>Parameter key</returns>
        private string GetHarmonicsKey(int i)
        {
            // Keys are always at least two characters: harmonic 2 gives "02", and 63 gives "63".
            // Values of 100 or more would give three-character keys, which the 2 to 63 loop in
            // GetReportConfigParameters never reaches.
            if (i >= 10)
                return i.ToString();
            return "0" + i.ToString();
        }

        /// <summary>
        /// Get the report configuration parameters.
        /// </summary>
        /// <returns>List of IConfigParameter.</returns>
        private List<IConfigParameter> GetReportConfigParameters()
        {
            // The returned list is flat at the top: C8, CE, the voltage-limits branch and then the
            // entries of limits.
            List<IConfigParameter> reportParameters = new List<IConfigParameter>();
            // C8 holds the report name that GetConfigParameters and DiffersFromReportDefinition
            // look up as a .rpt file. C8 and CE are the only report keys
            // GetConfigParametersRecursive leaves editable when report parameters are read-only.
            reportParameters.Add(new ConfigParameter("C8", ConfigTexts.REPORT_NAME, "", "", EditorTypes.ReportName));
            reportParameters.Add(new ConfigParameter("CE", ConfigTexts.REPORT_REVISION, "", "", EditorTypes.Text));

            //Voltage limits for harmonics
            ConfigParameterBranch voltageLimits = new ConfigParameterBranch("Voltage limits", ConfigTexts.VOLTAGE_LIMITS_FOR_HARMONICS, new List<IConfigParameter>());
            // i runs from 2 to 63, giving 62 children keyed "02" to "63". Key "01" is not produced
            // here, and GetHarmonicsBranch uses it for the number of harmonics in the report.
            for (int i = 2; i < 64; i++)
            {
                // The branch is created with an empty list and filled through Children afterwards,
                // so the loop adds directly to the list the branch holds.
                voltageLimits.Children.Add(new ConfigParameter(GetHarmonicsKey(i), ConfigTexts.VOLTAGE_LIMIT_FOR_HARMONIC + " #" + i, ConfigTexts.PERCENT_OF_1ST_HARMONIC, "%", EditorTypes.Spin));
            }
            reportParameters.Add(voltageLimits);

            // limits collects the limit groups and is merged into reportParameters at the end
            // rather than added as a nested node.
            List<IConfigParameter> limits = new List<IConfigParameter>();

            //Voltage
            List<IConfigParameter> voltage = new List<IConfigParameter>();
            // The settable voltage limits A8 and A7 have two decimals, while the percent-of-time
            // value 76 has one.
            voltage.Add(new ConfigParameter("A8", ConfigTexts.VOLTAGE_FLUCTUATIONS + ", " + ConfigTexts.SETTABLE + ", " + ConfigTexts.MIN_LIMIT, PType(ConfigTypes.Percent, 2)));
            voltage.Add(new ConfigParameter("A7", ConfigTexts.VOLTAGE_FLUCTUATIONS + ", " + ConfigTexts.SETTABLE + ", " + ConfigTexts.MAX_LIMIT, PType(ConfigTypes.Percent, 2)));
            voltage.Add(new ConfigParameter("76", ConfigTexts.VOLTAGE_FLUCTUATIONS + ", " + ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));
            voltage.Add(new ConfigParameter("70", ConfigTexts.VOLTAGE_FLUCTUATIONS + ", " + ConfigTexts.ALWAYS + ", " + ConfigTexts.MIN_LIMIT, PType(ConfigTypes.Percent, 2)));
            voltage.Add(new ConfigParameter("AF", ConfigTexts.VOLTAGE_FLUCTUATIONS + ", " + ConfigTexts.ALWAYS + ", " + ConfigTexts.MAX_LIMIT, PType(ConfigTypes.Percent, 2)));
            // The branch key "Voltage" is never looked up. The node survives conversion only if
            // one of A8, A7, 76, 70 or AF is present.
            limits.Add(new ConfigParameterBranch("Voltage", AppTextsCalrevel.VOLTAGE, voltage));

            //Frequency
            List<IConfigParameter> frequency = new List<IConfigParameter>();
            // The frequency deviation limits AA to AD are percentages with two decimals, and AE,
            // the percent of time, has one.
            frequency.Add(new ConfigParameter("AA", AppTextsCalrevel.FREQUENCY + ", " + AppTextsCalrevel.DEVIATION + ", " + ConfigTexts.SETTABLE + ", " + AppTextsCalrevel.MIN_SHORT_MINIMUM, PType(ConfigTypes.Percent, 2)));
            frequency.Add(new ConfigParameter("AB", AppTextsCalrevel.FREQUENCY + ", " + AppTextsCalrevel.DEVIATION + ", " + ConfigTexts.SETTABLE + ", " + AppTextsCalrevel.MAX_SHORT_MAXIMUM, PType(ConfigTypes.Percent, 2)));
            frequency.Add(new ConfigParameter("AE", AppTextsCalrevel.FREQUENCY + ", " + AppTextsCalrevel.DEVIATION + ", " + ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));
            frequency.Add(new ConfigParameter("AC", AppTextsCalrevel.FREQUENCY + ", " + AppTextsCalrevel.DEVIATION + ", " + ConfigTexts.ALWAYS + ", " + AppTextsCalrevel.MIN_SHORT_MINIMUM, PType(ConfigTypes.Percent, 2)));
            frequency.Add(new ConfigParameter("AD", AppTextsCalrevel.FREQUENCY + ", " + AppTextsCalrevel.DEVIATION + ", " + ConfigTexts.ALWAYS + ", " + AppTextsCalrevel.MAX_SHORT_MAXIMUM, PType(ConfigTypes.Percent, 2)));
            limits.Add(new ConfigParameterBranch("Frequency", AppTextsCalrevel.FREQUENCY, frequency));

            //Unbalance
            List<IConfigParameter> unbalance = new List<IConfigParameter>();
            // B2 is a two-decimal limit, and 73 is a one-decimal percent of time.
            unbalance.Add(new ConfigParameter("B2", AppTextsCalrevel.UNBALANCE + ", " + AppTextsCalrevel.LIMIT + ", " + AppTextsCalrevel.MAX_SHORT_MAXIMUM, PType(ConfigTypes.Percent, 2)));
            unbalance.Add(new ConfigParameter("73", AppTextsCalrevel.UNBALANCE + ", " + ConfigTexts.PERCENT_OF_TIME + ", 10 " + ConfigTexts.MINUTES_SHORT, PType(ConfigTypes.Percent, 1)));
            limits.Add(new ConfigParameterBranch("Unbalance", AppTextsCalrevel.UNBALANCE, unbalance));

            //Harmonics THD
            List<IConfigParameter> harmonicsThd = new List<IConfigParameter>();
            // A9 is a two-decimal THD limit, and 71 is the one-decimal percent of time for it.
            harmonicsThd.Add(new ConfigParameter("A9", AppTextsCalrevel.HARMONICS + ", " + ConfigTexts.UTHD + ", " + ConfigTexts.MAX_LIMIT + ", 10 " + ConfigTexts.MINUTES_SHORT, PType(ConfigTypes.Percent, 2)));
            harmonicsThd.Add(new ConfigParameter("71", AppTextsCalrevel.HARMONICS + ", " + ConfigTexts.UTHD + ", " + ConfigTexts.PERCENT_OF_TIME + ", 10 " + ConfigTexts.MINUTES_SHORT, PType(ConfigTypes.Percent, 1)));
            limits.Add(new ConfigParameterBranch("Harmonics_THD", AppTextsCalrevel.HARMONICS + " (" + AppTextsCalrevel.THD + ")", harmonicsThd));

            //Flicker
            List<IConfigParameter> flicker = new List<IConfigParameter>();
            // The Pst and Plt limits B1 and B0 are unitless with zero decimals. Their
            // percent-of-time values 75 and 74 are percentages with one decimal.
            flicker.Add(new ConfigParameter("B1", AppTextsCalrevel.FLICKER + ", " + ConfigTexts.PST + ", " + AppTextsCalrevel.LIMIT + ", " + AppTextsCalrevel.MAX_SHORT_MAXIMUM, PType(ConfigTypes.NoUnit)));
            flicker.Add(new ConfigParameter("75", AppTextsCalrevel.FLICKER + ", " + ConfigTexts.PST + ", " + ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));
            flicker.Add(new ConfigParameter("B0", AppTextsCalrevel.FLICKER + ", " + ConfigTexts.PLT + ", " + AppTextsCalrevel.LIMIT + ", " + AppTextsCalrevel.MAX_SHORT_MAXIMUM, PType(ConfigTypes.NoUnit)));
            flicker.Add(new ConfigParameter("74", AppTextsCalrevel.FLICKER + ", " + ConfigTexts.PLT + ", " + ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));
            limits.Add(new ConfigParameterBranch("Flicker", AppTextsCalrevel.FLICKER, flicker));

            //Signalling voltages
            limits.Add(new ConfigParameter("77", AppTextsCalrevel.SIGNALLING_VOLTAGES + ", " + ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));

            //Harmonics
            limits.Add(GetHarmonicsBranch("Harmonics", AppTextsCalrevel.HARMONICS, AppTextsCalrevel.HARMONICS, ParameterAttributes.None));

            //Voltage leaps
            List<IConfigParameter> voltageLeaps = new List<IConfigParameter>();
            // 7E and 7F are unitless step counts per day, while the steady-state level 7D is in
            // volts with one decimal.
            voltageLeaps.Add(new ConfigParameter("7E", AppTextsCalrevel.VOLTAGE_LEAPS + ", " + ConfigTexts.USTAT + " > 3%, " + AppTextsCalrevel.MAX_SHORT_MAXIMUM + ", " + ConfigTexts.STEPS + " " + ConfigTexts.PER_DAY, PType(ConfigTypes.NoUnit)));
            voltageLeaps.Add(new ConfigParameter("7F", AppTextsCalrevel.VOLTAGE_LEAPS + ", " + ConfigTexts.UMAX + " > 5%, " + AppTextsCalrevel.MAX_SHORT_MAXIMUM + ", " + ConfigTexts.STEPS + " " + ConfigTexts.PER_DAY, PType(ConfigTypes.NoUnit)));
            voltageLeaps.Add(new ConfigParameter("7D", AppTextsCalrevel.VOLTAGE_LEAPS + ", " + AppTextsCalrevel.STEADY_STATE_LEVEL, PType(ConfigTypes.Volts, 1)));
            limits.Add(new ConfigParameterBranch("Voltage leaps", AppTextsCalrevel.VOLTAGE_LEAPS, voltageLeaps));

            // AddRange flattens limits, so the Voltage, Frequency, Unbalance, THD, Flicker,
            // Harmonics and Voltage leaps nodes sit beside C8 and CE at the top of the reports
            // group.
            reportParameters.AddRange(limits);
            // The caller, GetParameterTree, gives the whole list the reports category, including
            // the children of every branch.
            return reportParameters;
        }

        /// <summary>
        /// The field starts as 20 spaces, and every MakeCategory call on this instance uses one
        /// space fewer as a category prefix.
        /// </summary>
        string SortString = new String(' ', 20);

        /// <summary>
        /// Make general category
        /// </summary>
        /// <param name="parameterSubset">ThreePhase parameter tree from which to draw the parameters</param>
        /// <param name="category">Category for the parameters</param>
        private void MakeCategory(List<IConfigParameter> parameterSubset, String category)
        {
            // First call: 20 spaces become 19, so General gets 19 leading spaces. The sixth call
            // gives Misc 14. Once the string is empty, Substring(1) throws
            // ArgumentOutOfRangeException, so the 21st call on one instance fails.
            SortString = SortString.Substring(1);
            // Under ordinal comparison, a category with more leading spaces sorts before one with
            // fewer, so categories made earlier sort ahead of later ones. IsReportParameter trims
            // this prefix again before comparing.
            category = SortString + category;
            // The padded category is passed down unchanged, so a group and all of its nested
            // children share exactly the same string.
            MakeCategoryRecursive(parameterSubset, category);
        }

        /// <summary>
        /// Make general category, recursive inner method
        /// </summary>
        /// <param name="parameterSubset">ThreePhase parameter tree from which to draw the parameters</param>
        /// <param name="category">Category for the parameters</param>
        private void MakeCategoryRecursive(List<IConfigParameter> parameterSubset, String category)
        {
            foreach (IConfigParameter parameter in parameterSubset)
            {
                // Each node gets the category, branch nodes included, before any of their children
                // are visited.
                parameter.Category = category;
                if (parameter is ConfigParameterBranch)
                {
                    // The inner loop repeats the same recursive call once for every child. Because
                    // it only assigns the same category, the result is the same as a single call,
                    // and an empty branch is not recursed into.
                    foreach (IConfigParameter child in ((parameter as ConfigParameterBranch).Children))
                    {
                        MakeCategoryRecursive((parameter as ConfigParameterBranch).Children, category);
                    }
                }
                // This is a separate if, not an else, so a node matching both type tests is walked
                // under each.
                if (parameter is ConfigParameterWithBranch)
                {
                    foreach (IConfigParameter child in ((parameter as ConfigParameterWithBranch).Children))
                    {
                        MakeCategoryRecursive((parameter as ConfigParameterWithBranch).Children, category);
                    }
                }
            }
        }

        /// <summary>
        /// Get a ConfigParameterBranch with harmonics parameters
        /// </summary>
        /// <param name="key">Parameter name</param>
        /// <param name="branchName">Branch name</param>
        /// <param name="description">Parameter description</param>
        /// <param name="parameterAttributes">ParameterAttributes</param>
        /// <returns>ConfigParameterBranch with harmonics parameters</returns>
        private ConfigParameterBranch GetHarmonicsBranch(String key, String branchName, String description, ParameterAttributes parameterAttributes)
        {

            // The harmonics branch holds 52 children: the count "01", 50 compensation constants
            // and the percent of time "72".
            List<IConfigParameter> children = new List<IConfigParameter>();
            children.Add(new ConfigParameter("01", ConfigTexts.NO_OF_HARMONICS_IN_REPORT, PType(ConfigTypes.NoUnit)));
            int k = 1;
            // 'A' to 'r' covers 50 characters: 'A' to 'Z', the six characters '[' to '`', and 'a'
            // to 'r'. The loop stops before 's', so the PTC configuration key "Us" is not
            // produced.
            for (char c = 'A'; c < 's'; c++)
            {
                // k follows the character, so "UA" is harmonic 1, "UZ" is 26, "U[" is 27, "Ua" is
                // 33 and "Ur" is 50.
                ConfigParameter p = new ConfigParameter("U" + c, ConfigTexts.COMPENSATION_CONSTANT + ", " + ConfigTexts.HARMONIC + " " + k, PType(ConfigTypes.NoUnit));
                k++;
                children.Add(p);
            }
            //72
            children.Add(new ConfigParameter("72", AppTextsCalrevel.INDIVIDUAL_HARMONICS + ", "+ConfigTexts.PERCENT_OF_TIME, PType(ConfigTypes.Percent, 1)));

            // ImageIndex is fixed at -1. The given key, here "Harmonics", is never looked up,
            // because grouping branches are matched only through their children.
            ConfigParameterBranch retBranch = new ConfigParameterBranch(key, branchName, parameterAttributes, -1, children);

            return retBranch;
        }

        /// <summary>
        /// Check if current parameter values differ from the current report on the device
        /// </summary>
        /// <param name="parameterValues">Current parameter values on the device</param>
        /// <returns>True if changes</returns>
        public static bool DiffersFromReportDefinition(ParameterCollection parameterValues)
        {
            // Returns false both when C8 is absent and when no .rpt file of that name exists, so
            // having no report file counts as no difference. The file is read again on every call.
            if (parameterValues.ContainsKey("C8") && ReportExists(parameterValues["C8"].ToString()))
            {
                // compare parameter values
                // get report parameters
                ParameterCollection reportParameters = GetReportParameters(parameterValues["C8"].ToString());
                // Only keys named in the report file are checked. Device keys outside the report
                // never make the result true.
                foreach (string key in reportParameters.Keys)
                {
                    // The report value's Equals is used for the comparison, and the first mismatch
                    // returns true without checking the remaining keys.
                    if (!reportParameters[key].Equals(parameterValues[key]))
                    {
                        // not equal
                        return true;
                    }
                }
            }
            // Reached when every report value matched, or when there was no report to compare
            // against.
            return false;
        }

        /// <summary>
        /// Convert a ThreePhase parameter collection to the configurator-model.
        /// </summary>
        /// <param name="parameterValues">Parameter collection values</param>
        /// <returns>List of IConfigParameter</returns>
        public static List<IConfigParameter> GetConfigParameters(ParameterCollection parameterValues)
        {
            // The search below removes every key it places, so it works on a copy and the
            // caller's collection stays whole.
            parameterValues = new ParameterCollection(parameterValues);

            // Get the whole parameter tree from this class
            ParameterTree pt = new ParameterTree();
            // A new instance is created for each call, so SortString starts again at 20 spaces and
            // the six categories get 19 to 14 spaces of prefix.
            List<IConfigParameter> parameterTree = pt.GetParameterTree();

            // Check if this firmware contains parameters that are unknown by this version of the configurator
            SystemParameters systemParameters = new SystemParameters();
            // String containing all unknown parameters
            string unknownParameters = "";
            // Each key that SystemParameters lacks is appended as ", key". For example, the
            // unknown keys X1 and X2 give ", X1, X2".
            foreach (object key in parameterValues.Keys)
            {
                //If not present i the system-parameters document
                if (!systemParameters.ContainsKey(key.ToString()))
                {
                    // append to unknown-parameters string
                    unknownParameters += ", " + key;
                }
            }

            //Test for report definition changes
            ParameterCollection reportParameters = new ParameterCollection();
            // List to keep report definition keys
            List<String> reportKeys = new List<String>();
            {
                // Get report parameters from file, reportName is the name on the unit.
                bool readOnly = false;
                // The report name is the device's C8 value as text. ReportExists trims it before
                // building the file path.
                if (parameterValues.ContainsKey("C8") && ParameterTree.ReportExists(parameterValues["C8"].ToString()))
                {
                    // readOnly is set only when a report file was actually loaded. With no file,
                    // reportParameters stays empty, and nothing is marked read-only or differing.
                    reportParameters = ParameterTree.GetReportParameters(parameterValues["C8"].ToString());
                    readOnly = true; // read only if report name exist
                }
                //Test for report definition changes
                //eventual changes differing
                List<string> differingReportParameters = new List<string>();
                // The condition groups as (present and not equal) or absent, so a report key
                // counts as differing when the device lacks it or holds a different value. For
                // example, a report with 76 = 95 and a device with 76 = 90 lists 76.
                foreach (string key in reportParameters.Keys)
                {
                    //If device does not contain the report-parameters key or the value differs, this is a new definition
                    if (parameterValues.ContainsKey(key) && !parameterValues[key].Equals(reportParameters[key]) || !parameterValues.ContainsKey(key))
                    {
                        // Different definition
                        differingReportParameters.Add(key);
                    }
                }

                //Display all config parameters. 
                List<IConfigParameter> configParameters = ParameterTree.GetConfigParametersRecursive(ref parameterValues, parameterTree, readOnly, differingReportParameters);

                //Insert rest of parameters, that did not match any parameter in the Tree List
                {
                    // Holds leftover report keys in the order parameterValues.Keys returns them.
                    // Unknown keys go into unknownOrder instead.
                    List<IConfigParameter> listOfRemainingConfigParameters = new List<IConfigParameter>();
                    // Unknown keys are ordered by an invariant-culture comparison of the key.
                    // SortedDictionary.Add throws on a duplicate key.
                    SortedDictionary<string, IConfigParameter> unknownOrder = new SortedDictionary<string, IConfigParameter>(StringComparer.InvariantCulture);
                    // The tree's padded reports category
                    string reportCategory = parameterTree.Find(ParameterTree.IsReportParameter).Category;

                    //Display all config parameters
                    foreach (string key in parameterValues.Keys)
                    {
                        // Only keys the tree did not consume are left here, because
                        // GetConfigParametersRecursive removed every key it placed.
                        ConfigParameter cp = new ConfigParameter(key, parameterValues[key]);

                        //If report parameter and parameters are read only, set to read only. (report name exists)
                        if (reportParameters.ContainsKey(key))
                        {
                            // A leftover report key is made read-only only when a report file was
                            // loaded. Unlike inside the tree, C8 and CE get no exception here,
                            // since the tree has already consumed them.
                            if (readOnly)
                            {
                                cp.ParameterAttributes |= ParameterAttributes.ReadOnly;
                            }
                            // if value of key differs from report definition
                            if (differingReportParameters.Contains(key))
                            {
                                // The Differing flag is set whether or not readOnly is true.
                                cp.ParameterAttributes |= ParameterAttributes.Differing;
                            }
                            // setting category to report
                            cp.Category = reportCategory;
                            // Report-file keys that are not in the tree are shown, and written
                            // back, in the reports category after the tree's own parameters.
                            reportKeys.Add(key);
                            // These are shown after all tree parameters but before the unknown
                            // ones.
                            listOfRemainingConfigParameters.Add(cp);
                        }
                        else
                        {
                            // Keys that neither the tree nor the report file knows are grouped
                            // under the unknown-parameters text, which has no space prefix.
                            cp.Category = ConfigTexts.UNKNOWN_PARAMETERS;
                            unknownOrder.Add(cp.Key, cp);
                        }
                    }
                    // The final order is the matched tree in tree order, then leftover report
                    // keys, then unknown keys sorted by key.
                    configParameters.AddRange(listOfRemainingConfigParameters);
                    configParameters.AddRange(unknownOrder.Values);
                    // The result holds every key of the device collection exactly once, either as
                    // a tree node or as a leftover entry.
                    return configParameters;
                }
            }
        }

        /// <summary>
        /// Get the list of configparameters recursively. <paramref name="parameterValues"/>.
        /// </summary>
        /// <param name="parameterValues">Parameter values. Will be emptied during recursion.</param>
        /// <param name="subTree">ThreePhase parameter subtree</param>
        /// <param name="readOnlyReportParameters">True if report parameters are not allowed to be changed by user</param>
        /// <param name="differingReportParameters">List of parameter keys with differing values</param>
        /// <returns>List of IConfigParameter</returns>
        /// <remarks>
        /// Parameters found in <paramref name="parameterValues"/> are removed during search, 
        /// so the parameter values are not present in more than one instance of IConfigParameter.
        /// This provides better performance and also an indication whether all necessary parameters are present in the parameter tree.
        /// </remarks>
        internal static List<IConfigParameter> GetConfigParametersRecursive(ref ParameterCollection parameterValues, List<IConfigParameter> subTree, Boolean readOnlyReportParameters, List<String> differingReportParameters)
        {
            // Results keep the order of subTree. Nodes whose keys are absent are omitted, not
            // added as placeholders.
            List<IConfigParameter> configList = new List<IConfigParameter>();
            foreach (IConfigParameter parameter in subTree)
            {
                // single parameter
                if (parameter is ConfigParameter)
                {
                    // This node is the same object that sits in the tree, so SetValue and the
                    // attribute changes below modify the tree built for this call.
                    ConfigParameter cp = (ConfigParameter)parameter;
                    // A plain parameter appears only when the device reports its key. Otherwise it
                    // is skipped and nothing is removed.
                    if (parameterValues.ContainsKey(cp.Key))
                    {
                        // If report parameter, set to read only. (register that show up in the config parameters)
                        if (ParameterTree.IsReportParameter(cp))
                        {
                            // if allowed to change, read only does not apply for description and name
                            if (readOnlyReportParameters && cp.Key != "C8" && cp.Key != "CE")
                            {
                                // Report parameters other than C8 (the name) and CE (the revision)
                                // become read-only while a report file governs them.
                                cp.ParameterAttributes |= ParameterAttributes.ReadOnly;
                            }
                            // if value of key differs from report definition
                            if (differingReportParameters.Contains(cp.Key))
                            {
                                // Differing is applied even when the parameters are not read-only,
                                // so a changed value is flagged either way.
                                cp.ParameterAttributes |= ParameterAttributes.Differing;
                            }
                        }
                        // The value is set before the key is removed. Removing it stops the
                        // leftover loop in GetConfigParameters from listing the same key a second
                        // time.
                        cp.SetValue(parameterValues[cp.Key]);
                        configList.Add((IConfigParameter)cp);
                        //Remove the parameter once found, so it is not present twice.
                        parameterValues.Remove(cp.Key);
                    }
                    else
                    { //Parameter not found in the parameters and subtree was not empty, 
                        //therefore this parameter should not be present in the listing
                    }
                }

                // parameter with branch
                else if (parameter is ConfigParameterWithBranch)
                {
                    // A ConfigParameterWithBranch is kept only when the device reports its own
                    // key. Its children are searched only then, so the child keys of an absent
                    // parent stay in parameterValues and reach the leftover lists.
                    if (parameterValues.ContainsKey(parameter.Key))
                    { //Can be found, so either present in children tree or should be a ConfigParameter
                        // The children are searched first, and the parent key is read and removed
                        // afterwards, so the parent's value is still available when the node is
                        // built.
                        ConfigParameterWithBranch cp = (ConfigParameterWithBranch)parameter;

                        //Test children in sub-tree
                        List<IConfigParameter> childConfigParameters = GetConfigParametersRecursive(ref parameterValues, cp.Children, readOnlyReportParameters, differingReportParameters);
                        // if there are children
                        if (childConfigParameters.Count > 0)
                        {
                            // The node is rebuilt, not reused, so its Children hold only the
                            // matched children, while the key, names, attributes, image index and
                            // category are copied from the tree node.
                            ConfigParameterWithBranch configParam = new ConfigParameterWithBranch(cp.Key, cp.DisplayName, cp.Description, cp.ParameterAttributes, cp.ImageIndex, childConfigParameters, cp.Category);
                            // The parent's own value is kept next to its children.
                            // GetFlatListRecursive writes it back before the children's values.
                            configParam.Value = parameterValues[cp.Key];
                            // If report parameter, set to read only.
                            if (readOnlyReportParameters && ParameterTree.IsReportParameter(configParam))
                            {
                                configParam.ParameterAttributes |= ParameterAttributes.ReadOnly;
                            }
                            configList.Add(configParam);
                        }
                        // if no children
                        else
                        {
                            // When no child matched, the parent is shown as a plain
                            // ConfigParameter with a checkbox editor holding only its own value,
                            // whatever editor its children used.
                            ConfigParameter configParam = new ConfigParameter(cp.Key, cp.DisplayName, cp.Description, "", EditorTypes.Checkbox);
                            // The category is copied from the tree node, so the checkbox stays in
                            // the same group as the branch it replaces.
                            configParam.Value = parameterValues[cp.Key];
                            // setting category from parameter with branch config
                            configParam.Category = cp.Category;
                            // If report parameter, set to read only.
                            if (readOnlyReportParameters && ParameterTree.IsReportParameter(configParam))
                            {
                                configParam.ParameterAttributes |= ParameterAttributes.ReadOnly;
                            }
                            configList.Add(configParam);
                        }

                        //Remove the parameter once found, so it is not present twice.
                        parameterValues.Remove(cp.Key);
                    }
                    else
                    { //Parameter not found in the parameters and subtree was not empty, 
                        //therefore this parameter should not be present in the listing
                    }
                }
                // config parameter branch
                else if (parameter is ConfigParameterBranch)
                {
                    // Grouping branches are always searched, without a lookup of their own key,
                    // and rebuilt with only the matched children. The recursion runs inside the
                    // constructor call, before the Children check below.
                    ConfigParameterBranch cp = (ConfigParameterBranch)parameter;
                    //Always add branch parameters, but only if they contain children
                    ConfigParameterBranch configParam = new ConfigParameterBranch(cp.Key, cp.DisplayName, cp.ParameterAttributes, cp.ImageIndex, GetConfigParametersRecursive(ref parameterValues, cp.Children, readOnlyReportParameters, differingReportParameters), cp.Category);
                    // If report parameter, set to read only. (e.g. harmonic report)
                    if (readOnlyReportParameters && ParameterTree.IsReportParameter(configParam))
                    {
                        // Only read-only is applied to a grouping branch. Its children received
                        // their own read-only and Differing flags during the recursion.
                        configParam.ParameterAttributes |= ParameterAttributes.ReadOnly;
                    }
                    // Empty groups are dropped. For example, a device reporting none of E0, E1, E2
                    // or DL gets no PT node.
                    if (configParam.Children.Count > 0)
                    {
                        configList.Add(configParam);
                    }
                }
            }
            // parameterValues now lacks every key placed in this subtree, which the caller relies
            // on to find leftovers.
            return configList;
        }
      
        /// <summary>
        /// Convert the list with IConfigParamters to a corresponding flat ParameterCollection (hashtable with key + value).
        /// </summary>
        /// <param name="parameterTree">Tree list.</param>
        /// <returns>Corresponding device parameters.</returns>
        public static ParameterCollection ConvertListToParameterCollection(List<IConfigParameter> parameterTree)
        {
            // The result holds only keys that appear as ConfigParameter or
            // ConfigParameterWithBranch nodes. Grouping branches contribute no key of their own.
            ParameterCollection retParameterTree = new ParameterCollection();
            // The flat list is in depth-first order: a parent's value comes before its children's
            // values.
            List<ConfigParameter> flatList = GetFlatListRecursive(parameterTree);
            foreach (ConfigParameter cp in flatList)
            {
                // On a duplicate key, the first occurrence in depth-first order wins and later
                // values are ignored.
                if (!retParameterTree.ContainsKey(cp.Key))
                {
                    retParameterTree.Add(cp.Key, cp.Value);
                }
            }
            return retParameterTree;
        }

        /// <summary>
        /// Recursive method for above method, <see cref="ConvertListToParameterCollection"/>.
        /// </summary>
        /// <param name="parameterTree">Tree list.</param>
        /// <returns>Flat list with IConfigParameter.</returns>
        private static List<ConfigParameter> GetFlatListRecursive(List<IConfigParameter> parameterTree)
        {
            List<ConfigParameter> retList = new List<ConfigParameter>();
            foreach (IConfigParameter cp in parameterTree)
            {
                if (cp is ConfigParameter)
                {
                    // New two-argument ConfigParameter objects are created with only the key and
                    // value, so categories and attributes are not carried into the collection.
                    retList.Add(new ConfigParameter(cp.Key, ((ConfigParameter)cp).Value));
                }
                else if (cp is ConfigParameterWithBranch)
                {
                    // A ConfigParameterWithBranch contributes its own value first and then its
                    // children, both through the cast to ConfigParameterBranch below.
                    retList.Add(new ConfigParameter(cp.Key, ((ConfigParameterWithBranch)cp).Value));
                    retList.AddRange(GetFlatListRecursive(((ConfigParameterBranch)cp).Children));
                }
                else if (cp is ConfigParameterBranch)
                {
                    // Grouping branches add only their children's values.
                    retList.AddRange(GetFlatListRecursive(((ConfigParameterBranch)cp).Children));
                }
            }
            return retList;
        }

        /// <summary>
        /// Reads the hashtable from a file
        /// </summary>
        /// <param name="fileName">name of the file to read</param>
        /// <returns>ParameterCollection containing the new values</returns>
        public static ParameterCollection GetParameterValuesFromFile(string fileName)
        {
            // FileMode.Open throws FileNotFoundException when the file is missing. The using block
            // closes the stream after parsing, even when parsing throws.
            using (Stream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // Parsing reads the whole stream before returning, because the stream is closed as
                // soon as the method returns.
                return Parser.ParseParameters(fileStream);
            }
        }

        /// <summary>
        /// Get report names from File.
        /// </summary>
        /// <returns>ArrayList with report names.</returns>
        public static ArrayList GetFileReportNames()
        {
            ArrayList retList = new ArrayList();
            try
            {
                // Report files live directly in ReportManager.ParametersDir. Subdirectories are
                // not searched.
                String reportPath = ReportManager.ParametersDir;
                // A missing directory is created instead of failing, so a new directory simply
                // yields an empty list.
                if (!Directory.Exists(reportPath))
                {
                    Directory.CreateDirectory(reportPath);
                }
                // Only files matching "*.rpt" are listed, and the names come back in whatever
                // order Directory.GetFiles returns them.
                String[] reportFiles = Directory.GetFiles(reportPath, "*.rpt");

                // Get filename of each full path
                for (int i = 0; i < reportFiles.Length; i++)
                {
                    // The path up to the last separator is removed, for example
                    // ParametersDir\Base.rpt becomes "Base.rpt".
                    reportFiles[i] = reportFiles[i].Substring(reportFiles[i].LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    // The text from the last dot is removed, so "Base.rpt" becomes "Base", the
                    // same form that ReportExists and GetReportParameters expect.
                    reportFiles[i] = reportFiles[i].Substring(0, reportFiles[i].LastIndexOf('.'));
                }
                retList.AddRange(reportFiles);
            }
            catch (Exception ex)
            {
                // Any failure, including one from creating or listing the directory, is rethrown
                // as a FileNotFoundException with the original exception as InnerException.
                throw new FileNotFoundException("Unable to get file report names.", ex);
            }
            return retList;
        }

        /// <summary>
        /// Check if there exists a report file on disc.
        /// </summary>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public static bool ReportExists(string reportName)
        {
            // The path is ParametersDir, a backslash, the trimmed name and ".rpt": " Base " gives
            // ParametersDir\Base.rpt. GetReportParameters builds the same path, so both methods
            // agree on which file a name refers to.
            return File.Exists(ReportManager.ParametersDir + "\\" + reportName.Trim() + ".rpt");
        }

        /// <summary>
        /// Get report parameters from report file.
        /// </summary>
        /// <param name="reportName"></param>
        /// <returns></returns>
        public static ParameterCollection GetReportParameters(String reportName)
        {
            // Opens the same path that ReportExists checks. A name with no file throws
            // FileNotFoundException here, which is why callers test ReportExists first.
            using (Stream fileStream = new FileStream(ReportManager.ParametersDir + "\\" + reportName.Trim() + ".rpt", FileMode.Open, FileAccess.Read))
            {
                return Parser.ParseParameters(fileStream);
            }
        }

        /// <summary>
        /// Check if parameter key belongs to the report category
        /// </summary>
        /// <param name="cp">Config parameter, any type</param>
        /// <returns>True if report parameter</returns>
        public static bool IsReportParameter(IConfigParameter cp)
        {
            // Only ConfigParameter and ConfigParameterBranch instances are tested. Any node that
            // is neither gives false.
            if (cp is ConfigParameter)
            {
                // Trim removes the space prefix added by MakeCategory, so a padded reports
                // category compares equal to CAT_REPORTS. A null Category throws
                // NullReferenceException.
                return ((ConfigParameter)cp).Category.Trim() == ParameterTree.CAT_REPORTS;
            }
            else if (cp is ConfigParameterBranch)
            {
                return ((ConfigParameterBranch)cp).Category.Trim() == ParameterTree.CAT_REPORTS;
            }
            // Plain-key nodes built without a category never reach this line, because they are
            // ConfigParameter instances and are tested above.
            return false;
        }

        /// <summary>
        /// General category.
        /// </summary>
        public static String CAT_GENERAL = AppTextsCalrevel.GENERAL;

        /// <summary>
        /// Events category.
        /// </summary>
        public static String CAT_EVENTS = AppTextsCalrevel.EVENTS;

        /// <summary>
        /// Reports category.
        /// </summary>
        public static String CAT_REPORTS = AppTextsCalrevel.REPORTS;

        /// <summary>
        /// Storage intervals category.
        /// </summary>
        public static String CAT_STORAGE_INTERVALS = AppTextsCalrevel.STORAGE_INTERVALS;

        /// <summary>
        /// General inputs category.
        /// </summary>
        public static String CAT_GENERAL_INPUTS = ConfigTexts.GENERAL_INPUTS;

        /// <summary>
        /// Misc category.
        /// </summary>
        public static String CAT_MISC = ConfigTexts.MISC;

        /// <summary>
        /// Unknown parameter category.
        /// </summary>
        public static String CAT_UNKNOWN = ConfigTexts.UNKNOWN_PARAMETERS;
    }
}
