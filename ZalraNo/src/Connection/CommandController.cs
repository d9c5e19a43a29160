using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace ZalraNo.Connection
{
    using ZalraNo.Model;

    /// <summary>
    /// A session with one meter over an opened link: runs named commands (synchronously with
    /// RunCommandNoThread, or on a worker with RunCommand, answered by CommandCompleted), polls
    /// real-time values between StartUpdate and StopUpdate, downloads recorded data to a file and
    /// uploads firmware files. Commands from several threads take turns on the link.
    /// </summary>
    public class CommandController : IDisposable
    {
        public delegate void CommandCompletedEventHandler(object sender, CommandCompletedEventArgs e);
        public delegate void PercentEventHandler(object sender, PercentEventArgs e);

        /// <summary>
        /// A meter serial that matches any meter.
        /// </summary>
        public const string WildcardSerial = "9999999999";

        private const int PollIntervalMs = 1000;
        private const int UploadBlock = 1024;

        private readonly MeterInfoModel meter;
        private readonly IMCOM_PortWrapperInterface port;
        private readonly object linkLock = new object();
        private Thread pollThread;
        private volatile bool polling;
        private volatile bool disposed;
        private volatile bool abortDownload;
        private volatile bool downloading;

        public event CommandCompletedEventHandler CommandCompleted;
        public event PercentEventHandler DownloadedPercent;
        public event PercentEventHandler UploadedPercent;
        /// <summary>
        /// Raised for each block of a long transfer, to show that the command is still running.
        /// </summary>
        public event EventHandler CommandProgress;

        /// <summary>
        /// The link need not be open yet; it must be before the first command.
        /// </summary>
        public CommandController(MeterInfoModel meter, IMCOM_PortWrapperInterface port)
        {
            this.meter = meter;
            this.port = port;
            CheckSerialInSCHeader = true;
            UpdateRealTime = true;
            UpdateFlickerHarmonicsChannels = new string[0];
            UpdateWaveformChannels = new string[0];
        }

        public MeterInfoModel ConnectedMeter { get { return meter; } }

        public IMCOM_PortWrapperInterface Connection { get { return port; } }

        /// <summary>
        /// When true, a reply must carry the serial of ConnectedMeter in its header (unless that
        /// serial is the wildcard).
        /// </summary>
        public bool CheckSerialInSCHeader { get; set; }

        /// <summary>
        /// The polling runs only while this is true.
        /// </summary>
        public bool UpdateRealTime { get; set; }

        public bool UpdateWaveform { get; set; }
        public bool UpdateFlickerHarmonics { get; set; }
        public string[] UpdateFlickerHarmonicsChannels { get; set; }
        public string[] UpdateWaveformChannels { get; set; }

        private int ReplyTimeoutMs
        {
            get
            {
                switch (meter.ConnType)
                {
                    case "MODEM":
                    case "GPRS":
                        return 20000;
                    case "USB":
                        return 3000;
                    default:
                        return 8000;
                }
            }
        }

        #region Synchronous commands
        public byte[] RunCommandNoThread(string command)
        {
            return RunCommandNoThread(new CommandData() { Command = command });
        }

        public byte[] RunCommandNoThread(string command, string[] args)
        {
            return RunCommandNoThread(new CommandData() { Command = command, Arguments = args });
        }

        /// <summary>
        /// Sends the command and returns the reply: the payload, or for user commands the whole
        /// reply with its 26-byte header. Throws on timeout, a refused command or a dropped line
        /// (then marked with Data["exc. data: no carrier"]).
        /// </summary>
        public byte[] RunCommandNoThread(CommandData cd)
        {
            if (disposed)
                throw new ObjectDisposedException("CommandController");
            string command = cd.Command ?? "";
            switch (command)
            {
                case "Download":
                    abortDownload = false;
                    return Download(cd);
                case "UploadAvrFile":
                case "UploadDspFile":
                case "UploadFile":
                    return Upload(Frame.Codes[command], cd.CommandBytes ?? new byte[0]);
            }

            byte code;
            byte[] payload;
            if (!Frame.Codes.TryGetValue(command, out code))
            {
                code = Frame.Codes["RAW"];
                payload = Encoding.ASCII.GetBytes(command);
            }
            else if (command == "Synchronize")
                payload = Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyyy-MM-dd;HH:mm:ss;fff", CultureInfo.InvariantCulture));
            else if (cd.CommandBytes != null)
                payload = cd.CommandBytes;
            else
                payload = Frame.JoinArguments(cd.Arguments);

            Frame.Reply r = Transact(code, payload);
            return Frame.ReturnsWholeReply(code) ? r.Whole() : r.Payload;
        }

        private Frame.Reply Transact(byte code, byte[] payload)
        {
            Frame.Reply r;
            lock (linkLock)
            {
                if (disposed)
                    throw new ObjectDisposedException("CommandController");
                r = Frame.Transact(port, code, payload, ReplyTimeoutMs);
            }
            string expected = (meter.SerialNumber ?? "").Trim();
            if (CheckSerialInSCHeader && expected != WildcardSerial && r.Serial.Trim() != expected)
                throw new CalrevelGeneralException("The reply came from meter " + r.Serial + ", not from " + expected);
            return r;
        }
        #endregion

        #region Asynchronous commands
        /// <summary>
        /// Runs the command on a worker thread; CommandCompleted reports the result with Method set
        /// to the command.
        /// </summary>
        public void RunCommand(string command)
        {
            CommandData cd = new CommandData() { Command = command };
            Thread t = new Thread(() => RunAndReport(cd.Command, () => RunCommandNoThread(cd), null));
            t.IsBackground = true;
            t.Start();
        }

        private void RunAndReport(string method, Func<byte[]> run, string[] info)
        {
            CommandCompletedEventArgs e = new CommandCompletedEventArgs();
            e.Method = method;
            e.Info = info;
            try
            {
                e.Attachment = run();
                e.Success = true;
            }
            catch (Exception exc)
            {
                e.Success = false;
                e.Exception = exc;
                e.Message = exc.Message;
            }
            OnCommandCompleted(e);
        }

        private void OnCommandCompleted(CommandCompletedEventArgs e)
        {
            CommandCompletedEventHandler h = CommandCompleted;
            if (h != null)
                h(this, e);
        }

        private void OnCommandProgress()
        {
            EventHandler h = CommandProgress;
            if (h != null)
                h(this, EventArgs.Empty);
        }
        #endregion

        #region Real-time polling
        /// <summary>
        /// Starts polling "RealTime", and "RealTimeFlickerHarmonics" / "RealTimeWaveform" for their
        /// channels while UpdateFlickerHarmonics / UpdateWaveform are on, about once a second.
        /// Each result comes as CommandCompleted with the reply as Attachment and the channels as
        /// Info.
        /// </summary>
        public void StartUpdate()
        {
            lock (linkLock)
            {
                if (polling || disposed)
                    return;
                polling = true;
                pollThread = new Thread(Poll);
                pollThread.IsBackground = true;
                pollThread.Start();
            }
        }

        public void StopUpdate()
        {
            polling = false;
            Thread t = pollThread;
            if (t != null && t != Thread.CurrentThread)
                t.Join(ReplyTimeoutMs * 3);
        }

        private void Poll()
        {
            while (polling && !disposed)
            {
                if (UpdateRealTime)
                {
                    RunAndReport("RealTime", () => RunCommandNoThread("RealTime"), null);
                    if (UpdateFlickerHarmonics && polling)
                    {
                        string[] ch = UpdateFlickerHarmonicsChannels ?? new string[0];
                        RunAndReport("RealTimeFlickerHarmonics", () => RunCommandNoThread("RealTimeFlickerHarmonics", ch), ch);
                    }
                    if (UpdateWaveform && polling)
                    {
                        string[] ch = UpdateWaveformChannels ?? new string[0];
                        RunAndReport("RealTimeWaveform", () => RunCommandNoThread("RealTimeWaveform", ch), ch);
                    }
                }
                for (int waited = 0; waited < PollIntervalMs && polling && !disposed; waited += 100)
                    Thread.Sleep(100);
            }
        }
        #endregion

        #region Download and upload
        /// <summary>
        /// Downloads the recorded data between from and to on a worker into filePath, raising
        /// DownloadedPercent and finally CommandCompleted with Method "Download". The fifth flag
        /// asks for everything but energy.
        /// </summary>
        public void RunDownloadCommand(string filePath, bool reqMedMinMax, bool reqHarmonics, bool reqFreq, bool reqAllExceptEnergy, bool reqEnergy, DateTime from, DateTime to)
        {
            if (downloading)
                throw new InvalidOperationException("A download is already running");
            CommandData cd = new CommandData()
            {
                Command = "Download", FilePath = filePath, ReqMedMinMax = reqMedMinMax, ReqHarmonics = reqHarmonics,
                ReqFreq = reqFreq, ReqAllExceptEnergy = reqAllExceptEnergy, ReqEnergy = reqEnergy, From = from, To = to
            };
            // The flags are set here, not in the worker, so an abort right after this call counts;
            // the worker ends "downloading" before it reports, so a handler may start the next one.
            abortDownload = false;
            downloading = true;
            Thread t = new Thread(() => RunAndReport(cd.Command, () => { try { return Download(cd); } finally { downloading = false; } }, null));
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// Stops a running download after the block in transfer; it then ends as failed.
        /// </summary>
        public void AbortDownload()
        {
            abortDownload = true;
        }

        /// <summary>
        /// Asks block after block of the recorded data and writes them to cd.FilePath. An aborted
        /// or failed download leaves no file.
        /// </summary>
        private byte[] Download(CommandData cd)
        {
            if (string.IsNullOrEmpty(cd.FilePath))
                throw new ArgumentException("No file to download to");
            bool all = cd.ReqAllExceptEnergy;
            string kinds = Flag(cd.ReqMedMinMax || all) + Flag(cd.ReqHarmonics || all) + Flag(cd.ReqFreq || all) + Flag(cd.ReqEnergy && !all);
            string from = cd.From.ToString("yyyy-MM-dd;HH:mm:ss", CultureInfo.InvariantCulture);
            string to = cd.To.ToString("yyyy-MM-dd;HH:mm:ss", CultureInfo.InvariantCulture);
            byte code = Frame.Codes["Download"];
            long total = 0;
            bool done = false;
            try
            {
                using (FileStream fs = new FileStream(cd.FilePath, FileMode.Create, FileAccess.Write))
                {
                    int blocks = 1;
                    for (int block = 0; block < blocks; block++)
                    {
                        if (abortDownload || disposed)
                            throw new OperationCanceledException("Download aborted");
                        Frame.Reply r = Transact(code, Frame.JoinArguments(new[] { kinds, from, to, block.ToString(CultureInfo.InvariantCulture) }));
                        blocks = Math.Max(r.Blocks, 1);
                        fs.Write(r.Payload, 0, r.Payload.Length);
                        total += r.Payload.Length;
                        PercentEventHandler h = DownloadedPercent;
                        if (h != null)
                            h(this, new PercentEventArgs(100.0 * (block + 1) / blocks, meter.SerialNumber));
                        OnCommandProgress();
                    }
                }
                done = true;
            }
            finally
            {
                if (!done)
                {
                    try { File.Delete(cd.FilePath); } catch { }
                }
            }
            return Encoding.ASCII.GetBytes("Downloaded " + total + " bytes to " + cd.FilePath);
        }

        private static string Flag(bool b)
        {
            return b ? "1" : "0";
        }

        /// <summary>
        /// Sends the file in blocks (offset and total length as UInt32 LE before each block's
        /// bytes), raising UploadedPercent; returns the meter's answer to the last block.
        /// </summary>
        private byte[] Upload(byte code, byte[] file)
        {
            byte[] answer = new byte[0];
            int offset = 0;
            do
            {
                int n = Math.Min(UploadBlock, file.Length - offset);
                byte[] payload = new byte[8 + n];
                BitConverter.GetBytes(offset).CopyTo(payload, 0);
                BitConverter.GetBytes(file.Length).CopyTo(payload, 4);
                Array.Copy(file, offset, payload, 8, n);
                answer = Transact(code, payload).Payload;
                offset += n;
                PercentEventHandler h = UploadedPercent;
                if (h != null)
                    h(this, new PercentEventArgs(file.Length == 0 ? 100.0 : 100.0 * offset / file.Length, meter.SerialNumber));
                OnCommandProgress();
            }
            while (offset < file.Length);
            return answer;
        }
        #endregion

        /// <summary>
        /// Stops polling and any download, and closes the link. Safe to call more than once.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            abortDownload = true;
            StopUpdate();
            lock (linkLock)
            {
                disposed = true;
                try
                {
                    if (port != null)
                        port.Close(meter);
                }
                catch
                {
                }
            }
        }
    }
}
