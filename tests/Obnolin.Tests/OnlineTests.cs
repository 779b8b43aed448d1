/*
 * Tests the tray menu's network features by calling MainForm's private handlers and then checking
 * the database, the recorded requests and the tray state. Rating is checked both online and
 * offline. Refresh is checked by what gets downloaded again. The tooltip and right-click menu are
 * checked by their text. Statistics are posted over a failing proxy first, then with the network
 * back. A tweet is checked after a change of wallpaper. Most tests first call UpdateFeeds, which
 * also sets a first wallpaper, so later download counts include that first fetch.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class OnlineTests : ObnolinTest
    {
        [Fact]
        public void ARatingIsKeptAndSentAndOfflineItIsKeptBack()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            Background shown = Program.def.backgrounds.firstDisplay;
            // as the preferences' Save leaves it: no serial entered
            Program.def.serial = "";

            Call(form, "threeRatingToolStripMenuItem_Click", ImageItem(shown), EventArgs.Empty);
            // 36 characters is the length of a GUID in its hyphenated text form.
            Assert.Equal(36, Program.def.uuid.Length);
            Assert.Equal(3L, Scalar("select myrating from backgrounds where id = " + shown.bg_id));
            // One GET must carry the background id, the new issuer id and rating 3, and it must be
            // answered with 200.
            Assert.Single(Requests("GET http://obnolin.com/api/rate?id=" + shown.bg_id + "&issuer=" + Program.def.uuid + "&rating=3 200"));

            // Offline, the five-star click must change nothing: the stored rating stays 3, no
            // request carries rating=5, and the balloon asks the user to rate again.
            Offline();
            Call(form, "fiveRatingToolStripMenuItem_Click", ImageItem(shown), EventArgs.Empty);
            Assert.Equal(3L, Scalar("select myrating from backgrounds where id = " + shown.bg_id));
            Assert.Empty(Requests("rating=5"));
            Assert.StartsWith("Please submit your rating again", MainForm.taskbarIcon.BalloonTipText);
        }

        [Fact]
        public void RefreshDownloadsTheImageAgainAndReappliesIt()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            Background shown = Program.def.backgrounds.firstDisplay;
            // Deleting the composed bitmap means the later File.Exists check can only pass if
            // refresh composed it again.
            File.Delete(Program.def.currentBmpFile);

            Call(form, "refreshToolStripMenuItem_Click", ImageItem(shown), EventArgs.Empty);

            // The setup's first fetch plus the refresh make two downloads of the same image.
            Assert.Equal(2, Requests("/images/" + shown.bg_id + ".jpg 200").Length);
            Assert.True(File.Exists(shown.cachePath));
            Assert.True(File.Exists(DesktopWallpaper()));
        }

        [Fact]
        public void TheTooltipNamesTheImageOfEachScreen()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            // The collection starts at id 301 with different images per screen, so the tooltip has
            // to join two descriptions with a slash.
            Program.def.backgrounds = new BackgroundCollection(301, false);

            Call(form, "notifyIcon_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));

            Assert.Equal("Night Lights by Di Wu/" + Program.def.backgrounds.Item(1).menuDescription, Field<NotifyIcon>(form, "notifyIcon").Text);
        }

        [Fact]
        public void TheRightClickMenuOffersTheCurrentImage()
        {
            UpdateFeeds();
            MainForm form = new MainForm();
            ContextMenuStrip menu = Field<ContextMenuStrip>(form, "iconContextMenu");

            TrayClick(form, MouseButtons.Right);

            Assert.Equal(Program.def.backgrounds.firstDisplay.menuDescription, menu.Items[0].Text);
            // The screens' images fill indexes 0 to Count - 1, so "Next Background" is expected
            // right after them.
            Assert.Equal("Next Background", menu.Items[Program.def.backgrounds.Count].Text);
        }

        [Fact]
        public void StatisticsArePostedInBatchesAndMarkedOnlyAfterA200()
        {
            // Forty-five unsent rows with background ids 0 to 44, each lasting 7.
            for (int i = 0; i < 45; i++)
            {
                Model.exec("insert into statistics (background_id, url, display_date, duration) values (" + i + ", 'u', '2009-06-01', 7)");
            }
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // Nothing listens on port 1, so every post fails, and no row may be marked uploaded.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1/");
            try
            {
                Model.submitStatistics();
            }
            finally
            {
                // The real proxy is put back even if the submission throws, so later tests reach
                // the network.
                WebRequest.DefaultWebProxy = proxy;
            }
            Assert.Equal(0L, Count("from statistics where uploaded = 1"));

            Model.submitStatistics();

            // With the network back, the test expects two posts of twenty rows each: 40 of the 45
            // rows are marked uploaded and 5 stay unsent.
            string[] posts = Requests("POST http://www.wallpaper-service.example/api/track 200");
            Assert.Equal(2, posts.Length);
            // The first batch ends with twenty pairs, keys 0 through 19, each with the value 7.
            Assert.EndsWith(" 0=7&1=7&2=7&3=7&4=7&5=7&6=7&7=7&8=7&9=7&10=7&11=7&12=7&13=7&14=7&15=7&16=7&17=7&18=7&19=7", posts[0]);
            Assert.Equal(40L, Count("from statistics where uploaded = 1"));
        }

        [Fact]
        public void ANewWallpaperIsTweetedWhenTwitterIsSetUp()
        {
            UpdateFeeds();
            // twf switches tweeting on; twu and twp are the name and password it uses.
            Program.def.twf = true;
            Program.def.twu = "ann";
            Program.def.twp = "secret";

            Background shown = BackgroundsController.setNextBackground(Direction.Next);
            Program.def.backgrounds.setBackground();

            string[] tweets = Requests("POST http://twitter.com/statuses/update.xml 200");
            Assert.Single(tweets);
            // The status text is compared in URL-encoded form, as it appears in the posted body.
            Assert.Contains(System.Web.HttpUtility.UrlEncode("Now using '" + shown.menuDescription + "' from Obnolin"), tweets[0]);
        }
    }
}
