/*
 * Passes a stored event's database id to the data layer and returns its report, either as the raw
 * string or as an unprocessed hashtable.
 */
using DaMetDac;

namespace BoMetDac {
    public static class BoReport {

        // Returns report string unparsed
        public static string GetReportAsRawString(long dbEventId) {
            return DaReport.GetReportAsRawString(dbEventId);
        }

        // Returns report hashtable unprocessed
        public static System.Collections.Hashtable GetReportAsRawHash(long dbEventId) {
            return DaReport.GetReportAsRawHash(dbEventId);
        }
    }
}
