using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shared steps of the tests that drive the program's real forms under Xvfb: their private
    /// fields and handlers, the message loop, message boxes, and FormMain's end.
    /// </summary>
    internal static class UiTestHelper
    {
        public static T Get<T>(object ob, string strName)
        {
            return (T)ob.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ob);
        }

        public static void Raise(object ob, string strHandler)
        {
            ob.GetType().GetMethod(strHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ob, new object[] { ob, EventArgs.Empty });
        }

        /// <summary>
        /// Pumps the UI thread until the condition holds or ten seconds pass.
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            Stopwatch stw = Stopwatch.StartNew();
            while (!condition() && stw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Answers the next message box the page shows with the given button.
        /// </summary>
        public static System.Windows.Forms.Timer AnswerMessageBox(DialogResult result)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        timer.Stop();
                        f.DialogResult = result;
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        public static string Info(string strName)
        {
            return CInfoStringName.GetInfoString(strName);
        }

        public static void Pump(System.Func<bool> done, int iTimeout)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < iTimeout)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// FormMain's two loops run until the process ends, and closing the form ends the process:
        /// stop the loops and the keyboard link instead.
        /// </summary>
        public static void Stop(FormMain form)
        {
            foreach (string strName in new[] { "heartbeatThread", "sendCommandThread" })
            {
                ((Thread)typeof(FormMain).GetField(strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form))?.Abort();
            }
            // Lets a reply still on its way reach the window before the link closes.
            Pump(() => false, 200);
            ((HidDevice.Hid)typeof(FormMain).GetField("keyBoard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).CloseDevice();
            form.Dispose();
            SysPara.connectFlag = false;
        }
    }
}
