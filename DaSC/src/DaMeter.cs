/*
 * Loads the stored meters from the device table into MeterInfoModel objects. GetMeters opens a
 * connection through CalrevelDbConnection.GetConnection, which throws unless a server has been
 * set, and runs one query for the rows not marked erased. It hands each row to ReadMeterRow, which
 * copies the columns into a new model. ReadMeterRow returns null when reading any column throws,
 * so GetMeters leaves out that row instead of failing the whole load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalraNo;
using System.Data.SqlClient;
using ZalraNo.Model;
using ZalraNo.DB;

namespace DaSC
{
    /// <summary>
    /// Data access for meters; every call opens its own connection through CalrevelDbConnection, so
    /// SetServer must have been called first.
    /// </summary>
    public static class DaMeter
    {


        // Returns all meters stored in the database
        public static List<MeterInfoModel> GetMeters()
        {
            List<MeterInfoModel> meters = new List<MeterInfoModel>();
            try
            {
                string sql = @"
                SELECT
                    Id,
                    [Name],
                    SerNumber,
                    MeasPlace,
                    Medium,
                    ComPort,
                    PhoneNumber,
                    Speed,
                    IpNumber,
                    PortNumber,
                    Protocol
                FROM
                    device 
                WHERE
                    (device.erased = 'false')
";
                // The using block disposes the connection after the finally below has closed the
                // reader, and it does so even when reading throws.
                using (SqlConnection conn = CalrevelDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    CalrevelSqlDataReader dr = new CalrevelSqlDataReader((SqlDataReader)cmd.ExecuteReader());
                    try
                    {
                        while (dr.Read())
                        {
                            MeterInfoModel meter = ReadMeterRow(dr);
                            // A null result means a column of this row could not be read, so the
                            // row is left out and reading goes on with the next row.
                            if (meter != null)
                            {
                                meters.Add(meter);
                            }
                        }
                    }
                    finally
                    {
                        dr.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return meters;
        }

        private static MeterInfoModel ReadMeterRow(CalrevelSqlDataReader reader)
        {
            MeterInfoModel newMeter = new MeterInfoModel();
            try
            {

                //Sets the properties of the local MeterInfo object to the data from the database
                newMeter.MeterName = reader.GetString("Name");
                newMeter.SerialNumber = reader.GetString("SerNumber");
                newMeter.Place = reader.GetString("MeasPlace");
                // Medium is upper-cased before it is stored, so a stored "tcp" becomes "TCP".
                newMeter.ConnType = reader.GetString("Medium").ToUpper();
                newMeter.ComPort = reader.GetString("ComPort");
                newMeter.PhoneNumber = reader.GetString("PhoneNumber");
                newMeter.Speed = reader.GetString("Speed");
                newMeter.IpAddress = reader.GetString("IpNumber");
                // The port is read as an integer and kept as its decimal text, so 502 becomes
                // "502".
                newMeter.IpPort = reader.GetInt32("PortNumber").ToString();
                // The stored integer is cast directly to ProtocolType, and C# allows this even for
                // a value that has no named member.
                newMeter.Protocol = (MeterInfoModel.ProtocolType)reader.GetInt32("Protocol");

                //Returns the completed meter object
                return newMeter;
            }
            catch
            {
                return null;
            }

        }
    }
}
