using System;
using System.Windows.Data;
using AllaRio.Util.Data;

namespace AllaRio.Util.ValueConverters
{
    /// <summary>
    /// This converter converts a DataLoadingState into a boolean value.
    /// </summary>
    public class DataLoadingStateToBooleanConverter : IValueConverter
    {
        /// <summary>
        /// A value that is not a DataLoadingState, including null, is treated as Uninitialized and
        /// gives false instead of throwing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataLoadingState state = DataLoadingState.Uninitialized;
            bool convertedValue = false;

            // Try to cast the value given in the parameters.
            try
            {
                state = (DataLoadingState)value;
            }
            catch (Exception)
            {
            }

            // Act on the specific state provided.
            switch (state)
            {
                    // Show the loading icon while LoadingInProgress.
                case DataLoadingState.LoadInProgress:
                    {
                        convertedValue = true;
                        break;
                    }
                default:
                    convertedValue = false;
                    break;
            }
            return convertedValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
