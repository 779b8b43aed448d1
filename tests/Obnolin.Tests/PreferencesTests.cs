/*
 * Drives the preferences window through its own controls and buttons. Each test then checks what
 * was saved to DTSettings, the feeds and backgrounds tables, or the active background. Save,
 * Cancel and Quit are covered, with the Answer helper pressing a button on the "form has changed"
 * prompt and the test then checking that the prompt appeared. Category filtering and Randomize are
 * checked by stepping through backgrounds after saving.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class PreferencesTests : ObnolinTest
    {
        [Fact]
        public void SaveKeepsTheSettingsAndReappliesTheWallpaper()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            // A left click on the tray icon is what shows the preferences form.
            TrayClick(form, MouseButtons.Left);
            Assert.True(form.Visible);
            Field<CheckBox>(form, "startAtLoginCheckbox").Checked = true;
            Field<CheckBox>(form, "autoChangeCheckbox").Checked = true;
            Field<NumericUpDown>(form, "timeValueSelector").Value = 5;
            // The combo's item order follows the Intervals enum, so the enum value is used as the
            // index.
            Field<ComboBox>(form, "timerTypeCombo").SelectedIndex = (int)Intervals.hours;
            Field<CheckBox>(form, "checkForUpdatesCheckbox").Checked = false;
            // Removing the bitmap lets the final assertion prove that Save applied the wallpaper
            // again.
            System.IO.File.Delete(Program.def.currentBmpFile);

            Click(Field<Glass.GlassButton>(form, "okayButton"));

            Assert.False(form.Visible);
            // A fresh DTSettings must read back the values Save stored.
            DTSettings saved = new DTSettings();
            Assert.True(saved.startAtLogin && saved.autochangeFlag && !saved.updateCheck);
            // Five hours: 5 × 3600 = 18000 seconds.
            Assert.Equal(5 * 3600, saved.changeInterval);
            // The lower bound of 4.9 hours leaves room for the time spent between Save and this
            // check.
            Assert.InRange(Program.def.nextBackgroundUpdate, DateTime.Now.AddHours(4.9), DateTime.Now.AddHours(5));
            Assert.True(System.IO.File.Exists(DesktopWallpaper()));
        }

        [Fact]
        public void CancelAsksToSaveAndNoDiscardsTheChange()
        {
            MainForm form = new MainForm();
            form.openPreferences();
            Field<CheckBox>(form, "checkForUpdatesCheckbox").Checked = false;

            // Answer takes the prompt's text and the button to press, and the returned check is
            // asserted after the click.
            Func<bool> answered = Answer("The form has changed", "No");
            Click(Field<Glass.GlassButton>(form, "cancelButton"));

            Assert.True(answered());
            // Answering No discards the edit: the setting stays on and the checkbox is reset to
            // match it.
            Assert.True(Program.def.updateCheck);
            Assert.True(Field<CheckBox>(form, "checkForUpdatesCheckbox").Checked);
        }

        [Fact]
        public void QuitAsksToSaveAndCancelKeepsTheProgram()
        {
            MainForm form = new MainForm();
            form.openPreferences();
            Field<CheckBox>(form, "autoChangeCheckbox").Checked = true;

            Func<bool> answered = Answer("The form has changed", "Cancel");
            Click(Field<Glass.GlassButton>(form, "exitButton"));

            // With Cancel, the quit is abandoned: the window and the tray icon both stay visible.
            Assert.True(answered());
            Assert.True(form.Visible);
            Assert.True(Field<NotifyIcon>(form, "notifyIcon").Visible);
        }

        [Fact]
        public void OnlyCheckedCategoriesAreShownAndSaveRandomizes()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            ToolStripMenuItem item = Field<ToolStripMenuItem>(form, "nextBackgroundToolStripMenuItem");
            // Stepping forward and back again finds the feed of the next background and leaves the
            // current one in place.
            Call(form, "nextBackgroundToolStripMenuItem_Click", item, EventArgs.Empty);
            string hiddenFeed = (string)Scalar("select feed from backgrounds where id = " + Program.def.activeBG);
            Call(form, "previousBackgroundToolStripMenuItem_Click", item, EventArgs.Empty);
            form.openPreferences();
            CheckedListBox categories = Field<CheckedListBox>(form, "categoriesListBox");
            for (int i = 0; i < categories.Items.Count; i++)
            {
                // Every category is checked except the one whose url is the feed just found.
                categories.SetItemChecked(i, ((Feed)categories.Items[i]).url != hiddenFeed);
            }

            Click(Field<Glass.GlassButton>(form, "okayButton"));

            // Exactly one feed may be stored as unused.
            Assert.Equal(1L, Count("from feeds where use = 0"));
            // Four steps forward must never land on an image from the unchecked feed.
            for (int i = 0; i < 4; i++)
            {
                BackgroundsController.setNextBackground(Direction.Next);
                Assert.NotEqual(hiddenFeed, Scalar("select feed from backgrounds where id = " + Program.def.activeBG));
            }
        }

        [Fact]
        public void RandomizeClearsTheSequenceAndSetsANewWallpaper()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            int first = Program.def.activeBG;
            // Every row except 302 is pointed at 302, so a leftover sequence would be easy to
            // spot.
            Model.exec("update backgrounds set next_id = 302 where id <> 302");

            Click(Field<Glass.GlassButton>(form, "randomizeButton"));

            Assert.NotEqual(first, Program.def.activeBG);
            // After Randomize, no row other than the former current one may keep a next_id.
            Assert.Equal(0L, Count("from backgrounds where next_id <> 0 and id <> " + first));
        }
    }
}
