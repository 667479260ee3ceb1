/*
 * Calls the util value converters and the app's ItemTypeToImageConverter directly through
 * IValueConverter.Convert with the invariant culture. It checks what they return for typical
 * values, for empty or wrong-typed input, and for their string parameters. The loading converters
 * are checked in pairs over the same cases: one is fed the loading state and the other the failed
 * state.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AllaRio.Util.Data;
using AllaRio.Util.ValueConverters;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 31: the value converters and the app's ItemTypeToImageConverter.</summary>
    public class ConverterTests
    {
        /// <summary>
        /// The target type defaults to object. Only the brush case passes Brush, and there the
        /// converter returns an ImageBrush instead of a BitmapImage.
        /// </summary>
        private static object Convert(IValueConverter converter, object value, object parameter, Type target = null)
        {
            return converter.Convert(value, target ?? typeof(object), parameter, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Converters_turn_bound_values_into_what_the_pages_show()
        {
            // A "False" parameter reverses BooleanVisibilityConverter, so false shows the element
            // and true hides it.
            Assert.Equal(Visibility.Visible, Convert(new BooleanVisibilityConverter(), false, "False"));
            Assert.Equal(Visibility.Collapsed, Convert(new BooleanVisibilityConverter(), true, "False"));
            Assert.Equal(0.25, Convert(new CollectionVisibilityConverter(), "true", null));
            Assert.Equal(1.0, Convert(new CollectionVisibilityConverter(), null, null));
            Assert.Equal(true, Convert(new DataLoadingStateToBooleanConverter(), DataLoadingState.LoadInProgress, null));
            Assert.Equal(false, Convert(new DataLoadingStateToBooleanConverter(), "not a state", null));
            Assert.Equal("3 items", Convert(new StringFormatConverter(), 3, "{0} items"));
            // Whitespace-only input gives an empty string, not the formatted text.
            Assert.Equal(string.Empty, Convert(new StringFormatConverter(), " ", "{0} items"));
            // Entities are decoded and the raw newline inside the paragraph is not kept. The
            // paragraph ends in two spaces and a line break, and the list item becomes a line
            // starting with "* " with its word masked by symbols.
            Assert.Equal("One & two  " + Environment.NewLine + "* b@#$%^@",
                Convert(new HtmlToSilverlightConverter(), "<p>One &amp;\n two</p><ul><li>bastard</li></ul>", "True"));

            var brush = (ImageBrush)Convert(new ImageThemePathConverterEx(), "/Images/{0}/add.png", "0", typeof(Brush));
            Assert.Equal("/Images/dark/add.png", ((BitmapImage)brush.ImageSource).UriSource.OriginalString);
            Assert.Equal("/Images/light/add.png", ((BitmapImage)Convert(new ImageThemePathConverterEx(), "/Images/{0}/add.png", "1")).UriSource.OriginalString);

            // An Application is made only when none exists, so this test can run after others that
            // have already made one.
            if (Application.Current == null)
                new Application();
            var itemType = new ZalmeRen.ItemTypeToImageConverter();
            Assert.Equal("/Images/dark/appbar.feature.video.rest.128.png", ((BitmapImage)Convert(itemType, ZalmeRen.NewsItemType.Video, null)).UriSource.OriginalString);
            // Text items have no icon: the converter still returns a BitmapImage, but with an
            // empty source path.
            Assert.Equal(string.Empty, ((BitmapImage)Convert(itemType, ZalmeRen.NewsItemType.TextOrImage, null)).UriSource.OriginalString);
        }

        [Theory]
        [InlineData(DataLoadingState.LoadInProgress, null, DataLoadingState.LoadFailed, Visibility.Visible)]
        [InlineData(DataLoadingState.LoadInProgress, "True", DataLoadingState.LoadFailed, Visibility.Collapsed)]
        [InlineData(DataLoadingState.LoadComplete, "1", DataLoadingState.LoadComplete, Visibility.Visible)]
        [InlineData(null, null, null, Visibility.Collapsed)]
        public void The_loading_converters_show_their_state_and_a_true_parameter_reverses_them(object loading, string parameter, object failed, Visibility expected)
        {
            // Each row runs both converters. With no parameter, the matching state is visible and
            // null is collapsed. Both "True" and "1" reverse the result, so LoadInProgress is
            // hidden and LoadComplete shows.
            Assert.Equal(expected, Convert(new DataLoadingToVisibilityConverter(), loading, parameter));
            Assert.Equal(expected, Convert(new DataLoadingFailedToVisibilityConverter(), failed, parameter));
        }
    }
}
