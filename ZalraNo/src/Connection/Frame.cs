using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalraNo.Connection
{
    /// <summary>
    /// The meter protocol's framing, the same for every link and every protocol.
    ///
    /// Request:  0xAC, command code, payload length (UInt16 LE), payload, XOR of the payload, 0xBC.
    /// Reply:    a 26-byte header, the payload, 0xBC. Header:
    ///           [0] 0xAC, [1] command code, [2] status (0 ok, 1 failed: the payload is the reason
    ///           as ASCII), [3..12] meter serial (10 ASCII characters), [13..16] payload length
    ///           (UInt32 LE), [17..20] block number and [21..24] block count (UInt32 LE, for replies
    ///           sent in blocks), [25] XOR of the payload.
    /// Arguments travel as ASCII separated by 0x00 bytes (a null argument is an empty slot).
    /// Numbers in binary payloads are little-endian; floats are IEEE single/double.
    /// </summary>
    internal static class Frame
    {
        public const byte Start = 0xAC;
        public const byte End = 0xBC;
        public const int HeaderLength = 26;
        public const int MaxPayload = 0xFFFF;
        public const string NoCarrierKey = "exc. data: no carrier";

        /// <summary>
        /// Command codes by command name. Names that are not listed travel as RAW with the name
        /// as payload (e.g. "E01", "r0", "p0").
        /// </summary>
        public static readonly Dictionary<string, byte> Codes = new Dictionary<string, byte>(StringComparer.OrdinalIgnoreCase)
        {
            { "GetSystemInfo", 0x01 }, { "SetSystemInfo", 0x02 }, { "SetSystemInfoAdmin", 0x03 },
            { "ReadConfig", 0x04 }, { "WriteConfig", 0x05 }, { "GetVersionsSC", 0x06 }, { "GetVersion", 0x07 },
            { "RealTime", 0x10 }, { "RealTimeFlickerHarmonics", 0x11 }, { "RealTimeWaveform", 0x12 },
            { "Synchronize", 0x20 }, { "EraseAllData", 0x21 }, { "EraseEventData", 0x22 }, { "ResetEnergy", 0x23 },
            { "Download", 0x30 },
            { "UploadAvrFile", 0x40 }, { "UploadDspFile", 0x41 }, { "UploadFile", 0x42 },
            { "UpgradeTopAvr", 0x48 }, { "UpgradeMotherboard", 0x49 }, { "UpgradeDsp", 0x4A }, { "UpgradePQX1Avr", 0x4B },
            { "Reboot", 0x4C },
            { "USERCOMMAND", 0x50 }, { "USERCOMMANDNODATA", 0x51 }, { "USERCOMMANDBINARY", 0x52 },
            { "TopAVRCommand", 0x53 }, { "TopAVRCommandNoData", 0x54 }, { "GETREALTIMETESTWAVEFORM", 0x55 },
            { "RAW", 0x5F }, { "PQ100Login", 0x60 }, { "PQ100Logout", 0x61 }
        };

        /// <summary>
        /// Replies to these come back whole (header included): the callers read their data at
        /// fixed offsets from the start of the reply.
        /// </summary>
        public static bool ReturnsWholeReply(byte code)
        {
            return code >= 0x50 && code <= 0x55;
        }

        /// <summary>
        /// The XOR checksum of these replies is not checked.
        /// </summary>
        public static bool SkipsChecksum(byte code)
        {
            return code == 0x51 || code == 0x54;
        }

        public static byte Xor(byte[] data, int offset, int count)
        {
            byte x = 0;
            for (int i = offset; i < offset + count; i++)
                x ^= data[i];
            return x;
        }

        public static byte[] BuildRequest(byte code, byte[] payload)
        {
            payload = payload ?? new byte[0];
            if (payload.Length > MaxPayload)
                throw new ArgumentException("A request carries at most " + MaxPayload + " bytes, this one " + payload.Length);
            byte[] f = new byte[payload.Length + 6];
            f[0] = Start;
            f[1] = code;
            f[2] = (byte)(payload.Length & 0xFF);
            f[3] = (byte)(payload.Length >> 8);
            payload.CopyTo(f, 4);
            f[f.Length - 2] = Xor(payload, 0, payload.Length);
            f[f.Length - 1] = End;
            return f;
        }

        public static byte[] JoinArguments(string[] args)
        {
            if (args == null)
                return new byte[0];
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                parts[i] = args[i] ?? "";
            return Encoding.ASCII.GetBytes(string.Join("\0", parts));
        }

        /// <summary>
        /// One reply as read from the link.
        /// </summary>
        public class Reply
        {
            public byte Code;
            public byte Status;
            public string Serial;
            public int Block;
            public int Blocks;
            public byte[] Header;
            public byte[] Payload;

            public byte[] Whole()
            {
                byte[] w = new byte[Header.Length + Payload.Length];
                Header.CopyTo(w, 0);
                Payload.CopyTo(w, Header.Length);
                return w;
            }
        }

        /// <summary>
        /// Reads one reply to the command with this code. Throws on a malformed frame, a wrong
        /// checksum or a reply to another command.
        /// </summary>
        public static Reply ReadReply(IMCOM_PortWrapperInterface port, byte code, int timeoutMs)
        {
            byte[] h = port.Read(HeaderLength, timeoutMs);
            if (h[0] != Start)
                throw new InvalidDataException("Reply does not start with 0xAC (0x" + h[0].ToString("X2") + ")");
            if (h[1] != code)
                throw new InvalidDataException("Reply to command 0x" + h[1].ToString("X2") + " while waiting for 0x" + code.ToString("X2"));
            Reply r = new Reply();
            r.Code = h[1];
            r.Status = h[2];
            r.Serial = Encoding.ASCII.GetString(h, 3, 10);
            int length = BitConverter.ToInt32(h, 13);
            r.Block = BitConverter.ToInt32(h, 17);
            r.Blocks = BitConverter.ToInt32(h, 21);
            if (length < 0 || length > 64 * 1024 * 1024)
                throw new InvalidDataException("Reply length out of range: " + length);
            byte[] rest = port.Read(length + 1, timeoutMs);
            if (rest[length] != End)
                throw new InvalidDataException("Reply does not end with 0xBC");
            r.Header = h;
            r.Payload = new byte[length];
            Array.Copy(rest, r.Payload, length);
            if (!SkipsChecksum(code) && Xor(r.Payload, 0, length) != h[25])
                throw new InvalidDataException("Reply checksum mismatch");
            return r;
        }

        /// <summary>
        /// Sends one request and reads its reply; a failed status becomes an exception carrying
        /// the meter's reason.
        /// </summary>
        public static Reply Transact(IMCOM_PortWrapperInterface port, byte code, byte[] payload, int timeoutMs)
        {
            if (port == null || !port.IsOpen)
                throw new InvalidOperationException("The connection to the meter is not open");
            port.DiscardInput();
            port.Write(BuildRequest(code, payload));
            Reply r = ReadReply(port, code, timeoutMs);
            if (r.Status != 0)
                throw new CalrevelGeneralException("The meter refused the command: " + Encoding.ASCII.GetString(r.Payload));
            return r;
        }

        public static IOException NoCarrier(string message)
        {
            IOException e = new IOException(message);
            e.Data[NoCarrierKey] = "NO CARRIER";
            return e;
        }

        /// <summary>
        /// The PQ100 login and logout carry the meter serial; the meter accepts them when the
        /// serial is its own or the wildcard.
        /// </summary>
        public static COMEventArgs Session(IMCOM_PortWrapperInterface port, string command, Model.MeterInfoModel meter, int timeoutMs)
        {
            try
            {
                Transact(port, Codes[command], Encoding.ASCII.GetBytes(meter.SerialNumber ?? ""), timeoutMs);
                return COMEventArgs.Ok(command + " " + meter.SerialNumber);
            }
            catch (Exception exc)
            {
                return COMEventArgs.Failed(exc);
            }
        }
    }
}
