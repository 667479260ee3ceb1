using System;
using System.Windows.Data;

namespace AllaRio.Util.ValueConverters
{
    public class CollectionVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// A true value dims the element to 0.25 opacity; anything else gives full opacity. Both
        /// are doubles, as the Opacity property takes.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (ConvertEx.SafeToBoolean(value))
            {
                return 0.25;
            }
            return 1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
