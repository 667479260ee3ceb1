/*
 * Exercises the two browser pages. TwitterPage is reached from an article's tweet command.
 * BrowserPage is built from its Task type inside the app's own load context with AppTypes and
 * shown over the main page. The first test also counts the article page's handlers after returning
 * to it, by reflecting on the item's PropertyChanged backing field.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 21: TwitterPage with BrowserControl, and BrowserPage.</summary>
    public class BrowserTests
    {
        [Fact]
        public void TwitterPage_opens_the_share_form_for_the_article()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("select _lstTodaysNews 0");
                app.WaitForScreen("Dale Pruitt");
                string screen = app.Do("tap tweet this on twitter");
                Assert.Contains("_txtLocation: TextBox [http://twitter.com/share?text=", screen);
                Assert.Contains("Area+Man+Finishes+Entire+Crossword", screen);
                // The title and the article link arrive URL-encoded in the share address: spaces
                // become plus signs, and the hash, colon and slashes become percent codes.
                Assert.Contains("-+%23zalmeren+-&via=OnionForWP&url=http%3A%2F%2Fwww.zalmeren.example%2Farticles%2Farea-man-crossword.html]", screen);
                Assert.Contains("_webBrowser: WebBrowser browser http://twitter.com/share?", screen);
                Assert.DoesNotContain("Loading...", screen);
                Assert.Contains("== /NewsItemPage.xaml ==", app.Do("back"));

                // The article page, shown again, listens to its item once.
                Assert.Equal(1, app.Phone.Read(() =>
                {
                    object item = app.ViewModel().TodaysNewsItems[0];
                    // Reads the private field behind the PropertyChanged event so the handlers on
                    // the first item can be counted. A count of 1 shows that showing the page
                    // again did not attach CurrentNewsItem_PropertyChanged a second time.
                    var changed = (Delegate)item.GetType().GetField("PropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
                    return changed.GetInvocationList().Count(d => d.Method.Name == "CurrentNewsItem_PropertyChanged");
                }));
            }
        }

        [Fact]
        public void BrowserPage_opens_its_url_takes_an_address_and_goes_back_through_its_history()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                dynamic task = AppTypes.New(app, "AllaRio.PhoneControls.BrowserPage+Task");
                task.InitialUrl = "http://www.zalmeren.example/";
                Assert.Contains("_webBrowser: WebBrowser browser http://www.zalmeren.example/", AppTypes.Show(app, task));
                string screen = app.Do("type _txtLocation http://mobile.zalmeren.example/news/today.html");
                Assert.Contains("_txtLocation: TextBox [http://mobile.zalmeren.example/news/today.html]", screen);
                Assert.Contains("browser http://mobile.zalmeren.example/news/today.html", screen);
                // Typed text that is not an address leaves the browser on the page it already
                // shows.
                Assert.Contains("browser http://mobile.zalmeren.example/news/today.html", app.Do("type _txtLocation zalmeren news"));

                // With OverrideBackButton set, the first back moves through the browser's own
                // history and leaves BrowserPage on screen. Only the second back leaves for the
                // main page.
                app.Phone.Read(() => ((dynamic)app.Phone.Page.FindName("_browserControl")).OverrideBackButton = true);
                screen = app.Do("back");
                Assert.Contains("BrowserPage.xaml ==", screen);
                // After the first back the browser shows an empty address. The appended newline
                // lets this match even when that line ends the screen text.
                Assert.Contains("_webBrowser: WebBrowser browser \n", screen + "\n");
                Assert.Contains("== /MainPage.xaml ==", app.Do("back"));
            }
        }
    }
}
