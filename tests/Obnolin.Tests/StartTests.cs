/*
 * Tests start-up: the whole program runs as a mono child process in its own home directory, and
 * the single-copy check and the artist link are run in-process. The first test polls for files the
 * program writes, then reads its log, database and user.config. It finds the preferences window
 * with xdotool and clicks Quit Program, and the process must exit with code 0. A finally block
 * kills the process if it is still running after a failed assertion.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class StartTests : ObnolinTest
    {
        static string Run(string command, string arguments)
        {
            // Run starts the command without a shell and reads all of standard output before
            // WaitForExit, so a full pipe cannot stall the child.
            ProcessStartInfo info = new ProcessStartInfo(command, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process p = Process.Start(info);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        [Fact]
        public void TheProgramStartsUpdatesOpensThePreferencesOnTheFirstRunAndQuits()
        {
            // A separate HOME gives the child an empty data directory, so this is its first run.
            string home = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "start");
            string data = Path.Combine(home, ".local/share/Obnolin/Obnolin");
            ProcessStartInfo info = new ProcessStartInfo("mono", typeof(Program).Assembly.Location);
            info.UseShellExecute = false;
            info.EnvironmentVariables["HOME"] = home;
            Directory.CreateDirectory(home);
            Process obnolin = Process.Start(info);
            try
            {
                string wallpaper = Path.Combine(home, "desktop-wallpaper.txt");
                WaitFor(() => File.Exists(wallpaper) && File.ReadAllText(wallpaper).Contains(".bmp"));
                string log = File.ReadAllText(Path.Combine(data, "Obnolin.log"));
                Assert.Contains("Program Start", log);
                Assert.Contains("OS Name: ", log);
                // Splitting on the heading yields one more piece than there are headings; two
                // headings match the two screens the tests expect.
                Assert.Equal(2, log.Split(new[] { "Display Information" }, StringSplitOptions.None).Length - 1);
                Assert.DoesNotContain("Exception", log);
                Assert.DoesNotContain("Could not open the preferences pane", log);
                Assert.True(File.Exists(Path.Combine(data, "dt.s3db")));
                // the settings, upgraded to this version (the program may still be writing them)
                WaitFor(() => File.ReadAllText(Directory.GetFiles(home, "user.config", SearchOption.AllDirectories).Single()).Contains("<value>1.0.0.0</value>"));

                // the preferences window is open; its Quit Program button ends the program
                string window = Run("xdotool", "search --name \"^Obnolin Settings$\"");
                Assert.NotEmpty(window);
                // Clicks the first matching window at 57,444 inside it, where the Quit Program
                // button sits.
                Run("xdotool", "mousemove --window " + window.Split('\n')[0] + " 57 444 click 1");
                Assert.True(obnolin.WaitForExit(20000));
                Assert.Equal(0, obnolin.ExitCode);
            }
            finally
            {
                if (!obnolin.HasExited)
                {
                    obnolin.Kill();
                }
            }
        }

        [Fact]
        public void ASecondCopyExitsAtOnce()
        {
            DTSettings.log("the first copy's log");
            // Holding a mutex of this name makes Main behave as the second copy; it runs on its
            // own thread and must return within ten seconds.
            using (Mutex first = new Mutex(true, "Obnolin.exe"))
            {
                Thread second = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
                second.Start();
                Assert.True(second.Join(10000));
            }
            // The log is opened with ReadWrite sharing because it may still be open for writing.
            // The first copy's line must still be there, so the second copy did not truncate it.
            using (FileStream log = new FileStream(DTSettings.logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Assert.Contains("the first copy's log", new StreamReader(log).ReadToEnd());
            }
            // Program.Main's first line sets this; the tests' forms belong to several threads
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        [Fact]
        public void VisitingTheArtistOpensTheRedirectOrSaysWhyNot()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            Call(form, "titleToolStripMenuItem_Click", ImageItem(Program.def.backgrounds.firstDisplay), EventArgs.Empty);
            // Mono 6.8 cannot open a web page: its error is shown in the tray's balloon
            Form balloon = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "BalloonWindow");
            Assert.Equal("Could not open url http://www.obnolin.example/images/101.jpg", Field<string>(balloon, "title"));
        }
    }
}
