/*
 * Runs a script editor and runner window. Several script tabs share one editor box and one
 * line-number box, which NewScript and ChangeActiveTabIndex move onto whichever tab page is in
 * use, while m_ListOfScriptStates keeps each tab's text and path keyed by tab index. Parsing and
 * running first flatten the selected tab's stored text into m_AllScriptLinesInAllFiles, pulling in
 * RUNSUBSCRIPT targets from other open tabs, then hand that list to MIS through SetCommands before
 * ParseCommands or ExecuteCommands. MIS reports back through four events, and their handlers route
 * text through UI helpers that re-post themselves with BeginInvoke when called off the UI thread.
 * Output goes to the results box, the NewTextMessage event, an optional log file and a two-line
 * status bitmap in the Command Status box, whose second line a 100 ms timer blanks when its
 * countdown runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using DorviDor.Properties;
using ZalraNo.Connection;
using Timer = System.Timers.Timer;

namespace DorviDor
{
    public partial class DorviDor : Form
    {
        /// <summary>
        /// Win32 message and scroll-bar codes for the SendMessage import; the code below sends
        /// WM_VSCROLL with SB_BOTTOM to the results box, and EM_GETLINECOUNT,
        /// EM_GETFIRSTVISIBLELINE and EM_LINESCROLL to the editor and line-number boxes.
        /// </summary>
        private const int WM_SETREDRAW = 11;
        private const int WM_HSCROLL = 276;
        private const int WM_LBUTTONDOWN = 513;
        private const int WM_SETFOCUS = 7;
        private const int SB_THUMBTRACK = 5;
        private const int EM_GETFIRSTVISIBLELINE = 206;
        private const int EM_GETEVENTMASK = 1083;

        private const int EM_SETEVENTMASK = 1093;
        /// <summary>
        /// As the wParam of WM_VSCROLL, SB_BOTTOM scrolls a box to its end; UpdateStatusText and
        /// the wait-message path send it after each append so the newest result stays in view.
        /// </summary>
        private const int SB_BOTTOM = 7;

        private ArrayList Commands_AL = new ArrayList();


        private const int EM_GETLINECOUNT = 186;
        private const int EM_LINEINDEX = 187;
        private const int EM_LINELENGTH = 193;
        private const int WM_SCROLL = 276;
        private const int WM_VSCROLL = 277;
        private const int SB_LINEUP = 0;
        private const int SB_LINELEFT = 0;
        private const int SB_LINEDOWN = 1;
        private const int SB_LINERIGHT = 1;
        private const int SB_PAGEUP = 2;
        private const int SB_PAGELEFT = 2;
        private const int SB_PAGEDOWN = 3;
        private const int SB_PAGERIGTH = 3;
        private const int SB_PAGETOP = 6;
        private const int SB_LEFT = 6;
        private const int SB_PAGEBOTTOM = 7;
        private const int SB_RIGHT = 7;
        private const int SB_ENDSCROLL = 8;
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;
        private const int EM_LINESCROLL = 182;

        /// <summary>
        /// Set by UpdateStatusText_WaitMessage and cleared by UpdateStatusText. While it is set,
        /// the next ordinary status text gets a leading line break if the results box already holds
        /// more than one line, so it does not run on after wait or percent text.
        /// </summary>
        private bool m_LastMessageWasAWait = false;

        /// <summary>
        /// Cleared by Parse just before MIS.ParseCommands and set by MIS_CommandResult on every
        /// parse-error event; Parse reads it right after ParseCommands returns, so only errors
        /// reported by then affect its result.
        /// </summary>
        private bool m_ParseErrors;

        /// <summary>
        /// All parsing and execution go through this instance; its four events are wired in the
        /// constructor, it is given the startup folder through FilesFolder before each run, and it
        /// is disposed when the form closes.
        /// </summary>
        public CalrevelInstrumentScripting MIS = new CalrevelInstrumentScripting();

        private Button button_Start;
        private GroupBox groupBoxScriptsEditor;
        private RichTextBox richTextBox_CommandEditor;
        private GroupBox groupBox_CommandResults;
        private RichTextBox richTextBox_CommandResults;
        private Button button_Abort;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private RichTextBox richTextBox_LineNumbers;
        private Color m_RichEnditLineNumber_BackColor;
        private Button buttonParse;
        private CheckBox checkBox_CheckSyntax;

        /// <summary>
        /// SendMessageW returns a pointer-sized result; callers cast it to int for line counts and
        /// line indexes.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW", SetLastError = true)]

        private static extern nint SendMessage(nint hWnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Editor line count seen last; TextChanged redraws the line numbers only when the current
        /// count differs, so typing within a line does not rebuild the gutter.
        /// </summary>
        private int m_NrOfLinesInCommandWindow;
        private GroupBox groupBox_Parsing;
        private TextBox textBox_ParsingMessage;
        /// <summary>
        /// Line numbers, one-based as MIS reports them, that failed the last parse;
        /// UpdateLineNumbers paints these with a coloured background and Parse empties the list
        /// before each new parse.
        /// </summary>
        private ArrayList ParseErrorLines = new ArrayList();
        private Button button_Debug;
        private ContextMenuStrip contextMenuStrip_RichTextCommand;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;

        private Help HelpDialog;
        private ContextMenuStrip contextMenuStrip_CommandStatus;
        private ToolStripMenuItem clearToolStripMenuItem;
        private NotificationForm m_NotificationForm;
        private ScriptsForm ScriptsDialog;
        /// <summary>
        /// Opened only when the constructor gets localLog true; UpdateStatusText and the
        /// wait-message path write to it while Log to file is checked, and OnClosing closes it.
        /// StreamWriter buffers by default, so written lines may reach the disk only when the
        /// buffer fills or at Close.
        /// </summary>
        private StreamWriter LogFileStreamWriter;

        public delegate void NewTextMessageEventHandler(object sender, string str);

        /// <summary>
        /// Raised with every status, wait and percent text, after it is shown, for any listener
        /// outside the form.
        /// </summary>
        public event NewTextMessageEventHandler NewTextMessage;
        [DllImport("user32.dll")]

        private static extern int SetScrollPos(nint hWnd, int nBar, int nPos, bool bRedraw);
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, which
        /// is why everything its handler calls first checks InvokeRequired.
        /// </summary>
        private Timer m_HideNotificationTimer = new Timer();
        private int m_NoficationTimerCounter = 10000;
        private int tempCounter = 0;
        /// <summary>
        /// Status-bar label whose text SetStatusText sets; it exists from construction, so text set
        /// while scripts load in the constructor shows once the label is added to the strip.
        /// </summary>
        private ToolStripStatusLabel toolStripStatusLabelScriptFile = new ToolStripStatusLabel();
        private string m_CurrentStatusString = "";
        private string[] ControlMessageStrings = new string[3] { "", "", "" };

        /// <summary>
        /// True once the editor text differs from the stored text of the selected tab; saves and
        /// NewScript clear it, and OnClosing offers to save while it is set. It is one flag for the
        /// whole form, not one per tab.
        /// </summary>
        private bool ScriptChangesMade = false;
        /// <summary>
        /// Builds the window in a fixed order: designer controls, helper forms, MIS event wiring
        /// and the first line-number drawing, the status timer, the .ini settings, then the script
        /// to show. A true localLog opens a new time-stamped log file under Logfiles in the startup
        /// folder; otherwise no log file exists for the session.
        /// </summary>
        public DorviDor(bool localLog)
        {
            InitializeComponent();

            //Initialize stepping control for progress
            var updateControl = new UpdateControlWindow(this);


            // OW starts minimized and shown; the form is then put in the taskbar, overriding the
            // designer's ShowInTaskbar false.
            OW.WindowState = FormWindowState.Minimized;
            this.OW.Show();
            ShowInTaskbar = true;
            //Initialize the scripts form

            ScriptsDialog = new ScriptsForm(this);
            // An empty setting means no folder was ever chosen, so the dialog uses a Scripts
            // folder under the executable's folder; SetScriptsFolder and BrowseForScriptFolder
            // store later choices.
            if (Settings.Default.ScriptsFolder.Equals(""))
            {
                ScriptsDialog.ScriptFolder = Application.StartupPath + "\\Scripts";
            }
            else
            {
                ScriptsDialog.ScriptFolder = Settings.Default.ScriptsFolder;
            }
            ScriptsDialog.UpdateTreeView();
            HelpDialog = new Help(this);
            m_NotificationForm = new NotificationForm(this);
            // The notification form is placed from a screen point taken from the results box, so
            // it sits near the results pane.
            var pt = this.richTextBox_CommandResults.PointToScreen(this.richTextBox_CommandResults.Location);
            m_NotificationForm.SetLocation(pt);


            // Every handler's work ends in helpers that check InvokeRequired, so MIS may raise
            // these events from any thread.
            MIS.CommandResult += MIS_CommandResult;
            MIS.PercentUploaded += MIS_PercentUploaded;
            MIS.ExecutingCommand += MIS_ExecutingCommand;
            MIS.CommandProgress += MIS_CommandProgress;
            // The empty gutter is selected whole before right alignment is set, so the alignment
            // covers the text UpdateLineNumbers writes next.
            richTextBox_LineNumbers.SelectAll();
            richTextBox_LineNumbers.SelectionAlignment = HorizontalAlignment.Right;
            UpdateLineNumbers();
            m_RichEnditLineNumber_BackColor = richTextBox_LineNumbers.SelectionBackColor;
            // Starting count for the comparison in richTextBox_Command_TextChanged.
            m_NrOfLinesInCommandWindow = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETLINECOUNT, 0, 0);

            // Ticks every 100 ms for the life of the form; the interval is also the amount the
            // handler subtracts from the countdown.
            m_HideNotificationTimer.Elapsed += m_HideNotificationTimer_Elapsed;
            m_HideNotificationTimer.Interval = 100;
            m_HideNotificationTimer.Start();
            //Read initial file if one exists
            try
            {
                string iniFileName = "";
                // GetFiles returns full paths and the test is a substring match, so the first path
                // containing .ini anywhere is taken, for example settings.ini.old, and any further
                // .ini files are ignored.
                string[] folderFiles = Directory.GetFiles(Application.StartupPath);
                foreach (string file in folderFiles)
                {
                    if (file.Contains(".ini"))
                    {
                        //Read ini file and update the desired parameters

                        iniFileName = file;
                        m_IniFileExists = true;
                        break;
                    }
                }

                if (m_IniFileExists)
                {
                    //make a hashtable for the ini file strings, and a bool for if the file exists
                    using (var iniFile = new StreamReader(iniFileName))
                    {
                        string line = "";
                        while ((line = iniFile.ReadLine()) != null)
                        {
                            try
                            {
                                // The key is the text before the first colon and the value the
                                // text after it up to any second colon: LOAD_LOCAL_SCRIPT:true
                                // gives the pair (LOAD_LOCAL_SCRIPT, true), while A:b:c keeps only
                                // b. A line without a colon fails on index 1 and a repeated key
                                // fails in Hashtable.Add; both are skipped, so the first
                                // occurrence of a key wins.
                                string[] fileParameters = line.Split(new char[] { ':' });
                                INIT_fileParameters.Add(fileParameters[0], fileParameters[1]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Only the value is trimmed and upper-cased, so " True " turns local loading on, but
            // the key must match exactly, with no spaces around it.
            if (INIT_fileParameters.ContainsKey("LOAD_LOCAL_SCRIPT"))
            {
                string loadLocalScript = ((string)INIT_fileParameters["LOAD_LOCAL_SCRIPT"]).ToUpper().Trim();
                if (loadLocalScript.Equals("TRUE"))
                {
                    m_IniFile_Parameters_LOAD_LOCAL_SCRIPT = true;
                    m_LoadScriptFromApplicationStartupFolder = m_IniFile_Parameters_LOAD_LOCAL_SCRIPT;
                }
            }

            // In local mode the first path in the startup folder containing .mps is loaded;
            // Directory.GetFiles gives no fixed order, so with several such files which one loads
            // is not defined. Otherwise the last script path saved in settings is opened.
            if (m_LoadScriptFromApplicationStartupFolder)
            {
                string[] folderFiles = Directory.GetFiles(Application.StartupPath);
                foreach (string file in folderFiles)
                {
                    if (file.Contains(".mps"))
                    {
                        ReadScriptFromFile(file);
                        break;
                    }
                }
            }
            else
            {
                //Load up the last script file

                try
                {
                    // ReadScriptFromFile swallows its own errors, so an empty or missing last path
                    // just leaves no tab state, which the check below handles.
                    var LastScriptFileName = Settings.Default.LastScriptFile;
                    ReadScriptFromFile(LastScriptFileName);
                }
                catch
                {
                }
            }

            // Without a loaded script the editor gets a new one, so typed text is kept.
            if (m_ListOfScriptStates.Count == 0)
            {
                // The folder's trailing backslash is trimmed before one is added, so a folder
                // given as Scripts\ still yields Scripts\NewScript.mps.
                NewScript("", ScriptsDialog.ScriptFolder.TrimEnd('\\') + "\\" + "NewScript.mps");
            }

            if (localLog)
            {
                try
                {
                    if (!Directory.Exists(Application.StartupPath + "\\Logfiles"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\Logfiles");
                    }
                    // The name carries the start time to the second, as
                    // LogFile_yyyy-MM-dd_HHmmss.txt, and the writer opens in append mode, so a
                    // restart within the same second adds to the existing file. Errors creating
                    // the folder or file are swallowed and leave the writer null.
                    LogFileStreamWriter = new StreamWriter(Application.StartupPath + "\\Logfiles" + "\\LogFile_" +
                                                           DateTime.Now.ToString("yyyy-MM-dd_HHmmss") + ".txt", true);
                }
                catch
                {
                }
            }


            try
            {
                statusStrip_Main.Text = "Current script: ";
            }
            catch
            {
            }

            statusStrip_Main.Items.AddRange(new ToolStripItem[]
                    {
            this.toolStripStatusLabelScriptFile
                    });
            statusStrip_Main.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            // Loading scripts above sets the editor text and can raise TextChanged; the flag is
            // reset so start-up never counts as an unsaved change.
            ScriptChangesMade = false;
            this.Text = "calrevel programmer 2010 Version: " +
                            Assembly.GetExecutingAssembly().GetName().Version;

            // ChangeActiveTabIndex is reached directly here as well, so the editor shows tab 0's
            // stored text whether or not setting SelectedIndex raised the change event.
            tabControl_Scripts.SelectedIndex = 0;
            SelectedTabIndexChanged();

            richTextBox_CommandEditor.LinkClicked += richTextBox_CommandEditor_LinkClicked;
        }

        /// <summary>
        /// Opens a clicked link as a process. Anything up to and including file: is cut off first,
        /// so a link text like file:report.txt starts report.txt; whatever Process.Start rejects is
        /// swallowed.
        /// </summary>
        private void richTextBox_CommandEditor_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            try
            {
                var fileName = e.LinkText;
                if (fileName.Contains("file:"))
                {
                    fileName = fileName.Substring(fileName.IndexOf("file:")+5);
                }
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                proc.StartInfo.FileName = fileName;
                proc.Start();
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Returns the text after the last backslash; LastIndexOf gives -1 when there is none, so
        /// the whole string comes back: Scripts\Run.mps gives Run.mps, and Run.mps stays Run.mps.
        /// </summary>
        private string GetScriptNameFromPathFileName(string LastScriptFileName)
        {
            int pos = LastScriptFileName.LastIndexOf("\\");
            return LastScriptFileName.Substring(pos + 1);
        }

        private void m_HideNotificationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.WriteProgress();

            m_NoficationTimerCounter -= (int)m_HideNotificationTimer.Interval;
            if (m_NoficationTimerCounter < 0)
            {
                DrawStringInControl("", 10000, 2);
            }
        }

        public delegate void SetStatusTextDelegate(string text);

        /// <summary>
        /// Off the UI thread the call is queued with BeginInvoke and returns at once, so the label
        /// may change after the caller continues.
        /// </summary>
        public void SetStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetStatusTextDelegate(SetStatusText), text);
                return;
            }

            toolStripStatusLabelScriptFile.Text = text;
        }

        public delegate Point GetControlLocationDelegate(Control ctrl);

        /// <summary>
        /// Off the UI thread, BeginInvoke followed by EndInvoke blocks the caller until the UI
        /// thread has run the method, then returns its Point. The result is the results box's
        /// Location converted with ctrl's PointToScreen, so it depends on which control is passed.
        /// </summary>
        public Point GetControlLocation(Control ctrl)
        {
            if (this.InvokeRequired)
            {
                return
                    (Point)
                        this.EndInvoke(this.BeginInvoke(new GetControlLocationDelegate(GetControlLocation), ctrl));
            }
            else
            {
                return
                    ctrl.PointToScreen(this.richTextBox_CommandResults.Location);
            }
        }

        public delegate Point GetNotificationLocationDelegate();

        /// <summary>
        /// Same blocking pattern as GetControlLocation, fixed to the results box; any exception
        /// gives the point (0, 0).
        /// </summary>
        public Point GetNotificationLocation()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    return
                        (Point)
                            this.EndInvoke(this.BeginInvoke(new GetNotificationLocationDelegate(GetNotificationLocation)));
                }
                else
                {
                    return
                        this.richTextBox_CommandResults.PointToScreen(this.richTextBox_CommandResults.Location);
                }
            }
            catch
            {
                return new Point();
            }
        }
 
        /// <summary>
        /// Stores the folder in user settings, saves and reloads them so the value persists, and,
        /// once the scripts dialog exists, points it at the folder and refreshes its label; errors
        /// are swallowed.
        /// </summary>
        public void SetScriptsFolder(string folder)
        {
            try
            {
                Settings.Default.ScriptsFolder = folder;
                Settings.Default.Save();
                Settings.Default.Reload();
                if (ScriptsDialog != null)
                {
                    ScriptsDialog.ScriptFolder = folder;
                    ScriptsDialog.ChangeControlText(ScriptsDialog.ScriptFolder, ScriptsDialog.label1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same update as SetScriptsFolder, but the folder comes from a browse dialog; cancelling
        /// changes nothing.
        /// </summary>
        public void BrowseForScriptFolder()
        {
            var fbd = new FolderBrowserDialog();
            fbd.ShowNewFolderButton = true;
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                Settings.Default.ScriptsFolder = fbd.SelectedPath;
                Settings.Default.Save();
                Settings.Default.Reload();
                if (ScriptsDialog != null)
                {
                    ScriptsDialog.ScriptFolder = fbd.SelectedPath;
                    ScriptsDialog.ChangeControlText(ScriptsDialog.ScriptFolder, ScriptsDialog.label1);
                }
            }
        }

        /// <summary>
        /// Moves the execution marker to the reported line of the reported tab, without red
        /// highlighting.
        /// </summary>
        private void MIS_ExecutingCommand(object sender, ExecutingCommandEventArgs e)
        {
            UpdateExecutingLineNumbers(e.Line,e.Tab, false);
        }

        private void MIS_CommandProgress(object sender, EventArgs e)
        {
            UpdateCommandProgress();
        }

        private void MIS_PercentUploaded(object sender, PercentEventArgs e)
        {
            UpdatePercent(e);
        }

        public delegate void UpdateCommandProgressDelegate();

        public void UpdateCommandProgress()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateCommandProgressDelegate(UpdateCommandProgress));
                return;
            }

            try
            {
                UpdateStatusText_WaitMessage("Executing...", 500, false);
            }
            catch (Exception ex)
            {
                UpdateStatusText(ex.Message);
            }
        }

        public delegate void UpdatePercentDelegate(PercentEventArgs e);

        /// <summary>
        /// Formats with one decimal, so 42.37 shows as Percent uploaded: 42.4, using the one-second
        /// default countdown and appending to the results box.
        /// </summary>
        public void UpdatePercent(PercentEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdatePercentDelegate(UpdatePercent), e);
                return;
            }

            try
            {
                UpdateStatusText_WaitMessage("Percent uploaded: " + e.PercentDouble.ToString("0.0"));
            }
            catch (Exception ex)
            {
                UpdateStatusText(ex.Message);
            }
        }


        /// <summary>
        /// Handles every result MIS reports. The flags are tested in a fixed order, progress,
        /// completion, parse error, start, stop, then success or failure, and the first flag that
        /// is set decides the output, so an event with several flags set is reported only once, by
        /// the earliest branch.
        /// </summary>
        private void MIS_CommandResult(object sender, ScriptCommandCompletedEventArgs e)
        {
            if (e.ProgressEvent)
            {
                // Progress events only update the wait text; e.DataString is shown as the number
                // of seconds.
                UpdateStatusText_WaitMessage("Waiting..." + e.DataString + " seconds");
                return;
            }

            if (e.ExecutionCompleted)
            {
                UpdateStatusText("------------------------------" + "\r\n");
                UpdateStatusText("Script execution completed with no errors!" + "\r\n");
                DrawStringInControl("Script execution completed successfully!", 6000000, Color.DarkGreen);

                return;
            }

            if (e.Parsing)
            {
                // Marks the parse as failed, writes the error to the parsing box, records the line
                // for marking and redraws the gutter at once.
                m_ParseErrors = true;
                UpdateParsingText("Parse error on line " + e.ParseErrorLine + ": " + e.ParseError + Environment.NewLine);
                // Two error codes get a second line with MIS's message text; other codes show only
                // the code.
                if (e.ParseError == "PARSE_ERROR_ILLEGAL_COMMAND")
                {
                    UpdateParsingText("Error: " + e.Message + Environment.NewLine);
                }
                else if (e.ParseError == "PARSE_ERROR_CANNOT_FIND_FILE")
                {
                    UpdateParsingText("Error: " + e.Message + Environment.NewLine);
                }
                ParseErrorLines.Add(e.ParseErrorLine);
                UpdateLineNumbers(Color.Red);
                return;
            }

            // For execution events the line number also arrives in ParseErrorLine.
            if (e.StartExecuting)
            {
                UpdateStatusText("******************************" + "\r\n");
                UpdateStatusText("Line " + e.ParseErrorLine + ": " + "Starting execution of command:  " + e.ScriptCommand + "\r\n");
                DrawStringInControl("Executing: " + e.ScriptCommand, 60000);
                return;
            }

            if (e.ExecutionStopped)
            {
                try
                {
                    // Plays Error.wav from the startup folder; SoundPlayer.Play does not wait for
                    // the sound, and a missing or unreadable file is ignored.
                    var BatchSoundPlayer = new SoundPlayer(Application.StartupPath + "\\Error.wav");
                    BatchSoundPlayer.Play();
                }
                catch
                {
                }

                UpdateStatusText("Line " + e.ParseErrorLine + ": " + "Command failed: " + e.ScriptCommand + ". Message: " + e.Message +
                                 "\r\n" + "### EXECUTION STOPPED ### Error line: " + e.ExecutionStoppedOnLine);
                // Switches to the tab that failed and marks the failing line red in the gutter.
                UpdateExecutingLineNumbers(e.ExecutionStoppedOnLine, e.ExecutionStoppedOnTab, true);
                DrawStringInControl("Command failed: " + e.ScriptCommand, 60000, Color.Red);
                DrawStringInControl("Message: " + e.Message, 60000, 2, Color.Red);

                return;
            }

            if (e.Success)
            {
                UpdateStatusText("Line " + e.ParseErrorLine + ": " + "Command succeeded:  " + e.ScriptCommand + "\r\n");
                DrawStringInControl("Command succeeded: " + e.ScriptCommand, 60000, Color.DarkGreen);
                if (e.Echo_on)
                {
                    UpdateStatusText("Data:" + "\r\n" + e.DataString + "\r\n");
                }
                // Snapshot results carry their data in e.Object, cast here to
                // SnapShotDataBlockSeries before being passed on with the text.
                if (e.ScriptCommand == "GETSNAPSHOT")
                {
                    PrintSnapShotResult((SnapShotDataBlockSeries)e.Object, e.OpenInOutputWindow,e.DataString);
                }
            }
            else
            {
                // Comment lines and unrecognized commands are reported in the results box only,
                // with no status-box text.
                if (e.Comment)
                {
                    UpdateStatusText(e.Message + "\r\n");
                    return;
                }
                if (e.UnrecognizedCommand)
                {
                    UpdateStatusText("Line " + e.ParseErrorLine + ": " + "Unrecognized command: " + e.ScriptCommand + "\r\n");

                    return;
                }

                UpdateStatusText("Line " + e.ParseErrorLine + ": " + "Command failed: " + e.ScriptCommand + ". Message: " + e.Message +
                                 "\r\n");
                DrawStringInControl("Command failed: " + e.ScriptCommand, 60000, Color.Red);
            }
        }

        private delegate void PrintSnapShotResultDelegate(SnapShotDataBlockSeries snapShotDataBlockSeries, bool openInOutputWindow, string str);

        /// <summary>
        /// Re-posts itself onto OW's thread when needed. A null series ends the call; otherwise the
        /// text str is sent to OW and shown only when openInOutputWindow is set, and errors are
        /// swallowed.
        /// </summary>
        private void PrintSnapShotResult(SnapShotDataBlockSeries snapShotDataBlockSeries, bool openInOutputWindow, string str)
        {
         
            if (OW.InvokeRequired)
            {
                OW.BeginInvoke(new PrintSnapShotResultDelegate(PrintSnapShotResult),snapShotDataBlockSeries, openInOutputWindow, str);
                return;
            }

            try
            {
                if (snapShotDataBlockSeries == null)
                {
                    return;
                }
                if (openInOutputWindow)
                {
                    if (OW == null)
                    {
                        OW = new OutputWindow();
                    }
                    OW.UpdateOutputText(str);
                    OW.Show();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wait messages default to a one-second countdown and are also appended to the results
        /// box.
        /// </summary>
        private void UpdateStatusText_WaitMessage(string p)
        {
            UpdateStatusText_WaitMessage(p, 1000, true);
        }

        private delegate void UpdateStatusText_UpdateStatusText_WaitMessageDelegate(string p, int retainTime, bool writeToRichTextCtrl);

        private void UpdateStatusText_WaitMessage(string p, int retainTime, bool writeToRichTextCtrl)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateStatusText_UpdateStatusText_WaitMessageDelegate(UpdateStatusText_WaitMessage), p,
                    retainTime, writeToRichTextCtrl);
                return;
            }
            try
            {
                OnNewTextMessage(p);
                DrawStringInControl(p, retainTime, 2);

                int triggerScrollToPosition = richTextBox_CommandResults.SelectionStart;
                int currentScrollPosition =
                    richTextBox_CommandResults.GetFirstCharIndexFromLine(richTextBox_CommandResults.Lines.Count() - 1);

                if (writeToRichTextCtrl)
                {
                    this.richTextBox_CommandResults.AppendText(p);
                    this.richTextBox_CommandResults.AppendText("\r\n");
                    // Scrolls the results box to its last line.
                    SendMessage(richTextBox_CommandResults.Handle, WM_VSCROLL, SB_BOTTOM, 0);
                }
                m_LastMessageWasAWait = true;

                // If no log file was opened, this write throws and the catch below drops it, so
                // ticking the box without localLog logs nothing.
                if (checkBox_LogToFile.Checked)
                {
                    LogFileStreamWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " => " + p);
                }
            }
            catch
            {
            }
        }

        public delegate void HideStringInControlDelegate();

        public void HideStringInControl()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new HideStringInControlDelegate(HideStringInControl));
                return;
            }
        }

        public void DrawStringInControl(string text, int milliseconds, Color color)
        {
            DrawStringInControl(text, milliseconds, 1, color);
        }

        public void DrawStringInControl(string text, int milliseconds)
        {
            DrawStringInControl(text, milliseconds, 1, Color.Blue);
        }
        /// <summary>
        /// Given line in blue; DrawStringInControl acts only on the values 1 and 2.
        /// </summary>
        public void DrawStringInControl(string text, int milliseconds, int line)
        {
            DrawStringInControl(text, milliseconds, line, Color.Blue);
        }

        public delegate void RedrawStatusTextInGroupBoxDelegate();

        /// <summary>
        /// Redraws the last status bitmap bm at (15, 15) when the group box paints, since text
        /// drawn through CreateGraphics is lost on the next repaint. Before any status has been
        /// drawn bm is null, Graphics.FromImage throws, and the catch leaves the box blank.
        /// </summary>
        private void RedrawStatusTextInGroupBox()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new RedrawStatusTextInGroupBoxDelegate(RedrawStatusTextInGroupBox));
                return;
            }

            try
            {

                var Control = groupBox_CommandStatus.CreateGraphics();
                var graphics = Graphics.FromImage(bm);
                Control.DrawImage(bm, 15, 15);
                graphics.Dispose();
                Control.Dispose();
            
            }
            catch
            { 

            }
        }

        //This function will draw string in our control 
        public delegate void DrawStringInControlDelegate(string text, int milliseconds, int line, Color color);
        private void DrawStringInControl(string text, int milliseconds, int line, Color color)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DrawStringInControlDelegate(DrawStringInControl), text, milliseconds, line, color);
                return;
            }

            try
            {
                if (line == 1)
                {
                    ControlMessageStrings[0] = text;
                    ControlMessageStrings[1] = "";
                }
                if (line == 2)
                {
                    ControlMessageStrings[1] = text;
                }


                // Every draw restarts the countdown, including the timer's own blanking call.
                m_NoficationTimerCounter = milliseconds;
                //Create an image the same size as our control 
                bm = new Bitmap(groupBox_CommandStatus.Width - 40, groupBox_CommandStatus.Height - 40);
                // The corner colour is made transparent, but Clear below paints every pixel with
                // the control colour, which also wipes the previous text.
                var c = bm.GetPixel(0, 0);
                bm.MakeTransparent(c);
                //Load the image into a Graphics Object 
                Graphics graphics = Graphics.FromImage(bm);


                //Create our Control Graphics Object 
                var Control = groupBox_CommandStatus.CreateGraphics();




                //Clear the image 
                graphics.Clear(SystemColors.Control);



                //Create our Font 
                var font = new Font("Arial", 12, FontStyle.Bold);

                //Create our Brush 
                var brush = new SolidBrush(color);

                //Set our X and Y coordinates of our text 
                float x = 15;
                float y = 15;
                float diff = 20;

                //Create our string format. 
                var format = new StringFormat();




                //Draw our text on the image (in memory) 
                graphics.DrawString(ControlMessageStrings[0], font, brush, x, y, format);
                graphics.DrawString(ControlMessageStrings[1], font, brush, x, y + diff, format);
                Control.DrawImage(bm, 15, 15);

                //Dispose of our objects 
                graphics.Dispose();
                font.Dispose();
                brush.Dispose();
                Control.Dispose();
            }
            catch
            {

            }
        }


        private delegate void UpdateParsingTextDelegate(string text);

        /// <summary>
        /// Appends to the parsing box on the UI thread; Parse empties that box before each parse.
        /// </summary>
        private void UpdateParsingText(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateParsingTextDelegate(UpdateParsingText), text);
                return;
            }
            textBox_ParsingMessage.AppendText(text);
        }

        /// <summary>
        /// Raises NewTextMessage only when a listener is attached.
        /// </summary>
        protected virtual void OnNewTextMessage(string str)
        {
            if (NewTextMessage != null)
            {
                NewTextMessage(this, str);
            }
        }

        private delegate void UpdateStatusTextDelegate(string text);

        private void UpdateStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateStatusTextDelegate(UpdateStatusText), text);


                return;
            }
            try
            {
                try
                {
                    if (this.Visible)
                    {
                        // The box must already hold more than one line, so the first message never
                        // gets a leading break.
                        if (richTextBox_CommandResults.Lines.Count() > 1 && m_LastMessageWasAWait)
                        {
                            text = "\r\n" + text;
                        }
                            richTextBox_CommandResults.AppendText(text);
                        m_LastMessageWasAWait = false;
                        SendMessage(richTextBox_CommandResults.Handle, WM_VSCROLL, SB_BOTTOM, 0);
                    }
                }
                catch
                {
                }
                OnNewTextMessage(text);


                if (checkBox_LogToFile.Checked)
                {
                    LogFileStreamWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " => " + text);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The Start programming button runs the selected tab.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            RunCurrentScript();
        }

        /// <summary>
        /// Disposes MIS; exceptions from that are swallowed.
        /// </summary>
        public void StopProgrammingThread()
        {
            try
            {
                MIS.Dispose();
            }
            catch
            {
            }
        }

        public void RunCurrentScript()
        {
            if (MIS.CurrentlyExecuting)
            {
                return;
            }
            m_AllScriptLinesInAllFiles.Clear();
            AddScriptToArrayList(tabControl_Scripts.SelectedIndex);
            DrawStringInControl(m_CurrentStatusString, 2000);
            MIS.FilesFolder = Application.StartupPath;
            MIS.SetCommands(m_AllScriptLinesInAllFiles);
            RunCommands();
        }
        #region Variables
        private int m_ProgressMaxSize = 360;
        private int m_ProgressMinSize = 15;
        private int m_ProgressStep = 10;
        private int m_ProgressPosition = 0;
        private int m_Progress_SectorWidth = 8;
        private int m_ProgressDiameter = 30;

        /// <summary>
        /// Key and value strings read from the .ini file; only LOAD_LOCAL_SCRIPT is looked up.
        /// </summary>
        private Hashtable INIT_fileParameters = new Hashtable();
        /// <summary>
        /// Set when a start-up .ini path was found; the file is read only in that case.
        /// </summary>
        private bool m_IniFileExists = false;
        private bool m_IniFile_Parameters_LOAD_LOCAL_SCRIPT = false;
        /// <summary>
        /// Chooses where the constructor loads the script from, and makes SaveScript skip creating
        /// the settings scripts folder.
        /// </summary>
        private bool m_LoadScriptFromApplicationStartupFolder = false;



        /// <summary>
        /// Flattened commands with their tab and one-based line; it is cleared and refilled in
        /// place, and this same list object is passed to MIS.SetCommands.
        /// </summary>
        readonly List<ScriptCommand> m_AllScriptLinesInAllFiles = new List<ScriptCommand>();
        /// <summary>
        /// One state per open tab, linked to its page through TabIndex; lookups scan it in order
        /// and take the first match, and NewScript and closeScriptToolStripMenuItem_Click keep the
        /// indexes in step with the pages.
        /// </summary>
        readonly List<ScriptState> m_ListOfScriptStates = new List<ScriptState>();

        /// <summary>
        /// Subscript paths that Parse opened as new tabs in its last error-free parse.
        /// </summary>
        private ArrayList m_BatchScripts = new ArrayList();

        /// <summary>
        /// Last status bitmap, replaced by each DrawStringInControl call and repainted by
        /// RedrawStatusTextInGroupBox.
        /// </summary>
        private Bitmap bm;
        private OutputWindow OW = new OutputWindow();


        #endregion Variables

        private void RunCommands()
        {
            RunCommands(true);
        }

        /// <summary>
        /// Executes only when MIS is idle and Parse(reloadScript) reports no errors; with reload
        /// true, Parse rebuilds the command list from the selected tab first.
        /// </summary>
        private void RunCommands(bool reloadScript)
        {
            m_CurrentlyExecuting = true;
            if (!MIS.CurrentlyExecuting)
            {
                if (Parse(reloadScript))
                {
                    MIS.FilesFolder = Application.StartupPath;

                    MIS.SetCommands(m_AllScriptLinesInAllFiles);
                    MIS.ExecuteCommands();
                }
            }
        }

        /// <summary>
        /// Asks to save only when ScriptChangesMade is set, with No as the default button, then
        /// closes the log file. Nothing here sets e.Cancel, so closing always continues; MIS is
        /// disposed outside the try, so a failed save or a null log writer does not skip it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                if (ScriptChangesMade)
                {
                    DialogResult result = MessageBox.Show(this, "You have made changes to the script. Do you want to save?",
                        "Save script?", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.Yes)
                    {
                        SaveScript();
                    }
                }
                
                LogFileStreamWriter.Close();
            }
            catch
            {
            }
            MIS.Dispose();

            base.OnClosing(e);
        }

        private void button_Abort_Click(object sender, EventArgs e)
        {
            MIS.Abort();
        }

        private void UpdateLineNumbers()
        {
            UpdateLineNumbers(Color.Red);
        }

        private delegate void UpdateLineNumbersDelegate(Color backColor);
        /// <summary>
        /// Rebuilds the gutter from the editor's first visible line to its last.
        /// EM_GETFIRSTVISIBLELINE is zero-based and the numbers shown one-based: with 50 lines and
        /// index 10 at the top, the gutter lists 11. to 50., so its first row lines up with the
        /// editor's top row without scrolling of its own. Lines in ParseErrorLines get backColor
        /// behind them and the executing line gets a =&gt; prefix.
        /// </summary>
        private void UpdateLineNumbers(Color backColor)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateLineNumbersDelegate(UpdateLineNumbers), backColor);
                return;
            }

            int noOfLines = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETLINECOUNT, 0, 0);
            int firstLine = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETFIRSTVISIBLELINE, 0, 0);
            richTextBox_LineNumbers.Text = "";
            richTextBox_LineNumbers.SelectionBackColor = richTextBox_LineNumbers.BackColor;
            for (int i = firstLine + 1; i < noOfLines + 1; i++)
            {
                if (ParseErrorLines.Contains(i))
                {
                    Color oldColor = richTextBox_LineNumbers.BackColor;
                    // SelectionBackColor set before AppendText colours the text appended next, so
                    // only this number gets the background.
                    richTextBox_LineNumbers.SelectionBackColor = backColor;
                    if (i == m_CurrentlyExecutingLineNumber)
                    {
                        richTextBox_LineNumbers.AppendText("=> " + i + "." + '\n');
                    }
                    else
                    {
                        richTextBox_LineNumbers.AppendText(i + "." + '\n');
                    }

                    richTextBox_LineNumbers.SelectionBackColor = oldColor;
                }
                else
                {
                    richTextBox_LineNumbers.SelectionBackColor = richTextBox_LineNumbers.BackColor;
                    if (i == m_CurrentlyExecutingLineNumber)
                    {
                        richTextBox_LineNumbers.AppendText("=> " + i + "." + '\n');
                    }
                    else
                    {
                        richTextBox_LineNumbers.AppendText(i + "." + '\n');
                    }
                }
            }
        }

        private delegate void UpdateExecutingLineNumbersDelegate(int executingLine, int executingTab, bool colorRed);
        /// <summary>
        /// Switches to the executing tab, records the line so later gutter redraws keep the =&gt;
        /// marker, rebuilds the gutter and scrolls both boxes by the same number of lines. colorRed
        /// gives the marked line a red background, as used when execution stops.
        /// </summary>
        public void UpdateExecutingLineNumbers(int executingLine, int executingTab, bool colorRed)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateExecutingLineNumbersDelegate(UpdateExecutingLineNumbers), executingLine, executingTab, colorRed);
                return;
            }
            try
            {
                if (tabControl_Scripts.SelectedIndex != executingTab)
                {
                    tabControl_Scripts.SelectedIndex = executingTab;
                    SelectedTabIndexChanged();
                }

                int scrolllstep = 0;
                if (executingLine > 20)
                {
                    scrolllstep = executingLine - m_CurrentlyExecutingLineNumber;
                }
                else if (executingLine < 2)
                {
                    scrolllstep = executingLine;
                }

                m_CurrentlyExecutingLineNumber = executingLine;
                int noOfLines = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETLINECOUNT, 0, 0);
                int firstLine = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETFIRSTVISIBLELINE, 0, 0);
                richTextBox_LineNumbers.Text = "";
                richTextBox_LineNumbers.SelectionBackColor = richTextBox_LineNumbers.BackColor;
                for (int i = firstLine + 1; i < noOfLines; i++)
                {
                    if (i == m_CurrentlyExecutingLineNumber)
                    {
                        if (colorRed)
                        {
                            Color oldColor = richTextBox_LineNumbers.BackColor;
                            richTextBox_LineNumbers.SelectionBackColor = Color.Red;
                            richTextBox_LineNumbers.AppendText("=> " + i + "." + '\n');
                            richTextBox_LineNumbers.SelectionBackColor = oldColor;
                        }
                        else
                        {
                            richTextBox_LineNumbers.SelectionBackColor = richTextBox_LineNumbers.BackColor;
                            richTextBox_LineNumbers.AppendText("=> " + i + "." + '\n');
                        }
                    }
                    else
                    {
                        richTextBox_LineNumbers.SelectionBackColor = richTextBox_LineNumbers.BackColor;
                        richTextBox_LineNumbers.AppendText(i + "." + '\n');
                    }
                }
                // EM_LINESCROLL takes the vertical line count in lParam; the gutter is scrolled by
                // the same amount so both boxes stay aligned.
                SendMessage(richTextBox_CommandEditor.Handle, EM_LINESCROLL, 0, scrolllstep);
                SendMessage(this.richTextBox_LineNumbers.Handle, EM_LINESCROLL, 0, scrolllstep);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The editor scrolled, so the gutter is rebuilt from the new first visible line.
        /// </summary>
        private void richTextBox_Command_VScroll(object sender, EventArgs e)
        {
            UpdateLineNumbers();
        }

        /// <summary>
        /// Hands MIS the list from the last build; Parse then rebuilds it from the selected tab and
        /// sets it again.
        /// </summary>
        private void buttonParse_Click(object sender, EventArgs e)
        {
            if (!MIS.CurrentlyExecuting)
            {
                MIS.FilesFolder = Application.StartupPath;
                MIS.SetCommands(m_AllScriptLinesInAllFiles);
                Parse();
            }
        }

        public bool Parse()
        {
            return Parse(true);
        }

        /// <summary>
        /// While MIS is executing this returns true without parsing. Otherwise it optionally
        /// rebuilds the command list, clears earlier messages and error lines, lets MIS parse,
        /// redraws the gutter and, only after an error-free parse, opens each subscript named in
        /// the editor that is not already open. Any exception is shown in a message box and the
        /// current error flag decides the result.
        /// </summary>
        public bool Parse(bool reloadScript)
        {
            try
            {
                if (MIS.CurrentlyExecuting)
                {
                    return true;
                }

                if (reloadScript)
                {
                    m_AllScriptLinesInAllFiles.Clear();
                    AddScriptToArrayList(tabControl_Scripts.SelectedIndex);

                    MIS.SetCommands(m_AllScriptLinesInAllFiles);
                }
                textBox_ParsingMessage.Text = "";

                ParseErrorLines.Clear();

                MIS.FilesFolder = Application.StartupPath;
                m_ParseErrors = false;

                // MIS parses the editor's own lines here, while execution uses the flattened list
                // passed through SetCommands.
                MIS.ParseCommands(richTextBox_CommandEditor.Lines);

                if (!m_ParseErrors)
                {
                    UpdateParsingText("Parsing completed without errors!");
                }
                UpdateLineNumbers(Color.Red);

                m_BatchScripts.Clear();

                // Opening a subscript selects its new tab and puts its text into the shared
                // editor, so the tab and caret position are saved here and restored below.
                var oldTabIndex = tabControl_Scripts.SelectedIndex;
                int SelectionIndex = richTextBox_CommandEditor.SelectionStart;

                if (!m_ParseErrors)
                {
                    int batchCommandLineNumber = 0;
                    foreach (string line in richTextBox_CommandEditor.Lines)
                    {
                        batchCommandLineNumber++;
                        // batchCommandLineNumber is the one-based number of the line passed with
                        // it.
                        if (CalrevelInstrumentScripting.IsCommandSubScript(line,batchCommandLineNumber))
                        {
                            if (IsScriptOpened(CalrevelInstrumentScripting.GetBatchCommandPath(line, batchCommandLineNumber)) == false)
                            {
                                m_BatchScripts.Add(CalrevelInstrumentScripting.GetBatchCommandPath(line,batchCommandLineNumber)); 
                                ReadScriptFromFile(CalrevelInstrumentScripting.GetBatchCommandPath(line,batchCommandLineNumber));
                            }
                        }
                    }
                }
                tabControl_Scripts.SelectedIndex = oldTabIndex;
                // ChangeActiveTabIndex reloads the tab's stored text into the editor, replacing
                // the subscript text NewScript left there; the caret is set after that because
                // replacing the text moves it.
                ChangeActiveTabIndex(oldTabIndex);

                richTextBox_CommandEditor.SelectionStart = SelectionIndex;
                richTextBox_CommandEditor.Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return !m_ParseErrors;
        }

        /// <summary>
        /// Tab of the first state whose path matches exactly, case included, or -1; an exception
        /// while scanning also gives -1.
        /// </summary>
        private int getTabIndexFromFileName(string fileName)
        {
            int tabIndex = -1;
            try
            {
                foreach (ScriptState state in m_ListOfScriptStates)
                {
                    if (state.ScriptPath == fileName)
                    {
                        tabIndex = state.TabIndex;
                        break;
                    }
                }
            }
            catch
            {
                tabIndex = -1;
            }
            return tabIndex;
        }

        /// <summary>
        /// Returns a new ScriptState(-1) when no tab matches; callers test TabIndex == -1, and
        /// values written to that new object are not kept in m_ListOfScriptStates.
        /// </summary>
        private ScriptState GetScriptfromTabIndex(int TabIndex)
        {
            foreach (ScriptState state in m_ListOfScriptStates)
            {
                if (state.TabIndex == TabIndex)
                {
                    return state;
                }
            }
            return new ScriptState(-1);
        }

        private void AddScriptToArrayList(int TabIndex)
        {
            AddScriptToArrayList(TabIndex, 0);
        }
        /// <summary>
        /// Appends the tab's stored text, not the editor's, with one-based line numbers, skipping
        /// lines at or before _LineNumber and lines shorter than two characters, which still count
        /// for numbering. A RUNSUBSCRIPT line first pulls in the whole tab holding its file, then
        /// is itself added. Tab 0 holding CMD1, a RUNSUBSCRIPT naming tab 1's file, then CMD2, with
        /// tab 1 holding CMD3, gives CMD1 (0,1), CMD3 (1,1), RUNSUBSCRIPT (0,2), CMD2 (0,3).
        /// </summary>
        private void AddScriptToArrayList(int TabIndex, int _LineNumber)
        {
            try
            {
                ScriptState scriptState = GetScriptfromTabIndex(TabIndex);
                if (scriptState.TabIndex == -1)
                {
                    return;
                }
                string tempScript = scriptState.ScriptText;

                using (StringReader reader = new StringReader(tempScript))
                {
                    try
                    {
                        string line;
                        int lineNumberCounter = 0;

                        while ((line = reader.ReadLine()) != null)
                        {
                            lineNumberCounter++;
                            if (lineNumberCounter > _LineNumber && line.Length > 1) //ofsets lines up before line
                            {
                                // Case-insensitive prefix test; the path comes from
                                // GetBatchCommandPath with line number 0.
                                if (line.ToUpper().StartsWith("RUNSUBSCRIPT"))
                                {
                                    string fileName = CalrevelInstrumentScripting.GetBatchCommandPath(line, 0);

                                    var subScriptTabIndex = getTabIndexFromFileName(fileName);
                                    // A subscript not open in any tab, or one naming its own tab,
                                    // only writes an error to the parsing box; the line itself is
                                    // still added below.
                                    if ((subScriptTabIndex != TabIndex) && subScriptTabIndex != -1)
                                    {
                                        AddScriptToArrayList(subScriptTabIndex);
                                    }
                                    else
                                    {
                                        UpdateParsingText("Error: No such subscript." + Environment.NewLine);
                                    }

                                    // The RUNSUBSCRIPT line keeps its own tab and line and lands
                                    // after the subscript's lines.
                                    var scrptCmd = new ScriptCommand();
                                    scrptCmd.Line = lineNumberCounter;
                                    scrptCmd.LineText = line;
                                    scrptCmd.TabIndex = TabIndex;
                                    m_AllScriptLinesInAllFiles.Add(scrptCmd);
                                }
                                else
                                {
                                    var scrptCmd = new ScriptCommand();
                                    scrptCmd.Line = lineNumberCounter;
                                    scrptCmd.LineText = line;
                                    scrptCmd.TabIndex = TabIndex;
                                    m_AllScriptLinesInAllFiles.Add(scrptCmd);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Cannot read line from script!\n" + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        public delegate void AddLineToCommandRichTextDelegate(string line);

        public void AddLineToCommandRichText(string line)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new AddLineToCommandRichTextDelegate(AddLineToCommandRichText), line);
            }
        }


        private void richTextBox_Command_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// F5 parses when idle, F1 shows the help window on top, and Ctrl+S saves; the modifier
        /// test is exact, so Ctrl+Shift+S is ignored.
        /// </summary>
        private void richTextBox_Command_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.F5))
            {
                if (!MIS.CurrentlyExecuting)
                {
                    Parse();
                }
            }
            else if (e.KeyCode.Equals(Keys.F1))
            {
                if (HelpDialog != null)
                {
                    HelpDialog.Show();
                    HelpDialog.TopMost = true;
                }
            }
            else if(e.KeyCode.Equals(Keys.S)  && e.Modifiers == Keys.Control)
            {
                SaveScript();
            }
        }

        /// <summary>
        /// Ticking the box parses once straight away, and from then on TextChanged parses after
        /// every edit; unticking does nothing.
        /// </summary>
        private void checkBox_CheckSyntax_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_CheckSyntax.Checked)
            {
                if (!MIS.CurrentlyExecuting)
                {
                    Parse();
                }
            }
        }

        /// <summary>
        /// Pastes the text plus two line breaks at the caret, replacing any selection; it goes
        /// through the clipboard, so the clipboard's previous content is replaced.
        /// </summary>
        public void InsertCommand(string text)
        {
            Clipboard.SetDataObject(text + "\r\n" + "\r\n");
            this.richTextBox_CommandEditor.Paste();
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before the focused control: Escape exits the
        /// application, F2 shows the scripts dialog and refreshes its folder label, and F7 runs the
        /// selected tab.
        /// </summary>
        private void DorviDor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode.Equals(Keys.Escape))
            {
                Application.Exit();
            }
            else if (e.KeyCode.Equals(Keys.F1))
            {


            }
            else if (e.KeyCode.Equals(Keys.F2))
            {
                if (ScriptsDialog != null)
                {
                    ScriptsDialog.Show();
                    ScriptsDialog.ChangeControlText(ScriptsDialog.ScriptFolder, ScriptsDialog.label1);
                }
            }
            else if (e.KeyCode.Equals(Keys.F7))
            {
                RunCommands();
            }
        }

        /// <summary>
        /// Hides the window by making it fully transparent and minimizing it.
        /// </summary>
        public void ExitDebugMode()
        {
            this.Opacity = 0.0;
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Shows the window again at 90 percent opacity.
        /// </summary>
        public void EnterDebugMode()
        {
            this.Opacity = 0.9;
            this.WindowState = FormWindowState.Normal;
        }

        private int SIMPLE_MODE_WINDOW_HEIGHT = 300;

        /// <summary>
        /// Shrinks the form to a 100 by 300 strip and stacks button2 to button4 under Abort inside
        /// the execution group, 10 pixels apart: with Abort at y 54 and height 23 they land at 87,
        /// 120 and 153. MinimumSize is lowered before Size is set and MaximumSize after, since a
        /// Size below the current minimum would be raised back to it.
        /// </summary>
        private void EnterSimpleMode()
        {
            this.groupBox_Scriptexecution.BringToFront();
            this.groupBoxScriptsEditor.SendToBack();
            this.panel1.Height = SIMPLE_MODE_WINDOW_HEIGHT + 20;
            this.groupBox_Scriptexecution.Height = SIMPLE_MODE_WINDOW_HEIGHT - 40;
            this.groupBox_Scriptexecution.Location = new Point(3, 3);

            this.MinimumSize = new Size(100, SIMPLE_MODE_WINDOW_HEIGHT);

            Size = new Size(100, SIMPLE_MODE_WINDOW_HEIGHT);

            this.MaximumSize = new Size(100, SIMPLE_MODE_WINDOW_HEIGHT);
            button2.Location = new Point(button_Abort.Location.X, button_Abort.Location.Y + button_Abort.Height + 10);
            this.button2.Visible = true;
            button3.Location = new Point(button2.Location.X, button2.Location.Y + button2.Height + 10);
            this.button3.Visible = true;
            button4.Location = new Point(button3.Location.X, button3.Location.Y + button3.Height + 10);
            this.button4.Visible = true;
           

            this.groupBox_Scriptexecution.Controls.Add(button2);
            this.groupBox_Scriptexecution.Controls.Add(button3);
            this.groupBox_Scriptexecution.Controls.Add(button4);

            button2.Text = "";
            button3.Text = "";
            button4.Text = "";
        }

        /// <summary>
        /// Restores the designer's panel and group sizes and location, the 1100 by 800 minimum and
        /// a larger window size, and hides button3.
        /// </summary>
        private void EnterAdvancedMode()
        {
            this.panel1.Height = 133;
            this.groupBox_Scriptexecution.Height = 124;
            this.groupBox_Scriptexecution.Location = new Point(469, 3);

            this.MinimumSize = new Size(1100, 800);

            Size  =  new Size(1142, 834);
            button3.Visible = false;
        }



        private void richTextBox_CommandResults_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        /// <summary>
        /// Swallows every key in the results box, so typing cannot change the results; the Clear
        /// menu item still empties it.
        /// </summary>
        private void richTextBox_CommandResults_KeyDown(object sender, KeyEventArgs e)
        {
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Edits made while MIS runs are ignored. Otherwise the text is stored in the selected
        /// tab's state, which is marked changed, the whole script is parsed again when syntax
        /// checking is on, and the gutter is rebuilt only when the line count moved.
        /// </summary>
        private void richTextBox_Command_TextChanged(object sender, EventArgs e)
        {
            if (!MIS.CurrentlyExecuting)
            {
                // Loading a tab's own text is no change.
                if (GetScriptfromTabIndex(this.tabControl_Scripts.SelectedIndex).ScriptText != richTextBox_CommandEditor.Text)
                    ScriptChangesMade = true;
                GetScriptfromTabIndex(this.tabControl_Scripts.SelectedIndex).ScriptText = richTextBox_CommandEditor.Text;
                GetScriptfromTabIndex(this.tabControl_Scripts.SelectedIndex).ScriptHasChanged = true;
                if (checkBox_CheckSyntax.Checked)
                {
                    Parse();
                }
                if (m_NrOfLinesInCommandWindow != (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETLINECOUNT, 0, 0))
                {
                    m_NrOfLinesInCommandWindow = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETLINECOUNT, 0, 0);
                    UpdateLineNumbers(Color.Red);
                }
            }
        }

        /// <summary>
        /// Hidden Debug button; reports the editor's line count.
        /// </summary>
        private void button_Debug_Click(object sender, EventArgs e)
        {
            int noOfLines = (int)SendMessage(richTextBox_CommandEditor.Handle, EM_GETLINECOUNT, 0, 0);
            MessageBox.Show("Nr of lines: " + noOfLines);
        }

        /// <summary>
        /// Exact, case-sensitive comparison of stored paths, so the same file named with different
        /// letter case counts as not open.
        /// </summary>
        public bool IsScriptOpened(string fileName)
        {
            bool isScriptOpened = false;
            foreach (ScriptState state in m_ListOfScriptStates)
            {
                if (state.ScriptPath.Equals(fileName))
                {
                    isScriptOpened = true;
                    break;
                }
            }

            return isScriptOpened;
        }

        /// <summary>
        /// Replaces the stored text of the first state with this path; the editor and tabs are left
        /// as they are.
        /// </summary>
        private void UpdateScript(string fileName, string script)
        {
            foreach (ScriptState state in m_ListOfScriptStates)
            {
                if (state.ScriptPath.Equals(fileName))
                {
                    state.ScriptText = script;
                    break;
                }
            }
        }

        /// <summary>
        /// A path already open only has its stored text replaced, without switching tab. A new path
        /// reuses the designer's first page while it is still captioned tabPage1 and otherwise adds
        /// a page and moves the shared editor and gutter onto it, since a control has one parent.
        /// The state is added to the list last, so the tab switch and text change above do not yet
        /// find it.
        /// </summary>
        public void NewScript(string script, string fileName)
        {
            try
            {
                if (!IsScriptOpened(fileName))
                {
                    ScriptState scriptState = new ScriptState();
                    scriptState.ScriptHasChanged = false;
                    scriptState.ScriptName = GetScriptNameFromPathFileName(fileName);
                    scriptState.ScriptPath = fileName;
                    scriptState.ScriptText = script;
                    scriptState.ScriptHasChanged = false;

                    int tabIndex = 0;
                    // Only the first script ever opened fills tab 0; once its caption changes,
                    // each new script gets its own page.
                    if (tabControl_Scripts.TabPages[0].Text.Equals("tabPage1"))
                    {
                        tabControl_Scripts.TabPages[0].Text = GetScriptNameFromPathFileName(fileName);
                        tabControl_Scripts.TabPages[0].Tag = scriptState;
                    }
                    else
                    {
                        TabPage tempTabPage = new TabPage();
                        tempTabPage.Text = GetScriptNameFromPathFileName(fileName);
                        tempTabPage.Tag = scriptState;
                        this.tabControl_Scripts.TabPages.Add(tempTabPage);
                        this.tabControl_Scripts.TabPages[this.tabControl_Scripts.TabPages.Count - 1].Controls.Add(this.
                            richTextBox_CommandEditor);
                        this.tabControl_Scripts.TabPages[this.tabControl_Scripts.TabPages.Count - 1].Controls.Add(this.
                            richTextBox_LineNumbers);
                        tabIndex = this.tabControl_Scripts.TabPages.Count - 1;

                    }
                    // Selects the last page, which is the new one; when tab 0 was reused that is
                    // index 0.
                    tabControl_Scripts.SelectedIndex = tabControl_Scripts.TabPages.Count - 1;
                    richTextBox_CommandEditor.Text = script;
                    Settings.Default.LastScriptFile = scriptState.ScriptPath;
                    Settings.Default.Save();
                    SetStatusBarScriptFileName(fileName);
                    ScriptChangesMade = false;
                    scriptState.TabIndex = tabIndex;
                    m_ListOfScriptStates.Add(scriptState);
                }
                else
                {
                    UpdateScript(fileName, script);
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Reads the whole file and passes it with its path to NewScript; a missing or unreadable
        /// file is ignored.
        /// </summary>
        public void ReadScriptFromFile(string LastScriptFileName)
        {
            try
            {
                var scriptFile = new StreamReader(LastScriptFileName);
                NewScript(scriptFile.ReadToEnd(), LastScriptFileName);
                scriptFile.Close();
            }
            catch
            {
            }
        }


        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveScript();
        }

        /// <summary>
        /// Writes the editor text to the selected tab's path. Outside local mode the settings
        /// scripts folder is created first if missing, an empty path failing quietly. An existing
        /// file is overwritten; otherwise a save dialog opens, and afterwards the state's path and
        /// tab caption take the dialog's file name. On cancel that name is still the path it was
        /// given, so the state's path stays the same. A missing folder ends the save without a
        /// message; other errors are shown.
        /// </summary>
        private void SaveScript()
        {
            try
            {
                if (!m_LoadScriptFromApplicationStartupFolder)
                {
                    string folderPath = Settings.Default.ScriptsFolder;
                    if (!Directory.Exists(folderPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(folderPath);
                        }
                        catch (System.ArgumentException ex)
                        {
                        }
                    }
                }
                string path = GetScriptfromTabIndex(tabControl_Scripts.SelectedIndex).ScriptPath;
                FileInfo thisFileInfo = new FileInfo(path);
                // A file not yet written reports itself read-only; it goes to the save dialog below.
                if (thisFileInfo.Exists && thisFileInfo.IsReadOnly)
                {
                    MessageBox.Show("File is read only! Press F2 to open the script explorer.");
                    return;
                }

                if (System.IO.File.Exists(path))
                {
                    StreamWriter streamWriter = new StreamWriter(path, false);
                    streamWriter.Write(richTextBox_CommandEditor.Text);
                    streamWriter.Close();
                    UpdateStatusText("Script saved to file: " + path + "\r\n");
                    ScriptChangesMade = false;
                }
                else
                {
                    var saveFileDialog = new SaveFileDialog();

                    saveFileDialog.DefaultExt = "*.mps";
                    saveFileDialog.FileName = path;
                    saveFileDialog.Filter = "Calrevel Programming Script (*.mps)|*.mps";
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string filePath = saveFileDialog.FileName;

                        var streamWriter = new StreamWriter(saveFileDialog.FileName, false);
                        streamWriter.Write(richTextBox_CommandEditor.Text);
                        streamWriter.Close();


                        UpdateStatusText("Script saved to file: " + filePath + "\r\n");
                        ScriptChangesMade = false;

                        Settings.Default.LastScriptFile = filePath;
                        Settings.Default.Save();
                    }
                    GetScriptfromTabIndex(tabControl_Scripts.SelectedIndex).ScriptPath = saveFileDialog.FileName;
                    GetScriptfromTabIndex(tabControl_Scripts.SelectedIndex).ScriptHasChanged = false;
                    tabControl_Scripts.SelectedTab.Text = GetScriptNameFromPathFileName(saveFileDialog.FileName);
                }
            }
            catch (System.IO.DirectoryNotFoundException dirNotFoundError)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot write script file: " + ex.ToString() + "\r\n");
            }
        }

        /// <summary>
        /// Always asks for a file, starting in the scripts folder, writes the editor text there and
        /// makes it the tab's path, caption and last-script setting. On cancel the dialog's file
        /// name is still the old path, so path and caption do not change.
        /// </summary>
        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptState scriptState = GetScriptfromTabIndex(tabControl_Scripts.SelectedIndex);
                string path = scriptState.ScriptPath;
                var saveFileDialog = new SaveFileDialog();

                saveFileDialog.DefaultExt = "*.mps";
                saveFileDialog.FileName = path;
                saveFileDialog.InitialDirectory = ScriptsDialog.ScriptFolder;
                saveFileDialog.Filter = "Calrevel Programming Script (*.mps)|*.mps";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string filePath = saveFileDialog.FileName;

                    var streamWriter = new StreamWriter(saveFileDialog.FileName, false);
                    streamWriter.Write(richTextBox_CommandEditor.Text);
                    streamWriter.Close();

                    UpdateStatusText("Script saved to file: " + filePath + "\r\n");
                    ScriptChangesMade = false;
                    path = filePath;
                    Settings.Default.LastScriptFile = path;
                    Settings.Default.Save();
                    SetStatusBarScriptFileName(filePath);
                    SetStatusText(filePath);
                }
                GetScriptfromTabIndex(tabControl_Scripts.SelectedIndex).ScriptPath = saveFileDialog.FileName;
                string scriptFileName = saveFileDialog.FileName;
                scriptFileName = scriptFileName.Substring(scriptFileName.LastIndexOf("\\") + 1);
                tabControl_Scripts.SelectedTab.Text = scriptFileName;
                GetScriptfromTabIndex(tabControl_Scripts.SelectedIndex).ScriptHasChanged = false;
            }
            catch (System.IO.DirectoryNotFoundException dirNotFoundError)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cannot write script file: " + ex.ToString() + "\r\n");
            }
        }

        /// <summary>
        /// Prefixes the path with Active script: for the status bar.
        /// </summary>
        private void SetStatusBarScriptFileName(string sFilename)
        {
            SetStatusText("Active script: " + sFilename);
        }

        /// <summary>
        /// Zero-based editor line under the mouse when the context menu last opened.
        /// </summary>
        private int m_LineNumberWhenOpeningMenu = 0;
        /// <summary>
        /// Set by RunCommands; the idle checks in this form use MIS.CurrentlyExecuting instead.
        /// </summary>
        private bool m_CurrentlyExecuting = false;
        /// <summary>
        /// Last line MIS reported during execution, zero until the first report; both gutter
        /// builders mark it with =&gt;.
        /// </summary>
        private int m_CurrentlyExecutingLineNumber;
        /// <summary>
        /// Finds the line under the mouse pointer rather than the caret, keeps it for Run script
        /// from here, and shows it in a single Run command item that is added on the first opening
        /// and relabelled after that; over a line RESET the item reads Run command: RESET. In an
        /// empty editor Lines[lineIndex] throws, so no item is added or relabelled.
        /// </summary>
        private void contextMenuStrip_RichTextCommand_Opening(object sender, CancelEventArgs e)
        {
            Point pos = richTextBox_CommandEditor.PointToClient(Cursor.Position);
            int charIndex = richTextBox_CommandEditor.GetCharIndexFromPosition(pos);
            int lineIndex = richTextBox_CommandEditor.GetLineFromCharIndex(charIndex);
            m_LineNumberWhenOpeningMenu = lineIndex;
            var foundCommandItem = -1;
            try
            {

                foreach (ToolStripMenuItem item in contextMenuStrip_RichTextCommand.Items)
                {
                    if (item.Tag != null && (string)item.Tag == CONTEXT_MENU_ITEM_TYPE_COMMAND)
                    {
                        item.Text = "Run command: " + richTextBox_CommandEditor.Lines[lineIndex];
                        item.Tag = CONTEXT_MENU_ITEM_TYPE_COMMAND;


                        foundCommandItem = 0;
                    }
                }
                if (foundCommandItem == -1)
                {
                    var menuItem = new ToolStripMenuItem("Run command: " + richTextBox_CommandEditor.Lines[lineIndex]);
                    menuItem.Tag = CONTEXT_MENU_ITEM_TYPE_COMMAND;
                    contextMenuStrip_RichTextCommand.Items.Add(menuItem);
                    menuItem.Click += CommandMenyItem_Click;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tag value that marks the added Run command item among the designer's items.
        /// </summary>
        private const string CONTEXT_MENU_ITEM_TYPE_COMMAND = "CONTEXT_MENU_ITEM_TYPE_COMMAND";

        /// <summary>
        /// Takes the text after the first colon and its space: in Run command: RESET the colon is
        /// at index 11, so the command starts at 13 and reads RESET. A colon inside the command is
        /// never reached, because the first colon belongs to the label.
        /// </summary>
        private void CommandMenyItem_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in contextMenuStrip_RichTextCommand.Items)
            {
                if (item.Tag != null && (string)item.Tag == CONTEXT_MENU_ITEM_TYPE_COMMAND)
                {
                    string command = item.Text.Substring(item.Text.IndexOf(':') + 2);
                    RunSpecificCommand(command);
                }
            }
        }

        public void RunSpecificCommand(string cmd)
        {
            if (!MIS.CurrentlyExecuting)
            {
                var tempScriptCommand = new List<ScriptCommand>();
                var scrptCmd = new ScriptCommand();
                scrptCmd.LineText = cmd;
                scrptCmd.Line = 0;
                scrptCmd.TabIndex = tabControl_Scripts.SelectedIndex;
                tempScriptCommand.Add(scrptCmd);
                MIS.FilesFolder = Application.StartupPath;
                MIS.SetCommands(tempScriptCommand);
                MIS.ExecuteCommands();
            }
        }

        /// <summary>
        /// Empties the results box; the log file and NewTextMessage listeners are unaffected.
        /// </summary>
        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            richTextBox_CommandResults.Text = "";
        }

        const uint SW_RESTORE = 0x09;

        [DllImport("user32.dll")]
        static extern int ShowWindow(nint hWnd, uint Msg);

        private void DorviDor_Move(object sender, EventArgs e)
        {
            
        }

        protected override void OnMove(EventArgs e)
        {
            base.OnMove(e);

        }

        private void button2_Click(object sender, EventArgs e)
        {
        }

        private void button3_Click(object sender, EventArgs e)
        {
        }

        private void button4_Click(object sender, EventArgs e)
        {
        }

        public delegate void WriteProgressDelegate();

        public void WriteProgress()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new WriteProgressDelegate(WriteProgress));
                return;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            MIS.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Replacing the text raises TextChanged, so the upper-cased script is stored in the tab
        /// state and counts as an unsaved change.
        /// </summary>
        private void allCharactersToUpperToolStripMenuItem_Click(object sender, EventArgs e)
        {
            richTextBox_CommandEditor.Text = richTextBox_CommandEditor.Text.ToUpper();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

        }

        /// <summary>
        /// Repaints the saved status bitmap so the status text survives the group box being
        /// redrawn.
        /// </summary>
        private void groupBox_CommandStatus_Paint(object sender, PaintEventArgs e)
        {
            RedrawStatusTextInGroupBox();
        }

        private void tabControl_Scripts_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedTabIndexChanged();
        }
        /// <summary>
        /// Exceptions while switching tabs are swallowed.
        /// </summary>
        private void SelectedTabIndexChanged()
        {
            try
            {
                var selectedIndex = tabControl_Scripts.SelectedIndex;

                ChangeActiveTabIndex(selectedIndex);
            }
            catch (Exception ex)
            {

            }
        }

        private delegate void ChangeActiveTabIndexDelegate(int tabIndex);
        /// <summary>
        /// Moves the shared editor and gutter onto the chosen page, clearing it first, in the
        /// designer's order so the fill-docked editor and left-docked gutter lay out as on the
        /// first tab, then loads the tab's stored text. The last-script setting is changed but not
        /// saved here; it persists on the next Settings save. An unknown tab index changes nothing.
        /// </summary>
        private void ChangeActiveTabIndex(int tabIndex)
        {
            if ((this.tabControl_Scripts.InvokeRequired) || (this.richTextBox_CommandEditor.InvokeRequired))
            {
                this.BeginInvoke(new ChangeActiveTabIndexDelegate(ChangeActiveTabIndex),tabIndex);
                return;
            }
            var scriptState = GetScriptfromTabIndex(tabIndex);
            if (scriptState.TabIndex == -1)
            {
                return;
            }
            this.tabControl_Scripts.TabPages[tabIndex].Controls.Clear();
            this.tabControl_Scripts.TabPages[tabIndex].Controls.Add(this.richTextBox_CommandEditor);
            this.tabControl_Scripts.TabPages[tabIndex].Controls.Add(this.richTextBox_LineNumbers);

            // The stored text equals the new editor text, so the TextChanged this raises does not
            // mark a change.
            richTextBox_CommandEditor.Text = scriptState.ScriptText;
            SetStatusBarScriptFileName(scriptState.ScriptPath);
            Settings.Default.LastScriptFile = scriptState.ScriptPath;
        }
        /// <summary>
        /// Always opens NewScript.mps in the scripts folder; if that path is already open,
        /// NewScript only empties its stored text and the visible tab stays as it is.
        /// </summary>
        private void newScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string text = "";
            NewScript(text,ScriptsDialog.ScriptFolder.TrimEnd('\\') + "\\" + "NewScript.mps");
        }

        /// <summary>
        /// Leaves at least one tab. Removes the selected tab's state, then its page, and renumbers
        /// the remaining states by matching ScriptName to each page caption in page order before
        /// showing the newly selected tab.
        /// </summary>
        private void closeScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (tabControl_Scripts.TabPages.Count < 2)
            {
                return;
            }
            foreach (var state in m_ListOfScriptStates)
            {
                if (state.TabIndex == tabControl_Scripts.SelectedIndex)
                {
                    // The break right after Remove is needed, because continuing a foreach over a
                    // List that has changed throws.
                    m_ListOfScriptStates.Remove(state);
                    break;  
                }
            }
            tabControl_Scripts.TabPages.Remove(tabControl_Scripts.SelectedTab);
            int tempIndex = 0;
            foreach (TabPage page in tabControl_Scripts.TabPages)
            {
                foreach (var state in m_ListOfScriptStates)
                {
                    if (state.ScriptName == page.Text)
                    {
                        state.TabIndex = tempIndex;
                        break;
                    }
                }
                tempIndex++;
            }
            ChangeActiveTabIndex(tabControl_Scripts.SelectedIndex);

        }

        private void runScriptFromHereToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MIS.CurrentlyExecuting)
            {
                m_AllScriptLinesInAllFiles.Clear();
                AddScriptToArrayList(tabControl_Scripts.SelectedIndex,m_LineNumberWhenOpeningMenu);
                DrawStringInControl(m_CurrentStatusString, 2000);
                MIS.FilesFolder = Application.StartupPath;
                MIS.SetCommands(m_AllScriptLinesInAllFiles);
                MIS.ExecuteCommands();
            }
        }
    }
}
