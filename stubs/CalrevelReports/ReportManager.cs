// Stand-in for CalrevelReports.ReportManager, the report library that is not part of this tree.
// Only the member IxviRio reads is provided: the folder that holds the report-definition files.
using System;
using System.IO;

namespace CalrevelReports
{
    public static class ReportManager
    {
        /// <summary>
        /// The folder of the report-definition files (&lt;name&gt;.rpt), "Reports" beside the program,
        /// without a trailing separator: callers append "\\" + name + ".rpt".
        /// </summary>
        public static string ParametersDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports"); }
        }
    }
}
