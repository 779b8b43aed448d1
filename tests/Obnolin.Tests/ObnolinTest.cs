using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obnolin.Tests
{
    // Each test starts from default settings, an empty database and cache, online through the
    // stand-in server (tests/run.sh starts it and names it in http_proxy).
    public abstract class ObnolinTest
    {
        protected static readonly string Proxy = Environment.GetEnvironmentVariable("http_proxy");
        static readonly string serverLog = Environment.GetEnvironmentVariable("OBNOLIN_SERVER_LOG");
        readonly long serverLogStart;

        // The program's log, as Program.Main writes it.
        protected static void OpenLog()
        {
            System.Diagnostics.Trace.AutoFlush = true;
            System.Diagnostics.Trace.Listeners.Clear();
            System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(DTSettings.logFile));
        }

        static ObnolinTest()
        {
            OpenLog();
            // Tests run on several threads; the workers' events are not handed to one of them.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        protected ObnolinTest()
        {
            Environment.SetEnvironmentVariable("http_proxy", Proxy);
            foreach (string settings in Directory.GetFiles(Environment.GetEnvironmentVariable("HOME"), "user.config", SearchOption.AllDirectories))
            {
                File.Delete(settings);
            }
            Program.def = new DTSettings();
            // no feed update falls due while a test runs
            Program.def.nextFeedUpdate = DateTime.Now.AddHours(1);
            foreach (string table in new[] { "feeds", "backgrounds", "statistics", "selections" })
            {
                Model.exec("delete from " + table);
            }
            foreach (string file in Directory.GetFiles(Program.def.imageCacheFolder))
            {
                File.Delete(file);
            }
            serverLogStart = new FileInfo(serverLog).Length;
        }

        // The requests the stand-in server answered since the test began.
        protected string[] Requests(string containing)
        {
            using (FileStream log = new FileStream(serverLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                log.Seek(serverLogStart, SeekOrigin.Begin);
                return new StreamReader(log).ReadToEnd().Split('\n').Where(l => l.Contains(containing)).ToArray();
            }
        }

        protected static void Offline()
        {
            Environment.SetEnvironmentVariable("http_proxy", null);
        }

        // The feed update as the program runs it, waited for.
        protected static void UpdateFeeds()
        {
            FeedsController.updateFeedsInBackground();
            FieldInfo worker = typeof(FeedsController).GetField("staticBackgroundThread", BindingFlags.NonPublic | BindingFlags.Static);
            WaitFor(() => worker.GetValue(null) == null);
            Assert.StartsWith("Feed update completed", Program.def.statusMessage);
        }

        protected static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            // what the workers handed to this thread before they finished
            Application.DoEvents();
            Assert.True(condition());
        }

        protected static object Scalar(string sql)
        {
            SQLiteCommand command = Model.connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteScalar();
        }

        protected static long Count(string sql)
        {
            return (long)Scalar("select count(*) " + sql);
        }

        // What the stand-in for user32 recorded as the desktop's wallpaper.
        protected static string DesktopWallpaper()
        {
            return File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "desktop-wallpaper.txt")).Trim();
        }

        protected static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        protected static void Call(object o, string name, params object[] args)
        {
            try
            {
                o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        // Raises a control's Click as a click of the user's does.
        protected static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        // A click on the tray icon, raised as Mono raises it: Click with plain EventArgs, then
        // MouseClick.
        protected static void TrayClick(MainForm form, MouseButtons button)
        {
            NotifyIcon icon = Field<NotifyIcon>(form, "notifyIcon");
            typeof(NotifyIcon).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { EventArgs.Empty });
            typeof(NotifyIcon).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(icon, new object[] { new MouseEventArgs(button, 1, 0, 0, 0) });
        }

        // A tray menu entry for an image, as MainForm.notifyIcon_Click builds them.
        internal static ToolStripMenuItem ImageItem(Background b)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Tag = b;
            return item;
        }

        // Answers the next message box whose title starts with title by clicking button, as a
        // user would; the returned function tells whether it was answered.
        protected static Func<bool> Answer(string title, string button)
        {
            bool answered = false;
            Thread answerer = new Thread(() =>
            {
                for (int i = 0; i < 300 && !answered; i++)
                {
                    Thread.Sleep(100);
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        Button b = form.Controls.OfType<Button>().FirstOrDefault(c => c.Text == button);
                        if (form.Text.StartsWith(title) && b != null)
                        {
                            form.BeginInvoke((MethodInvoker)b.PerformClick);
                            answered = true;
                        }
                    }
                }
            });
            answerer.IsBackground = true;
            answerer.Start();
            return () => answered;
        }
    }
}
