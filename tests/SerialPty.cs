using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Gives a serial job a port that SerialPort.GetPortNames() lists: socat makes a pseudo-terminal
    /// whose other end is the given socat address (the device stand-in's TCP port, or a second,
    /// silent pty). The job runs on a thread of its own that first moves into a private mount
    /// namespace (what `unshare -m` does; needs root) where the pty is bound over /dev/ttyS0 and a
    /// tmpfs /sys/class/tty lists ttyS0, so nothing outside the test run changes.
    /// </summary>
    internal static class SerialPty
    {
        [DllImport("libc", SetLastError = true)] private static extern int unshare(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int mount(string source, string target, string type, ulong flags, string data);
        private const int CLONE_NEWNS = 0x20000;
        private const ulong MS_BIND = 0x1000, MS_REC = 0x4000, MS_PRIVATE = 0x40000;
        private const string Port = "/dev/ttyS0";

        public static void Run(string otherEnd, Action<string> job)
        {
            string dir = Directory.CreateTempSubdirectory().FullName, pty = Path.Combine(dir, "pty");
            using Process socat = Process.Start("socat", $"PTY,raw,echo=0,link={pty} {otherEnd}");
            try
            {
                for (int i = 0; i < 100 && !File.Exists(pty); i++) Thread.Sleep(50);
                Exception error = null;
                var thread = new Thread(() =>
                {
                    try
                    {
                        Check(unshare(CLONE_NEWNS));
                        Check(mount(null, "/", null, MS_REC | MS_PRIVATE, null));
                        Check(mount("tmpfs", "/sys/class/tty", "tmpfs", 0, null));
                        Directory.CreateDirectory("/sys/class/tty/ttyS0/device/of_node");
                        Check(mount(pty, Port, null, MS_BIND, null));
                        job(Port);
                    }
                    catch (Exception e) { error = e; }
                });
                thread.Start();
                thread.Join();
                if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            }
            finally
            {
                if (!socat.HasExited) socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        private static void Check(int result)
        {
            if (result != 0) throw new InvalidOperationException($"mount namespace set-up failed, errno {Marshal.GetLastWin32Error()} (the serial tests run as root)");
        }
    }
}
