/*
 * Binding converter that turns a NewsItemType into a bitmap icon. Video and Audio map to image
 * paths in the light or dark folder, chosen by Util.LightThemeEnabled, and converting back is not
 * supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using AllaRio.Util;

namespace ZalmeRen
{
    public class ItemTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value, including null or a value that is not a NewsItemType, leaves the
            // path empty.
            String imageName = String.Empty;

            // Equals on the boxed enum is true only for a NewsItemType of the same value, so a
            // plain int 3 does not match Video.
            if(NewsItemType.Video.Equals(value))
            {
                imageName = Util.LightThemeEnabled ? @"/Images/light/appbar.feature.video.rest.128.png" : @"/Images/dark/appbar.feature.video.rest.128.png"; 
            }
            else if(NewsItemType.Audio.Equals(value))
            {
                imageName = Util.LightThemeEnabled ? @"/Images/light/appbar.feature.audio.rest.128.png" : @"/Images/dark/appbar.feature.audio.rest.128.png"; 
            }

            return new System.Windows.Media.Imaging.BitmapImage(new Uri(imageName, UriKind.RelativeOrAbsolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
