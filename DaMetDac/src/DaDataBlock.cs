/*
 * Inserts one channel's block of evenly sampled values as a single dataBlock row, using the
 * caller's connection and transaction, and returns the new row's identity. The shorter overload
 * stores single precision. The values are packed into one binary Data column by
 * MetDacDbConnection.ValuesToBinary. The same precision flag is also stored in DoublePrecision, so
 * a reader can tell how wide each packed value is.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DaMetDac
{
    public static class DaDataBlock
    {
        public static int Create(ZalraNo.Model.Event.ChannelDataModel block, int devId, string chCode, SqlConnection conn, SqlTransaction trans)
        {
            // Forwards with doublePrecision false, so the values are packed at single precision.
            return Create(block, devId, chCode, false, conn, trans);
        }

        public static int Create(ZalraNo.Model.Event.ChannelDataModel block, int devId, string chCode, bool doublePrecision, SqlConnection conn, SqlTransaction trans)
        {
            // Create List to hold the parameters
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Fix parameters
            parameters.Add(new SqlParameter("@ChCode", chCode));
            parameters.Add(new SqlParameter("@DeviceId", devId));
            parameters.Add(new SqlParameter("@StartTime", block.StartTime));
            parameters.Add(new SqlParameter("@SampleRateSeconds", block.SampleRate));
            parameters.Add(new SqlParameter("@NoOfVals", block.Values.Count));
            parameters.Add(new SqlParameter("@DoublePrecision", doublePrecision));
            parameters.Add(new SqlParameter("@Data", MetDacDbConnection.ValuesToBinary(block.Values, doublePrecision)));
              
            string query = @"
                INSERT dataBlock
                    ( ChCode, DeviceId, StartTime, SampleRateSeconds, NoOfVals, DoublePrecision, Data)
                VALUES
                    ( @ChCode, @DeviceId, @StartTime, @SampleRateSeconds, @NoOfVals, @DoublePrecision, @Data)
";

            try
            {
                SqlCommand cmd = new SqlCommand(query, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                // ExecuteNonQuery returns the number of rows affected; anything under 1 means no
                // row was written, and that is turned into a MetDacDbException.
                if (cmd.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No device row created.");
                }
                // The identity is read on the same connection and transaction as the insert, so it
                // refers to this row; it is then narrowed to int.
                int blockId = (int)MetDacDbConnection.GetLatestIdentity(conn, trans);
                // Return new id
                return blockId;
            }
            catch (Exception)
            {
                throw;
            }            
        }
    }
}
