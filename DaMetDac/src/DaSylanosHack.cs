/*
 * Stores per-meter statistics and daily energy profiles in two tables. Set turns a MeterStats into
 * column/value pairs: MapStatsToSqlParams feeds each StatVals to AddSqlParams, which maps the
 * channel name to column names and keeps only finite values, and GetSqlParameters and GetSqlString
 * then build a single UPDATE from those pairs. CreateIfNeeded must run before that UPDATE because
 * the UPDATE changes only an existing row. SetEnergyHourVals is independent of the rest and
 * inserts one row of 24 hourly values per call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DomainEntities;
using ZalraNo;
using ZalraNo.Model.Event;
using CommonMetDac;

namespace DaMetDac
{
    /// <summary>
    /// Writes per-meter min/max statistics into one CalrevelData row keyed by the meter serial,
    /// creating the row first when it is missing.
    /// </summary>
    public static class DaSylanosHack
    {
        /// <summary>
        /// CreateIfNeeded uses its own connection and finishes before this one is opened. Columns
        /// not present in stats keep their stored values, since only the mapped ones appear in the
        /// SET list.
        /// </summary>
        public static void Set(MeterStats stats)
        {
            CreateIfNeeded(stats.Meter.SerialNumber);

            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                Dictionary<string, object> param = MapStatsToSqlParams(stats);
                // With no usable values there is nothing to set, and GetSqlString would fail
                // trimming an empty string, so the update is skipped.
                if (param.Count > 0)
                {
                    List<SqlParameter> paramList = GetSqlParameters(param);
                    paramList.Add(new SqlParameter("@Serial", stats.Meter.SerialNumber));

                    string sqlString = GetSqlString(param, stats.Meter.SerialNumber);
                    SqlCommand comm = new SqlCommand(sqlString, conn);
                    foreach (SqlParameter sqlParam in paramList)
                    {
                        comm.Parameters.Add(sqlParam);
                    }

                    comm.ExecuteNonQuery();
                }
            }
        }

        private static List<SqlParameter> GetSqlParameters(Dictionary<string, object> param)
        {
            List<SqlParameter> res = new List<SqlParameter>();
            foreach (string key in param.Keys)
            {
                // The dictionary keys serve as both parameter names and column names, so each key
                // must be a column of CalrevelData.
                res.Add(new SqlParameter(key, param[key]));
            }    
            return res;
        }

        private static string GetSqlString(Dictionary<string, object> param, string serial)
        {
            string setValuesString = "";
            foreach (string key in param.Keys)
            {
                setValuesString += key + " = @" + key + ", ";
            }
            // Drops the trailing ", " after the last pair, e.g. "Pmax = @Pmax, PmaxDate =
            // @PmaxDate, " becomes "Pmax = @Pmax, PmaxDate = @PmaxDate".
            setValuesString = setValuesString.Remove(setValuesString.Length - 2);

            return String.Format(@"UPDATE CalrevelData SET {0} WHERE Id = @Serial", setValuesString);
        }
        
        private static Dictionary<string, object> MapStatsToSqlParams(MeterStats stats)
        {
            Dictionary<string, object> paramList = new Dictionary<string, object>();
            // All StatVals share one dictionary, so if two of them map to the same column,
            // Dictionary.Add throws ArgumentException and nothing is written.
            foreach (StatVals vals in stats.Stats)
            {
                AddSqlParams(paramList, vals);
            }
            return paramList;
        }

        /// <summary>
        /// Channels are matched in order and the first match returns; a channel name that matches
        /// none of the cases adds nothing.
        /// </summary>
        private static void AddSqlParams(Dictionary<string,object> result, StatVals sVals)
        {
            List<string> harmStrings = new List<string>(new string[] {"U1", "U2", "U3", "I1", "I2", "I3"});
            List<string> powerStrings = new List<string>(new string[] { "Ptot", "Qtot", "Stot" });
            List<string> cosFiStrings = new List<string>(new string[] { "U1 cos(phi)", "U2 cos(phi)", "U3 cos(phi)" } );

            if (harmStrings.Contains(sVals.ChannelName))
            {
                // Phase channels map to UL1 to UL3 and IL1 to IL3, each giving max and min columns
                // with their dates.
                string ch = sVals.ChannelName.Insert(1, "L"); //U1 -> UL1

                AddMaxMin(result, sVals, ch);
                return;
            }

            // The TOT channel contributes only when its LtdType is Maximum, and then only the
            // maximum with its time; other TOT entries are ignored.
            if (sVals.ChannelName.Equals("TOT") && sVals.LtdType == LongTimeData.LtdType.Maximum)
            {
                AddSqlParam(result, "IATHmax", sVals.MaxVal, "IATHmaxDate", sVals.MaxTime);
                return;
            }

            if (powerStrings.Contains(sVals.ChannelName))
            {
                string ch = sVals.ChannelName.Substring(0, 1); //Ptot -> P

                AddMaxMin(result, sVals, ch);
                return;
            }

            if (cosFiStrings.Contains(sVals.ChannelName))
            {
                // The phase digit is the second character, e.g. "U3 cos(phi)" gives "CosfiL3".
                string ch = ("CosfiL" + sVals.ChannelName.Substring(1, 1)); //U1 cos(phi) -> CosfiL1 
                
                AddMaxMin(result, sVals, ch);
                return;
            }

            if (sVals.ChannelName.Equals("Energy"))
            {
                AddSqlParam(result, "Energy", sVals.MaxVal, "EnergyDate", sVals.MaxTime);
                return;
            }

            if (sVals.ChannelName.Equals("Reports"))
            {
                // The value is truncated to an integer before storing, e.g. 12.9 becomes 12.
                AddSqlParam(result, "Reports", (int)sVals.MaxVal, "ReportLastDate", sVals.MaxTime);
                return;
            }

        }

        private static void AddMaxMin(Dictionary<string, object> result, StatVals sVals, string ch)
        {
            AddSqlParam(result, ch + "max", sVals.MaxVal, ch + "maxDate", sVals.MaxTime);
            AddSqlParam(result, ch + "min", sVals.MinVal, ch + "minDate", sVals.MinTime);
        }

        /// <summary>
        /// A value and its time are added together or not at all. NaN is skipped, and the strict
        /// comparisons also skip double.MinValue, double.MaxValue and both infinities.
        /// </summary>
        private static void AddSqlParam(Dictionary<string, object> result, string valParam, double val, string timeParam, DateTime time)
        {
            if (!double.IsNaN(val) && val > double.MinValue && val < double.MaxValue)
            {
                result.Add(valParam, val);
                result.Add(timeParam, time);
            }
        }

        private static void CreateIfNeeded(string serial)
        {
            try
            {
                // Only a serial of exactly 10 characters gets a row created; for any other length
                // nothing is inserted and the UPDATE in Set then matches no row.
                if (serial.Length == 10)
                {
                    bool createNew = false;

                    using (SqlConnection conn = MetDacDbConnection.GetConnection())
                    {
                        SqlCommand comm = new SqlCommand(@"SELECT * FROM [CalrevelData] WHERE ID = @Serial", conn);
                        comm.Parameters.Add(new SqlParameter("@Serial", serial));
                        using (SqlDataReader reader = comm.ExecuteReader())
                        {
                            // The reader is closed before the INSERT runs on the same connection,
                            // which would otherwise still be busy with the open reader.
                            if (!reader.HasRows)
                            {
                                createNew = true;
                            }
                        }

                        if (createNew)
                        {
                            // The serial, then value/date pairs seeded with 0 and 1800-01-01;
                            // Energy and Reports keep their column defaults.
                            string sqlString = @"
INSERT [CalrevelData]
(
    Id,
    UL1max, UL1maxDate, UL1min, UL1minDate, UL2max, UL2maxDate, UL2min, UL2minDate, UL3max, UL3maxDate,
    UL3min, UL3minDate, IL1max, IL1maxDate, IL1min, IL1minDate, IL2max, IL2maxDate, IL2min, IL2minDate,
    IL3max, IL3maxDate, IL3min, IL3minDate, IATHmax, IATHmaxDate, Pmax, PmaxDate, Pmin, PminDate,
    Qmax, QmaxDate, Qmin, QminDate, Smax, SmaxDate, Smin, SminDate, CosfiL1max, CosfiL1maxDate,
    CosfiL1min, CosfiL1minDate, CosfiL2max, CosfiL2maxDate, CosfiL2min, CosfiL2minDate, CosfiL3max, CosfiL3maxDate, CosfiL3min, CosfiL3minDate
) VALUES
(
    @Serial, 
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01',
    0,
    '1800-01-01'
)
";
                            SqlCommand comm2 = new SqlCommand(sqlString, conn);
                            comm2.Parameters.Add(new SqlParameter("@Serial", serial));
                            comm2.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// hourValues must hold at least 24 entries: index 0 goes to H1 and index 23 to H24, extra
        /// entries are ignored, and fewer cause IndexOutOfRangeException. NaN hours are stored as
        /// NULL. Each call inserts a new row without looking for an existing one for the same
        /// serial and day.
        /// </summary>
        public static void SetEnergyHourVals(double[] hourValues, DateTime day, Device d, string unit)
        {
            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                List<SqlParameter> param = new List<SqlParameter>();
                param.Add(new SqlParameter("@Serial", d.SerialNumber.ToString()));
                param.Add(new SqlParameter("@Day", day));

                for (int i = 1; i < 25; i++)
                {
                    double val = hourValues[i - 1];
                    object valObject = val;
                    if (double.IsNaN(val))
                    {
                        valObject = DBNull.Value;
                    }
                    param.Add(new SqlParameter("@H" + i.ToString(), valObject));
                }

                param.Add(new SqlParameter("@Unit", unit));

                string sql = @"
INSERT CalrevelEnergyData(Serial, Day, H1, H2, H3, H4, H5, H6, H7, H8, H9, H10, H11, H12, H13, H14, H15, H16, H17, H18, H19, H20, H21, H22, H23, H24, Unit)
VALUES (@Serial, @Day, @H1, @H2, @H3, @H4, @H5, @H6, @H7, @H8, @H9, @H10, @H11, @H12, @H13, @H14, @H15, @H16, @H17, @H18, @H19, @H20, @H21, @H22, @H23, @H24, @Unit)
";

                SqlCommand comm = new SqlCommand(sql, conn);
                comm.Parameters.AddRange(param.ToArray());

                comm.ExecuteNonQuery();
            }
        }
    }
}
