using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace ZalmeRen.Tests
{
    /// <summary>Reading a named element of the app's current page, and what the services recorded for the app's user.</summary>
    public static class AppScreen
    {
        /// <summary>Reads something of a named element of the current page on the UI thread.</summary>
        public static T Read<T, TElement>(this AppRun app, string name, Func<TElement, T> read)
        {
            return app.Phone.Read(() => read((TElement)((FrameworkElement)app.Phone.Page).FindName(name)));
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
