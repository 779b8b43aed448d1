using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Obnolin.Tests
{
    public class FeedTests : ObnolinTest
    {
        [Fact]
        public void TheFeedUpdateFillsFeedsBackgroundsAndTheFeedsTab()
        {
            MainForm form = new MainForm();
            form.openPreferences();
            UpdateFeeds();

            Assert.Equal(1L, Count("from feeds where name = 'Featured' and priority = 1 and use = 1"));
            Assert.Equal(5L, Count("from backgrounds b join feeds f on b.feed = f.url"));
            Assert.Equal(1L, Count("from backgrounds where id = 202 and flip = 1 and author = 'Cy Diaz' and rating = 4"));
            Assert.Equal(new[] { "Cities (2)", "* Featured (1)", "Nature (2)" },
                Field<CheckedListBox>(form, "categoriesListBox").Items.Cast<object>().Select(o => o.ToString()));
            // the update check runs with it, since updateCheck is on by default
            Assert.Single(Requests("GET http://www.obnolin.example/releases/Obnolin.application 200"));
        }

        [Fact]
        public void OlderRssFeedsAndAtomFeedsAreReadToo()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            File.WriteAllText(Path.Combine(home, "rss.xml"), "<rss version=\"0.92\" xmlns:media=\"http://search.yahoo.com/mrss/\" xmlns:obnolin=\"http://obnolin.com/\"><channel><title>Old</title>"
                + "<item><title>Harbour</title><media:content url=\"http://www.obnolin.example/images/401.jpg\" /><obnolin:id>401</obnolin:id></item></channel></rss>");
            File.WriteAllText(Path.Combine(home, "atom.xml"), "<feed xmlns:obnolin=\"http://obnolin.com/\"><title>New</title>"
                + "<entry><title>Square</title><link rel=\"enclosure\">http://www.obnolin.example/images/402.jpg</link><obnolin:id>402</obnolin:id></entry></feed>");
            Model.exec("insert into feeds (url, name, use, priority) values ('file://" + home + "/rss.xml', 'Old', 1, 0), ('file://" + home + "/atom.xml', 'New', 1, 0)");

            foreach (Feed feed in FeedsController.feedList())
            {
                feed.readFeed();
            }

            Assert.Equal(1L, Count("from backgrounds where id = 401 and sourceurl = 'http://www.obnolin.example/images/401.jpg' and title = 'Harbour'"));
            Assert.Equal(1L, Count("from backgrounds where id = 402 and sourceurl = 'http://www.obnolin.example/images/402.jpg' and title = 'Square'"));
            Assert.Equal(2L, Count("from feeds where backgrounds = 1"));
        }

        [Fact]
        public void WhilePausedTheFeedUpdateCompletesAndLeavesTheWallpaper()
        {
            MainForm form = new MainForm();
            form.openPreferences();
            Program.def.pausedFlag = true;
            UpdateFeeds();

            Assert.Equal(3, Field<CheckedListBox>(form, "categoriesListBox").Items.Count);
            // no wallpaper was shown
            Assert.Equal(0L, Count("from statistics"));
        }

        [Fact]
        public void OfflineTheFeedUpdateIsPostponedByOneMinute()
        {
            Offline();
            FeedsController.updateFeedsInBackground();

            Assert.StartsWith("Unable to connect", Program.def.statusMessage);
            Assert.InRange(Program.def.nextFeedUpdate, DateTime.Now.AddSeconds(50), DateTime.Now.AddMinutes(1));
            Assert.Empty(Requests("GET"));
        }

        [Fact]
        public void WhenTheSiteIsUnreachableNoImagesAreFoundAndTheNextUpdateCanStart()
        {
            // connected, but nothing answers
            System.Net.IWebProxy proxy = System.Net.WebRequest.DefaultWebProxy;
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:1/");
            try
            {
                FeedsController.updateFeedsInBackground();
                WaitFor(() => Program.def.statusMessage == "No images found");
            }
            finally
            {
                System.Net.WebRequest.DefaultWebProxy = proxy;
            }
            UpdateFeeds();
            Assert.Equal(3L, Count("from feeds"));
        }
    }
}
