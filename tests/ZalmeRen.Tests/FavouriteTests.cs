/*
 * Adds a favourite from the article in one run. In a second run over the same storage, it finds
 * the favourite in the favourites list and removes it through its context menu, checking the usage
 * log for the add and delete events.
 */
using System.Linq;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 7: favourites.</summary>
    public class FavouriteTests
    {
        [Fact]
        public void A_favourite_added_on_the_article_is_kept_across_restarts_and_removed_from_its_context_menu()
        {
            string storage = AppRun.NewStorage();
            using (var app = new AppRun(storage))
            {
                app.WaitForScreen("Area Man Finishes Entire Crossword");
                app.Do("select _lstTodaysNews 0");
                // The favorite command is disabled once the item has been added.
                Assert.Contains("(favorite, disabled)", app.Do("tap favorite"));
                Until(() => app.Logged("c=fav-add}").Length == 1 && app.Logged("pt=Favorite").Length == 1);
            }
            using (var app = new AppRun(storage))
            {
                Until(() => app.Titles("_lstFavorites").SequenceEqual(new[] { "Area Man Finishes Entire Crossword" }));
                Assert.Contains("context menu: remove from favorites", app.Do("hold _lstFavorites 0"));
                app.Do("tap remove from favorites");
                // Removal empties the list at once, while the delete event may reach the log
                // later, hence the poll.
                Assert.Empty(app.Titles("_lstFavorites"));
                Until(() => app.Logged("d=Area Man Finishes Entire Crossword c=fav-del}").Length == 1);
            }
        }
    }
}
