using System;

namespace ZalraNo.Model.Event
{
    /// <summary>
    /// A report's contents. Made with loadData false it is an empty shell: only the report event
    /// (see ReportHeaderAndData) is known.
    /// </summary>
    [Serializable]
    public class Report
    {
        private readonly bool dataLoaded;

        public Report(bool loadData)
        {
            dataLoaded = loadData;
        }
    }

    /// <summary>
    /// A report event together with its report.
    /// </summary>
    [Serializable]
    public class ReportHeaderAndData
    {
        /// <summary>Days a complete weekly report covers.</summary>
        public const int DAYS_IN_COMPLETE_REPORT = 7;

        private readonly Event header;
        private readonly Report report;

        public ReportHeaderAndData(Event header, Report report)
        {
            this.header = header;
            this.report = report;
        }

        /// <summary>
        /// True when the report covers seven full days (the report event's S0 holds the number
        /// of days measured).
        /// </summary>
        public bool IsComplete7Days
        {
            get { return header != null && header.IsReport && header.S0 >= DAYS_IN_COMPLETE_REPORT; }
        }
    }
}
