/*
 * Loads long-time data fractions from recordedDataHeader in two stages. The GetEmptyLtdFractions
 * overloads read only header columns (ids, hex-encoded lengths and description byte, channel
 * number, sample rate, start time) for a time window. They attach each row as an LtdFraction to
 * its MeterWithData. FillWithData later fetches the binary data column for chosen fractions by
 * database id and decodes it into per-channel ChannelDataModel series. Decoding relies on
 * DataLength, ChannelNumber, StartTime and SampleRate set by the header stage, so a fraction must
 * be loaded by a header overload before it is filled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using ZalraNo.DB;
using DomainEntities;
using ZalraNo.Parsing;
using System.Data;

namespace DaMetDac
{
    public static class DaLtdFraction
    {
        /// <summary>
        /// Builds one query that ORs together an id condition per distinct DbId. A SortedList keyed
        /// by DbId dedupes the fractions and maps each returned row back to its fraction. When two
        /// entries share a DbId, only the first one receives data.
        /// </summary>
        public static void FillWithData(LtdFractionList ltdFList)
        {
            string query = @"
                            SELECT id, data FROM recordedDataHeader WHERE ";

            SortedList<UInt64, LtdFraction> sortedFractions = new SortedList<ulong, LtdFraction>();

            // Fix parameters
            foreach (LtdFraction ltdF in ltdFList)
            {
                if (!sortedFractions.ContainsKey(ltdF.DbId))
                {
                    // For DbIds 5 and 9 the query ends "WHERE  id = 5 OR id = 9 OR", and the
                    // Remove below strips the trailing " OR".
                    query += " id = " + ltdF.DbId.ToString() + " OR";
                    sortedFractions.Add(ltdF.DbId, ltdF);
                }
            }
            // Three characters are the trailing " OR" left by the last loop pass.
            query = query.Remove(query.Length - 3);

            using (SqlConnection conn = MetDacDbConnection.GetConnection())
            {
                {
                    SqlCommand cmd = new SqlCommand(query, conn);
                    CalrevelSqlDataReader reader = new CalrevelSqlDataReader(cmd.ExecuteReader());
                    
                    try
                    {
                        while (reader.Read())
                        {
                            UInt64 id = reader.GetULong("Id");
                            // Every returned id came from the query's id list, so the lookup finds
                            // the fraction the row belongs to.
                            FillLtdDataFromRow(reader, sortedFractions[id]);

                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        // The reader is closed in finally even when decoding throws; the
                        // connection is released by the using block.
                        reader.Close();
                    }
                }
            }

            // Set only after all rows are decoded; any exception above skips it and leaves the
            // flag unchanged.
            ltdFList.FilledWithData = true;
        }

        /// <summary>
        /// Decodes one row's Data column into one ChannelDataModel per channel, each starting at
        /// the fraction's StartTime with its SampleRate. Values are interleaved by channel: every
        /// pass of the outer loop takes one value for each channel in order. For example, with 2
        /// channels of 4-byte floats and DataLength 16, bytes 0-3 and 8-11 go to channel 0, bytes
        /// 4-7 and 12-15 go to channel 1, and each channel gets two values.
        /// </summary>
        static private void FillLtdDataFromRow(CalrevelSqlDataReader reader, LtdFraction ltdFraction)
        {            
            Byte[] data = new Byte[ltdFraction.Ltd.DataLength];
            // Exactly DataLength bytes are copied from the start of the column into a buffer of
            // that size.
            reader.GetBytes("Data", 0, data, 0, (int)ltdFraction.Ltd.DataLength);

            string chCode = ltdFraction.Ltd.ChannelNumber;
            // Only channel number "01" is decoded as 8-byte doubles; every other channel number
            // uses 4-byte floats.
            bool doublePrecision = chCode.Equals("01");

            int bytesPerValue = doublePrecision ? 8 : 4;

            int noOfChannels = ltdFraction.Ltd.GetNoOfChannels();

            ZalraNo.Model.Event.ChannelDataModel[] chList = new ZalraNo.Model.Event.ChannelDataModel[noOfChannels];
            for (int i = 0; i < noOfChannels; i++)
            {
                chList[i] = new ZalraNo.Model.Event.ChannelDataModel();
                chList[i].StartTime = ltdFraction.Ltd.StartTime;
                chList[i].SampleRate = ltdFraction.Ltd.SampleRate;
           }

            int byteIndex = 0;
            // Each pass consumes noOfChannels × bytesPerValue bytes, so DataLength is expected to
            // be a multiple of that product for the copy to stay inside data.
            while (byteIndex < ltdFraction.Ltd.DataLength)
            {
                for (int j = 0; j < noOfChannels; j++)
                {
                    byte[] currentVal = new byte[bytesPerValue];
                    for(int k = 0; k < bytesPerValue; k++)
                    {
                        currentVal[k] = data[byteIndex++];
                    }
                    // BitConverter reads the bytes in the machine's byte order; single values are
                    // widened to double.
                    double value = doublePrecision ? BitConverter.ToDouble(currentVal, 0) : BitConverter.ToSingle(currentVal, 0);
                    // Only float values carry a flag, taken from bit 0 of their first byte; double
                    // values are always unflagged.
                    bool flag = !doublePrecision && ParseFlag(currentVal[0]);
                    chList[j].addValue(value, flag);
                }
            }

            for (int i = 0; i < noOfChannels; i++)
            {
                // Channel series are keyed by their 0-based position in the interleaving order.
                ltdFraction.Ltd.ChannelData.Add(i, chList[i]);
            }
        }

        /// <summary>
        /// Returns true when bit 0 is set, e.g. 0x03 gives true and 0x02 gives false.
        /// </summary>
        private static bool ParseFlag(byte flagByte)
        {
            bool flag = false;
            byte test = 0x01;

            if ((flagByte & test) > 0)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Loads header rows of every device whose datetime lies strictly between start minus 8
        /// days and stop. Rows whose DevId has no meter in the list are dropped. Any failure is
        /// rethrown wrapped in a single "Failed to load long time data" exception.
        /// </summary>
        public static void GetEmptyLtdFractions(MwdList meters, DateTime start, DateTime stop)
        {
            try
            {
                // With start on the 10th, the lower bound is the 2nd; both bounds are exclusive in
                // the query.
                DateTime threeWeeksBeforeStart = start.AddDays(-8); // Changed to -8 days to accomodate images (max 5 minutes + 3 days long time data)
                SqlParameter pStart = new SqlParameter("@StartMinusThreeWeeks", SqlDbType.DateTime);
                pStart.Value = threeWeeksBeforeStart;
                SqlParameter pStop = new SqlParameter("@Stop", SqlDbType.DateTime);
                pStop.Value = stop;

                string query =  @"
                SELECT 
                    devid,
                    recordeddataheader.Id,
                    recordedDataid,
                    descriptionbyte,
                    dataLength,
                    chNumber,
                    chDescription,
                    sampleRate,
                    recordeddataheader.datetime,
                    recordeddataheader.insertDateTime
                FROM
                    recordeddataheader 
                WHERE
                    datetime > @StartMinusThreeWeeks
                    AND
                    datetime < @Stop
";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    {
                        SqlCommand cmd = new SqlCommand(query, conn);
                        cmd.Parameters.Add(pStart);
                        cmd.Parameters.Add(pStop);
                        // Here the command runs through
                        // MetDacDbConnection.ExecuteReaderCancellable instead of cmd.ExecuteReader
                        // as in FillWithData.
                        CalrevelSqlDataReader reader = MetDacDbConnection.ExecuteReaderCancellable(cmd);
                        try
                        {
                            while (reader.Read())
                            {
                                // Each row becomes at most one fraction on the matching meter.
                                ReadEmptyLtdFraction(reader, ref meters);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                throw new Exception("Failed to load long time data", ex);
            }
        }

        /// <summary>
        /// Maps one header row to an empty LtdFraction, meaning its data is not read until
        /// FillWithData. The fraction is added to the meter found by DevId; when no meter matches,
        /// the row is ignored.
        /// </summary>
        private static void ReadEmptyLtdFraction(CalrevelSqlDataReader reader, ref MwdList meters)
        {
            try
            {
                int meterId = reader.GetInt32("DevId");
                MeterWithData meter = meters.GetByDeviceId(meterId);
                if (meter != null)
                {                    
             LtdFraction ltdFraction = new LtdFraction();
                    ltdFraction.DbId = reader.GetULong("Id");
                    // Ids are stored upper-cased whatever case the column holds.
                    ltdFraction.Ltd.Id = reader.GetString("recordedDataId").ToUpper();
                    // The column holds hexadecimal text, so "1A" parses to 26.
                    ltdFraction.Ltd.DescriptionByte = int.Parse(reader.GetString("descriptionbyte"), System.Globalization.NumberStyles.HexNumber);
                    // The parsed rate is cast to int, dropping any fractional part toward zero,
                    // e.g. 2.7 becomes 2.
                    ltdFraction.Ltd.SampleRate = (int)Parser.SpcAFToDouble(reader.GetString("sampleRate"));
                    // Also hexadecimal: "100" gives 256, which FillLtdDataFromRow later uses as
                    // the byte count to read and decode.
                    ltdFraction.Ltd.DataLength = Int64.Parse(reader.GetString("dataLength"), System.Globalization.NumberStyles.HexNumber);
                    ltdFraction.Ltd.ChannelNumber = reader.GetString("chNumber");
                    ltdFraction.Ltd.ChannelDescription = reader.GetString("chDescription");
                    ltdFraction.Ltd.StartTime = reader.GetDateTime("dateTime");
                    // The link is made both ways: the fraction points to its meter and the meter
                    // receives the fraction.
                    ltdFraction.Mwd = meter;
                    meter.AddLtdFractionDb(ltdFraction);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same window and mapping as the list overload, but only rows whose recordedDataid equals
        /// one of ltdIds are kept. Each id gets its own parameter.
        /// </summary>
        public static void GetEmptyLtdFractions(MwdList meters, List<string> ltdIds, DateTime start, DateTime stop)
        {
            try
            {
                DateTime threeWeeksBeforeStart = start.AddDays(-8); // Changed to -8 days to accomodate images (max 5 minutes + 3 days long time data)
                SqlParameter pStart = new SqlParameter("@StartMinusThreeWeeks", SqlDbType.DateTime);
                pStart.Value = threeWeeksBeforeStart;
                SqlParameter pStop = new SqlParameter("@Stop", SqlDbType.DateTime);
                pStop.Value = stop;

                string query = @"
                SELECT 
                    devid,
                    recordeddataheader.Id,
                    recordedDataid,
                    descriptionbyte,
                    dataLength,
                    chNumber,
                    chDescription,
                    sampleRate,
                    recordeddataheader.datetime,
                    recordeddataheader.insertDateTime
                FROM
                    recordeddataheader 
                WHERE
                    datetime > @StartMinusThreeWeeks
                    AND
                    datetime < @Stop
                    AND (
";
                List<SqlParameter> idParameters = new List<SqlParameter>();
                int idIndex = 0;
                foreach (string ltdId in ltdIds)
                {
                    // For ids ["A","B"] this appends " recordedDataid = @LtdId0 OR recordedDataid
                    // = @LtdId1 OR". The trailing " OR" is then removed and the bracket opened in
                    // the query is closed.
                    string paramName = "@LtdId" + idIndex++;
                    query += " recordedDataid = " + paramName + " OR";
                    // A null id is sent as an empty string instead of a null parameter value.
                    idParameters.Add(new SqlParameter(paramName, ltdId ?? string.Empty));
                }

                query = query.Remove(query.Length - 3);
                query += ")";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    {
                        SqlCommand cmd = new SqlCommand(query, conn);
                        cmd.Parameters.Add(pStart);
                        cmd.Parameters.Add(pStop);
                        foreach (SqlParameter p in idParameters)
                        {
                            cmd.Parameters.Add(p);
                        }
                        CalrevelSqlDataReader reader = MetDacDbConnection.ExecuteReaderCancellable(cmd);
                        try
                        {
                            while (reader.Read())
                            {
                                ReadEmptyLtdFraction(reader, ref meters);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load long time data", ex);
            }
        }

        /// <summary>
        /// Loads the header rows of one meter and one recorded-data id, looking back 21 days from
        /// start. Because device and id are fixed by the query, rows go straight to the given meter
        /// without a lookup. Failures are wrapped with the meter's serial number.
        /// </summary>
        public static void GetEmptyLtdFractions(MeterWithData mwd, string ltdId, DateTime start, DateTime stop)
        {
            try
            {
                // With start on the 22nd, rows after the 1st and before stop qualify.
                DateTime threeWeeksBeforeStart = start.AddDays(-21); // Changed to -21 days because of 3 week old long time fractions
                SqlParameter pStart = new SqlParameter("@StartMinusThreeWeeks", SqlDbType.DateTime);
                pStart.Value = threeWeeksBeforeStart;
                SqlParameter pStop = new SqlParameter("@Stop", SqlDbType.DateTime);
                pStop.Value = stop;
                SqlParameter pDevId = new SqlParameter("@Devid", mwd.DeviceId);
                SqlParameter pLtdId = new SqlParameter("@LtdId", ltdId);

                // devid is not selected because the query already restricts rows to the given
                // meter.
                string query = @"
                SELECT 
                    recordeddataheader.Id,
                    recordedDataid,
                    descriptionbyte,
                    dataLength,
                    chNumber,
                    chDescription,
                    sampleRate,
                    recordeddataheader.datetime,
                    recordeddataheader.insertDateTime
                FROM
                    recordeddataheader 
                WHERE
                    datetime > @StartMinusThreeWeeks
                    AND
                    datetime < @Stop
                    AND
                    devid = @Devid
                    AND 
                    recordedDataid = @LtdId
";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    {
                        SqlCommand cmd = new SqlCommand(query, conn);
                        cmd.Parameters.Add(pStart);
                        cmd.Parameters.Add(pStop);
                        cmd.Parameters.Add(pDevId);
                        cmd.Parameters.Add(pLtdId);
                        CalrevelSqlDataReader reader = MetDacDbConnection.ExecuteReaderCancellable(cmd);
                        try
                        {
                            while (reader.Read())
                            {
                                ReadEmptyLtdFractions(reader, ref mwd);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load long time data fractions for meter " + mwd.Meter.SerialNumber, ex);
            }
        }

        /// <summary>
        /// Like the overload above but without the recorded-data id filter, so every fraction of
        /// the meter within start minus 21 days and stop is loaded.
        /// </summary>
        public static void GetEmptyLtdFractions(MeterWithData mwd, DateTime start, DateTime stop)
        {
            try
            {
                DateTime threeWeeksBeforeStart = start.AddDays(-21); // Changed to -21 days because of 3 week old long time fractions
                SqlParameter pStart = new SqlParameter("@StartMinusThreeWeeks", SqlDbType.DateTime);
                pStart.Value = threeWeeksBeforeStart;
                SqlParameter pStop = new SqlParameter("@Stop", SqlDbType.DateTime);
                pStop.Value = stop;
                SqlParameter pDevId = new SqlParameter("@Devid", mwd.DeviceId);

                string query = @"
                SELECT 
                    recordeddataheader.Id,
                    recordedDataid,
                    descriptionbyte,
                    dataLength,
                    chNumber,
                    chDescription,
                    sampleRate,
                    recordeddataheader.datetime,
                    recordeddataheader.insertDateTime
                FROM
                    recordeddataheader 
                WHERE
                    datetime > @StartMinusThreeWeeks
                    AND
                    datetime < @Stop
                    AND
                    devid = @Devid
";

                using (SqlConnection conn = MetDacDbConnection.GetConnection())
                {
                    {
                        SqlCommand cmd = new SqlCommand(query, conn);
                        cmd.Parameters.Add(pStart);
                        cmd.Parameters.Add(pStop);
                        cmd.Parameters.Add(pDevId);
                        CalrevelSqlDataReader reader = MetDacDbConnection.ExecuteReaderCancellable(cmd);
                        try
                        {
                            while (reader.Read())
                            {
                                ReadEmptyLtdFractions(reader, ref mwd);
                            }
                        }
                        catch
                        {
                            throw;
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to load long time data fractions for meter " + mwd.Meter.SerialNumber, ex);
            }
        }

        /// <summary>
        /// Same column mapping as ReadEmptyLtdFraction, except the row is always attached to the
        /// given meter, since the caller's query already restricted rows to that device.
        /// </summary>
        private static void ReadEmptyLtdFractions(CalrevelSqlDataReader reader, ref MeterWithData mwd)
        {
            try
            {
                LtdFraction ltdFraction = new LtdFraction();
                ltdFraction.DbId = reader.GetULong("Id");
                ltdFraction.Ltd.Id = reader.GetString("recordedDataId").ToUpper();
                ltdFraction.Ltd.DescriptionByte = int.Parse(reader.GetString("descriptionbyte"), System.Globalization.NumberStyles.HexNumber);
                ltdFraction.Ltd.SampleRate = (int)Parser.SpcAFToDouble(reader.GetString("sampleRate"));
                ltdFraction.Ltd.DataLength = Int64.Parse(reader.GetString("dataLength"), System.Globalization.NumberStyles.HexNumber);
                ltdFraction.Ltd.ChannelNumber = reader.GetString("chNumber");
                ltdFraction.Ltd.ChannelDescription = reader.GetString("chDescription");
                ltdFraction.Ltd.StartTime = reader.GetDateTime("dateTime");
                ltdFraction.Mwd = mwd;
                mwd.AddLtdFractionDb(ltdFraction);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
