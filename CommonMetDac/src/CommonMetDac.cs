/*
 * Keeps the log and download folders under one root directory in order, and writes the logs that
 * land there. FileArchiveHelper deletes or zips files older than a cutoff. It walks a chosen
 * folder and its immediate subfolders in time order, and a shared static abort flag lets another
 * caller stop a run between files. UDPTraceListener sends each message as a UDP datagram.
 * MeterRollingTraceListener splits messages into dated rolling files, by error or trace and by a
 * key taken from the title. The rolling listener and the archive helper both start from the
 * configured LogAndDownloadPath, so the "log" folder and the per-key subfolders written by one are
 * what the other archives and deletes.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Collections;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Formatters;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using System.Globalization;
using System.Diagnostics;
using DomainEntities;
using ZalraNo;
using CommonMetDac;



namespace CommonMetDac
{
    /// <summary>
    /// Helper class that provides functionality to manipulate log files and downloads.
    /// </summary>
    public static class FileArchiveHelper
    {
        /// <summary>
        /// This pattern is thirteen characters long. Archive names begin with this stamp and
        /// GetArchiveStartTime reads exactly those 13 characters back, so changing the pattern
        /// breaks parsing of existing archive names.
        /// </summary>
        internal static string timeFormatString = "yyMMdd_HHmmss";

        /// <summary>
        /// Deletes everything at or before the cutoff from archive\downloads, judged by the start
        /// stamp in each zip name, and from downloads, judged by last write time. Failed names from
        /// both runs are merged, and the archive count ends up in DeletedArchives.
        /// </summary>
        public static ActionResult DeleteDownloadsOlderThan(DateTime time)
        {
            // Clears a flag that an earlier Abort may have left set; without this, every run after
            // one abort would stop at its first file.
            abort = false;

            ActionResult archiveResult = DoAction(time, FileAction.DELETE, FileType.DOWNLOAD_ARCHIVES);
            ActionResult result = DoAction(time, FileAction.DELETE, FileType.DOWNLOADS);
            return MergeResults(archiveResult, result);
        }

        /// <summary>
        /// Log counterpart of DeleteDownloadsOlderThan, working on archive\log and then log.
        /// </summary>
        public static ActionResult DeleteLogsOlderThan(DateTime time)
        {
            abort = false;

            ActionResult archiveResult = DoAction(time, FileAction.DELETE, FileType.LOG_ARCHIVES);
            ActionResult result = DoAction(time, FileAction.DELETE, FileType.LOG_FILES);
            return MergeResults(archiveResult, result);
        }

        /// <summary>
        /// Zips downloads older than the cutoff into weekly archives under archive\downloads. An
        /// exception while archiving propagates to the caller instead of being recorded in
        /// FailedFiles.
        /// </summary>
        public static ActionResult ArchiveDownloadsOlderThan(DateTime time)
        {
            abort = false;
            return DoAction(time, FileAction.ARCHIVE, FileType.DOWNLOADS);
        }

        public static ActionResult ArchiveLogsOlderThan(DateTime time)
        {
            abort = false;
            return DoAction(time, FileAction.ARCHIVE, FileType.LOG_FILES);
        }

        /// <summary>
        /// Only sets the shared flag. A running DoAction sees it before its next file, marks its
        /// result Aborted and skips the remaining files.
        /// </summary>
        public static void Abort()
        {
            abort = true;
        }

        /// <summary>
        /// Shared by all calls and threads. Every public entry point clears it, so the initial true
        /// only matters if DoAction ran without them.
        /// </summary>
        private static bool abort = true;
        

        /// <summary>
        /// Counts for one run. DeletedArchivedFiles counts files deleted or zipped and removed,
        /// while DeletedArchives is filled only by MergeResults with the count from the archive
        /// folders.
        /// </summary>
        public class ActionResult
        {
            public int DeletedArchivedFiles
            {
                get { return handled; }
                set { handled = value; }
            }
            private int handled = 0;

            public List<string> FailedFiles
            {
                get { return failedFiles; }
                set { failedFiles = value; }
            }
            private List<string> failedFiles = new List<string>();

            public int DeletedArchives
            {
                get { return deletedArchives; }
                set { deletedArchives = value; }
            }
            private int deletedArchives = 0;

            public bool Aborted
            {
                get { return aborted; }
                set { aborted = value; }
            }
            private bool aborted = false;

            /// <summary>
            /// DeletedArchives is not part of this report.
            /// </summary>
            public override string ToString()
            {
                string message = aborted ? "Aborted!" + Environment.NewLine : "";
                message += "Affected files " + DeletedArchivedFiles.ToString() + Environment.NewLine;
                message += "Failed files " + (FailedFiles != null ? FailedFiles.Count : 0).ToString() + Environment.NewLine;
                return message;
            }
        }

        /// <summary>
        /// Resolves the folder for the file type under the root, then visits each immediate
        /// subfolder followed by the folder itself. In each folder it sorts the files oldest first
        /// and handles them until the first one newer than the cutoff. A missing folder gives a
        /// result with zero counts and an empty list.
        /// </summary>
        private static ActionResult DoAction(DateTime time, FileAction action, FileType type)
        {
            string rootDir = GetRootDir();
            string folder = "";
            switch (type)
            {
                case FileType.LOG_ARCHIVES:
                    folder = "archive\\log";
                    break;
                case FileType.DOWNLOAD_ARCHIVES:
                    folder = "archive\\downloads";
                    break;
                case FileType.DOWNLOADS:
                    folder = "downloads";
                    break;
                case FileType.LOG_FILES:
                    folder = "log";
                    break;
            }
            string dir = rootDir + "\\" + folder;

            ActionResult result = new ActionResult();

            if (Directory.Exists(dir))
            {
                // Only one level of subfolders is included; folders nested below them are never
                // visited.
                string[] subFolders = Directory.GetDirectories(dir);
                List<string> dirs = new List<string>(subFolders);
                dirs.Add(dir);

                List<string> failedFiles = new List<string>();
                int handled = 0;

                foreach (string subDir in dirs)
                {
                    DirectoryInfo info = new DirectoryInfo(subDir);
                    FileInfo[] filesInfo = info.GetFiles();
                    List<FileInfo> files = new List<FileInfo>(filesInfo);
                    // Ascending order is what makes the later break valid: once one file is newer
                    // than the cutoff, every following file is too. For archive types the order
                    // comes from the name stamp, matching GetFileTime.
                    files.Sort(new FileInfoTimeComparer(type));

                    // Batch state for ArchiveFile, recreated per folder so a zip never mixes
                    // folders. Files still in the batch when the folder's loop ends stay in place
                    // until a later run.
                    List<FileInfo> toBeArchived = new List<FileInfo>();

                    foreach (FileInfo file in files)
                    {
                        // Checked once per file, so an abort takes effect between files and never
                        // in the middle of a delete or a zip.
                        if (abort)
                        {
                            result.Aborted = true;
                            break;
                        }

                        // The break ends only this folder; the outer loop still moves on to the
                        // next one.
                        if (GetFileTime(file, type) > time)
                            break;

                        try
                        {
                            if (action == FileAction.ARCHIVE)
                                ArchiveFile(file, type, toBeArchived, ref handled);
                            else
                            {
                                file.Delete();
                                handled++;
                            }
                        }
                        catch
                        {
                            // A failed delete is recorded by file name and the run continues, but
                            // a failure while archiving is rethrown and ends the whole run.
                            if (action == FileAction.ARCHIVE)
                                throw;

                            failedFiles.Add(file.Name);
                        }
                    }
                }

                // Set only when the folder existed; otherwise the defaults of zero and an empty
                // list remain.
                result.DeletedArchivedFiles = handled;
                result.FailedFiles = failedFiles;
            }

            return result;
        }

        /// <summary>
        /// Archives are dated by the start stamp in their name, since a zip's own write time is
        /// when it was built; other files use their last write time.
        /// </summary>
        private static DateTime GetFileTime(FileInfo file, FileType type)
        {
            if (type == FileType.DOWNLOAD_ARCHIVES || type == FileType.LOG_ARCHIVES)
                return GetArchiveStartTime(file);
            
            return file.LastWriteTime;
        }

        /// <summary>
        /// Groups files into calendar weeks that start on Sunday. The incoming file is compared
        /// with the last file in the batch, and when a new week has begun the batch is zipped, its
        /// files are deleted and counted, and the batch is emptied. The incoming file is then added
        /// to start the next batch.
        /// </summary>
        private static void ArchiveFile(FileInfo file, FileType type, List<FileInfo> toBeArchived, ref int handled)
        {
            if (toBeArchived.Count > 0)
            {
                DateTime prevWriteTime = toBeArchived[toBeArchived.Count - 1].LastWriteTime;
                DateTime fileWriteTime = file.LastWriteTime;

                // DayOfWeek runs from Sunday 0 to Saturday 6. Previous file on a Saturday (6),
                // next on the Sunday after (0): 0 < 6, so a new batch starts. Previous file on a
                // Monday, next on the Monday after: the weekdays are equal, but the date is seven
                // days later, so a new batch also starts.
                if (fileWriteTime.Date >= prevWriteTime.Date.AddDays(7) || (int)fileWriteTime.DayOfWeek < (int)prevWriteTime.DayOfWeek)
                {
                    string dir = GetRootDir() + "\\archive";
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    string subDir = "downloads";
                    if (type == FileType.LOG_FILES)
                        subDir = "log";

                    // Files from the top log folder go straight into archive\log; any other source
                    // folder adds a subfolder of its own name, so per-key subfolders keep separate
                    // archives.
                    if(!toBeArchived[0].Directory.Name.Equals("log"))
                        subDir = subDir + "\\" + toBeArchived[0].Directory.Name;

                    string archiveDir = dir + "\\" + subDir;
                    if (!Directory.Exists(archiveDir))
                        Directory.CreateDirectory(archiveDir);

                    // Named "<first stamp> - <last stamp>.zip" from the batch's first and last
                    // write times in timeFormatString; GetArchiveStartTime later reads the first
                    // stamp back. FileMode.Create replaces an existing zip of the same name.
                    string fileTimeStamp = toBeArchived[0].LastWriteTime.ToString(timeFormatString) + " - " + toBeArchived[toBeArchived.Count - 1].LastWriteTime.ToString(timeFormatString) + ".zip";

                    using (FileStream str = new FileStream(archiveDir + "\\" + fileTimeStamp, FileMode.Create))
                    using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream stream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(str))
                    {
                        int count = 0;

                        foreach (FileInfo toArchive in toBeArchived)
                        {
                            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(toArchive.Name);
                            stream.PutNextEntry(entry);

                            using (FileStream inStream = File.OpenRead(toArchive.FullName))
                            {
                                byte[] buffer = new byte[1024];
                                // Copies the file in 1024-byte pieces. When Read returns 0, a
                                // zero-length write is made and the loop ends.
                                do
                                {
                                    count = inStream.Read(buffer, 0, buffer.Length);
                                    stream.Write(buffer, 0, count);
                                }
                                while (count > 0);
                            }
                        }
                    }

                    // Source files are deleted only after the using blocks have closed both
                    // streams, so the zip is complete before anything is removed.
                    foreach (FileInfo toArchive in toBeArchived)
                    {
                        toArchive.Delete();
                        handled++;
                    }

                    toBeArchived.Clear();
                }
            }

            toBeArchived.Add(file);
        }

        /// <summary>
        /// Removes every "log_" and parses the first 13 characters as timeFormatString. A shorter
        /// or non-matching name throws, and inside the sort that surfaces as an exception from
        /// DoAction.
        /// </summary>
        internal static DateTime GetArchiveStartTime(FileInfo archiveFile)
        {
            string dateStr = archiveFile.Name.Replace("log_", "").Substring(0, 13);
            return DateTime.ParseExact(dateStr, timeFormatString, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Failed names from the archive run are appended and its count moves to DeletedArchives;
        /// the archive run's Aborted flag is not carried over.
        /// </summary>
        private static ActionResult MergeResults(ActionResult archiveResult, ActionResult result)
        {
            foreach (string failed in archiveResult.FailedFiles)
                result.FailedFiles.Add(failed);

            result.DeletedArchives = archiveResult.DeletedArchivedFiles;
            return result;
        }

        internal enum FileType
        {
            LOG_FILES,
            DOWNLOADS,
            LOG_ARCHIVES,
            DOWNLOAD_ARCHIVES
        }

        private enum FileAction
        {
            DELETE,
            ARCHIVE
        }

        /// <summary>
        /// Uses LogAndDownloadPath when it is set and otherwise the service executable path. No
        /// trailing separator is added, so callers join with "\\".
        /// </summary>
        private static string GetRootDir()
        {
            string path = Common.CurrentSettings.LogAndDownloadPath;
            if (string.IsNullOrEmpty(path))
                path = Common.GetServiceExePath();

            return path;
        }
    }

    /// <summary>
    /// Orders files oldest first: archive types by the start stamp parsed from the name, others by
    /// last write time.
    /// </summary>
    internal class FileInfoTimeComparer : IComparer<FileInfo>
    {
        private FileArchiveHelper.FileType fileType = FileArchiveHelper.FileType.DOWNLOADS;

        public FileInfoTimeComparer(FileArchiveHelper.FileType fileType)
        {
            this.fileType = fileType;
        }

        public int Compare(FileInfo x, FileInfo y)
        {
            DateTime xTime = x.LastWriteTime;
            DateTime yTime = y.LastWriteTime;

            switch (fileType)
            {
                case FileArchiveHelper.FileType.LOG_ARCHIVES:
                case FileArchiveHelper.FileType.DOWNLOAD_ARCHIVES:
                    xTime = FileArchiveHelper.GetArchiveStartTime(x);
                    yTime = FileArchiveHelper.GetArchiveStartTime(y);
                    break;
            }

            return xTime.CompareTo(yTime);
        }
    }
}

/// <summary>
/// Sends every message to the configured address and port. Send failures are swallowed, so logging
/// never throws into the caller.
/// </summary>
[ConfigurationElementType(typeof(CustomTraceListenerData))]
public class UDPTraceListener : CustomTraceListener
{
    /// <summary>
    /// These fields are static, so the address, port and client are shared by every instance, and
    /// settings read by any instance apply to all of them.
    /// </summary>
    static string ipAddress = "127.0.0.1";
    static int port = 6000;
    /// <summary>
    /// Each constructor replaces this shared client with a new one.
    /// </summary>
    static UdpClient udpClient;

    /// <summary>
    /// Keeps the built-in defaults when no settings are loaded. If reading the port fails, the
    /// previous port stays, although the address has already been taken from settings.
    /// </summary>
    public static void SetUdpSettings()
    {
        if (Common.CurrentSettings != null)
        {
            ipAddress = Common.CurrentSettings.MetDacUdpAddress;
            try
            {
                port = Common.CurrentSettings.MetDacUdpPort;
            }
            catch { }
        }
    }

    public UDPTraceListener()
        :
        base()
    {
        udpClient = new UdpClient();
        SetUdpSettings();
    }

    //base class functions overide
    public override void Write(string message)
    {
        try
        {
            // Encoding.Unicode is UTF-16 little-endian at two bytes per character, so a receiver
            // must decode with the same encoding.
            byte[] sendBytes = Encoding.Unicode.GetBytes(message);
            udpClient.Send(sendBytes, sendBytes.Length,
                ipAddress, port);
        }
        catch { }
    }

    public override void WriteLine(string message)
    {
        try
        {
            byte[] sendBytes = Encoding.Unicode.GetBytes(message + "\r\n");
            udpClient.Send(sendBytes, sendBytes.Length,
                ipAddress, port);
        }
        catch { }
    }

    /// <summary>
    /// A LogEntry goes through the configured formatter when one is set; any other object, or an
    /// entry with no formatter, is sent as its ToString text.
    /// </summary>
    public override void TraceData(TraceEventCache eventCache, string source,
        TraceEventType eventType, int id, object data)
    {
        if (data is LogEntry && Formatter != null)
            WriteLine(Formatter.Format(data as LogEntry));
        else
            WriteLine(data.ToString());
    }
           
}

/// <summary>
/// Routes each message by the day, by an "ERROR" title prefix and by a key in the title. Each route
/// gets a date-named rolling file under rootPath, or under rootPath\&lt;key&gt;\ when the title has
/// a key.
/// </summary>
[ConfigurationElementType(typeof(CustomTraceListenerData))]
public class MeterRollingTraceListener : CustomTraceListener
{
    /// <summary>
    /// False until Instantiate succeeds, and set back to false when the date changes, so the next
    /// Write rebuilds every file listener.
    /// </summary>
    private bool instantiated = false;
    private RollingFlatFileTraceListener generalListener;
    private RollingFlatFileTraceListener generalErrorListener;
    private DateTime currentDate = DateTime.Now.Date;
    /// <summary>
    /// Default root beside the executing assembly; Instantiate replaces it with
    /// LogAndDownloadPath\log\ when that setting is present.
    /// </summary>
    private string rootPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\log\\";
    private string traceFileName = "trace";
    private string errorFileName = "error";

    private string header = "";
    private string footer = "";
    private int rollSizeKB = 5000;
    private string dateTimePattern = "yyyy-MM-dd";
    private RollFileExistsBehavior rollFileExistsBehaviour = RollFileExistsBehavior.Increment;
    private RollInterval rollInterval = RollInterval.Day;
    /// <summary>
    /// Passed to every inner listener. Write separately expects incoming text to start with a title
    /// ended by the first '&gt;'.
    /// </summary>
    private TextFormatter formatter = new TextFormatter("{title}> {message}");

    /// <summary>
    /// One listener per title key, writing under rootPath\&lt;key&gt;\. Instantiate replaces both
    /// dictionaries on every rebuild.
    /// </summary>
    private Dictionary<string, RollingFlatFileTraceListener> meterListeners = new Dictionary<string, RollingFlatFileTraceListener>();
    private Dictionary<string, RollingFlatFileTraceListener> meterErrorListeners = new Dictionary<string, RollingFlatFileTraceListener>();

    public MeterRollingTraceListener() { }
   
    /// <summary>
    /// Closes every existing listener, then opens the general trace and error files for the current
    /// date; per-key listeners are created later by Write as keys appear. Any failure is swallowed
    /// and instantiated stays false, so the next Write tries again.
    /// </summary>
    private void Instantiate()
    {
        try
        {
            currentDate = DateTime.Now.Date;

            if (Common.CurrentSettings != null)
            {
                string path = Common.CurrentSettings.LogAndDownloadPath;
                if (!string.IsNullOrEmpty(path))
                    rootPath = path + "\\log\\";
            }

            if (!Directory.Exists(rootPath))
                Directory.CreateDirectory(rootPath);

            FlushCloseDispose(generalListener);
            FlushCloseDispose(generalErrorListener);
            foreach (RollingFlatFileTraceListener l in meterListeners.Values)
                FlushCloseDispose(l);
            foreach (RollingFlatFileTraceListener l in meterErrorListeners.Values)
                FlushCloseDispose(l);

            generalListener = new RollingFlatFileTraceListener(rootPath + TraceFileName, header, footer,
                                                                      formatter, rollSizeKB, dateTimePattern, rollFileExistsBehaviour,
                                                                      rollInterval);

            generalErrorListener =  new RollingFlatFileTraceListener(rootPath + ErrorFileName, header, footer,
                                                                      formatter, rollSizeKB, dateTimePattern, rollFileExistsBehaviour,
                                                                      rollInterval);

            meterListeners = new Dictionary<string, RollingFlatFileTraceListener>();
            meterErrorListeners = new Dictionary<string, RollingFlatFileTraceListener>();

            instantiated = true;
        }
        catch (Exception)
        {
        }
    }

    private void FlushCloseDispose(RollingFlatFileTraceListener l)
    {
        try
        {
            if (l != null)
            {
                l.Flush();
                l.Close();
                l.Dispose();
            }
        }
        catch
        { }
    }
    
    public string TraceFileName
    {
        get
        {
            // Produces "trace.<yyyy-MM-dd>.txt" from currentDate, so new names appear only after
            // Instantiate has moved currentDate to the new day.
            return traceFileName + "." + currentDate.ToString(dateTimePattern) + ".txt";
        }
    }

    public string ErrorFileName
    {
        get
        {
            return errorFileName + "." + currentDate.ToString(dateTimePattern) + ".txt";
        }
    }

    public override void Write(string message)
    {
        try
        {
            // Only the date check and rebuild are locked; the routing below runs outside the lock.
            lock (this)
            {
                DateTime now = DateTime.Now.Date;
                if (!now.Equals(currentDate))
                    instantiated = false;
                if (!instantiated)
                    Instantiate();
            }

            string[] msgParts = message.Split(new char[] { '>' }, 2);

            string fileName = TraceFileName;
            Dictionary<string, RollingFlatFileTraceListener> listeners = meterListeners;
            bool isErrorMessage = false;
            string part = msgParts[0];
            // With the title "ERROR Read M7", Substring(6) drops "ERROR" and the one character
            // after it, leaving "Read M7", which gives the key "M7" below. A title of exactly
            // "ERROR" throws in Substring, and the catch drops the message.
            if (part.StartsWith("ERROR"))
            {
               isErrorMessage = true;
               fileName = ErrorFileName;
               listeners = meterErrorListeners;
               part = part.Substring(6);
            }

            // Splits at the first space only. Everything after it, spaces included, is the key and
            // becomes a folder name.
            msgParts = part.Split(new char[] { ' ' }, 2);

            // With no key, the whole original message goes to the general file, and error text
            // gets an extra newline.
            if (msgParts.Length < 2)
            {
                if(isErrorMessage)
                    generalErrorListener.Write(message + Environment.NewLine);
                else
                    generalListener.Write(message);
            }
            else
            {
                RollingFlatFileTraceListener listener;
                if (listeners.ContainsKey(msgParts[1]))
                {
                    listener = listeners[msgParts[1]];
                }
                else
                {
                    string dir = rootPath + msgParts[1] + "\\";
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    listener = new RollingFlatFileTraceListener(dir + fileName, header, footer,
                                                                formatter, rollSizeKB, dateTimePattern, rollFileExistsBehaviour,
                                                                rollInterval);
                    listeners.Add(msgParts[1], listener);
                }

                // Writes the full original message, title included. Error messages are also copied
                // to the general error file.
                listener.Write(message);
                if (isErrorMessage)
                    generalErrorListener.Write(message + Environment.NewLine);
            }
        }
        catch
        { }
    }

    /// <summary>
    /// Appends a newline and reuses Write's routing and day rollover.
    /// </summary>
    public override void WriteLine(string message)
    {
        try
        {
            Write(message + Environment.NewLine);
        }
        catch
        { }
    }

    /// <summary>
    /// Converts the data as UDPTraceListener.TraceData does, then WriteLine routes the text.
    /// </summary>
    public override void TraceData(TraceEventCache eventCache, string source,
        TraceEventType eventType, int id, object data)
    {
        if (data is LogEntry && Formatter != null)
            WriteLine(Formatter.Format(data as LogEntry));
        else
            WriteLine(data.ToString());
    }

    /// <summary>
    /// Flushes per-key listeners before each general one, trace first and then error. Any exception
    /// ends the method silently and skips the rest.
    /// </summary>
    public override void Flush()
    {
        try
        {
            foreach (RollingFlatFileTraceListener l in meterListeners.Values)
                l.Flush();
            generalListener.Flush();
            foreach (RollingFlatFileTraceListener l in meterErrorListeners.Values)
                l.Flush();
            generalErrorListener.Flush();
        }
        catch
        { }
    }

    /// <summary>
    /// Closes in the same order as Flush, with the same silent stop on an exception.
    /// </summary>
    public override void Close()
    {
        try
        {
            foreach (RollingFlatFileTraceListener l in meterListeners.Values)
                l.Close();
            generalListener.Close();
            foreach (RollingFlatFileTraceListener l in meterErrorListeners.Values)
                l.Close();
            generalErrorListener.Close();
        }
        catch
        { }
    }

    /// <summary>
    /// Disposes per-key listeners before the general ones, with exceptions swallowed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            foreach (RollingFlatFileTraceListener l in meterListeners.Values)
            {
                if (l != null)
                    l.Dispose();
            }
            if (generalErrorListener != null)
                generalListener.Dispose();

            foreach (RollingFlatFileTraceListener l in meterErrorListeners.Values)
            {
                if (l != null)
                    l.Dispose();
            }
            if (generalErrorListener != null)
                generalErrorListener.Dispose();
        }
        catch
        { }
    }

    /// <summary>
    /// Names the extra attributes the configuration may carry on this listener's element; the code
    /// shown here does not read them.
    /// </summary>
    protected override string[] GetSupportedAttributes()
    {
        return new string[] { "IsErrorLog", "RootPath" };
    }
   
}
