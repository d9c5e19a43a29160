/*
 * Runs a line-based test script against a meter and bench instruments on a background thread,
 * reporting every step through events. ParseCommands checks the list stored by SetCommands before
 * a run and raises only parse-error events; ExecuteCommands then starts ExecutionEngine, which
 * normalises each line's command name and dispatches it to helper methods. Helpers reach the meter
 * through CurrentCommandController, opened by CONNECT or GETPQX1INFO, and reach instruments
 * through m_SerialPort. Fields carry state between lines: the last reply for CONTINUEIF,
 * snapshots, calibration constants and points, saved configuration and system info, and per-run
 * variable and file tables. Failures go through HandleException, which also stops the run when
 * EXITONFAIL is on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.IO.Ports;

using System.Data.OleDb;

using System.Runtime.InteropServices;
using ZalraNo;
using ZalraNo.Model;
using ZalraNo.Connection;
using ZalraNo.Parsing;
using DorviDor.SpecializedScriptingCommand;

namespace DorviDor
{
    // The Scripting class
    public class CalrevelInstrumentScripting
    {
        #region Fields
        //
        CommandController CurrentCommandController;
        /// <summary>
        /// ASCII decoder used for the replies of the firmware programming and reboot commands.
        /// Bytes above 127 decode as '?', so any binary part of such a reply is not shown
        /// faithfully in Message or DataString.
        /// </summary>
        System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
        /// <summary>
        /// Script lines stored by SetCommands and read by both ParseCommands and ExecutionEngine.
        /// It stays null until SetCommands is called; calling either method before that makes the
        /// Count() call throw.
        /// </summary>
        List<ScriptCommand> m_Commands;
        /// <summary>
        /// Holds the waveform parsed by the latest GETREALTIMETESTWAVEFORM line. Each such line
        /// replaces the whole object with a freshly parsed one.
        /// </summary>
        RealTimeTestWaveforms RTTW = new RealTimeTestWaveforms();
        /// <summary>
        /// Starts as an empty result object. A TESTREALTIMETESTDATA line that runs before any
        /// GETREALTIMETESTDATA tests the values of this fresh object rather than a meter reading.
        /// </summary>
        RealTimeTestData RTTD = new RealTimeTestData();
        
        /// <summary>
        /// Text block that SHOWERRORLIST prints. OnCommandCompleted appends to it, and it is
        /// emptied at the start of each run and by a CLEARERRORLIST line.
        /// </summary>
        string m_ErrorList = string.Empty;
        //
        System.Timers.Timer WaitTimer = new System.Timers.Timer();
        int TimerValueInMilliSeconds;

        /// <summary>
        /// Thread of the latest run. ExecuteCommands replaces the reference on each call and
        /// Dispose aborts it; before the first run it is null.
        /// </summary>
        Thread CommandEngineThread = null;
        /// <summary>
        /// Set by the ECHOON and ECHOOFF lines and copied into every later event's Echo_on.
        /// ExecutionEngine does not reset it, so the setting carries over from one run into the
        /// next.
        /// </summary>
        bool ECHO_ON = false;
        /// <summary>
        /// Loop condition of ExecutionEngine. The engine sets it true before each line, and the
        /// abort path and HandleException with EXITONFAIL clear it to end the run after the current
        /// line.
        /// </summary>
        bool ProcessNextCommand = true;
        /// <summary>
        /// Off until an EXITONFAIL line turns it on. Like ECHO_ON it is not reset when a new run
        /// starts, so a later script inherits the last value set.
        /// </summary>
        bool EXIT_ON_FAIL = false;

        /// <summary>
        /// Series of parsed snapshots shared by GETSNAPSHOT, SAVECALIBRATIONPOINT and the snapshot
        /// and energy tests, which all read from its newest entries.
        /// </summary>
        SnapShotDataBlockSeries m_SnapShotDataBlockSeries = new SnapShotDataBlockSeries();

        /// <summary>
        /// Filled property by property by DOWNLOADCALCONST, at the same time as the name-keyed
        /// dictionary below.
        /// </summary>
        CalibrationConstants m_CalibConst = new CalibrationConstants();
        /// <summary>
        /// Keyed by short names such as "VGL1" for TESTCALCONST. It is empty until DOWNLOADCALCONST
        /// runs, so a TESTCALCONST before that fails on the key lookup and is reported with a hint.
        /// </summary>
        Dictionary<string, double> m_CalibrationconstantsDictionary = new Dictionary<string, double> { };

        /// <summary>
        /// Last system info read by GETSYSINFO. The SET lines for FPGA, MAC, serial, baud rates,
        /// model and IP settings write into it and SETSYSINFO sends it back. It is null before
        /// GETSYSINFO, so those setters then throw and the outer catch of ExecutionEngine ends the
        /// run.
        /// </summary>
        ZalraNo.Model.SystemInfo m_SavedSysInfo;
        /// <summary>
        /// Last configuration read by GETCONFIGURATION, edited by SETCONFIGURATIONPARAMETER,
        /// SETMETERNAME and SETMODELNAME, and sent by SETCONFIGURATION or written by
        /// SAVECONFIGURATION. It is null until the first read.
        /// </summary>
        ZalraNo.Model.Event.ParameterCollection m_SavedMeterParams;

        /// <summary>
        /// Set by Abort from another thread and polled by the engine before each line and at each
        /// whole second of a WAIT. ExecuteCommands and SetCommands both clear it.
        /// </summary>
        bool m_Abort = false;
        bool m_BlockComment = false;
        OutputWindow OW = new OutputWindow();

        /// <summary>
        /// Calibration points keyed by set point. The SortedDictionary keeps keys ascending, which
        /// UPLOADCALIBRATIONPOINTS relies on to pick the highest point and to write the file copy
        /// in order. A new run does not clear it; only RESETCALIBRATIONPOINTS does.
        /// </summary>
        SortedDictionary<float, CalibrationPoint> CompensationPointDictionary = new SortedDictionary<float, CalibrationPoint>();

        /// <summary>
        /// Gate read by CurrentCommandController_UploadedPercent; upload percentages are forwarded
        /// to listeners only while it is true.
        /// </summary>
        bool m_UpdatePercentUploaded = false;
        /// <summary>
        /// Base folder for the UPLOADAVR, UPLOADTOPAVR, UPLOADMOTHERAVR, UPLOADDSP and
        /// SAVECONFIGURATION file names and for the matching parse-time file checks. It starts as
        /// the application start-up folder.
        /// </summary>
        string filesFolder = Application.StartupPath;
        /// <summary>
        /// Path last chosen by PrintToTextFile. A file name of "LATESTFILE" in a later write
        /// resolves to it; before any write it is empty and such a write is skipped.
        /// </summary>
        string m_LatestFile = string.Empty;
        /// <summary>
        /// Text that CONTINUEIF tests. Commands that store their reply overwrite it; commands that
        /// do not, such as COMPUTERTIME or the SET lines, leave the previous value in place.
        /// </summary>
        string m_CurrentCommandResult = "";

        /// <summary>
        /// Per-run map from CREATEFILE variable names to the full paths written. File names of the
        /// form "$name" look paths up here, and a name not created earlier in the same run throws.
        /// </summary>
        Dictionary<string, string> m_FileNamesDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Per-run map filled by SETVARIABLE and read by "$name" arguments of CONNECT, CREATEFILE,
        /// TESTCALCONST and TESTSNAPSHOTVALUE.
        /// </summary>
        Dictionary<string, string> m_VariablesDictionary = new Dictionary<string, string>();

        /// <summary>
        /// Target folder for the .spc files written by GETCONFIGURATION with a TRUE argument.
        /// GetConfiguration creates it on demand when it is missing.
        /// </summary>
        string sPCFilesFolder = Application.StartupPath + "\\SPCFiles\\";

        /// <summary>
        /// Connection description of the current meter. CONNECT with arguments and GETPQX1INFO
        /// replace it; CONNECT without arguments reuses it, and events take their protocol and
        /// serial number from it.
        /// </summary>
        ZalraNo.Model.MeterInfoModel m_mim;
        /// <summary>
        /// Parse-time flag, reset to false at the start of each ParseCommands call and set only
        /// inside its CONNECT check.
        /// </summary>
        bool m_MIM_set = false;
        /// <summary>
        /// Port to lab instruments, opened by OPENSERIALPORT. It is null until then, so a serial
        /// line before OPENSERIALPORT throws inside its own try block and is reported as a failure.
        /// </summary>
        SerialPort m_SerialPort;
        #endregion

        #region Events
        /// <summary>
        /// Execution events are raised on the engine thread, while ParseCommands raises its
        /// parse-error events on whatever thread calls it. CommandResult carries both kinds, told
        /// apart by the Parsing flag.
        /// </summary>
        public event CommandResultEventHandler CommandResult;
        public event FileSelectionResultEventHandler FileSelectionResult;
        public event PercentEventHandler PercentUploaded;
        public event ExecutingCommandEventHandler ExecutingCommand;
        /// <summary>
        /// Re-raised from the controller's own CommandProgress event with a new, empty EventArgs.
        /// </summary>
        public event ReadingResponseEventHandler CommandProgress;
        #endregion

        #region Constructor
        public CalrevelInstrumentScripting()
        {
            // The 100 ms tick matches the 100 ms that WaitTimer_Elapsed subtracts from
            // TimerValueInMilliSeconds on each call.
            WaitTimer.Interval = 100;
            WaitTimer.Elapsed += new System.Timers.ElapsedEventHandler(WaitTimer_Elapsed);
        }
        #endregion

        #region Properties
        /// <summary>
        /// True while ExecutionEngine is running. SetCommands reads it to refuse a new list during
        /// a run; the public setter lets callers change it directly.
        /// </summary>
        bool m_CurrentlyExecuting = false;
       

        public bool CurrentlyExecuting
        {
            get { return m_CurrentlyExecuting; }
            set { m_CurrentlyExecuting = value; }
        }

        public string FilesFolder
        {
            get
            {
                return filesFolder;
            }
            set
            {
                filesFolder = value;
            }
        }

        public string SPCFilesFolder
        {
            get
            {
                return sPCFilesFolder;
            }
            set
            {
                sPCFilesFolder = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Failures are collected in m_ErrorList for SHOWERRORLIST, but only when a listener is
        /// attached. Comment events and StartExecuting events are never collected. A failure that
        /// carries no exception gets one made from its message, since listeners read it.
        /// </summary>
        protected virtual void OnCommandCompleted(ScriptCommandCompletedEventArgs e)
        {
            // Without a subscriber the event is dropped and, with it, the entry this call would
            // add to the error list.
            if (CommandResult != null)
            {
                // The args object is changed in place, so the exception made here is also seen by
                // any later code that raises the same object again.
                if (!e.Success && e.Exception == null)
                    e.Exception = new Exception(e.Message);
                // Each entry is a block holding the command name, the data string and the message,
                // appended in the order failures happen, so SHOWERRORLIST prints them in run
                // order.
                if (! e.Success && ! e.Comment && ! e.StartExecuting)
                    m_ErrorList += "\r\n### Error when executing command: " + e.ScriptCommand + "\r\n" + e.DataString + "\r\n" + e.Message + "\r\n";
                
                CommandResult(this, e);
            }
        }

        /// <summary>
        /// The remaining On methods raise their event only when a handler is attached and pass the
        /// args object on unchanged.
        /// </summary>
        protected virtual void OnFileSelectionResult(FileSelectionResultEventArgs e)
        {
            if (FileSelectionResult != null)
            {
                FileSelectionResult(this, e);
            }
        }

        protected virtual void OnPercentUploaded(ZalraNo.Connection.PercentEventArgs e)
        {
            if (PercentUploaded != null)
            {
                PercentUploaded(this, e);
            }
        }

        protected virtual void OnExecutingCommand(ExecutingCommandEventArgs e)
        {
            if (ExecutingCommand != null)
            {
                ExecutingCommand(this, e);
            }
        }

        protected virtual void OnCommandProgress(EventArgs e)
        {
            if (CommandProgress != null)
            {
                CommandProgress(this, e);
            }
        }
        #endregion

        #region Publics
        /// <summary>
        /// Controller disposal comes first. Timer and thread shutdown errors, including the null
        /// thread before any run, are swallowed.
        /// </summary>
        public void Dispose()
        {
            // This call sits outside the try, so an exception from the controller's Dispose
            // reaches the caller and skips the timer and thread shutdown below.
            if (CurrentCommandController != null)
                CurrentCommandController.Dispose();

            try
            {
                WaitTimer.Stop();
                WaitTimer.Dispose();
                // Aborting stops a run that is still in progress. When the thread is null, already
                // finished, or the runtime rejects Abort, the exception is swallowed by the empty
                // catch.
                CommandEngineThread.Abort();
            }
            catch
            { }
        }

        /// <summary>
        /// Counts TimerValueInMilliSeconds down by 100 on each 100 ms tick and raises a "Timer
        /// event" when it reaches exactly zero. The value must be a multiple of 100 for that to
        /// happen.
        /// </summary>
        void WaitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this handler and the
            // event it raises run on neither the UI thread nor the engine thread.
            TimerValueInMilliSeconds -= 100;

            if (TimerValueInMilliSeconds == 0)
            {
                WaitTimer.Stop();

                // A fresh args object with only Message set, so listeners receive it without any
                // script line, command or line number attached.
                ScriptCommandCompletedEventArgs x = new ScriptCommandCompletedEventArgs();
                x.Message = "Timer event";
                OnCommandCompleted(x);
            }
        }

        /// <summary>
        /// A new command list is ignored while a run is in progress, so the running thread never
        /// sees m_Commands replaced under it.
        /// </summary>
        public void SetCommands(List<ScriptCommand> commands)
        {
            if (!m_CurrentlyExecuting)
                m_Commands = commands;

            // The abort flag is cleared even when the new list was refused because a run is in
            // progress.
            m_Abort = false;
        }

        /// <summary>
        /// Starts the run on a new thread on every call. Events are raised on that thread, so form
        /// handlers must marshal to the UI thread themselves.
        /// </summary>
        public void ExecuteCommands()
        {
            m_Abort = false;
            // The reference to any earlier thread is replaced, so Dispose can only abort the
            // latest run.
            CommandEngineThread = new Thread(new ThreadStart(ExecutionEngine));
            CommandEngineThread.Start();
        }

        /// <summary>
        /// Thread body started by ExecuteCommands. It runs m_Commands top to bottom and stops when
        /// ProcessNextCommand becomes false (abort, or a failure with EXITONFAIL set), or when a
        /// command moves the index i to the end. The variable and file-name tables are reset on
        /// every run, so "$name" references only resolve to values set earlier in the same run. Any
        /// exception escaping a command ends the whole run with one "Exception in script thread"
        /// event.
        /// </summary>
        private void ExecutionEngine()
        {
            try
            {
                m_FileNamesDictionary = new Dictionary<string, string>();
                m_VariablesDictionary = new Dictionary<string, string>();
                // A previous run may have ended with the flag cleared by EXITONFAIL or abort, so
                // it is set again before the loop starts.
                ProcessNextCommand = true;

                // Line number and tab index of the current row, copied into both the
                // executing-command event and the result args so listeners can locate the line.
                int lineExec = 0;
                int lineTab = 0;
                // The flag is raised inside the try and cleared at the end of the method, after
                // the loop or the outer catch has finished.
                m_CurrentlyExecuting = true;
                // Failures of earlier runs are dropped here, so SHOWERRORLIST lists only failures
                // from this run since its last CLEARERRORLIST.
                m_ErrorList = string.Empty;

                // ProcessNextCommand is re-read on every pass. HandleException clears it when
                // EXIT_ON_FAIL is on, and that is what stops the loop after a failed command.
                for (int i = 0; ((i < m_Commands.Count()) && (ProcessNextCommand)); ++i)
                {
                    // One args object is made per line. Helpers fill it and may raise it several
                    // times for the same line: the start announcement, WAIT progress, the result,
                    // and the final completion event on the last line.
                    ScriptCommandCompletedEventArgs scriptEvent = new ScriptCommandCompletedEventArgs();
                    scriptEvent.Parsing = false;
                    scriptEvent.ParseError = "PARSE_OK";
                    scriptEvent.ParseErrorLine = m_Commands[i].Line;

                    // The flag is set true again for each line. A line only stops the run if the
                    // flag is cleared while that same line executes.
                    ProcessNextCommand = true;
                    scriptEvent.ExecutionCompleted = false;
                    scriptEvent.ExecutionStopped = false;

                    ScriptCommand cmd = new ScriptCommand();
                    cmd.LineText = m_Commands[i].LineText;
                    cmd.Line = m_Commands[i].Line;
                    cmd.TabIndex = m_Commands[i].TabIndex;
                    lineExec = cmd.Line;
                    lineTab = cmd.TabIndex;
                    string singleLine = cmd.LineText;

                    ExecutingCommandEventArgs executingCommand = new ExecutingCommandEventArgs();
                    FileSelectionResultEventArgs fsre = new FileSelectionResultEventArgs();

                    executingCommand.Line = lineExec;
                    executingCommand.Tab = lineTab;
                    // Set on every line, so an event that stops the run already names the line and
                    // tab where it stopped.
                    scriptEvent.ExecutionStoppedOnLine = lineExec;
                    scriptEvent.ExecutionStoppedOnTab = lineTab;

                    // Protocol and serial number are stamped only once a CONNECT or GETPQX1INFO
                    // has set m_mim. Before that, events carry the defaults.
                    if (m_mim != null)
                    {
                        scriptEvent.Protocol = m_mim.Protocol;
                        scriptEvent.SerialNumber = m_mim.SerialNumber;
                    }

                    // Listeners are told which line and tab is about to run before the abort
                    // check, so even the aborted line is highlighted.
                    OnExecutingCommand(executingCommand);

                    // Is abort selected?
                    if (m_Abort)
                    {
                        ProcessNextCommand = false;
                        scriptEvent.ExecutionStopped = true;

                        // Called with FireEvent false, so the disconnect raises no event of its
                        // own and the "stopped by user" event below is the only report for this
                        // line.
                        if (CurrentCommandController != null)
                            DisconnectCommandController(false, scriptEvent);

                        scriptEvent.Message = "Execution stopped by user!";

                        OnCommandCompleted(scriptEvent);
                        // Moving i past the end also ends the for loop. The final
                        // ExecutionCompleted check is skipped because i no longer equals Count -
                        // 1.
                        i = m_Commands.Count();
                    }
                    // Is this line a comment
                    else if (singleLine.Contains("/*"))
                    {
                        // A line holding both markers counts as a one-line comment and leaves
                        // block mode off; a line holding only the opening marker switches block
                        // mode on.
                        if (singleLine.Contains("*/"))
                        {
                            m_BlockComment = false;

                            scriptEvent.ScriptCommand = singleLine;
                            // Comment events carry Success false with Comment true.
                            // OnCommandCompleted keeps them out of the error list, and because
                            // Success is false a script whose last line is a comment ends without
                            // an ExecutionCompleted event.
                            scriptEvent.Success = false;
                            scriptEvent.Comment = true;
                            scriptEvent.Message = "One row block comment!";

                            OnCommandCompleted(scriptEvent);
                        }
                        else
                        {
                            scriptEvent.ScriptCommand = singleLine;
                            scriptEvent.Success = false;
                            scriptEvent.Comment = true;
                            scriptEvent.Message = "Block comment start!";

                            OnCommandCompleted(scriptEvent);
                            m_BlockComment = true;
                        }
                    }
                    else if (singleLine.Contains("*/"))
                    {
                        // From here on, a line is executed only when block mode is off, it has at
                        // least two characters and it does not start with a backslash, "/" or "#".
                        // Any other line falls through every branch and raises no event at all.
                        m_BlockComment = false;

                        scriptEvent.ScriptCommand = singleLine;
                        scriptEvent.Success = false;
                        scriptEvent.Comment = true;
                        scriptEvent.Message = "Block comment stop!";

                        OnCommandCompleted(scriptEvent);
                        m_BlockComment = false;
                    }
                    else if (m_BlockComment == false && singleLine.Length >= 2 && !singleLine.StartsWith("\\") && !singleLine.StartsWith("/") && !singleLine.StartsWith("#") && m_BlockComment == false)
                    {
                        // The command name is the text before the first colon, with spaces and
                        // underscores removed and upper-cased. For example, "get_sys info: x"
                        // becomes "GETSYSINFO".
                        string strCmd = singleLine.Split(':')[0];
                        strCmd = strCmd.Replace(" ", "");
                        strCmd = strCmd.Replace("_", "");
                        strCmd = strCmd.Trim(' ').ToUpper();

                        string[] splitInTwo;
                        // Split again here so the join below can rebuild the full argument text
                        // from every piece after the command name.
                        splitInTwo = singleLine.Split(':');

                        // This first value holds only the text between the first and second colon.
                        // It is replaced below once the full argument text has been rebuilt.
                        string arguments = singleLine.Contains(":") ? singleLine.Split(':')[1] : "";

                        string[] Arguments = arguments.Split(';');

                        scriptEvent.Comment = false;
                        scriptEvent.ScriptCommand = strCmd;
                        // Success starts true and each helper clears it on failure. Lines that
                        // only set fields, such as the SET lines, ECHOON or CLEARERRORLIST, keep
                        // it true, which also lets them end a run with ExecutionCompleted.
                        scriptEvent.Success = true;
                        scriptEvent.UnrecognizedCommand = false;
                        // This StartExecuting event announces the line. OnCommandCompleted does
                        // not add it to the error list even though Success is still being decided.
                        scriptEvent.StartExecuting = true;
                        OnCommandCompleted(scriptEvent);
                        // Reset right after the announcement, so later events raised with the same
                        // object are not taken for start events, stop events or WAIT progress.
                        scriptEvent.StartExecuting = false;
                        scriptEvent.ExecutionStopped = false;
                        scriptEvent.ProgressEvent = false;

                        // Echo_on reflects the flag as it stood before this line, so an ECHOON
                        // line itself still carries the previous setting.
                        if (ECHO_ON)
                            scriptEvent.Echo_on = true;
                        else
                            scriptEvent.Echo_on = false;

                        // Everything after the first colon is joined back with ":" so arguments
                        // may contain colons. For example, "OPENSERIALPORT:COM3;9600;NONE" gives
                        // "COM3;9600;NONE", and a time such as "12:00" inside an argument survives
                        // intact.
                        if (singleLine.Contains(":"))
                        {
                            arguments = "";

                            for (int argIndex = 1; argIndex < splitInTwo.Length; ++argIndex)
                            {
                                if (argIndex == 1)
                                    arguments += splitInTwo[argIndex];
                                else
                                    arguments += ":" + splitInTwo[argIndex];
                            }
                        }
                        else
                            arguments = "";

                        // The arguments are split on ";" without trimming, so spaces around a
                        // separator stay part of each argument unless the command trims them
                        // itself.
                        Arguments = arguments.Split(';');

                        // Cases are matched against the normalised name, so "Get Sys_Info" and
                        // "GETSYSINFO" reach the same case. Cases that set only fields raise no
                        // result event of their own; their start event, and the completion check
                        // on the last line, are the only reports.
                        switch (strCmd)
                        {
                            #region Already implemented
                            case "EXITONFAIL":
                                // Any value other than "TRUE" (ignoring case) turns EXITONFAIL
                                // off, including a missing or misspelled argument.
                                if (Arguments[0].ToUpper().Equals("TRUE"))
                                    EXIT_ON_FAIL = true;
                                else
                                    EXIT_ON_FAIL = false;
                                break;

                            case "REBOOT":
                                // Reboot and the other controller helpers below do nothing, and
                                // raise no event, when no meter session is open.
                                Reboot(scriptEvent);
                                break;

                            case "UPLOADAVR":
                                // The upload percentage flag is held only for the duration of the
                                // upload call, so progress events from other commands are not
                                // forwarded as upload progress.
                                m_UpdatePercentUploaded = true;
                                // Only UPLOADAVR trims spaces from the file name. The other upload
                                // commands use the argument exactly as written.
                                UploadAVRFile(filesFolder + "\\" + Arguments[0].Trim(' '), scriptEvent);
                                // Cleared only after UploadAVRFile returns, so every percentage
                                // event the controller raises during that call reaches listeners.
                                m_UpdatePercentUploaded = false;
                                break;

                            // UPLOADTOPAVR and UPLOADMOTHERAVR send through UploadAVRFile as well.
                            // The three AVR variants differ only in that UPLOADAVR trims spaces
                            // from the file name.
                            case "UPLOADTOPAVR":
                                m_UpdatePercentUploaded = true;
                                UploadAVRFile(filesFolder + "\\" + Arguments[0], scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            case "UPLOADMOTHERAVR":
                                m_UpdatePercentUploaded = true;
                                UploadAVRFile(filesFolder + "\\" + Arguments[0], scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            // DSP images go through UploadDSPFile, which sends the command name
                            // UploadDspFile instead of UploadAvrFile.
                            case "UPLOADDSP":
                                m_UpdatePercentUploaded = true;
                                UploadDSPFile(filesFolder + "\\" + Arguments[0], scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            case "UPLOADLATESTDSP":
                                // The first argument is a folder under the start-up path and the
                                // second is the file extension. The highest version found by
                                // FindLatestFile is reported to listeners before the upload
                                // starts. When no file matches, the empty name fails inside the
                                // upload and is reported there.
                                string latestDspFile = FindLatestFile(Arguments[0], Arguments[1], null);
                                // fsre.SerialNumber reads m_mim, so these lines need an earlier
                                // CONNECT or GETPQX1INFO; without one the null access ends the run
                                // through the outer catch.
                                fsre = new FileSelectionResultEventArgs();
                                fsre.SerialNumber = m_mim.SerialNumber;
                                fsre.FileName = latestDspFile;
                                OnFileSelectionResult(fsre);
                                m_UpdatePercentUploaded = true;
                                UploadDSPFile(latestDspFile, scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            case "UPLOADLATESTAVR":
                                // Unlike UPLOADAVR, the folder here lies under the start-up folder
                                // rather than FilesFolder, and FindLatestFile already returns a
                                // full path, so nothing is prefixed.
                                string latestAvrFile = FindLatestFile(Arguments[0], Arguments[1], null);
                                fsre = new FileSelectionResultEventArgs();
                                fsre.SerialNumber = m_mim.SerialNumber;
                                fsre.FileName = latestAvrFile;
                                OnFileSelectionResult(fsre);
                                m_UpdatePercentUploaded = true;
                                UploadAVRFile(latestAvrFile, scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            case "UPLOADLATESTMOTHER":
                                // FindLatestFile is given null for its prefix argument, so a file
                                // of any four-character prefix is accepted; only the version
                                // number and the ending decide.
                                string latestMotherFile = FindLatestFile(Arguments[0], Arguments[1], null);
                                fsre = new FileSelectionResultEventArgs();
                                fsre.SerialNumber = m_mim.SerialNumber;
                                fsre.FileName = latestMotherFile;
                                OnFileSelectionResult(fsre);
                                m_UpdatePercentUploaded = true;
                                UploadAVRFile(latestMotherFile, scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            case "UPLOADLATESTTOP":
                                // The top-board image is also sent through UploadAVRFile, with the
                                // same file-selection event raised first.
                                string latestTopFile = FindLatestFile(Arguments[0], Arguments[1], null);
                                fsre = new FileSelectionResultEventArgs();
                                fsre.SerialNumber = m_mim.SerialNumber;
                                fsre.FileName = latestTopFile;
                                OnFileSelectionResult(fsre);
                                m_UpdatePercentUploaded = true;
                                UploadAVRFile(latestTopFile, scriptEvent);
                                m_UpdatePercentUploaded = false;
                                break;

                            case "SAVECONFIGURATION":
                                // The name is joined to FilesFolder exactly as written, with no
                                // extension added and no trimming, so a trailing space becomes
                                // part of the file name.
                                SaveConfiguration(filesFolder + "\\" + Arguments[0], scriptEvent);
                                break;

                            case "REALTIMEDATA": // Real time data
                                // Both real-time commands report a failure through
                                // HandleException, not an exception, when no session is open.
                                Execute_COMMAND_REALTIME(scriptEvent);
                                break;

                            case "REALTIMEFLICKERHARMONICS": // Real time data
                                Execute_COMMAND_REALTIME_FLICKER_HARMONICS(scriptEvent);
                                break;

                            case "DOWNLOAD": // Download
                                // Download receives both the split list and the whole argument
                                // text; the whole text becomes the file path handed to the
                                // controller.
                                Download(scriptEvent, Arguments, arguments);
                                break;

                            case "PROGRAMMOTHERAVR": // Program MotherBoard Avr
                                ProgramMotherAVR(scriptEvent);
                                break;

                            case "PROGRAMTOPAVR": // Program Avr
                                ProgramTopAVR(scriptEvent);
                                break;

                            case "PROGRAMDSP": // Program Dsp
                                ProgramDSP(scriptEvent);
                                break;

                            case "PLAY":
                                // PLAY resolves the sound file under the start-up folder, while
                                // the parse-time check looks under FilesFolder. Both are the same
                                // folder unless FilesFolder has been changed.
                                PlaySound(Arguments[0], scriptEvent);
                                break;

                            case "SENDFILE":
                                // The whole argument text is used as the path, so a path
                                // containing ";" or a drive colon stays intact.
                                UploadFile(arguments, scriptEvent);
                                break;

                            case "PROGRAMAVR": // Program Avr
                                ProgramAVR(scriptEvent);
                                break;

                            case "CONNECT":
                                // Split never returns an empty array, so the no-argument case is
                                // in practice the single empty string produced by "CONNECT" or
                                // "CONNECT:".
                                if (Arguments.Length == 0 || Arguments[0].Equals(""))
                                {
                                    // The return value is ignored. A failed reconnect shows only
                                    // through its events, and the run goes on unless EXITONFAIL
                                    // made HandleException stop it.
                                    ReconnectConnectCommandController(scriptEvent);
                                }
                                else
                                {
                                    // "$name" is replaced by a value stored with SETVARIABLE
                                    // earlier in this run. An unknown name throws, and that
                                    // exception ends the whole run through the outer catch.
                                    if (Arguments[0].StartsWith("$"))
                                        Arguments[0] = m_VariablesDictionary[Arguments[0].Substring(1)];

                                    // CONNECT with arguments needs all eight. Fewer throw
                                    // IndexOutOfRange, which stops the run.
                                    ConnectCommandController(Arguments[0], Arguments[1], Arguments[2], Arguments[3], Arguments[4], Arguments[5], Arguments[6], Arguments[7], scriptEvent);
                                }
                                break;

                            case "DISCONNECT":
                                // FireEvent is true here, so the disconnect raises the normal
                                // result event itself. With no open session the null access is
                                // caught inside and nothing is reported.
                                DisconnectCommandController(true, scriptEvent);
                                break;

                            case "GETSYSINFO":
                                GetSysInfo(scriptEvent);
                                break;

                            case "GETPQX1INFO":
                                // The protocol tag is converted here. The other arguments are
                                // passed in the same order as for CONNECT.
                                GetE0Info(Arguments[0], Arguments[1], Arguments[2], Arguments[3], Arguments[4], Arguments[5], GetProtocolType(Arguments[6]), Arguments[7], scriptEvent);
                                break;

                            case "GETSNAPSHOT":
                                // Arguments are path, file name, extension, append flag and
                                // whether to open the output window. With no session GetSnapShot
                                // does nothing and Success stays true, so the retry below does not
                                // loop.
                                GetSnapShot(Arguments[0], Arguments[1], Arguments[2], Arguments[3], Arguments[4], scriptEvent);

                                // A failed snapshot decrements the index, so the loop's ++i runs
                                // this same line again. The snapshot is retried until it succeeds
                                // or the run is aborted.
                                if (!scriptEvent.Success)
                                    i--;
                                break;

                            case "CREATEFILE":
                                // A "$name" first argument is replaced by a stored variable before
                                // the file is created.
                                if (Arguments[0].StartsWith("$"))
                                    Arguments[0] = m_VariablesDictionary[Arguments[0].Substring(1)];

                                // Arguments are path, prefix, file name, extension, initial text
                                // and variable name. The file is written at once and its path is
                                // registered for later "$name" use.
                                CreateFile(Arguments[0], Arguments[1], Arguments[2], Arguments[3], Arguments[4], Arguments[5]);
                                break;

                            case "WRITETOFILE":
                                // The second argument of PrintToTextFile is the prefix, which is
                                // empty here. A line break is always added after the text.
                                PrintToTextFile(Arguments[0], "", Arguments[1], Arguments[2], Arguments[3], Arguments[4] + "\r\n");
                                break;

                            case "GETAVRUPLOADSTATUS":
                                // The AVR and DSP upload status queries store their decoded reply
                                // as the value a following CONTINUEIF checks.
                                GetAVRUploadStatus(scriptEvent);
                                break;

                            case "GETDSPUPLOADSTATUS":
                                GetDSPUploadStatus(scriptEvent);
                                break;

                            case "GETCONFIGURATION":
                                // With exactly one argument, that argument decides whether the
                                // configuration is also written to an .spc file. Otherwise nothing
                                // is saved.
                                if (Arguments.Length == 1)
                                    GetConfiguration(scriptEvent, Arguments[0].ToUpper());
                                else
                                    GetConfiguration(scriptEvent, "FALSE");
                                break;

                            case "SETCONFIGURATIONPARAMETER":
                                // m_SavedMeterParams must have been loaded by GETCONFIGURATION
                                // first. The parameter is added when missing and replaced when
                                // present.
                                if (!m_SavedMeterParams.ContainsKey(Arguments[0]))
                                    m_SavedMeterParams.Add(Arguments[0], Parser.ParseParam(Arguments[0], Arguments[1]));
                                else
                                    m_SavedMeterParams[Arguments[0]] = Parser.ParseParam(Arguments[0], Arguments[1]);
                                break;

                            case "SETCONFIGURATION":
                                // Sends whatever m_SavedMeterParams holds. With a session but no
                                // configuration read, the Remove call inside SetConfiguration
                                // throws and is reported through HandleException.
                                SetConfiguration(m_SavedMeterParams, scriptEvent);
                                break;

                            case "SETSYSINFO":
                                // Sends m_SavedSysInfo as it stands after every SET line run since
                                // the last GETSYSINFO.
                                SetSysInfo(m_SavedSysInfo, scriptEvent);
                                break;

                            case "SETFPGAVERSION":
                                // Only the lowest byte of the number is kept on little-endian
                                // machines. For example, 258 gives 2.
                                int fpga = Int32.Parse(Arguments[0]);
                                byte[] fpgaBytes = BitConverter.GetBytes(fpga);
                                m_SavedSysInfo.FPGA = fpgaBytes[0];
                                break;

                            case "SETMACADDRESS":
                                // The MAC address is given as hexadecimal digits without
                                // separators. The parser requires 12 digits, so "00A0B0C0D0E0" is
                                // accepted as written.
                                m_SavedSysInfo.MACAddress = ulong.Parse(Arguments[0], System.Globalization.NumberStyles.HexNumber);
                                break;

                            case "SETSERIALNUMBER":
                                // Stored exactly as written. The parse-time check requires exactly
                                // ten characters, but the engine itself accepts any length.
                                m_SavedSysInfo.SerialNumber = Arguments[0];
                                break;

                            case "SETCOMBAUDRATE":
                                // Int32.Parse throws on text that is not a whole number, which
                                // ends the run through the outer catch; the parse-time check only
                                // tests that one non-empty argument exists.
                                m_SavedSysInfo.ComBaudRate = Int32.Parse(Arguments[0]);
                                break;

                            case "SETUSBBAUDRATE":
                                m_SavedSysInfo.USBBaudRate = Int32.Parse(Arguments[0]);
                                break;

                            case "SETCLBAUDRATE":
                                m_SavedSysInfo.CLBaudRate = Int32.Parse(Arguments[0]);
                                break;

                            case "SETRS485BAUDRATE":
                                m_SavedSysInfo.RS485BaudRate = Int32.Parse(Arguments[0]);
                                break;

                            case "SETMETERNAME":
                                // The meter name is ignored when no configuration has been read
                                // yet.
                                if (m_SavedMeterParams != null)
                                    m_SavedMeterParams.MeterName = Arguments[0];
                                break;

                            // The model name is written both to the system info and, when a
                            // configuration has been read, to the meter parameters.
                            case "SETMODELNAME":
                                m_SavedSysInfo.ModelName = Arguments[0];
                                if (m_SavedMeterParams != null)
                                    m_SavedMeterParams.MeterModel = Arguments[0];
                                break;

                            case "SETIPADDRESS":
                                // IPAddress.Parse throws on malformed text and ends the run
                                // through the outer catch. ParseCommands runs the same parse
                                // beforehand for SETIPADDRESS, SETGATEWAY, SETSUBNET and
                                // SETREMOTEIPADDRESS.
                                m_SavedSysInfo.IP = IPAddress.Parse(Arguments[0]);
                                break;

                            case "SETIPPORT":
                                m_SavedSysInfo.Port = Int32.Parse(Arguments[0]);
                                break;

                            case "SETREMOTEIPPORT":
                                m_SavedSysInfo.RemotePort = Int32.Parse(Arguments[0]);
                                break;

                            case "SETREMOTEIPADDRESS":
                                m_SavedSysInfo.RemoteIP = IPAddress.Parse(Arguments[0]);
                                break;

                            case "SETGATEWAY":
                                m_SavedSysInfo.Gateway = IPAddress.Parse(Arguments[0]);
                                break;

                            case "SETSUBNET":
                                m_SavedSysInfo.Subnet = IPAddress.Parse(Arguments[0]);
                                break;

                            case "COMPUTERTIME":
                                scriptEvent.Success = true;
                                // The reply is the PC clock in the format "yyyy-MM-dd HH:mm:ss".
                                // It is not stored in m_CurrentCommandResult, so a following
                                // CONTINUEIF still tests the previous reply.
                                scriptEvent.Message = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                scriptEvent.DataString = scriptEvent.Message;
                                OnCommandCompleted(scriptEvent);
                                break;

                            case "GETVERSIONS":
                                GetVersions(scriptEvent);
                                break;

                            case "GETPHASECORRECTIONFACTORS":
                                // A plain user command with a fixed code; its decoded reply
                                // becomes the value a following CONTINUEIF checks.
                                ExecuteUserCommand(scriptEvent, "u11");
                                break;

                            case "WAIT":
                                // A value that is not a whole number throws and ends the run
                                // through the outer catch.
                                int waitTime = Int32.Parse(Arguments[0]);

                                // The wait time is in milliseconds, from 0 to 1000000. It is slept
                                // in 100 ms steps.
                                if (waitTime >= 0 && waitTime <= 1000000)
                                {
                                    // ProgressEvent marks the per-second events raised during the
                                    // wait. It is cleared before the final result event below.
                                    scriptEvent.ProgressEvent = true;

                                    // The loop sleeps ceil(waitTime / 100) times. For example 250
                                    // ms sleeps three times, 300 ms in total, and a wait of 0 does
                                    // not sleep at all.
                                    for (int remaining = waitTime; remaining > 0; remaining -= 100)
                                    {
                                        Thread.Sleep(100);

                                        // A progress event is raised on each whole second left,
                                        // carrying the remaining seconds. For example, 2500 gives
                                        // events at 2000 and 1000, showing "2" and "1". Abort is
                                        // only checked at those points, and a wait shorter than
                                        // 1000 ms cannot be aborted. Setting remaining to 0 ends
                                        // the loop after the decrement.
                                        if (remaining % 1000 == 0)
                                        {
                                            scriptEvent.DataString = (remaining / 1000).ToString();
                                            OnCommandCompleted(scriptEvent);

                                            if (m_Abort)
                                                remaining = 0;
                                        }
                                    }

                                    scriptEvent.ProgressEvent = false;
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    scriptEvent.Success = false;
                                    scriptEvent.Message = "Wait time is below zero or > 10000 seconds!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "CONTINUEIF":
                                // The test uses the result of the last command that stored
                                // m_CurrentCommandResult, so the command whose answer is being
                                // checked must come directly before CONTINUEIF. The comparison is
                                // case-sensitive and needs an exact "CONTAINS" or "STARTSWITH".
                                if (Arguments[0] == "CONTAINS" && m_CurrentCommandResult.Contains(Arguments[1]))
                                {
                                    scriptEvent.Success = true;
                                    // Method names the check for listeners, and Message and
                                    // DataString are emptied so the passed event carries none of
                                    // the previous command's text.
                                    scriptEvent.Method = "CONTINUEIF";
                                    scriptEvent.Message = "";
                                    scriptEvent.DataString = "";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (Arguments[0] == "STARTSWITH" && m_CurrentCommandResult.StartsWith(Arguments[1]))
                                {
                                    scriptEvent.Success = true;
                                    scriptEvent.Method = "CONTINUEIF";
                                    scriptEvent.Message = "";
                                    scriptEvent.DataString = "";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    // A failed condition closes the meter session and stops the
                                    // run whatever EXITONFAIL says. HandleException is only called
                                    // when the disconnect itself fails.
                                    if (!DisconnectCommandController(true, scriptEvent))
                                        HandleException(scriptEvent);

                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.ExecutionStopped = true;
                                    scriptEvent.Message = "Execution stopped. Conditional exection failed.\r\nAnswer from command: " + m_CurrentCommandResult + "\r\nExpexted value: " + Arguments[1];
                                    // Moving the index to the end stops the run after this line.
                                    i = m_Commands.Count();

                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "GETREALTIMETESTDATA":
                                ExecuteUserCommand(scriptEvent, "?1A");
                                // RTTD keeps the last parsed real-time test data.
                                // TESTREALTIMETESTDATA compares against it, so GETREALTIMETESTDATA
                                // must run first.
                                RTTD = Parser.ParseRealTimeTestData(scriptEvent.RawData);
                                break;

                            case "RESETCALIBRATIONPOINTS":
                                ExecuteUserCommand(scriptEvent, "?1K");
                                // The meter's points are reset first, and then the local list of
                                // points collected by SAVECALIBRATIONPOINT is cleared to match.
                                CompensationPointDictionary.Clear();
                                break;

                            case "DOWNLOADCALIBRATIONPOINTS":
                                ExecuteUserCommand(scriptEvent, "?1L");

                                // The reply table holds six points starting at byte 26. Each point
                                // is five 4-byte floats: set point and I1 to I4. The loop
                                // therefore reads bytes 26 to 145 inclusive. A shorter reply
                                // throws and is reported as a failure without an event.
                                byte[] table = scriptEvent.RawData;
                                string tableText = string.Empty;
                                int tableIndex = 26;

                                tableText += "Calibration table\r\n******************\r\n";

                                try
                                {
                                    for (int point = 0; point < 6; point++)
                                    {
                                        // Floats are read in the machine's byte order, as
                                        // BitConverter always does, and each read moves the index
                                        // on by four bytes.
                                        float setPointValue = BitConverter.ToSingle(table, tableIndex); tableIndex += 4;
                                        float current1 = BitConverter.ToSingle(table, tableIndex); tableIndex += 4;
                                        float current2 = BitConverter.ToSingle(table, tableIndex); tableIndex += 4;
                                        float current3 = BitConverter.ToSingle(table, tableIndex); tableIndex += 4;
                                        float current4 = BitConverter.ToSingle(table, tableIndex); tableIndex += 4;

                                        // Each point becomes one text line with at least two and
                                        // at most five decimals per value, so a set point of 1.5
                                        // prints as "1.50".
                                        tableText += string.Format("Set point: {0:0.00###}. I1: {1:0.00###}, I2: {2:0.00###}, I3: {3:0.00###}, I4: {4:0.00###}\r\n",
                                            setPointValue, current1, current2, current3, current4);
                                    }

                                    scriptEvent.Message = tableText;
                                    scriptEvent.DataString = tableText;
                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = true;
                                    scriptEvent.UnrecognizedCommand = false;

                                    OnCommandCompleted(scriptEvent);
                                }
                                catch (Exception ex)
                                {
                                    string str3 = ex.ToString();
                                    scriptEvent.Message = str3;
                                    scriptEvent.Success = false;
                                }
                                break;

                            case "UPLOADCALIBRATIONPOINTS":
                                // Counts the points written to the file copy below, so at most six
                                // are written.
                                int cnt = 0;
                                try
                                {
                                    // The 23-byte frame is a 3-byte command followed by five
                                    // 4-byte floats (3 + 20). Only the point with the highest set
                                    // point is sent, because the SortedDictionary keeps keys in
                                    // ascending order and ElementAt(Count - 1) takes the last one.
                                    // An empty list throws and is silently skipped.
                                    byte[] bw = new byte[23];
                                    int index = 0;
                                    
                                    // The three header bytes are the ASCII codes of the characters
                                    // shown, written before the float values.
                                    bw[index] = Convert.ToByte('?'); index++; 
                                    bw[index] = Convert.ToByte('E'); index++; 
                                    bw[index] = Convert.ToByte('J'); index++;

                                    KeyValuePair<float, CalibrationPoint> kvp = CompensationPointDictionary.ElementAt(CompensationPointDictionary.Count - 1);

                                    // Each value is written as a 4-byte float in machine byte
                                    // order, so the frame is 3 + 5 × 4 = 23 bytes.
                                    byte[] setPoint = BitConverter.GetBytes((float)kvp.Key);
                                    byte[] pv_1 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_1);
                                    byte[] pv_2 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_2);
                                    byte[] pv_3 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_3);
                                    byte[] pv_4 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_4);

                                    setPoint.CopyTo(bw, index); index += 4;
                                    pv_1.CopyTo(bw, index); index += 4;
                                    pv_2.CopyTo(bw, index); index += 4;
                                    pv_3.CopyTo(bw, index); index += 4;
                                    pv_4.CopyTo(bw, index); index += 4; 

                                    // SendByteArray logs exactly the 23 bytes built here and
                                    // raises the result event. Its own failures go through
                                    // HandleException inside it, not the empty catch below.
                                    SendByteArray(scriptEvent, bw);
                                }
                                catch
                                { }

                                try
                                {
                                    // The file lives in the user temp folder and FileMode.Create
                                    // recreates it on every upload, so it only ever holds the
                                    // latest copy.
                                    using (FileStream fs = new FileStream(Path.Combine(Path.GetTempPath(), "CompensationFactors.bin"), FileMode.Create))
                                    {
                                        fs.WriteByte(Convert.ToByte('?'));
                                        fs.WriteByte(Convert.ToByte('E'));
                                        fs.WriteByte(Convert.ToByte('J'));

                                        // The file copy holds at most the six lowest set points,
                                        // in ascending order, after the same 3-byte header.
                                        foreach (KeyValuePair<float, CalibrationPoint> kvp in CompensationPointDictionary)
                                        {
                                            ++cnt;
                                            if (cnt > 6)
                                                break;

                                            byte[] setPoint = BitConverter.GetBytes((float)kvp.Key);
                                            byte[] pv_1 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_1);
                                            byte[] pv_2 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_2);
                                            byte[] pv_3 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_3);
                                            byte[] pv_4 = BitConverter.GetBytes((float)kvp.Value.ProcessValue_4);

                                            fs.Write(setPoint, 0, 4);
                                            fs.Write(pv_1, 0, 4);
                                            fs.Write(pv_2, 0, 4);
                                            fs.Write(pv_3, 0, 4);
                                            fs.Write(pv_4, 0, 4);
                                        }
                                    }
                                }
                                catch
                                { }
                                break;

                            case "DOWNLOADCALCONST":
                                ExecuteUserCommand(scriptEvent, "u10");

                                // The constants are read as doubles starting at byte 115. The text
                                // dump covers 32 values, from 115 to 363 in steps of 8.
                                byte[] data = new byte[0];

                                data = scriptEvent.RawData;

                                string str = string.Empty;

                                str += "Calibration constants:\r\n";
                                str += "**********************\r\n";

                                for (int k = 115; k < 371; k += 8)
                                {
                                    str += BitConverter.ToDouble(data, k).ToString() + "\r\n";
                                }

                                // The dictionary is cleared so that running the download again
                                // does not make Add throw on duplicate keys. TESTCALCONST looks up
                                // these short keys, such as "VGL1".
                                m_CalibrationconstantsDictionary.Clear();

                                // The named constants use the first 22 of those doubles, bytes 115
                                // to 290: VGain, VOffset, IGain and IOffset (four each), then
                                // HVGain and HVOffset (three each).
                                int index2 = 115;

                                // Each value goes both into the dictionary under its short key and
                                // into the matching m_CalibConst property, and index2 moves on by
                                // 8 bytes per value.
                                m_CalibrationconstantsDictionary.Add("VGL1", BitConverter.ToDouble(data, index2)); m_CalibConst.VGain_L1 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("VGL2", BitConverter.ToDouble(data, index2)); m_CalibConst.VGain_L2 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("VGL3", BitConverter.ToDouble(data, index2)); m_CalibConst.VGain_L3 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("VGL4", BitConverter.ToDouble(data, index2)); m_CalibConst.VGain_L4 = BitConverter.ToDouble(data, index2); index2 += 8;

                                m_CalibrationconstantsDictionary.Add("VOL1", BitConverter.ToDouble(data, index2)); m_CalibConst.VOffset_L1 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("VOL2", BitConverter.ToDouble(data, index2)); m_CalibConst.VOffset_L2 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("VOL3", BitConverter.ToDouble(data, index2)); m_CalibConst.VOffset_L3 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("VOL4", BitConverter.ToDouble(data, index2)); m_CalibConst.VOffset_L4 = BitConverter.ToDouble(data, index2); index2 += 8;

                                m_CalibrationconstantsDictionary.Add("IGL1", BitConverter.ToDouble(data, index2)); m_CalibConst.IGain_L1 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("IGL2", BitConverter.ToDouble(data, index2)); m_CalibConst.IGain_L2 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("IGL3", BitConverter.ToDouble(data, index2)); m_CalibConst.IGain_L3 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("IGL4", BitConverter.ToDouble(data, index2)); m_CalibConst.IGain_L4 = BitConverter.ToDouble(data, index2); index2 += 8;

                                m_CalibrationconstantsDictionary.Add("IOL1", BitConverter.ToDouble(data, index2)); m_CalibConst.IOffset_L1 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("IOL2", BitConverter.ToDouble(data, index2)); m_CalibConst.IOffset_L2 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("IOL3", BitConverter.ToDouble(data, index2)); m_CalibConst.IOffset_L3 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("IOL4", BitConverter.ToDouble(data, index2)); m_CalibConst.IOffset_L4 = BitConverter.ToDouble(data, index2); index2 += 8;

                                m_CalibrationconstantsDictionary.Add("HVGL1", BitConverter.ToDouble(data, index2)); m_CalibConst.HVGain_L1 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("HVGL2", BitConverter.ToDouble(data, index2)); m_CalibConst.HVGain_L2 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("HVGL3", BitConverter.ToDouble(data, index2)); m_CalibConst.HVGain_L3 = BitConverter.ToDouble(data, index2); index2 += 8;

                                m_CalibrationconstantsDictionary.Add("HVOL1", BitConverter.ToDouble(data, index2)); m_CalibConst.HVOffset_L1 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("HVOL2", BitConverter.ToDouble(data, index2)); m_CalibConst.HVOffset_L2 = BitConverter.ToDouble(data, index2); index2 += 8;
                                m_CalibrationconstantsDictionary.Add("HVOL3", BitConverter.ToDouble(data, index2)); m_CalibConst.HVOffset_L3 = BitConverter.ToDouble(data, index2); index2 += 8;

                                // The event shows all 32 raw values, including the ten after the
                                // named ones.
                                scriptEvent.DataString = str;
                                scriptEvent.Message = str;
                                scriptEvent.ScriptCommand = singleLine;
                                scriptEvent.Success = true;
                                scriptEvent.UnrecognizedCommand = false;

                                OnCommandCompleted(scriptEvent);
                                break;

                            case "USERCOMMAND":
                                // The whole argument text is sent, so ";" and ":" inside a user
                                // command are kept.
                                ExecuteUserCommand(scriptEvent, arguments);
                                break;

                            case "USERCOMMANDSAVETOFILE":
                                // Arguments are the command text and the file path, so the command
                                // itself cannot contain ";".
                                ExecuteUserCommandSaveToFile(scriptEvent, Arguments[0], Arguments[1]);
                                break;

                            case "USERCOMMANDNODATA":
                                // Like USERCOMMAND, the whole argument text is sent as the
                                // command, so ";" inside it is kept.
                                ExecuteUserCommandNoData(scriptEvent, arguments);
                                break;

                            case "TOPAVR":
                                // TOPAVR and TOPAVRNODATA also pass the whole argument text, each
                                // under its own controller command name.
                                ExecuteTopAVRCommand(scriptEvent, arguments);
                                break;

                            case "TOPAVRNODATA":
                                ExecuteTopAVRCommandNoData(scriptEvent, arguments);
                                break;

                            case "DOWNLOADENERGY": // Download
                                // A "$name" argument is replaced by a file path registered by
                                // CREATEFILE earlier in this run. The download is then written to
                                // that file.
                                if (arguments.StartsWith("$"))
                                    arguments = m_FileNamesDictionary[arguments.Substring(1)];

                                DownloadEnergy(scriptEvent, Arguments, arguments);
                                break;

                            case "DOWNLOADMINMAX": // Download
                                // Same "$name" rule as DOWNLOADENERGY; a name not registered by
                                // CREATEFILE in this run throws and ends the run.
                                if (arguments.StartsWith("$"))
                                    arguments = m_FileNamesDictionary[arguments.Substring(1)];

                                DownloadMinMax(scriptEvent, Arguments, arguments);
                                break;

                            case "SETTIME":
                                // The PC clock is sent as "LG" followed by the date and time, then
                                // ";000;" and a line break. For example,
                                // "LG2024-01-31;13:05:09;000;\r\n".
                                string timeCommand = "LG" + DateTime.Now.ToString("yyyy-MM-dd;HH:mm:ss") + ";000;\r\n";
                                // Sent as a no-data command, but the reply text still becomes the
                                // value a following CONTINUEIF checks.
                                ExecuteUserCommandNoData(scriptEvent, timeCommand);
                                break;

                            case "GETREALTIMETESTWAVEFORM":
                                // The CommandData form of ExecuteUserCommand is used so the
                                // argument list reaches the controller unchanged and its first
                                // entry also sets TestWaveformPeriods.
                                CommandData cd = new CommandData();
                                cd.Command = "GETREALTIMETESTWAVEFORM";
                                cd.Arguments = Arguments;

                                ExecuteUserCommand(scriptEvent, cd);

                                // The waveform is always parsed as one period here, whatever
                                // period count was passed as the argument.
                                RTTW = ParseRealTimeTestWaveforms(scriptEvent.RawData, 1);
                                break;

                            case "TESTCALCONST":
                                if (Arguments[0].StartsWith("$"))
                                    Arguments[0] = m_VariablesDictionary[Arguments[0].Substring(1)];

                                // Arguments are name, min, max, path, file name, extension and
                                // append flag. The limits are parsed before the call, so bad
                                // numbers throw and end the run.
                                TestCalibrationConstants(Arguments[0], Double.Parse(Arguments[1]), Double.Parse(Arguments[2]), Arguments[3], Arguments[4], Arguments[5], Arguments[6], scriptEvent);
                                break;

                            case "SAVECALIBRATIONPOINT":
                                try
                                {
                                    double dd = Double.Parse(Arguments[0]);
                                    // A zero set point is stored with zero currents and needs no
                                    // snapshot. Any other set point takes LS_IRMS1 to LS_IRMS4
                                    // from the latest GETSNAPSHOT. A duplicate set point makes Add
                                    // throw, and that is reported as a failure without an event.
                                    if (dd == 0)
                                        CompensationPointDictionary.Add(float.Parse(Arguments[0]), new CalibrationPoint(float.Parse(Arguments[0]), 0, 0, 0, 0));
                                    else
                                    {
                                        // With no snapshot taken yet, the list access throws, and
                                        // the catch below reports the failure without raising an
                                        // event.
                                        int lastIndex = m_SnapShotDataBlockSeries.SnapShotValues.Count - 1;
                                        CompensationPointDictionary.Add(
                                            float.Parse(Arguments[0]),
                                            new CalibrationPoint(float.Parse(Arguments[0]),
                                                (float)m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary["LS_IRMS1"].data,
                                                (float)m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary["LS_IRMS2"].data,
                                                (float)m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary["LS_IRMS3"].data, 
                                                (float)m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary["LS_IRMS4"].data));
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string str2 = ex.ToString();
                                    scriptEvent.Message = str2;
                                    scriptEvent.Success = false;
                                }
                                break;

                            case "TESTREALTIMETESTDATA":
                                // Arguments are name, min and max; the name selects a field of
                                // RTTD. Numbers that cannot be parsed throw and end the run.
                                TestRealTimeData(Arguments[0], Double.Parse(Arguments[1]), Double.Parse(Arguments[2]), scriptEvent);
                                break;

                            case "TESTENERGYSNAPSHOTVALUE":
                                // Arguments are parameter name, U, I, phase in degrees, limit in
                                // percent, then path, file name, extension and append flag.
                                TestEnergySnapShot(Arguments[0], Double.Parse(Arguments[1]), Double.Parse(Arguments[2]), Double.Parse(Arguments[3]), Double.Parse(Arguments[4]), Arguments[5], Arguments[6], Arguments[7], Arguments[8], scriptEvent);
                                break;

                            case "SETVARIABLE":
                                try
                                {
                                    // A name set again is overwritten rather than causing Add to
                                    // throw.
                                    if (m_VariablesDictionary.ContainsKey(Arguments[0]))
                                        m_VariablesDictionary.Remove(Arguments[0]);
                                    // With fewer than two arguments, reading Arguments[1] throws
                                    // and the empty catch hides it, so the variable is simply not
                                    // set and no event reports it.
                                    m_VariablesDictionary.Add(Arguments[0], Arguments[1]);
                                }
                                catch
                                { }
                                break;

                            case "TESTSNAPSHOTVALUE":
                                if (Arguments[0].StartsWith("$"))
                                    Arguments[0] = m_VariablesDictionary[Arguments[0].Substring(1)];

                                // Arguments are name, min, max, path, file name, extension and
                                // append flag, as for TESTCALCONST.
                                TestSnapShotValue(Arguments[0], Double.Parse(Arguments[1]), Double.Parse(Arguments[2]), Arguments[3], Arguments[4], Arguments[5], Arguments[6], scriptEvent);
                                break;

                            case "OPENSERIALPORT":
                                try
                                {
                                    // Success starts false here. The message stays empty on the
                                    // success path and is set only on the two failure paths.
                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.UnrecognizedCommand = false;

                                    // Only one lab-equipment port is held. A second open while the
                                    // port is open reports a failure but leaves the existing port
                                    // in use.
                                    if (m_SerialPort != null && m_SerialPort.IsOpen)
                                        scriptEvent.Message = Arguments[0] + " already open!";
                                    else
                                    {
                                        // The baud rate must parse as a number. Other settings
                                        // keep the SerialPort defaults: 8 data bits, no parity and
                                        // one stop bit.
                                        m_SerialPort = new SerialPort(Arguments[0], Int32.Parse(Arguments[1]));

                                        // "NONE" (ignoring case) disables handshaking. Any other
                                        // value selects RTS/CTS.
                                        if (Arguments[2].ToUpper().Equals("NONE"))
                                            m_SerialPort.Handshake = Handshake.None;
                                        else
                                            m_SerialPort.Handshake = Handshake.RequestToSend;

                                        // Open throws when the port does not exist or is in use,
                                        // and the catch below turns that into the failure message.
                                        m_SerialPort.Open();
                                        scriptEvent.Success = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    scriptEvent.Message = "Cannot open COM port!\r\nException: " + ex.ToString();
                                }

                                // One event either way. A failed open does not go through
                                // HandleException, so EXITONFAIL does not stop the run here.
                                OnCommandCompleted(scriptEvent);
                                break;

                            case "CLOSESERIALPORT":
                                scriptEvent.ScriptCommand = singleLine;
                                scriptEvent.Success = false;
                                scriptEvent.UnrecognizedCommand = false;
                                try
                                {
                                    // If no port was ever opened m_SerialPort is null and the
                                    // close throws, which counts as a failure.
                                    m_SerialPort.Close();
                                    scriptEvent.Success = true;
                                }
                                catch
                                {
                                    scriptEvent.Message = "Cannot close COM port!";
                                }

                                // On failure the port is closed once more, ignoring errors, before
                                // the failure is reported.
                                if (scriptEvent.Success)
                                    OnCommandCompleted(scriptEvent);
                                else
                                {
                                    try { m_SerialPort.Close(); }
                                    catch { }
                                    // HandleException reports the failed close and applies
                                    // EXITONFAIL.
                                    HandleException(scriptEvent);
                                }
                                break;

                            case "SERIALPORTSENDFILE": // Send file
                                scriptEvent.ScriptCommand = singleLine;
                                scriptEvent.Success = false;
                                scriptEvent.UnrecognizedCommand = false;
                                        
                                try
                                {
                                    byte[] buffer = new byte[0];
                                    int NrOfBytesToRead = 0;
                                    string filename = Arguments[0];

                                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                                    {
                                        // The whole file is read into memory in one call and
                                        // written to the port unchanged.
                                        buffer = new byte[fs.Length];
                                        fs.Read(buffer, 0, (int)fs.Length);

                                        NrOfBytesToRead = (int)fs.Length;
                                    }

                                    // Write to COM port
                                    if (m_SerialPort.IsOpen)
                                    {
                                        m_SerialPort.Write(buffer, 0, NrOfBytesToRead);

                                        // The second argument is the time in milliseconds allowed
                                        // for the device to answer. Only bytes already received
                                        // after that pause are read.
                                        Thread.Sleep(Int32.Parse(Arguments[1]));

                                        // ReadExisting decodes with the port's encoding, which is
                                        // ASCII unless changed, and returns an empty string when
                                        // nothing has arrived.
                                        string response = m_SerialPort.ReadExisting();
                                        
                                        scriptEvent.DataString = response;

                                        // Without a third argument, or with a single space, any
                                        // non-empty reply counts as success. Otherwise the reply
                                        // must contain the third argument.
                                        if (Arguments.Count() == 2 || Arguments[2].Equals(" ")) // No check of answer
                                        {
                                            scriptEvent.DataString = response;
                                            // Read all bytes in receive buffer
                                            if (response.Length > 0)
                                                scriptEvent.Success = true;
                                            else
                                                scriptEvent.Message = "No respons from unit!";
                                        }
                                        else
                                        {
                                            scriptEvent.DataString = response;

                                            if (response.Contains(Arguments[2]))
                                                scriptEvent.Success = true;
                                            else
                                                scriptEvent.Message = "No data or error in received data!";

                                        }
                                    }
                                }
                                catch(Exception exc)
                                {
                                    scriptEvent.Message = "Cannot send raw data.\r\nException: " + exc.ToString();
                                    try
                                    {
                                        m_SerialPort.Close();
                                    }
                                    catch
                                    { }

                                    // HandleException raises the failure and applies EXITONFAIL,
                                    // and the return then leaves ExecutionEngine at once: no
                                    // completion check runs and the outer catch is not used.
                                    HandleException(scriptEvent);
                                    // An exception here ends the run: no further lines run.
                                    m_CurrentlyExecuting = false;
                                    return;
                                }

                                        // The reply becomes the value that a following CONTINUEIF
                                        // checks.
                                        m_CurrentCommandResult = scriptEvent.DataString;

                                        // When the port was not open the write is skipped, Success
                                        // stays false with no message, and the line is reported
                                        // through HandleException after the port is closed.
                                        if (scriptEvent.Success)
                                            OnCommandCompleted(scriptEvent);
                                        else
                                        {
                                            try { m_SerialPort.Close(); }
                                            catch { }
                                            HandleException(scriptEvent);
                                        }
                                        break;

                            case "SERIALPORTSENDRAW": // Send raw data
                                try
                                {
                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.UnrecognizedCommand = false;

                                    // Write to COM port
                                    if (m_SerialPort.IsOpen)
                                    {
                                        // The text is sent as written, with no line ending added.
                                        m_SerialPort.Write(Arguments[0]);

                                        Thread.Sleep(Int32.Parse(Arguments[1]));

                                        if (Arguments.Count() == 2 || Arguments[2].Equals(" ")) // No check of answer
                                        {
                                            string response = m_SerialPort.ReadExisting();
                                            scriptEvent.DataString = response;

                                            if (response.Length > 0)
                                                scriptEvent.Success = true;
                                            else
                                                scriptEvent.Message = "No respons from unit!";
                                        }
                                        else
                                        {
                                            string response = m_SerialPort.ReadExisting();
                                            scriptEvent.DataString = response;

                                            if (response.Contains(Arguments[2]))
                                                scriptEvent.Success = true;
                                            else
                                                scriptEvent.Message = "No data or error in received data!";
                                        }
                                    }
                                    else
                                        scriptEvent.Message = "No open COM port. Cannot send data!";
                                }
                                catch (Exception exc)
                                {
                                    scriptEvent.Message = "Cannot send raw data.\r\nException: " + exc.ToString();
                                    HandleException(scriptEvent);
                                    // An exception here ends the run, as in SERIALPORTSENDFILE.
                                    m_CurrentlyExecuting = false;
                                    return;
                                }

                                m_CurrentCommandResult = scriptEvent.DataString;

                                // A failed send, or a reply that does not match, closes the port.
                                // A later serial command then needs OPENSERIALPORT again.
                                if (scriptEvent.Success)
                                    OnCommandCompleted(scriptEvent);
                                else
                                {
                                    try { m_SerialPort.Close(); }
                                    catch { }
                                    HandleException(scriptEvent);
                                }
                                break;

                            case "LOOP":
                                try
                                {
                                    // The first argument is a range "start-end" with both ends
                                    // included. Every "{0}" in the fourth argument is replaced by
                                    // the current value. For example, "1-5" with step 2 sends 1, 3
                                    // and 5, with the given sleep in milliseconds after each
                                    // write.
                                    string commands = Arguments[0];
                                    // A range without "-" makes IndexOf return -1 and Substring
                                    // throw, which the outer catch turns into a failure. For
                                    // example "3-9" with step 3 sends 3, 6 and 9; with step 4 it
                                    // sends 3 and 7.
                                    int step = Int32.Parse(Arguments[1]);
                                    int sleep = Int32.Parse(Arguments[2]);
                                    string gpibCmd = Arguments[3];

                                    int index = commands.IndexOf("-");
                                    int indexPos = index + 1;
                                    int start = Int32.Parse(commands.Substring(0, index));
                                    int end = Int32.Parse(commands.Substring(indexPos, commands.Length - indexPos));

                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.UnrecognizedCommand = false;

                                    // Write to COM port
                                    if (m_SerialPort.IsOpen)
                                    {
                                        try
                                        {
                                            for (int ii = start; ii < end + 1; ii += step)
                                            {
                                                // No line ending is added, so the template must
                                                // carry any terminator the instrument needs.
                                                m_SerialPort.Write(gpibCmd.Replace("{0}", ii.ToString()));

                                                // A sleep of 0 sends the writes back to back with no
                                                // pause.
                                                if (sleep != 0)
                                                    Thread.Sleep(sleep);
                                            }
                                            // End loop

                                            scriptEvent.Success = true;
                                        }
                                        catch
                                        {
                                            scriptEvent.Message = "Cannot loop through all states commands in loop...";
                                            scriptEvent.Success = false;
                                        }
                                    }
                                    else
                                        scriptEvent.Message = "No open COM port. Cannot send data!";

                                }
                                catch
                                {
                                    scriptEvent.Success = false;
                                }

                                // A failure closes the port and goes through HandleException, as
                                // for the other serial lines.
                                if (scriptEvent.Success)
                                    OnCommandCompleted(scriptEvent);
                                else
                                {
                                    try { m_SerialPort.Close(); }
                                    catch { }
                                    HandleException(scriptEvent);
                                }
                                break;

                            case "LOOPGPIB":
                                try
                                {
                                    // LOOPGPIB takes the same four arguments as LOOP: range, step,
                                    // sleep and command template.
                                    string commands = Arguments[0];
                                    int step = Int32.Parse(Arguments[1]);
                                    int sleep = Int32.Parse(Arguments[2]);
                                    string gpibCmd = Arguments[3];

                                    int index = commands.IndexOf("-");
                                    int indexPos = index + 1;
                                    int start = Int32.Parse(commands.Substring(0, index));
                                    int end = Int32.Parse(commands.Substring(indexPos, commands.Length - indexPos));

                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.UnrecognizedCommand = false;

                                    // Write to COM port
                                    if (m_SerialPort.IsOpen)
                                    {
                                        try
                                        {
                                            for (int ii = start; ii < end + 1; ii += step)
                                            {
                                                // Unlike LOOP, each GPIB line gets a line ending.
                                                m_SerialPort.Write(gpibCmd.Replace("{0}", ii.ToString()) + "\r\n");

                                                if (sleep != 0)
                                                    Thread.Sleep(sleep);
                                            }
                                            // End loop

                                            scriptEvent.Success = true;
                                        }
                                        catch
                                        {
                                            scriptEvent.Message = "Cannot loop through all states commands in loop...";
                                            scriptEvent.Success = false;
                                        }
                                    }
                                    else
                                        scriptEvent.Message = "No open COM port. Cannot send data!";

                                }
                                catch
                                {
                                    scriptEvent.Success = false;
                                }

                                if (scriptEvent.Success)
                                    OnCommandCompleted(scriptEvent);
                                else
                                {
                                    try { m_SerialPort.Close(); }
                                    catch { }
                                    HandleException(scriptEvent);
                                }
                                break;

                            case "SERIALPORTSENDGPIBNODATA": // Send raw data
                                try
                                {
                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.UnrecognizedCommand = false;

                                    // Write to COM port
                                    if (m_SerialPort.IsOpen)
                                    {
                                        // The whole argument text is sent, so ";" inside a GPIB
                                        // command is kept.
                                        m_SerialPort.Write(arguments + "\r\n");
                                        scriptEvent.Success = true;

                                        // After the command, the standard "*ESR?" query reads the
                                        // event status register. An answer that does not start
                                        // with "0" means the instrument flagged an error. A read
                                        // taking longer than 1000 ms throws, and that counts as a
                                        // failure.
                                        m_SerialPort.Write("*ESR?" + "\r\n");
                                        m_SerialPort.ReadTimeout = 1000;
                                        // ReadLine waits for the port's NewLine, "\n" by default,
                                        // so a "\r\n" reply arrives with the "\r" still attached;
                                        // the StartsWith test is unaffected.
                                        string response = m_SerialPort.ReadLine();

                                        if (!response.StartsWith("0"))
                                        {
                                            scriptEvent.Success = false;
                                            scriptEvent.Message = "GPIB command error: " + response;
                                        }
                                    }
                                    else
                                        scriptEvent.Message = "No open COM port. Cannot send data!";
                                        
                                }
                                catch
                                {
                                    // A read timeout or a null port both end here as a failure
                                    // without a message.
                                    scriptEvent.Success = false;
                                }

                                if (scriptEvent.Success)
                                    OnCommandCompleted(scriptEvent);
                                else
                                {
                                    try { m_SerialPort.Close(); }
                                    catch { }
                                    HandleException(scriptEvent);
                                }
                                break;

                            case "SERIALPORTSENDRAWNODATA": // Send raw data
                                try
                                {
                                    scriptEvent.ScriptCommand = singleLine;
                                    scriptEvent.Success = false;
                                    scriptEvent.UnrecognizedCommand = false;
                                    
                                    // Write to COM port
                                    if (m_SerialPort.IsOpen)
                                    {
                                        // No line ending is added and no reply is read.
                                        m_SerialPort.Write(arguments);

                                        scriptEvent.Success = true;
                                    }
                                    else
                                        scriptEvent.Message = "No open COM port. Cannot send data!";
                                }
                                catch
                                { }

                                // A closed port, or an exception swallowed above, is reported
                                // through HandleException after the port is closed.
                                if (scriptEvent.Success)
                                    OnCommandCompleted(scriptEvent);
                                else
                                {
                                    try { m_SerialPort.Close(); }
                                    catch { }
                                    HandleException(scriptEvent);
                                }
                                break;

                            case "SETSERIALNUMBERPQ":
                                // The argument is appended to a fixed prefix and sent as a user
                                // command, so its reply becomes the CONTINUEIF value.
                                ExecuteUserCommand(scriptEvent, "*;7" + Arguments[0]);
                                break;
                                  
                            case "ECHOON":
                                // Takes effect from the next line, because Echo_on for this line
                                // was copied before the switch.
                                ECHO_ON = true;
                                break;

                            case "ECHOOFF":
                                ECHO_ON = false;
                                break;

                            case "EXIT":
                                scriptEvent.ScriptCommand = singleLine;
                                scriptEvent.Success = true;
                                scriptEvent.UnrecognizedCommand = false;
                                scriptEvent.Message = "Execution stopped.";
                                OnCommandCompleted(scriptEvent);

                                // Setting i to the last index makes this the final pass. EXIT then
                                // reports ExecutionCompleted through the end-of-loop check,
                                // because Success is true.
                                i = (m_Commands.Count()-1);
                                break;

                            case "SHOWERRORLIST":
                                // The list is shown but not cleared; only CLEARERRORLIST or a new
                                // run empties it.
                                scriptEvent.DataString = "\r\n#########################################\r\n" +
                                    "############## ERROR LIST: ##############\r\n#########################################\r\n" +
                                    m_ErrorList + "\r\n#########################################\r\n";
                                OnCommandCompleted(scriptEvent);
                                break;

                            
                            case "CLEARERRORLIST":
                                m_ErrorList = string.Empty;
                                break;
                            
                            // Subscripts are expanded before the run, so this line does nothing at
                            // run time. The parser only checks that the file exists.
                            case "RUNSUBSCRIPT":
                                break;
                            #endregion                            
                                            

                            default:
                                // Unrecognised names are reported without going through
                                // HandleException, so EXITONFAIL does not stop the run on them.
                                scriptEvent.ScriptCommand = singleLine;
                                scriptEvent.Success = false;
                                scriptEvent.UnrecognizedCommand = true;

                                scriptEvent.Message = "Unrecognized command!";
                                OnCommandCompleted(scriptEvent);
                                break;
                        }
                    }

                    // Completion is reported only when the last line itself succeeded. A failing
                    // last line ends the run without an ExecutionCompleted event.
                    if (i == m_Commands.Count() - 1 && scriptEvent.Success)
                    {
                        // The same args object is raised again with ExecutionCompleted set, so
                        // listeners see the last line's result a second time.
                        scriptEvent.ExecutionCompleted = true;
                        OnCommandCompleted(scriptEvent);
                    }
                }
            }
            catch (Exception ex)
            {
                // A fresh args object is used, so the report carries none of the failing line's
                // fields, such as its line number or command name.
                ScriptCommandCompletedEventArgs scriptEvent = new ScriptCommandCompletedEventArgs();
                scriptEvent.ExecutionStopped = true;
                scriptEvent.ProgressEvent = false;
                scriptEvent.ExecutionCompleted = false;
                scriptEvent.Parsing = false;
                scriptEvent.StartExecuting = false;
                scriptEvent.Message = "Exception in script thread: " + ex.ToString();

                OnCommandCompleted(scriptEvent);
            }
            // Reached after the loop ends or the outer catch finishes. The serial cases that
            // return early clear the flag themselves before returning.
            m_CurrentlyExecuting = false;
        }

        /// <summary>
        /// Reads one snapshot with "?3I00", appends it to the series, and writes its values to a
        /// file. Later tests read from the newest entry, and the energy test needs the two newest.
        /// The series grows for the whole lifetime of this object and is not reset by a new run.
        /// </summary>
        private void GetSnapShot(string path, string fileName, string extension, string append, string printResultInOutputWindow, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    // The snapshot request is a fixed user command; SnapShotDataBlock turns the
                    // reply into named, time-stamped values.
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "USERCOMMAND", Arguments = new string[] { "?3I00" } });

                    SnapShotDataBlock ssdb = new SnapShotDataBlock();

                    ssdb.ParseSnapShotData(buffer);

                    // The list is created on first use, so the series can start without one.
                    if (m_SnapShotDataBlockSeries.SnapShotValues == null)
                        m_SnapShotDataBlockSeries.SnapShotValues = new List<SnapShotDataBlock>();

                    m_SnapShotDataBlockSeries.SnapShotValues.Add(ssdb);

                    string str = string.Empty;

                    int lastIndex = m_SnapShotDataBlockSeries.SnapShotValues.Count - 1;

                    // Only the snapshot just taken is printed, one line per value in the
                    // dictionary's enumeration order.
                    foreach (KeyValuePair<string, SnapShotValue> kvp in m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary)
                    {
                        // One line per value: name, time stamp, a tab, and the value with six
                        // decimals.
                        string tmp = kvp.Value.name + ": " + kvp.Value.timeStamp.ToString("yyyy-MM-dd HH:mm:ss") + "\t\t" + kvp.Value.data.ToString("f6");
                        str += tmp + "\r\n";
                    }

                    // Object carries the whole series, so listeners receive every snapshot taken
                    // so far, not only this one.
                    scea.Object = m_SnapShotDataBlockSeries;

                    // Only "TRUE", ignoring case, opens the output window; any other value leaves
                    // it closed.
                    if (printResultInOutputWindow.ToUpper() == "TRUE")
                        scea.OpenInOutputWindow = true;
                    else
                        scea.OpenInOutputWindow = false;

                    scea.Message = string.Empty;

                    scea.DataString = str;
                    scea.RawData = buffer;
                    scea.Info = "USERCOMMAND: ?3I00";
                    // Message was just cleared, so a following CONTINUEIF sees an empty result
                    // after GETSNAPSHOT.
                    m_CurrentCommandResult = scea.Message;

                    try
                    {
                        // The prefix is empty, so an AUTOCREATE name here is just the serial
                        // number and the time stamp.
                        PrintToTextFile(path, "", fileName, extension, append, str);
                    }
                    catch (Exception)
                    {
                        // A write failure marks the line failed but still raises the normal event
                        // below. The snapshot stays in the series, and the GETSNAPSHOT case then
                        // repeats the line, adding another snapshot.
                        scea.Success = false;
                        scea.ScriptCommand = "GETSNAPSHOT";
                        scea.Method = "N/A";
                    }

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception)
            {
                // A failure is reported with this message, and the GETSNAPSHOT case then repeats
                // the line.
                scea.Success = false;
                scea.Message = "GetSnapShot failed. Rerunning command...";
                OnCommandCompleted(scea);
            }
        }

        /// <summary>
        /// Parses one waveform per channel, in CHANNEL_NAME_ARRAY order, starting at byte 26. Each
        /// channel has 256 × periods floats of 4 bytes. For example, 1 period needs 1024 bytes per
        /// channel. A short buffer ends parsing early and returns the channels filled so far, with
        /// the last one partly zero.
        /// </summary>
        public static RealTimeTestWaveforms ParseRealTimeTestWaveforms(byte[] data, int periods)
        {
            RealTimeTestWaveforms RTTW = new RealTimeTestWaveforms();

            try
            {
                // Samples start after the first 26 bytes of the reply.
                int index = 26;

                foreach (string channel in RTTW.CHANNEL_NAME_ARRAY)
                {
                    // With 2 periods each channel gets 512 samples, or 2048 bytes, so channel n
                    // starts at byte 26 + 2048 × n.
                    RTTW.WaveformsByChannel.Add(channel, new double[256 * periods]);

                    for (int i = 0; i < 256 * periods; ++i)
                    {
                        RTTW.WaveformsByChannel[channel][i] = ParseSingle(data, ref index);
                    }
                }
                
                return RTTW;
            }
            catch
            {
                // Any failure, including a null buffer, returns the partly filled object instead
                // of throwing.
                return RTTW;
            }
        }

        /// <summary>
        /// Reads a 4-byte float at index and advances index by 4. Failure is rethrown with the
        /// offset in the message.
        /// </summary>
        public static double ParseSingle(byte[] data, ref int index)
        {
            try
            {
                // Each sample is stored as a double but read as a 4-byte float, so it has only
                // float precision.
                double returnValue = BitConverter.ToSingle(data, index);
                index += 4;

                return returnValue;
            }
            catch (Exception ex)
            {
                // index has not moved yet, so the message names the offset that could not be read.
                string errorMessage = "Parse double failed at index " + index.ToString();
                throw new Exception(errorMessage, ex);
            }
        }

        /// <summary>
        /// Compares the energy counted between the two newest snapshots with U·I·cos(phase)·t.
        /// Phase is in degrees, and the result divided by 3 600 000 gives kWh from W·s. For
        /// example, 230 V, 5 A, 0° over 3600 s is expected to give 1.15. A reading of 1.16 gives a
        /// deviation of about +0.87 %, which fails a 0.5 % limit.
        /// </summary>
        private void TestEnergySnapShot(string parameterName, double U, double I, double phase, double limitInPercent, string path, string fileName, string extension, string append, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                int lastIndex = m_SnapShotDataBlockSeries.SnapShotValues.Count - 1;

                // With fewer than two snapshots the throw goes to the catch below, which reports
                // the failure through HandleException.
                if (m_SnapShotDataBlockSeries.SnapShotValues.Count < 2)
                {
                    throw new Exception("Two snapshots must be retreived before testing the energy difference!");
                }
                
                // nrg1 is the newest reading and nrg2 the one before it, so a rising counter gives
                // a positive difference.
                double nrg1 = m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary[parameterName].data;
                double nrg2 = m_SnapShotDataBlockSeries.SnapShotValues[lastIndex-1].snapShotValue_Dictionary[parameterName].data;

                DateTime timeStamp1 = m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary[parameterName].timeStamp;
                DateTime timeStamp2 = m_SnapShotDataBlockSeries.SnapShotValues[lastIndex - 1].snapShotValue_Dictionary[parameterName].timeStamp;
                                    
                double energyDifference = nrg1 - nrg2;
              
                // The time span comes from the values' own time stamps, not from when the
                // GETSNAPSHOT lines ran.
                TimeSpan deltaTime = timeStamp1 - timeStamp2;
                // For example U 230, I 5 and phase 60 give a cosine of 0.5, so 3600 s are expected
                // to give 0.575.
                double expectedEnergyDifference  = Math.Cos(phase/180*(Math.PI))*U * I * deltaTime.TotalSeconds / 3600000.0;

                // Relative error in percent: 0.58 measured against 0.575 expected gives about
                // +0.87.
                double deviation = ((energyDifference / expectedEnergyDifference) - 1)*100;

                // The pass text is built first and replaced below when the check fails.
                string result = string.Format( "\r\nEnergy deviation test SUCCEEDED!\r\n{0} is less than {1}\r\n\r\n", deviation.ToString("f8"), limitInPercent.ToString("f5") );

                // A NaN deviation also fails. NaN appears when the expected value is zero and so
                // is the measured difference, for example when both time stamps are equal.
                if (Math.Abs(deviation) > limitInPercent || Double.IsNaN(Math.Abs(deviation)))
                {
                    result = string.Format("\r\nEnergy deviation test FAILED!\r\n{0} is greater than {1}\r\n\r\n", deviation.ToString("f8"), limitInPercent.ToString("f5"));
                    // Success is only ever cleared here; otherwise it keeps the true set by the
                    // engine.
                    scea.Success = false;
                }

                scea.DataString = string.Format("Current energy difference: {0} and the time difference is {1}\r\n", energyDifference, deltaTime.ToString()) + 
                    string.Format("Expected energy difference: {0}.\r\nThe deviation (in %) is: {1}\r\n", expectedEnergyDifference, deviation.ToString("f8")) +
                    result;

                try
                {
                    // The report is written whether the test passed or failed.
                    PrintToTextFile(path, "", fileName, extension, append, scea.DataString);
                }
                catch (Exception ex)
                {
                    scea.Success = false;
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(ex.Message);
                    // A write failure reports once here and, because Success is now false, a
                    // second time below.
                    HandleException(exc, exc.Message, scea);
                }

                if (!scea.Success)
                {
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(scea.DataString);
                    // The failure text becomes both the exception and the event message.
                    HandleException(exc, exc.Message, scea);
                }
                else
                {
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception exc)
            {
                scea.Success = false;
                scea.Method = "USERCOMMAND";
                HandleException(exc, exc.Message, scea);
            }
        }

        /// <summary>
        /// Checks one constant loaded by DOWNLOADCALCONST against min and max inclusive. A NaN
        /// value is reported as below the minimum. An unknown key throws and is reported with a
        /// hint to download first.
        /// </summary>
        private void TestCalibrationConstants(string parameterName, double min, double max, string path, string fileName, string extension, string append, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // Keys are matched case-sensitively, so "VGL1" is found but "vgl1" throws into the
                // catch.
                double d = m_CalibrationconstantsDictionary[parameterName];

                // For example 1.02 with min 0.98 and max 1.05 passes, while 1.06 gives the ABOVE
                // MAX text.
                if (min > d || Double.IsNaN(d))
                {
                    scea.Success = false;
                    scea.DataString = parameterName + " BELOW MIN:\r\n" + d.ToString("f6") + " < " + min.ToString("f6") + "\r\n";
                }
                else if (max < d)
                {
                    scea.Success = false;
                    scea.DataString = parameterName + " ABOVE MAX:\r\n" + d.ToString("f6") + " > " + max.ToString("f6") + "\r\n";
                }
                else
                {
                    scea.DataString = parameterName + " WITHIN limits:\r\n" + min.ToString("f6") + " < " + d.ToString("f6") + " < " + max.ToString("f6") + "\r\n";
                }

                try
                {
                    PrintToTextFile(path, "", fileName, extension, append, scea.DataString);
                }
                catch (Exception ex)
                {
                    scea.Success = false;
                    scea.ScriptCommand = "TESTCALCONST";
                    scea.Method = "N/A";
                    Exception exc = new Exception(ex.Message);
                    HandleException(exc, exc.Message, scea);
                }

                if (!scea.Success)
                {
                    scea.ScriptCommand = "TESTCALCONST";
                    scea.Method = "N/A";
                    Exception exc = new Exception(scea.DataString);
                    HandleException(exc, exc.Message, scea);
                }
                else
                {
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception exc)
            {
                scea.Success = false;
                scea.Method = "USERCOMMAND";
                scea.Message = "Make sure that the GetCalConst is executed before executing TestCalConst.";
                HandleException(exc, exc.Message + "\r\n" + scea.Message, scea);
            }
        }

        /// <summary>
        /// Checks one value of the newest snapshot against min and max inclusive. NaN counts as
        /// below the minimum, and a missing snapshot or name is reported through the catch.
        /// </summary>
        private void TestSnapShotValue(string parameterName, double min, double max, string path, string fileName, string extension, string append, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // Get last index
                int lastIndex = m_SnapShotDataBlockSeries.SnapShotValues.Count - 1;

                // Only the newest snapshot is tested, however many the series holds.
                double d = m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary[parameterName].data;

                if (min > d || Double.IsNaN(d))
                {
                    scea.Success = false;
                    scea.DataString = parameterName + " BELOW MIN:\r\n" + d.ToString("f6") + " < " + min.ToString("f6") + "\r\n";
                }
                else if (max < d)
                {
                    scea.Success = false;
                    scea.DataString = parameterName + " ABOVE MAX:\r\n" + d.ToString("f6") + " > " + max.ToString("f6") + "\r\n";
                }
                else
                {
                    scea.DataString = parameterName + " WITHIN limits:\r\n" + min.ToString("f6") + " < " + d.ToString("f6") + " < " + max.ToString("f6") + "\r\n";
                }

                try
                {
                    PrintToTextFile(path, "", fileName, extension, append, scea.DataString);
                }
                catch (Exception ex)
                {
                    scea.Success = false;
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(ex.Message);
                    HandleException(exc, exc.Message, scea);
                }

                if (!scea.Success)
                {
                    // Failures are labelled GETSNAPSHOT, not TESTSNAPSHOTVALUE, in ScriptCommand.
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(scea.DataString);
                    HandleException(exc, exc.Message, scea);
                }
                else
                {
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception exc)
            {
                scea.Success = false;
                scea.Method = "USERCOMMAND";
                scea.Message = "Make sure that the GetSnapSHotValues is executed before executing TestSnapShotValues.";
                HandleException(exc, exc.Message + "\r\n" + scea.Message, scea);
            }
        }

        /// <summary>
        /// Selects a field of the last GETREALTIMETESTDATA result by name. An unknown name tests
        /// 0.0 against the limits.
        /// </summary>
        void TestRealTimeData(string parameter, double min, double max, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // Success is forced true first, so the verdict depends only on TestMinMaxLimits.
                scea.Success = true;
                double realTimeDataValue = 0.0;

                switch(parameter)
                {
                    case "U1" : realTimeDataValue = RTTD.U1_Data;
                        break;
                    case "U2": realTimeDataValue = RTTD.U2_Data;
                        break;
                    case "U3": realTimeDataValue = RTTD.U3_Data;
                        break;
                    case "I1": realTimeDataValue = RTTD.I1_Data;
                        break;
                    case "I2": realTimeDataValue = RTTD.I2_Data;
                        break;
                    case "I3": realTimeDataValue = RTTD.I3_Data;
                        break;
                    case "I4": realTimeDataValue = RTTD.I4_Data;
                        break;
                    case "G1": realTimeDataValue = RTTD.G1_Data;
                        break;
                    case "G2": realTimeDataValue = RTTD.G2_Data;
                        break;
                    case "G3": realTimeDataValue = RTTD.G3_Data;
                        break;
                    case "G4": realTimeDataValue = RTTD.G4_Data;
                        break;
                    case "HV1": realTimeDataValue = RTTD.HV1_Data;
                        break;
                    case "HV2": realTimeDataValue = RTTD.HV2_Data;
                        break;
                    case "HV3": realTimeDataValue = RTTD.HV3_Data;
                        break;
                }

                // TestMinMaxLimits writes both the verdict and the text into scea.
                TestMinMaxLimits(parameter, realTimeDataValue, min, max, scea);

                // The verdict text is copied into Message so it shows as the event text.
                scea.Message = scea.DataString;

                if (!scea.Success)
                {
                    scea.Success = false;
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(scea.DataString);
                    HandleException(exc, exc.Message, scea);
                }
                else
                {
                    OnCommandCompleted(scea);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Stores the verdict and text in scea and returns the verdict. Limits are inclusive, so a
        /// value equal to min or max passes. NaN always fails.
        /// </summary>
        bool TestMinMaxLimits(string parameter, double val, double min, double max, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                string message = string.Empty;
                bool isOk = true;

                if (!Double.IsNaN(val))
                {
                    // For example 229.5 between 220 and 240 gives the WITHIN text.
                    if (min > val)
                    {
                        message = parameter + " BELOW MIN:\r\n" + val.ToString("f6") + " < "
                            + min.ToString("f6") + "\r\n";
                        isOk = false;
                    }
                    else if (max < val)
                    {
                        message = parameter + " ABOVE MAX:\r\n" + val.ToString("f6") + " > "
                            + max.ToString("f6") + "\r\n";
                        isOk = false;
                    }
                    else
                    {
                        message = parameter + " WITHIN limits:\r\n" + min.ToString("f6") + " < "
                            + val.ToString("f6") + " < " + max.ToString("f6") + "\r\n";
                        isOk = true;
                    }
                }
                else
                {
                    message = "Cannot test NaN!";
                    isOk = false;
                }

                scea.DataString = message;
                scea.Success = isOk;

                return isOk;
            }
            catch
            {
                scea.Success = false;
                return false;
            }
        }

        void TestParamter(string parameter, double p, string p_2, ScriptCommandCompletedEventArgs scea)
        {
            
        }

        private void TestRealTimeTestData(string parameterName, double min, double max, string path, string fileName, string extension, string append, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // Get last index
                int lastIndex = m_SnapShotDataBlockSeries.SnapShotValues.Count - 1;

                double d = m_SnapShotDataBlockSeries.SnapShotValues[lastIndex].snapShotValue_Dictionary[parameterName].data;

                if (min > d || Double.IsNaN(d))
                {
                    scea.Success = false;
                    scea.DataString = parameterName + " BELOW MIN:\r\n" + d.ToString("f6") + " < " + min.ToString("f6") + "\r\n";
                }
                else if (max < d)
                {
                    scea.Success = false;
                    scea.DataString = parameterName + " ABOVE MAX:\r\n" + d.ToString("f6") + " > " + max.ToString("f6") + "\r\n";
                }
                else
                {
                    scea.DataString = parameterName + " WITHIN limits:\r\n" + min.ToString("f6") + " < " + d.ToString("f6") + " < " + max.ToString("f6") + "\r\n";
                }

                try
                {
                    PrintToTextFile(path, "", fileName, extension, append, scea.DataString);
                }
                catch (Exception ex)
                {
                    scea.Success = false;
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(ex.Message);
                    HandleException(exc, exc.Message, scea);
                }

                if (!scea.Success)
                {
                    scea.ScriptCommand = "GETSNAPSHOT";
                    scea.Method = "N/A";
                    Exception exc = new Exception(scea.DataString);
                    HandleException(exc, exc.Message, scea);
                }
                else
                {
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception exc)
            {
                scea.Success = false;
                scea.Method = "USERCOMMAND";
                scea.Message = "Make sure that the GetSnapSHotValues is executed before executing TestSnapShotValues.";
                HandleException(exc, exc.Message + "\r\n" + scea.Message, scea);
            }
        }

        /// <summary>
        /// Creates or overwrites the file and stores its full path under variableName. Later
        /// "$variableName" references then reach this file. Reusing a name in the same run makes
        /// Add throw, which stops the run.
        /// </summary>
        private void CreateFile(string path, string prefix, string fileName, string extension, string text, string variableName)
        {
            // Non-empty text gets a line break; empty text creates an empty file.
            string dataText = text == string.Empty ? string.Empty : (text + "\r\n");
            // The append flag is "FALSE", so an existing file of the same name is overwritten.
            string res = PrintToTextFile(path, prefix, fileName, extension, "FALSE", dataText);

            m_FileNamesDictionary.Add(variableName, res);
        }

        /// <summary>
        /// The automatic name is the prefix, the meter serial and a time stamp to the second, for
        /// example prefix + serial + "_20240131_130509". It needs m_mim, so a connection must have
        /// been set up first.
        /// </summary>
        private string AutoCreateFileName(string path, string prefix)
        {
            // PrintToTextFile adds the dot and the extension after this name.
            return Path.Combine(path, prefix + m_mim.SerialNumber + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss"));
        }

        /// <summary>
        /// File name rules: "AUTOCREATE" builds a new name, "LATESTFILE" reuses the last file
        /// written, "$name" uses a CREATEFILE path, and anything else is path\name.ext. Only "TRUE"
        /// (ignoring case and spaces) appends; anything else overwrites. Returns the path written,
        /// and wraps any failure in a "Cannot write to file" exception.
        /// </summary>
        public string PrintToTextFile(string _path, string _prefix, string _filename, string _extension, string append, string _str)
        {
            try
            {
                string fileName = string.Empty;

                // The special names are matched exactly and case-sensitively, so "autocreate" is
                // taken as a plain file name.
                if (_filename == "AUTOCREATE")
                    fileName = AutoCreateFileName(_path, _prefix) + "." + _extension;
                else if (_filename == "LATESTFILE")
                    fileName = m_LatestFile;
                else if (_filename.StartsWith("$"))
                    fileName = m_FileNamesDictionary[_filename.Substring(1)];
                else
                    fileName = Path.Combine(_path, _filename + "." + _extension);

                // For example " true " appends, while "yes" or "1" overwrites.
                bool Append = (append.Trim().ToUpper() == "TRUE" ? true : false);

                // The folder of _path is created even when the file name comes from LATESTFILE or
                // a variable pointing somewhere else.
                if (!Directory.Exists(_path))
                    Directory.CreateDirectory(_path);

                // Write file
                if ((fileName != null) && (fileName != string.Empty))
                {
                    // Remembered before the write, so LATESTFILE points at this path even if the
                    // write then fails.
                    m_LatestFile = fileName;
                    // StreamWriter writes UTF-8 without a byte-order mark by default and creates
                    // the file when it is missing.
                    using (StreamWriter sw = new StreamWriter(@fileName, Append))
                    {
                        sw.Write(_str);
                    }
                }
                // An empty fileName, such as LATESTFILE before any write, skips the write and is
                // returned as it is.
                return fileName;
            }
            catch (Exception ex)
            {
                // Only the inner message is kept; the original exception is not attached as
                // InnerException.
                throw new Exception("Cannot write to file:\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the full path of the file in StartupPath\folder with the given ending whose
        /// first 19 characters give the highest version number. A non-null FirstNumber also
        /// requires the first four characters to match. Returns "" when nothing matches or any
        /// error occurs, including a file name shorter than 19 characters.
        /// </summary>
        public static string FindLatestFile(string folder, string extension, string FirstNumber)
        {
            try
            {
                long topVersion = 0;
                string fileName = "";

                // Only the folder itself is searched, not its subfolders.
                string[] files = Directory.GetFiles(Application.StartupPath + "\\" + folder);

                foreach (string file in files)
                {
                    // EndsWith is case-sensitive, so an extension given as ".bin" does not match a
                    // file ending in ".BIN".
                    if (file.EndsWith(extension))
                    {
                        long version = Help.GetVersionsAsNumber(Path.GetFileName(file).Substring(0, 19));
                        string firstNumberInFile = Path.GetFileName(file).Substring(0, 4);

                        // The test is strictly greater, so among equal versions the first file
                        // listed wins, and a version of 0 or less never selects a file.
                        if (version > topVersion && (FirstNumber == null || (FirstNumber != null && FirstNumber == firstNumberInFile)))
                        {
                            fileName = file;
                            topVersion = version;
                        }
                    }
                }

                return fileName;
            }
            catch
            {
                return "";
            }
        }

        #region Upload and program
        void cc_CommandCompleted(object sender, CommandCompletedEventArgs cea)
        {
            switch (cea.Method)
            {
            }
        }

        private void ProgramTopAVR(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // Without a session nothing is sent and no event is raised; the same holds for the
                // other programming helpers and Reboot.
                if (CurrentCommandController != null)
                {
                    // The controller runs the upgrade by command name, and the reply is shown as
                    // ASCII text.
                    byte[] result = CurrentCommandController.RunCommandNoThread("UpgradeTopAvr");
                    scea.Method = "UpgradeTopAvr";
                    scea.Message = enc.GetString(result);
                    scea.DataString = enc.GetString(result);
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "UpgradeTopAvr";
                HandleException(ex, ex.Message, scea);
            }
        }

        private void ProgramMotherAVR(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    byte[] result = CurrentCommandController.RunCommandNoThread("UpgradeMotherboard");
                    scea.Method = "UpgradeMotherboard";
                    scea.Message = enc.GetString(result);
                    scea.DataString = enc.GetString(result);
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "UpgradeMotherboard";
                HandleException(ex, ex.Message, scea);
            }
        }

        private void ProgramAVR(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                scea.Method = "UpgradePQX1Avr";

                if (CurrentCommandController != null)
                {
                    byte[] result = CurrentCommandController.RunCommandNoThread("UpgradePQX1Avr");
                    scea.Message = enc.GetString(result);
                    scea.DataString = enc.GetString(result);
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void ProgramDSP(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    byte[] result = CurrentCommandController.RunCommandNoThread("UpgradeDsp");
                    scea.Method = "UpgradeDsp";
                    scea.Message = enc.GetString(result);
                    scea.DataString = enc.GetString(result);
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "UpgradeDsp";
                HandleException(ex, ex.Message, scea);
            }
        }

        private void Reboot(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    byte[] result = CurrentCommandController.RunCommandNoThread("Reboot");
                    scea.Method = "Reboot";
                    scea.Message = enc.GetString(result);
                    scea.DataString = enc.GetString(result);
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "Reboot";
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// The file is read whole and sent as one upload command. Failures are reported under the
        /// method name "UploadAvrFile".
        /// </summary>
        private void UploadFile(string filePath, ScriptCommandCompletedEventArgs scea)
        {
            byte[] fileByteArray = new byte[0];
            try
            {

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    fileByteArray = new byte[fs.Length];
                    fs.Read(fileByteArray, 0, (int)fs.Length);
                }

                CommandData cd = new CommandData();
                cd.CommandBytes = fileByteArray;
                cd.Command = "UploadFile";

                // With no session this call throws, and the failure is reported, unlike the
                // programming helpers, which skip silently.
                CurrentCommandController.RunCommandNoThread(cd);

                scea.Method = "UploadFile";
                OnCommandCompleted(scea);

            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "UploadAvrFile";
                scea.Message = ex.Message;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void UploadAVRFile(string filePath, ScriptCommandCompletedEventArgs scea)
        {
            byte[] fileByteArray = new byte[0];
            try
            {
                
                // An empty or missing path throws on open and is reported through HandleException.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    fileByteArray = new byte[fs.Length];
                    fs.Read(fileByteArray, 0, (int)fs.Length);
                }

                CommandData cd = new CommandData();
                cd.CommandBytes = fileByteArray;
                cd.Command = "UploadAvrFile";

                CurrentCommandController.RunCommandNoThread(cd);

                scea.Method = "UploadAvrFile";
                OnCommandCompleted(scea);

            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "UploadAvrFile";
                scea.Message = ex.Message;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void UploadDSPFile(string filePath, ScriptCommandCompletedEventArgs scea)
        {
            byte[] fileByteArray = new byte[0];
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    fileByteArray = new byte[fs.Length];
                    fs.Read(fileByteArray, 0, (int)fs.Length);
                }

                CommandData cd = new CommandData();
                cd.CommandBytes = fileByteArray;
                cd.Command = "UploadDspFile";


                CurrentCommandController.RunCommandNoThread(cd);

                scea.Method = "UploadDspFile";
                OnCommandCompleted(scea);

            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "UploadDspFile";
                scea.Message = ex.Message;
                HandleException(ex, ex.Message, scea);
            }
        }
        #endregion        

        /// <summary>
        /// "SSR" maps to SC as well. Any unknown or empty tag falls back to PQ100.
        /// </summary>
        private ZalraNo.Model.MeterInfoModel.ProtocolType GetProtocolType(string protocol)
        {
            // Matching is exact, so "sc" or " SC" falls back to PQ100.
            switch (protocol)
            {
                case "SC":
                    return MeterInfoModel.ProtocolType.SC;
                case "SSR":
                    return MeterInfoModel.ProtocolType.SC;
            }

            return MeterInfoModel.ProtocolType.PQ100;
        }

        /// <summary>
        /// Opens a temporary connection, reads the meter's parameters with "E01", and reports the
        /// meter serial as the result for CONTINUEIF. The port is closed again, but
        /// CurrentCommandController keeps pointing at this connection. SC meters return at once
        /// with only m_mim updated and no event.
        /// </summary>
        void GetE0Info(string serialNumber, string COMPort, string BaudRate, string IPAddress, string IPPort, string Phonenumber, ZalraNo.Model.MeterInfoModel.ProtocolType protocolType, string connectionType, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // m_mim is replaced even for SC meters, so later lines see the new serial and
                // protocol.
                m_mim = new MeterInfoModel();
                m_mim.SerialNumber = serialNumber;
                m_mim.ComPort = COMPort;
                m_mim.Protocol = protocolType;

                if (m_mim.Protocol == MeterInfoModel.ProtocolType.SC)
                    return;

                // Unlike CONNECT, the "X" lookup here applies to every protocol other than SC,
                // because SC has already returned.
                if (m_mim.ComPort == "X")
                {
                    try
                    {
                        m_mim.ComPort = FDTI_COM_port.getUSBPort();
                    }
                    catch
                    {
                        m_mim.ComPort = "X";
                    }
                }

                m_mim.ConnType = connectionType;
                m_mim.Speed = BaudRate;
                m_mim.IpAddress = IPAddress;
                m_mim.IpPort = IPPort;
                m_mim.PhoneNumber = Phonenumber;

                // Both wrappers are created and only the one chosen by the connection type is
                // used.
                MCOM_TCP_Socket mtcs = new MCOM_TCP_Socket();
                MCOM_SerialPort mspc = new MCOM_SerialPort();

                // Connect to meter
                COMEventArgs cea;
                if (connectionType == "TCP_SOCKET")
                    cea = mtcs.Connect(m_mim);
                else
                    cea = mspc.Connect(m_mim);

                if (!cea.Success)
                {
                    // The wrapper's own exception and message are passed on.
                    HandleException(cea.Exception, cea.Message, scea);
                    return;
                }

                if(connectionType == "TCP_SOCKET")
                    CurrentCommandController = new CommandController(m_mim, (IMCOM_PortWrapperInterface)mtcs);
                else
                    CurrentCommandController = new CommandController(m_mim, (IMCOM_PortWrapperInterface)mspc);

                if (CurrentCommandController != null)
                {
                    CommandData cd = new CommandData();
                    cd.Command = "E01";
                    // The "E01" reply is parsed as a parameter collection, and its MeterSerial
                    // becomes the result.
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(cd);

                    ZalraNo.Model.Event.ParameterCollection m_Parameters = Parser.ParseParameters(buffer);

                    scea.Message = m_Parameters.MeterSerial;
                    scea.DataString = m_Parameters.MeterSerial;
                    scea.SerialNumber = m_Parameters.MeterSerial;
                    scea.Model = m_Parameters.MeterModel;
                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
                // Disconnect from the meter

                if (connectionType == "TCP_SOCKET")
                    mtcs.Close(m_mim);
                else
                    mspc.Close(m_mim);
            }
            catch (Exception exc)
            {
                HandleException(exc, scea);
            }
        }

        /// <summary>
        /// Opens a session from eight script arguments: serial number, COM port, baud rate, IP
        /// address, IP port, phone number, protocol tag and connection type. A "TCP_SOCKET"
        /// connection type uses the socket wrapper, and any other value uses the serial wrapper.
        /// Returns false when the port cannot be opened or the PQ100 login fails. Either way the
        /// failure has already been reported through HandleException.
        /// </summary>
        private bool ConnectCommandController(string serialNumber, string COMPort, string BaudRate, string IPAddress, string IPPort, string Phonenumber, string protocolType, string connectionType, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // A new MeterInfoModel is built on each connect, so nothing from a previous
                // CONNECT carries over into this session.
                m_mim = new MeterInfoModel();
                m_mim.SerialNumber = serialNumber;
                scea.SerialNumber = m_mim.SerialNumber;
                // This copies the protocol of the fresh model before the protocol argument is
                // applied on the next lines, so the event carries the model's default protocol
                // rather than the parsed one.
                scea.Protocol = m_mim.Protocol;
                m_mim.ComPort = COMPort;
                m_mim.Protocol = GetProtocolType(protocolType);

                // A COM port of "X" means the port is not fixed. For SC meters it is looked up as
                // the USB serial adapter port. If that lookup throws, "X" is kept and the connect
                // attempt below reports the failure.
                if ((m_mim.Protocol == MeterInfoModel.ProtocolType.SC) && (m_mim.ComPort == "X"))
                {
                    try
                    {
                        m_mim.ComPort = FDTI_COM_port.getUSBPort();
                    }
                    catch
                    {
                        m_mim.ComPort = "X";
                    }
                }

                // ConnType is kept in m_mim, so a later CONNECT without arguments picks the same
                // wrapper.
                m_mim.ConnType = connectionType;
                m_mim.Speed = BaudRate;
                m_mim.IpAddress =  IPAddress;
                m_mim.IpPort =  IPPort;
                m_mim.PhoneNumber = Phonenumber;

                MCOM_TCP_Socket mtcs = new MCOM_TCP_Socket();
                MCOM_SerialPort mspc = new MCOM_SerialPort();

                // Connect to meter
                COMEventArgs cea;
                if (connectionType == "TCP_SOCKET")
                    cea = mtcs.Connect(m_mim);
                else
                    cea = mspc.Connect(m_mim);
                
                if (!cea.Success)
                {
                    HandleException(cea.Exception, cea.Message, scea);
                    return false;
                }

                if (connectionType == "TCP_SOCKET")
                    CurrentCommandController = new CommandController(m_mim, (IMCOM_PortWrapperInterface)mtcs);
                else
                    CurrentCommandController = new CommandController(m_mim, (IMCOM_PortWrapperInterface)mspc);

                // IsSSR is set only after the controller is built, and GetProtocolType maps "SSR"
                // to SC. Code that needs to tell SSR apart from SC must read IsSSR, not Protocol.
                if (protocolType == "SSR")
                {
                    m_mim.IsSSR = true;
                }

                // The SC header serial check is switched off for every script session, so a meter
                // answers even when its serial differs from the one given to CONNECT.
                CurrentCommandController.CheckSerialInSCHeader = false;

                // Progress and completion events from the controller are re-raised by this engine.
                // Upload percentages only reach listeners while m_UpdatePercentUploaded is set.
                CurrentCommandController.CommandCompleted += new CommandController.CommandCompletedEventHandler(cc_CommandCompleted);
                CurrentCommandController.DownloadedPercent += new CommandController.PercentEventHandler(CurrentCommandController_DownloadedPercent);
                CurrentCommandController.UploadedPercent += new CommandController.PercentEventHandler(CurrentCommandController_UploadedPercent);
                CurrentCommandController.CommandProgress += new EventHandler(CurrentCommandController_CommandProgress);

                // DataString is cleared so the success event carries no stale text.
                scea.DataString = "";
            }
            catch (Exception exc)
            {
                HandleException(exc, scea);
                return false;
            }

            // Connect to meter
            try
            {
                // PQ100
                if (CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ100)
                {
                    // Only PQ100 meters need a login after the port is open. A failed login
                    // returns false without firing the normal completion event, because
                    // HandleException has already raised a failure event.
                    COMEventArgs cea = CurrentCommandController.Connection.PQ100Login(CurrentCommandController.ConnectedMeter);
                    if (!cea.Success)
                    {
                        HandleException(cea.Exception, cea.Message, scea);
                        return false;
                    }
                }
            }
            catch
            { }

            // The success event is raised only once both the port connect and any PQ100 login have
            // succeeded. An exception thrown during the login attempt is swallowed and also ends
            // here as a success.
            OnCommandCompleted(scea);
            return true;
        }

        /// <summary>
        /// Reopens the session described by the last CONNECT with arguments, reusing m_mim. This
        /// path runs for a CONNECT line with no arguments. It assumes m_mim is already set,
        /// otherwise the null access is reported through HandleException.
        /// </summary>
        private bool ReconnectConnectCommandController(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // The USB lookup runs again only while ComPort is still "X"; a port once found is
                // kept in m_mim.
                if ((m_mim.Protocol == MeterInfoModel.ProtocolType.SC) && (m_mim.ComPort == "X"))
                {
                    try
                    {
                        m_mim.ComPort = FDTI_COM_port.getUSBPort();
                    }
                    catch
                    {
                        m_mim.ComPort = "X";
                    }
                }

                MCOM_TCP_Socket mtcs = new MCOM_TCP_Socket();
                MCOM_SerialPort mspc = new MCOM_SerialPort();

                // Connect to meter
                COMEventArgs cea;
                if (m_mim.ConnType == "TCP_SOCKET")
                    cea = mtcs.Connect(m_mim);
                else
                    cea = mspc.Connect(m_mim);

                if (!cea.Success)
                {
                    // On failure the controller is not rebuilt. The login step below then uses
                    // whatever controller is current, or throws into the empty catch when there is
                    // none.
                    HandleException(cea.Exception, cea.Message, scea);
                }
                else
                {
                    // The controller is rebuilt around the new wrapper, and the same event
                    // handlers as in ConnectCommandController are attached to it.
                    if (m_mim.ConnType == "TCP_SOCKET")
                        CurrentCommandController = new CommandController(m_mim, (IMCOM_PortWrapperInterface)mtcs);
                    else
                        CurrentCommandController = new CommandController(m_mim, (IMCOM_PortWrapperInterface)mspc);

                    CurrentCommandController.CheckSerialInSCHeader = false;

                    CurrentCommandController.CommandCompleted += new CommandController.CommandCompletedEventHandler(cc_CommandCompleted);
                    CurrentCommandController.DownloadedPercent += new CommandController.PercentEventHandler(CurrentCommandController_DownloadedPercent);
                    CurrentCommandController.UploadedPercent += new CommandController.PercentEventHandler(CurrentCommandController_UploadedPercent);
                    CurrentCommandController.CommandProgress += new EventHandler(CurrentCommandController_CommandProgress);

                    scea.DataString = "";
                    // The completion event fires here, before the PQ100 login below. A later login
                    // failure therefore produces a second, failing event for the same line.
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception exc)
            {
                HandleException(exc, scea);
                return false;
            }

            // Connect to meter
            try
            {
                // PQ100
                if (CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ100)
                {
                    COMEventArgs cea = CurrentCommandController.Connection.PQ100Login(CurrentCommandController.ConnectedMeter);
                    if (!cea.Success)
                    {
                        HandleException(cea.Exception, cea.Message, scea);
                    }
                }
            }
            catch
            { }

            // Returns true even when the port connect or the login failed. The caller sees
            // failures only through the events already raised.
            return true;
        }

        void CurrentCommandController_CommandProgress(object sender, EventArgs e)
        {
            // The sender's args are not passed on; listeners get an empty EventArgs.
            EventArgs ea = new EventArgs();
            OnCommandProgress(ea);
        }

        private void CurrentCommandController_UploadedPercent(object sender, ZalraNo.Connection.PercentEventArgs pe)
        {
            // A copy carrying only the percentage and the serial number is made for listeners.
            ZalraNo.Connection.PercentEventArgs pea = new ZalraNo.Connection.PercentEventArgs();
            pea.PercentDouble = pe.PercentDouble;
            pea.SerialNumber = pe.SerialNumber;

            if (m_UpdatePercentUploaded)
                OnPercentUploaded(pea);
        }

        private void CurrentCommandController_DownloadedPercent(object sender, ZalraNo.Connection.PercentEventArgs pe)
        {
        }

        /// <summary>
        /// Ends the session. A PQ100 meter is logged out first, and then the controller is
        /// disposed. Returns false on any exception and never rethrows, so callers on abort and on
        /// EXITONFAIL keep running.
        /// </summary>
        private bool DisconnectCommandController(bool FireEvent, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // PQ100
                if (CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.PQ100)
                {
                    // The 500 ms pause comes before the PQ100 logout, so the meter has a gap after
                    // the previous command before it receives the logout.
                    Thread.Sleep(500);
                    COMEventArgs cea = CurrentCommandController.Connection.PQ100Logout(CurrentCommandController.ConnectedMeter);
                }

                // Disposing ends the session, and the field is then set to null so helpers see
                // that no session is open.
                CurrentCommandController.Dispose();
                CurrentCommandController = null;

                scea.DataString = "";
                // FireEvent is false on the abort and EXITONFAIL paths, because those callers
                // raise their own event for the line.
                if (FireEvent)
                    OnCommandCompleted(scea);
                return true;
            }
            catch
            {
                // A null controller also ends here, so disconnecting twice returns false without
                // raising an event.
                return false;
            }
            
        }

        /// <summary>
        /// Plays the file asynchronously from the start-up folder, so the next line runs while the
        /// sound is still playing.
        /// </summary>
        private void PlaySound(string path, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // Play loads the file synchronously first, so a missing or non-WAV file throws
                // here and is reported as a failure.
                System.Media.SoundPlayer p = new System.Media.SoundPlayer(Application.StartupPath + @"\" + path);
                p.Play();
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "SAVECONFIGURATION";
                scea.Message = "Cannot create file: " + ex.Message;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// Writes the parameters last read by GETCONFIGURATION as ASCII text. Nothing is written,
        /// and no event is raised, when none have been read.
        /// </summary>
        private void SaveConfiguration(string filePath, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                // A successful save raises no event of its own; only the line's start event shows
                // it.
                if (m_SavedMeterParams != null)
                {
                    // StreamWriter overwrites an existing file of the same name.
                    using (StreamWriter sw = new StreamWriter(filePath))
                    {
                        // The collection is encoded back to bytes, which are written one character
                        // per byte.
                        byte[] param = Parser.ParseParameters(m_SavedMeterParams);
                        sw.Write(Encoding.ASCII.GetChars(param));
                    }
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "SAVECONFIGURATION";
                scea.Message = "Cannot create file: " + ex.Message;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// Reads the meter configuration and keeps it as m_SavedMeterParams, which the
        /// SETCONFIGURATIONPARAMETER, SETMETERNAME and SETCONFIGURATION lines then change. Zero
        /// bytes are dropped from the text shown and saved.
        /// </summary>
        private ZalraNo.Model.Event.ParameterCollection GetConfiguration(ScriptCommandCompletedEventArgs scea, string saveToFile)
        {
            try
            {
                if (CurrentCommandController != null)
                { 
                    byte[] buffer = CurrentCommandController.RunCommandNoThread("ReadConfig");

                    ZalraNo.Model.Event.ParameterCollection pc = Parser.ParseParameters(buffer);
                    m_SavedMeterParams = pc;

                    string text = "";
                    // Each non-zero byte becomes one char, so bytes above 127 map to Latin-1
                    // characters rather than '?'.
                    foreach(byte b in buffer)
                    {
                        if (b != 0x00)
                            text += (char)(b);
                    }

                    scea.RawData = buffer;
                    scea.Method = "ReadConfig";
                    scea.Message = text;
                    scea.DataString = text;

                    try
                    {
                        // The flag must already be upper-case "TRUE". The caller upper-cases it. A
                        // write failure is ignored and the read still reports success.
                        if (saveToFile.Equals("TRUE"))
                        {
                            try
                            {
                                if (!Directory.Exists(SPCFilesFolder))
                                    Directory.CreateDirectory(SPCFilesFolder);
                            }
                            catch
                            { }

                            // The file name is the time stamp, an underscore and the connected
                            // meter's serial, in the form yyyy-MM-dd_HHmmss_serial.spc.
                            using (StreamWriter sw = new StreamWriter(SPCFilesFolder + @"\" + DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + "_" + CurrentCommandController.ConnectedMeter.SerialNumber + ".spc"))
                            {
                                sw.Write(text);
                            }
                        }
                    }
                    catch
                    { }

                    OnCommandCompleted(scea);
                    // The parsed collection is also returned, though the engine keeps using
                    // m_SavedMeterParams.
                    return pc; 
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "ReadConfig";
                HandleException(ex, ex.Message, scea);
                return null;
            }
        }

        /// <summary>
        /// Sends the stored parameters back. Parameter "90" is removed from the collection first,
        /// and the removal is permanent for the rest of the run. Names the parser did not recognise
        /// are written, sorted, to parametrar.txt in the working directory.
        /// </summary>
        private void SetConfiguration(ZalraNo.Model.Event.ParameterCollection parameters, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    string notRecognized = string.Empty;
                    parameters.Remove("90");
                    byte[] param = Parser.ParseParameters(parameters);
                    parameters.NotRecognizedParameters.Sort();

                    // The relative name resolves against the process working directory, which need
                    // not be the start-up folder.
                    StreamWriter sw = new StreamWriter("parametrar.txt");
                    foreach (string row in parameters.NotRecognizedParameters)
                    {
                        sw.WriteLine(row);
                        notRecognized += row + "\r\n";
                    }
                    sw.Close();

                    string[] args = new string[1];
                    // The parameter bytes are sent as a single ASCII string argument.
                    args[0] = Encoding.ASCII.GetString(param);

                    CurrentCommandController.RunCommandNoThread("WriteConfig", args);

                    scea.Message = "";
                    scea.DataString = "";
                    scea.Method = "WriteConfig";

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "WriteConfig";
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// Runs a command given as CommandData and shows the reply as text, with zero bytes shown
        /// as spaces. RawData keeps the unmodified bytes. The first argument, when it is a number,
        /// becomes the waveform period count; otherwise it stays 1.
        /// </summary>
        private void ExecuteUserCommand(ScriptCommandCompletedEventArgs scea, CommandData cd)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(cd);

                    // A copy keeps RawData intact while the zeros are blanked for the text form.
                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;
                    scea.TestWaveformPeriods = 1;

                    try
                    {
                        scea.TestWaveformPeriods = Int32.Parse(cd.Arguments[0]);

                    }
                    catch
                    { }

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void ExecuteUserCommandNoData(ScriptCommandCompletedEventArgs scea, string command)
        {
            try
            {
                scea.Method = "USERCOMMANDNODATA";

                if (CurrentCommandController != null)
                {
                    // The command text goes as the single argument of a USERCOMMANDNODATA request.
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "USERCOMMANDNODATA", Arguments = new string[] { command } });

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    // Info echoes the command that was sent.
                    scea.Info = command;
                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void ExecuteTopAVRCommandNoData(ScriptCommandCompletedEventArgs scea, string command)
        {
            try
            {
                scea.Method = "TopAVRCommandNoData";

                if (CurrentCommandController != null)
                {
                    // Same zero-blanking and result storing as the user-command helpers, under the
                    // TopAVRCommandNoData name.
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "TopAVRCommandNoData", Arguments = new string[] { command } });

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    scea.Info = command;
                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void ExecuteTopAVRCommand(ScriptCommandCompletedEventArgs scea, string command)
        {
            try
            {
                scea.Method = "TopAVRCommand";

                if (CurrentCommandController != null)
                {
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "TopAVRCommand", Arguments = new string[] { command } });

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// Requests all stored records from the start of 2000 up to one day ahead. The extra day
        /// covers records whose time stamps run ahead of the PC clock.
        /// </summary>
        private void Download(ScriptCommandCompletedEventArgs scea, string[] command, string ArgumentsString)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    CommandData cd = new CommandData();
                    cd.Command = "Download";
                    // This download asks for min/max, harmonics and frequency. DOWNLOADMINMAX
                    // leaves out harmonics, and DOWNLOADENERGY asks for energy only.
                    cd.ReqMedMinMax = true;
                    cd.ReqHarmonics = true;
                    cd.ReqFreq = true;
                    cd.From = DateTime.Parse("2000-01-01 00:00:00");
                    cd.To = DateTime.Now.AddDays(1);
                    // FilePath is the whole argument text of the line.
                    cd.FilePath = ArgumentsString;

                    byte[] buffer = CurrentCommandController.RunCommandNoThread(cd);

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void DownloadEnergy(ScriptCommandCompletedEventArgs scea, string[] command, string ArgumentsString)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    CommandData cd = new CommandData();
                    cd.Command = "Download";
                    cd.ReqEnergy = true;
                    cd.From = DateTime.Parse("2000-01-01 00:00:00");
                    cd.To = DateTime.Now.AddDays(1);
                    cd.FilePath = ArgumentsString;
                    
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(cd);

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void DownloadMinMax(ScriptCommandCompletedEventArgs scea, string[] command, string ArgumentsString)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    CommandData cd = new CommandData();
                    cd.Command = "Download";
                    cd.ReqMedMinMax = true;
                    cd.ReqFreq = true;
                    cd.From = DateTime.Parse("2000-01-01 00:00:00");
                    cd.To = DateTime.Now.AddDays(1);
                    cd.FilePath = ArgumentsString;

                    byte[] buffer = CurrentCommandController.RunCommandNoThread(cd);

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// Sends a binary frame as-is. A copy of the first 23 bytes is written to a log file before
        /// the send, so the frame must be at least 23 bytes long.
        /// </summary>
        private void SendByteArray(ScriptCommandCompletedEventArgs scea, byte[] command)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    CommandData cd = new CommandData();
                    cd.Command = "USERCOMMANDBINARY";
                    // The frame is copied so the request does not share the caller's array.
                    cd.CommandBytes = new byte[command.Length];
                    command.CopyTo(cd.CommandBytes, 0);

                    // log.bin in the temp folder is overwritten on every send.
                    using (FileStream fs = new FileStream(Path.Combine(Path.GetTempPath(), "log.bin"), FileMode.Create))
                    {
                        fs.Write(cd.CommandBytes, 0, 23);
                    }

                    byte[] buffer = CurrentCommandController.RunCommandNoThread(cd);

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// Sends a text command and keeps the reply, with zeros turned into spaces, as the result
        /// for CONTINUEIF. Without a connection nothing is sent and no event is raised.
        /// </summary>
        private void ExecuteUserCommand(ScriptCommandCompletedEventArgs scea, string command)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "USERCOMMAND", Arguments = new string[] { command } });

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// The raw reply bytes, zeros included, go to the file. The event shows the text form.
        /// </summary>
        private void ExecuteUserCommandSaveToFile(ScriptCommandCompletedEventArgs scea, string command, string filePath)
        {
            try
            {
                scea.Method = "USERCOMMAND";

                if (CurrentCommandController != null)
                {
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "USERCOMMAND", Arguments = new string[] { command } });

                    byte[] buffer2 = new byte[buffer.Length];

                    buffer.CopyTo(buffer2, 0);

                    for (int j = 0; j < buffer.Length; j++)
                    {
                        if (buffer[j] == 0x00)
                            buffer2[j] = 0x20;
                    }
                    // FileMode.Create overwrites an existing file, and the folder must already
                    // exist.
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(buffer, 0, buffer.Length);
                    }

                    scea.Message = Encoding.ASCII.GetString(buffer2);
                    scea.DataString = Encoding.ASCII.GetString(buffer2);
                    scea.RawData = buffer;

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void GetAVRUploadStatus(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                scea.Method = "GETAVRUPLOADSTATUS";

                if (CurrentCommandController != null)
                {
                    // The reply is decoded as it is, zeros included, unlike in the user-command
                    // helpers.
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "r0" });

                    scea.Message = Encoding.ASCII.GetString(buffer);
                    scea.DataString = Encoding.ASCII.GetString(buffer);

                    m_CurrentCommandResult = scea.Message;

                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        private void GetDSPUploadStatus(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                scea.Method = "GETDSPUPLOADSTATUS";

                if (CurrentCommandController != null)
                {
                    byte[] buffer = CurrentCommandController.RunCommandNoThread(new CommandData() { Command = "p0" });

                    scea.Message = Encoding.ASCII.GetString(buffer);
                    scea.DataString = Encoding.ASCII.GetString(buffer);

                    m_CurrentCommandResult = scea.Message;
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                HandleException(ex, ex.Message, scea);
            }
        }

        /// <summary>
        /// The parsed system info is kept in m_SavedSysInfo. The SET lines that change system info
        /// edit it, and SETSYSINFO writes it back.
        /// </summary>
        private SystemInfo GetSysInfo(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    scea.RawData = CurrentCommandController.RunCommandNoThread("GetSystemInfo");
                    SystemInfo sysi = Parser.ParseSystemInfo(scea.RawData);
                    m_SavedSysInfo = sysi;
                    scea.Method = "GetSystemInfo";
                    scea.Message = sysi.ToString();
                    scea.DataString = sysi.ToString();
                    OnCommandCompleted(scea);
                    return sysi;
                }
                else
                    return null;
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "GetSystemInfo";
                HandleException(ex, ex.Message, scea);
                return null;
            }
        }

        private void SetSysInfo(SystemInfo sysinfo, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    // The edited system info is turned into string arguments by the parser and
                    // sent as an admin set command.
                    string[] args = Parser.ParseSystemInfo(sysinfo);

                    CurrentCommandController.RunCommandNoThread("SetSystemInfoAdmin", args);

                    scea.Method = "SetSystemInfoAdmin";
                    scea.Message = "";
                    scea.DataString = "";

                    scea.Method = "SetSystemInfoAdmin";
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "GetSystemInfo";
                HandleException(ex, ex.Message, scea);
            }
        }

        private void Execute_COMMAND_REALTIME_FLICKER_HARMONICS(ScriptCommandCompletedEventArgs scea)
        {
            scea.Method = "RealTime";

            if (CurrentCommandController != null)
            {
                // There is no try block here, so an exception from the controller escapes to
                // ExecutionEngine and ends the run.
                byte[] buffer = CurrentCommandController.RunCommandNoThread("RealTimeFlickerHarmonics");

                byte[] b = new byte[buffer.Length + 1];
                b[0] = 49;
                buffer.CopyTo(b, 1);

                // Only RawData is set; Message and DataString keep whatever the line already had.
                scea.RawData = b;

                OnCommandCompleted(scea);
                return;
            }

            HandleException(new Exception("No active connection"), "No active connection", scea);
        }

        /// <summary>
        /// The reply is shifted by one byte behind a leading 49, the ASCII code of '1'.
        /// </summary>
        private void Execute_COMMAND_REALTIME(ScriptCommandCompletedEventArgs scea)
        {
            scea.Method = "RealTime";

            if (CurrentCommandController != null)
            {
                byte[] buffer = CurrentCommandController.RunCommandNoThread("RealTime");
                
                byte[] b = new byte[buffer.Length + 1];
                b[0] = 49;
                buffer.CopyTo(b, 1);
                
                scea.RawData = b;
                
                OnCommandCompleted(scea);
                return;
            }

            // Without a session the failure goes through HandleException, so EXITONFAIL applies.
            HandleException(new Exception("No active connection"), "No active connection", scea);
        }

        private string GetVersionsMotherBoard(ScriptCommandCompletedEventArgs scea)
        {
            if (CurrentCommandController != null)
            {
                byte[] versions_SC_array = CurrentCommandController.RunCommandNoThread("GetVersionsSC");

                Versions_SC v_sc = Parser.ParseVersionsSC(versions_SC_array);
                scea.DataString = v_sc.VersionMotherBoardAVR;

                return v_sc.VersionMotherBoardAVR;
            }

            HandleException(new Exception("No active connection"), "No active connection", scea);
            return string.Empty;
        }

        private string GetVersionsTopBoard(ScriptCommandCompletedEventArgs scea)
        {
            if (CurrentCommandController != null)
            {
                byte[] versions_SC_array = CurrentCommandController.RunCommandNoThread("GetVersionsSC");

                Versions_SC v_sc = Parser.ParseVersionsSC(versions_SC_array);
                scea.DataString = v_sc.VersionTopAVR;

                return v_sc.VersionTopAVR;
            }

            HandleException(new Exception("No active connection"), "No active connection", scea);
            return string.Empty;
        }

        private string GetVersionsDSP(ScriptCommandCompletedEventArgs scea)
        {
            if (CurrentCommandController != null)
            {
                byte[] versions_SC_array = CurrentCommandController.RunCommandNoThread("GetVersionsSC");

                Versions_SC v_sc = Parser.ParseVersionsSC(versions_SC_array);
                scea.DataString = v_sc.VersionDSP;

                return v_sc.VersionDSP;
            }

            HandleException(new Exception("No active connection"), "No active connection", scea);
            return string.Empty;
        }

        /// <summary>
        /// SC meters report mother-board AVR, top AVR, DSP and FPGA versions. Every other protocol
        /// is treated as PQ100 and reports AVR and DSP.
        /// </summary>
        private void GetVersions(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (CurrentCommandController != null)
                {
                    if (CurrentCommandController.ConnectedMeter.Protocol == MeterInfoModel.ProtocolType.SC)
                    {
                        byte[] versions_SC_array = CurrentCommandController.RunCommandNoThread("GetVersionsSC");
                        Versions_SC v_sc = Parser.ParseVersionsSC(versions_SC_array);

                        scea.RawData = versions_SC_array;
                        // The SC text has no trailing line break, while the PQ100 text below ends
                        // with one.
                        scea.DataString = 
                            "MB-AVR:  " + v_sc.VersionMotherBoardAVR +
                            "\r\nTop-AVR: " + v_sc.VersionTopAVR +
                            "\r\nDSP:     " + v_sc.VersionDSP +
                            "\r\nFPGA:    " + v_sc.VersionFPGA;

                        m_CurrentCommandResult = scea.DataString;

                        OnCommandCompleted(scea);
                    }
                    else // PQ100
                    {
                        byte[] versions_PQ100_array = CurrentCommandController.RunCommandNoThread("GetVersion");

                        scea.RawData = versions_PQ100_array;

                        Versions_PQ100 v_pq100 = Parser.ParseVersionsPQ100(versions_PQ100_array);
                        scea.DataString = "AVR:  " + v_pq100.AvrVersion + "\r\nDSP:  " + v_pq100.DspVersion + "\r\n";

                        m_CurrentCommandResult = scea.DataString;

                        OnCommandCompleted(scea);
                    }
                }
                else
                {
                    // A missing session is reported directly, not through HandleException, so
                    // EXITONFAIL does not stop the run.
                    scea.Success = false;
                    scea.Method = "GETVERSIONS";
                    scea.Message = "No connection!";
                    OnCommandCompleted(scea);
                }
            }
            catch (Exception ex)
            {
                scea.Success = false;
                scea.Method = "GETVERSIONS";
                HandleException(ex, ex.Message, scea);
            }
        }

        private Versions_SC GetModel(ScriptCommandCompletedEventArgs scea)
        {
            if (CurrentCommandController != null)
            {
                byte[] versions_SC_array = CurrentCommandController.RunCommandNoThread("GetVersionsSC");

                Versions_SC v_sc = Parser.ParseVersionsSC(versions_SC_array);
                scea.DataString = v_sc.ModelName;

                return v_sc;
            }

            return null;
        }

        private void HandleException(Exception exc, ScriptCommandCompletedEventArgs scea)
        {
            // An empty message is passed, so Message is cleared in the failure event.
            HandleException(exc, string.Empty, scea);
        }

        /// <summary>
        /// Reports a failure for the current line, carrying the exception. With EXITONFAIL on it
        /// also stops the run and closes the session first.
        /// </summary>
        private void HandleException(Exception exc, string message, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                scea.Exception = exc;
                if (EXIT_ON_FAIL)
                {
                    ProcessNextCommand = false;
                    scea.ExecutionStopped = true;

                    // The session is closed without an event of its own; the failure event below
                    // is the only report.
                    if (CurrentCommandController != null)
                        DisconnectCommandController(false, scea);
                }

                scea.Success = false;
                // Message is overwritten by the given text, so a message the caller set beforehand
                // is lost unless it is passed in again.
                scea.Message = message;
                OnCommandCompleted(scea);
            }
            catch
            { }
        }

        private void HandleException(string message, ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (EXIT_ON_FAIL)
                {
                    ProcessNextCommand = false;
                    scea.ExecutionStopped = true;

                    if (CurrentCommandController != null)
                        DisconnectCommandController(false, scea);
                }

                scea.Success = false;
                scea.Message = message;
                OnCommandCompleted(scea);
            }
            catch
            { }
        }

        private void HandleException(ScriptCommandCompletedEventArgs scea)
        {
            try
            {
                if (EXIT_ON_FAIL)
                {
                    ProcessNextCommand = false;
                    scea.ExecutionStopped = true;

                    if (CurrentCommandController != null)
                        DisconnectCommandController(false, scea);
                }

                // Message is left as the caller set it.
                scea.Success = false;
                OnCommandCompleted(scea);
            }
            catch
            { }
        }

        internal void Abort()
        {
            // Only the flag is set. The engine sees it before the next line or at the next whole
            // second of a WAIT; a meter command already running is not interrupted.
            m_Abort = true;
        }

        /// <summary>
        /// Pre-run check of the whole list. It only raises events with a ParseError and never
        /// executes anything. Commands that need earlier reads are checked against lines seen above
        /// them: GETSYSINFO for system-info setters, GETCONFIGURATION for configuration setters.
        /// The order of lines matters, not which branch runs.
        /// </summary>
        internal void ParseCommands(string[] p)
        {
            bool getSysInfoExecuted = false;
            bool getConfigurationExecuted = false;
            m_MIM_set = false;

            // Every line is checked and errors do not stop the scan, so one pass reports all of
            // them.
            for (int i = 0; i < m_Commands.Count(); i++)
            {
                // Arguments
                ScriptCommandCompletedEventArgs scriptEvent = new ScriptCommandCompletedEventArgs();
                scriptEvent.ExecutionCompleted = false;
                // Parsing true tells listeners this event is a check result, not an execution
                // result.
                scriptEvent.Parsing = true;
                scriptEvent.ParseError = "PARSE_OK";

                ScriptCommand cmd = new ScriptCommand();

                cmd.LineText = m_Commands[i].LineText;
                cmd.Line = m_Commands[i].Line;
                cmd.TabIndex = m_Commands[i].TabIndex;
                scriptEvent.ParseErrorLine = cmd.Line;
                scriptEvent.ParseErrorTabIndex = cmd.TabIndex;
                
                string singleLine = cmd.LineText;

                ExecutingCommandEventArgs executingCommand = new ExecutingCommandEventArgs();

                executingCommand.Line = scriptEvent.ParseErrorLine;
                executingCommand.Tab = scriptEvent.ParseErrorTabIndex;
                
                // Is this line a comment
                if(singleLine.Trim().Length != 0)
                {
                    if (singleLine.StartsWith("/*"))
                    {
                        m_BlockComment = true;
                    }
                    else if (singleLine.Contains("*/"))
                    {
                        m_BlockComment = false;
                    }
                    else if (!singleLine.StartsWith("\\") && !singleLine.StartsWith("/") && !singleLine.StartsWith("#"))
                    {
                        string strCmd = singleLine.Split(':')[0];
                        strCmd = strCmd.Replace(" ", "");
                        strCmd = strCmd.Replace("_", "");
                        strCmd = strCmd.Trim(' ').ToUpper();

                        string[] splitInTwo;
                        splitInTwo = singleLine.Split(':');
                        string arguments = ""; 
                        
                        if (singleLine.Contains(":"))
                        {
                            for (int argIndex = 1; argIndex < splitInTwo.Length; ++argIndex)
                            {
                                if (argIndex == 1)
                                    arguments += splitInTwo[argIndex];
                                else
                                    arguments += ":" + splitInTwo[argIndex];
                            }
                        }
                        else
                            arguments = "";

                        string[] Arguments = arguments.Split(';');
                        // Only the first argument is trimmed, so argument checks on later ones see
                        // the spaces as written.
                        Arguments[0] = Arguments[0].Trim();

                        bool noArgs = false;
                        // An empty argument part still splits into one empty string, so "no
                        // arguments" means a single empty entry.
                        if ((Arguments.Length == 0) || ((Arguments.Length == 1) && (Arguments[0].Length == 0)))
                            noArgs = true;

                        if (ECHO_ON)
                            scriptEvent.Echo_on = true;
                        else
                            scriptEvent.Echo_on = false;

                        scriptEvent.ScriptCommand = strCmd;

                        switch (strCmd)
                        {

                            #region Already implemented
                            // Commands listed without a check are accepted with any arguments.
                            case "REBOOT":
                                break;

                            case "REALTIMEDATA": // Real time data
                                break;

                            case "REALTIMEFLICKERHARMONICS": // Real time data
                                break;

                            case "DOWNLOAD": // Download
                                break;

                            case "PROGRAMMOTHERAVR": // Program MotherBoard Avr
                                break;

                            case "PROGRAMTOPAVR": // Program Avr
                                break;

                            case "PROGRAMDSP": // Program Dsp
                                break;

                            case "PROGRAMAVR": // Program Avr
                                break;

                            case "DISCONNECT":
                                break;

                            case "SETSYSINFO":
                                break;

                            case "COMPUTERTIME":
                                break;

                            case "GETVERSIONS":
                                break;

                            case "ECHOON":
                                break;

                            case "ECHOOFF":
                                break;

                            case "OPENSERIALPORT":
                                break;

                            case "CLOSESERIALPORT":
                                break;

                            case "SERIALPORTSENDGPIBNODATA":
                                break;

                            case "SERIALPORTSENDRAW":
                                break;

                            case "SERIALPORTSENDRAWNODATA":
                                break;

                            case "SETSERIALNUMBERPQ":
                                break;

                            case "EXIT":
                                break;

                            case "EXITONFAIL":
                                // The engine treats anything but TRUE as off, but this check
                                // accepts only TRUE or FALSE, ignoring case.
                                if (!Arguments[0].ToUpper().Equals("TRUE") && !Arguments[0].ToUpper().Equals("FALSE"))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "RUNSUBSCRIPT":
                                if (Arguments.Count() != 1 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    // Same path rule as GetBatchCommandPath.
                                    string filePath = Arguments[0].TrimStart('\\');
                                    if (!filePath.Contains(":"))
                                        filePath = Application.StartupPath + @"\" + filePath;

                                    if (!File.Exists(filePath))
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                        scriptEvent.Message = "Cannot find file: " + Arguments[0];
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }

                                break;

                            case "GETPHASECORRECTIONFACTORS":
                                break;

                            case "GETREALTIMETESTDATA":
                                break;

                            case "RESETCALIBRATIONPOINTS":
                                break;

                            case "DOWNLOADCALIBRATIONPOINTS":
                                break;

                            case "UPLOADCALIBRATIONPOINTS":
                                break;

                            case "UPLOADAVR":
                                scriptEvent.ScriptCommand = "UPLOADAVR";
                                if (Arguments.Count() != 1 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!File.Exists(filesFolder + @"\" + Arguments[0]))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + filesFolder + @"\" + Arguments[0];
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADTOPAVR":

                                scriptEvent.ScriptCommand = "UPLOADTOPAVR";

                                if (Arguments.Count() != 1 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!File.Exists(filesFolder + @"\" + Arguments[0]))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + filesFolder + @"\" + Arguments[0];
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADMOTHERAVR":

                                scriptEvent.ScriptCommand = "UPLOADMOTHERAVR";

                                if (Arguments.Count() != 1 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!File.Exists(filesFolder + @"\" + Arguments[0]))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + filesFolder + @"\" + Arguments[0];
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADLATESTDSP":
                                scriptEvent.ScriptCommand = "UPLOADLATESTDSP";
                                // Two arguments are required, and the folder name must be at least
                                // two characters long.
                                if (Arguments.Count() != 2 || Arguments[0].Length < 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADLATESTAVR":
                                scriptEvent.ScriptCommand = "UPLOADLATESTAVR";
                                if (Arguments.Count() != 2 || Arguments[0].Length < 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADLATESTMOTHER":
                                scriptEvent.ScriptCommand = "UPLOADLATESTMOTHER";
                                if (Arguments.Count() != 2 || Arguments[0].Length < 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADLATESTTOP":
                                scriptEvent.ScriptCommand = "UPLOADLATESTTOP";
                                if (Arguments.Count() != 2 || Arguments[0].Length < 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "LOOP":
                                // Only the count is checked here; the range and numbers are parsed
                                // at run time.
                                if (Arguments.Count() < 4)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "LOOPGPIB":
                                if (Arguments.Count() < 4)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "UPLOADDSP":

                                scriptEvent.ScriptCommand = "UPLOADDSP";

                                if (Arguments.Count() != 1 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!File.Exists(filesFolder + @"\" + Arguments[0]))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + filesFolder + @"\" + Arguments[0];
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SENDFILE":

                                scriptEvent.ScriptCommand = "SENDFILE";
                                // The whole argument text is checked as the path, as the engine
                                // uses it.
                                string filePath2 = arguments;

                                if (Arguments.Count() != 1 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!File.Exists(filePath2))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + filePath2;
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SAVECONFIGURATION":
                                scriptEvent.ScriptCommand = "SAVECONFIGURATION";
                                if (Arguments.Count() != 1 || noArgs == true)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getConfigurationExecuted)  // Get Configuration must have been exectued 
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_CONFIGURATION \" before saving the configuration!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "DOWNLOADENERGY":
                                // Exactly one argument is required, so a path containing ";" is
                                // rejected here although the engine would pass the whole text.
                                if (Arguments.Length != 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "DOWNLOADCALCONST":
                                // No arguments or one are accepted.
                                if (Arguments.Length > 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "TESTCALCONST":
                                scriptEvent.ScriptCommand = "TESTCALCONST";
                                if (noArgs || Arguments.Count() != 7)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    try
                                    {
                                        double minVal = Double.Parse(Arguments[1]);
                                        double maxVal = Double.Parse(Arguments[2]);
                                    }
                                    catch
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }
                                break;

                            case "SETTIME":
                                // SETTIME takes no arguments; the clock comes from the PC.
                                if (!noArgs)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "DOWNLOADMINMAX":
                                if (Arguments.Length != 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            
                            case "GETPQX1INFO": // Get meter info
                                    // With one argument or none the line is accepted here,
                                    // although the engine reads eight.
                                    if ((Arguments.Count() > 1) && (Arguments.Count() != 8))
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                    break;

                            case "USERCOMMANDNODATA":
                            if (noArgs || Arguments.Length > 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "USERCOMMANDSAVETOFILE":
                                if (noArgs || Arguments.Length != 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "USERCOMMAND":
                                if (noArgs)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "TOPAVR":
                                if (noArgs || Arguments.Length > 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "TOPAVRNODATA":
                                if (noArgs || Arguments.Length > 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "GETAVRUPLOADSTATUS":
                                if (!noArgs)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "GETDSPUPLOADSTATUS":
                                if (!noArgs)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;
                                       
                            case "GETCONFIGURATION":
                                // Set as soon as the line is seen, so a later SETCONFIGURATION
                                // passes this check even if the read fails at run time.
                                getConfigurationExecuted = true;
                                break;

                            case "SETCONFIGURATIONPARAMETER":
                                if (Arguments.Count() != 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SETCONFIGURATION":
                                if (!noArgs)
                                {
                                    // An argument, if present, must be a single one at least two
                                    // characters long. The GETCONFIGURATION order check only
                                    // applies when there are no arguments.
                                    if (Arguments.Count() > 1 || Arguments[0].Length < 2)
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }
                                else if (!getConfigurationExecuted)  // Get Configuration must have been exectued before setting the configuration
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_CONFIGURATION \" before setting the configuration!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "GETSYSINFO":
                                getSysInfoExecuted = true;
                                break;

                            case "SETFPGAVERSION":
                                if (Arguments.Count() != 1 || Arguments[0].Length == 0)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_SYS_INFO \" before changing the FPGA version!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SETMACADDRESS":
                                if (Arguments.Count() != 1 || Arguments[0].Length != 12)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.Message = "Wrong number of arguments or wrong argument length";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_SYS_INFO \" before changing the MAC address!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    try
                                    {
                                        // Parsed only to test that the text is hexadecimal; the
                                        // value is discarded.
                                        ulong MACademcToUlong = ulong.Parse(Arguments[0], System.Globalization.NumberStyles.HexNumber);
                                    }
                                    catch
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                                        scriptEvent.Message = "Cannot parse MAC Address!";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }
                                break;

                            case "SETSERIALNUMBER":
                                // The serial must be exactly ten characters, though the engine
                                // itself stores any length.
                                if (Arguments.Count() != 1 || Arguments[0].Length != 10)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.Message = "Wrong number of arguments or wrong argument length";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_SYS_INFO \" before changing the MAC address!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SETMODELNAME":
                                if (Arguments.Count() != 1 || Arguments[0].Length == 0)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.Message = "Wrong number of arguments or wrong argument length";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_SYS_INFO \" before changing model name!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getConfigurationExecuted) // GetConfiguration must have been exectued before SetSysInfo
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_CONFIGURATION \" before changing model name!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SETMETERNAME":
                                if (Arguments.Count() != 1 || Arguments[0].Length == 0)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.Message = "Wrong number of arguments or wrong argument length";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!getConfigurationExecuted) // GetConfiguration hasn't been exectued before setting meter name
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                    scriptEvent.Message = "You must execute \"GET_CONFIGURATION \" before changing meter name!";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SETCOMBAUDRATE":
                                // The baud-rate check tests only the argument count and the line
                                // order, not that the text is a number.
                                ParseAndCheckBaudRateCommand(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETCOMBAUDRATE", scriptEvent);
                                break;

                            case "SETUSBBAUDRATE":
                                ParseAndCheckBaudRateCommand(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETUSBBAUDRATE", scriptEvent);
                                break;

                            case "SETCLBAUDRATE":
                                ParseAndCheckBaudRateCommand(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETCLBAUDRATE", scriptEvent);
                                break;

                            case "SETRS485BAUDRATE":
                                ParseAndCheckBaudRateCommand(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETRS485BAUDRATE", scriptEvent);
                                break;

                            case "SETIPADDRESS":
                                ParseAndCheckIPAddress(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETIPADDRESS", scriptEvent);
                                break;

                            case "SETGATEWAY":
                                ParseAndCheckIPAddress(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETGATEWAY", scriptEvent);
                                break;

                            case "SETSUBNET":
                                ParseAndCheckIPAddress(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETSUBNET", scriptEvent);
                                break;

                            case "SETREMOTEIPADDRESS":
                                ParseAndCheckIPAddress(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETREMOTEIPADDRESS", scriptEvent);
                                break;

                            case "SETIPPORT":
                                ParseIPPort(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETIPPORT", scriptEvent);
                                break;

                            case "SETREMOTEIPPORT":
                                ParseIPPort(getSysInfoExecuted, scriptEvent.ParseErrorLine, Arguments, "SETREMOTEIPPORT", scriptEvent);
                                break;
                            
                            case "CONNECT":
                                // Split always gives at least one entry, so Count() is never 0 and
                                // the "reconnect first" error cannot be raised from here.
                                if (Arguments.Count() <= 1 || Arguments.Count() == 8) 
                                {
                                    if (Arguments.Count() == 0 && !m_MIM_set)
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                                        scriptEvent.ScriptCommand = "CONNECT";
                                        scriptEvent.Message = "You must execute \"CONNECT\" with parameters before reconnecting!";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }
                                else
                                {
                                    m_MIM_set = true;
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.ScriptCommand = "CONNECT";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "PLAY": // Play
                                if (!File.Exists(filesFolder + @"\" + Arguments[0]))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + filesFolder + @"\" + Arguments[0];
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "TESTREALTIMETESTDATA":
                                if (Arguments.Length != 3)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "GETREALTIMETESTWAVEFORM":
                                if (Arguments.Length != 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "TESTENERGYSNAPSHOTVALUE":
                                scriptEvent.ScriptCommand = "TESTENERGYSNAPSHOTVALUE";
                                if (noArgs || Arguments.Count() != 9)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    try
                                    {
                                        // U, I, phase and limit must parse as numbers; the file
                                        // arguments are not checked.
                                        double U = Double.Parse(Arguments[1]);
                                        double I = Double.Parse(Arguments[2]);
                                        double phase = Double.Parse(Arguments[3]);
                                        double testValue = Double.Parse(Arguments[4]);
                                    }
                                    catch
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }
                                break;

                            case "SAVECALIBRATIONPOINT":
                                // The set point text is not checked as a number here.
                                if (Arguments.Count() != 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.Message = "Wrong number of arguments or wrong argument length";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;


                            case "SETVARIABLE":
                                if (Arguments.Count() != 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.Message = "Wrong number of arguments or wrong argument length";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "TESTSNAPSHOTVALUE":
                                scriptEvent.ScriptCommand = "TESTSNAPSHOTVALUE";
                                if (noArgs || Arguments.Count() != 7)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else
                                {
                                    try
                                    {
                                        double minVal = Double.Parse(Arguments[1]);
                                        double maxVal = Double.Parse(Arguments[2]);
                                    }
                                    catch
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                                        OnCommandCompleted(scriptEvent);
                                    }
                                }
                                break;

                            case "WRITETOFILE":
                                scriptEvent.ScriptCommand = "WRITETOFILE";
                                if (noArgs || Arguments.Count() != 5)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "CREATEFILE":
                                scriptEvent.ScriptCommand = "CREATEFILE";
                                if (noArgs || Arguments.Count() != 6)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "GETSNAPSHOT":
                                scriptEvent.ScriptCommand = "GETSNAPSHOT";
                                if (noArgs || Arguments.Count() != 5)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "WAIT":

                                if (Arguments.Count() != 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    scriptEvent.ScriptCommand = "WAIT";
                                    OnCommandCompleted(scriptEvent);
                                }

                                // The range check still runs after a count error, so one WAIT line
                                // can raise two parse errors.
                                try
                                {
                                    // Int64 here and Int32 in the engine; both cover the whole 0
                                    // to 1000000 range.
                                    long t = Int64.Parse(Arguments[0]);
                                    if ((t < 0) || (t > 1000000))
                                    {
                                        scriptEvent.ParseError = "PARSE_ERROR_ARGUMENT_OUT_OF_RANGE";
                                        scriptEvent.ScriptCommand = "WAIT";
                                        OnCommandCompleted(scriptEvent);
                                    }

                                }
                                catch
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_ARGUMENT_OUT_OF_RANGE";
                                    scriptEvent.ScriptCommand = "WAIT";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SERIALPORTSENDFILE":
                                // Two or three arguments are accepted. The file path is checked as
                                // written, relative to the working directory.
                                if (Arguments.Count() < 2 || Arguments.Count() > 3 || Arguments[0].Length < 1)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (!File.Exists(Arguments[0]))
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_CANNOT_FIND_FILE";
                                    scriptEvent.Message = "Cannot find file: " + Arguments[0];
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "CONTINUEIF":
                                scriptEvent.ScriptCommand = "CONTINUEIF";

                                if (Arguments.Count() != 2)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                else if (Arguments[0] != "CONTAINS" && Arguments[0] != "STARTSWITH")
                                {
                                    // The mode word is case-sensitive, as in the engine.
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "CLEARERRORLIST":
                                if (!noArgs)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;

                            case "SHOWERRORLIST":
                                if (!noArgs)
                                {
                                    scriptEvent.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                                    OnCommandCompleted(scriptEvent);
                                }
                                break;
                            

                            default:
                                scriptEvent.ParseError = "PARSE_ERROR_UNRECOGNIZED_COMMAND";
                                scriptEvent.ScriptCommand = strCmd;
                                OnCommandCompleted(scriptEvent);
                                break;
                            #endregion
                        }
                    }
                }
            }

            // Block state is reset so a comment left open in the checked script does not carry
            // into the run.
            m_BlockComment = false;
        }

        /// <summary>
        /// The port is checked by parsing it as hexadecimal, while the engine parses it as decimal.
        /// Digit-only ports pass both checks.
        /// </summary>
        private void ParseIPPort(bool GetSysInfoExecuted, int i, string[] Arguments, string command, ScriptCommandCompletedEventArgs scea)
        {
            if (Arguments.Count() != 1 || Arguments[0].Length == 0)
            {
                scea.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                scea.ParseErrorLine = i;
                scea.Message = "Wrong number of arguments or wrong argument length";
                scea.ScriptCommand = command;
                OnCommandCompleted(scea);
            }
            else if (!GetSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
            {
                scea.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                scea.ParseErrorLine = i;
                scea.ScriptCommand = command;
                scea.Message = "You must execute \"GET_SYS_INFO \" before setting the remote IP Port!";
                OnCommandCompleted(scea);
            }
            else
            {
                try
                {
                    ulong MACademcToUlong = ulong.Parse(Arguments[0], System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                    scea.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                    scea.ParseErrorLine = i;
                    scea.ScriptCommand = command;
                    scea.Message = "Cannot parse remote IP Port!";
                    OnCommandCompleted(scea);
                }
            }
        }

        private void ParseAndCheckIPAddress(bool GetSysInfoExecuted, int i, string[] Arguments, string command, ScriptCommandCompletedEventArgs scea)
        {
            // Strict form: the text must parse as an IP address.
            ParseAndCheckIPAddress(GetSysInfoExecuted, i, Arguments, command, false, scea);
        }

        /// <summary>
        /// With allowStringIPaddresses set, any non-empty text is accepted, for example a host
        /// name. Without it, IPAddress.Parse must succeed.
        /// </summary>
        private void ParseAndCheckIPAddress(bool GetSysInfoExecuted, int i, string[] Arguments, string command, bool allowStringIPaddresses, ScriptCommandCompletedEventArgs scea)
        {
            if (Arguments.Count() != 1 || Arguments[0].Length == 0)
            {
                scea.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                scea.ParseErrorLine = i;
                scea.Message = "Wrong number of arguments or wrong argument length";
                scea.ScriptCommand = command;
                OnCommandCompleted(scea);
            }
            else if (!GetSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
            {
                scea.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                scea.ParseErrorLine = i;
                scea.ScriptCommand = "PARSE_ERROR_ILLEGAL_COMMAND";
                scea.Message = "You must execute \"GET_SYS_INFO \" before setting an IP Address!";
                OnCommandCompleted(scea);
            }
            else
            {
                try
                {
                    // Dotted numbers pass, while a host name fails.
                    if (!allowStringIPaddresses)
                        IPAddress.Parse(Arguments[0]);
                }
                catch
                {
                    scea.ParseError = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                    scea.ParseErrorLine = i;
                    scea.ScriptCommand = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
                    scea.Message = "Cannot parse IP address!";
                    OnCommandCompleted(scea);
                }
            }
        }

        private void ParseAndCheckBaudRateCommand(bool GetSysInfoExecuted, int i, string[] Arguments, string command, ScriptCommandCompletedEventArgs scea)
        {
            if (Arguments.Count() != 1 || Arguments[0].Length == 0)
            {
                scea.ParseError = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
                scea.ParseErrorLine = i;
                scea.ScriptCommand = command;
                OnCommandCompleted(scea);
            }
            else if (!GetSysInfoExecuted) // GetSysInfo must have been exectued before SetSysInfo
            {
                scea.ParseError = "PARSE_ERROR_ILLEGAL_COMMAND";
                scea.ParseErrorLine = i;
                scea.ScriptCommand = "PARSE_ERROR_ILLEGAL_COMMAND";
                scea.Message = "You must execute \"GET_SYS_INFO \" before changing the baud rate!";
                OnCommandCompleted(scea);
            }
        }

        /// <summary>
        /// Tells whether a line is a RUNSUBSCRIPT command, using the same name normalising as the
        /// engine. Errors count as no.
        /// </summary>
        public static bool IsCommandSubScript(string CommandLine, int LineNr)
        {
            try
            {
                // Case, spaces and underscores are ignored, so "run_subscript: x" matches.
                string strCmd = CommandLine.Split(':')[0];
                strCmd = strCmd.Replace(" ", "");
                strCmd = strCmd.Replace("_", "");
                strCmd = strCmd.Trim(' ').ToUpper();

                if(strCmd.Equals("RUNSUBSCRIPT"))
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the subscript path. A path without a drive colon is taken relative to the
        /// start-up folder, after leading backslashes are removed. Returns "" on any error.
        /// </summary>
        public static string GetBatchCommandPath(string CommandLine, int LineNr)
        {
            try
            {
                string strCmd = CommandLine.Split(':')[0];
                strCmd = strCmd.Replace(" ", "");
                strCmd = strCmd.Replace("_", "");
                strCmd = strCmd.Trim(' ').ToUpper();

                string arguments = CommandLine.Contains(":") ? CommandLine.Split(':')[1] : "";

                // Everything after the first colon is taken, replacing the split above, so paths
                // such as "C:\x.txt" keep their drive colon.
                int pos = CommandLine.IndexOf(":");
                // Without a colon IndexOf returns -1, and the whole line becomes the argument.
                arguments = CommandLine.Substring(pos + 1);

                string[] Arguments = arguments.Split(';');
                Arguments[0] = Arguments[0].Trim();

                // For example "\sub\a.txt" loses its leading backslash and becomes the start-up
                // folder + "\sub\a.txt".
                string filePath = Arguments[0].TrimStart('\\');
                if (!filePath.Contains(":"))
                    filePath = Application.StartupPath + @"\" + filePath;

                return filePath;
            }
            catch
            {
                return "";
            }
        }
                
        #endregion

    }
}
