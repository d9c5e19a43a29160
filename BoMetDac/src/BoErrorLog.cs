/*
 * Wraps DaErrorLog to record errors for a job's current meter and to read the error logs for a
 * location. Reading walks the location's meter history over the requested period. For each entry
 * it clips the period to that device's install span, queries that device's logs and tags each log
 * with its meter.
 */
using System;
using System.Collections.Generic;
using DaMetDac;
using DomainEntities;

namespace BoMetDac
{
    public static class BoErrorLog
    {
        public static void LogError(Job job, ErrorLog.ErrorType errorType)
        {
            // The error is logged against the meter currently at the job's location, stamped with
            // local time.
            DaErrorLog.LogError(job.Location.CurrentMeter, 
                job.Schema.Id, DateTime.Now, errorType
                );
        }

        public static List<ErrorLog> GetErrorLogs(LocationNode loc, DateTime from, DateTime to)
        {
            var types = new List<ErrorLog.ErrorType>();
            // DaErrorLog takes the types to leave out: every type but NoData.
            foreach (ErrorLog.ErrorType t in Enum.GetValues(typeof(ErrorLog.ErrorType)))
                if (t != ErrorLog.ErrorType.NoData)
                    types.Add(t);
            var errLogs = new List<ErrorLog>();
                
            foreach (LocationMeterInfo locMInfo in BoLocMeterHistory.GetMeterHistory(loc, from, to))
            {
                var mwd = locMInfo.Meter;
                // History entries without a meter have no device to query and are skipped.
                if (mwd == null)
                    continue;
                // Query window is the overlap of the request and the install span: requesting days
                // 1 to 31 with install on day 10 and no uninstall before day 31 queries days 10 to
                // 31.
                DateTime start = from, stop = to;
                if (locMInfo.DeviceInstallTime > from)
                    start = locMInfo.DeviceInstallTime;
                if (locMInfo.DeviceUninstallTime < to)
                    stop = locMInfo.DeviceUninstallTime;

                var errorLogs = DaErrorLog.GetErrorLogs(locMInfo.DeviceId, start, stop, types);
                foreach (ErrorLog log in errorLogs)
                {
                    // Attaching the meter lets callers tell which meter each log came from.
                    log.Meter = locMInfo.Meter;
                    errLogs.Add(log);
                }
            }
            return errLogs;

        }

    }
}
