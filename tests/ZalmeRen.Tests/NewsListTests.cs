/*
 * Checks the main-page lists against the served feeds. It covers their contents on load, a refresh
 * after the today list is cleared, and that one failed list still lets the others load while the
 * radio list is capped at ten. It also checks that saved lists older than thirty minutes are
 * reloaded on start. The failure test edits served files and restores them in finally so later
 * tests see the originals.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Jobs 2 and 3: the news lists, their refresh and reload.</summary>
    public class NewsListTests
    {
        [Fact]
        public void Lists_load_from_the_mobile_and_atom_feeds()
        {
            using (var app = new AppRun())
            {
                // The audio list reaching LoadComplete together with MainPageDataLoading turning
                // false is taken as the point where every list has loaded, so all titles are
                // compared only after that.
                Until(() => app.Phone.Read(() => app.ViewModel().AudioNewsLoadingState.ToString() == "LoadComplete" && !app.ViewModel().MainPageDataLoading));
                Assert.Equal(new[] { "Area Man Finishes Entire Crossword", "Town Council Votes To Take Nap", "The Week In Review", "Radio News: Pundit Predicts Weather" }, app.Titles("_lstTodaysNews"));
                Assert.Equal(new[] { "Local Team Loses With Dignity", "Marathon Winner Took The Bus" }, app.Titles("_lstSportsNews"));
                Assert.Equal(new[] { "Video: Cat Plays Piano Badly", "Video: Dog Finally Catches Mail Carrier" }, app.Titles("_lstVideoNews"));
                Assert.Equal(new[] { "Fog Expected To Lift, Eventually", "Pothole Turns Ten", "Choir Hits Most Notes" }, app.Titles("_lstAudioNews"));
            }
        }

        [Fact]
        public void Refresh_reloads_the_lists()
        {
            using (var app = new AppRun())
            {
                Until(() => app.Titles("_lstTodaysNews").Length == 4);
                // Clearing happens on the UI thread through Read. The list can only return to four
                // items through the refresh tap.
                app.Phone.Read(() => { app.ViewModel().TodaysNewsItems.Clear(); return 0; });
                app.Do("tap _cmdRefresh");
                Until(() => app.Titles("_lstTodaysNews").Length == 4);
            }
        }

        [Fact]
        public void A_failed_list_frees_its_turn_for_the_next_and_radio_keeps_ten()
        {
            string today = Path.Combine(Net.Data, "mobile.zalmeren.example", "news", "today.html");
            string radio = Path.Combine(Net.Data, "www.zalmeren.example", "feeds", "radio.xml");
            string feed = File.ReadAllText(radio);
            // The substring runs from the first <entry> to just before </feed>, so it holds every
            // entry. Inserting it three more times gives four copies of the feed's three entries,
            // twelve in all, and the expected count of ten shows the cap.
            int first = feed.IndexOf("<entry>"), end = feed.IndexOf("</feed>");
            string entries = feed.Substring(first, end - first);
            // Moving today.html away makes that list's load fail. The finally block moves it back
            // even when an assert fails.
            File.Move(today, today + ".away");
            File.WriteAllText(radio, feed.Insert(end, entries + entries + entries));
            try
            {
                using (var app = new AppRun())
                {
                    Until(() => app.Phone.Read(() => app.ViewModel().AudioNewsLoadingState.ToString() == "LoadComplete"));
                    Assert.Equal("LoadFailed", app.Phone.Read(() => app.ViewModel().TodaysNewsLoadingState.ToString()));
                    Assert.Empty(app.Titles("_lstTodaysNews"));
                    Assert.Equal(2, app.Titles("_lstSportsNews").Length);
                    Assert.Equal(2, app.Titles("_lstVideoNews").Length);
                    Assert.Equal(10, app.Titles("_lstAudioNews").Length);
                }
            }
            finally
            {
                File.Move(today + ".away", today);
                File.WriteAllText(radio, feed);
            }
        }

        [Theory]
        [InlineData(31, true)]
        [InlineData(29, false)]
        public void The_main_page_reloads_lists_older_than_half_an_hour(int minutesOld, bool reloaded)
        {
            string storage = AppRun.NewStorage();
            Directory.CreateDirectory(storage);
            // The saved ViewModel holds one stale item and a LastDataRefresh in round-trip form,
            // so the app reads back the exact local time. Thirty-one minutes is past the half-hour
            // limit; twenty-nine is within it.
            File.WriteAllText(Path.Combine(storage, "ViewModel.xml"), string.Format(
                "<ViewModel><TodaysNewsItems><NewsItem><Title>Stale Item</Title></NewsItem></TodaysNewsItems><TodaysNewsLoadingState>LoadComplete</TodaysNewsLoadingState><LastDataRefresh>{0}</LastDataRefresh></ViewModel>",
                XmlConvert.ToString(DateTime.Now.AddMinutes(-minutesOld), XmlDateTimeSerializationMode.RoundtripKind)));
            using (var app = new AppRun(storage))
            {
                app.Do("wait 2");
                Until(() => app.Titles("_lstTodaysNews").FirstOrDefault() == (reloaded ? "Area Man Finishes Entire Crossword" : "Stale Item"));
                // LastDataRefresh falls within the last minute only when a reload happened.
                // Without a reload it keeps the time written 29 minutes back.
                Assert.Equal(reloaded, app.Phone.Read(() => (DateTime)app.ViewModel().LastDataRefresh) > DateTime.Now.AddMinutes(-1));
            }
        }
    }
}
