using System;
using System.IO;
using System.Reflection;

namespace ZalraNo.Utils
{
    /// <summary>
    /// The library's log file. Log always writes; LogPackage (the trace of the command packages
    /// exchanged with an instrument) writes only once the package log is enabled. Each line starts
    /// with its time. Until SetLogPath is called the log is
    /// %LOCALAPPDATA%\ZalraNo\log.txt. A failure to write is swallowed: logging never stops the
    /// caller.
    /// </summary>
    public static class Logger
    {
        private static readonly object fileLock = new object();
        private static string logFilePath = Path.Combine(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalraNo"), "log.txt");
        private static bool packageLogEnabled;

        public static string LogFilePath
        {
            get { return logFilePath; }
        }

        /// <summary>Sets the log file; its folder is created when missing.</summary>
        public static void SetLogPath(string file)
        {
            lock (fileLock)
            {
                logFilePath = file;
            }
        }

        /// <summary>Turns the package log on or off regardless of settings.</summary>
        public static void ForceEnablePackageLog(bool enable)
        {
            packageLogEnabled = enable;
        }

        public static void Log(string text)
        {
            Write(text);
        }

        public static void LogPackage(string text)
        {
            if (packageLogEnabled)
                Write(text);
        }

        /// <summary>Writes which application runs, its version and the machine it runs on.</summary>
        public static void LogApplicationInfo()
        {
            Assembly app = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            AssemblyName name = app.GetName();
            Write("Application: " + name.Name + " " + name.Version
                + ", OS: " + Environment.OSVersion
                + ", CLR: " + Environment.Version
                + ", 64-bit process: " + Environment.Is64BitProcess
                + ", culture: " + System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
        }

        private static void Write(string text)
        {
            lock (fileLock)
            {
                try
                {
                    string dir = Path.GetDirectoryName(logFilePath);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    File.AppendAllText(logFilePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text + Environment.NewLine);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
