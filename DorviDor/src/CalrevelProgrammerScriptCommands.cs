/*
 * Defines two event-argument types, both derived from CommandCompletedEventArgs, that carry the
 * outcome of a script command and of a file selection. ScriptCommandCompletedEventArgs bundles a
 * set of string parse-status codes with settable flags, line and tab positions, and payloads
 * describing one command's parse and execution state. FileSelectionResultEventArgs carries only a
 * file name and a serial number. Apart from the constants and an empty constructor, every member
 * is a plain field or a get/set pair with no validation or derived values, so whoever fills an
 * instance decides which values are meaningful.
 */
using System;
using System.Windows.Forms;
using ZalraNo.Connection;
using ZalraNo.Model;
using ZalraNo;
using System.Timers;

namespace DorviDor
{
    //classes for DorviDor command scripting
    public class ScriptCommandCompletedEventArgs : CommandCompletedEventArgs
    {
        /// <summary>
        /// Each parse status code is a string constant whose value equals its own name, so a stored
        /// code can be matched with an ordinary string comparison against these constants.
        /// </summary>
        public const string PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS = "PARSE_ERROR_WRONG_NUMBER_OF_ARGUMENTS";
        public const string PARSE_ERROR_ARGUMENT_OUT_OF_RANGE = "PARSE_ERROR_ARGUMENT_OUT_OF_RANGE";
        public const string PARSE_ERROR_WRONG_ARGUMENT_TYPE = "PARSE_ERROR_WRONG_ARGUMENT_TYPE";
        public const string PARSE_ERROR_UNRECOGNIZED_COMMAND = "PARSE_ERROR_UNRECOGNIZED_COMMAND";
        public const string PARSE_ERROR_ILLEGAL_COMMAND = "PARSE_ERROR_ILLEGAL_COMMAND";
        public const string PARSE_ERROR_CANNOT_FIND_FILE = "PARSE_ERROR_CANNOT_FIND_FILE";
        public const string PARSE_OK = "PARSE_OK";

        /// <summary>
        /// Holds an untyped payload exposed through Object, so a reader has to cast it back to
        /// whatever type was stored.
        /// </summary>
        private object l_object;
        private bool openInOutputWindow;
        public bool OpenInOutputWindow
        {
            get { return openInOutputWindow; }
            set { openInOutputWindow = value; }
        }

        public object Object
        {
            get { return l_object; }
            set { l_object = value; }
        }

        /// <summary>
        /// RawData is a public field rather than a property and stays null until something assigns
        /// it.
        /// </summary>
        public byte[] RawData;

        private String serialNumber;

        private MeterInfoModel.ProtocolType protocol;
        public MeterInfoModel.ProtocolType Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }

        public String SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }

        private String model;
        public String Model
        {
            get { return model; }
            set { model = value; }
        }

        // script command
        private string scriptCommand;
        public string ScriptCommand
        {
            get { return scriptCommand; }
            set { scriptCommand = value; }
        }

        /// <summary>
        /// TestWaveformPeriods starts at 1, not the int default of 0, so an instance that never
        /// sets it still reports one period.
        /// </summary>
        public int TestWaveformPeriods = 1;

        /// <summary>
        /// The explicit false initializers on this and the following flags match the bool default,
        /// so an unset flag reads as false.
        /// </summary>
        private bool comment = false;
        public bool Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        private bool unrecognizedCommand = false;
        public bool UnrecognizedCommand
        {
            get { return unrecognizedCommand; }
            set { unrecognizedCommand = value; }
        }

        private string dataString;
        public string DataString
        {
            get { return dataString; }
            set { dataString = value; }
        }
        private bool echo_on;
        public bool Echo_on
        {
            get { return echo_on; }
            set { echo_on = value; }
        }

        private bool startExecuting = false;
        public bool StartExecuting
        {
            get { return startExecuting; }
            set { startExecuting = value; }
        }

        private bool executionStopped = false;
        public bool ExecutionStopped
        {
            get { return executionStopped; }
            set { executionStopped = value; }
        }

        /// <summary>
        /// Stop position on line and tab starts at 0, so a value of 0 alone does not show whether a
        /// position was ever set.
        /// </summary>
        private int executionStoppedOnLine = 0;
        public int ExecutionStoppedOnLine
        {
            get { return executionStoppedOnLine; }
            set { executionStoppedOnLine = value; }
        }

        private int executionStoppedOnTab = 0;
        public int ExecutionStoppedOnTab
        {
            get { return executionStoppedOnTab; }
            set { executionStoppedOnTab = value; }
        }

        private bool progressEvent = false;
        public bool ProgressEvent
        {
            get { return progressEvent; }
            set { progressEvent = value; }
        }

        /// <summary>
        /// parseError has no initializer, so it is null until set rather than holding PARSE_OK.
        /// </summary>
        private String parseError;
        public String ParseError
        {
            get { return parseError; }
            set { parseError = value; }
        }

        private bool parsing;
        public bool Parsing
        {
            get { return parsing; }
            set { parsing = value; }
        }

        private bool executionCompleted;
        public bool ExecutionCompleted
        {
            get { return executionCompleted; }
            set { executionCompleted = value; }
        }

        /// <summary>
        /// The error line and tab index are left at the int default of 0 until assigned.
        /// </summary>
        private int parseErrorLine;
        public int ParseErrorLine
        {
            get { return parseErrorLine; }
            set { parseErrorLine = value; }
        }

        private int parseErrorTabIndex;
        public int ParseErrorTabIndex
        {
            get { return parseErrorTabIndex; }
            set { parseErrorTabIndex = value; }
        }

        private String fileName;
        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Append defaults to false when never set.
        /// </summary>
        private Boolean append;
        public Boolean Append
        {
            get { return append; }
            set { append = value; }
        }
    }

    public class FileSelectionResultEventArgs : CommandCompletedEventArgs
    {
        /// <summary>
        /// The constructor sets nothing, so FileName and SerialNumber are null until a caller
        /// assigns them.
        /// </summary>
        public FileSelectionResultEventArgs()
        {
        }

        private String fileName;
        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        private String serialNumber;
        public String SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }
    }
}
