/*
 * Opens an article from today's news and shares it by email and SMS. The launcher text printed by
 * the phone must carry the article's title and links. Each share must be logged exactly once with
 * the services. After a refresh, the shared article must appear in the popular list.
 */
using System.Linq;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 8: share by email and SMS (Facebook and Twitter from the article: FacebookTests, BrowserTests).</summary>
    public class ShareTests
    {
        [Fact]
        public void Sharing_an_article_by_email_and_sms_logs_it_and_makes_it_popular()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Town Council Votes To Take Nap");
                // Index 1 of today's news is the article whose title and links appear in the
                // launcher text below.
                app.Do("select _lstTodaysNews 1");
                app.Do("tap email");
                app.WaitForPrinted("> email:  | check out this article at zalmeRen.com | This is awesome - check it out:\nTown Council Votes To Take Nap\nhttp://www.zalmeren.example/articles/council-naps.html");
                app.Do("tap sms");
                // The SMS text uses the mobile host's link to the same article, while the email
                // uses the main host.
                app.WaitForPrinted("> sms:  | check out this article I found with ZalmeRen app for WP7 - http://mobile.zalmeren.example/articles/council-naps.html");
                // Each share writes two log entries, and each entry must appear exactly once, not
                // zero or twice.
                foreach (string logged in new[] { "d=Email: Town Council Votes To Take Nap c=soc-email}", "d=Town Council Votes To Take Nap c=soc-sms}", "pt=Email", "pt=Sms" })
                    Until(() => app.Logged(logged).Length == 1);
                app.Do("back");
                // After going back, the popular list must be refreshed before the shared article
                // shows in it.
                app.Do("tap _cmdRefresh");
                Until(() => app.Titles("_lstPopular").Contains("Town Council Votes To Take Nap"));
            }
        }
    }
}
