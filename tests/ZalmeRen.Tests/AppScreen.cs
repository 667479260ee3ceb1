using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Reading the app's screen and elements, for the favourites, share, media, settings, prompts and lifetime tests.</summary>
    public static class AppScreen
    {
        /// <summary>The texts of a list's items as the screen shows them (null when the list isn't shown).</summary>
        public static string[] Items(this AppRun app, string list)
        {
            Match m = Regex.Match(app.Screen, list + @": \w+\r?\n((?: +\d+: .*\r?\n?)*)");
            if (!m.Success)
                return null;
            return Regex.Matches(m.Groups[1].Value, @"\d+: (.*)").Select(i => i.Groups[1].Value.Trim()).ToArray();
        }

        /// <summary>Reads something of a named element of the current page on the UI thread.</summary>
        public static T Read<T, TElement>(this AppRun app, string name, Func<TElement, T> read)
        {
            return app.Phone.Read(() => read((TElement)((FrameworkElement)app.Phone.Page).FindName(name)));
        }

        public static void Until(Func<bool> condition, string what, double seconds = 10)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>What the services recorded for this app's user (usage logs, popular items) that holds the text.</summary>
        public static string[] Logged(this AppRun app, string text)
        {
            string settings = System.IO.File.ReadAllText(System.IO.Path.Combine(app.Storage, "__ApplicationSettings"));
            string user = Regex.Match(settings, @"Key=""UserId""[^>]*><[^>]*>([^<]*)<").Groups[1].Value;
            return Net.Log.Split('\n').Where(l => l.Contains("u=" + user + " ") && l.Contains(text)).ToArray();
        }
    }
}
