/*
 * Follows the Facebook share flow. The page first opens the OAuth dialog in its browser, and the
 * test browses to the login success address carrying an access token in its fragment, after which
 * the post form appears. Sharing prints the feed request, returns to the article and adds a
 * soc-fb-post entry to the usage log. The second test starts from Tasks with a stale token and
 * checks that the refused post logs in again and is sent without another tap.
 */
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 20: FacebookPostPage, shown by NewsItemPage's share.</summary>
    public class FacebookTests
    {
        [Fact]
        public void Login_then_share_posts_and_reports_success_back_to_the_article()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("select _lstTodaysNews 0");
                app.WaitForScreen("Dale Pruitt");
                Assert.Contains("browser https://www.facebook.com/dialog/oauth?", app.Do("tap facebook"));
                string post = app.Do("browse https://www.facebook.com/connect/login_success.html#access_token=tC-token&expires_in=0");
                Assert.Contains("_txtStatus: TextBox [Check out what I found with zalmeRen app", post);
                Assert.Contains("app bar: (share) (cancel)", post);
                // Marks the log so that only entries from this share are searched.
                int logged = Net.Log.Length;
                app.Do("type _txtStatus my own words");
                app.Do("tap share");
                app.WaitForScreen("== /NewsItemPage.xaml ==");
                Assert.Contains("> facebook post: me/feed | name=Area Man Finishes Entire Crossword | message=my own words | link=http://www.zalmeren.example/articles/area-man-crossword.html", app.Printed);
                Until(() => Net.Log.Substring(logged).Contains("c=soc-fb-post"));
                Assert.Contains("d=Area Man Finishes Entire Crossword c=soc-fb-post", Net.Log.Substring(logged));
                Assert.Contains("t=Area Man Finishes Entire Crossword", Net.Log.Substring(logged));
            }
        }

        [Fact]
        public void A_post_refused_for_a_stale_token_logs_in_again_and_resends_itself()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("select _lstTodaysNews 1");
                app.WaitForScreen("app bar:");
                dynamic task = AppTypes.New(app, "AllaRio.PhoneControls.FacebookPostPage+Task");
                // With a token of "stale", the first share opens the login dialog instead of
                // posting, as the next two asserts show.
                task.FacebookUserAccessToken = "stale";
                task.PostTitle = "tC stale token";
                task.PostStatus = "naps";
                // The double quotes in the description come out as single quotes in the printed
                // post.
                task.PostDescription = "say \"zzz\"";
                Assert.Contains("app bar: (share) (cancel)", AppTypes.Show(app, task));
                Assert.Contains("browser https://www.facebook.com/dialog/oauth?", app.Do("tap share"));
                Assert.DoesNotContain("> facebook post:", app.Printed);
                app.Do("browse https://www.facebook.com/connect/login_success.html#access_token=tC-fresh");
                app.WaitForScreen("== /NewsItemPage.xaml ==");
                Assert.Contains("> facebook post: me/feed | name=tC stale token | message=naps | link= | picture= | description=say 'zzz'", app.Printed);
                Until(() => Net.Log.Contains("d=tC stale token c=soc-fb-post"));

                // A new Task is built for the second post. With no description set, the printed
                // post ends in an empty description field, and the added newline pins that field
                // to the end.
                task = AppTypes.New(app, "AllaRio.PhoneControls.FacebookPostPage+Task");
                task.FacebookUserAccessToken = "stale";
                task.PostTitle = "tC no description";
                task.PostStatus = "no words";
                AppTypes.Show(app, task);
                app.Do("tap share");
                app.Do("browse https://www.facebook.com/connect/login_success.html#access_token=tC-again");
                app.WaitForScreen("== /NewsItemPage.xaml ==");
                Assert.Contains("> facebook post: me/feed | name=tC no description | message=no words | link= | picture= | description=\n", app.Printed + "\n");
            }
        }
    }
}
