/*
 * Loads mactor readings from the mactorFloats and mactorInts tables into the MactorData held by
 * each MeterWithData. GetMactorData reads one device's floats and then its ints over an inclusive
 * time range, adding each row through the per-row readers. It marks the meter loaded only after
 * both reads finish. GetMactorEmptyParameters instead registers only the parameter names found for
 * every device in the range, with no values. MactorTablesExist queries once whether the
 * mactorFloats table is present and keeps the answer in a static field for later calls.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ZalraNo.DB;
using ZalraNo.Model;
using DomainEntities;
using System.Security.AccessControl;

namespace DaMetDac
{
    public static class DaMactor
    {
        // Cache for table existence, null indicates that it has not been queried.
        private static Nullable<bool> mactorTablesExist;

        // Gets the data from the mactor tables.
        public static MactorData GetMactorData(DateTime from, DateTime to, ref MeterWithData mwd)
        {
            // Any failure in either query, including a row that fails to read, is rethrown wrapped
            // with the meter's serial number, and SetMactorDataLoaded is then not reached.
            try
            {
                // Rows are added to md, which starts as the meter's current MactorExportData
                // rather than a new instance.
                MactorData md = mwd.MactorExportData;

                SqlParameter pFrom = new SqlParameter("@Start", SqlDbType.DateTime);
                pFrom.Value = from;

                SqlParameter pTo = new SqlParameter("@Stop", SqlDbType.DateTime);
                pTo.Value = to;

                SqlParameter pDevId = new SqlParameter("@Devid", mwd.DeviceId);

                string sqlF = @"
                SELECT 
                    time, parameter, value
                FROM
                    mactorFloats
                WHERE
                    time >= @Start
                    AND
                    time <= @Stop
                    AND
                    devId = @Devid
";

                string sqlInt = @"
                SELECT 
                    time, parameter, value
                FROM
                    mactorInts
                WHERE
                    time >= @Start
                    AND
                    time <= @Stop
                    AND
                    devId = @Devid
";
                // Floats

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // The connection from GetConnection is used without calling Open, so it must
                    // come back already open.
                    SqlCommand selectCommand = new SqlCommand(sqlF, conn);
                    selectCommand.Parameters.Add(pFrom);
                    selectCommand.Parameters.Add(pTo);
                    selectCommand.Parameters.Add(pDevId);
                    CalrevelSqlDataReader r = new CalrevelSqlDataReader(selectCommand.ExecuteReader());
                    try
                    {
                        // Each row is one parameter reading at one time; with no ORDER BY, rows
                        // arrive in whatever order the server returns them.
                        while (r.Read())
                        {
                            ReadMactorFloatRow(r, ref md);
                        }
                    }
                    catch { throw; }
                    finally
                    {
                        r.Close();
                    }
                    // A SqlParameter can belong to only one command's parameter collection at a
                    // time. Clearing here frees pFrom, pTo and pDevId so they can be added to the
                    // ints command below; without it, that Add throws.
                    selectCommand.Parameters.Clear();
                }

                // Ints
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand selectCommand = new SqlCommand(sqlInt, conn);
                    selectCommand.Parameters.Add(pFrom);
                    selectCommand.Parameters.Add(pTo);
                    selectCommand.Parameters.Add(pDevId);
                    CalrevelSqlDataReader r = new CalrevelSqlDataReader(selectCommand.ExecuteReader());
                    try
                    {
                        while (r.Read())
                        {
                            ReadMactorIntRow(r, ref md);
                        }
                    }
                    catch { throw; }
                    finally
                    {
                        r.Close();
                    }
                }
                // Reached only when both the float read and the int read completed.
                mwd.SetMactorDataLoaded();

                return md;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to get Mactor data for meter " + mwd.Meter.SerialNumber, ex);
            }
        }

        private static void ReadMactorFloatRow(CalrevelSqlDataReader r, ref MactorData md)
        {
            try
            {
                // Columns are read by name, so both mactor tables must expose time, parameter and
                // value columns.
                string p = r.GetString("parameter");
                DateTime d = r.GetDateTime("time");
                double v = r.GetDouble("value");
                md.Add(p, d, v);
            }
            catch
            {
                throw;
            }
        }
        private static void ReadMactorIntRow(CalrevelSqlDataReader r, ref MactorData md)
        {
            try
            {
                string p = r.GetString("parameter");
                DateTime d = r.GetDateTime("time");
                // The value is read as int here and as double in ReadMactorFloatRow, so the two
                // readers call different MactorData.Add overloads.
                int v = r.GetInt32("value");
                md.Add(p, d, v);
            }
            catch
            {
                throw;
            }
        }


        // Gets parameter lists from mactor export strings. Insert the parameter names in the 
        // strings with no data. No data is added.
        public static void GetMactorEmptyParameters(MwdList mwds, DateTime from, DateTime to)
        {
            MactorData md = new MactorData();
            try
            {
                SqlParameter pFrom = new SqlParameter("@Start", SqlDbType.DateTime);
                pFrom.Value = from;
                SqlParameter pTo = new SqlParameter("@Stop", SqlDbType.DateTime);
                pTo.Value = to;

                // Unlike GetMactorData, there is no devId filter: DISTINCT returns one row per
                // device and parameter pair that has any reading in the range, across all devices.
                string sqlF = @"
                SELECT DISTINCT
                    devId, parameter
                FROM
                    mactorFloats
                WHERE
                    time >= @Start
                    AND
                    time <= @Stop
                    
";
                string sqlInt = @"
                SELECT DISTINCT
                    devId, parameter
                FROM
                    mactorInts
                WHERE
                    time >= @Start
                    AND
                    time <= @Stop
";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand selectCommand = new SqlCommand(sqlF, conn);
                    selectCommand.Parameters.Add(pFrom);
                    selectCommand.Parameters.Add(pTo);
                    CalrevelSqlDataReader r = new CalrevelSqlDataReader(selectCommand.ExecuteReader());
                    try
                    {
                        while (r.Read())
                        {
                            ReadParameterRow(r, ref mwds);
                        }
                    }
                    catch { throw; }
                    finally
                    {
                        r.Close();
                    }
                    // Clearing detaches pFrom and pTo so they can join the ints command below, as
                    // in GetMactorData.
                    selectCommand.Parameters.Clear();
                }
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand selectCommand = new SqlCommand(sqlInt, conn);
                    selectCommand.Parameters.Add(pFrom);
                    selectCommand.Parameters.Add(pTo);
                    CalrevelSqlDataReader r = new CalrevelSqlDataReader(selectCommand.ExecuteReader());
                    try
                    {
                        while (r.Read())
                        {
                            ReadParameterRow(r, ref mwds);
                        }
                    }
                    catch { throw; }
                    finally
                    {
                        r.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from either query or from ReadParameterRow is wrapped in one
                // exception with this message.
                throw new Exception("Failed to get Mactor data empty parameters", ex);
            }
        }

        // Get one parameter row and set it in the mactor class
        private static void ReadParameterRow(CalrevelSqlDataReader r, ref MwdList mwds)
        {
            try
            {
                int deviceId = r.GetInt32("devId");
                string p = r.GetString("parameter");
                // A devId with no matching meter in mwds is skipped, so only meters in the list
                // receive parameter names.
                MeterWithData mwd = mwds.GetByDeviceId(deviceId);
                if (mwd != null)
                {
                    // Trick to get the parameter column in the mactor file. (With no data)
                    mwd.MactorExportData.Add(p);
                }
            }
            catch
            {
                throw;
            }
        }
        public static bool MactorTablesExist()
        {
            // The first answer is reused for every later call in the process, including a false
            // stored after an error, so a later change to the database is not seen.
            if (mactorTablesExist != null)
            { return (bool)mactorTablesExist; }
            // Any exception, such as a failed connection, is recorded as false rather than passed
            // to the caller.
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // Only mactorFloats is checked, as a user table (type U) in the dbo schema;
                    // mactorInts is not checked.
                    string sql = "SELECT 1 FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[mactorFloats]') AND type in (N'U')";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    // One row back means the table exists; an empty result means it does not.
                    if (cmd.ExecuteReader().Read())
                    { mactorTablesExist = true; }
                    else
                    { mactorTablesExist = false; }
                }
            }
            catch
            { mactorTablesExist = false; }
            return (bool)mactorTablesExist;
        }


    }

}
