/*
 * Maps a bound DataLoadingState to a Visibility so an element shows only while the state is
 * LoadInProgress. A parameter that ConvertEx.SafeToBoolean reads as true inverts this: the element
 * is hidden during loading and shown in every other state, LoadComplete included.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AllaRio.Util.Data;

namespace AllaRio.Util.ValueConverters
{
  public class DataLoadingToVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      DataLoadingState valueAsState = DataLoadingState.Uninitialized;
      bool reverseBehavior = ConvertEx.SafeToBoolean(parameter);
      Visibility testVisibility = Visibility.Collapsed;
      try
      {
        // A value that cannot be unboxed to DataLoadingState, null included, leaves Uninitialized,
        // which gives Collapsed, or Visible when inverted.
        valueAsState = (DataLoadingState)value;
      }
      catch (Exception) { }

      switch (valueAsState)
      {
        case DataLoadingState.LoadInProgress:
          if (reverseBehavior)
            testVisibility = Visibility.Collapsed;
          else
            testVisibility = Visibility.Visible;
          break;

        case DataLoadingState.Uninitialized:
        case DataLoadingState.LoadFailed:
        default:
          if (reverseBehavior)
            testVisibility = Visibility.Visible;
          else
            testVisibility = Visibility.Collapsed;
          break;
      }

      return testVisibility;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Only one-way bindings work; converting back always throws.
      throw new NotImplementedException();
    }
  }
}
