/*
 * Tests the update check and feedback sending. CheckForUpdates writes updateurl.txt beside the
 * executable, clicks Check Now, expects the given dialog to be answered, and deletes the file in a
 * finally block so later tests start without it. The feedback tests check which posts reach the
 * feedback address, with and without settings.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class UpdateAndFeedbackTests : ObnolinTest
    {
        static readonly string updateUrlFile = Path.Combine(Application.StartupPath, "updateurl.txt");

        void CheckForUpdates(string updateUrl, string title, string button)
        {
            MainForm form = new MainForm();
            File.WriteAllText(updateUrlFile, updateUrl);
            try
            {
                Func<bool> answered = Answer(title, button);
                Click(Field<Glass.GlassButton>(form, "checkNowButton"));
                Assert.True(answered());
            }
            finally
            {
                File.Delete(updateUrlFile);
            }
        }

        [Fact]
        public void TheSameVersionIsTheMostRecent()
        {
            // Empty file content leaves the default release location, whose manifest must be
            // fetched exactly once.
            CheckForUpdates("", "Version", "OK");
            Assert.Single(Requests("GET http://www.obnolin.example/releases/Obnolin.application 200"));
        }

        [Fact]
        public void ANewerReleaseNamedInUpdateUrlIsOffered()
        {
            CheckForUpdates("http://www.obnolin.example/releases/next/", "Upgrade Available from http://www.obnolin.example/releases/next/", "No");
            // Declining the upgrade leaves the downloaded version at all zeros.
            Assert.Equal("0.0.0.0", Program.def.downloadedVersion);
        }

        [Fact]
        public void AFailedCheckSaysSo()
        {
            // A url with no reachable host must end in the failure dialog, not an exception.
            CheckForUpdates("no host here/", "Online Update Failed", "OK");
        }

        [Fact]
        public void FeedbackIsSentWithTheLogAndABadAddressSendsNothing()
        {
            DTSettings.log("a line of the log");
            FeedbackForm feedback = FeedbackForm.GetInstance(new InvalidOperationException("it broke"));
            TextBox email = Field<TextBox>(feedback, "emailTextBox");
            Button send = Field<Button>(feedback, "sendButton");

            // An invalid address must still show the dialog but send no request.
            email.Text = "not an address";
            Func<bool> answered = Answer("Send Feedback", "OK");
            Click(send);
            Assert.True(answered());
            Assert.Empty(Requests("/feedback"));

            email.Text = "ann@example.com";
            answered = Answer("Send Feedback", "OK");
            Click(send);
            Assert.True(answered());
            string[] sent = Requests("POST http://www.obnolin.example/feedback 200");
            Assert.Single(sent);
            // Fields are form-encoded: @ becomes %40 and spaces become +, and the message starts
            // with the exception's type and text.
            Assert.Contains("to=pcsupport%40obnolin.example&from=ann%40example.com&name=anonymous&message=System.InvalidOperationException%3a+it+broke", sent[0]);
            // The log written at the start of the test travels with the feedback.
            Assert.Contains("a+line+of+the+log", sent[0]);
        }

        [Fact]
        public void TheCrashReportIsSentWithoutSettings()
        {
            // start-up failed before Program.Main made the settings
            Program.def = null;
            FeedbackForm feedback = FeedbackForm.GetInstance(new IOException("it broke"));
            Field<TextBox>(feedback, "emailTextBox").Text = "ann@example.com";

            // Send's own work; its message box would run the timers of the tests' other forms
            Assert.True((bool)typeof(FeedbackForm).GetMethod("send", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(feedback, null));
            string[] sent = Requests("POST http://www.obnolin.example/feedback 200");
            Assert.Single(sent);
            Assert.Contains("to=pcsupport%40obnolin.example&from=ann%40example.com&name=anonymous", sent[0]);
        }
    }
}
