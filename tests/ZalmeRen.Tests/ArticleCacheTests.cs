/*
 * Checks the article cache in two runs. The first waits until the prefetch has written an article
 * file into the app's storage, edits that file, and shows the article then opens with the edited
 * text. The second writes latency.txt into the network data folder before the app starts, and
 * removes it once the background-download banner has been seen.
 */
using System.IO;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 6: the article cache and the background download.</summary>
    public class ArticleCacheTests
    {
        [Fact]
        public void Articles_are_prefetched_into_storage_and_open_from_there()
        {
            using (var app = new AppRun())
            {
                string cached = Path.Combine(app.Storage, "ArticleCache", "httpwwwzalmerenexamplearticlescouncilnapshtml");
                // Waiting for the file and also for the idle pool means the prefetch has finished,
                // so a write still in progress cannot race the edit on the next line.
                Until(() => File.Exists(cached) && !app.Phone.Read(() => (bool)app.ViewModel().BackgroundThreadPoolWorking));
                File.WriteAllText(cached, File.ReadAllText(cached).Replace("The two members against were already asleep.", "Read from storage."));

                // Clearing the list makes the refresh rebuild it, and the wait for four titles
                // shows it has. The item then opens from the edited cache file, whose replaced
                // sentence is what the screen must show.
                app.Phone.Read(() => { app.ViewModel().TodaysNewsItems.Clear(); return 0; });
                app.Do("tap _cmdRefresh");
                Until(() => app.Titles("_lstTodaysNews").Length == 4);
                app.Do("select _lstTodaysNews 1");
                app.WaitForScreen("2: Read from storage.");
            }
        }

        [Fact]
        public void A_banner_shows_while_articles_download_in_the_background()
        {
            string latency = Path.Combine(Net.Data, "latency.txt");
            File.WriteAllText(latency, "300");
            try
            {
                using (var app = new AppRun())
                {
                    app.WaitForScreen("downloading articles in the background", 20);
                    File.Delete(latency);
                    Until(() => !app.Phone.Read(() => (bool)app.ViewModel().BackgroundThreadPoolWorking), 20);
                }
            }
            finally
            {
                File.Delete(latency);
            }
        }
    }
}
