/*
 * Loads and saves settings kept per MetEx type: one MetExSettings row per type, plus lists of
 * linked devices (MetExDevice) and locations (MetExLocation), each with a next start point and
 * info text. Get reads every settings row, and for each one ReadMetExRow fills its meter and
 * location lists through GetMeterInfo and GetLocationInfo. Those open their own connections
 * because the outer reader still holds the first one. Update writes one type back inside a single
 * transaction: it rewrites the settings row, then replaces both linked lists by
 * delete-then-insert, and commits only after every insert succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using ZalraNo.DB;
using DomainEntities;

namespace DaMetDac
{
    /// <summary>
    /// Holds no state; the integer value of the MetEx type is the key that ties a settings row to
    /// its device and location rows in every query here.
    /// </summary>
    public static class DaMetEx
    {
        /// <summary>
        /// Returns one settings object per MetExSettings row, each with its meters and locations
        /// already loaded; an empty table gives an empty list. Each row costs two more connections
        /// plus one lookup for every linked device or location.
        /// </summary>
        public static MetExSettingsList Get()
        {
            MetExSettingsList list = new MetExSettingsList();

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand("SELECT * FROM [MetExSettings]", conn);
                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        while (reader.Read())
                        {
                            list.Add(ReadMetExRow(reader));
                        }
                    }
                    finally
                    {
                        // The reader is closed before the using block disposes the connection,
                        // whether or not a row fails to load.
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
            return list;
        }

        private static MetExSettings ReadMetExRow(CalrevelSqlDataReader reader)
        {
            MetExSettings mx = new MetExSettings();
            try
            {
                // The stored integer is cast straight to MetExSettings.MetExType, and further down
                // the IntervalMinutes column fills WaitTimeInMinutes. The meter and location lists
                // are loaded only after all the scalar columns are read.
                mx.Type = (MetExSettings.MetExType)reader.GetInt32("Type");
                mx.Enabled = reader.GetBoolean("Enabled");
                mx.InputPath = reader.GetString("InputPath");
                mx.OutputPath = reader.GetString("OutputPath");
                mx.StartTime = reader.GetDateTime("StartTime");
                mx.WaitTimeInMinutes = reader.GetInt32("IntervalMinutes");
                mx.Slask = reader.GetString("Slask");

                // read associated meter info
                GetMeterInfo(mx);

                // read associated location info
                GetLocationInfo(mx);
            }
            catch
            {
                throw;
            }
            return mx;
        }

        /// <summary>
        /// Saves one type's settings and fully replaces its device and location lists. Type selects
        /// the row and is not itself rewritten; if no settings row has that type, the UPDATE
        /// touches nothing, but the linked lists are still deleted and recreated.
        /// </summary>
        public static void Update(MetExSettings mx)
        {
            List<SqlParameter> p = new List<SqlParameter>();

            p.Add(new SqlParameter("@Type", (Int32)mx.Type));
            p.Add(new SqlParameter("@Enabled", mx.Enabled));
            p.Add(new SqlParameter("@InputPath", mx.InputPath));
            p.Add(new SqlParameter("@OutputPath", mx.OutputPath));
            p.Add(new SqlParameter("@StartTime", mx.StartTime));
            p.Add(new SqlParameter("@IntervalMinutes", mx.WaitTimeInMinutes));
            p.Add(new SqlParameter("@Slask", mx.Slask));

            string sql = @"
                UPDATE [MetExSettings] SET
                    Enabled = @Enabled,
                    InputPath = @InputPath, 
                    OutputPath = @OutputPath, 
                    StartTime = @StartTime, 
                    IntervalMinutes = @IntervalMinutes,
                    Slask = @Slask
                WHERE
                    Type = @Type
";
            string deviceSql = @"
                DELETE FROM [MetExDevice] 
                WHERE MetExType = @Type
";
            string locationSql = @"
                DELETE FROM [MetExLocation]
                WHERE MetExType = @Type
";
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // All five steps share this transaction. If any step throws, the using block
                    // disposes the transaction without Commit, which rolls it back, so the
                    // settings and both lists change together or not at all.
                    using (SqlTransaction trans = conn.BeginTransaction())
                    {
                        SqlCommand cmd = new SqlCommand(sql, conn, trans);
                        foreach (SqlParameter sp in p)
                        {
                            cmd.Parameters.Add(sp);
                        }
                        cmd.ExecuteNonQuery();

                        // delete all MetEx meters associated with this MetEx type
                        SqlCommand dev = new SqlCommand(deviceSql, conn, trans);
                        // A fresh @Type parameter is built for each delete because a SqlParameter
                        // already held by one command's parameter collection cannot be added to
                        // another.
                        dev.Parameters.Add(new SqlParameter("@Type", (Int32)mx.Type));
                        dev.ExecuteNonQuery();

                        // Create a whole new set of associated MetEx meters
                        // including their next start point
                        foreach (MetExMeterInfo mi in mx.Meters)
                        {
                            // Each current meter is inserted with its NextStartPoint and Info, so
                            // whatever the caller holds in mx.Meters becomes the full stored list;
                            // an empty list leaves the type with no devices.
                            CreateMeterInfo(mi, mx, conn, trans);
                        }

                        // delete all MetEx locations associated with this MetEx type
                        SqlCommand loc = new SqlCommand(locationSql, conn, trans);
                        loc.Parameters.Add(new SqlParameter("@Type", (Int32)mx.Type));
                        loc.ExecuteNonQuery();

                        // Create a whole new set of associated MetEx locations
                        // including their next start point
                        foreach (MetExLocInfo mi in mx.Locations)
                        {
                            // Same replacement as for meters: mx.Locations becomes the complete
                            // stored location list for this type.
                            CreateLocationInfo(mi, mx, conn, trans);
                        }

                        trans.Commit();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        // This function reads all the MetEx meter info for the given MetEx type, as
        // specified by the mx input parameter.
        private static void GetMeterInfo(MetExSettings mx)
        {
            try
            {
                // The value is the integer form of mx.Type, matching how Update and the create
                // methods store MetExType.
                SqlParameter sqlType = new SqlParameter("@MetExType", (Int32)mx.Type);

                string sql = @"
                SELECT
                    DeviceId, NextStartPoint, Info
                FROM
                    MetExDevice
                WHERE
                    MetExType = @MetExType
";
                // A separate connection is used because the caller's reader on the settings query
                // is still open on its own connection while this runs.
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.Add(sqlType);
                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        while (reader.Read())
                        {
                            MetExMeterInfo info = ReadMeterInfoRow(reader);
                            // Rows whose device id does not resolve come back as null and are
                            // skipped, so mx.Meters can hold fewer entries than the table has rows
                            // for this type.
                            if (info != null)
                            {
                                mx.Meters.Add(info);
                            }
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns one MetExDevice row into a MetExMeterInfo by loading the full device through
        /// DaDevice.Get. It returns null when that lookup gives null, before NextStartPoint and
        /// Info are read.
        /// </summary>
        private static MetExMeterInfo ReadMeterInfoRow(CalrevelSqlDataReader reader)
        {
            MetExMeterInfo mep = new MetExMeterInfo();

            try
            {
                // read data for one MetEx meter that is in the database
                int id = reader.GetInt32("DeviceId");
                mep.Meter = DaDevice.Get(id);

                // sanity check
                if (mep.Meter == null)
                {
                    return null;
                }

                // read the MetEx information on this meter
                mep.NextStartPoint = reader.GetDateTime("NextStartPoint");
                mep.Info = reader.GetString("Info");
             }
            catch
            {
                throw;
            }

            return mep;
        }

        // This function reads all the MetEx location info for the given MetEx type, as
        // specified by the mx input parameter.
        private static void GetLocationInfo(MetExSettings mx)
        {
            try
            {
                SqlParameter sqlType = new SqlParameter("@MetExType", (Int32)mx.Type);

                string sql = @"
                SELECT
                    LocationId, NextStartPoint, Info
                FROM
                    MetExLocation
                WHERE
                    MetExType = @MetExType
";
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.Add(sqlType);

                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        while (reader.Read())
                        {
                            MetExLocInfo ml = ReadLocInfoRow(reader);
                            // As with meters, rows whose location lookup returns null are left out
                            // of mx.Locations.
                            if (ml != null)
                            {
                                mx.Locations.Add(ml);
                            }
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Mirrors ReadMeterInfoRow for locations: the Int64 LocationId is resolved through
        /// DaLocation.Get, and a null result makes this return null so the caller skips the row.
        /// </summary>
        private static MetExLocInfo ReadLocInfoRow(CalrevelSqlDataReader reader)
        {
            MetExLocInfo mep = new MetExLocInfo();

            try
            {
                // read data for one MetEx location that are in the database
                Int64 id = reader.GetInt64("LocationId");
                mep.Location = DaLocation.Get(id);

                // sanity check
                if (mep.Location == null)
                {
                    return null;
                }

                // read the MetEx information on this location
                mep.NextStartPoint = reader.GetDateTime("NextStartPoint");
                mep.Info = reader.GetString("Info");
            }
            catch
            {
                throw;
            }

            return mep;
        }

        // This function will create an entry for a MetExLoc for a given MetEx type.
        private static void CreateLocationInfo(
            MetExLocInfo mi, MetExSettings mx, SqlConnection conn, SqlTransaction trans)
        {
            try
            {

                List<SqlParameter> p = new List<SqlParameter>();
                // The location is stored by its DbId and tagged with the settings' type.
                // mi.Location must be non-null, since Update passes entries straight from
                // mx.Locations.
                p.Add(new SqlParameter("@LocationId", mi.Location.DbId));
                p.Add(new SqlParameter("@MetExType", (Int32)mx.Type));
                p.Add(new SqlParameter("@NextStartPoint", mi.NextStartPoint));
                p.Add(new SqlParameter("@Info", mi.Info));

                string sql = @"
                    INSERT MetExLocation (LocationId, MetExType, NextStartPoint, Info)
                    VALUES (@LocationId, @MetExType, @NextStartPoint, @Info)
";
                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter sp in p)
                {
                    cmd.Parameters.Add(sp);
                }
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

        // This function will create an entry for a MetExDevice for a given MetEx type.
        private static void CreateMeterInfo(
            MetExMeterInfo mi, MetExSettings mx, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                List<SqlParameter> p = new List<SqlParameter>();
                // Stores the device by its Id under the settings' type, so mi.Meter must be
                // non-null. This runs on Update's connection and transaction, so an insert error
                // here rolls back the whole save.
                p.Add(new SqlParameter("@DeviceId", mi.Meter.Id));
                p.Add(new SqlParameter("@MetExType", (Int32)mx.Type));
                p.Add(new SqlParameter("@NextStartPoint", mi.NextStartPoint));
                p.Add(new SqlParameter("@Info", mi.Info));

                string sql = @"
                    INSERT MetExDevice (DeviceId, MetExType, NextStartPoint, Info)
                    VALUES (@DeviceId, @MetExType, @NextStartPoint, @Info)
";
                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter sp in p)
                {
                    cmd.Parameters.Add(sp);
                }
                cmd.ExecuteNonQuery();
            }
            catch
            {
                throw;
            }
        }

    }
}
