/*
 * Reads and writes rows of the device table for Device objects. Create, Delete and Update each
 * come in two forms. One opens its own connection and transaction, calls the overload that takes a
 * connection and transaction, and commits. The other runs on an open connection the caller passes
 * in, so several writes can share one transaction. Delete only sets the erased flag, and GetAll
 * and both Get overloads skip erased rows, so a deleted device stops being returned while its row
 * stays. Reads turn each row into a Device through ReadDeviceRow.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DomainEntities;
using ZalraNo.DB;

namespace DaMetDac
{
    public static class DaDevice
    {
        /// <summary>
        /// Creates a new device in the database and returns the new devices ID.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static int Create(Device device)
        {
            // The -1 is never returned on failure, because an exception from the inner overload or
            // from Commit leaves the method before the return; callers only get an id after the
            // commit.
            int newDeviceID = -1;
            try
            {
                // BeginTransaction is called at once on the returned connection, so GetConnection
                // must hand back an open connection. If Commit is not reached, disposing the
                // uncommitted transaction rolls the insert back.
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    newDeviceID = Create(device, conn, trans);
                    trans.Commit();
                }
            }
            catch { throw; }
            
            return newDeviceID;
        }

        /// <summary>
        /// Creates a new device in the database and returns the new devices ID.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="conn">Needs an open SqlConnection</param>
        /// <param name="trans">Optional transaction</param>
        /// <returns></returns>
        public static int Create(Device device, SqlConnection conn, SqlTransaction trans)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@Name", device.Name));
            parameters.Add(new SqlParameter("@SerNumber", device.SerialNumber));
            parameters.Add(new SqlParameter("@MeasPlace", device.Place));
            parameters.Add(new SqlParameter("@Medium", device.ConnectionType));
            parameters.Add(new SqlParameter("@ComPort", device.ComPort));
            parameters.Add(new SqlParameter("@PhoneNumber", device.PhoneNumber));
            parameters.Add(new SqlParameter("@Speed", device.Speed));
            parameters.Add(new SqlParameter("@IpNumber", device.IpAddress));
            parameters.Add(new SqlParameter("@PortNumber", device.IpPort));
            // The protocol enum is stored as its integer value; ReadDeviceRow casts the stored
            // integer back to the same enum type.
            parameters.Add(new SqlParameter("@Protocol", (int)device.Protocol));

            // Erased is written as 'False', which matches the filter used by the read methods, so
            // a new device is visible to GetAll and Get at once.
            string sql = @"
                INSERT device
                    ( [Name], SerNumber, MeasPlace, Medium, ComPort, PhoneNumber, Speed, IpNumber, PortNumber, Protocol, Erased)
                VALUES
                    ( @Name, @SerNumber, @MeasPlace, @Medium, @ComPort, @PhoneNumber, @Speed, @IpNumber, @PortNumber, @Protocol, 'False' )
";
            try
            {
                SqlCommand command = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }

                // ExecuteNonQuery returns the number of affected rows, so a value below 1 means no
                // row was inserted and no identity should be read.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No device row created.");
                }

                // The identity is read on the same connection and transaction as the insert, and
                // the result is cast to int to become the new device id.
                return (int)MetDacDbConnection.GetLatestIdentity(conn, trans);
            }
            catch (Exception ex) { throw; }
        }

        /// <summary>
        /// Deletes a device in the database.
        /// </summary>
        /// <param name="devId"></param>
        public static void Delete(int devId)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    // Commit runs only if the inner Delete returned without throwing. An exception
                    // skips it, and disposing the transaction discards the change.
                    Delete(devId, conn, trans);

                    trans.Commit();
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Deletes a device in the database.
        /// </summary>
        /// <param name="devId"></param>
        /// <param name="conn">Needs an open SqlConnection</param>
        /// <param name="trans">Optional transaction</param>
        /// <returns></returns>
        public static void Delete(int devId, SqlConnection conn, SqlTransaction trans)
        {
            try
            {
                // This is a soft delete: the row stays and only erased is set. The WHERE clause
                // does not test erased, so deleting an already erased device still matches one row
                // and does not throw.
                SqlCommand command = new SqlCommand("UPDATE device SET erased='true' WHERE Id = @Id", conn, trans);
                command.Parameters.Add(new SqlParameter("@Id", devId));

                // An id with no row gives 0 affected rows and raises MetDacDbException, which the
                // wrapping overload lets propagate before its commit.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No device row deleted.");
                }
            }
            catch (Exception ex) { throw; }
        }

        /// <summary>
        /// Updates a device in the database.
        /// </summary>
        /// <param name="device"></param>
        public static void Update(Device device)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    // As with Create and Delete, the commit happens only after the inner Update
                    // succeeds.
                    Update(device, conn, trans);

                    trans.Commit();
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Updates a device in the database.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="conn">Needs an open SqlConnection</param>
        /// <param name="trans">Optional transaction</param>
        /// <returns></returns>
        public static void Update(Device device, SqlConnection conn, SqlTransaction trans)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            // @Id picks the row to change. Erased is not in the SET list, so updating an erased
            // device succeeds and leaves it erased and still hidden from reads.
            parameters.Add(new SqlParameter("@Id", device.Id));
            parameters.Add(new SqlParameter("@Name", device.Name));
            parameters.Add(new SqlParameter("@SerNumber", device.SerialNumber));
            parameters.Add(new SqlParameter("@MeasPlace", device.Place));
            parameters.Add(new SqlParameter("@Medium", device.ConnectionType));
            parameters.Add(new SqlParameter("@ComPort", device.ComPort));
            parameters.Add(new SqlParameter("@PhoneNumber", device.PhoneNumber));
            parameters.Add(new SqlParameter("@Speed", device.Speed));
            parameters.Add(new SqlParameter("@IpNumber", device.IpAddress));
            parameters.Add(new SqlParameter("@PortNumber", device.IpPort));
            parameters.Add(new SqlParameter("@Protocol", (int)device.Protocol));

            string sql = @"
                UPDATE device SET
                    [Name] = @Name, 
                    SerNumber = @SerNumber, 
                    MeasPlace = @MeasPlace, 
                    Medium = @Medium, 
                    ComPort = @ComPort, 
                    PhoneNumber = @PhoneNumber,
                    Speed = @Speed,
                    IpNumber = @IpNumber,
                    PortNumber = @PortNumber,
                    Protocol = @Protocol
                WHERE
                    Id = @Id
";
            try
            {
                SqlCommand command = new SqlCommand(sql, conn, trans);
                foreach (SqlParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }

                // An Id with no row in the table makes this throw. Every other column listed is
                // overwritten, so the Device must carry all current values, not only the changed
                // ones.
                if (command.ExecuteNonQuery() < 1)
                {
                    throw new MetDacDbException("Unexpected error. No device row updated.");
                }
            }
            catch (Exception ex) { throw; }
        }

        /// <summary>
        /// Method that returns a list of all non-erased devices in the database.
        /// </summary>
        /// <returns>A list of device objects.</returns>
        public static List<Device> GetAll()
        {
            List<Device> result = new List<Device>();

            // The column list here includes manufacturer. Both Get overloads use SELECT *, so they
            // rely on the table's own columns for ReadDeviceRow's lookups by name.
            string sql = @"
  SELECT [id]
      ,[name]
      ,[serNumber]
      ,[measPlace]
      ,[medium]
      ,[comPort]
      ,[phoneNumber]
      ,[speed]
      ,[ipNumber]
      ,[portNumber]
      ,[protocol]
      ,[manufacturer]
  FROM [metdab2].[dbo].[device]
  WHERE [erased] = 'False'
";
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);

                    // This read goes through ExecuteReaderCancellable, while both Get overloads
                    // wrap cmd.ExecuteReader directly in a CalrevelSqlDataReader.
                    using (CalrevelSqlDataReader reader = MetDacDbConnection.ExecuteReaderCancellable(cmd))
                    {
                        while (reader.Read())
                        {
                            Device device = ReadDeviceRow(reader);
                            result.Add(device);
                        }
                    }
                }
            }
            catch (Exception ex) { throw; }

            return result;
        }

        /// <summary>
        /// Returns the Device object with the specified serial number
        /// </summary>
        /// <param name="serialNumber">The serial number of the device</param>
        /// <returns>The device with the specified serial number or null if non existent</returns>
        public static Device Get(string serialNumber)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // If several non-erased rows share a serial number, only the first row the
                    // reader returns is used; the query gives no order, so which one is not fixed.
                    string sql = "SELECT * FROM [device] WHERE SerNumber = @SerNumber AND erased='false'";
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.Add(new SqlParameter("@SerNumber", serialNumber));

                    using (CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader()))
                    {
                        // With no matching row the block is skipped, and the method falls through
                        // to return null.
                        if (reader.HasRows && reader.Read())
                        {
                            return ReadDeviceRow(reader);
                        }
                    }
                }
            }
            catch (Exception ex) { throw; }

            return null;
        }

        /// <summary>
        /// Returns the Device object with the specified device id
        /// </summary>
        /// <param name="deviceId">The device id of the device</param>
        /// <returns>The device with the specified id or null if non existent</returns>
        public static Device Get(int deviceId)
        {
            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    // An id that exists but is erased gives the same null result as an id that
                    // does not exist.
                    SqlCommand cmd = new SqlCommand("SELECT * FROM [device] WHERE Id = @DeviceId AND erased='false'", conn);
                    cmd.Parameters.Add(new SqlParameter("@DeviceId", deviceId));

                    using (CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.HasRows && reader.Read())
                        {
                            return ReadDeviceRow(reader);
                        }
                    }
                }
            }
            catch (Exception ex) { throw; }

            return null;
        }

        /// <summary>
        /// Reads the current row of a filled data reader and creates a Device from it.
        /// </summary>
        /// <param name="reader">A data reader with a filled with data</param>
        /// <returns>A Device object</returns>
        private static Device ReadDeviceRow(CalrevelSqlDataReader reader)
        {
            try
            {
                int id = reader.GetInt32("Id");
                Device device = new Device(id);
                device.Name = reader.GetString("Name");
                device.SerialNumber = reader.GetString("SerNumber");
                device.Place = reader.GetString("MeasPlace");
                // Medium is upper-cased on read, so a device created with "tcp" comes back with
                // ConnectionType "TCP". Compare read values in that case.
                device.ConnectionType = reader.GetString("Medium").ToUpper();
                device.ComPort = reader.GetString("ComPort");
                device.PhoneNumber = reader.GetString("PhoneNumber");
                device.Speed = reader.GetString("Speed");
                device.IpAddress = reader.GetString("IpNumber");
                device.IpPort = reader.GetInt32("PortNumber");
                // The stored integer is cast straight to the enum, so a number with no matching
                // member still produces a value rather than an error.
                device.Protocol = (ZalraNo.Model.MeterInfoModel.ProtocolType)reader.GetInt32("Protocol");
                try
                {
                    // The manufacturer lookup has its own try block, so a failure here sets a
                    // default instead of failing the whole row.
                    int manu = reader.GetInt32("Manufacturer");
                    // Zero and negative codes are clamped to 0, so -3 becomes 0. Positive codes
                    // are cast unchanged, even if no enum member has that value.
                    if (manu < 1)
                        manu = 0;

                    device.Manufacturer = (ZalraNo.Model.MeterInfoModel.ManufacturerCode)manu;
                }
                catch
                {
                    // Should not fail, but also not crucial
                    device.Manufacturer =
                        ZalraNo.Model.MeterInfoModel.ManufacturerCode.UNSPECIFIED;
                }

                // The returned Device is fully filled from the current row; the caller advances
                // the reader between calls.
                return device;
            }
            catch (Exception ex) { throw; }
        }
    }
}
