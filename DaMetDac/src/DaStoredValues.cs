/*
 * Reads and writes the StoredValues table, where each row is found by device id and store type and
 * holds three numeric values and three times. Reads build StoredValues objects through
 * ReadStoreRow, and writes bind the values through MetDacDbConnection helpers. Most methods pass
 * errors to the Enterprise Library policy named DaMetDac Policy and rethrow only when it asks for
 * that. A handled error can therefore leave a read returning null or a partial list, and a failed
 * update returning normally. Create instead always rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using DomainEntities;
using ZalraNo.DB;

namespace DaMetDac
{
    /// <summary>
    /// Holds no state; methods that take a connection and transaction leave committing to the
    /// caller, and only the two-argument Get opens its own.
    /// </summary>
    public static class DaStoredValues
    {
        /// <summary>
        /// Returns one object per table row, using a connection of its own. If the policy swallows
        /// an error, the list holds only the rows read before it, and a row that failed inside
        /// ReadStoreRow is added as a null entry.
        /// </summary>
        public static List<StoredValues> GetAll()
        {
            List<StoredValues> list = new List<StoredValues>();

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand("SELECT * FROM [StoredValues]", conn);

                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        while (reader.Read())
                        {
                            list.Add(ReadStoreRow(reader));
                        }
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // HandleException returns true when the policy wants the exception rethrown;
                // otherwise control falls through and the method returns normally.
                if (ExceptionPolicy.HandleException(ex, "DaMetDac Policy"))
                {
                    throw;
                }
            }
            return list;
        }

        /// <summary>
        /// Maps the current reader row by column name into a new StoredValues and casts StoreType
        /// to the enum. Because of its own policy check, a failing column read can yield null
        /// instead of an exception.
        /// </summary>
        private static StoredValues ReadStoreRow(CalrevelSqlDataReader reader)
        {
            try
            {
                StoredValues stored = new StoredValues();

                stored.DbDeviceId = reader.GetInt32("DeviceId");
                stored.Type = (StoredValues.StoreType)reader.GetInt32("StoreType");
                stored.Value1 = reader.GetDouble("Value1");
                stored.Value2 = reader.GetDouble("Value2");
                stored.Value3 = reader.GetDouble("Value3");
                stored.Time1 = reader.GetDateTime("Time1");
                stored.Time2 = reader.GetDateTime("Time2");
                stored.Time3 = reader.GetDateTime("Time3");

                return stored;
            }
            catch (Exception ex)
            {
                if (ExceptionPolicy.HandleException(ex, "DaMetDac Policy"))
                {
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Opens a connection and transaction just for this read and commits right after, so the
        /// caller needs neither.
        /// </summary>
        public static StoredValues Get(Int32 deviceId, Int32 storeType)
        {
            StoredValues stored = null;

            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    stored = Get(deviceId, storeType, conn, trans);
                    trans.Commit();
                }
            }

            return stored;
        }
        /// <summary>
        /// Returns the first row matching device id and store type, or null when none matches or
        /// when the policy handles an error.
        /// </summary>
        public static StoredValues Get(Int32 deviceId, Int32 storeType, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                List<SqlParameter> p = new List<SqlParameter>();

                p.Add(new SqlParameter("@DeviceId", deviceId));
                p.Add(new SqlParameter("@StoreType", storeType));

                SqlCommand cmd = new SqlCommand(@"
            SELECT * FROM [StoredValues]
            WHERE DeviceId = @DeviceId
            AND StoreType = @StoreType
", conn, trans);

                foreach (SqlParameter sp in p)
                {
                    cmd.Parameters.Add(sp);
                }

                CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                try
                {
                    if (reader.Read())
                    {
                        // Returning from inside try still runs the finally block, so the reader is
                        // closed before the result leaves the method.
                        return ReadStoreRow(reader);
                    }
                }
                finally
                {
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                if (ExceptionPolicy.HandleException(ex, "DaMetDac Policy"))
                {
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Overwrites the three values and three times of an existing row; device id and store type
        /// only select the row. Zero affected rows raises MetDacDbException, which then goes
        /// through the same policy as any SQL error, so the caller sees it only if the policy
        /// rethrows.
        /// </summary>
        public static void Update(StoredValues stored, SqlConnection conn, SqlTransaction trans)
        {
            List<SqlParameter> p = new List<SqlParameter>();

            p.Add(new SqlParameter("@DeviceId", stored.DbDeviceId));
            p.Add(new SqlParameter("@StoreType", (Int32)stored.Type));
            p.Add(new SqlParameter("@Value1", MetDacDbConnection.GetDoubleOrDBNull(stored.Value1)));
            p.Add(new SqlParameter("@Value2", MetDacDbConnection.GetDoubleOrDBNull(stored.Value2)));
            p.Add(new SqlParameter("@Value3", MetDacDbConnection.GetDoubleOrDBNull(stored.Value3)));
            p.Add(new SqlParameter("@Time1", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time1)));
            p.Add(new SqlParameter("@Time2", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time2)));
            p.Add(new SqlParameter("@Time3", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time3)));

            string sql = @"
                UPDATE [StoredValues] SET
                    Value1 = @Value1,
                    Value2 = @Value2,
                    Value3 = @Value3,
                    Time1 = @Time1,
                    Time2 = @Time2,
                    Time3 = @Time3
                WHERE
                    DeviceId = @DeviceId AND StoreType = @StoreType
";
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter sp in p)
                {
                    cmd.Parameters.Add(sp);
                }
                if (cmd.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Failed to update stored values.");
                }
            }
            catch (Exception ex)
            {
                if (ExceptionPolicy.HandleException(ex, "DaMetDac Policy"))
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Inserts a new row with the same bindings as Update. Unlike the other methods here, any
        /// failure is rethrown without consulting the policy, so the caller always sees it.
        /// </summary>
        public static void Create(StoredValues stored, SqlConnection conn, SqlTransaction trans)
        {
            try
            {

                List<SqlParameter> p = new List<SqlParameter>();

                p.Add(new SqlParameter("@DeviceId", stored.DbDeviceId));
                p.Add(new SqlParameter("@StoreType", (Int32)stored.Type));
                p.Add(new SqlParameter("@Value1", MetDacDbConnection.GetDoubleOrDBNull(stored.Value1)));
                p.Add(new SqlParameter("@Value2", MetDacDbConnection.GetDoubleOrDBNull(stored.Value2)));
                p.Add(new SqlParameter("@Value3", MetDacDbConnection.GetDoubleOrDBNull(stored.Value3)));
                p.Add(new SqlParameter("@Time1", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time1)));
                p.Add(new SqlParameter("@Time2", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time2)));
                p.Add(new SqlParameter("@Time3", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time3)));

                string sql = @"
INSERT [StoredValues] 
    (DeviceId, StoreType, Value1, Value2, Value3, Time1, Time2, Time3)
VALUES
    (@DeviceId, @StoreType, @Value1, @Value2, @Value3, @Time1, @Time2, @Time3)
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
