/*
 * Fetches the raw report text stored for an event by joining eventReportData to eventDataHeader on
 * the header id and filtering by the event id. GetReportAsRawString returns the reportData text of
 * the first matching row, or null when there is none. GetReportAsRawHash runs the same query and
 * passes the first row to GetRawHash, which splits the text at '|' into two-character keys and
 * their values. Each method opens and releases its own connection and closes its reader in a
 * finally block.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using ZalraNo.Model.Event;
using ZalraNo.DB;
using ZalraNo.Parsing;

namespace DaMetDac
{
    /// <summary>
    /// Static data access class for Reports.
    /// </summary>
    public static class DaReport
    {
        public static string GetReportAsRawString(
            long dbEventId
            )
        {
            string result = null;

            SqlParameter prm = new SqlParameter("@DbId", dbEventId);

            const string getReportSql =
                "\r\n" +
                "                SELECT\r\n" +
                "                    reportData\r\n" +
                "\t            FROM\r\n" +
                "                    eventReportData\r\n" +
                "                    JOIN\r\n" +
                "                    eventDataHeader\r\n" +
                "                    ON eventReportData.evDataHeaderId = eventDataHeader.Id\r\n" +
                "                WHERE \r\n" +
                "                    eventDataHeader.evId = @DbId\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(getReportSql, conn);
                    cmd.Parameters.Add(prm);
                    CalrevelSqlDataReader reader
                            = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        // Only the first row is used; any further report rows for the event are
                        // ignored.
                        if (reader.Read())
                        {
                            result = reader.GetString("reportData");
                        }
                    }
                    catch
                    {
                        // rethrow after finally block
                        throw;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
            return result;
        }

        public static Hashtable GetReportAsRawHash(
            long dbEventId
            )
        {
            // The table is returned empty when the event has no report row.
            Hashtable hash = new Hashtable();

            SqlParameter prm = new SqlParameter("@DbId", dbEventId);

            const string getReportSql =
                "\r\n" +
                "                SELECT\r\n" +
                "                    reportData\r\n" +
                "\t            FROM\r\n" +
                "                    eventReportData\r\n" +
                "                    JOIN\r\n" +
                "                    eventDataHeader\r\n" +
                "                    ON eventReportData.evDataHeaderId = eventDataHeader.Id\r\n" +
                "                WHERE \r\n" +
                "                    eventDataHeader.evId = @DbId\r\n";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(getReportSql, conn);
                    cmd.Parameters.Add(prm);
                    CalrevelSqlDataReader reader
                            = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    try
                    {
                        if (reader.Read())
                        {
                            hash = GetRawHash(reader);
                        }
                    }
                    catch
                    {
                        // rethrow after finally block
                        throw;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
            return hash;
        }


        private static Hashtable GetRawHash(CalrevelSqlDataReader reader)
        {
            Hashtable hash = new Hashtable();

            try
            {
                // Data in DB is formated as a long string.
                // Extract all key value pairs and place them
                // in a dictionary.

                // Format is:
                // LT=1234567RN=X|CT=67639508|LN=9|ML=1443177|GA=0 .03"
                //
                string str = reader.GetString("reportData");
                // Each token's first two characters become the key and the rest becomes the value,
                // so any '=' stays in the value. Example: the token "CT=67639508" gives key "CT"
                // and value "=67639508".
                string[] parameterTokens = str.Split('|');
                string proKey, proValue;

                foreach ( string str2 in parameterTokens)
                {
                    // A token shorter than two characters makes Substring throw
                    // ArgumentOutOfRangeException. Such tokens come from an empty reportData or a
                    // trailing '|'.
                    proKey = str2.Substring(0, 2);
                    proValue = str2.Substring(2);

                    // Hashtable.Add throws ArgumentException on a repeated key, so a report that
                    // lists the same key twice fails the whole read.
                    hash.Add(proKey, proValue);
                }
            }
            catch
            {
                throw;
            }

            return hash;
        }
    }
}
