using System;
using System.Windows.Data;

namespace AllaRio.Util.ValueConverters
{
    /// <summary>
    /// This converter formats a value into a final human-read-able string.
    /// </summary>
    /// <remarks>
    /// It takes the string stored in the "parameter" as a template.
    /// The bound value is injected into the {0} slot of the template.
    /// </remarks>
    public class StringFormatConverter : IValueConverter
    {
        /// <summary>
        /// An empty, null or whitespace-only value yields an empty string, so the template text
        /// never shows alone. A non-empty value needs a non-null parameter, which is used as the
        /// format string with the culture passed in.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value.ToString().Trim().Length == 0)
            {
                return string.Empty;
            }

            string newParameter = parameter.ToString();
            return string.Format(culture, newParameter, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
