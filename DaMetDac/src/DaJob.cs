/*
 * Reads and updates the metering job tables in SQL Server. Each locationSchema row pairs a
 * location node with a schema and holds that pair's enqueued flag and its store-success, give-up,
 * earliest-end-point and extra-start times, while [schema] holds the start date of the schedule.
 * GetJobs reloads the shared Schema.AllLoadedSchemas cache, selects the due pairs for each
 * location's newest device, builds Job objects from those rows and marks the pairs enqueued. The
 * single-row setters then record a job's progress by node id and schema id, and SetNotEnqueued or
 * SetAllNotEnqueued release pairs again. DeleteAllElse, Delete and UpdateOrCreate run on a
 * caller's connection and transaction, while GetAllMeterJobs builds schema-less jobs straight from
 * device rows; no method here swallows an exception.
 */
namespace DaMetDac
{
    using DomainEntities;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    using ZalraNo.DB;
    using ZalraNo.Model;

    /// <summary>
    /// Contains database accessing methods (selects and updates)
    /// for getting Jobs, handling them during their life-time and 
    /// for updating their status.
    /// </summary>
    public static class DaJob
    {
        /// <summary>
        /// Gets a <see cref="List{Job}"/> containing all <see cref="Job">Jobs</see> that are ready to be run.
        /// <para>With "ready to run" it means that the <see cref="Job.NextScheduledStartTime"/>
        /// is passed and they are <b>not</b> currently enqueued (the field 'enqueued' in the table locationSchema is flase. I.e. 
        /// a thread is currenly handling them).</para>
        /// </summary>
        /// <returns>A <see cref="List{Job}"/> containing <see cref="Job">Jobs</see> ready to be run.</returns>
        /// <exception cref="MetDacAppException">Is thrown if the database access fails for some reason.</exception>
        public static List<Job> GetJobs()
        {
            // Filled by ReadJobRow and returned; when nothing is due it stays empty and no
            // enqueued update runs.
            List<Job> jobs = new List<Job>();

            try
            {
                // Create parameter for the date-time of now.
                SqlParameter DBNow = new SqlParameter("@Now", SqlDbType.DateTime);
                // Local clock time; GetJobs decides whether a pair is due by comparing StartDate
                // and ExtraStartDate against this process's local time, not UTC.
                DBNow.Value = DateTime.Now;

                // Load schemas into memory, up to here.
                string schemaQuery = "SELECT * FROM [schema] WHERE erased = 'false'";

                // LD3 finds, for each location, the latest DeviceInstallTime among LocationDevice
                // rows whose device is not erased, and joining loc on both LocationId and that
                // time keeps only the newest device row per location. Each kept location is then
                // paired with its locationSchema rows and their non-erased schemas. A pair is due
                // when its StartDate has passed and collectPeriod is positive, or when its
                // ExtraStartDate has passed, and it is not enqueued; a NULL date compares as
                // unknown and so never makes a pair due.
                string sqlGetJobs = @"
SELECT 
			loc.LocationId,
            DeviceId,
            SchemaId,
            node.Name as [Name],
            SerNumber,
            Medium,
            ComPort,
            PhoneNumber,
            Speed,
            IpNumber,
            PortNumber,
            node.SynchronizeTime AS SynchTimeLoc,
            Protocol,
            DeviceInstallTime,
            [schema].StartDate AS StartDate,
            ExtraStartDate,
            EarliestEndPoint,
            StoreSuccess,
            GiveUp
FROM
        (LocationNode as node 
            JOIN
        (device AS dev JOIN LocationDevice AS loc ON dev.id=loc.DeviceId) ON node.NodeId = loc.LocationId
            INNER JOIN
        (SELECT LD2.[LocationId], LD2.maxInstallTime
            FROM 
        (( SELECT LD.[LocationId], MAX (LD.[DeviceInstallTime]) AS maxInstallTime
		    FROM
	    ([LocationDevice] as LD INNER JOIN device as D ON D.id=LD.DeviceId)
		    WHERE D.erased = 'False'
		    GROUP BY LocationId)) AS LD2) AS LD3 ON loc.LocationId = LD3.LocationId AND loc.DeviceInstallTime = LD3.maxInstallTime)
	JOIN 
        locationSchema ON loc.LocationId  = locationSchema.nodeid
    JOIN
        [schema] ON [schema].id = locationSchema.schemaId
WHERE
                    ([schema].erased = 'false')
    AND
                    ((StartDate < @Now AND [schema].collectPeriod > 0) OR ExtraStartDate < @Now)
    AND
                    enqueued = 'False'
ORDER BY 
                    (CASE 
                        WHEN GiveUp is not null AND StoreSuccess is null THEN '2'
                        WHEN GiveUp > StoreSuccess THEN '2'
                        ELSE '1'
                    END),
                    StoreSuccess ASC
";

                // Head of the enqueued update; {0} is the location id and {1} the schema id, both
                // filled in by string.Format from each Job.
                string updateTemplate = @"
                UPDATE locationSchema
                SET enqueued = 'True'
                WHERE
                    (NodeId = {0} AND SchemaId = {1})
";
                // Appended once for each further job, so the WHERE clause grows into an OR chain
                // that covers every returned pair.
                string updateAppendTemplate = @"
                OR
                    (NodeId = {0} AND SchemaId = {1}) 
";

                // The commands below run without a call to Open, so the connection is used as
                // GetConnection returns it; the using block disposes it after the enqueued update.
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand schemaReadCmd = new SqlCommand(schemaQuery, conn);
                    // Every non-erased schema is loaded, not only those with due pairs, because
                    // ReadJobRow looks schemas up by id in the shared cache.
                    CalrevelSqlDataReader schemaReader = new CalrevelSqlDataReader(schemaReadCmd.ExecuteReader());

                    try
                    {
                        // Older loaded schemas are forgotten.
                        DomainEntities.Schema.AllLoadedSchemas.Clear();

                        // Creates new Schema objects.
                        while (schemaReader.Read())
                        {
                            // Set the (Jobs) Schema.
                            DbSchema dbschema = ReadSchemaRow(schemaReader);
                            // Keyed by schema id; ReadJobRow creates each job's Schema from this
                            // entry by the SchemaId column, so the cache must be refilled before
                            // the job rows are read.
                            DomainEntities.Schema.AllLoadedSchemas.Add(dbschema.id, dbschema);
                        }
                    }
                    finally
                    {
                        // Closed before the next command runs on this connection, because without
                        // multiple active result sets a SqlConnection allows only one open data
                        // reader.
                        schemaReader.Close();
                    }

                    // Rows arrive in priority order. Pairs whose last outcome was a give-up
                    // (GiveUp set with no StoreSuccess, or GiveUp later than StoreSuccess) get
                    // sort key '2' and come after all others. Within each group StoreSuccess
                    // ascends, and SQL Server sorts NULL first. Example: a pair with no
                    // StoreSuccess and no GiveUp comes first, then one stored at 08:00, and last
                    // one stored at 07:00 that gave up at 09:00.
                    SqlCommand cmd = new SqlCommand(sqlGetJobs, conn);
                    cmd.Parameters.Add(DBNow);

                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());

                    try
                    {
                        while (reader.Read())
                        {
                            // Throws when the row's SchemaId is not in the cache; the exception
                            // leaves GetJobs before the enqueued update runs, so no pair gets
                            // marked.
                            Job job = ReadJobRow(reader);

                            // ReadJobRow as shown returns a new Job or throws, so this check never
                            // skips a row.
                            if (job != null)
                            {
                                jobs.Add(job);
                            }
                        }
                    }
                    finally
                    {
                        // Closed in finally so the reader is released even when a row fails, and
                        // before setTakenCmd runs on the same connection.
                        reader.Close();
                    }

                    // Set these as taken in the database
                    if (jobs.Count > 0)
                    {
                        // Example: two jobs with location ids 5 and 7 and schema ids 2 and 3 give
                        // WHERE (NodeId = 5 AND SchemaId = 2) OR (NodeId = 7 AND SchemaId = 3).
                        string query = string.Format(updateTemplate, jobs[0].Location.DbId.ToString(), jobs[0].Schema.Id.ToString());
                        for (int i = 1; i < jobs.Count; i++)
                        {
                            query += string.Format(updateAppendTemplate,
                                                    jobs[i].Location.DbId.ToString(),
                                                    jobs[i].Schema.Id.ToString());
                        }

                        SqlCommand setTakenCmd = new SqlCommand(query, conn);
                        // Marks the returned pairs as taken, so later GetJobs calls skip them
                        // until SetNotEnqueued or SetAllNotEnqueued clears the flag.
                        setTakenCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            // The list keeps the query's priority order.
            return jobs;
        }

        /// <summary>
        /// Reads every locationSchema row, whatever its enqueued state, into DbLocationSchema
        /// objects through ReadLocSchemaRow, then writes a log entry.
        /// </summary>
        public static List<DbLocationSchema> GetLocationSchemas()
        {
            List<DbLocationSchema> locSchemas = new List<DbLocationSchema>();

            try
            {
                DateTime now = DateTime.Now;

                // There is no WHERE clause, so the result holds one entry for each row in the
                // table.
                string sqlGetLSchemas = @"
                    SELECT 
                        NodeId, SchemaId, EarliestEndPoint, StoreSuccess, GiveUp, eXtRasTarTDAtE
                    FROM
                        locationSchema
";
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sqlGetLSchemas, conn);
                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());

                    while (reader.Read())
                    {
                        DbLocationSchema locSchema = ReadLocSchemaRow(reader);
                        locSchemas.Add(locSchema);
                    }

                    // Written only after all rows are read; if a read fails, the log entry is
                    // skipped.
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("Got data from [locationSchema]", 2));
                }
            }
            catch (Exception)
            {
                throw;
            }

            return locSchemas;
        }

        /// <summary>
        /// This reads one locationSchema row. The four time columns can be NULL, and the value
        /// returned for a NULL depends on CalrevelSqlDataReader.
        /// </summary>
        private static DbLocationSchema ReadLocSchemaRow(CalrevelSqlDataReader reader)
        {
            DbLocationSchema locSchema = new DbLocationSchema();
            // NodeId is read as a 64-bit value and SchemaId as a 32-bit value, the same widths
            // GetJobs uses for location ids and schema ids.
            locSchema.NodeId = reader.GetInt64("NodeId");
            locSchema.SchemaId = reader.GetInt32("SchemaId");

            locSchema.ExtraStartTime = reader.GetDateTime("ExtraStartDate");
            locSchema.EarliestEndPoint = reader.GetDateTime("EarliestEndPoint");
            locSchema.StoreSuccessTime = reader.GetDateTime("StoreSuccess");
            locSchema.GiveUpTime = reader.GetDateTime("GiveUp");

            return locSchema;
        }

        /// <summary>
        /// Reads a job row whose schema comes from the cache by passing emptySchema false, so a
        /// SchemaId missing from Schema.AllLoadedSchemas raises an exception.
        /// </summary>
        private static Job ReadJobRow(CalrevelSqlDataReader reader)
        {
            try
            {
                return ReadJobRow(reader, false);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one Job from a job-query row: a Schema, a LocationNode with a single
        /// meter-history entry, and the four locationSchema times. The emptySchema flag chooses
        /// between the cached schema and a schema-less job.
        /// </summary>
        private static Job ReadJobRow(CalrevelSqlDataReader reader, bool emptySchema)
        {
            Job j;

            try
            {
                j = new Job();
                int schemaId = reader.GetInt32("SchemaId");

                // Use the schema if needed.
                if (!emptySchema)
                {
                    // Creates a Schema (containing all data and statistics options for the Schema)
                    try
                    {
                        // Creates a separate Schema object for each job from the cached entry,
                        // found by the row's SchemaId.
                        j.Schema = new Schema(Schema.AllLoadedSchemas[schemaId]);
                    }
                    catch (Exception e)
                    {
                        // Wraps the lookup failure with the schema id in the message and keeps the
                        // original exception as the inner one.
                        throw new Exception("Schema with id " + schemaId.ToString() + " not recognised", e);
                    }
                }
                else // Meter job, no schema
                {
                    if (schemaId == 0)
                    {
                        // A SchemaId of 0 marks a job with no schema; the methods in this class
                        // that read job.Schema.Id need a non-null Schema.
                        j.Schema = null;
                    }
                    else
                    {
                        // Would it ever get here?
                        j.Schema = new Schema(schemaId);
                    }
                }

                // Creates a LocationNode with a MeterWithData (with a device that has the most recent meter-data).
                LocationNode loc = new LocationNode(reader.GetInt64("LocationId"));

                loc.Name = reader.GetString("Name");
                loc.SynchronizeTime = reader.GetBoolean("SynchTimeLoc");

                // Install time of the newest device, which the query picked for this location; it
                // dates the meter-history entry below.
                DateTime dtLocDevInst = reader.GetDateTime("DeviceInstallTime");

                MeterInfoModel meterModel = new MeterInfoModel();
                meterModel.SerialNumber = reader.GetString("SerNumber");
                // Medium is upper-cased, so "tcp" and "TCP" both end up as "TCP".
                meterModel.ConnType = reader.GetString("Medium").ToUpper();
                meterModel.ComPort = reader.GetString("ComPort");
                meterModel.PhoneNumber = reader.GetString("PhoneNumber");
                meterModel.Speed = reader.GetString("Speed");

                meterModel.IpAddress = reader.GetString("IpNumber");
                // PortNumber is an integer column, but the model stores the port as text; for
                // example 502 becomes "502".
                meterModel.IpPort = reader.GetInt32("PortNumber").ToString();

                // The integer column is cast straight to the enum; in C# a value with no named
                // member still casts without an error.
                meterModel.Protocol = (MeterInfoModel.ProtocolType)reader.GetInt32("Protocol");

                MeterWithData meter = new MeterWithData(reader.GetInt32("DeviceId"), meterModel);

                // Location must be set before the MeterHistory call below, which reaches the node
                // through j.Location.
                j.Location = loc;

                // Initiates the MeterHistory property in the LocationNode with the device-info last in the database.
                j.Location.MeterHistory.Add(new LocationMeterInfo(meter, dtLocDevInst, loc));

                // These are the same four locationSchema times that ReadLocSchemaRow reads;
                // UpdateOrCreate later writes them back through GetDateTimeOrDbNull.
                j.ExtraStartTime = reader.GetDateTime("ExtraStartDate");
                j.EarliestEndPoint = reader.GetDateTime("EarliestEndPoint");
                j.StoreSuccessTime = reader.GetDateTime("StoreSuccess");
                j.GiveUpTime = reader.GetDateTime("GiveUp");
            }
            catch (Exception)
            {
                throw;
            }

            return j;
        }

        /// <summary>
        /// Maps one [schema] row, read by SELECT *, to the DbSchema kept in
        /// Schema.AllLoadedSchemas.
        /// </summary>
        private static DbSchema ReadSchemaRow(CalrevelSqlDataReader reader)
        {
            DbSchema schema = new DbSchema();
            try
            {
                schema.id = reader.GetInt32("Id");
                schema.name = reader.GetString("Name");
                schema.startDate = reader.GetDateTime("StartDate");
                schema.collectPeriod = reader.GetInt32("CollectPeriod");

                // EraseData is saved as an int32, but represents a bool.
                schema.eraseData = (reader.GetInt32("EraseData") == 0) ? false : true;

                schema.reqMedMinMax = reader.GetBoolean("ReqMedMinMax");
                schema.reqHarmonics = reader.GetBoolean("ReqHarmonics");
                schema.reqFreq = reader.GetBoolean("ReqFreq");
                schema.reqEnergy = reader.GetBoolean("ReqEnergy");
                schema.allExceptEnergy = reader.GetBoolean("AllExceptEnergy");
            }
            catch (Exception)
            {
                throw;
            }
            return schema;
        }

        /// <summary>
        /// This method sets the storeSuccess field in [locationSchema] to DateTime.Now.
        /// </summary>
        /// <param name="job">A <see cref="Job"/> to update the status of.</param>
        public static void UpdateStoreSuccess(Job job)
        {
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                try
                {
                    // Captured once, so the value written and the value logged are the same.
                    DateTime now = DateTime.Now;

                    string sqlUpdate = @"
                    UPDATE locationSchema
                    SET 
                        storeSuccess = @Now
                    WHERE 
                        nodeId = @NodeId 
                    AND 
                        schemaId = @SchemaId
";
                    SqlCommand update = new SqlCommand(sqlUpdate, conn);
                    update.Parameters.AddWithValue("@Now", now);
                    update.Parameters.AddWithValue("@NodeId", job.Location.DbId);
                    // job.Location and job.Schema must both be non-null, since their ids are read
                    // here.
                    update.Parameters.AddWithValue("@SchemaId", job.Schema.Id);
                    // Changes the single pair that matches both ids; if no row matches, that is
                    // not treated as an error.
                    update.ExecuteNonQuery();

                    // The log entry carries the current meter's info model, reached through
                    // Location.CurrentMeter, which must be available.
                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("Store success stored for job at time " + now.ToString(), 2, job.Location.CurrentMeter.Meter.GetMeterInfoModel()));
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Records the current time in locationSchema.giveUp for the job's pair. A GiveUp later
        /// than StoreSuccess moves that pair to the back of the GetJobs ordering.
        /// </summary>
        public static void StoreGiveUp(Job job)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    string sqlUpdateGiveUp = @"
                        UPDATE 
                            locationSchema
                        SET
                            giveUp = @Time
                        WHERE
                            nodeId = @LocId 
                        AND 
                            schemaId = @SchemaId
                        
";

                    SqlCommand cmd = new SqlCommand(sqlUpdateGiveUp, conn);
                    cmd.Parameters.Add(new SqlParameter("@LocId", job.Location.DbId));
                    cmd.Parameters.Add(new SqlParameter("@SchemaId", job.Schema.Id));
                    // Order does not matter here, because SqlClient binds parameters by name.
                    cmd.Parameters.Add(new SqlParameter("@Time", DateTime.Now));
                    cmd.ExecuteNonQuery();

                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("Stored give up in db", 2, job.Location.CurrentMeter.Meter));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens its own connection and hands off to the overload that takes a connection, so
        /// callers that already hold a connection can write collectSuccess without opening another.
        /// </summary>
        public static void UpdateCollectSuccess(Job job)
        {
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                try
                {
                    UpdateCollectSuccess(job, conn);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the current time to locationSchema.collectSuccess for the job's pair on the
        /// caller's connection, outside any transaction, and logs it.
        /// </summary>
        internal static void UpdateCollectSuccess(Job job, SqlConnection conn)
        {
            try
            {

                // Captured once, so the stored time and the logged time are identical.
                DateTime now = DateTime.Now;

                string sqlUpdate = @"
                    UPDATE locationSchema
                    SET 
                        collectSuccess = @Now
                    WHERE 
                        nodeId = @NodeId 
                    AND 
                        schemaId = @SchemaId
";
                SqlCommand update = new SqlCommand(sqlUpdate, conn);
                update.Parameters.AddWithValue("@Now", now);
                update.Parameters.AddWithValue("@NodeId", job.Location.DbId);
                update.Parameters.AddWithValue("@SchemaId", job.Schema.Id);
                update.ExecuteNonQuery();

                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("Collect success stored for job at time " + now.ToString(), 2, job.Location.CurrentMeter.Meter));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the given time, not the clock, to earliestEndPoint for the job's pair on the
        /// caller's connection, then logs it.
        /// </summary>
        internal static void UpdateEarliestEndPoint(Job job, DateTime time, SqlConnection conn)
        {
            try
            {
                string sqlUpdate = @"
                    UPDATE locationSchema
                    SET 
                        earliestEndPoint = @EarliestEndPoint
                    WHERE 
                        nodeId = @NodeId
                    AND 
                        schemaId = @SchemaId
";
                SqlCommand update = new SqlCommand(sqlUpdate, conn);
                update.Parameters.AddWithValue("@EarliestEndPoint", time);
                update.Parameters.AddWithValue("@NodeId", job.Location.DbId);
                update.Parameters.AddWithValue("@SchemaId", job.Schema.Id);
                update.ExecuteNonQuery();

                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("Earliest end point stored for job at time " + time.ToString(), 2,
                        job.Location.CurrentMeter.Meter));
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Opens a connection, writes the job's next start time to its schema through the overload
        /// below, and disposes the connection.
        /// </summary>
        public static void SetNewStartTime(Job job)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SetNewStartTime(job, conn);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the schema's startDate, which GetJobs compares against the clock. Because the
        /// update targets [schema] by id, every location paired with that schema gets the same new
        /// start date.
        /// </summary>
        internal static void SetNewStartTime(Job job, SqlConnection conn)
        {
            try
            {
                SqlParameter startTime = new SqlParameter("@StartTime", System.Data.DbType.DateTime);
                // When ScheduledStartTime equals DateTime.MinValue, NULL is stored; otherwise
                // NextScheduledStartTime is stored. A NULL startDate makes StartDate < @Now
                // unknown in GetJobs, so that schema's pairs become due only through
                // ExtraStartDate.
                if (job.ScheduledStartTime != DateTime.MinValue)
                {
                    startTime.Value = job.NextScheduledStartTime;
                }
                else
                {
                    startTime.Value = DBNull.Value;
                }
                SqlParameter schemaid = new SqlParameter("@SchemaId", job.Schema.Id);

                string sqlSetNewStartTime = @"
                    UPDATE [schema]
                    SET 
                        startDate = @StartTime
                    WHERE 
                        id = @SchemaId
";
                SqlCommand update = new SqlCommand(sqlSetNewStartTime, conn);
                update.Parameters.Add(startTime);
                update.Parameters.Add(schemaid);

                update.ExecuteNonQuery();

                // Logged under the "ProcessJob" category, and only after the update has succeeded.
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("New scheduled start time stored: " + startTime.Value.ToString(), 4,
                        job.Location.CurrentMeter.Meter), "ProcessJob");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the 'enqueued' value to 'false' for <b>all</b> database-entries in the table 'locationSchema'.
        /// </summary>
        /// <exception cref="MetDacDbException">Is thrown if the update fails for some reason.</exception>
        public static void SetAllNotEnqueued()
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // There is no WHERE clause, so every pair is released, including pairs taken
                    // by an earlier GetJobs call that were never released; the next GetJobs may
                    // return any of them once due.
                    SqlCommand update = new SqlCommand("UPDATE locationSchema SET enqueued = 'false'", conn);
                    update.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the 'enqueued' column value to 'false' for the entry for the given job's LocationNode-id and Schema-id.
        /// </summary>
        /// <param name="job">The job to set 'enqueued' as 'false' for.</param>
        /// <exception cref="MetDacDbException">Is thrown if the update fails for some reason.</exception>
        public static void SetNotEnqueued(Job job)
        {
            SqlParameter nodeId = new SqlParameter("@NodeId", job.Location.DbId);
            SqlParameter schemaId = new SqlParameter("@SchemaId", job.Schema.Id);

            string sqlSetNotEnqueued = @"
                    UPDATE locationSchema
                    SET 
                        enqueued = 'false'
                    WHERE 
                        nodeId = @NodeId 
                    AND 
                        schemaId = @SchemaId
";
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand update = new SqlCommand(sqlSetNotEnqueued, conn);
                    update.Parameters.Add(new SqlParameter("@NodeId", job.Location.DbId));
                    update.Parameters.Add(new SqlParameter("@SchemaId", job.Schema.Id));
                    // Clears the flag that GetJobs set, so the pair can be selected again once it
                    // is due.
                    update.ExecuteNonQuery();

                    Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                        CommonMetDac.Utilities.MakeLogEntry("Job set as not enqueued in database.", 2,
                        job.Location.CurrentMeter.Meter));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes all 'locationSchema' database entries that doesn't correspond to any 
        /// of the jobs in the jobsToKeep-parameter.
        /// </summary>
        /// <param name="jobsToKeep">List of Job:s to delete all others than these from the db-table 'locationSchema'.</param>
        /// <param name="conn">The db-connection to use.</param>
        /// <param name="trans">The db-transaction to use.</param>
        public static void DeleteAllElse(List<Job> jobsToKeep, SqlConnection conn, SqlTransaction trans)
        {
            // Starts as a bare DELETE; when jobsToKeep is empty, no WHERE clause is added and
            // every locationSchema row is deleted.
            string sqlDeleteTemplate = "DELETE FROM [locationSchema] ";
            if (jobsToKeep.Count > 0)
            {
                sqlDeleteTemplate += string.Format("WHERE NOT (nodeId = {0} AND schemaId = {1}) ", jobsToKeep[0].Location.DbId, jobsToKeep[0].Schema.Id);
            }
            // Each further job adds an AND NOT term. Example: keeping (5,2) and (7,3) gives WHERE
            // NOT (nodeId = 5 AND schemaId = 2) AND NOT (nodeId = 7 AND schemaId = 3), which
            // deletes every other pair.
            for (int i = 1; i < jobsToKeep.Count; i++)
            {
                sqlDeleteTemplate += string.Format("AND NOT (nodeId = {0} AND schemaId = {1}) ", jobsToKeep[i].Location.DbId, jobsToKeep[i].Schema.Id);
            }

            try
            {
                // Runs inside the caller's transaction, so the caller's commit or rollback decides
                // whether the deletion stays.
                SqlCommand delete = new SqlCommand(sqlDeleteTemplate, conn, trans);

                delete.ExecuteNonQuery();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes a job.
        /// </summary>
        /// <param name="j">The job to delte.</param>
        /// <param name="conn">The db-connection to use.</param>
        /// <param name="trans">The transaction to use.</param>
        /// <exception cref="MetDacDbException">Is thrown if the row doesn't exist.</exception>
        /// <exception cref="Exception">Is thrown in case of exception. This is because the original parent-method 
        /// is suppossed to wrap this into an <see cref="Exception"/>.</exception>
        private static void Delete(Job j, SqlConnection conn, SqlTransaction trans)
        {
            SqlParameter pNodeId = new SqlParameter("@NodeId", j.Location.DbId);
            SqlParameter pSchemaId = new SqlParameter("@Schemaid", j.Schema.Id);

            try
            {
                SqlCommand delete = new SqlCommand(
                    @"DELETE FROM [locationSchema] 
                        WHERE nodeId = @NodeId
                        AND schemaId = @SchemaId",
                    conn, trans);

                delete.Parameters.Add(pNodeId);
                delete.Parameters.Add(pSchemaId);

                // Zero affected rows means no pair matched both ids, and this is reported as a
                // MetDacDbException; the caller owns the transaction and decides whether to roll
                // back.
                if (delete.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException(
                        "Unexpected error. Delete from [locationSchema] failed.");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Updates or creates a row in the db table 'locationSchema' depending on if it already exists or not.
        /// </summary>
        /// <param name="j">The job to update or create.</param>
        /// <param name="conn">The connection to use.</param>
        /// <param name="trans">The transaction to use.</param>
        /// <param name="createIfNotExists">Indicates whether or not to insert the job into the table 'locationSchema' in case
        /// it doesn't already exist.</param>
        public static void UpdateOrCreate(Job j, SqlConnection conn, SqlTransaction trans, bool createIfNotExists)
        {
            // The update and the insert share this parameter list; the update uses only the two
            // ids and ExtraStartDate, while the insert uses all six.
            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@NodeId", j.Location.DbId));
            param.Add(new SqlParameter("@SchemaId", j.Schema.Id));
            param.Add(new SqlParameter("@StoreSuccess", MetDacDbConnection.GetDateTimeOrDbNull(j.StoreSuccessTime)));
            param.Add(new SqlParameter("@GiveUp", MetDacDbConnection.GetDateTimeOrDbNull(j.GiveUpTime)));
            param.Add(new SqlParameter("@EarliestEndPoint", MetDacDbConnection.GetDateTimeOrDbNull(j.EarliestEndPoint)));
            param.Add(new SqlParameter("@ExtraStartDate", MetDacDbConnection.GetDateTimeOrDbNull(j.ExtraStartTime)));

            // Changes only ExtraStartDate on an existing row; its success, give-up and
            // earliest-end-point times stay as stored.
            string sqlUpdate = @"
                        UPDATE locationSchema SET
                            ExtraStartDate = @ExtraStartDate
                        WHERE
                            NodeId = @NodeId
                        AND
                            SchemaId = @SchemaId
        ";
            // A new pair starts with Enqueued set to 'false', so GetJobs can pick it up once it is
            // due.
            string sqlInsert = @"
                        INSERT locationSchema
                            ( NodeId, SchemaId, StoreSuccess, GiveUp, EarliestEndPoint, Enqueued, ExtraStartDate )
                        VALUES
                            ( @NodeId, @SchemaId, @StoreSuccess, @GiveUp, @EarliestEndPoint, 'false', @ExtraStartDate )
        ";

            try
            {
                int rows;
                using (SqlCommand update = new SqlCommand(sqlUpdate, conn, trans))
                {
                    foreach (SqlParameter p in param)
                    {
                        update.Parameters.Add(p);
                    }
                    // The affected row count shows whether the pair exists: 1 means it was
                    // updated, 0 means it is absent.
                    rows = update.ExecuteNonQuery();
                    // The parameters must leave this collection before they are added to the
                    // insert command, because a SqlParameter that belongs to one
                    // SqlParameterCollection cannot be added to another.
                    update.Parameters.Clear();
                }

                // When createIfNotExists is false, a missing pair stays missing and no error is
                // raised.
                if (rows < 1)
                {
                    if (createIfNotExists)
                    {
                        SqlCommand insert = new SqlCommand(sqlInsert, conn, trans);
                        foreach (SqlParameter p in param)
                        {
                            insert.Parameters.Add(p);
                        }
                        // An insert that affects no row is reported as a MetDacDbException.
                        if (insert.ExecuteNonQuery() < 1)
                        {
                            throw new MetDacDbException(
                                "Unexpected error: No job row updated or created.");
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the extra start time on the job object and writes it to the existing pair in its
        /// own transaction; if the pair has no row, none is created.
        /// </summary>
        public static void SetExtraStartTime(Job job, DateTime time)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        // The job object changes before the write, so it keeps the new time even
                        // if the update fails.
                        job.ExtraStartTime = time;
                        UpdateOrCreate(job, conn, trans, false);
                        // If this line is not reached, disposing the transaction rolls it back.
                        trans.Commit();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets all meter-jobs, jobs for handling meters having no schema attached.
        /// </summary>
        /// <returns>All meter-jobs, jobs for handling meters having no schema attached.</returns>
        public static List<Job> GetAllMeterJobs()
        {
            List<Job> jobs = new List<Job>();

            try
            {
                // Reads devices joined with their deviceSchema rows, skips erased devices and
                // keeps only those whose Manufacturer is NULL or 0, sorted by device name. The
                // inner join drops any device that has no deviceSchema row.
                string sqlGetJobs = @"
                SELECT 
                    [device].Id AS DeviceId,
                    SchemaId,
                    [device].[Name],
                    SerNumber,
                    MeasPlace,
                    Medium,
                    ComPort,
                    PhoneNumber,
                    Speed,
                    IpNumber,
                    PortNumber,
                    SynchronizeTime as SynchTimeLoc,
                    Protocol,
                    ExtraStartDate,
                    EarliestEndPoint,
                    StoreSuccess,
                    GiveUp
                FROM
                    device 
                        INNER JOIN 
                    deviceSchema 
                            ON device.id  = deviceSchema.deviceid
                WHERE device.erased = 'false'
                AND (Manufacturer IS NULL OR Manufacturer = 0)
                ORDER BY [device].[Name]
                
";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sqlGetJobs, conn);
                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());

                    try
                    {
                        while (reader.Read())
                        {
                            // With emptySchema true, a SchemaId of 0 gives a job with no Schema,
                            // and any other id builds new Schema(schemaId) instead of reading the
                            // cache, so the schema loading in GetJobs is not needed first.
                            Job job = ReadMeterJobRow(reader, true);

                            if (job != null)
                            {
                                jobs.Add(job);
                            }
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return jobs;

        }

        /// <summary>
        /// Builds one schema-less meter job from a device row; the device fields are set through
        /// j.Device, whereas ReadJobRow fills a MeterInfoModel instead.
        /// </summary>
        private static Job ReadMeterJobRow(CalrevelSqlDataReader reader, bool emptySchema)
        {
            try
            {
                Job j = new Job();
                int schemaId = reader.GetInt32("SchemaId");

                // Use the schema if needed.
                if (!emptySchema)
                {
                    // Creates a Schema (containing all data and statistics options for the Schema)
                    try
                    {
                        j.Schema = new Schema(Schema.AllLoadedSchemas[schemaId]);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Schema with id " + schemaId.ToString() + " not recognised", e);
                    }
                }
                else // Meter job, no schema
                {
                    if (schemaId == 0)
                    {
                        j.Schema = null;
                    }
                    else
                    {
                        // Would it ever get here?
                        j.Schema = new Schema(schemaId);
                    }
                }

                // Creates a LocationNode with a MeterWithData (with a device that has the most recent meter-data).
                j.Location = new LocationNode(-1L);
                // The location is a placeholder with id -1L, and its one history entry has a fixed
                // install date; the entry is added before j.Device is used below.
                j.Location.MeterHistory.Add(new LocationMeterInfo(new MeterWithData(new Device(reader.GetInt32("DeviceId"))), new DateTime(2000, 1, 1), j.Location));

                j.Device.Name = reader.GetString("Name");
                j.Device.SerialNumber = reader.GetString("SerNumber");
                j.Device.Place = reader.GetString("MeasPlace");
                j.Device.ConnectionType = reader.GetString("Medium").ToUpper();
                j.Device.ComPort = reader.GetString("ComPort");
                j.Device.PhoneNumber = reader.GetString("PhoneNumber");
                j.Device.Speed = reader.GetString("Speed");

                j.Device.IpAddress = reader.GetString("IpNumber");
                // Here the port stays an integer, unlike the text port that ReadJobRow stores in
                // MeterInfoModel.
                j.Device.IpPort = reader.GetInt32("PortNumber");
                // Uses the same SynchTimeLoc alias as the job query, but here the value is
                // selected from the device and deviceSchema join rather than from LocationNode.
                j.Location.SynchronizeTime = reader.GetBoolean("SynchTimeLoc");
                j.Device.Protocol = (MeterInfoModel.ProtocolType)reader.GetInt32("Protocol");

                // These four times come from the joined device and deviceSchema row rather than
                // from locationSchema.
                j.ExtraStartTime = reader.GetDateTime("ExtraStartDate");
                j.EarliestEndPoint = reader.GetDateTime("EarliestEndPoint");
                j.StoreSuccessTime = reader.GetDateTime("StoreSuccess");
                j.GiveUpTime = reader.GetDateTime("GiveUp");

                return j;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
