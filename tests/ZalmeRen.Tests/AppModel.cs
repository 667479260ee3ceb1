// Reads the app started on the phone (its own load context, so reached by name): its view model and
// the titles in a list on the current page; and waits for a condition read that way.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Xunit;

namespace ZalmeRen.Tests
{
    public static class AppModel
    {
        /// <summary>The app's ViewModel (read it on the UI thread, in Phone.Read).</summary>
        public static dynamic ViewModel(this AppRun app)
        {
            return app.Phone.Page.GetType().Assembly.GetType("ZalmeRen.App").GetProperty("ViewModel").GetValue(null);
        }

        public static string[] Titles(this AppRun app, string list)
        {
            return app.Phone.Read(() => ((ItemsControl)app.Phone.Page.FindName(list)).Items.Cast<dynamic>().Select(i => (string)i.Title).ToArray());
        }

        public static void Until(Func<bool> condition, double seconds = 10)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(50);
            Assert.True(condition());
        }
    }
}
