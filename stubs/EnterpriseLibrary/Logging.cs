// Stand-in for Microsoft Enterprise Library Logging (LogEntry, Logger): entries are handed to the
// listeners of System.Diagnostics.Trace (configured in code or in the <system.diagnostics> section
// of the program's .config), each listener getting the LogEntry through TraceData. Logger.Write
// never throws.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public LogEntry()
        {
            Message = "";
            Title = "";
            Categories = new List<string>();
        }

        public string Message { get; set; }
        public string Title { get; set; }
        public int Priority { get; set; }
        public ICollection<string> Categories { get; set; }

        /// <summary>The entry as "{title}> {message}", the form the suite's own listeners route on.</summary>
        public override string ToString()
        {
            return new TextFormatter("{title}> {message}").Format(this);
        }
    }

    public static class Logger
    {
        static readonly object sync = new object();

        public static void Write(LogEntry log)
        {
            try
            {
                if (log == null) return;
                lock (sync)
                {
                    foreach (TraceListener listener in Trace.Listeners)
                    {
                        try
                        {
                            listener.TraceData(new TraceEventCache(), "", TraceEventType.Information, 0, log);
                            if (Trace.AutoFlush) listener.Flush();
                        }
                        catch (Exception) { }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>Writes the message (a LogEntry is taken as it is) under the given category.</summary>
        public static void Write(object message, string category)
        {
            try
            {
                LogEntry entry = message as LogEntry;
                if (entry == null)
                {
                    entry = new LogEntry();
                    entry.Message = message == null ? "" : message.ToString();
                }
                if (category != null && !entry.Categories.Contains(category))
                    entry.Categories.Add(category);
                Write(entry);
            }
            catch (Exception) { }
        }
    }
}
