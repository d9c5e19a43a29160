/*
 * Each typed getter goes through Value, which looks the column up by name and turns DBNull into
 * null; the getter then maps null to its default or converts the value with the invariant culture.
 * Read, Close, Dispose and HasRows pass straight through to the wrapped reader, which this class
 * disposes.
 */
using System;
using System.Data.SqlClient;
using System.Globalization;

namespace ZalraNo.DB
{
    /// <summary>
    /// Reads a SqlDataReader's columns by name (case-insensitive), converting tolerantly between
    /// numeric and text columns, and giving a fixed value for NULL: "" for strings, -1 for
    /// integers, NaN for floating point, false for booleans, DateTime.MinValue for times, null for
    /// blobs.
    /// </summary>
    public class CalrevelSqlDataReader : IDisposable
    {
        private readonly SqlDataReader reader;

        public CalrevelSqlDataReader(SqlDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows
        {
            get { return reader.HasRows; }
        }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        private object Value(string column)
        {
            // An unknown column name makes GetOrdinal throw; it does not give the NULL default.
            object v = reader.GetValue(reader.GetOrdinal(column));
            return v == DBNull.Value ? null : v;
        }

        public string GetString(string column)
        {
            object v = Value(column);
            // Invariant culture keeps numeric text culture-neutral, so a double 1.5 becomes "1.5",
            // never "1,5".
            return v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public int GetInt32(string column)
        {
            object v = Value(column);
            // A stored -1 reads the same as NULL. Convert rounds a fractional column to the
            // nearest even integer (2.5 gives 2), parses text, and throws OverflowException past
            // Int32's range.
            return v == null ? -1 : Convert.ToInt32(v, CultureInfo.InvariantCulture);
        }

        public long GetInt64(string column)
        {
            object v = Value(column);
            return v == null ? -1 : Convert.ToInt64(v, CultureInfo.InvariantCulture);
        }

        /// <summary>NULL gives 0 (no negative sentinel exists for unsigned values).</summary>
        public ulong GetULong(string column)
        {
            object v = Value(column);
            return v == null ? 0 : Convert.ToUInt64(v, CultureInfo.InvariantCulture);
        }

        public double GetDouble(string column)
        {
            object v = Value(column);
            return v == null ? double.NaN : Convert.ToDouble(v, CultureInfo.InvariantCulture);
        }

        public float GetFloat(string column)
        {
            object v = Value(column);
            return v == null ? float.NaN : Convert.ToSingle(v, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(string column)
        {
            object v = Value(column);
            // A numeric column is true when nonzero; a text column must read "True" or "False", or
            // Convert throws.
            return v != null && Convert.ToBoolean(v, CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTime(string column)
        {
            object v = Value(column);
            return v == null ? DateTime.MinValue : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        }

        public byte[] GetBlob(string column)
        {
            // NULL gives null; a column that is not binary throws InvalidCastException here.
            return (byte[])Value(column);
        }

        /// <summary>Copies bytes of a binary column, like SqlDataReader.GetBytes; NULL copies nothing.</summary>
        public long GetBytes(string column, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            int ordinal = reader.GetOrdinal(column);
            // The check is needed because SqlDataReader.GetBytes throws on a NULL column.
            if (reader.IsDBNull(ordinal))
                return 0;
            return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }
    }
}
