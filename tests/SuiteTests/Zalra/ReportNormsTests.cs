/*
 * Writes report norm files into a fresh temporary folder, loads that folder into a norms
 * collection and looks norms up by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZalraNo.Model.Event;

namespace SuiteTests.Zalra
{
    public class ReportNormsTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's files apart.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "zalra-norms-" + Guid.NewGuid().ToString("N"));

        public ReportNormsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Recursive delete also removes the written .rpt files.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NormsAreLoadedFromAFolderAndFoundByName()
        {
            File.WriteAllText(Path.Combine(dir, "eifs.rpt"), "C8EIFS 2011 UNDER 1KV\r\nA73.5\r\n$\r\n");
            File.WriteAllText(Path.Combine(dir, "USER_DEFINED.rpt"), "A72\r\n$\r\n");

            ReportNormsCollection norms = new ReportNormsCollection();
            norms.LoadFromDirectory(dir);

            // The lookup name differs from the file name eifs.rpt.
            Assert.Equal(3.5, (double)norms["EIFS 2011 UNDER 1KV"]["A7"]);
            Assert.Equal(2.0, (double)norms["USER_DEFINED"]["A7"]);
            Assert.Throws<KeyNotFoundException>(() => norms["FOL_2014_230V_35KV"]);
        }
    }
}
