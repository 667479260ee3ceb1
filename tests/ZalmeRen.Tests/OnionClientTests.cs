/*
 * Runs OnionClient directly against the served files, without the screen driving of AppRun. The
 * constructor creates one App for the process under a lock, gives it its own storage root, and
 * waits for its network monitor. Load starts a download on the UI thread and blocks until the
 * client reports an end state. Page writes a file under the served data and returns its URL. The
 * tests cover Atom and mobile feeds, mobile articles, and the ways a load ends in failure,
 * including a monitor that never becomes ready.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using AllaRio.Util;
using AllaRio.Util.Data;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>OnionClient's formats and failure paths against the stand-in network, with an App of this test's own for the statics it reads.</summary>
    public class OnionClientTests
    {
        /// <summary>
        /// Guards the check-then-create of App, so test instances constructed at the same time
        /// still make only one.
        /// </summary>
        private static readonly object Lock = new object();

        public OnionClientTests()
        {
            lock (Lock)
            {
                // A null RootFrame is taken to mean no App exists yet. Once one is created, later
                // constructors skip straight to the network wait.
                if (App.RootFrame == null)
                {
                    Net.Ensure();
                    Deployment.Current.Dispatcher.Invoke(() =>
                    {
                        // The storage root is set before new App(), so the App's isolated storage
                        // starts in a fresh folder.
                        IsolatedStorageFile.Root = System.IO.Directory.CreateDirectory(AppRun.NewStorage()).FullName;
                        new App();
                    });
                }
            }
            // Every test waits for the network to be ready, because a load made while the monitor
            // is not ready fails, as the last test shows.
            Until(() => App.NetworkMonitor.IsNetworkReady());
        }

        private static OnionClient Load(OnionClientSourceFormat format, string url, string title = null)
        {
            // Wraps one URL in a new client of the given format. A title, when given, turns the
            // load into an article-detail load.
            return Load(new OnionClient { ClientSourceFormat = format, FeedUris = new List<string> { url } }, title);
        }

        /// <summary>Starts a load on the UI thread and waits for its end there.</summary>
        private static OnionClient Load(OnionClient client, string title = null)
        {
            var ended = new ManualResetEventSlim();
            // Only LoadComplete or LoadFailed raised on the UI thread ends the wait. Intermediate
            // states, and end events raised on other threads, are ignored.
            DataLoadingEventHandler end = (s, e) => { if ((e.LoadingState == DataLoadingState.LoadComplete || e.LoadingState == DataLoadingState.LoadFailed) && Deployment.Current.Dispatcher.CheckAccess()) ended.Set(); };
            client.DataLoading += end;
            // With a title, the load gets a LoadNewsItemDetailState whose item carries that title
            // and the client's first feed URL. Without a title, the state is null.
            Deployment.Current.Dispatcher.Invoke(() => client.DownloadDataAsync(title == null ? null : new LoadNewsItemDetailState { Item = new NewsItem { Title = title, RawArticleUrl = client.FeedUris[0] } }));
            // The ten-second bound turns a load that never ends into a failed assert instead of a
            // hung test. Removing the handler afterwards keeps a reused client, like the two-feed
            // one below, from signalling an old event.
            Assert.True(ended.Wait(TimeSpan.FromSeconds(10)));
            client.DataLoading -= end;
            return client;
        }

        private static string Page(string path, string text)
        {
            string file = System.IO.Path.Combine(Net.Data, path);
            // Missing directories are created first. The first segment of the path then serves as
            // the host of the returned URL.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            System.IO.File.WriteAllText(file, text);
            return "http://" + path;
        }

        [Fact]
        public void Feeds_give_dated_items_with_their_links_and_radio_its_audio()
        {
            var radio = Load(OnionClientSourceFormat.Atom, "http://www.zalmeren.example/feeds/radio.xml").DataItems;
            Assert.Equal(3, radio.Count);
            Assert.Equal(NewsItemType.Audio, radio[0].ItemType);
            Assert.Equal("http://media.newssite.example/audio/radio-fog.mp3", radio[0].AudioUrl);
            Assert.Equal("http://www.zalmeren.example/articles/radio-fog.html", radio[0].RawArticleUrl);
            Assert.Equal("Forecasters say the fog will lift at some point.", radio[0].BodySummary);

            var today = Load(OnionClientSourceFormat.MobileFeed, "http://mobile.zalmeren.example/news/today.html").DataItems;
            Assert.Equal(new DateTime(2026, 12, 11), today[0].Date);
            Assert.Equal("http://media.newssite.example/images/articles/thumb-area-man-crossword.jpg", today[0].MediaThumbnailUrl);
            // A feed entry without a thumbnail gives an empty string, not null.
            Assert.Equal("", today[1].MediaThumbnailUrl);
            Assert.Equal("http://www.zalmeren.example/articles/council-naps.html", today[1].RawArticleUrl);
        }

        [Fact]
        public void Articles_drop_their_links_and_the_week_in_review_lists_its_stories()
        {
            var audio = Load(OnionClientSourceFormat.MobileArticle, "http://www.zalmeren.example/articles/pundit-weather.html", "Radio News: Pundit Predicts Weather").DataItems[0];
            Assert.Equal(NewsItemType.Audio, audio.ItemType);
            // The audio article's body starts with a marker line and an empty part before the
            // article text.
            Assert.Equal(new[] { "(this is an audio clip)", "", "A local pundit predicted on the radio that there will be weather tomorrow." }, audio.BodyParts.Select(p => p.Text.Trim()));

            var text = Load(OnionClientSourceFormat.MobileArticle, "http://mobile.zalmeren.example/articles/team-loses.html", "Local Team Loses With Dignity").DataItems[0];
            Assert.Equal("Fans left early to beat the traffic, and the traffic won.", text.BodyParts.Last().Text.Trim());
            Assert.Equal("http://media.newssite.example/images/articles/article-team-loses.jpg", text.ImageUrl);
            // The page written at the host without www holds only filler text. Loading it still
            // gives the same last paragraph as the mobile page, so the article body does not come
            // from that page's text.
            string bare = Page("zalmeren.example/articles/team-loses.html", "the site without www");
            Assert.Equal(text.BodyParts.Last().Text, Load(OnionClientSourceFormat.MobileArticle, bare, "Local Team Loses With Dignity").DataItems[0].BodyParts.Last().Text);

            var review = Load(OnionClientSourceFormat.MobileArticle, "http://mobile.zalmeren.example/articles/the-week-in-review.html", "The Week In Review").DataItems[0];
            // The week in review's parts are its story headlines, and each part can carry its own
            // image, as the second one does.
            Assert.Equal(new[] { "Crossword finished, town stunned", "Council naps, budget waits", "Team loses, dignity intact" }, review.BodyParts.Select(p => p.Text));
            Assert.Equal("http://media.newssite.example/images/articles/article-review-2.jpg", review.BodyParts[1].ImageUrl);
        }

        [Fact]
        public void Without_a_network_or_a_page_the_load_fails()
        {
            // A missing feed page and a missing article page both end in LoadFailed. The failure
            // message in the network log is awaited separately because it may arrive after the end
            // event.
            Assert.Equal(DataLoadingState.LoadFailed, Load(OnionClientSourceFormat.MobileFeed, "http://mobile.zalmeren.example/news/missing.html").LoadingState);
            Assert.Equal(DataLoadingState.LoadFailed, Load(OnionClientSourceFormat.MobileArticle, "http://www.zalmeren.example/articles/missing.html", "Missing").LoadingState);
            Until(() => Net.Log.Contains("failed to get mobile URL"));

            // Reading a mobile page as Atom fails, and so does a mobile feed whose only entry has
            // an unparseable date. An empty page, by contrast, completes with no items.
            Assert.Equal(DataLoadingState.LoadFailed, Load(OnionClientSourceFormat.Atom, "http://mobile.zalmeren.example/news/today.html").LoadingState);
            string undated = Page("mobile.zalmeren.example/news/undated.html", "<li id=\"article_1\"><p class=\"title\"><a href=\"http://www.zalmeren.example/\">Undated</a></p><span class=\"type\">news</span> <span class=\"date\">someday</span></li>");
            Assert.Equal(DataLoadingState.LoadFailed, Load(OnionClientSourceFormat.MobileFeed, undated).LoadingState);
            var empty = Load(OnionClientSourceFormat.MobileFeed, Page("mobile.zalmeren.example/news/empty.html", ""));
            Assert.Equal(DataLoadingState.LoadComplete, empty.LoadingState);
            Assert.Empty(empty.DataItems);

            // With two feed URLs, one missing page fails the whole load. After swapping it for the
            // sports page, the same client completes with items from both feeds (four plus two,
            // six in all) and raises PropertyChanged for DataItems.
            var two = new OnionClient { ClientSourceFormat = OnionClientSourceFormat.MobileFeed, FeedUris = new List<string> { "http://mobile.zalmeren.example/news/today.html", "http://mobile.zalmeren.example/news/missing.html" } };
            Assert.Equal(DataLoadingState.LoadFailed, Load(two).LoadingState);
            two.FeedUris[1] = "http://mobile.zalmeren.example/news/sports.html";
            var changed = new List<string>();
            two.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.Equal(6, Load(two).DataItems.Count);
            Assert.Contains("DataItems", changed);

            // App.NetworkMonitor is replaced by reflection with a new monitor whose private _timer
            // is stopped, so the monitor never becomes ready and the load fails. The original
            // monitor is restored in finally so other tests in the process keep a working network.
            PropertyInfo monitor = typeof(App).GetProperty("NetworkMonitor");
            object ready = monitor.GetValue(null);
            var unread = new NetworkMonitor();
            ((Timer)typeof(NetworkMonitor).GetField("_timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(unread)).Change(Timeout.Infinite, Timeout.Infinite);
            monitor.SetValue(null, unread);
            try
            {
                Assert.Equal(DataLoadingState.LoadFailed, Load(OnionClientSourceFormat.MobileFeed, "http://mobile.zalmeren.example/news/today.html").LoadingState);
            }
            finally
            {
                monitor.SetValue(null, ready);
            }
        }
    }
}
