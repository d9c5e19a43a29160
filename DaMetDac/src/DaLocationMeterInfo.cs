/*
 * Reads and writes rows of the LocationDevice table, where each row ties a location to a device
 * installed at a given time and carries a comment. Every method runs on a connection and
 * transaction supplied by the caller, so the caller decides when changes are committed or rolled
 * back and owns the connection's lifetime. Single rows are found by the pair of location id and
 * install time, and the whole-location and whole-table deletes drop that filter. Reads go through
 * ReadMeterHistory, which maps one positioned reader row into a DbLocMeterInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using DaMetDac.DbObjects;
using ZalraNo.DB;

namespace DaMetDac
{
    /// <summary>
    /// Holds no state; each method builds its own command and parameter list, so calls share
    /// nothing here beyond the connection and transaction the caller passes in.
    /// </summary>
    public static class DaLocationMeterInfo
    {
        // Delete

        internal static void Delete(Int64 locId, DateTime installTime, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // Location id and install time together pick the row. If no row matches, the
                // command affects zero rows and the method returns without error, because the
                // affected count is not checked.
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@LocationId", locId));
                parameters.Add(new SqlParameter("@DeviceInstallTime", installTime));

                string sql = @"
                        DELETE FROM 
                            LocationDevice
                        WHERE 
                            LocationId = @LocationId
                        AND
                            DeviceInstallTime = @DeviceInstallTime
        ";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // A bare throw rethrows the original exception with its stack trace, so the caller
                // sees the SQL error exactly as raised and still holds its transaction.
                throw;
            }
        }

        /// <summary>
        /// Removes every device row for the location whatever its install time; for a location with
        /// no rows this affects nothing and returns normally.
        /// </summary>
        public static void DeleteAllForNode(Int64 locId, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@LocationId", locId));

                string sql = @"
                        DELETE FROM 
                            LocationDevice
                        WHERE 
                            LocationId = @LocationId
        ";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Empties the whole LocationDevice table within the caller's transaction; the parameter
        /// list stays empty, so the loop below adds nothing to the command.
        /// </summary>
        public static void DeleteAll(SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();

                string sql = @"
                        DELETE FROM 
                            LocationDevice
        ";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        // Update comment
        internal static void UpdateComment(Int64 locId, DateTime installTime, string comment, SqlConnection conn, SqlTransaction trans)
        {
            // Only the Comment column changes; location id and install time are used to find the
            // row and are never rewritten here.
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@LocationId", locId));
                parameters.Add(new SqlParameter("@DeviceInstallTime", installTime));
                parameters.Add(new SqlParameter("@Comment", comment));

                string sql = @"
                        UPDATE LocationDevice
                        SET
                            Comment = @Comment
                        WHERE 
                            LocationId = @LocationId
                        AND
                            DeviceInstallTime = @DeviceInstallTime
        ";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        // Create
        public static void Create(DbLocMeterInfo dlmi, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@LocationId", dlmi.LocationId));
                // DeviceId and Comment pass through the MetDacDbConnection helpers before binding,
                // while LocationId and DeviceInstallTime are bound as they are.
                parameters.Add(new SqlParameter("@DeviceId", MetDacDbConnection.GetIntOrDBNull(dlmi.DeviceId)));
                parameters.Add(new SqlParameter("@DeviceInstallTime", dlmi.DeviceInstallTime));
                parameters.Add(new SqlParameter("@Comment", MetDacDbConnection.GetStringOrDbNull(dlmi.Comment)));

                string sql = @"
                        INSERT LocationDevice
                            (LocationId, DeviceId, DeviceInstallTime, Comment)
                        VALUES
                            (@LocationId, @DeviceId, @DeviceInstallTime, @Comment)
        ";

                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns all rows for one location in ascending install-time order, so the first element
        /// is the earliest install; a location with no rows yields an empty list, not null.
        /// </summary>
        internal static List<DbLocMeterInfo> GetAllForNode(Int64 locId, SqlConnection conn, SqlTransaction trans)
        {
            List<DbLocMeterInfo> meters = new List<DbLocMeterInfo>();
            try
            {
                // The parameter is named @NodeId but is compared with the LocationId column; its
                // name only has to match the one used in the SQL text.
                SqlParameter p = new SqlParameter("@NodeId", locId);
                string sql = @"
                SELECT
                    LocationId,
                    DeviceInstallTime,
                    DeviceId,
                    Comment
                FROM
                    LocationDevice 
                WHERE
                    LocationId = @NodeId
                ORDER BY
                    DeviceInstallTime
";
                SqlCommand command = new SqlCommand(sql, conn, trans);
                command.Parameters.Add(p);
                CalrevelSqlDataReader reader = new CalrevelSqlDataReader(command.ExecuteReader());
                try
                {
                    while (reader.Read())
                    {
                        meters.Add(ReadMeterHistory(reader));
                    }
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Closing in finally releases the reader even when a row fails to map. Without
                    // multiple active result sets, an open reader would block the caller's next
                    // command on the same connection.
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return meters;
        }

        /// <summary>
        /// Maps the row the reader is currently on, by column name; the caller must already have
        /// called Read and got true. A failing column read is rethrown unchanged and the partly
        /// filled object is dropped.
        /// </summary>
        private static DbLocMeterInfo ReadMeterHistory(CalrevelSqlDataReader r)
        {
            DbLocMeterInfo dlmi = new DbLocMeterInfo();

            try
            {
                dlmi.LocationId = r.GetInt64("LocationId");
                dlmi.DeviceInstallTime = r.GetDateTime("DeviceInstallTime");
                dlmi.DeviceId = r.GetInt32("DeviceId");
                dlmi.Comment = r.GetString("Comment");
            }
            catch
            {
                throw;
            }

            return dlmi;
        }
    }


}
