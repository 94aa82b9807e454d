/*
 * Starts the program as a single instance: if another process runs the same executable, that
 * process's window is shown and brought to the front, and this copy ends. Otherwise it sets visual
 * styles, records the executable's folder in SysPara.SystemFilePath, loads the configuration and
 * runs the main form. If the load fails, the error is shown and the process exits with code 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// 应用程序的主入口点。
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Show-window command value passed to ShowWindowAsync to restore the other instance's
        /// window.
        /// </summary>
        private const int WS_SHOWNORMAL = 1;

        [STAThread]
        static void Main()
        {
            Process instance = RunningInstance();
            if (instance == null)
            {
                Application.EnableVisualStyles();
                // Both calls must come before any window is created in the process.
                Application.SetCompatibleTextRenderingDefault(false);

                // 加载配置信息
                SysPara.SystemFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName);

                string errMsg = string.Empty;
                if (SysPara.LoadSystemConfigFile(ref errMsg) == false)
                {
                    MessageBox.Show(string.Format("Failed to read configuration file:\"{0}\"!{1}", "DFUupgradeProgrammer.exe.Config", errMsg));
                    System.Environment.Exit(0);     // Program exits
                }

                Application.Run(new FormMain());
            }
            else
            {
                HandleRunningInstance(instance);
            }
        }

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);      
        
        /// <summary>
        /// 查询是否已开启程序
        /// </summary>
        /// <returns>已开启：返回已存在的进程；
        ///          未开启：返回 null。
        /// </returns>
        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            // Candidates are processes sharing this process's name; the loop below then compares
            // file paths and skips this process.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            // Under Mono every copy runs as the runtime's process (its main module), and the
            // program's own file is mapped into the copies that run it.
            bool bMono = Type.GetType("Mono.Runtime") != null;
            if (bMono)
            {
                processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(current.MainModule.FileName));
            }

            //遍历与当前进程名称相同的进程列表 
            foreach (Process process in processes)
            {
                //如果实例已经存在则忽略当前进程 
                if (process.Id != current.Id)
                {
                    //保证要打开的进程同已经存在的进程来自同一文件路径
                    if (process.MainModule.FileName == current.MainModule.FileName &&
                        (!bMono || File.ReadAllText("/proc/" + process.Id + "/maps").Contains(Assembly.GetExecutingAssembly().Location)))
                    {
                        //返回已经存在的进程
                        return process;
                    }
                }
            }
            // No other process matched, which includes a list holding only this process.
            return null;
        }

        /// <summary>
        /// 设置激活窗口
        /// </summary>
        /// <param name="instance"></param>
        public static void HandleRunningInstance(Process instance)
        {
            // Uses the other process's main window handle; nothing waits for the window to
            // actually appear.
            ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);//显示
            SetForegroundWindow(instance.MainWindowHandle);//当到最前端
        }
    }
}
