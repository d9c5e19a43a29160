// Part of the stand-ins for equipment on a serial line (stubs/LabSerial, and stubs/Instrument's
// USB line): a pseudo-terminal whose device file is linked at a given path, which the program
// opens as its serial port. The link goes when the stand-in stops.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace LabSerial
{
    public sealed class PseudoTerminal : Stream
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
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, IntPtr buf, IntPtr count);
        [DllImport("libc", SetLastError = true)] static extern int tcflush(int fd, int queue);
        [DllImport("libc", SetLastError = true)] static extern int poll(PollFd[] fds, uint nfds, int timeout);

        [StructLayout(LayoutKind.Sequential)]
        struct PollFd { public int fd; public short events; public short revents; }

        readonly int master;
        readonly string link;
        readonly PollFd[] fds;
        bool closed;

        /// <summary>The pseudo-terminal's device file.</summary>
        public string Slave { get; private set; }

        public PseudoTerminal(string link)
        {
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new IOException("cannot create a pseudo-terminal");
            Slave = Marshal.PtrToStringAnsi(ptsname(master));
            this.link = link;
            unlink(link);
            if (symlink(Slave, link) != 0)
                throw new IOException("cannot link " + link);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => unlink(link);
            Console.CancelKeyPress += (s, e) => unlink(link);
            fds = new PollFd[] { new PollFd { fd = master, events = POLLIN } };
        }

        /// <summary>
        /// Waits up to timeoutMs for what the program sent: the count of bytes read, 0 when
        /// nothing came, -1 when no program has the line open. What was sent to a program that
        /// closed the line, and not read, is lost, as on a real line.
        /// </summary>
        public int Receive(byte[] buffer, int offset, int count, int timeoutMs)
        {
            int ready = poll(fds, 1, timeoutMs);
            byte[] got = new byte[count];
            int n = ready > 0 && (fds[0].revents & POLLHUP) == 0 ? (int)read(master, got, (IntPtr)count) : 0;
            if (n > 0)
            {
                closed = false;
                Array.Copy(got, 0, buffer, offset, n);
                return n;
            }
            if (ready <= 0)
                return 0;
            if (!closed)
            {
                int fd = open(Slave, O_RDWR | O_NOCTTY | O_NONBLOCK);
                tcflush(fd, TCIFLUSH);
                close(fd);
                closed = true;
            }
            System.Threading.Thread.Sleep(50);
            return -1;
        }

        /// <summary>Waits for data; 0 when no program has the line open.</summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int n;
            while ((n = Receive(buffer, offset, count, 1000)) == 0) { }
            return Math.Max(n, 0);
        }

        /// <summary>Sends all of it; what a line that no program has open is sent is lost.</summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            GCHandle pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                for (int n = 0; count > 0; offset += n, count -= n)
                    if ((n = (int)write(master, pinned.AddrOfPinnedObject() + offset, (IntPtr)count)) <= 0)
                        return;
            }
            finally
            {
                pinned.Free();
            }
        }

        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override void Flush() { }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
