using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DorviDor;

namespace SuiteTests.Dorvi
{
    /// <summary>
    /// Runs script lines through CalrevelInstrumentScripting as SC_Controller and the DorviDor
    /// window do, and keeps what each reported event said (the engine reuses one event object per
    /// line, so the fields are copied when raised).
    /// </summary>
    internal sealed class ScriptRun
    {
        public sealed class Report
        {
            public int Line;
            public string Command, Data, Message, ParseError;
            public bool Success, Stopped, Completed;
            public Exception Exception;
            public byte[] Raw;
        }

        public readonly List<Report> Reports = new List<Report>();
        public readonly CalrevelInstrumentScripting Engine = new CalrevelInstrumentScripting();

        public ScriptRun()
        {
            Engine.CommandResult += (s, e) =>
            {
                if (e.StartExecuting || e.ProgressEvent)
                    return;
                lock (Reports)
                    Reports.Add(new Report
                    {
                        Line = e.ParseErrorLine, Command = e.ScriptCommand, Data = e.DataString, Message = e.Message,
                        ParseError = e.Parsing ? e.ParseError : null, Success = e.Success, Stopped = e.ExecutionStopped,
                        Completed = e.ExecutionCompleted, Exception = e.Exception, Raw = e.RawData
                    });
            };
        }

        private static List<ScriptCommand> Lines(string[] lines)
        {
            return lines.Select((l, i) => new ScriptCommand { Line = i + 1, LineText = l }).ToList();
        }

        /// <summary>
        /// Runs the lines, then COMPUTERTIME, whose success ends the run with ExecutionCompleted;
        /// returns when the run has completed or stopped.
        /// </summary>
        public ScriptRun Run(string filesFolder, params string[] lines)
        {
            Reports.Clear();
            Engine.FilesFolder = filesFolder;
            Engine.SetCommands(Lines(lines.Concat(new[] { "COMPUTERTIME" }).ToArray()));
            Engine.ExecuteCommands();
            DateTime end = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < end)
            {
                lock (Reports)
                    if (Reports.Any(r => r.Completed || r.Stopped))
                        break;
                Thread.Sleep(20);
            }
            Thread.Sleep(100);
            return this;
        }

        /// <summary>The parse errors of the lines, as the DorviDor window's Parse gets them.</summary>
        public List<Report> Parse(string filesFolder, params string[] lines)
        {
            Reports.Clear();
            Engine.FilesFolder = filesFolder;
            Engine.SetCommands(Lines(lines));
            Engine.ParseCommands(lines);
            return Reports.Where(r => r.ParseError != null && r.ParseError != "PARSE_OK").ToList();
        }

        /// <summary>The last report of a line.</summary>
        public Report At(int line)
        {
            lock (Reports)
                return Reports.Last(r => r.Line == line);
        }

        public bool Completed
        {
            get { lock (Reports) return Reports.Any(r => r.Completed); }
        }
    }
}
