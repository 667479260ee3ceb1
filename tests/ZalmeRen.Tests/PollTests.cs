/*
 * Votes in the "what's next" poll and checks that the ballot gives way to the results, with the
 * chosen option one vote higher. A second launch on the same storage must open straight on the
 * results with the same count. Votes reads a count on the UI thread, from the chart or from the
 * page's poll.
 */
using System.Linq;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 19: SharedPollPage and PollSettings, through the "what's next" tile on MainPage.</summary>
    public class PollTests
    {
        private static double Votes(AppRun app, string name)
        {
            return app.Phone.Read(() =>
            {
                var chart = (AmCharts.Windows.QuickCharts.SerialChart)app.Phone.Page.FindName("_chartResults");
                // The chart's DataSource is used once it is set; before that, counts come from the
                // page's CurrentPoll, read dynamically. An option name not found gives -1.
                dynamic items = chart.DataSource ?? ((dynamic)app.Phone.Page).CurrentPoll.PollItems;
                foreach (dynamic item in items)
                    if (item.Name == name)
                        return (double)item.VoteCount;
                return -1d;
            });
        }

        [Fact]
        public void A_vote_shows_the_results_and_the_poll_stays_completed()
        {
            string storage = AppRun.NewStorage();
            double before;
            using (var app = new AppRun(storage))
            {
                // The tile shows a count of 1 before the vote; the second launch expects it
                // without a count.
                app.WaitForScreen("(what's next | 1)");
                app.Do("tap what's next");
                Assert.Contains("_cmdVote: Button (vote)", app.WaitForScreen("What should the app do next?"));
                // before is kept across both launches, so the second run checks the stored result
                // against the first run's count.
                before = Votes(app, "offline reading");
                app.Do("tap [ ] offline reading");
                string results = app.Do("tap _cmdVote");
                Assert.Contains("_pnlResults", results);
                Assert.DoesNotContain("_pnlBallot", results);
                Assert.Equal(before + 1, Votes(app, "offline reading"));
            }
            using (var app = new AppRun(storage))
            {
                app.WaitForScreen("(what's next)");
                app.Do("tap what's next");
                app.WaitForScreen("_pnlResults");
                Assert.Equal(before + 1, Votes(app, "offline reading"));
            }
        }
    }
}
