using System;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class NavigationTests : ObnolinTest
    {
        MainForm form;

        void Menu(string item)
        {
            Call(form, item + "ToolStripMenuItem_Click", Field<ToolStripMenuItem>(form, item + "ToolStripMenuItem"), EventArgs.Empty);
        }

        [Fact]
        public void NextAndPreviousFollowTheHistoryLinks()
        {
            UpdateFeeds();
            form = new MainForm();
            int first = Program.def.activeBG;

            Menu("nextBackground");
            int second = Program.def.activeBG;
            Assert.NotEqual(first, second);
            Assert.Equal((long)second, Scalar("select next_id from backgrounds where id = " + first));
            Assert.EndsWith(second + ".bmp", DesktopWallpaper());

            Menu("previousBackground");
            Assert.Equal(first, Program.def.activeBG);
            Menu("nextBackground");
            Assert.Equal(second, Program.def.activeBG);
        }

        [Fact]
        public void WithNoImageAtAllNextSaysSo()
        {
            // a later start whose active image is no longer in the database
            Program.def.firstRun = false;
            Program.def.activeBG = 999;
            form = new MainForm();
            Menu("nextBackground");
            Assert.Equal("You are not connected to the internet and have no local backgrounds to display", MainForm.taskbarIcon.BalloonTipText);
        }

        [Fact]
        public void TheTimerChangesTheWallpaperWhenDueAndNotWhilePaused()
        {
            UpdateFeeds();
            form = new MainForm();
            int first = Program.def.activeBG;
            Program.def.autochangeFlag = true;
            Program.def.nextBackgroundUpdate = DateTime.Now.AddSeconds(-1);

            Field<ToolStripMenuItem>(form, "pauseToolStripMenuItem").Checked = true;
            Menu("pause");
            Assert.True(new DTSettings().pausedFlag);
            Call(form, "backgroundTimer_Tick", form.backgroundTimer, EventArgs.Empty);
            Assert.Equal(first, Program.def.activeBG);

            Field<ToolStripMenuItem>(form, "pauseToolStripMenuItem").Checked = false;
            Menu("pause");
            Call(form, "backgroundTimer_Tick", form.backgroundTimer, EventArgs.Empty);
            Assert.NotEqual(first, Program.def.activeBG);
            // the next change is due after the default 20 minutes
            Assert.InRange(Program.def.nextBackgroundUpdate, DateTime.Now.AddSeconds(1190), DateTime.Now.AddSeconds(1200));
        }

        [Fact]
        public void TheNumbersMaximumFollowsTheUnit()
        {
            form = new MainForm();
            form.openPreferences();
            Field<CheckBox>(form, "autoChangeCheckbox").Checked = true;
            ComboBox unit = Field<ComboBox>(form, "timerTypeCombo");
            NumericUpDown number = Field<NumericUpDown>(form, "timeValueSelector");
            number.Value = 30;

            unit.SelectedIndex = (int)Intervals.weeks;
            Assert.Equal(52, number.Maximum);
            Assert.Equal(30, number.Value);
            unit.SelectedIndex = (int)Intervals.hours;
            Assert.Equal(24, number.Maximum);
            Assert.Equal(24, number.Value);
            unit.SelectedIndex = (int)Intervals.seconds;
            Assert.Equal(60, number.Maximum);
        }

        [Fact]
        public void RejectingAnImageRelinksTheHistoryAndMovesOn()
        {
            UpdateFeeds();
            form = new MainForm();
            int first = Program.def.activeBG;
            Menu("nextBackground");
            int second = Program.def.activeBG;
            Menu("nextBackground");
            int third = Program.def.activeBG;
            Menu("previousBackground");

            Func<bool> answered = Answer("Reject Background", "No");
            Call(form, "rejectToolStripMenuItem_Click", ImageItem(Program.def.backgrounds.firstDisplay), EventArgs.Empty);
            WaitFor(answered);
            Assert.Equal(second, Program.def.activeBG);

            answered = Answer("Reject Background", "Yes");
            Call(form, "rejectToolStripMenuItem_Click", ImageItem(Program.def.backgrounds.firstDisplay), EventArgs.Empty);
            WaitFor(answered);
            Assert.Equal(20L, Scalar("select myrating from backgrounds where id = " + second));
            Assert.Equal((long)third, Scalar("select next_id from backgrounds where id = " + first));
            Assert.Equal(first, Program.def.activeBG);
        }

        [Fact]
        public void RejectingAnImageWithoutHistoryMovesOnAndNeverShowsItAgain()
        {
            UpdateFeeds();
            form = new MainForm();
            int rejected = Program.def.activeBG;

            Func<bool> answered = Answer("Reject Background", "Yes");
            Call(form, "rejectToolStripMenuItem_Click", ImageItem(Program.def.backgrounds.firstDisplay), EventArgs.Empty);
            WaitFor(answered);
            Assert.NotEqual(rejected, Program.def.activeBG);
            Assert.NotEqual(0, Program.def.activeBG);

            for (int i = 0; i < 6; i++)
            {
                Menu("nextBackground");
                Assert.NotEqual(rejected, Program.def.activeBG);
            }
        }
    }
}
