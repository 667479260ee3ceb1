/*
 * Builds a BitmapImage, or an ImageBrush when the target type is Brush, from a bound URI template
 * whose {0} placeholder is filled with "dark" or "light". The converter parameter picks the word.
 * It is read as an int, narrowed to byte and cast to Visibility, so 0 (Visible) gives "dark" and 1
 * (Collapsed) gives "light".
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace AllaRio.Util.ValueConverters
{
  public class ImageThemePathConverterEx : IValueConverter
  {
    private static Dictionary<string, BitmapImage> _imageCache = new Dictionary<string, BitmapImage>();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      string templatedUriString = value as string;
      // A null or unparsable parameter reads as 0 and so picks "dark".
      Visibility imageVisibility = (Visibility)(byte)ConvertEx.SafeToInt32(parameter);

      // Determine theme add-on
      string themeAddin = string.Empty;
      // Any other number leaves the placeholder empty; for example "/img/add.{0}.png" becomes
      // "/img/add..png".
      switch (imageVisibility)
      {
        case Visibility.Visible:
          themeAddin = "dark";
          break;
        case Visibility.Collapsed:
          themeAddin = "light";
          break;
      }
      string imageUriString = string.Format(templatedUriString, themeAddin);
      object returnValue = null;
      // Brush targets accept relative or absolute URIs and draw the image centered at its natural
      // size; other targets need a relative URI.
      if (targetType.Equals(typeof(Brush)))
      {
        ImageBrush imageBrush = new ImageBrush()
        {
          ImageSource = new BitmapImage(new Uri(imageUriString, UriKind.RelativeOrAbsolute)),
          Stretch = Stretch.None,
          AlignmentX = AlignmentX.Center
        };
        returnValue = imageBrush;
      }
      else
      {
        returnValue = new BitmapImage(new Uri(imageUriString, UriKind.Relative));
      }

      return returnValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
