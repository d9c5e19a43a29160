/*
 * Stores a location and a schema with their optional values unset, then reads both back from the
 * database. The SQL Server process is created per test instance and disposed after the test.
 * BoGeneral.SetServer points the library at it before any other call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoMetDac;
using DomainEntities;
using SuiteTests.Tds;
using Xunit;

namespace SuiteTests.Db
{
    /// <summary>
    /// What the library stores as NULL (a location without parent, position or nominal voltage, a
    /// schema without start date) reads back as unset through ZalraNo's CalrevelSqlDataReader.
    /// </summary>
    [Collection("Database")]
    public class NullColumnsTests : IDisposable
    {
        private readonly SqlServerProcess server = new SqlServerProcess();

        public NullColumnsTests()
        {
            BoGeneral.SetServer(server.Server);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void UnsetValuesStoredAsNullReadBackUnset()
        {
            LocationTreeList tree = BoLocMwd.GetLocationTree(null);
            tree.Add(LocationNode.UserCreate("Root point"));
            Schema schema = Schema.UserCreate();
            schema.Name = "No start";
            schema.CollectPeriod = 3600;
            // Locations are stored first. The schema is then stored along with the tree as read
            // back from the database, not the in-memory one.
            BoLocMwd.UpdateLocationsAndMeters(tree, BoLocMwd.GetMeters());
            BoJob.UpdateJobsAndSchemas(new List<Schema> { schema }, BoLocMwd.GetLocationTree(null));

            LocationNode read = BoLocMwd.GetLocationTree(null).Single();
            // An unset parent reads back as -1, and unset doubles read back as NaN.
            Assert.Equal(-1, read.DbParentId);
            Assert.True(double.IsNaN(read.Unom));
            Assert.True(double.IsNaN(read.MapLatititude));
            Assert.Equal(DateTime.MinValue, BoJob.GetAllSchemas().Cast<Schema>().Single(s => s.Name == "No start").StartDate);
        }
    }
}
