using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The built program run as a process of its own: Program.Main's single copy (a second start
    /// of the same executable hands over to the first and exits), and closing its main window.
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

        #region X11, for closing the program's window as a window manager does
        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(string strName);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);

        [DllImport("libX11.so.6")]
        private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);

        [DllImport("libX11.so.6")]
        private static extern IntPtr XInternAtom(IntPtr display, string strName, bool onlyIfExists);

        [DllImport("libX11.so.6")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, IntPtr[] xEvent);

        [DllImport("libX11.so.6")]
        private static extern int XFlush(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);

        [DllImport("libX11.so.6")]
        private static extern int XCloseDisplay(IntPtr display);
        #endregion

        /// <summary>
        /// The top-level windows on the display whose title names the program.
        /// </summary>
        private static List<IntPtr> MainWindows(IntPtr display)
        {
            List<IntPtr> lsWindows = new List<IntPtr>();
            IntPtr root, parent, children;
            uint count;
            XQueryTree(display, XDefaultRootWindow(display), out root, out parent, out children, out count);
            for (int i = 0; i < count; i++)
            {
                IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                IntPtr name;
                if (XFetchName(display, window, out name) != 0 && name != IntPtr.Zero)
                {
                    if (Marshal.PtrToStringAnsi(name).Contains("Wellerel DFU Upgrade Programmer"))
                    {
                        lsWindows.Add(window);
                    }
                    XFree(name);
                }
            }
            if (children != IntPtr.Zero)
            {
                XFree(children);
            }
            return lsWindows;
        }

        /// <summary>
        /// A copy of the program of its own in a folder named strName: this test process has
        /// loaded the one beside it.
        /// </summary>
        private static string CopyProgram(string strName)
        {
            string strTests = Path.GetDirectoryName(typeof(SecondStartTests).Assembly.Location);
            string strDir = Path.Combine(Path.GetTempPath(), strName);
            Directory.CreateDirectory(strDir);
            // cp -a keeps libsetupapi/libhid/libkernel32 links to libATBLLIB.so: one library, one
            // keyboard and board, as beside the tests.
            ProcessStartInfo info = new ProcessStartInfo("cp", "-a --remove-destination \"" + strTests + "/.\" \"" + strDir + "\"");
            info.UseShellExecute = false;
            Process.Start(info).WaitForExit();
            File.Copy(Path.Combine(strTests, "Tests.dll.config"), Path.Combine(strDir, "DFUupgradeProgrammer.exe.config"), true);
            return strDir;
        }

        /// <summary>
        /// Whether the copy in strDir has loaded the device library of its folder, which its window
        /// does once shown. Until the fork runs the program, the new process maps what this one
        /// maps, the device library beside the tests included.
        /// </summary>
        private static bool HasLoadedItsDeviceLibrary(Process program, string strDir)
        {
            return File.ReadAllText("/proc/" + program.Id + "/maps").Contains(Path.Combine(strDir, "libATBLLIB.so"));
        }

        [Fact]
        public void SecondStart_ExitsAndLeavesTheFirstRunning()
        {
            string strDir = CopyProgram("DFUupgradeProgrammer-second-start");

            Process first = StartProgram(strDir);
            Process second = null;
            try
            {
                // The first copy is up once its window has loaded the device library.
                Stopwatch sw = Stopwatch.StartNew();
                while (!HasLoadedItsDeviceLibrary(first, strDir) && sw.ElapsedMilliseconds < 20000)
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

        [Fact]
        public void CloseWhileTheKeyboardIsConnected_EndsTheProgram()
        {
            string strDir = CopyProgram("DFUupgradeProgrammer-close");
            IntPtr display = XOpenDisplay(null);
            List<IntPtr> lsBefore = MainWindows(display);
            Process program = StartProgram(strDir);
            try
            {
                // The program's window is the one that was not there before. Once shown, the
                // heartbeat loads the device library and opens the keyboard link, seconds before
                // the switch to DFU mode.
                IntPtr window = IntPtr.Zero;
                Stopwatch sw = Stopwatch.StartNew();
                while ((window == IntPtr.Zero || !HasLoadedItsDeviceLibrary(program, strDir)) && sw.ElapsedMilliseconds < 20000)
                {
                    Thread.Sleep(50);
                    window = MainWindows(display).Find(w => !lsBefore.Contains(w));
                }
                Thread.Sleep(500);

                // What a window manager sends when the window's close button is pressed: a
                // ClientMessage (33) of WM_PROTOCOLS, format 32, asking for WM_DELETE_WINDOW.
                IntPtr[] xEvent = new IntPtr[24];
                xEvent[0] = (IntPtr)33;
                xEvent[3] = display;
                xEvent[4] = window;
                xEvent[5] = XInternAtom(display, "WM_PROTOCOLS", false);
                xEvent[6] = (IntPtr)32;
                xEvent[7] = XInternAtom(display, "WM_DELETE_WINDOW", false);
                XSendEvent(display, window, false, IntPtr.Zero, xEvent);
                XFlush(display);

                Assert.True(program.WaitForExit(10000));
            }
            finally
            {
                if (!program.HasExited)
                {
                    program.Kill();
                }
                XCloseDisplay(display);
            }
        }
    }
}
