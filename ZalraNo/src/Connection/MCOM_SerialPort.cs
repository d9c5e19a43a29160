/*
 * Drives a meter over a System.IO.Ports serial port opened 8N1 without handshake, and for "MODEM"
 * first dials the number and waits for the modem's answer. Connect must succeed before Write, Read
 * or DiscardInput, which use the open port directly. Read gathers exactly the bytes asked for,
 * treating each 100 ms port timeout as elapsed waiting, and on a modem link watches the incoming
 * bytes for "NO CARRIER". Close hangs up a modem, then always releases the port. The PQ100 login
 * and logout go through Frame.Session with this link as the port.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace ZalraNo.Connection
{
    using ZalraNo.Model;

    /// <summary>
    /// A serial link to the meter: RS-232 ("SERIAL"), the FTDI USB serial port ("USB") or a
    /// modem ("MODEM", dialled with MeterInfoModel.PhoneNumber). The port is
    /// MeterInfoModel.ComPort, with or without "COM" ("5", "COM3 "); a device path such as
    /// "/dev/ttyUSB0" is used as given.
    /// </summary>
    public class MCOM_SerialPort : IMCOM_PortWrapperInterface, IDisposable
    {
        private const int DialTimeoutMs = 60000;
        private const int ReplyTimeoutMs = 5000;

        private SerialPort port;
        private bool modem;
        private volatile bool abort;
        // The last characters read from a modem, to see its "NO CARRIER" among the data.
        private string modemTail = "";

        public MCOM_SerialPort()
        {
        }

        public bool IsOpen
        {
            // The field is copied first so a concurrent ClosePort that nulls it cannot cause a
            // null reference between the two checks.
            get { SerialPort p = port; return p != null && p.IsOpen; }
        }

        /// <summary>
        /// Examples: "5" gives "COM5", " com3 " gives "COM3", "/dev/ttyUSB0" is kept, and an empty
        /// or null value gives "COM".
        /// </summary>
        internal static string PortName(string comPort)
        {
            string s = (comPort ?? "").Trim();
            if (s.StartsWith("/"))
                return s;
            if (s.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                s = s.Substring(3);
            return "COM" + s;
        }

        public COMEventArgs Connect(MeterInfoModel meter)
        {
            abort = false;
            try
            {
                // Any earlier port is released first, so reconnecting replaces it instead of
                // failing on a port that is still held.
                ClosePort();
                // A speed that is not a number makes int.Parse throw; the catch below turns that
                // into a failed result.
                int baud = string.IsNullOrEmpty(meter.Speed) ? 921600 : int.Parse(meter.Speed.Trim());
                SerialPort p = new SerialPort(PortName(meter.ComPort), baud, Parity.None, 8, StopBits.One);
                p.Handshake = Handshake.None;
                // The short read timeout lets Read wake every 100 ms to count its waiting against
                // the caller's timeout.
                p.ReadTimeout = 100;
                p.WriteTimeout = ReplyTimeoutMs;
                p.Open();
                port = p;
                modem = meter.ConnType == "MODEM";
                modemTail = "";
                if (modem)
                    Dial(meter.PhoneNumber);
                return COMEventArgs.Ok("Opened " + p.PortName + (modem ? ", connected to " + meter.PhoneNumber : ""));
            }
            catch (Exception exc)
            {
                // After a failed open or dial the field is null again, so IsOpen reports false.
                ClosePort();
                return COMEventArgs.Failed(exc);
            }
        }

        /// <summary>
        /// Dials and waits for the modem's CONNECT; its other result codes end the attempt.
        /// </summary>
        private void Dial(string phoneNumber)
        {
            port.DiscardInBuffer();
            port.Write("ATD" + phoneNumber + "\r");
            StringBuilder answer = new StringBuilder();
            // Counts only the 100 ms sleeps, so 60000 ms means about 600 rounds, not counting time
            // spent in ReadExisting.
            int waited = 0;
            while (true)
            {
                if (abort)
                {
                    port.Write("\r");
                    throw new OperationCanceledException("Connection aborted");
                }
                if (waited >= DialTimeoutMs)
                    throw new TimeoutException("The modem did not connect to " + phoneNumber);
                string text = port.ReadExisting();
                // The whole answer is kept, so a result code split across two reads is still
                // found.
                answer.Append(text);
                string a = answer.ToString();
                // CONNECT is checked before the failure codes, so it wins if both have arrived.
                if (a.Contains("CONNECT"))
                    return;
                foreach (string failure in new[] { "NO CARRIER", "BUSY", "NO DIALTONE", "NO ANSWER", "ERROR" })
                {
                    if (a.Contains(failure))
                    {
                        Exception e = new Exception("Modem: " + failure);
                        // Only NO CARRIER is tagged with the no-carrier key, so callers can tell a
                        // dropped line from busy or error.
                        if (failure == "NO CARRIER")
                            e.Data[Frame.NoCarrierKey] = failure;
                        throw e;
                    }
                }
                Thread.Sleep(100);
                waited += 100;
            }
        }

        public void AbortConnection(bool abort)
        {
            this.abort = abort;
        }

        public COMEventArgs Close(MeterInfoModel meter)
        {
            try
            {
                // Errors while hanging up are ignored; the port is released and Ok returned
                // regardless.
                if (modem && IsOpen)
                {
                    // Escape to command mode, then hang up.
                    Thread.Sleep(1000);
                    port.Write("+++");
                    Thread.Sleep(1000);
                    port.Write("ATH\r");
                }
            }
            catch
            {
            }
            ClosePort();
            return COMEventArgs.Ok("Closed");
        }

        public COMEventArgs PQ100Login(MeterInfoModel meter)
        {
            return Frame.Session(this, "PQ100Login", meter, ReplyTimeoutMs);
        }

        public COMEventArgs PQ100Logout(MeterInfoModel meter)
        {
            return Frame.Session(this, "PQ100Logout", meter, ReplyTimeoutMs);
        }

        public void Write(byte[] data)
        {
            port.Write(data, 0, data.Length);
        }

        public byte[] Read(int count, int timeoutMs)
        {
            byte[] buffer = new byte[count];
            int got = 0;
            int waited = 0;
            while (got < count)
            {
                int n = 0;
                try
                {
                    // May return fewer bytes than asked; the loop keeps reading into the rest of
                    // the buffer.
                    n = port.Read(buffer, got, count - got);
                }
                catch (TimeoutException)
                {
                    // waited is reset to 0 whenever data arrives, so timeoutMs limits each
                    // silence, not the whole read: with 3000 ms, 30 empty reads in a row throw.
                    waited += port.ReadTimeout;
                    if (waited >= timeoutMs)
                        throw new TimeoutException("No reply from the meter within " + timeoutMs + " ms");
                    continue;
                }
                if (modem)
                {
                    // The tail carries over between reads and calls and is cleared only on
                    // Connect, so a "NO CARRIER" split across reads is still seen.
                    modemTail = (modemTail + Encoding.ASCII.GetString(buffer, got, n));
                    if (modemTail.Contains("NO CARRIER"))
                        throw Frame.NoCarrier("The modem lost the carrier");
                    // Sixteen characters are more than the ten of "NO CARRIER", enough to keep any
                    // partial match.
                    if (modemTail.Length > 16)
                        modemTail = modemTail.Substring(modemTail.Length - 16);
                }
                got += n;
                waited = 0;
            }
            return buffer;
        }

        public void DiscardInput()
        {
            port.DiscardInBuffer();
        }

        public void Dispose()
        {
            ClosePort();
        }

        private void ClosePort()
        {
            SerialPort p = port;
            // The field is cleared before closing so IsOpen turns false at once; close errors are
            // ignored.
            port = null;
            if (p != null)
            {
                try { p.Close(); } catch { }
                p.Dispose();
            }
        }
    }
}
