/*
 * Central database access for the DaMetDac classes. SetServer stores the server name, and
 * GetConnection combines it with a fixed database name and the connection template to open a new
 * connection on each call. GetLatestIdentity reads the last identity after inserts. The remaining
 * helpers turn .NET values into DBNull or into a packed byte array for use as command parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using ZalraNo;
using CommonMetDac;
using System.Collections.Generic;
using ZalraNo.DB;
using ZalraNo.Parsing;

namespace DaMetDac
{
    public static class MetDacDbConnection
    {
        /// <summary>
        /// {0} receives the server name and {1} the database name in GetConnection.
        /// </summary>
        private static string connString = "server={0};database={1};user=calrevelAdmin;password=PASSWORD_PLACEHOLDER;Integrated Security=False;Connect Timeout=20";
        private static string server = "";

        /// <summary>
        /// Must be called with a non-empty name before any GetConnection call; the value is kept
        /// for all later connections.
        /// </summary>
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

        /// <summary>
        /// The connection is returned already open; the caller owns it and must dispose it, as the
        /// shown callers do with using. Any failure while creating or opening it is wrapped in
        /// MetDacDbException.
        /// </summary>
        public static SqlConnection GetConnection()
        {
            if ((server == null) || (server.Equals("")))
            {
                throw new MetDacDbException("No server name has been given.");
            }

            string database = "metdab2";

            try
            {
                SqlConnection connection = new SqlConnection(string.Format(connString, new String[] { server, database }));
                connection.Open();

                return connection;
            }
            catch (Exception e)
            {
                throw new MetDacDbException("Could not create connection.", e);
            }
        }

        public static bool LoggingDisabled
        {
            get { return _loggingDisabled; }
            set { _loggingDisabled = value; }
        }
        private static bool _loggingDisabled = false;


        
        public static long GetLatestIdentity(SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                SqlCommand comm2 = new SqlCommand("Select @@Identity", conn, trans);
                using (SqlDataReader resReader = comm2.ExecuteReader(CommandBehavior.SingleRow))
                {
                    resReader.Read();
                    return (long)resReader.GetDecimal(0);
                }
            }
            catch
            {
                throw;
            }
        }

        public static long GetLatestIdentity(SqlConnection conn)
        {
            try
            {
                SqlCommand comm2 = new SqlCommand("Select @@Identity", conn);
                using (SqlDataReader resReader = comm2.ExecuteReader(CommandBehavior.SingleRow))
                {
                    resReader.Read();
                    return (long)resReader.GetDecimal(0);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Wraps the reader returned by ExecuteReader; the caller must dispose the wrapper.
        /// </summary>
        public static CalrevelSqlDataReader ExecuteReaderCancellable(SqlCommand command)
        {
            return new CalrevelSqlDataReader(command.ExecuteReader());
        }
        /// <summary>
        /// Zero and negative values become NULL, e.g. 0 gives DBNull.Value and 7 gives 7;
        /// GetIntOrDBNull follows the same rule.
        /// </summary>
        public static object GetLongOrDBNull(long value)
        {
            if (value > 0)
            {
                return value;
            }
            return DBNull.Value;
        }
        public static object GetIntOrDBNull(int value)
        {
            if (value > 0)
            {
                return value;
            }
            return DBNull.Value;
        }
        public static object GetDoubleOrDBNull(double value)
        {
            if (Double.IsNaN(value))
            {
                return DBNull.Value;
            }
            return value;
        }
        internal static object GetStringOrDbNull(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return DBNull.Value;
            }
            return value;
        }
        /// <summary>
        /// SQL Server's datetime type starts at 1753-01-01, so earlier values, including
        /// DateTime.MinValue, are sent as NULL.
        /// </summary>
        public static object GetDateTimeOrDbNull(DateTime value)
        {
            if (value < new DateTime(1753, 1, 1))
                return DBNull.Value;
            return value;

        }
        /// <summary>
        /// Writes each value as 8 bytes (double) or 4 bytes (float) in BitConverter's machine byte
        /// order, back to back, e.g. three values in single precision give a 12-byte array. The
        /// writer's encoding only matters for string writes, and none occur here.
        /// </summary>
        internal static byte[] ValuesToBinary(List<double> list, Boolean doublePrecision)
        {
            
            
            //Convert the values to a byte-array
            int byteSize = doublePrecision ? 8 : 4;
            // The writer's stream is built over this fixed array, so writing fills it in place and
            // it holds exactly list.Count values.
            byte[] resultByteArray = new byte[list.Count * byteSize];

            BinaryWriter bw = new BinaryWriter(new System.IO.MemoryStream(resultByteArray), Parser.GetEncoding());
            foreach (double val in list)
            {
                double tempVal = (double)val;
                byte[] valByteArray = new byte[0];
                if (doublePrecision)
                {
                    valByteArray = System.BitConverter.GetBytes(tempVal);
                }
                else
                {
                    valByteArray = System.BitConverter.GetBytes((float)tempVal);
                }
                bw.Write(valByteArray);
            }

            return resultByteArray; 

        }
    }
}
