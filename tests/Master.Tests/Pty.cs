using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Master.Tests
{
    /// <summary>
    /// Test helper: a pseudo-terminal pair standing in for the front panel's serial line. The
    /// program opens SlavePath as its serial port; the test writes the panel's frames to the master
    /// side and collects what the program sends.
    /// </summary>
    internal sealed class Pty : IDisposable
    {
        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buf, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>
        /// O_NOCTTY keeps the opened pty from becoming the test process's controlling terminal.
        /// </summary>
        private const int O_RDWR = 2, O_NOCTTY = 0x100;
        private readonly int m_fd;
        private readonly Thread m_reader;
        private readonly System.Collections.Generic.List<byte> m_received = new System.Collections.Generic.List<byte>();

        public string SlavePath { get; }

        public Pty()
        {
            m_fd = posix_openpt(O_RDWR | O_NOCTTY);
            // grantpt and unlockpt must both run before the program can open SlavePath.
            grantpt(m_fd);
            unlockpt(m_fd);
            SlavePath = Marshal.PtrToStringAnsi(ptsname(m_fd));
            // The reader keeps draining the master side, so the program's writes to the slave do
            // not block once the pty buffer fills.
            m_reader = new Thread(() =>
            {
                byte[] buf = new byte[4096];
                while (true)
                {
                    long n = (long)read(m_fd, buf, (IntPtr)buf.Length);
                    // Stops on end of file or on an error.
                    if (n <= 0) break;
                    lock (m_received) { for (int i = 0; i < n; i++) m_received.Add(buf[i]); }
                }
            });
            // A background thread blocked in read does not keep the test process alive.
            m_reader.IsBackground = true;
            m_reader.Start();
        }

        public void Write(byte[] data)
        {
            write(m_fd, data, (IntPtr)data.Length);
        }

        public byte[] Received
        {
            // Returns a copy taken under the lock, so callers can inspect it while the reader
            // keeps appending.
            get { lock (m_received) { return m_received.ToArray(); } }
        }

        public void Dispose()
        {
            close(m_fd);
        }
    }
}
