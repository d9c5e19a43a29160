/*
 * Holds the fixture and helpers shared by the database tests, plus the tests for meters, the
 * location tree, jobs and the error log. The constructor starts a SqlServerProcess and points the
 * library at it. Dispose clears the static settings the library keeps and stops the server. The
 * helpers build the usual set-up in order: NewMeter gets or creates a device, StorePoint installs
 * it at a new point from T0, and StoreJob adds an hourly schema and job at that point and returns
 * the job from the jobs to run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BoMetDac;
using CommonMetDac;
using DaMetDac;
using DomainEntities;
using SuiteTests.Tds;
using Xunit;
using ZalraNo.Model.Event;

namespace SuiteTests.Db
{
    /// <summary>
    /// The database jobs through BoMetDac/DaMetDac against the SQL Server stand-in, a fresh
    /// database for each test.
    /// </summary>
    [Collection("Database")]
    public partial class DbJobTests : IDisposable
    {
        /// <summary>
        /// xUnit constructs the class once per test, so this field gives each test its own server
        /// process and database.
        /// </summary>
        readonly SqlServerProcess server = new SqlServerProcess();
        /// <summary>
        /// The fixed start time around which data, installs and schemas are placed.
        /// </summary>
        static readonly DateTime T0 = new DateTime(2021, 3, 1);

        public DbJobTests()
        {
            // Every business call below connects through the name set here.
            // MissingServerNameIsReported overwrites it with an empty name.
            BoGeneral.SetServer(server.Server);
        }

        public void Dispose()
        {
            // The settings the jobs hold for the library (e-mail on, parameters) stay with this test.
            Common.EventMailSettings = null;
            Common.CurrentSettings = null;
            server.Dispose();
        }

        /// <summary>Runs the SQL with its values as the parameters @p0, @p1, ...</summary>
        static object Scalar(string sql, params object[] values)
        {
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                // The values bind by position, the first to @p0. The result is the first column of
                // the first row, or null when there is no row.
                SqlCommand cmd = new SqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        static MeterWithData NewMeter(string serial)
        {
            return new MeterWithData(BoDevice.GetOrCreate(serial, "Meter " + serial));
        }

        /// <summary>A measurement point with the meter installed at T0, stored, and the tree read back.</summary>
        static LocationTreeList StorePoint(string name, MeterWithData mwd)
        {
            // The meters are read first and used for both the tree and the update, so the new
            // point and its install are stored together.
            MwdList meters = BoLocMwd.GetMeters();
            LocationTreeList tree = BoLocMwd.GetLocationTree(meters);
            LocationNode loc = LocationNode.UserCreate(name);
            tree.Add(loc);
            BoLocMeterHistory.InstallMeter(loc, meters.GetByDeviceId(mwd.DeviceId), T0);
            BoLocMwd.UpdateLocationsAndMeters(tree, meters);
            // The tree is read again so the caller gets the stored nodes with their ids.
            return BoLocMwd.GetLocationTree(null);
        }

        /// <summary>A schema collecting every hour from T0 and a job for it at the point.</summary>
        static Job StoreJob(LocationNode loc)
        {
            Schema s = Schema.UserCreate();
            s.Name = "Hourly";
            s.StartDate = T0;
            s.CollectPeriod = 3600;
            LocationTreeList tree = BoLocMwd.GetLocationTree(null);
            LocationNode node = tree.Find(loc.DbId);
            Job job = new Job();
            job.Location = node;
            job.Schema = s;
            node.Jobs.Add(job);
            BoJob.UpdateJobsAndSchemas(new List<Schema> { s }, tree);
            // The schema started at T0, in the past, so the job is due and is returned here. The
            // next call does not return it again.
            return BoJob.GetJobsToRun().Single(j => j.Location.DbId == loc.DbId);
        }

        [Fact]
        public void MissingServerNameIsReported()
        {
            BoGeneral.SetServer("");
            MetDacDbException e = Assert.Throws<MetDacDbException>(() => BoLocMwd.GetMeters());
            Assert.Equal("No server name has been given.", e.Message);
        }

        [Fact]
        public void ParametersStoredAndHeld()
        {
            Parameters p = BoGeneral.GetParameters();
            p.LogVerbosity = 5;
            p.IgnoreList = "010;011";
            p.MetDacUdpAddress = "localhost";
            BoGeneral.SetParameters(p);
            Parameters back = BoGeneral.GetParameters();
            Assert.Equal(5, back.LogVerbosity);
            Assert.Equal("010;011", back.IgnoreList);
            Assert.Equal("localhost", back.MetDacUdpAddress);
            // GetParameters also keeps the object it returns as Common.CurrentSettings.
            Assert.Same(back, Common.CurrentSettings);
        }

        [Fact]
        public void MetersCreatedUpdatedAndDeleted()
        {
            MeterWithData mwd = NewMeter("0508000001");
            mwd.Meter.IpAddress = "127.0.0.1";
            DaDevice.Update(mwd.Meter);
            // GetOrCreate with an existing serial returns that device.
            Assert.Equal(mwd.DeviceId, BoDevice.GetOrCreate("0508000001", "other").Id);
            Device read = BoLocMwd.GetMeters().GetByDeviceId(mwd.DeviceId).Meter;
            Assert.Equal("127.0.0.1", read.IpAddress);

            DaDevice.Delete(mwd.DeviceId);
            Assert.Null(BoLocMwd.GetMeters().GetByDeviceId(mwd.DeviceId));
        }

        [Fact]
        public void LocationTreeWithHistoryStoredAndRead()
        {
            MeterWithData a = NewMeter("0508000002"), b = NewMeter("0508000003");
            LocationTreeList tree = StorePoint("Substation", a);
            LocationNode parent = tree.Single(l => l.Name == "Substation");
            MwdList meters = BoLocMwd.GetMeters();
            tree = BoLocMwd.GetLocationTree(meters);
            parent = tree.Find(parent.DbId);
            LocationNode child = LocationNode.UserCreate("Feeder 1");
            child.DbParentId = parent.DbId;
            tree.Add(child);
            // The first meter is taken out after one day and the second put in after two. Between
            // them the point has no meter, as the check at a day and a half shows.
            BoLocMeterHistory.Uninstall(parent, parent.CurrentMeter, T0.AddDays(1));
            BoLocMeterHistory.InstallMeter(parent, meters.GetByDeviceId(b.DeviceId), T0.AddDays(2));
            BoLocMwd.UpdateLocationsAndMeters(tree, meters);

            MwdList read = BoLocMwd.GetMeters();
            tree = BoLocMwd.GetLocationTree(read);
            parent = tree.Find(parent.DbId);
            Assert.Equal(parent.DbId, tree.Single(l => l.Name == "Feeder 1").DbParentId);
            Assert.Equal(b.DeviceId, parent.CurrentMeter.DeviceId);
            Assert.Null(BoLocMeterHistory.GetInstalledMeter(parent, T0.AddDays(1.5)));
            Assert.Equal(a.DeviceId, BoLocMeterHistory.GetInstalledMeter(parent, T0.AddHours(1)).DeviceId);
            // Looking up the first meter's location at a time inside its install gives the same
            // node object as the tree read with those meters.
            Assert.Same(parent, read.GetByDeviceId(a.DeviceId).GetLocation(T0.AddHours(1)));
        }

        [Fact]
        public void MetersMigratedToMeasurementPoints()
        {
            MeterWithData mwd = NewMeter("0508000004");
            // The one meter without a point gets a point named after it, with the meter installed
            // there.
            BoImportMeters.MigrateMetersToMPoints(BoLocMwd.GetMeters());
            LocationNode loc = BoLocMwd.GetLocationTree(null).Single();
            Assert.Equal("Meter 0508000004", loc.Name);
            Assert.Equal(mwd.DeviceId, loc.CurrentMeter.DeviceId);
        }

        [Fact]
        public void JobRunsAndEnds()
        {
            MeterWithData mwd = NewMeter("0508000005");
            mwd.Meter.IpPort = 4001;
            DaDevice.Update(mwd.Meter);
            LocationNode loc = StorePoint("Plant", mwd).Single();
            Job job = StoreJob(loc);
            Assert.Equal("0508000005", job.Location.CurrentMeter.MeterSerial);
            Assert.Equal(4001, job.Location.CurrentMeter.Meter.IpPort);
            Assert.Empty(BoJob.GetJobsToRun());   // enqueued now

            // The order is store success, then the stamp in memory, then EndJob. EndJob moves the
            // schema start past now, so the job is not due again.
            BoJob.UpdateStoreSuccess(job);
            job.StoreSuccessTime = DateTime.Now;
            BoJob.EndJob(job);
            Assert.True(BoJob.GetAllSchemas().Single().StartDate > DateTime.Now);
            LocationTreeList tree = BoLocMwd.GetLocationTree(null);
            BoJob.GetJobs(tree);
            Job read = tree.Find(loc.DbId).Jobs.Single();
            Assert.True(read.StoreSuccessTime > DateTime.Now.AddMinutes(-1));
            Assert.Empty(BoJob.GetJobsToRun());   // next start lies ahead
        }

        [Fact]
        public void ErrorsLoggedAndRead()
        {
            MeterWithData mwd = NewMeter("0508000006");
            LocationNode loc = StorePoint("Mill", mwd).Single();
            Job job = StoreJob(loc);
            BoErrorLog.LogError(job, ErrorLog.ErrorType.CONNECTION_ERROR);
            BoErrorLog.LogError(job, ErrorLog.ErrorType.NoData);
            BoJob.StoreGiveUp(job);

            // Two errors were logged, but one log comes back: the later NoData one, marked as
            // giving up by StoreGiveUp.
            List<ErrorLog> logs = BoErrorLog.GetErrorLogs(loc, T0, DateTime.Now.AddMinutes(1));
            ErrorLog log = Assert.Single(logs);
            Assert.Equal(ErrorLog.ErrorType.NoData, log.TypeOfError);
            Assert.True(log.GivingUp);
        }
    }
}
