/*
 * Drives SC_Controller's configuration, system-info, erase, download, trend, language and settings
 * forms through reflection, on the UI thread of a shared main window. Reach finds private methods,
 * fields and tagged controls. ConfigurationRulesTests builds a ConfigurationForm from parsed
 * configuration text and reads it back through GetConfiguration. FormJobsTests first connects Main
 * to an instrument process, then polls the window's GUI mode, fields and output text. Modal
 * dialogs are answered by a WinForms Timer that ticks inside their message loop, and both classes
 * work through the shared static State.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using BoSC;
using DevExpress.XtraEditors;
using SC_Controller;
using SC_Controller.Utilities;
using SC_Controller.ViewObjects;
using SuiteTests.Conn;
using SuiteTests.Sc;
using Xunit;
using ZalraNo.Model;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;
using ZedGraph;

namespace SuiteTests.Forms
{
    /// <summary>
    /// Reflection helpers that reach the members and controls the forms keep private.
    /// </summary>
    internal static class Reach
    {
        /// <summary>
        /// Public and non-public, instance and static, so one lookup finds any member by name.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Call(object o, string method, params object[] args)
        {
            // Looks up by name alone, so an overloaded method throws AmbiguousMatchException, and
            // a missing one leaves a null that fails on Invoke.
            return o.GetType().GetMethod(method, Any).Invoke(o, args);
        }

        public static T Field<T>(object o, string field)
        {
            // A missing field fails on the null lookup, and a value of another type fails the
            // cast.
            return (T)o.GetType().GetField(field, Any).GetValue(o);
        }

        /// <summary>
        /// Searches depth-first, testing each control before its children, so the first match in
        /// control order wins. The tag is compared with string Equals, so a non-string Tag never
        /// matches.
        /// </summary>
        public static T Tagged<T>(Control parent, string tag) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T && tag.Equals(c.Tag))
                    return (T)c;
                T inner = Tagged<T>(c, tag);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        public static T Open<T>() where T : Form
        {
            // Returns the most recently opened form of that type, or null when none is open.
            return Application.OpenForms.OfType<T>().LastOrDefault();
        }

        public static ReportNormsCollection Norms()
        {
            ReportNormsCollection norms = new ReportNormsCollection();
            // Norm files are read from norm_reports next to the test binaries.
            norms.LoadFromDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "norm_reports"));
            return norms;
        }
    }

    /// <summary>
    /// The rules the configuration form rests on: tags filled and read back with the storage
    /// intervals in seconds, the report norm applied over the configuration, failures reported.
    /// </summary>
    [Collection("SC_Controller main window")]
    public class ConfigurationRulesTests
    {
        private readonly MainWindow w;

        public ConfigurationRulesTests(MainWindow w)
        {
            this.w = w;
        }

        private static ConfigurationForm Form(string configText)
        {
            // The form is built only after both State fields are set, so it sees these norms and
            // this configuration.
            State.ReportNorms = Reach.Norms();
            // The first two characters of each line are the tag and the rest is its value: "B610"
            // is B6 = 10 and "0125" is 01 = 25. A "$" line is appended after the text.
            State.CurrentConfiguration = Parser.ParseParameters(Encoding.ASCII.GetBytes(configText + "\n$\n"));
            ConfigurationForm form = new ConfigurationForm();
            // EnableDisable greys the keys the configuration lacks before any control is read.
            form.EnableDisable();
            return form;
        }

        private static bool Changes(ParameterCollection config)
        {
            // ChangesStorageIntervals is private and static, so it is invoked with a null target.
            return (bool)typeof(ConfigurationForm).GetMethod("ChangesStorageIntervals", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { config });
        }

        private static ParameterCollection Read(ConfigurationForm form, List<string> failedTags)
        {
            // GetConfiguration adds an entry to failedTags for each value it cannot take over.
            return (ParameterCollection)Reach.Call(form, "GetConfiguration", failedTags);
        }

        [Fact]
        public void StorageIntervalsAreEditedInSecondsAndKeptInMinutes()
        {
            w.OnUi(() =>
            {
                // B6 holds 10 minutes and DM holds 600. B6 is shown as 600 seconds, and DM is
                // shown as it is.
                using (ConfigurationForm form = Form("B610\nDM600\nB3230\nC8USER_DEFINED"))
                {
                    Assert.Equal(600m, Reach.Tagged<NumericUpDown>(form, "B6").Value);
                    Assert.Equal(600m, Reach.Tagged<NumericUpDown>(form, "DM").Value);
                    List<string> failed = new List<string>();
                    ParameterCollection unchanged = Read(form, failed);
                    Assert.Empty(failed);
                    // Read back, B6 is in minutes again: 10 × 60 rounds to 600.
                    Assert.Equal(600, Math.Round(Convert.ToDouble(unchanged["B6"]) * 60));
                    Assert.Equal(600.0, unchanged["DM"]);
                    // Left unedited, the storage intervals count as unchanged.
                    Assert.False(Changes(unchanged));

                    Reach.Tagged<NumericUpDown>(form, "B6").Value = 300;
                    ParameterCollection changed = Read(form, failed);
                    // 300 seconds are stored as 5 minutes, checked to two decimal places, and now
                    // count as a change.
                    Assert.Equal(5.0, Convert.ToDouble(changed["B6"]), 2);
                    Assert.True(Changes(changed));
                }
                return null;
            });
        }

        [Fact]
        public void ChosenReportNormIsAppliedOverTheConfiguration()
        {
            w.OnUi(() =>
            {
                // 01 starts at 25, and the configuration names the EIFS norm, which the norm combo
                // shows selected.
                using (ConfigurationForm form = Form("AHMeter 7\nB3230\n0125\nC8EIFS 2011 UNDER 1KV"))
                {
                    ComboBox norms = Reach.Tagged<ComboBox>(form, "C8");
                    Assert.Equal("EIFS 2011 UNDER 1KV", ((ViewReportNorm)norms.SelectedItem).NormNameInternal);
                    norms.SelectedItem = norms.Items.Cast<ViewReportNorm>().Single(n => n.NormNameInternal == "FOL_2014_230V_35KV");

                    List<string> failed = new List<string>();
                    ParameterCollection config = Read(form, failed);

                    Assert.Empty(failed);
                    Assert.Equal("FOL_2014_230V_35KV", config.ReportNormName);
                    // The chosen norm sets 01 to 40 over the configuration's 25, and B1 to 1.2.
                    // The meter name is kept.
                    Assert.Equal(40.0, config["01"]);
                    Assert.Equal(1.2, config["B1"]);
                    Assert.Equal("Meter 7", config.MeterName);
                }
                return null;
            });
        }

        [Fact]
        public void AdvancedSettingsAreMergedIntoTheConfiguration()
        {
            w.OnUi(() =>
            {
                using (ConfigurationForm form = Form("B3230\nVI1\nVN1\nC8USER_DEFINED"))
                {
                    // The form is shown first so that the advanced panel opened by the button can
                    // become visible.
                    form.Show();
                    Reach.Field<Button>(form, "btnAdvanced").PerformClick();
                    AdvancedRMSWave advanced = Reach.Field<AdvancedRMSWave>(form, "advanced");
                    Assert.True(advanced.Visible);
                    Assert.Equal(1m, Reach.Tagged<NumericUpDown>(advanced, "VN").Value);
                    Reach.Tagged<NumericUpDown>(advanced, "VN").Value = 3;
                    // OK on the advanced panel hands VN = 3 back to the form, and GetConfiguration
                    // then includes it.
                    Reach.Field<Button>(advanced, "btnOKConfig").PerformClick();

                    List<string> failed = new List<string>();
                    ParameterCollection config = Read(form, failed);
                    Assert.Empty(failed);
                    Assert.Equal(3.0, Convert.ToDouble(config["VN"]));
                    // The advanced panel is disposed by hand, because the using block covers only
                    // the configuration form.
                    advanced.Dispose();
                }
                return null;
            });
        }

        [Fact]
        public void UnknownNormAndNonNumericValueAreReportedAsFailedTags()
        {
            w.OnUi(() =>
            {
                using (ConfigurationForm form = Form("B3230\nC8NO SUCH NORM"))
                {
                    // A lone minus sign is not a number, so B3 fails. "NO SUCH NORM" matches no
                    // loaded norm, so C8 fails too.
                    Reach.Tagged<NumericTextBox>(form, "B3").Text = "-";
                    List<string> failed = new List<string>();
                    ParameterCollection config = Read(form, failed);

                    Assert.Contains(failed, f => f.StartsWith("B3 "));
                    Assert.Contains(failed, f => f.StartsWith("C8 "));
                    // Keys the meter does not hold are greyed and not written.
                    Assert.False(Reach.Tagged<NumericTextBox>(form, "VD").Enabled);
                    Assert.False(config.ContainsKey("VD"));
                }
                return null;
            });
        }
    }

    /// <summary>
    /// The jobs behind SC_Controller's forms, through Main's handlers against the instrument
    /// stand-in.
    /// </summary>
    [Collection("SC_Controller main window")]
    public class FormJobsTests
    {
        private readonly MainWindow w;

        public FormJobsTests(MainWindow w)
        {
            this.w = w;
            // Waits up to 30 s for the COM port list to fill and the window to be unconnected, so
            // each test starts from the same mode.
            Assert.True(w.WaitFor(() => w.Get<ImageComboBoxEdit>("cbComPort").Properties.Items.Count > 0 && w.GuiMode == "NOT_CONNECTED", 30000));
            // Norms may already be loaded into the shared State by an earlier test.
            if (State.ReportNorms.Count == 0)
                State.ReportNorms = Reach.Norms();
        }

        private InstrumentProcess Connect()
        {
            // The instrument process lives as long as the calling test's using block. A custom
            // entry with the NET protocol is pointed at it.
            InstrumentProcess instrument = new InstrumentProcess();
            MeterInfoModel meter = instrument.Meter();
            meter.Protocol = MeterInfoModel.ProtocolType.NET;
            w.EditCustomEntry(meter);
            // btnConnect_Click toggles: the same handler connects here and disconnects in
            // Disconnect.
            w.Call("btnConnect_Click", null, EventArgs.Empty);
            // Connecting finishes later, so the test polls the GUI mode for up to 30 s.
            Assert.True(w.WaitFor(() => w.GuiMode == "CONNECTED", 30000), "not connected");
            return instrument;
        }

        private void Disconnect()
        {
            w.Call("btnConnect_Click", null, EventArgs.Empty);
            Assert.True(w.WaitFor(() => w.GuiMode == "NOT_CONNECTED", 15000), "not disconnected");
        }

        [Fact]
        public void ConfigurationIsWrittenAndReadBack()
        {
            using (Connect())
            {
                // OpenConfiguration shows the form that Main keeps in its configForm field.
                w.Call("OpenConfiguration");
                ConfigurationForm form = w.Get<ConfigurationForm>("configForm");
                w.OnUi(() =>
                {
                    Reach.Tagged<NumericUpDown>(form, "B6").Value = 300;
                    ComboBox norms = Reach.Tagged<ComboBox>(form, "C8");
                    norms.SelectedItem = norms.Items.Cast<ViewReportNorm>().Single(n => n.NormNameInternal == "FOL_2014_230V_35KV");
                    List<string> failed = new List<string>();
                    ParameterCollection config = (ParameterCollection)Reach.Call(form, "GetConfiguration", failed);
                    Assert.Empty(failed);
                    // WriteConfig sends B6 = 300 s and the FOL norm to the instrument. The result
                    // is checked outside OnUi by polling.
                    Reach.Call(form, "WriteConfig", config);
                    // Shown again as read from the meter: back to the old value until then.
                    Reach.Tagged<NumericUpDown>(form, "B6").Value = 1;
                    return null;
                });

                // Polled off the UI thread so the form can take in the read-back. 300 shows it
                // replaced the 1 set just before.
                Assert.True(w.WaitFor(() => Reach.Tagged<NumericUpDown>(form, "B6").Value == 300, 10000), "not read back");
                Assert.Equal("FOL_2014_230V_35KV", State.CurrentConfiguration.ReportNormName);
                Assert.Equal(40.0, State.CurrentConfiguration["01"]);
                // The main window's report-norm box follows the new configuration as well.
                Assert.Equal("FOL_2014_230V_35KV", w.Get<TextBox>("textBoxReportNorm").Text);
                w.OnUi(() => { form.Close(); return null; });
                Disconnect();
            }
        }

        [Fact]
        public void SystemInfoIsWrittenAndReadBack()
        {
            using (Connect())
            {
                // The menu handler opens SystemInfoForm, which is then found as the last open form
                // of its type.
                w.Call("xToolStripMenuItem_Click", null, EventArgs.Empty);
                SystemInfoForm form = (SystemInfoForm)w.OnUi(() => Reach.Open<SystemInfoForm>());
                w.OnUi(() => { Reach.Field<Button>(form, "btnRead").PerformClick(); return null; });
                // Field 0 shows the instrument's serial once the read has been answered.
                Assert.True(w.WaitFor(() => State.CurrentSystemInfo != null && Reach.Field<TextBox[]>(form, "fields")[0].Text == InstrumentProcess.Serial, 10000));

                w.OnUi(() =>
                {
                    // Field 13 is written as 502 and must come back as RemotePort after the write
                    // and the read that follows.
                    Reach.Field<TextBox[]>(form, "fields")[13].Text = "502";
                    Reach.Call(form, "WriteSystemInfo", Reach.Call(form, "GetSystemInfo"));
                    return null;
                });

                Assert.True(w.WaitFor(() => State.CurrentSystemInfo.RemotePort == 502, 10000), "not written and read back");
                w.OnUi(() => { form.Close(); return null; });
                Disconnect();
            }
        }

        [Fact]
        public void EraseAllClearsTheRecordedData()
        {
            using (Connect())
            {
                TextBox from = w.Get<TextBox>("textBoxDataFrom");
                // Before erasing, the data-from box must be filled and free of "0001". After
                // erasing it must contain it.
                Assert.True(w.WaitFor(() => from.Text.Length > 0 && !from.Text.Contains("0001"), 10000));
                w.OnUi(() =>
                {
                    // Answers the dialog from inside its modal loop, as the user would.
                    Timer answer = new Timer { Interval = 200 };
                    // WinForms timer ticks run inside the dialog's modal loop, so the tick can
                    // answer while buttonErase_Click waits on the dialog. The timer disposes
                    // itself on the first tick that finds the dialog visible.
                    answer.Tick += delegate
                    {
                        EraseForm dialog = Reach.Open<EraseForm>();
                        if (dialog != null && dialog.Visible)
                        {
                            answer.Dispose();
                            // Setting DialogResult on a modal form closes it with that result.
                            dialog.DialogResult = DialogResult.OK;
                        }
                    };
                    answer.Start();
                    w.Call("buttonErase_Click", null, EventArgs.Empty);
                    return null;
                });

                // The erase runs after the dialog closes, and its completion shows as text in the
                // output box.
                Assert.True(w.WaitFor(() => w.Get<RichTextBox>("richTextBoxOutput").Text.Contains(ZalraNo.AppTextsCalrevel.ERASE_COMPLETE), 10000));
                Assert.True(w.WaitFor(() => from.Text.Contains("0001"), 10000), "data not erased: " + from.Text);
                Disconnect();
            }
        }

        /// <summary>
        /// Download, then OK in the download form; the save dialog is answered from inside its
        /// modal loop as the user would. Records each value the progress bar is given.
        /// </summary>
        private List<int> StartDownload(string path, Action<int> onProgress)
        {
            List<int> progress = new List<int>();
            w.OnUi(() =>
            {
                SmoothProgressBar.SmoothProgressBar bar = w.Get<SmoothProgressBar.SmoothProgressBar>("smoothProgressBarDownloadErase");
                // Each Invalidated event records the bar's current value and passes it to
                // onProgress at the same moment.
                bar.Invalidated += delegate
                {
                    progress.Add(bar.Value);
                    onProgress(bar.Value);
                };
                Timer answer = new Timer { Interval = 200 };
                answer.Tick += delegate
                {
                    // The save dialog is recognised as a visible form with an accept button and a
                    // combo box whose text ends in ".mpq".
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.AcceptButton != null && f.Controls.OfType<ComboBox>().Any(c => c.Text.EndsWith(".mpq")));
                    if (dialog == null)
                        return;
                    answer.Dispose();
                    // The given path replaces the suggested file name before the dialog is
                    // accepted.
                    dialog.Controls.OfType<ComboBox>().First(c => c.Text.EndsWith(".mpq")).Text = path;
                    dialog.AcceptButton.PerformClick();
                };
                answer.Start();
                w.Call("buttonDownload_Click", null, EventArgs.Empty);
                DownloadForm df = w.Get<DownloadForm>("df");
                // The OK button is found by its text from AppTextsCalrevel, so the search follows
                // the current UI language.
                df.Controls.OfType<Button>().First(b => b.Text == ZalraNo.AppTextsCalrevel.OK).PerformClick();
                return null;
            });
            return progress;
        }

        [Fact]
        public void DownloadWritesTheFileWithProgress()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mpq");
            using (Connect())
            {
                List<int> progress = StartDownload(path, p => { });
                Assert.True(w.WaitFor(() => w.Get<RichTextBox>("richTextBoxOutput").Text.Contains(ZalraNo.AppTextsCalrevel.DOWNLOAD_COMPLETE) && w.GuiMode == "CONNECTED", 20000), "not downloaded");
                // The file starts with "MPQ;" followed by the instrument's serial.
                Assert.StartsWith("MPQ;" + InstrumentProcess.Serial, File.ReadAllText(path));
                // The bar passed through a value between 0 and 100, reached 100, and then went
                // back to 0.
                Assert.Contains(progress, p => p > 0 && p < 100);
                Assert.Contains(100, progress);
                Assert.True(w.WaitFor(() => progress.Last() == 0, 5000), "progress not reset");
                Disconnect();
            }
            // Deleted after the connection is closed; File.Delete does nothing if the file is
            // absent.
            File.Delete(path);
        }

        [Fact]
        public void AbortStopsTheDownloadAndLeavesNoFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mpq");
            using (Connect())
            {
                bool aborted = false;
                // Abort as soon as the bar moves, as the user would with the same button.
                StartDownload(path, p =>
                {
                    // The flag limits the second click to the first nonzero value, as later
                    // repaints keep calling this.
                    if (p > 0 && !aborted)
                    {
                        aborted = true;
                        // The same handler that started the download aborts it when clicked while
                        // it runs.
                        w.Call("buttonDownload_Click", null, EventArgs.Empty);
                    }
                });
                Assert.True(w.WaitFor(() => w.Get<RichTextBox>("richTextBoxOutput").Text.Contains(ZalraNo.AppTextsCalrevel.DOWNLOAD_ABORTED) && w.GuiMode == "CONNECTED", 20000), "not aborted");
                // An aborted download leaves no file at the chosen path.
                Assert.False(File.Exists(path));
                Disconnect();
            }
        }

        [Fact]
        public void TrendGraphsPlotThePowerSinceConnection()
        {
            using (Connect())
            {
                // At least two recorded values are needed so the first curve can have two points.
                Assert.True(w.WaitFor(() => State.AllValuesSinceConnection.Count >= 2, 15000), "no values recorded");
                w.Call("buttonTrendGraphs_Click", null, EventArgs.Empty);
                w.OnUi(() =>
                {
                    // Found by type name, as the test does not refer to the TrendGraphs type.
                    Form trend = Application.OpenForms.Cast<Form>().Last(f => f.GetType().Name == "TrendGraphs");
                    CurveList curves = Reach.Field<ZedGraphControl>(trend, "zed").GraphPane.CurveList;
                    // Four curves, the first plotting a positive value from at least two samples.
                    Assert.Equal(4, curves.Count);
                    Assert.True(curves[0].Points.Count >= 2);
                    Assert.True(curves[0].Points[0].Y > 0);
                    trend.Close();
                    return null;
                });
                Disconnect();
                // Disconnecting clears the values collected since the connection.
                Assert.Empty(State.AllValuesSinceConnection);
            }
        }

        [Fact]
        public void ServiceModeShowsTheFirmwareUpdate()
        {
            ToolStripMenuItem item = w.Get<ToolStripMenuItem>("updateFirmwareToolStripMenuItem");
            // Available is read on the UI thread, and the item starts hidden.
            Assert.False((bool)w.OnUi(() => item.Available));
            // Ctrl+Shift+F12 passed to Main_KeyDown switches service mode on.
            w.Call("Main_KeyDown", null, new KeyEventArgs(Keys.F12 | Keys.Control | Keys.Shift));
            Assert.True((bool)w.OnUi(() => item.Available));
        }

        [Fact]
        public void ClosedFirmwareProgressTakesNoMoreTraceOutput()
        {
            // Main closes and disposes the progress window after an update; the next connect
            // traces from its worker.
            w.OnUi(() =>
            {
                UpdateFirmwareProgress ufp = new UpdateFirmwareProgress();
                ufp.Show(w.Form);
                ufp.Close();
                ufp.Dispose();
                return null;
            });
            Exception thrown = null;
            // The exception is caught inside the thread, because one left unhandled on a worker
            // thread ends the test process instead of failing the test.
            System.Threading.Thread worker = new System.Threading.Thread(() =>
            {
                try { System.Diagnostics.Trace.WriteLine(ZalraNo.AppTextsCalrevel.CONNECTED, "I"); }
                catch (Exception ex) { thrown = ex; }
            });
            worker.Start();
            worker.Join();
            // The trace write must not throw, even though the progress window is closed and
            // disposed.
            Assert.Null(thrown);
        }

        [Fact]
        public void ProgramSettingsAndLanguageAreSaved()
        {
            // Settings lives in SC_Controller's assembly and is reached by reflection. Its Default
            // instance is the one the forms change.
            System.Configuration.ApplicationSettingsBase settings = (System.Configuration.ApplicationSettingsBase)typeof(Main).Assembly
                .GetType("SC_Controller.Properties.Settings").GetProperty("Default").GetValue(null);
            // The three values are kept so that finally can restore and save them, leaving later
            // runs unaffected.
            object language = settings["Language"], server = settings["dbServer"], useDb = settings["useDb"];
            try
            {
                w.OnUi(() =>
                {
                    using (LanguageForm form = new LanguageForm())
                    {
                        form.Show();
                        // Index 2 is the language whose culture name the assertion expects, da-DK.
                        Reach.Field<ComboBox>(form, "cbLanguage").SelectedIndex = 2;
                        form.Controls.OfType<Button>().First(b => b.Text == ZalraNo.AppTextsCalrevel.OK).PerformClick();
                    }
                    w.Call("OpenProgramSettings");
                    ProgramSettings ps = w.Get<ProgramSettings>("programSettingsForm");
                    // The server box takes host and port in one string, which is stored when OK is
                    // clicked.
                    Reach.Field<TextBox>(ps, "txtServer").Text = "127.0.0.1,1433";
                    ps.Controls.OfType<Button>().First(b => b.Text == ZalraNo.AppTextsCalrevel.OK).PerformClick();
                    return null;
                });
                Assert.Equal("da-DK", settings["Language"]);
                Assert.Equal("127.0.0.1,1433", settings["dbServer"]);
            }
            finally
            {
                settings["Language"] = language;
                settings["dbServer"] = server;
                settings["useDb"] = useDb;
                settings.Save();
            }
        }
    }
}
