using System;
using System.Data.SqlClient;

namespace DaSC
{
    // A class creating open connections to the database
    public static class CalrevelDbConnection
    {
        // The connection strings in one place
        // Have to be formated with two strings: server and database
        static string connString = "server={0};database={1};user=DB_USER;password=DB_PASSWORD;Integrated Security=False;Connect Timeout=20";
        /// <summary>
        /// Empty until SetServer is called; GetConnection refuses to build a connection string
        /// while it stays empty.
        /// </summary>
        static string server = "";
        static bool _loggingDisabled = false;

        public static void SetServer(string serverPath)
        {
            try
            {
                server = serverPath;
            }
            catch
            {
                throw;
            }
        }

        public static SqlConnection GetConnection()
        {
            // Both null and empty count as missing.
            if (server == null || server.Equals(""))
            {
                throw new Exception("No server name has been given.");
            }
            try
            {
                
                string connectionString;
                SqlConnection conn;
                // The database name is fixed here; only the server is configurable.
                string database = "metdab2";
                // Format the connection string and open connection
                connectionString = String.Format(connString, server, database);
                conn = new SqlConnection(connectionString);
                conn.Open();
                
                return conn;
            }
            catch (Exception e)
            {
                // Wraps formatting and Open failures, keeping the cause as the inner exception.
                throw new Exception("Could not create connection.",e);
            }
        }

        // Property to turn off logging
        public static bool LoggingDisabled
        {
            get { return _loggingDisabled; }
            set { _loggingDisabled = value; }
        }


        // Helper functions returning the latest identity value
        public static Int64 GetLatestIdentity(SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // this query does not use any parameters
                // do not forget to add the transaction as a parameter
                SqlCommand cmd = new SqlCommand("Select @@Identity", conn,trans);
                using (SqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                {
                    reader.Read();
                    // @@Identity is returned as numeric, hence GetDecimal and the cast; it is
                    // session scoped and may come from a trigger's insert.
                    return (long)reader.GetDecimal(0);
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Same as above for connections without an open transaction.
        /// </summary>
        public static Int64 GetLatestIdentity(SqlConnection conn)
        {
            try
            {
                SqlCommand cmd = new SqlCommand("Select @@Identity", conn);
                using (SqlDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                {
                    reader.Read();
                    return (long)reader.GetDecimal(0);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
