/*
 * Reads and writes the application settings in the Parameters table, mapping its columns to and
 * from a Parameters object. Get takes the first row returned and converts it through
 * ReadParameterRow, which also clamps negative day counts. Set writes every field back with one
 * UPDATE that has no WHERE clause and treats a zero row count as an error. Both methods open and
 * dispose their own connection per call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZalraNo.DB;
using DomainEntities;

namespace DaMetDac
{
    public static class DaParameter
    {

        /// <summary>
        /// Returns null when the table has no rows; exceptions from the connection or from reading
        /// reach the caller unchanged.
        /// </summary>
        public static Parameters Get()
        {
            try
            {
                using (SqlConnection connection = MetDacDbConnection.GetConnection())
                {
                    // SELECT * with no ORDER BY; only the first row returned is used, so with
                    // several rows the server's order decides which one is picked.
                    SqlCommand cmnd = new SqlCommand(
                        "SELECT * FROM [Parameters]", connection);
                    CalrevelSqlDataReader r = new CalrevelSqlDataReader(cmnd.ExecuteReader());
                    try
                    {
                        if (r.HasRows)
                        {
                            if (r.Read())
                            {
                                // Returning from inside the try still runs the finally, closing
                                // the reader, and the using then disposes the connection.
                                return ReadParameterRow(r);
                            }
                        }
                    }
                    finally
                    {
                        r.Close();
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
            // Reached only when the table had no row to read.
            return null;
        }

        public static void Set(Parameters p)
        {
            // Each SqlParameter takes its database type from the runtime type of the property
            // value it is given.
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@MetdacTcpIpAddress", p.MetdacTcpIpAddress));
            parameters.Add(new SqlParameter("@MetDacTcpIpPort", p.MetDacTcpIpPort));
            parameters.Add(new SqlParameter("@MetDacUdpAddress", p.MetDacUdpAddress));
            parameters.Add(new SqlParameter("@MetDacUdpPort", p.MetDacUdpPort));

            parameters.Add(new SqlParameter("@IgnoreList", p.IgnoreList));
            parameters.Add(new SqlParameter("@LogAndDownloadPath", p.LogAndDownloadPath));
            parameters.Add(new SqlParameter("@LogVerbosity", p.LogVerbosity));

            parameters.Add(new SqlParameter("@MaxNoOfProcessThreads", p.MaxNoOfProcessThreads));
            parameters.Add(new SqlParameter("@NoOfConnectionAttempts", p.NoOfConnectionAttempts));
            parameters.Add(new SqlParameter("@SleepTimeBetweenGettingJobs", p.SleepTimeBetweenGettingJobs));
            parameters.Add(new SqlParameter("@SleepTimeOnFailedConnection", p.SleepTimeOnFailedConnection));

            // The properties NoOfDaysBeforeArchiving and NoOfDaysBeforeDeletingDownloads map to
            // the shorter column names DaysBeforeArchive and DaysBeforeDeleteDownloads, both here
            // and in ReadParameterRow.
            parameters.Add(new SqlParameter("@DaysBeforeArchive", p.NoOfDaysBeforeArchiving));
            parameters.Add(new SqlParameter("@DaysBeforeDeleteDownloads", p.NoOfDaysBeforeDeletingDownloads));


            // Without a WHERE clause, every row in Parameters is set to the same values.
            string sql =
                @"
                UPDATE [Parameters] SET
                    MetdacTcpIpAddress = @MetdacTcpIpAddress,
                    MetDacTcpIpPort = @MetDacTcpIpPort,
                    MetDacUdpAddress = @MetDacUdpAddress,
                    MetDacUdpPort = @MetDacUdpPort,

                    IgnoreList = @IgnoreList,
                    LogAndDownloadPath = @LogAndDownloadPath,
                    LogVerbosity = @LogVerbosity,

                    MaxNoOfProcessThreads = @MaxNoOfProcessThreads,
                    NoOfConnectionAttempts = @NoOfConnectionAttempts,
                    SleepTimeBetweenGettingJobs = @SleepTimeBetweenGettingJobs,
                    SleepTimeOnFailedConnection = @SleepTimeOnFailedConnection, 

                    DaysBeforeArchive = @DaysBeforeArchive,
                    DaysBeforeDeleteDownloads = @DaysBeforeDeleteDownloads
";

            try
            {
                using (SqlConnection connection = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmnd = new SqlCommand(sql, connection);
                    foreach (SqlParameter param in parameters)
                    {
                        cmnd.Parameters.Add(param);
                    }
                    // Zero rows affected means the table is empty; Set never inserts, so a row
                    // must already exist for it to succeed.
                    if (cmnd.ExecuteNonQuery() < 1)
                    {
                        throw new MetDacDbException("Unexpected error. No parameter updated.");
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The caller must already have called Read, so the reader sits on the row being converted.
        /// </summary>
        private static Parameters ReadParameterRow(CalrevelSqlDataReader reader)
        {
            try
            {
                Parameters p = new Parameters();
                // Columns are read by name, so the order of these reads does not need to match the
                // table or the UPDATE in Set.
                p.MetdacTcpIpAddress = reader.GetString("MetdacTcpIpAddress");
                p.MetDacTcpIpPort = reader.GetInt32("MetDacTcpIpPort");
                p.MetDacUdpAddress = reader.GetString("MetDacUdpAddress");
                p.MetDacUdpPort = reader.GetInt32("MetDacUdpPort");

                p.IgnoreList = reader.GetString("IgnoreList");
                p.LogAndDownloadPath = reader.GetString("LogAndDownloadPath");

                p.MaxNoOfProcessThreads = reader.GetInt32("MaxNoOfProcessThreads");
                p.NoOfConnectionAttempts = reader.GetInt32("NoOfConnectionAttempts");
                p.SleepTimeBetweenGettingJobs = reader.GetInt32("SleepTimeBetweenGettingJobs");
                p.SleepTimeOnFailedConnection = reader.GetInt32("SleepTimeOnFailedConnection");
                p.LogVerbosity = reader.GetInt32("LogVerbosity");

                p.NoOfDaysBeforeArchiving = reader.GetInt32("DaysBeforeArchive");
                p.NoOfDaysBeforeDeletingDownloads = reader.GetInt32("DaysBeforeDeleteDownloads");

                // Negative day counts are raised to 0 in the returned object only, so a stored
                // DaysBeforeDeleteDownloads of -3 yields 0 while the table row keeps -3.
                if (p.NoOfDaysBeforeDeletingDownloads < 0)
                {
                    p.NoOfDaysBeforeDeletingDownloads = 0;
                }
                if (p.NoOfDaysBeforeArchiving < 0)
                {
                    p.NoOfDaysBeforeArchiving = 0;
                }

                return p;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
