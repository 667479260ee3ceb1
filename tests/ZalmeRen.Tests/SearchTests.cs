/*
 * Drives the app's search through AppRun and checks three things: that results come in pages with
 * a trailing "more results..." row, that selecting that row loads the next page, and that a search
 * with no hits shows one placeholder row that opens nothing.
 */
using System.Linq;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 4: search with pages.</summary>
    public class SearchTests
    {
        [Fact]
        public void Search_pages_through_the_results_and_says_when_there_are_none()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("type _txtSearch news");
                // 21 rows means 20 results plus the "more results..." row at index 20.
                Until(() => app.Titles("_lstSearchResults").Length == 21);
                Assert.Equal("more results...", app.Titles("_lstSearchResults")[20]);

                // Index 20 is the "more results..." row, so selecting it replaces the list with
                // the next page, which holds three titles.
                app.Do("select _lstSearchResults 20");
                Until(() => app.Titles("_lstSearchResults").SequenceEqual(new[] { "Local Team Loses With Dignity", "Marathon Winner Took The Bus", "Video: Cat Plays Piano Badly" }));

                // Searching again starts over from the first page of 21 rows.
                app.Do("tap _cmdSearch");
                Until(() => app.Titles("_lstSearchResults").Length == 21);

                app.Do("type _txtSearch nothing");
                Until(() => app.Titles("_lstSearchResults").SequenceEqual(new[] { "nothing to see here..." }));
                app.Do("select _lstSearchResults 0");
                // Printed includes navigations, so the absence of NewsItemPage shows that
                // selecting the placeholder opened no article.
                Assert.DoesNotContain("NewsItemPage", app.Printed);
            }
        }
    }
}
