/*
 * Demo page for the control library: the constructor places a server-based ad in _pnlAds, and
 * three buttons open a browser page, a zoomable image in a popup, and an error report built from
 * an exception thrown and logged on the spot.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using AllaRio.PhoneControls;

namespace ControlsExample
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            InitializeComponent();

            var ad = new ServerBasedAdControl(new Uri("http://www.service-host.example/app/adservice.asmx"));
            _pnlAds.Children.Add(ad);
            ad.LoadRemoteAd();
        }

        private void _cmdBrowser_Click(object sender, RoutedEventArgs e)
        {
            new BrowserPage.Task { InitialUrl = "http://mobile.zalmeren.example/news/today.html" }.Show(this);
        }

        private void _cmdZoom_Click(object sender, RoutedEventArgs e)
        {
            var image = new PanAndZoomImage { Source = new BitmapImage(new Uri("http://media.newssite.example/images/articles/article-area-man-crossword.jpg")) };
            new PopupEx { Title = "ZOOM", SubTitle = "crossword", Content = image }.Show(this);
        }

        private void _cmdReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The exception is thrown only to be caught and logged, so LittleWatson has a
                // logged exception before ShowUxToHandlePreviousException runs below.
                throw new InvalidOperationException("a problem for the report");
            }
            catch (Exception ex)
            {
                LittleWatson.LogException(ex, "1.0", null, null, "_cmdReport_Click");
            }
            LittleWatson.ShowUxToHandlePreviousException(this, "support@allario.example", "ControlsExample");
        }
    }
}
