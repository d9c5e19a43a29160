/*
 * Records, flags and reads meter error events in the errorLog table. LogError inserts one row per
 * error and then writes a log entry; StoreGiveUp later marks the newest row for a device and
 * schema pair as given up; GetErrorLogs reads a device's rows in a time window and turns each one
 * into an ErrorLog through ReadErrorLogRow. Each method opens its own connection from
 * MetDacDbConnection, so SetServer must have been called first. Every exception is rethrown
 * unchanged to the caller.
 */
using System;
using System.Collections.Generic;
using DomainEntities;
using System.Data.SqlClient;
using ZalraNo;
using ZalraNo.DB;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using CommonMetDac;

namespace DaMetDac
{
    public static class DaErrorLog
    {
        /// <summary>
        /// Only the device id is taken from meter for the row; meter itself is passed on to the log
        /// entry. The giveUp column is not written here, so a new row holds the table's default for
        /// it until StoreGiveUp changes it.
        /// </summary>
        public static void LogError(MeterWithData meter, int schemaId, DateTime time, ErrorLog.ErrorType errorType)
        {
            try
            {
                SqlParameter deviceParam = new SqlParameter("@DeviceId", meter.DeviceId);
                SqlParameter schemaParam = new SqlParameter("@SchemaId", schemaId);
                SqlParameter timeParam = new SqlParameter("@Time", time);
                // The enum is stored as its integer value, which ReadErrorLogRow casts back.
                SqlParameter errorParam = new SqlParameter("@ErrorType", (int)errorType);

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand comm = new SqlCommand(@"
                        INSERT 
                            errorLog (deviceId, schemaId, time, errorType)
                        VALUES
                            (@DeviceId, @SchemaId, @Time, @ErrorType)", conn);
                    comm.Parameters.Add(deviceParam);
                    comm.Parameters.Add(schemaParam);
                    comm.Parameters.Add(timeParam);
                    comm.Parameters.Add(errorParam);

                    comm.ExecuteNonQuery();

                    // This runs only after ExecuteNonQuery returns, so a failed insert leaves no
                    // log entry.
                    Logger.Write(Utilities.MakeLogEntry("Error logged in db, type " + ((int)errorType).ToString(), 2, meter));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Picks the row whose time equals the largest time for this device and schema; if several
        /// rows share that time, all of them are set. If no row exists, nothing changes and no
        /// error is raised.
        /// </summary>
        public static void StoreGiveUp(Job job)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand comm = new SqlCommand(@"
                        UPDATE 
                            errorLog
                        SET
                            giveUp = 'True'
                        WHERE
                            deviceId = @DeviceId 
                        AND 
                            schemaId = @SchemaId
                        AND
                            time = 
                                    (SELECT 
                                        MAX(time) 
                                    FROM 
                                        errorLog 
                                    WHERE
                                        deviceId = @DeviceId 
                                    AND 
                                        schemaId = @SchemaId)

", conn);
    
                    // The device comes from the meter currently at the job's location, so it has
                    // to be the meter LogError was called with for the newest row to match.
                    comm.Parameters.Add(new SqlParameter("@DeviceId", job.Location.CurrentMeter.DeviceId));
                    comm.Parameters.Add(new SqlParameter("@SchemaId", job.Schema.Id));

                    comm.ExecuteNonQuery();
                }                
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Both bounds are inclusive. Rows come back ordered by time, newest first.
        /// </summary>
        public static List<ErrorLog> GetErrorLogs(int deviceId, DateTime from, DateTime to, List<ErrorLog.ErrorType> excludedErrors)
        {    
            List<ErrorLog> result = new List<ErrorLog>();
            try
            {

                SqlParameter deviceParam = new SqlParameter("@DeviceId", deviceId);
                SqlParameter fromParam = new SqlParameter("@From", from);
                SqlParameter toParam = new SqlParameter("@To", to);
                string excludedErrorsString = string.Empty;
                
                // Each excluded type becomes its own integer literal condition, e.g. types 3 and 5
                // give " and errorType <> 3  and errorType <> 5 ". An empty list adds nothing, so
                // every type is returned. Only the integers from the enum cast are put into the
                // query text; the other values go in as parameters.
                foreach (ErrorLog.ErrorType errorType in excludedErrors)
	            {
		            excludedErrorsString += string.Format(" and errorType <> {0} ", (int) errorType);
	            }

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand comm = new SqlCommand(string.Format(@"
                        select  
                            deviceId, schemaId, [time], errorType, giveUp
                        from
                            errorLog
                        where
                            deviceId = @DeviceId
                        and time >= @From
                        and time <= @To
                        {0}
                        order by
                            [time] desc", excludedErrorsString), conn);
                    comm.Parameters.Add(deviceParam);
                    comm.Parameters.Add(fromParam);
                    comm.Parameters.Add(toParam);

                    using (CalrevelSqlDataReader reader = new CalrevelSqlDataReader(comm.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            ErrorLog errorLog = ReadErrorLogRow(reader);
                            result.Add(errorLog);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// deviceId is selected by the query but not copied into the ErrorLog. The stored integer
        /// is cast to the enum without a range check, so a value outside the enum still yields an
        /// ErrorLog.
        /// </summary>
        private static ErrorLog ReadErrorLogRow(CalrevelSqlDataReader reader)
        {
            try
            {
                ErrorLog error = new ErrorLog();

                error.TypeOfError = (ErrorLog.ErrorType)reader.GetInt32("errorType");
                error.SchemaId = reader.GetInt32("schemaId");
                error.Time = reader.GetDateTime("time");
                error.GivingUp = reader.GetBoolean("giveUp");


                return error;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
    }

}
