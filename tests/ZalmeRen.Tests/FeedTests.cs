/*
 * Opens the feed page from the what's new tile and checks its items. It then shows a
 * SyndicationFeedPage Task, built in the app's load context, with an address that has no feed, and
 * checks the failure text appears under the given page name.
 */
using System;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 26: SyndicationFeedPage, from the "what's new" tile and with a feed that cannot be loaded.</summary>
    public class FeedTests
    {
        [Fact]
        public void The_feed_page_lists_the_items_or_says_the_feed_could_not_be_loaded()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("tap what's new");
                string screen = app.WaitForScreen("0: version 1.1: search pages | ");
                Assert.Contains("_txtPageName: TextBlock what's new?", screen);
                Assert.Contains("Search results now come twenty at a time, with more a tap away.", screen);
                Assert.Contains("1: version 1.0: first release", screen);
                Assert.DoesNotContain("could not be loaded", screen);
                // Back returns to the main page so the next Task is shown from there.
                app.Do("back");

                dynamic task = AppTypes.New(app, "AllaRio.PhoneControls.SyndicationFeedPage+Task");
                task.PageName = "broken";
                task.FeedUri = new Uri("http://www.appmaker.example/news/no-such-feed.xml");
                AppTypes.Show(app, task);
                screen = app.WaitForScreen("The feed could not be loaded.");
                Assert.Contains("_txtPageName: TextBlock broken", screen);
                // The failure message replaces the loading text rather than appearing beside it.
                Assert.DoesNotContain("loading...", screen);
            }
        }
    }
}
