using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Xunit;

namespace SuiteTests.Tds
{
    /// <summary>
    /// SqlClient against the SQL Server stand-in: parameters and column types both ways, errors, transactions.
    /// </summary>
    public class TdsTests : IDisposable
    {
        private const string Schema = @"
CREATE TABLE item (
  Id bigint IDENTITY(1,1) NOT NULL,
  [Name] nvarchar(50) NOT NULL,
  Amount int NULL,
  Size float NULL,
  Flag bit NOT NULL DEFAULT 0,
  [Time] datetime NULL,
  Data varbinary(max) NULL,
  CONSTRAINT PK_item PRIMARY KEY (Id)
);
GO";
        private readonly string schemaFile = Path.GetTempFileName();
        private readonly SqlServerProcess server;

        public TdsTests()
        {
            File.WriteAllText(schemaFile, Schema);
            server = new SqlServerProcess(schemaFile);
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(schemaFile);
        }

        private SqlConnection Open()
        {
            SqlConnection conn = new SqlConnection("server=" + server.Server +
                ";database=metdab2;user=calrevelAdmin;password=any;Integrated Security=False;Connect Timeout=20");
            conn.Open();
            return conn;
        }

        private static int Insert(SqlConnection conn, SqlTransaction trans, string name)
        {
            SqlCommand cmd = new SqlCommand("INSERT [dbo].[item] ([Name], Amount, Size, Flag, [Time], Data) VALUES (@Name, @Amount, @Size, 'true', @Time, @Data)", conn, trans);
            cmd.Parameters.AddWithValue("@Name", name);
            cmd.Parameters.AddWithValue("@Amount", 42);
            cmd.Parameters.AddWithValue("@Size", 0.1);
            cmd.Parameters.Add(new SqlParameter("@Time", SqlDbType.DateTime) { Value = new DateTime(2020, 2, 29, 23, 59, 58, 997) });
            cmd.Parameters.AddWithValue("@Data", new byte[] { 1, 2, 0, 255 });
            return cmd.ExecuteNonQuery();
        }

        [Fact]
        public void ParameterisedInsertAndSelectKeepValuesAndTypes()
        {
            using (SqlConnection conn = Open())
            {
                Assert.Equal(1, Insert(conn, null, "Meter ö"));
                long id;
                using (SqlDataReader r = new SqlCommand("Select @@Identity", conn).ExecuteReader(CommandBehavior.SingleRow))
                {
                    r.Read();
                    id = (long)r.GetDecimal(0);
                }
                SqlCommand select = new SqlCommand("SELECT * FROM [metdab2].[dbo].[ITEM] WHERE name = @name AND flag = 'True'", conn);
                select.Parameters.AddWithValue("@name", "meter Ö");
                using (SqlDataReader r = select.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(id, r.GetInt64(r.GetOrdinal("id")));
                    Assert.Equal("Meter ö", r.GetString(r.GetOrdinal("Name")));
                    Assert.Equal(42, r.GetInt32(r.GetOrdinal("Amount")));
                    Assert.Equal(0.1, r.GetDouble(r.GetOrdinal("Size")));
                    Assert.True(r.GetBoolean(r.GetOrdinal("Flag")));
                    Assert.Equal(new DateTime(2020, 2, 29, 23, 59, 58, 997), r.GetDateTime(r.GetOrdinal("Time")));
                    Assert.Equal(new byte[] { 1, 2, 0, 255 }, (byte[])r["Data"]);
                    Assert.False(r.Read());
                }
            }
        }

        [Fact]
        public void FailingStatementRaisesSqlException()
        {
            using (SqlConnection conn = Open())
            {
                SqlException e = Assert.Throws<SqlException>(() => new SqlCommand("INSERT item (Amount) VALUES (1)", conn).ExecuteNonQuery());
                Assert.Equal(515, e.Number);
            }
        }

        [Fact]
        public void RolledBackTransactionLeavesNothingAndCommittedKeepsIt()
        {
            using (SqlConnection conn = Open())
            {
                SqlTransaction trans = conn.BeginTransaction();
                Insert(conn, trans, "gone");
                Assert.Equal(1, new SqlCommand("SELECT COUNT(*) FROM item", conn, trans).ExecuteScalar());
                trans.Rollback();
                trans = conn.BeginTransaction();
                Insert(conn, trans, "kept");
                trans.Commit();
                using (SqlConnection other = Open())
                    Assert.Equal("kept", new SqlCommand("SELECT [Name] FROM item", other).ExecuteScalar());
            }
        }
    }
}
