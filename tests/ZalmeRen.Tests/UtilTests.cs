/*
 * Tests AllaRio.Util helpers one at a time without starting the app. These cover conversions,
 * collection extensions, the profanity filter, redirect URLs and WebClientEx downloads,
 * StorageHelper files, and NetworkMonitor. Only the download test needs the network, which it
 * starts through Net.Ensure. The storage test points IsolatedStorageFile.Root at a fresh folder so
 * that earlier tests' files cannot affect it.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading;
using AllaRio.Util;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Jobs 27, 29, 30: AllaRio.Util's helpers, and the rules the app's jobs rest on.</summary>
    public class UtilTests
    {
        /// <summary>
        /// A value saved and loaded through StorageHelper. Extra is typed object so that a test can
        /// put in it a value that saving does not accept.
        /// </summary>
        public class Saved
        {
            public string Name;
            public object Extra;
        }

        /// <summary>
        /// Wraps StorageHelper's Load and Save for Saved. A load that fails returns a Saved named
        /// "default".
        /// </summary>
        private class Store : StorageHelper
        {
            public static Saved Load(string file) { return Load(new Saved { Name = "default" }, file); }
            public static void Save(Saved value, string file) { Save<Saved>(value, file); }
        }

        [Fact]
        public void ConvertEx_ExtensionMethods_and_NameValueList()
        {
            Assert.Equal(12, ConvertEx.SafeToInt32("12"));
            // A non-integer string gives 0 rather than throwing.
            Assert.Equal(0, ConvertEx.SafeToInt32("1.5"));
            Assert.True("1".SafeToBoolean());
            Assert.True("TRUE".SafeToBoolean());
            Assert.False(((object)null).SafeToBoolean());
            Assert.Equal("a&lt;b&amp;c", ConvertEx.SafeToXmlContent("a<b&c"));
            Assert.Equal("it's", ConvertEx.SafeToStringFromHtml("itâ€™s"));

            var list = new ObservableCollection<string> { "b", "c", "a" };
            // Sort and SortDesc reorder the collection in place by the key selector.
            list.Sort(s => s);
            Assert.Equal(new[] { "a", "b", "c" }, list);
            list.SortDesc(s => s);
            Assert.Equal(new[] { "c", "b", "a" }, list);
            // GetNames on a Type gives the enum's names in declaration order.
            Assert.Equal(new[] { "Uninitialized", "LoadInProgress", "LoadComplete", "LoadFailed" }, typeof(AllaRio.Util.Data.DataLoadingState).GetNames());

            var values = new NameValueList { { "one", 1 }, { "two", null } };
            Assert.True(values.Contains("one"));
            Assert.Equal(1, values["one"].Value);
            Assert.Equal(1, values.IndexOfKey("two"));
            // IndexOfValue(null) gives -1 even though "two" holds null, while IndexOfKey finds
            // "two" at 1.
            Assert.Equal(-1, values.IndexOfValue(null));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => values["three"]);
        }

        [Fact]
        public void NaiveProfanityFilter_masks_listed_words_keeping_the_first_letter()
        {
            var filter = new NaiveProfanityFilter();
            // The seven-letter word keeps its first letter and case, and its other six letters
            // become "@#$%^@". The trailing digit in "Bastard2" stays as it is.
            Assert.Equal("You b@#$%^@, B@#$%^@2!", filter.SanitizeEx("You bastard, Bastard2!"));
            // Listed letters inside longer words such as "classic" and "assessment" are not
            // masked.
            Assert.Equal("a classic assessment", filter.SanitizeEx("a classic assessment"));
            filter.IsEnabled = false;
            Assert.Equal("You bastard", filter.SanitizeEx("You bastard"));
        }

        [Fact]
        public void WebClientEx_follows_a_redirect_url_and_reports_a_failed_download()
        {
            // Net.Ensure starts the server and sets HttpClient's default proxy, so the example
            // hosts below resolve to it.
            Net.Ensure();
            // The id becomes rId, and each value becomes rV plus its index. A null value is
            // skipped but keeps its index, so "2" becomes rV2.
            Assert.Equal("http://www.redirect.example/r.aspx?rId=00031&rV0=news&rV2=2",
                RedirectHelper.Current.GetRedirectUrl("00031", null, new[] { "news", null, "2" }));
            // The second argument becomes rC, and the fourth array fills cV by index in the same
            // way.
            Assert.Equal("http://www.redirect.example/r.aspx?rId=1&rC=x&cV1=c", RedirectHelper.Current.GetRedirectUrl("1", "x", null, new[] { null, "c" }));

            DownloadResultEventArgs page = Download(RedirectHelper.Current.GetRedirectUrl("00031", null, new[] { "news", "2" }), "state");
            Assert.Null(page.Exception);
            Assert.Equal("state", page.UserState);
            Assert.Contains("<", page.Result);

            // A missing page sets Exception and leaves Result null, rather than throwing from the
            // call.
            DownloadResultEventArgs missing = Download("http://mobile.zalmeren.example/no-such-page.html", null);
            Assert.NotNull(missing.Exception);
            Assert.Null(missing.Result);

            var client = new WebClientEx();
            client.DownloadStringAsync(new Uri("http://mobile.zalmeren.example/no-such-page.html"));
            // A second DownloadStringAsync on the same client while the first is still pending
            // throws.
            Assert.Throws<InvalidOperationException>(() => client.DownloadStringAsync(new Uri("http://mobile.zalmeren.example/")));
        }

        /// <summary>
        /// Runs one download and blocks until DownloadStringCompleted has fired, failing if that
        /// takes more than 10 seconds; it returns the event's arguments.
        /// </summary>
        private static DownloadResultEventArgs Download(string url, object state)
        {
            DownloadResultEventArgs result = null;
            using (var done = new ManualResetEventSlim())
            {
                var client = new WebClientEx();
                client.DownloadStringCompleted += (s, e) => { result = e; done.Set(); };
                client.DownloadStringAsync(new Uri(url), state);
                Assert.True(done.Wait(10000));
            }
            return result;
        }

        [Fact]
        public void StorageHelper_saves_and_gives_the_default_for_a_missing_or_corrupt_file()
        {
            IsolatedStorageFile.Root = AppRun.NewStorage();
            Store.Save(new Saved { Name = "kept" }, "saved.xml");
            Assert.Equal("kept", Store.Load("saved.xml").Name);
            // Saving a Saved whose Extra holds a Version leaves the earlier file unchanged, so the
            // next load still reads "kept".
            Store.Save(new Saved { Name = "not saved", Extra = new Version(1, 0) }, "saved.xml");
            Assert.Equal("kept", Store.Load("saved.xml").Name);
            Assert.Equal("default", Store.Load("missing.xml").Name);
            // A truncated XML file loads as the default rather than throwing.
            File.WriteAllText(Path.Combine(IsolatedStorageFile.Root, "corrupt.xml"), "<Saved><Name>");
            Assert.Equal("default", Store.Load("corrupt.xml").Name);
            // A null file name gives null, not the default.
            Assert.Null(Store.Load(null));
        }

        [Fact]
        public void NetworkMonitor_is_ready_once_it_has_read_the_network_type()
        {
            var monitor = new NetworkMonitor();
            // Before its first check the monitor is not ready and reports Unknown. A 50 ms check
            // interval lets it read the type within the wait.
            Assert.False(monitor.IsNetworkReady());
            Assert.Equal(Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType.Unknown, monitor.CurrentNetworkType);
            monitor.SetNetworkCheckInterval(50);
            Until(() => monitor.IsNetworkReady(), 5);
            // The file name is lowercased, and its spaces, hyphen and dot are removed.
            Assert.Equal("myfile1xml", Util.GenerateValidFilename("My File-1.xml"));
        }
    }
}
