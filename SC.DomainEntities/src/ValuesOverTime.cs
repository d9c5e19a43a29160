/*
 * Keeps power samples as a list, each holding a timestamp cut to whole seconds plus imported and
 * exported P and Q values. StartTime is the first element's time, which is the earliest only if
 * samples were added in time order, since the list never sorts.
 */
using System;
using System.Collections.Generic;

namespace SC.DomainEntities
{
    /// <summary>
    /// Class to save list of values over time.
    /// Meant for data plots with time as x-axis.
    /// </summary>
    public class ValuesOverTime : List<ValuesAtTime>
    {
        public DateTime StartTime
        {
            get
            {
                if (this.Count > 0)
                {
                    return this[0].TimeNoMillisec;
                }
                else
                {
                    // An empty list yields DateTime.MinValue instead of throwing.
                    return DateTime.MinValue;
                }
            }
        }
    }


    public class ValuesAtTime
    {
        DateTime time;
        public DateTime TimeNoMillisec { get { return time; } }
        double pImp, pExp, q_Imported, q_Exported;
        public double P_Imported { get { return pImp; } }
        public double P_Exported { get { return pExp; } }
        public double Q_Imported { get { return q_Imported; } }
        public double Q_Exported { get { return q_Exported; } }

        public ValuesAtTime(DateTime time, double pi, double pe, double qi, double qe)
        {
            // Rebuilding from the components drops milliseconds and finer ticks, so 10:15:30.750
            // becomes 10:15:30; the result's Kind is Unspecified.
            this.time = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
            pImp = pi;
            pExp = pe;
            q_Imported = qi;
            q_Exported = qe;
        }
    }
}
