using System.Linq;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 8: share by Twitter, email, SMS and Facebook.</summary>
    public class ShareTests
    {
        [Fact]
        public void Sharing_an_article_logs_it_and_email_sms_and_facebook_make_it_popular()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Town Council Votes To Take Nap");
                app.Do("select _lstTodaysNews 1");
                Assert.Contains("_webBrowser: WebBrowser browser http://twitter.com/share?text=\"Town+Council+Votes+To+Take+Nap\"-+%23zalmeren+-&via=OnionForWP&url=http%3A%2F%2Fwww.zalmeren.example%2Farticles%2Fcouncil-naps.html",
                    app.Do("tap tweet this on twitter"));
                app.Do("back");
                app.Do("tap email");
                app.WaitForPrinted("> email:  | check out this article at zalmeRen.com | This is awesome - check it out:\nTown Council Votes To Take Nap\nhttp://www.zalmeren.example/articles/council-naps.html");
                app.Do("tap sms");
                app.WaitForPrinted("> sms:  | check out this article I found with ZalmeRen app for WP7 - http://mobile.zalmeren.example/articles/council-naps.html");
                Assert.Contains("_facebookLoginBrowser", app.Do("tap facebook"));
                Assert.Contains("app bar: (share) (cancel)", app.Do("browse https://www.facebook.com/connect/login_success.html#access_token=abc"));
                app.Do("tap share");
                app.WaitForPrinted("> facebook post: me/feed | name=Town Council Votes To Take Nap | message=Check out what I found");
                app.WaitForScreen("== /NewsItemPage.xaml ==");
                foreach (string logged in new[] { "c=soc-twit-start}", "c=soc-email}", "c=soc-sms}", "c=soc-fb-post}", "pt=Email", "pt=Sms", "pt=Facebook" })
                    AppScreen.Until(() => app.Logged(logged).Length == 1, logged);
                app.Do("back");
                app.Do("tap _cmdRefresh");
                AppScreen.Until(() => (app.Items("_lstPopular") ?? new string[0]).Contains("Town Council Votes To Take Nap"), "the popular list");
            }
        }
    }
}
