/*
 * Checks three prompts. The first is an update offer driven by the served version info. The second
 * is a review request after enough runs or days. The third is a feedback email requested by the
 * usage log's answer. Served files are edited and restored in finally, and the review test writes
 * the run count and first-run date straight into the isolated storage settings before launching.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Jobs 14 and 16: the update, review and feedback prompts, and the usage log whose answer can ask for feedback.</summary>
    public class PromptTests
    {
        [Theory]
        [InlineData("1.1.0.0", 2)]
        [InlineData("1.0.0.0", 0)]
        public void An_update_is_offered_on_the_main_page_while_the_version_info_names_a_newer_app_until_declined(string latest, int offers)
        {
            string file = Path.Combine(Net.Data, "versioninfo.txt");
            string saved = File.ReadAllText(file);
            File.WriteAllText(file, "App=" + latest + "\n");
            try
            {
                using (var app = new AppRun(null, "ok"))
                {
                    app.WaitForScreen("Area Man Finishes Entire Crossword");
                    // ApplicationUpdateAvailable must settle to true exactly when offers are
                    // expected, before the returns to the main page are counted.
                    Until(() => app.Phone.Read(() => (bool)app.ViewModel().ApplicationUpdateAvailable) == offers > 0);
                    for (int i = 0; i < 3; i++)
                    {
                        app.Do("select _lstTodaysNews 0");
                        app.Do("back");
                    }
                    Assert.Equal(offers, Regex.Matches(app.Printed, "message box: oh. yeah.").Count);
                    Assert.Equal(offers > 0, app.Printed.Contains("> marketplace detail: this app"));
                }
            }
            finally
            {
                File.WriteAllText(file, saved);
            }
        }

        [Theory]
        [InlineData(29, 0, false)]
        [InlineData(30, 0, true)]
        [InlineData(1, 32, true)]
        public void A_review_is_asked_for_once_after_a_month_or_more_than_30_runs(int runsBefore, int daysSinceFirstRun, bool asked)
        {
            string storage = AppRun.NewStorage();
            // Setting the root here sends the directly written settings to the folder the app will
            // open.
            IsolatedStorageFile.Root = storage;
            Directory.CreateDirectory(storage);
            // Twenty-nine runs with a first run today stay below both limits. Thirty runs cause a
            // request, and so does one run with a first run 32 days back.
            IsolatedStorageSettings.ApplicationSettings[UserSettings.SettingNames.AppRunCount] = runsBefore;
            IsolatedStorageSettings.ApplicationSettings[UserSettings.SettingNames.FirstRunDate] = DateTime.Today.AddDays(-daysSinceFirstRun);
            IsolatedStorageSettings.ApplicationSettings.Save();
            // When a request is expected, a second launch follows and must not show it again.
            for (int run = 0; run < (asked ? 2 : 1); run++)
            {
                using (var app = new AppRun(storage))
                {
                    app.WaitForScreen("Area Man Finishes Entire Crossword");
                    Assert.Equal(asked && run == 0, app.Printed.Contains("message box: admit it - you love this app"));
                }
            }
        }

        [Fact]
        public void A_usage_log_answered_with_a_prompt_asks_once_for_feedback_by_email()
        {
            string file = Path.Combine(Net.Data, "operationresponse.xml");
            string saved = File.ReadAllText(file);
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man Finishes Entire Crossword");
                // The served response is switched to prompting only after the first screen, so the
                // prompt can come only from answers received after launch.
                File.WriteAllText(file, saved.Replace("<PromptUser>false", "<PromptUser>true"));
                try
                {
                    app.Answers.Enqueue("ok");
                    app.Do("tap _cmdRefresh");
                    app.WaitForPrinted("> email: feedback@appmaker.example | app feedback | Thanks for helping us out. Can you let us know:\n\nWhat were you doing when it happened?");
                    Until(() => app.Logged("d=sample-feedback c=op-resp-start}").Length == 1);
                    // The second refresh happens while the file still prompts. The single match
                    // for "please pardon the interruption" then shows the feedback prompt appears
                    // only once.
                    app.Do("tap _cmdRefresh");
                }
                finally
                {
                    File.WriteAllText(file, saved);
                }
                Assert.Single(Regex.Matches(app.Printed, "message box: please pardon the interruption"));
            }
        }
    }
}
