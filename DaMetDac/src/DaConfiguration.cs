using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DomainEntities;
using ZalraNo.DB;

namespace DaMetDac
{
    /// <summary>
    /// Stores device configuration snapshots and reads them back, either by time range or as the
    /// latest per device.
    /// </summary>
    public static class DaConfiguration
    {
        /// <summary>
        /// Returns a list of configurations timestamps and string for a given device between two dates
        /// </summary>
        /// <param name="devid">The device id</param>
        /// <param name="from">The lower limit of the configuration timestamp</param>
        /// <param name="to">The upper limit of the configuration timestamp</param>
        /// <returns></returns>
        public static List<ConfigSavePoint> GetConfigurations(int devid, DateTime from, DateTime to)
        {
            List<ConfigSavePoint> result = new List<ConfigSavePoint>();

            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@DeviceId", devid));
            parameters.Add(new SqlParameter("@From", from));
            parameters.Add(new SqlParameter("@To", to));

            // Both bounds are inclusive, and results come oldest first.
            string sql = @"
SELECT  [configId]
	    ,[deviceId]
        ,[configTime]
        ,[installTime]
        ,[configData]
  FROM [metdab2].[dbo].[configurations]  
where deviceId=@DeviceId
and configTime>=@From
and configTime<=@To
order by configTime asc
";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand command = new SqlCommand(sql, conn);
                    foreach (SqlParameter param in parameters)
                    {
                        command.Parameters.Add(param);
                    }

                    using (CalrevelSqlDataReader reader = new CalrevelSqlDataReader(command.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            result.Add(ReadConfigRowFull(reader));
                        }
                    }
                }
            }
            catch { throw; }

            return result;
        }

        /// <summary>
        /// Stores a configuration for a device in the database.
        /// </summary>
        /// <param name="devId">The device id of the device matching the configuration</param>
        /// <param name="configString">The configuration in xml format</param>
        /// <param name="configTime">The time when the configuration was read from the device.</param>
        public static void StoreConfiguration(int devId, string configString, DateTime configTime)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Two parameter lists are needed because a SqlParameter cannot belong to two commands
            // at once.
            List<SqlParameter> parameters2 = new List<SqlParameter>();

            parameters.Add(new SqlParameter("@DeviceId", devId));
            parameters2.Add(new SqlParameter("@DeviceId", devId));

            // The time is sent as a string with millisecond precision. The existence check and the
            // insert therefore compare and store the same text, and any finer ticks are dropped.
            parameters.Add(new SqlParameter("@ConfigTime", configTime.ToString("yyyy-MM-dd HH:mm:ss.fff")));
            parameters2.Add(new SqlParameter("@ConfigTime", configTime.ToString("yyyy-MM-dd HH:mm:ss.fff")));

            // The install time is taken from local server time when the snapshot is stored, not
            // when it was read from the device.
            parameters.Add(new SqlParameter("@InstallTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
            parameters.Add(new SqlParameter("@ConfigData", configString));

            string sql = @"
SELECT * FROM configurations WHERE deviceId = @DeviceId AND configTime = @ConfigTime
";

            string sql2 = @"
INSERT configurations
(deviceId, configTime, installTime, configData)
VALUES
(@DeviceId, @ConfigTime, @InstallTime, @ConfigData)
";
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                SqlCommand command = new SqlCommand(sql, conn);
                foreach (SqlParameter param in parameters2)
                {
                    command.Parameters.Add(param);
                }

                // Check that the config doesn't already exist
                bool exists = false;
                // This is a check and an insert with no transaction between them, so two callers
                // storing the same device and time at once can both insert.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    exists = reader.HasRows;
                }

                // A snapshot with the same device and config time is skipped silently, so calling
                // this again with the same data writes nothing.
                if (!exists)
                {
                    SqlCommand command2 = new SqlCommand(sql2, conn);
                    foreach (SqlParameter param in parameters)
                    {
                        command2.Parameters.Add(param);
                    }

                    command2.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Creates a configuration object from a database row in a CalrevelSqlDataReader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static ConfigSavePoint ReadConfigRowFull(CalrevelSqlDataReader reader)
        {
            ConfigSavePoint conf = new ConfigSavePoint();
            conf.DeviceId = reader.GetInt32("DeviceId");
            conf.ConfigId = reader.GetInt64("ConfigId");
            conf.ConfigTime = reader.GetDateTime("ConfigTime");
            conf.InstallTime = reader.GetDateTime("InstallTime");
            conf.ConfigString = reader.GetString("ConfigData");

            return conf;
        }

        /// <summary>
        /// Returns the most recent configuration of each device in the database, keyed by device id
        /// </summary>
        /// <returns></returns>
        public static Dictionary<int, ConfigSavePoint> GetLatest()
        {
            Dictionary<int, ConfigSavePoint> result = new Dictionary<int, ConfigSavePoint>();

            // For each device, this picks the rows whose configTime equals that device's maximum.
            // Devices with no configurations are absent from the result.
            string sql = @"
SELECT  [configId]
	    ,[deviceId]
        ,[configTime]
        ,[installTime]
        ,[configData]
  FROM [metdab2].[dbo].[configurations]  
where configId in
(
    select c2.configId
    from 
	    [configurations] as c2
    join
	    (select max(configTime) as maxTime, deviceId from [configurations] group by deviceId) as latestconfigs
    on c2.configTime = latestconfigs.maxTime and c2.deviceId = latestconfigs.deviceId
)
";

            try
            {
                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);

                    using (CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            ConfigSavePoint conf = ReadConfigRowFull(reader);
                            // If two rows share a device's maximum configTime, Add throws on the
                            // duplicate key and the whole call fails.
                            result.Add(conf.DeviceId, conf);
                        }
                    }
                }
            }
            catch (Exception ex) { throw; }

            return result;
        }

        /// <summary>
        /// Reads a configuration row into a dictionary result
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="result"></param>
        private static void ReadConfigurationRow(CalrevelSqlDataReader reader, Dictionary<int, string> result)
        {
            try
            {
                int devid = reader.GetInt32("deviceId");
                string conf = reader.GetString("configData");
                result.Add(devid, conf);
            }
            catch (Exception ex) { throw; }
        }
    }
}
