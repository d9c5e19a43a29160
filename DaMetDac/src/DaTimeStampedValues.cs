/*
 * Reads, inserts and deletes rows of the TimeStampedValues table as StoredValues objects. Each row
 * holds a device id, a store type and three value and time pairs. GetAll and Create can run on a
 * caller's connection and transaction so they join a larger unit of work; the parameterless GetAll
 * wraps its read in its own transaction. Delete and DeleteAllBut build a WHERE clause with one
 * numbered parameter per id. Delete removes the listed rows, and DeleteAllBut keeps only the
 * listed rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using ZalraNo.DB;
using DomainEntities;


namespace DaMetDac
{
    /// <summary>
    /// Data access class for the TimeStampedValues table
    /// </summary>
    public static class DaTimeStampedValues
    {
        /// <summary>
        /// StoreType is stored as an integer and cast to the enum; the cast succeeds even for a
        /// number with no matching member.
        /// </summary>
        private static StoredValues ReadStoreRow(CalrevelSqlDataReader reader)
        {
            try
            {
                StoredValues stored = new StoredValues();
                stored.DbTimeStampedValId = reader.GetInt64("TimeStampedValuesId");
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
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns all the timestamped values objects in the database
        /// </summary>
        /// <returns> A list of the stored values</returns>
        /// <exception cref="Exception">On database failure</exception>
        public static List<StoredValues> GetAll()
        {
            List<StoredValues> stored = null;
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    // Reads inside a new transaction on the same connection and commits it once
                    // the list is built; if reading throws, the transaction is disposed without a
                    // commit.
                    stored = GetAll(conn, trans);
                    trans.Commit();
                }
            }
            return stored;
        }

        /// <summary>
        /// Runs on the caller's connection and transaction and neither commits nor closes them, so
        /// it can be part of a larger transaction.
        /// </summary>
        public static List<StoredValues> GetAll(SqlConnection conn, SqlTransaction trans)
        {
            List<StoredValues> storedList = new List<StoredValues>();
            try
            {
                string sqlQuery = @"
            SELECT * FROM [TimeStampedValues]
";

                // The command must be given trans, because SqlClient refuses to run a command on a
                // connection that has an active transaction unless the command is enlisted in it.
                SqlCommand selectCommand = new SqlCommand(sqlQuery, conn, trans);
                CalrevelSqlDataReader r = new CalrevelSqlDataReader(selectCommand.ExecuteReader());
                try
                {
                    while (r.Read())
                    {
                        storedList.Add(ReadStoreRow(r));
                    }
                }
                finally
                {
                    r.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return storedList;
        }

        public static void Delete(List<long> timeStampIds)
        {
            try{
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // With an empty list nothing is deleted, although a connection is still
                    // opened.
                    if (timeStampIds.Count > 0)
                    {
                        string sql = @"
            DELETE FROM [TimeStampedValues]
            WHERE 
";
                        List<SqlParameter> parameters = new List<SqlParameter>();
                        foreach (long id in timeStampIds)
                        {
                            // Names are numbered from the list size before each Add, giving @Id0,
                            // @Id1 and so on.
                            string name = "@Id" + parameters.Count;
                            sql += " timeStampedValuesId = " + name + " OR";
                            parameters.Add(new SqlParameter(name, id));
                        }
                        // Strips the trailing " OR". For ids 7 and 9, the clause becomes
                        // timeStampedValuesId = @Id0 OR timeStampedValuesId = @Id1, with @Id0
                        // bound to 7 and @Id1 bound to 9.
                        sql = sql.Remove(sql.Length - 3);
                        SqlCommand cmd = new SqlCommand(sql, conn);
                        cmd.Parameters.AddRange(parameters.ToArray());

                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch { throw; }
        }

        public static void DeleteAllBut(List<long> timeStampIds)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // An empty list leaves this unfiltered statement, which deletes every row in
                    // the table.
                    string sql = @"DELETE FROM [TimeStampedValues]";
                    List<SqlParameter> parameters = new List<SqlParameter>();
                    if (timeStampIds.Count > 0)
                    {
                        sql = @"
            DELETE FROM [TimeStampedValues]
            WHERE 
";
                        foreach (long id in timeStampIds)
                        {
                            string name = "@Id" + parameters.Count;
                            sql += " timeStampedValuesId <> " + name + " AND";
                            parameters.Add(new SqlParameter(name, id));
                        }
                        // Removes the last three characters, "AND", leaving a trailing space. For
                        // ids 7 and 9, only rows whose id is neither 7 nor 9 are deleted.
                        sql = sql.Remove(sql.Length - 3);
                    }
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    // When the list was empty, no parameters are added and the unfiltered delete
                    // runs as is.
                    cmd.Parameters.AddRange(parameters.ToArray());
                    cmd.ExecuteNonQuery();
                }
            }
            catch { throw; }
        }


        /// <summary>
        /// Creates a new row in the timestamped values database table
        /// </summary>
        /// <param name="stored"></param>
        /// <param name="conn"></param>
        /// <param name="trans"></param>
        /// <exception cref="Exception">On database failure</exception>
        public static void Create(StoredValues stored, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // The insert omits TimeStampedValuesId, so that column's value is left to the
                // database.
                List<SqlParameter> parameters = new List<SqlParameter>();

                parameters.Add(new SqlParameter("@DeviceId", stored.DbDeviceId));
                parameters.Add(new SqlParameter("@StoreType", (int)stored.Type));
                parameters.Add(new SqlParameter("@Value1", MetDacDbConnection.GetDoubleOrDBNull(stored.Value1)));
                parameters.Add(new SqlParameter("@Value2", MetDacDbConnection.GetDoubleOrDBNull(stored.Value2)));
                parameters.Add(new SqlParameter("@Value3", MetDacDbConnection.GetDoubleOrDBNull(stored.Value3)));
                parameters.Add(new SqlParameter("@Time1", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time1)));
                parameters.Add(new SqlParameter("@Time2", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time2)));
                parameters.Add(new SqlParameter("@Time3", MetDacDbConnection.GetDateTimeOrDbNull(stored.Time3)));

                string sql = @"
INSERT [TimeStampedValues] 
    (DeviceId, StoreType, Value1, Value2, Value3, Time1, Time2, Time3)
VALUES
    (@DeviceId, @StoreType, @Value1, @Value2, @Value3, @Time1, @Time2, @Time3)
";
                // Runs on the caller's connection and transaction without committing, so the row
                // becomes permanent only when the caller commits trans.
                SqlCommand cmd = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
                cmd.ExecuteNonQuery();
            }
            catch { throw; }
        }
    }
}
