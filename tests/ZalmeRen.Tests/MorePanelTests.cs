/*
 * Taps each entry of the more panel in turn and checks the task printed or the page shown for
 * each. After pages that open over the main page, it goes back first. It finally checks that four
 * of the taps were each logged exactly once.
 */
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 13: the more panel.</summary>
    public class MorePanelTests
    {
        [Fact]
        public void The_more_panel_opens_its_tasks_and_pages()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man Finishes Entire Crossword");
                app.Do("tap email us");
                app.WaitForPrinted("> email: feedback@appmaker.example | zalmeren app for WP7 feedback | \n\n(sent from zalmeren app for WP7 version 1.0.0.0; app id: ");
                app.Do("tap what's new");
                app.WaitForScreen("version 1.1: search pages");
                app.Do("back");
                app.Do("tap check for updates");
                app.WaitForPrinted("> marketplace detail: this app");
                app.Do("tap _cmdGoToOnion");
                app.WaitForPrinted("> web browser: http://www.redirect.example/r.aspx?rId=00015");
                app.Do("tap what's next");
                app.WaitForScreen("What should the app do next?");
                app.Do("back");
                app.Do("tap review");
                app.WaitForPrinted("> marketplace review: this app");
                Assert.Contains("== /SettingsPivotPage.xaml ==", app.Do("tap settings"));
                // Each entry gets its own wait. Because the condition is Length == 1, a tap logged
                // twice never satisfies it and the wait fails.
                foreach (string logged in new[] { "c=more-contact}", "c=more-updt}", "c=more-onion}", "d=MainPage.Review_Click c=mktp-rev}" })
                    Until(() => app.Logged(logged).Length == 1);
            }
        }
    }
}
