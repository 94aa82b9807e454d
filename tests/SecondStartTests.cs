using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Program.Main's single copy: a second start of the same executable hands over to the first
    /// and exits.
    /// </summary>
    public class SecondStartTests
    {
        private static Process StartProgram(string strDir)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "DFUupgradeProgrammer.exe");
            info.WorkingDirectory = strDir;
            info.UseShellExecute = false;
            return Process.Start(info);
        }

        [Fact]
        public void SecondStart_ExitsAndLeavesTheFirstRunning()
        {
            // A copy of the program of its own: this test process has loaded the one beside it.
            string strTests = Path.GetDirectoryName(typeof(SecondStartTests).Assembly.Location);
            string strDir = Path.Combine(Path.GetTempPath(), "DFUupgradeProgrammer-second-start");
            Directory.CreateDirectory(strDir);
            foreach (string strFile in Directory.GetFiles(strTests))
            {
                File.Copy(strFile, Path.Combine(strDir, Path.GetFileName(strFile)), true);
            }
            File.Copy(Path.Combine(strTests, "Tests.dll.config"), Path.Combine(strDir, "DFUupgradeProgrammer.exe.config"), true);

            Process first = StartProgram(strDir);
            Process second = null;
            try
            {
                // The first copy is up once its window has loaded the device library.
                Stopwatch sw = Stopwatch.StartNew();
                while (!File.ReadAllText("/proc/" + first.Id + "/maps").Contains("libATBLLIB.so") && sw.ElapsedMilliseconds < 20000)
                {
                    Thread.Sleep(50);
                }
                second = StartProgram(strDir);
                Assert.True(second.WaitForExit(20000));
                Assert.Equal(0, second.ExitCode);
                Assert.False(first.HasExited);
            }
            finally
            {
                foreach (Process p in new[] { first, second })
                {
                    if (p != null && !p.HasExited)
                    {
                        p.Kill();
                    }
                }
            }
        }
    }
}
