/*
 * Passes meter statistics and daily hourly energy values on to DaSylanosHack. Each day is written
 * as two series: kWh from energy channel 0 and kVArh from channel 2.
 */
using System;
using System.Collections.Generic;

using DomainEntities;
using DaMetDac;

namespace BoMetDac
{
    public static class BoHacks
    {
        public static void SetMeterStatsSylano(MeterStats stats)
        {
            DaSylanosHack.Set(stats);
        }

        public static void SetEnergyHourValuesDb(List<ZalraNo.Model.OneDayHourValues> dayVals, Device d)
        {
            foreach (ZalraNo.Model.OneDayHourValues dayVal in dayVals)
            {
                foreach (int subChannel in new int[] { 0, 2 })
                {
                    string quantity = (subChannel == 0) ? "kWh" : "kVArh";
                    List<double> vals = new List<double>();
                    try
                    {
                        foreach (ZalraNo.Model.HourValue hourVal in dayVal.HourValues)
                        {
                            double val = (double)hourVal.EnergyVals_4Channels[subChannel];
                            // Hours marked INSERTED are sent as NaN, the same as hours whose value
                            // is already NaN.
                            if(hourVal.Status == ZalraNo.Model.HourValue.StatusCode.INSERTED ||
                                double.IsNaN(val))
                            {
                                val = double.NaN;
                            }
                            vals.Add(val);
                        }
                        DaSylanosHack.SetEnergyHourVals(vals.ToArray(), dayVal.Day, d, quantity);
                    }
                    catch (Exception ex)
                    {
                        CommonMetDac.Utilities.HandleException(ex, d.GetMeterInfoModel());
                        CommonMetDac.Utilities.HandleException(ex);
                    }
                }
            }
        }
    }
}
