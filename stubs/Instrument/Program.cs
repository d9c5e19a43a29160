// Stands in for the power-quality instrument (an SC/PQ meter reached over USB, serial line, modem
// or TCP/IP) that ZalraNo.Connection talks to. It listens on 127.0.0.1 at the port given on its
// command line and speaks the meter protocol's frames (described in
// ZalraNo/src/Connection/Frame.cs); Meter.cs holds the instrument's state and computes its
// values. Start: mono Instrument.exe <port> [serial] [--line <path>] [--avr <version>]
// (port 0 picks a free port; the first line printed says which: "Instrument <serial> listening on
// 127.0.0.1:<port>"). --line also serves the meter on a serial line, a pseudo-terminal linked at
// the path (a USB unit's FTDI port when the link is named COM<n>, see stubs/Management); --avr
// gives the AVR version it reports.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LabSerial;

namespace Instrument
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: Instrument.exe <port> [serial] [--line <path>] [--avr <version>]");
                return 2;
            }
            string serial = args.Length > 1 && !args[1].StartsWith("--") ? args[1] : "0123456789";
            string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.spc");
            Meter meter = new Meter(serial, File.ReadAllText(configPath, Encoding.ASCII));
            int avr = Array.IndexOf(args, "--avr");
            if (avr > 0 && avr + 1 < args.Length)
                meter.VersionMotherBoardAVR = args[avr + 1];

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            int actual = ((IPEndPoint)listener.LocalEndpoint).Port;
            meter.ListeningPort = actual;
            Console.WriteLine("Instrument " + serial + " listening on 127.0.0.1:" + actual);
            int line = Array.IndexOf(args, "--line");
            if (line > 0 && line + 1 < args.Length)
            {
                PseudoTerminal pty = new PseudoTerminal(args[line + 1]);
                Console.WriteLine("Instrument " + serial + " on the serial line " + args[line + 1] + " -> " + pty.Slave);
                Thread t = new Thread(() => { while (true) Serve(pty, meter); });
                t.IsBackground = true;
                t.Start();
            }
            Console.Out.Flush();

            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread t = new Thread(() => { using (client) Serve(client.GetStream(), meter); });
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// Answers the requests of one connection until the other side closes it.
        /// </summary>
        private static void Serve(Stream s, Meter meter)
        {
            try
            {
                while (true)
                {
                    int start = s.ReadByte();
                    if (start < 0)
                        return;
                    if (start != 0xAC)
                        continue; // not a frame start: skip
                    byte[] head = ReadExactly(s, 3);
                    byte code = head[0];
                    int length = head[1] | (head[2] << 8);
                    byte[] payload = ReadExactly(s, length);
                    byte[] tail = ReadExactly(s, 2);
                    byte[] reply;
                    byte status = 0;
                    int block = 0, blocks = 1;
                    if (tail[1] != 0xBC || Xor(payload) != tail[0])
                    {
                        status = 1;
                        reply = Encoding.ASCII.GetBytes("Bad frame");
                    }
                    else
                    {
                        try
                        {
                            reply = meter.Handle(code, payload, out block, out blocks);
                        }
                        catch (Exception exc)
                        {
                            status = 1;
                            reply = Encoding.ASCII.GetBytes(exc.Message);
                        }
                    }
                    byte[] frame = BuildReply(code, status, meter.Serial, reply, block, blocks);
                    s.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException)
            {
            }
        }

        private static byte[] ReadExactly(Stream s, int count)
        {
            byte[] b = new byte[count];
            int got = 0;
            while (got < count)
            {
                int n = s.Read(b, got, count - got);
                if (n <= 0)
                    throw new IOException("Connection closed");
                got += n;
            }
            return b;
        }

        private static byte Xor(byte[] data)
        {
            byte x = 0;
            foreach (byte b in data)
                x ^= b;
            return x;
        }

        /// <summary>
        /// The 26-byte reply header (start byte, command, status, serial, length, block, block
        /// count, XOR of the payload), the payload and the end byte.
        /// </summary>
        private static byte[] BuildReply(byte code, byte status, string serial, byte[] payload, int block, int blocks)
        {
            byte[] f = new byte[26 + payload.Length + 1];
            f[0] = 0xAC;
            f[1] = code;
            f[2] = status;
            Encoding.ASCII.GetBytes(serial.PadRight(10).Substring(0, 10)).CopyTo(f, 3);
            BitConverter.GetBytes(payload.Length).CopyTo(f, 13);
            BitConverter.GetBytes(block).CopyTo(f, 17);
            BitConverter.GetBytes(blocks).CopyTo(f, 21);
            f[25] = Xor(payload);
            payload.CopyTo(f, 26);
            f[f.Length - 1] = 0xBC;
            return f;
        }
    }
}
