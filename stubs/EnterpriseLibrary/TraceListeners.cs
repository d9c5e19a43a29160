// Stand-in for Microsoft Enterprise Library Logging.TraceListeners: the base of the suite's custom
// listeners (a System.Diagnostics.TraceListener with a formatter) and a flat-file listener that
// appends to its file and rolls it over by size and by day.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    public enum RollFileExistsBehavior
    {
        /// <summary>An older archive of the same name is replaced.</summary>
        Overwrite,
        /// <summary>The archive gets the next free sequence number.</summary>
        Increment
    }

    /// <summary>
    /// This stub has only None and Day. Enterprise Library's RollInterval also offers Minute, Hour,
    /// Week, Month, Year and Midnight.
    /// </summary>
    public enum RollInterval
    {
        None,
        Day
    }

    public abstract class CustomTraceListener : TraceListener
    {
        public ILogFormatter Formatter { get; set; }
    }

    public class RollingFlatFileTraceListener : TextWriterTraceListener
    {
        readonly string fileName;
        readonly string header;
        readonly string footer;
        readonly ILogFormatter formatter;
        readonly long rollSizeBytes;
        readonly string timeStampPattern;
        readonly RollFileExistsBehavior rollFileExistsBehavior;
        readonly RollInterval rollInterval;
        DateTime fileDate;

        public RollingFlatFileTraceListener(string fileName, string header, string footer, ILogFormatter formatter,
            int rollSizeKB, string timeStampPattern, RollFileExistsBehavior rollFileExistsBehavior, RollInterval rollInterval)
        {
            this.fileName = Path.GetFullPath(fileName);
            this.header = header;
            this.footer = footer;
            this.formatter = formatter;
            this.rollSizeBytes = rollSizeKB * 1024L;
            this.timeStampPattern = timeStampPattern;
            this.rollFileExistsBehavior = rollFileExistsBehavior;
            this.rollInterval = rollInterval;
            Open();
        }

        void Open()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            fileDate = File.Exists(fileName) ? File.GetLastWriteTime(fileName).Date : DateTime.Now.Date;
            FileStream stream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            Writer = new StreamWriter(stream, new UTF8Encoding(false));
        }

        /// <summary>Moves the file aside as "name.timestamp[.n].ext" when it is full or from an earlier day.</summary>
        void RollIfNecessary()
        {
            if (Writer == null) return;
            Writer.Flush();
            long length = new FileInfo(fileName).Length;
            bool tooBig = rollSizeBytes > 0 && length >= rollSizeBytes;
            bool oldDay = rollInterval == RollInterval.Day && DateTime.Now.Date > fileDate;
            if (length == 0 || (!tooBig && !oldDay)) return;

            Writer.Close();
            string dir = Path.GetDirectoryName(fileName);
            string stem = Path.GetFileNameWithoutExtension(fileName) + "." + DateTime.Now.ToString(timeStampPattern);
            string ext = Path.GetExtension(fileName);
            string archive = Path.Combine(dir, stem + ext);
            if (rollFileExistsBehavior == RollFileExistsBehavior.Increment)
            {
                for (int n = 1; File.Exists(archive); n++)
                    archive = Path.Combine(dir, stem + "." + n + ext);
            }
            else if (File.Exists(archive))
            {
                File.Delete(archive);
            }
            File.Move(fileName, archive);
            Open();
        }

        public override void Write(string message)
        {
            RollIfNecessary();
            base.Write(message);
        }

        public override void WriteLine(string message)
        {
            RollIfNecessary();
            base.WriteLine(message);
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            if (!string.IsNullOrEmpty(header)) WriteLine(header);
            LogEntry entry = data as LogEntry;
            WriteLine(entry != null && formatter != null ? formatter.Format(entry) : Convert.ToString(data));
            if (!string.IsNullOrEmpty(footer)) WriteLine(footer);
        }
    }
}
