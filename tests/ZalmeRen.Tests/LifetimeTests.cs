/*
 * Covers resuming after tombstoning in two ways. The first test opens a sports article and
 * tombstones. It then edits the saved ViewModel.xml to strip article bodies and image URLs and
 * mark the background pool as still working, and relaunches. It checks that the article page
 * returns, that repeated deactivate/activate cycles let the loads restore the image, and that back
 * lands on the sports panel. The second test drives PageNavigationTask directly on the dispatcher
 * to see when a task saved in a page's state is read back.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using AllaRio.Util;
using Microsoft.Phone.Controls;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 17: suspend and resume; the page navigation task across tombstoning.</summary>
    public class LifetimeTests
    {
        [Fact]
        public void A_tombstoned_app_resumes_on_its_article_with_its_background_loads_and_main_page_panel()
        {
            string storage = AppRun.NewStorage();
            string viewModel = Path.Combine(storage, "ViewModel.xml");
            const string areaManImage = "<ImageUrl>http://media.newssite.example/images/articles/article-area-man-crossword.jpg</ImageUrl>";
            using (var app = new AppRun(storage))
            {
                app.WaitForScreen("Local Team Loses With Dignity");
                // Waiting for the cached article file makes sure at least one background load has
                // written its result before the tombstone.
                Until(() => File.Exists(Path.Combine(storage, "ArticleCache", "httpwwwzalmerenexamplearticlesareamancrosswordhtml")));
                app.Do("select _panorama 3");
                app.Do("select _lstSportsNews 0");
                app.Do("tombstone");
            }
            // As if tombstoned while the background loads were still filling in the articles.
            string saved = Regex.Replace(File.ReadAllText(viewModel), "<BodyParts>.*?</BodyParts>|<ImageUrl>[^<]*</ImageUrl>", "", RegexOptions.Singleline);
            File.WriteAllText(viewModel, saved.Replace("<BackgroundThreadPoolWorking>false<", "<BackgroundThreadPoolWorking>true<"));
            using (var app = new AppRun(storage))
            {
                app.WaitForScreen("== /NewsItemPage.xaml ==");
                app.WaitForScreen("Local Team Loses With Dignity");
                // Each deactivate/activate pair gives the app another chance to save its state.
                // The loop ends once the saved ViewModel holds the Area Man image URL again, which
                // shows the stripped loads were redone.
                Until(() =>
                {
                    app.Do("deactivate");
                    app.Do("activate");
                    return File.ReadAllText(viewModel).Contains(areaManImage);
                });
                app.Do("back");
                Until(() => app.Read<string, Panorama>("_panorama", p => ((FrameworkElement)p.DefaultItem).Name) == "_piSports");
            }
        }

        [Fact]
        public void A_page_task_is_read_back_from_the_page_state_when_none_is_current()
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                var page = new PhoneApplicationPage();
                var task = new NewsItemPage.Task { ItemId = "a", Group = NewsItemGroup.SportsNews };
                task.MakeCurrent();
                // ToState saves the current task "a" into the page's state. Making "b" current
                // afterwards shows that GetState returns the current task, not the saved one,
                // whenever a task is current.
                PageNavigationTask<NewsItemPage.Task>.ToState(page);
                new NewsItemPage.Task { ItemId = "b" }.MakeCurrent();
                Assert.Equal("b", PageNavigationTask<NewsItemPage.Task>.GetState(page).ItemId);
                // Retrieving from a new page that has no saved state leaves Current null. After
                // that, GetState on the first page falls back to its saved task, the very same
                // instance as "a".
                PageNavigationTask<NewsItemPage.Task>.RetrieveFromState(new PhoneApplicationPage());
                Assert.Null(PageNavigationTask<NewsItemPage.Task>.Current);
                Assert.Same(task, PageNavigationTask<NewsItemPage.Task>.GetState(page));
            });
        }
    }
}
