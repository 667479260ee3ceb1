/*
 * Checks the crash path across two runs that share one storage folder. An exception thrown on the
 * dispatcher ends the first run and leaves WatsonCrashLog.txt behind. The second run sends that
 * log as a ReportErrorEx request and deletes the file. The other test logs an exception through
 * LittleWatson, accepts the report screen, checks the email text, and then checks that nothing is
 * left to send.
 */
using System;
using System.IO;
using System.Windows;
using AllaRio.PhoneControls;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 15: crash report; job 22: LittleWatson and LittleWatsonPage.</summary>
    public class CrashTests
    {
        [Fact]
        public void An_unhandled_exception_is_logged_and_the_next_start_reports_it()
        {
            string storage = AppRun.NewStorage();
            string crashLog = Path.Combine(storage, "WatsonCrashLog.txt");
            using (var app = new AppRun(storage))
            {
                app.WaitForScreen("Area Man");
                // BeginInvoke throws on the dispatcher outside any handler of the app, so the
                // exception reaches the app's unhandled-exception path.
                Deployment.Current.Dispatcher.BeginInvoke(() => throw new InvalidOperationException("tC crash"));
                app.WaitForPrinted("the app ended");
            }
            Assert.Contains("Application_UnhandledException", File.ReadAllText(crashLog));
            // Marks the current end of the log, so only lines written by the second run are
            // searched.
            int logged = Net.Log.Length;
            using (var app = new AppRun(storage))
            {
                Until(() => Net.Log.Substring(logged).Contains("ReportErrorEx"));
            }
            Assert.Contains("ReportErrorEx content=---------Handle Location---------\nApplication_UnhandledException\n---------Message---------\nSystem.InvalidOperationException\ntC crash\n", Net.Log.Substring(logged));
            Assert.False(File.Exists(crashLog));
        }

        [Fact]
        public void LittleWatsonPage_emails_the_logged_crash_once()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Phone.Read(() =>
                {
                    // Throwing and catching gives the exception a stack trace, and its inner
                    // exception appears in the report as a section of its own.
                    try { throw new ArgumentException("tC watson", new TimeoutException("inner")); }
                    catch (Exception e) { LittleWatson.LogException(e, "1.0", "user", null, "test"); }
                    LittleWatson.ShowUxToHandlePreviousException(app.Phone.Page, "crash@zalmeren.example", "zalmeRen & co");
                    return 0;
                });
                Assert.Contains("(send report)", app.Do("screen"));
                app.Do("tap _cmdOK");
                app.WaitForPrinted("> email: crash@zalmeren.example | zalmeRen & co auto-generated problem report | ---------Handle Location---------\ntest\n");
                Assert.Contains("tC watson\n---------Stack---------", app.Printed);
                Assert.Contains("---------Inner Exception Message---------\ninner", app.Printed);
                Assert.Contains("app id user\nsession id \n", app.Printed);
                Assert.False(LittleWatson.PreviousExceptionExists());

                // Once sent, the report is gone, so the same call shows the no-report message even
                // with no address.
                app.Phone.Read(() => { LittleWatson.ShowUxToHandlePreviousException(app.Phone.Page, null, null); return 0; });
                Assert.Contains("There is no problem report to send.", app.Do("screen"));
            }
        }
    }
}
