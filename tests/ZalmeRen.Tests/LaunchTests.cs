/*
 * Launches the app twice on one storage folder. The first run's printed tile schedule yields the
 * user id, taken from the rV2 query value up to the next '&'. After the second run, the network
 * log must hold exactly one new-user entry for that id, so the event is logged on the first launch
 * only.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 1: launch.</summary>
    public class LaunchTests
    {
        [Fact]
        public void Launch_schedules_the_tile_and_logs_a_new_user_once()
        {
            string storage = AppRun.NewStorage();
            string user;
            using (var app = new AppRun(storage))
            {
                app.WaitForPrinted("tile schedule: Interval EveryHour http://www.redirect.example/r.aspx?rId=00037&rV0=TodaysNews&rV1=Random&rV2=");
                user = Regex.Match(app.Printed, "rV2=([^&]+)").Groups[1].Value;
                app.WaitForScreen("Area Man Finishes Entire Crossword");
            }
            using (var app = new AppRun(storage))
                app.WaitForScreen("Area Man Finishes Entire Crossword");
            Assert.Single(Regex.Matches(Net.Log, "u=" + user + " .*c=user-new"));
        }
    }
}
