using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace AllaRio.Util.ValueConverters
{
    /// <summary>
    /// This class format incoming plain text or HTML input encoded string into a better output for
    /// display within Silverlight. This includes formatting for: LISTS (&gt;li&lt;) and NEWLINES/PARAGRAPHS (&gt;p&lt;)
    /// </summary>
    public class HtmlToSilverlightConverter : IValueConverter
    {
        /// <summary>
        /// Only strings are expected; any other non-empty value makes value as string null, and the
        /// regex step then throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value.ToString().Trim().Length == 0)
            {
                return string.Empty;
            }

            string originalValue = value as string;

            // Whitespace Clean-up 3: Remove multiple spaces.
            Regex r = new Regex(@"\s+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            originalValue = r.Replace(originalValue, " ");

            // Whitespace Clean-up 4: Replace ’ normal unicode letters.
            r = new Regex(@"’", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            originalValue = r.Replace(originalValue, "'");

            // Whitespace Clean-up 4: Replace ’ normal unicode letters.
            r = new Regex(@"â€™", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            originalValue = r.Replace(originalValue, "'");

            // Whitespace Clean-up 1: LI Opening Tags -> *
            r = new Regex(@"<li[^>]*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            originalValue = r.Replace(originalValue, Environment.NewLine + "* ");

            // Whitespace Clean-up 2: LI and P Opening Tags -> New Lines.
            r = new Regex(@"<p[^>]*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            originalValue = r.Replace(originalValue, Environment.NewLine + Environment.NewLine);

            // Any Tags -> " ".
            r = new Regex("<(.|\\n)*?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            originalValue = r.Replace(originalValue, " ");

            // Decode HTML entities.
            originalValue = HttpUtility.HtmlDecode(originalValue);

            // Filter out profanity, if requested.
            if (ConvertEx.SafeToBoolean(parameter))
            {
                originalValue = NaiveProfanityFilter.Current.SanitizeEx(originalValue);
            }

            // Clean up any dirty leftover whitespaces.
            originalValue = originalValue.Trim();

            // Return a clean string.
            return originalValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
