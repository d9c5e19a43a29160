// Stands in for the lab equipment (source/calibrator, SCPI over a serial line) that DorviDor's
// OPENSERIALPORT / SERIALPORT* / LOOP* script commands talk to through System.IO.Ports.SerialPort.
// It makes a pseudo-terminal and links its device file to the path given on the command line;
// scripts open that path as their serial port (e.g. OPENSERIALPORT:/tmp/labserial;9600;NONE).
// Like an SCPI instrument it executes lines ended by a newline without answering, except the
// query *ESR? (event status register), which it answers with 0 (no error); text sent without a
// line ending is echoed back. Start: mono LabSerial.exe /tmp/labserial  (Linux, stops on Ctrl+C).
using System;
using System.Text;

namespace LabSerial
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: LabSerial <device link path>");
                return 2;
            }
            PseudoTerminal line;
            try
            {
                line = new PseudoTerminal(args[0]);
            }
            catch (System.IO.IOException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            Console.WriteLine(args[0] + " -> " + line.Slave);

            var pending = new StringBuilder();
            var buffer = new byte[4096];
            while (true)
            {
                int n = line.Receive(buffer, 0, buffer.Length, 50);
                if (n < 0)
                {
                    pending.Clear();
                }
                else if (n > 0)
                {
                    pending.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    string text = pending.ToString();
                    int end;
                    while ((end = text.IndexOf('\n')) >= 0)
                    {
                        string command = text.Substring(0, end).Trim();
                        text = text.Substring(end + 1);
                        if (command.ToUpperInvariant() == "*ESR?")
                            Send(line, "0\n");
                    }
                    pending.Clear().Append(text);
                }
                else if (pending.Length > 0)
                {
                    // Nothing more arrived for 50 ms: the text had no line ending, echo it.
                    Send(line, pending.ToString());
                    pending.Clear();
                }
            }
        }

        static void Send(PseudoTerminal line, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            line.Write(bytes, 0, bytes.Length);
        }
    }
}
