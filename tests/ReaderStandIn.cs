using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Handlerusbgetter.Tests
{
    /// <summary>
    /// Runs stubs/reader.py on its own link path with the given records, and stops it again.
    /// </summary>
    sealed class ReaderStandIn : IDisposable
    {
        public static readonly string[] Devices = { "0016A4000001", "0016A4000002" };
        static int count;

        public readonly string Port = "/dev/ttyUSBtest" + Process.GetCurrentProcess().Id + "_" + Interlocked.Increment(ref count);
        readonly string records = Path.GetTempFileName();
        readonly Process process;

        public ReaderStandIn(params string[] records)
        {
            File.WriteAllLines(this.records, records);
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "reader.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            process = Process.Start(new ProcessStartInfo("python3", string.Format("{0} --link {1} --device {2} --device {3} {4}",
                Path.Combine(dir, "stubs", "reader.py"), Port, Devices[0], Devices[1], this.records)) { UseShellExecute = false });
            for (int i = 0; i < 100 && !File.Exists(Port); i++)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
            File.Delete(Port);
            File.Delete(records);
        }
    }
}
