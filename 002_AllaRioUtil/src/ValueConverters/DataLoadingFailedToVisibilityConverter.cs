/*
 * Maps a bound DataLoadingState to a Visibility so an element shows only when loading failed. The
 * parameter goes through ConvertEx.SafeToBoolean, and when that gives true the result is inverted,
 * so the element shows in every state except LoadFailed.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AllaRio.Util.Data;

namespace AllaRio.Util.ValueConverters
{
	public class DataLoadingFailedToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			DataLoadingState valueAsState = DataLoadingState.Uninitialized;
			// A null parameter fails bool.Parse and then converts to int 0, so it gives false;
			// "True" or 1 give true.
			bool reverseBehavior = ConvertEx.SafeToBoolean(parameter);
			Visibility testVisibility = Visibility.Collapsed;
			try
			{
				// Unboxing fails for null or any other type; the state then stays Uninitialized
				// and takes the default branch.
				valueAsState = (DataLoadingState)value;
			}
			catch (Exception) { }
			
			switch (valueAsState)
			{
				case DataLoadingState.LoadFailed:
					if (reverseBehavior)
						testVisibility = Visibility.Collapsed;
					else
						testVisibility = Visibility.Visible;
					break;
				
				case DataLoadingState.Uninitialized:
				case DataLoadingState.LoadComplete:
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
			throw new NotImplementedException();
		}
	}
}
