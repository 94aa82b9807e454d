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

        /// <summary>
        /// Answers every message box shown until the timer is stopped with the given button, and
        /// adds each box's text to texts.
        /// </summary>
        public static System.Windows.Forms.Timer AnswerMessageBoxes(DialogResult result, System.Collections.Generic.List<string> texts)
        {
            System.Collections.Generic.HashSet<Form> answered = new System.Collections.Generic.HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.GetType().Name == "MessageBoxForm" && answered.Add(f))
                    {
                        texts.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                        f.DialogResult = result;
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Runs act on the next dialog of type T once it is shown (ShowDialog blocks the caller).
        /// </summary>
        public static System.Windows.Forms.Timer WhenShown<T>(Action<T> act) where T : Form
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is T && f.Visible)
                    {
                        timer.Stop();
                        act((T)f);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Answers the next open or save file dialog with strPath, as typed into its file name box.
        /// </summary>
        public static System.Windows.Forms.Timer AnswerFileDialog(string strPath)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Visible && f.AcceptButton is Button)
                    {
                        foreach (Control c in Controls(f))
                        {
                            if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
                            {
                                timer.Stop();
                                c.Text = strPath;
                                ((Button)f.AcceptButton).PerformClick();
                                return;
                            }
                        }
                    }
                }
            };
            timer.Start();
            return timer;
        }

        private static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Raises a private mouse handler (MouseClick, MouseDown) as a left click does.
        /// </summary>
        public static void RaiseMouse(object ob, string strHandler)
        {
            ob.GetType().GetMethod(strHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ob, new object[] { ob, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        /// <summary>
        /// The page FormMain shows now.
        /// </summary>
        public static Form Page(FormMain form)
        {
            return Get<Form>(form, "m_obChildForm");
        }

        /// <summary>
        /// A setting as the configuration file holds it.
        /// </summary>
        public static string Saved(string strKey)
        {
            return System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings[strKey].Value;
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
