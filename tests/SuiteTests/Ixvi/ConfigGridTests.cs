/*
 * Tests that build a ConfigGrid from parsed parameter collections, change it the way a user would,
 * and check what it writes back. Rows are found by walking the vertical grid's row tree and
 * matching each property descriptor's name. Editors and commits are reached by reflection, so the
 * tests exercise the grid's own read-only and write-back logic. Results are checked through
 * GetParameterCollection, the editors' ReadOnly flags and ReportParametersDifferFromDefinition.
 * One test writes a temporary .rpt file into ReportManager.ParametersDir and removes it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraVerticalGrid.Rows;
using IxviRio;
using Xunit;
using ZalraNo.Model.Event;
using ZalraNo.Parsing;

namespace SuiteTests.Ixvi
{
    /// <summary>
    /// The configuration grid as TestCategoryRowImage and callers use it: built from
    /// configurations, edited, read back, and switched to another report definition (the .rpt
    /// files shipped in IxviRio/Reports, copied to Reports beside the program).
    /// </summary>
    public class ConfigGridTests
    {
        static ParameterCollection Config(params string[] lines)
        {
            // Joins the lines with CRLF and appends the "$" line, where the parser stops. For
            // example, Config("AH1") parses the ASCII bytes of "AH1\r\n$\r\n".
            return Parser.ParseParameters(Encoding.ASCII.GetBytes(string.Join("\r\n", lines) + "\r\n$\r\n"));
        }

        /// <summary>A configuration on the EIFS report whose THD limit (A9) differs from the report's 8 %.</summary>
        static ParameterCollection EifsConfig(string unitName)
        {
            // Each string is a two-character key followed by its value. "A96.00" sets A9 to 6,
            // which the tests below compare with the report's 8. "7395.0" sets key 73 to 95 and
            // "B11.00" sets B1 to 1.
            return Config("AH" + unitName, "B3230.0", "B41", "C71", "C8EIFS 2011 UNDER 1KV", "CE1", "A96.00", "7395.0", "B11.00");
        }

        /// <summary>
        /// Depth-first, parent before children, so nested rows are reached at any depth.
        /// </summary>
        static IEnumerable<BaseRow> AllRows(IEnumerable<BaseRow> rows)
        {
            foreach (BaseRow row in rows)
            {
                yield return row;
                foreach (BaseRow child in AllRows(row.ChildRows.Cast<BaseRow>()))
                    yield return child;
            }
        }

        static BaseRow Row(ConfigGrid grid, string key)
        {
            // IsCategoryRow is tested first, so GetPropertyDescriptor is only asked for
            // non-category rows. First throws InvalidOperationException when no row has the key.
            return AllRows(grid.Rows.Cast<BaseRow>()).First(r =>
                !grid.IsCategoryRow(r) && grid.GetPropertyDescriptor(r).Name == key);
        }

        static string CategoryOf(ConfigGrid grid, BaseRow categoryRow)
        {
            // A category row is named by the Category of its first visible child's descriptor,
            // with surrounding whitespace trimmed.
            return grid.GetPropertyDescriptor(categoryRow.ChildRows.FirstVisible).Category.Trim();
        }

        /// <summary>The row's editor as the grid asks the parameter for it.</summary>
        static RepositoryItem Editor(ConfigGrid grid, string key)
        {
            PropertyDescriptor descriptor = grid.GetPropertyDescriptor(Row(grid, key));
            // Type.EmptyTypes selects the parameterless GetEditor overload on the descriptor's
            // runtime type.
            return (RepositoryItem)descriptor.GetType().GetMethod("GetEditor", Type.EmptyTypes).Invoke(descriptor, null);
        }

        /// <summary>Commits a value into a row the way the grid's in-place editor does on Enter.</summary>
        static void Edit(ConfigGrid grid, string key, object value)
        {
            // The non-public CommitValue is looked up on PropertyGridControl itself, with the
            // Instance and NonPublic flags.
            MethodInfo commit = typeof(DevExpress.XtraVerticalGrid.PropertyGridControl)
                .GetMethod("CommitValue", BindingFlags.Instance | BindingFlags.NonPublic);
            commit.Invoke(grid, new object[] { Row(grid, key), value });
        }

        [Fact]
        public void TheStartFormShowsEveryCategoryOfTheSampleConfigurationInOrder()
        {
            using (TestCategoryRowImage form = new TestCategoryRowImage())
            {
                // Single also asserts that the form holds exactly one ConfigGrid among its direct
                // controls.
                ConfigGrid grid = form.Controls.OfType<ConfigGrid>().Single();
                List<BaseRow> categories = grid.Rows.Cast<BaseRow>().ToList();

                Assert.All(categories, r => Assert.True(grid.IsCategoryRow(r)));
                Assert.Equal(new[] { "General", "Reports", "Storage intervals", "Events", "General inputs", "Miscellaneous", "Unknown parameters" },
                    categories.Select(r => CategoryOf(grid, r)).ToArray());
                // The sample's THD limit differs from its report's, so the reports caption is drawn red.
                Assert.True(grid.ReportParametersDifferFromDefinition);
            }
        }

        [Fact]
        public void BuildingTheGridLocksAndMarksReportValuesAndLeavesTheCallersConfigurationWhole()
        {
            ParameterCollection config = EifsConfig("Feeder 1");
            int keys = config.Count;

            ConfigGrid grid = new ConfigGrid(new List<ParameterCollection> { config });

            // An unchanged key count shows that building the grid neither adds keys to nor removes
            // keys from the caller's collection.
            Assert.Equal(keys, config.Count);
            // A9 is locked because the chosen report defines it. The report selector C8 and the
            // ordinary value B3 stay editable.
            Assert.True(Editor(grid, "A9").ReadOnly);
            Assert.False(Editor(grid, "C8").ReadOnly);
            Assert.False(Editor(grid, "B3").ReadOnly);
            Assert.True(grid.ReportParametersDifferFromDefinition);
        }

        [Fact]
        public void EditedValuesAreWrittenBackInTheDeviceForm()
        {
            ConfigGrid grid = new ConfigGrid(new List<ParameterCollection> { EifsConfig("Feeder 1") });

            Edit(grid, "B3", 400m);   // a spin editor gives decimals
            Edit(grid, "B4", "0");    // a check box
            Edit(grid, "AH", "Feeder 2");

            ParameterCollection written = grid.GetParameterCollection().Single();
            // The decimal 400m committed above is read back as the double 400.0.
            Assert.Equal(400.0, written["B3"]);
            Assert.Equal("0", written["B4"]);
            Assert.Equal("Feeder 2", written["AH"]);
            Assert.Equal(1, written["C7"]);   // hidden, not a row, still written back
        }

        [Fact]
        public void SwitchingTheReportMergesItsDefinitionIntoEveryConfiguration()
        {
            ConfigGrid grid = new ConfigGrid(new List<ParameterCollection> { EifsConfig("Feeder 1"), EifsConfig("Feeder 2") });

            // A single commit on C8 switches the report for both configurations.
            Edit(grid, "C8", "FOL_2014_230V_35KV");

            List<ParameterCollection> written = grid.GetParameterCollection();
            Assert.Equal(new object[] { "Feeder 1", "Feeder 2" }, written.Select(c => c["AH"]).ToArray());
            foreach (ParameterCollection c in written)
            {
                Assert.Equal("FOL_2014_230V_35KV", c["C8"]);
                // Report values replace each configuration's own: A9 goes from 6 to 8, 73 from 95
                // to 100, and B1 from 1 to 1.2. AH stays per configuration.
                Assert.Equal(8.0, c["A9"]);
                Assert.Equal(100.0, c["73"]);
                Assert.Equal(1.2, c["B1"]);
                Assert.Equal(1, c["C7"]);
            }
            Assert.False(grid.ReportParametersDifferFromDefinition);
        }

        [Fact]
        public void SwitchingToAReportWithoutFileKeepsTheValuesAndUnlocksThem()
        {
            ConfigGrid grid = new ConfigGrid(new List<ParameterCollection> { EifsConfig("Feeder 1") });

            Edit(grid, "C8", "NO SUCH NORM");

            ParameterCollection written = grid.GetParameterCollection().Single();
            Assert.Equal("NO SUCH NORM", written["C8"]);
            // With no .rpt file for the name, A9 keeps the configuration's 6 and its editor is
            // unlocked.
            Assert.Equal(6.0, written["A9"]);
            Assert.False(Editor(grid, "A9").ReadOnly);
        }

        [Fact]
        public void ReportKeysOutsideTheTreeStayInTheReportsCategoryAndAreWrittenBack()
        {
            // A GUID in "N" format (32 hex digits) keeps the file name from matching any existing
            // report.
            string name = "IXVI TEST " + Guid.NewGuid().ToString("N");
            string file = Path.Combine(CalrevelReports.ReportManager.ParametersDir, name + ".rpt");
            Directory.CreateDirectory(CalrevelReports.ReportManager.ParametersDir);
            // The report names itself through C8 and defines Z8 as 5, while the configuration
            // gives Z8 as 4. The row is locked, but "4" is what gets written back.
            File.WriteAllText(file, "C8" + name + "\r\nZ85\r\n$\r\n");
            try
            {
                ConfigGrid grid = new ConfigGrid(new List<ParameterCollection> { Config("C8" + name, "Z84", "AH1") });

                BaseRow row = Row(grid, "Z8");
                Assert.Equal("Reports", grid.GetPropertyDescriptor(row).Category.Trim());
                Assert.True(Editor(grid, "Z8").ReadOnly);
                Assert.Equal("4", grid.GetParameterCollection().Single()["Z8"]);
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary report is always removed.
                File.Delete(file);
            }
        }
    }
}
