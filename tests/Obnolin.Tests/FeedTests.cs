using System;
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
