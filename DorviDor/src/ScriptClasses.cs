using System.Collections;

namespace DorviDor
{
    /// <summary>
    /// 
    /// This object stores a generic command
    /// </summary>
    public class ScriptCommand
    {
        // Here are all the commands we want to support

        public const string COMMAND_PARAMETER__AUTO_CREATE_FILENAME = "AUTOCREATE";
        public const string COMMAND_PARAMETER__LATESTFILE = "LATESTFILE";

        /// <summary>
        /// Each constant is the keyword as written in a script; changing a value breaks every
        /// stored script that uses the old keyword.
        /// </summary>
        public  const string COMMAND_OPEN_SERIAL_PORT="OPENSERIALPORT";
        public  const string COMMAND_CLOSE_SERIAL_PORT="CLOSESERIALPORT";
        public  const string COMMAND_SERIAL_PORT_SEND_RAW="SERIALPORTSENDRAW";
        public  const string COMMAND_SERIAL_PORT_SEND_RAW_NO_DATA = "SERIALPORTSENDRAWNODATA";
        public  const string COMMAND_SERIAL_PORT_SEND_FILE = "SERIALPORTSENDFILE";
        public  const string COMMAND_SERIAL_PORT_SEND_GPIB="SERIALPORTSENDGPIB";
        public  const string COMMAND_SERIAL_PORT_SEND_GPIB_NO_DATA = "SERIALPORTSENDGPIBNODATA";
        public  const string COMMAND_LOOP="LOOP";
        public const string COMMAND_LOOP_GPIB = "LOOPGPIB";

        public  const string COMMAND_EXITONFAIL="EXITONFAIL";
        public  const string COMMAND_REBOOT="REBOOT";

        public  const string COMMAND_UPLOADAVR = "UPLOADAVR";
        public  const string COMMAND_UPLOADTOPAVR = "UPLOADTOPAVR";
        public  const string COMMAND_UPLOADMOTHERAVR = "UPLOADMOTHERAVR";
        public  const string COMMAND_UPLOADDSP="UPLOADDSP";

        public const string COMMAND_UPLOAD_LATEST_DSP = "UPLOADLATESTDSP";
        public const string COMMAND_UPLOAD_LATEST_AVR = "UPLOADLATESTAVR";
        public const string COMMAND_UPLOAD_LATEST_MOTHER = "UPLOADLATESTMOTHER";
        public const string COMMAND_UPLOAD_LATEST_TOP = "UPLOADLATESTTOP";

        public  const string COMMAND_PROGRAMMOTHERAVR="PROGRAMMOTHERAVR";
        public  const string COMMAND_PROGRAMTOPAVR= "PROGRAMTOPAVR";
        public  const string COMMAND_PROGRAMDSP="PROGRAMDSP";
        public  const string COMMAND_PROGRAMAVR = "PROGRAMAVR";
        public  const string COMMAND_CONNECT="CONNECT";
        public  const string COMMAND_DISCONNECT="DISCONNECT";

        public  const string COMMAND_DOWNLOAD = "DOWNLOAD";  // Download interval and rms/fund/thd/etc;
        public const string COMMAND_DOWNLOAD_ENERGY = "DOWNLOADENERGY";
        public const string COMMAND_DOWNLOAD_MINMAX = "DOWNLOADMINMAX";
        public const string COMMAND_DOWNLOAD_CALIBRATION_CONSTANTS = "DOWNLOADCALCONST";
        public  const string COMMAND_TEST_CALIBRATION_CONSTANTS = "TESTCALCONST";  // Compare to last downloaded energy / rms/fund/thd/etc

        public const string COMMAND_GETSYSINFO = "GETSYSINFO";
        public const string COMMAND_SETSYSINFO = "SETSYSINFO";

        public const string COMMAND_GETVERSIONS = "GETVERSIONS";

        public  const string COMMAND_SETTIME="SETTIME";
        public const string COMMAND_COMPUTER_TIME = "COMPUTERTIME";

        public  const string COMMAND_GETSNAPSHOT="GETSNAPSHOT";       // Get snapshot reading
        public  const string COMMAND_TESTSNAPSHOTVALUE="TESTSNAPSHOTVALUE"; // Test the last snapshot reading against specified values

        public const string COMMAND_SET_VARIABLE = "SETVARIABLE";

        public const string COMMAND_TESTENERGYSNAPSHOTVALUE = "TESTENERGYSNAPSHOTVALUE";
        public  const string COMMAND_WRITETOFILE="WRITETOFILE";     // Write the above snapshot value to file

        public  const string COMMAND_CREATEFILE = "CREATEFILE"; // Create new data file to save command string that follows into

        public const string COMMAND_GET_AVR_UPLOAD_STATUS = "GETAVRUPLOADSTATUS";
        public const string COMMAND_GET_DSP_UPLOAD_STATUS = "GETDSPUPLOADSTATUS";

        public const string COMMAND_GET_PQX1_INFO = "GETPQX1INFO";

        public  const string COMMAND_WAIT="WAIT";   // Wait for X seconds, then continue

        public  const string COMMAND_ECHOON = "ECHOON";
        public  const string COMMAND_ECHOOFF = "ECHOOFF";
        public  const string COMMAND_EXIT="EXIT";
        public  const string COMMAND_PLAY="PLAY";

        // New commands for PQube3
        // The first bunch of commands set up stuff with no data returned from PQube3

        // These commands keep the trailing 0xBC 0xBC because they are fixed size commands
        public const string COMMAND_SET_FPGA_VERSION = "SETFPGAVERSION";    // Format is: 0xAC, 0xB0, 0x42, 0x00, %s, 0xBC, 0xBC
        public const string COMMAND_SET_MAC_ADDRESS = "SETMACADDRESS";  //  0xAC, 0xB2, 0x42, 0x00, %s, 0xBC, 0xBC
        public const string COMMAND_SET_SERIAL_NUMBER = "SETSERIALNUMBER"; //  0xAC, 0xB3, 0x42, 0x00, %s, 0xBC, 0xBC
        public const string COMMAND_SET_SERIAL_NUMBER_PQ = "SETSERIALNUMBERPQ"; // DSP is set differently
        public const string COMMAND_SET_COM_BAUD_RATE = "SETCOMBAUDRATE"; // 0xAC, 0xB4, 0xBC, 0xBC
        public const string COMMAND_SET_USB_BAUD_RATE = "SETUSBBAUDRATE"; //  0xAC, 0xB5, 0xBC, 0xBC
        public const string COMMAND_SET_RS485_BAUD_RATE = "SETRS485BAUDRATE"; //  0xAC, 0xB6, 0xBC, 0xBC
        public const string COMMAND_SET_CL_BAUD_RATE = "SETCLBAUDRATE"; //  0xAC, 0xB7, 0xBC, 0xBC

        // These commands have trailing sizes 0x00, 0x00, 0xBC because they are all variable size
        public const string COMMAND_SET_MODEL_NAME = "SETMODELNAME"; // 0xAC, 0xB1, 0x42, 0x00, %s, 0xBC, 0xBC
        public const string COMMAND_SET_METER_NAME = "SETMETERNAME"; // 0xAC, 0xD0, 0x00,0x00,0xBC, 
        public const string COMMAND_SET_IP_ADDRESS = "SETIPADDRESS"; // 0xAC, 0xD1, sz=5, 0xff,0xff,0xff,0xff, 0xBC, 
        public const string COMMAND_SET_IP_PORT = "SETIPPORT"; // 0xAC, 0xD3, sz=2, 0xff,0xff,0xBC, 
        public const string COMMAND_SET_GATEWAY = "SETGATEWAY"; // 0xAC, 0xD1, sz=4, 0x0,0x0,0x0,0x0,0xBC
        public const string COMMAND_SET_SUBNET = "SETSUBNET"; // 0xAC, 0xD2, sz=4, 0xff,0xff,0xff,0xff, 0xBC
        public const string COMMAND_SET_REMOTE_IP_ADDRESS = "SETREMOTEIPADDRESS"; // 0xAC, 0xD5, sz=5, 0x0,0x0,0x0,0x0, 0xBC
        public const string COMMAND_SET_REMOTE_IP_PORT = "SETREMOTEIPPORT"; // 0xAC, 0xD7, sz=2, 0x0,0x0,0xBC

        public const string COMMAND_GET_CONFIGURATION = "GETCONFIGURATION";
        public const string COMMAND_SET_CONFIGURATION = "SETCONFIGURATION";
        public const string COMMAND_SET_CONFIGURATION_PARAMETER = "SETCONFIGURATIONPARAMETER";

        public const string COMMAND_SAVE_CONFIGURATION = "SAVECONFIGURATION"; // 0xAC, 0xC1, 0x18,0x63,0xBC, Save Configuration

        public const string COMMAND_SAVE_CALIBRATION_POINT = "SAVECALIBRATIONPOINT"; //   <0xBC>  SaveCalibrationPoint >> No data returned
        public const string COMMAND_RESET_CALIBRATION_POINTS = "RESETCALIBRATIONPOINTS"; //  <0xBC>ResetCalibrationPoint (flash sector erase) >> No data returned
        public const string COMMAND_DOWNLOAD_CALIBRATION_POINTS = "DOWNLOADCALIBRATIONPOINTS"; // <0xBC>DownloadCalibrationPoint >> Returns 49 bytes of data

        public  const string COMMAND_TOPAVR="TOPAVR"; // User written command to the topAVR (binary string converted to decimal)
        public  const string COMMAND_TOPAVR_NODATA="TOPAVRNODATA"; // User written command to the topAVR (binary string converted to decimal)
        public const string COMMAND_UPLOAD_CALIBRATION_POINTS = "UPLOADCALIBRATIONPOINTS";
        public  const string COMMAND_USER_COMMAND="USERCOMMAND"; // User written command to topAVR or DSP (binary string converted to decimal)
        public  const string COMMAND_USER_COMMAND_SAVE_TO_FILE = "USERCOMMANDSAVETOFILE"; // User written command to topAVR or DSP (binary string converted to decimal) and saved to file
        public  const string COMMAND_USER_COMMAND_NO_DATA="USERCOMMANDNODATA"; // User written command to topAVR or DSP (binary string converted to decimal) Doesn't X-OR result

        public  const string COMMAND_SEND_FILE = "SENDFILE"; // Spit out a TLV formatted file on the serial port (used for Sweeps)

        public const string COMMAND_REALTIME_FLICKER_HARMONICS = "REALTIMEFLICKERHARMONICS"; // (No data returned)
        public const string COMMAND_REAL_TIME_DATA = "REALTIMEDATA"; // (No data returned)
        public const string COMMAND_GET_REAL_TIME_TEST_DATA = "GETREALTIMETESTDATA";
        public const string COMMAND_GET_REAL_TIME_TEST_WAVEFORM = "GETREALTIMETESTWAVEFORM";

        public const string COMMAND_TEST_REAL_TIME_TEST_WAVEFORM = "TESTREALTIMETESTWAVEFORM";
        public const string COMMAND_TEST_REAL_TIME_TEST_DATA = "TESTREALTIMETESTDATA";

        public const string COMMAND_GET_PHASE_CORRECTION_FACTORS = "GETPHASECORRECTIONFACTORS"; // 0xAC, 0xDb, 0xBC

        public const string COMMAND_RUN_SUBSCRIPT = "RUNSUBSCRIPT"; // execute script
        public const string COMMAND_CONTINUE_IF = "CONTINUEIF"; // conditional execution of subscript

        public const string COMMAND_SHOW_ERROR_LIST = "SHOWERRORLIST";

        public const string COMMAND_CLEAR_ERROR_LIST = "CLEARERRORLIST";

        // Represent argument types as a set of constant strings
        public const string TYPES_BYTE = "byte";
        public const string TYPES_STRING = "string";
        public const string TYPES_WAITTIME = "WaitTime"; // Wait timer
        public const string TYPES_FILENAME = "FileName"; // File select dialog
        public const string TYPES_COMPORTS = "COMPorts"; // Enumerate all available comm ports
        public const string TYPES_BAUDRATES = "BaudRates"; // Enumerate Baud Rates
        public const string TYPES_PROTOCOL = "Protocol"; // type of protocol - 485 or WiFi etc
        public const string TYPES_CONNECTIONTYPE = "ConnectionType"; // connection type TCP vs UDP
        public const string TYPES_SERIALNUMBER = "SerialNumber"; // Format "####-####-####"
        public const string TYPES_IPADDRESS = "IPAddress"; // IP Address
        public const string TYPES_IPPORT = "IPPort"; // IP Port (0000 - FFFF)
        public const string TYPES_PHONENUMBER = "PhoneNumber"; // local phone number

        /// <summary>
        /// Editor control names; a command's Controls list refers to these strings, so renaming one
        /// must be matched wherever a list names it.
        /// </summary>
        public const string CONTROLS_TEXTBOX_1 = "TextBox1";
        public const string CONTROLS_TEXTBOX_2 = "TextBox2";
        public const string CONTROLS_TEXTBOX_3 = "TextBox3";
        public const string CONTROLS_TEXTBOX_4 = "TextBox4";
        public const string CONTROLS_TEXTBOX_5 = "TextBox5";
        public const string CONTROLS_TEXTBOX_6 = "TextBox6";
        public const string CONTROLS_TEXTBOX_7 = "TextBox7";
        public const string CONTROLS_COMBOBOX_1 = "ComboBox1";
        public const string CONTROLS_COMBOBOX_2 = "ComboBox2";
        public const string CONTROLS_COMBOBOX_3 = "ComboBox3";
        public const string CONTROLS_COMBOBOX_4 = "ComboBox4";

        // GOMACRO Phase definitions
        public const string U1 = "U1";
        public const string U2 = "U2";
        public const string U3 = "U3";
        public const string I1 = "I1";
        public const string I2 = "I2";
        public const string I3 = "I3";
        public const string I4 = "I4";
        public const string G1 = "G1";
        public const string G2 = "G2";
        public const string G3 = "G3";
        public const string G4 = "G4";
        public const string HV1 = "HV1";
        public const string HV2 = "HV2";
        public const string HV3 = "HV3";


        /// <summary>
        /// CommandName is expected to match one of the COMMAND_ string constants above; the setters
        /// accept any value, including null.
        /// </summary>
        public string CommandName { get { return commandName; } set { commandName = value; } }
        /// <summary>
        /// NrOfOperands is not checked against the length of the argument lists, so the two can
        /// disagree and nothing here catches it.
        /// </summary>
        public int NrOfOperands { get { return nrOfOperands; } set { nrOfOperands = value; } }
        public ArrayList ArgumentDefaults { get { return argumentDefaults; } set { argumentDefaults = value; } }
        public ArrayList ArgumentTypes { get { return argumentTypes; } set { argumentTypes = value; } }
        public ArrayList Controls { get { return controls; } set { controls = value; } }
        public ArrayList LabelControls { get { return labelControls; } set { labelControls = value; } }
        public ArrayList LabelText { get { return labelText; } set { labelText = value; } }
        public ArrayList HelpText { get { return helpText; } set { helpText = value; } }
        public string GlobalHelpText { get { return globalHelpText; } set { globalHelpText = value; } }
        /// <summary>
        /// Line and TabIndex start at zero unless set, so zero cannot by itself tell an unset
        /// command from one on the first line or tab.
        /// </summary>
        public int Line { get { return line; } set { line = value; } }
        public int TabIndex { get { return tabIndex; } set { tabIndex = value; } }

        // Stuff to help some commands refer to the actual text within the command
        private string lineText = "";
        /// <summary>
        /// Starts as an empty string rather than null, so reading LineText on a fresh command never
        /// yields null unless null is assigned.
        /// </summary>
        public string LineText { get { return lineText; } set { lineText = value; } }

        private string commandName;
        private int nrOfOperands;
        private ArrayList argumentDefaults;
        private ArrayList argumentTypes;
        private ArrayList controls;
        private ArrayList labelControls;
        private ArrayList labelText;
        private ArrayList helpText;
        private string globalHelpText;
        private int line;
        private int tabIndex;

        /// <summary>
        /// Leaves every field at its default: the name and the ArrayLists are null until set, so
        /// callers must assign them before use.
        /// </summary>
        public ScriptCommand()
        {
        }

        /// <summary>
        /// All per-argument lists and the help text stay null with this overload.
        /// </summary>
        public ScriptCommand(string _Name, int _nrOfOperands)
        {
            commandName = _Name;
            nrOfOperands = _nrOfOperands;
        }

        /// <summary>
        /// Only the name, operand count and overall help are set; every per-argument list stays
        /// null.
        /// </summary>
        public ScriptCommand(string _Name, int _nrOfOperands, string _globalHelpText)
        {
            commandName = _Name;
            nrOfOperands = _nrOfOperands;
            globalHelpText = _globalHelpText;
        }

        /// <summary>
        /// Label controls, label text and help text stay null with this overload; code reading them
        /// must allow for that.
        /// </summary>
        public ScriptCommand(string _Name, int _nrOfOperands, ArrayList _argumentDefaults, ArrayList _argumentsTypes, ArrayList _controls)
        {
            commandName = _Name;
            nrOfOperands = _nrOfOperands;
            argumentDefaults = _argumentDefaults;
            argumentTypes = _argumentsTypes;
            controls = _controls;
        }

        /// <summary>
        /// The defaults, types, controls, label controls, label text and help text lists are stored
        /// as passed and not copied, so a later change to a caller's list shows up in this command.
        /// </summary>
        public ScriptCommand(string _Name, int _nrOfOperands, ArrayList _argumentDefaults, ArrayList _argumentsTypes, ArrayList _controls, ArrayList _labelControls, ArrayList _labelText, ArrayList _helpText)
        {
            commandName = _Name;
            nrOfOperands = _nrOfOperands;
            argumentDefaults = _argumentDefaults;
            argumentTypes = _argumentsTypes;
            controls = _controls;
            labelControls = _labelControls;
            labelText = _labelText;
            helpText = _helpText;
        }

        public ScriptCommand(string _Name, int _nrOfOperands, ArrayList _argumentDefaults, ArrayList _argumentsTypes, ArrayList _controls, ArrayList _labelControls, ArrayList _labelText, ArrayList _helpText,string _globalHelpText)
        {
            commandName = _Name;
            nrOfOperands = _nrOfOperands;
            argumentDefaults = _argumentDefaults;
            argumentTypes = _argumentsTypes;
            controls = _controls;
            labelControls = _labelControls;
            labelText = _labelText;
            helpText = _helpText;
            globalHelpText = _globalHelpText;
        }

        
    }

    /// <summary>
    /// 
    /// ScriptState is used to maintain state across new and open files; script changes, etc
    /// 
    /// We'll use not-nullable components so we don't have to keep doing ==""
    /// </summary>
    public class ScriptState
    {
        /// <summary>
        /// Every field starts non-null (false, 0 or an empty string), so a fresh state can be
        /// compared with "" without a null check; assigning null through a setter would break that.
        /// </summary>
        private bool scriptHasChanged = false;
        private int tabIndex = 0;
        private string scriptPath = "";
        private string scriptName = "";
        private string scriptText = "";
        /// <summary>
        /// Nothing in this class sets ScriptHasChanged to true; the editor code has to raise and
        /// clear it.
        /// </summary>
        public bool ScriptHasChanged { get { return scriptHasChanged; } set { scriptHasChanged = value; } }
        public string ScriptPath { get { return scriptPath; } set { scriptPath = value; } }
        public string ScriptName { get { return scriptName; } set { scriptName = value; } }
        public string ScriptText { get { return scriptText; } set { scriptText = value; } }
        public int TabIndex { get { return tabIndex; } set { tabIndex = value; } }

        public ScriptState()
        {
        }

        /// <summary>
        /// Only the tab index is set; path, name and text stay empty and the script counts as
        /// unchanged.
        /// </summary>
        public ScriptState(int TabIndex)
        {
            tabIndex = TabIndex;
        }

        /// <summary>
        /// ScriptHasChanged stays false here, so a state built from an opened file starts as saved;
        /// the tab index stays 0 and must be set separately if another tab is meant.
        /// </summary>
        public ScriptState(string ScriptShortNameName, string ScriptFilePath, string ScriptText)
        {
            scriptName = ScriptShortNameName;
            scriptPath = ScriptFilePath;
            scriptText = ScriptText;
        }
    }

    /// <summary>
    /// 
    /// This object represents a single calibration point
    ///
    /// </summary>
    public class CalibrationPoint
    {
        /// <summary>
        /// A calibration point pairs one set point with four process values; the class does no
        /// range or ordering checks, so any double, including NaN, is kept as given.
        /// </summary>
        public double SetPoint;
        public double ProcessValue_1;
        public double ProcessValue_2;
        public double ProcessValue_3;
        public double ProcessValue_4;

        /// <summary>
        /// The float arguments widen to double exactly, so a stored point carries no more precision
        /// than a float; values beyond float range cannot be passed in.
        /// </summary>
        public CalibrationPoint(float setPoint, float Val1, float Val2, float Val3, float Val4)
        {
            SetPoint = setPoint;
            ProcessValue_1 = Val1;
            ProcessValue_2 = Val2;
            ProcessValue_3 = Val3;
            ProcessValue_4 = Val4;
        }
    }
}
