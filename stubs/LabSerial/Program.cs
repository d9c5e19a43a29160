// Stands in for the lab equipment (source/calibrator, SCPI over a serial line) that DorviDor's
// OPENSERIALPORT / SERIALPORT* / LOOP* script commands talk to through System.IO.Ports.SerialPort.
// It makes a pseudo-terminal and links its device file to the path given on the command line;
// scripts open that path as their serial port (e.g. OPENSERIALPORT:/tmp/labserial;9600;NONE).
// Like an SCPI instrument it executes lines ended by a newline without answering, except the
// query *ESR? (event status register), which it answers with 0 (no error); text sent without a
// line ending is echoed back. Start: mono LabSerial.exe /tmp/labserial  (Linux, stops on Ctrl+C).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LabSerial
{
    static class Program
    {
        const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800, POLLIN = 1, POLLHUP = 0x10, TCIFLUSH = 0;

        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern int close(int fd);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] static extern int unlink(string path);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int tcflush(int fd, int queue);
        [DllImport("libc", SetLastError = true)] static extern int poll(PollFd[] fds, uint nfds, int timeout);

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd { public int fd; public short events; public short revents; }

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: LabSerial <device link path>");
                return 2;
            }
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
            {
                Console.Error.WriteLine("cannot create a pseudo-terminal");
                return 1;
            }
            string slave = Marshal.PtrToStringAnsi(ptsname(master));
            unlink(args[0]);
            if (symlink(slave, args[0]) != 0)
            {
                Console.Error.WriteLine("cannot link " + args[0]);
                return 1;
            }
            AppDomain.CurrentDomain.ProcessExit += (s, e) => unlink(args[0]);
            Console.WriteLine(args[0] + " -> " + slave);

            var pending = new StringBuilder();
            var buffer = new byte[4096];
            var fds = new PollFd[] { new PollFd { fd = master, events = POLLIN } };
            bool closed = false;
            while (true)
            {
                int ready = poll(fds, 1, 50);
                int n = ready > 0 && (fds[0].revents & POLLHUP) == 0 ? (int)read(master, buffer, (IntPtr)buffer.Length) : 0;
                if (ready > 0 && n <= 0)
                {
                    // No program has the port open: what it was sent, and what it had not read, is
                    // lost, as on a real line.
                    pending.Clear();
                    if (!closed)
                    {
                        int fd = open(slave, O_RDWR | O_NOCTTY | O_NONBLOCK);
                        tcflush(fd, TCIFLUSH);
                        close(fd);
                        closed = true;
                    }
                    System.Threading.Thread.Sleep(50);
                }
                else if (n > 0)
                {
                    closed = false;
                    pending.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    string text = pending.ToString();
                    int end;
                    while ((end = text.IndexOf('\n')) >= 0)
                    {
                        string line = text.Substring(0, end).Trim();
                        text = text.Substring(end + 1);
                        if (line.ToUpperInvariant() == "*ESR?")
                            Send(master, "0\n");
                    }
                    pending.Clear().Append(text);
                }
                else if (pending.Length > 0)
                {
                    // Nothing more arrived for 50 ms: the text had no line ending, echo it.
                    Send(master, pending.ToString());
                    pending.Clear();
                }
            }
        }

        static void Send(int fd, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            write(fd, bytes, (IntPtr)bytes.Length);
        }
    }
}
