/*
 * Tests wallpaper composition: after UpdateFeeds, the recorded desktop wallpaper must be the
 * composed bitmap, sized to the whole virtual screen and with tiling set. The tests check the
 * database records for the shown image, the fetch after an unreadable cache file, how one or two
 * images are chosen for two screens, and composition again after a display change.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class WallpaperTests : ObnolinTest
    {
        [Fact]
        public void SettingTheWallpaperComposesOneBitmapOverAllScreensAndRecordsIt()
        {
            UpdateFeeds();

            string bmp = DesktopWallpaper();
            Assert.Equal(Program.def.currentBmpFile, bmp);
            // The registry must ask for the wallpaper to be tiled.
            Assert.Equal("1", Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop").GetValue("TileWallpaper"));
            using (Bitmap b = new Bitmap(bmp))
            {
                // One bitmap covers the bounds of all screens together.
                Assert.Equal(SystemInformation.VirtualScreen.Size, b.Size);
            }
            int shown = Program.def.backgrounds.firstDisplay.bg_id;
            Assert.Equal(shown, Program.def.activeBG);
            Assert.NotNull(Scalar("select lastseendate from backgrounds where id = " + shown));
            // The last-seen time must fall within the past five minutes.
            Assert.InRange(BackgroundsController.getBackgroundFromBackgroundId(shown).lastSeenDate, DateTime.Now.AddMinutes(-5), DateTime.Now);
            Assert.True(Count("from statistics where uploaded = 0 and background_id = " + shown) > 0);
        }

        [Fact]
        public void AnImageThatCannotBeReadIsFetchedAgain()
        {
            UpdateFeeds();
            Background shown = Program.def.backgrounds.firstDisplay;
            // Overwriting the cached file with text makes it unreadable as an image.
            File.WriteAllText(shown.cachePath, "not an image");
            File.Delete(Program.def.currentBmpFile);

            Assert.True(Program.def.backgrounds.setBackground());
            Assert.True(File.Exists(DesktopWallpaper()));
            // The setup's fetch plus the fetch again make two GETs of the source url.
            Assert.Equal(2, Requests("GET " + shown.sourceURL + " 200").Length);
        }

        [Fact]
        public void EachScreenShowsTheSameImageOrADifferentOne()
        {
            UpdateFeeds();
            Assert.Equal(2, Screen.AllScreens.Length);

            // With the same image on all screens, the second screen also shows 301.
            BackgroundCollection same = new BackgroundCollection(301, true);
            Assert.Equal(301, same.Item(1).bg_id);

            Program.def.sameImageAllScreens = false;
            // With different images, each of the two screens gets its own entry, and the second is
            // not 301.
            BackgroundCollection different = new BackgroundCollection(301, Program.def.sameImageAllScreens);
            Assert.Equal(2, different.Count);
            Assert.NotEqual(301, different.Item(1).bg_id);
        }

        [Fact]
        public void AChangeOfDisplaySettingsComposesTheWallpaperAgain()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            File.Delete(Program.def.currentBmpFile);

            // The display-change handler is called directly. The deleted bitmap must be composed
            // again.
            Call(form, "SystemEvents_DisplaySettingsChanged", null, EventArgs.Empty);

            Assert.True(File.Exists(DesktopWallpaper()));
        }
    }
}
