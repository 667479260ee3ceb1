/*
 * Shows the element when the bound value and the converter parameter read as the same boolean
 * through ConvertEx.SafeToBoolean, and collapses it otherwise. ConvertBack is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AllaRio.Util.ValueConverters
{

    public class BooleanVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A parameter that reads as false inverts the result: the element shows when the value
            // reads as false.
            Visibility visibility = ConvertEx.SafeToBoolean(value) == ConvertEx.SafeToBoolean(parameter)
                                    ? Visibility.Visible
                                    : Visibility.Collapsed;

            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
