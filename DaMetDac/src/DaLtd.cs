/*
 * Changes rows of recordedDataHeader through two static calls. Each call opens its own connection
 * from MetDacDbConnection and runs one parameterized statement. DeleteData removes headers whose
 * dateTime falls in a range. Cyverel_Fix rewrites one header's dateTime when the given LtdFraction
 * asks for it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalraNo.DB;
using DomainEntities;

namespace DaMetDac
{
    public static class DaLtd
    {
        public static void DeleteData(DateTime from, DateTime to)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@From", from));
            parameters.Add(new SqlParameter("@To", to));

            // Both bounds are inclusive, so a header stamped exactly at from or at to is deleted
            // too.
            string sql =
@"
                DELETE FROM recordedDataHeader WHERE [dateTime] >= @From AND [dateTime] <= @To
";

            try
            {
                using (SqlConnection connection = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmnd = new SqlCommand(sql, connection);
                    foreach (SqlParameter p in parameters)
                    {
                        cmnd.Parameters.Add(p);
                    }
                    cmnd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static void Cyverel_Fix(LtdFraction ltdF)
        {
            string sql =
            @"
UPDATE recordedDataHeader 
SET dateTime = @FakeDate
WHERE id = @DbId";

            // When Cyverel_NeedFix is false, no connection is opened and nothing changes.
            if (ltdF.Cyverel_NeedFix)
            {
                SqlParameter pId = new SqlParameter();
                pId.ParameterName = "@DbId";
                pId.SqlDbType = SqlDbType.BigInt;
                pId.Value = ltdF.DbId;

                SqlParameter pFakeDate = new SqlParameter("@FakeDate", SqlDbType.DateTime);
                // The new value is the Ltd start time moved back 100 years at the same time of
                // day, so a start in year N is stored as year N minus 100.
                pFakeDate.Value = ltdF.Ltd.StartTime.AddYears(-100);

                using (SqlConnection connection = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cm = new SqlCommand(sql, connection);
                    cm.Parameters.Add(pId);
                    cm.Parameters.Add(pFakeDate);
                    cm.ExecuteNonQuery();
                }
            }
        }
    }
}
