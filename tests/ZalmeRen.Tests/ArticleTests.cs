/*
 * Opens one article from each news list and checks that the page shows exactly one of the three
 * layout panels, the one for the item's type, along with content from the item. A second test
 * searches, opens a result that has no body, and checks that it is dropped from the search
 * results.
 */
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 5: open an article.</summary>
    public class ArticleTests
    {
        [Theory]
        [InlineData("_lstTodaysNews", 0, "_pnlReadArticle", "0: Area man Dale Pruitt finished an entire crossword on Tuesday, using a pen.")]
        [InlineData("_lstVideoNews", 0, "_pnlWatchVideo", "_cmdViewVideo: Button (watch full screen)")]
        [InlineData("_lstAudioNews", 0, "_pnlPlayAudio", "media http://media.newssite.example/audio/radio-fog.mp3 Playing")]
        [InlineData("_lstSportsNews", 1, "_pnlReadArticle", "image http://media.newssite.example/images/articles/article-marathon-shortcut-large.jpg")]
        public void An_article_opens_in_the_layout_of_its_type(string list, int index, string panel, string content)
        {
            using (var app = new AppRun())
            {
                // The lists fill in after the app starts, so the test waits until the index exists
                // before selecting it.
                Until(() => app.Titles(list).Length > index);
                app.Do("select " + list + " " + index);
                string screen = app.WaitForScreen(content);
                Assert.Contains("/NewsItemPage.xaml", screen);
                // Assert.Single proves the layouts are exclusive: only one of the three panel
                // names may appear on the screen.
                Assert.Single(new[] { "_pnlReadArticle:", "_pnlWatchVideo:", "_pnlPlayAudio:" }, p => screen.Contains(p));
                Assert.Contains(panel + ":", screen);
            }
        }

        [Fact]
        public void An_article_with_no_body_on_either_site_leaves_its_list()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("type _txtSearch rude");
                Until(() => app.Titles("_lstSearchResults").Length == 2);
                app.Do("select _lstSearchResults 1");
                // The search list shrinking to one item is the sign that the empty article was
                // removed. Going back then shows only the remaining title.
                Until(() => app.Phone.Read(() => app.ViewModel().SearchNewsItems.Count == 1));
                app.Do("back");
                Assert.Equal(new[] { "Mayor Says Damn On Air" }, app.Titles("_lstSearchResults"));
            }
        }
    }
}
