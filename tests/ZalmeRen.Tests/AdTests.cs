/*
 * Checks that AdManager.GenerateAndPlaceAdControl puts a single ServerBasedAdControl into the
 * panel when ads are on, and returns null and folds the panel and its grid row to zero height when
 * they are off. Also checks that a ServerBasedAdControl ends up with the UserControl the ad
 * service sends back, or with null content when ad.xaml in Net.Data holds other markup.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using AllaRio.PhoneControls;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 18: AdManager and ServerBasedAdControl.</summary>
    public class AdTests
    {
        private static readonly Uri AdService = new Uri("http://www.service-host.example/app/adservice.asmx");

        [Fact]
        public void GenerateAndPlaceAdControl_places_the_ad_or_folds_the_ad_row_when_ads_are_off()
        {
            Net.Ensure();
            // Invoke rethrows a failed assertion from the UI thread wrapped in
            // TargetInvocationException, so the test still fails on it.
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                var row = new RowDefinition { Height = new GridLength(80) };
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(row);
                var ads = new StackPanel { Height = 80 };
                Grid.SetRow(ads, 1);
                grid.Children.Add(ads);
                var manager = new AdManager(0);

                UIElement ad = manager.GenerateAndPlaceAdControl(ads, true, AdProvider.CalriVexServer, "publisher", "set", AdService);
                Assert.IsType<ServerBasedAdControl>(ad);
                Assert.Same(ad, Assert.Single(ads.Children));
                Assert.Equal(Visibility.Visible, ads.Visibility);

                Assert.Null(manager.GenerateAndPlaceAdControl(ads, false, AdProvider.CalriVexServer, "publisher", "set", AdService));
                Assert.Equal(Visibility.Collapsed, ads.Visibility);
                Assert.Equal(0, ads.Height);
                Assert.Equal(0, row.Height.Value);
            });
        }

        [Fact]
        public void ServerBasedAdControl_shows_the_ad_the_service_returns_and_nothing_for_markup_that_is_no_user_control()
        {
            Assert.Equal("sample ad: your ad here", ((TextBlock)((UserControl)LoadAd()).Content).Text);

            string file = Path.Combine(Net.Data, "ad.xaml");
            string sample = File.ReadAllText(file);
            // For the second load the ad is a bare TextBlock; the finally puts the sample back, so
            // other tests still get the original ad even when the assertion fails.
            File.WriteAllText(file, "<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Text=\"not an ad\"/>");
            try
            {
                Assert.Null(LoadAd());
            }
            finally
            {
                File.WriteAllText(file, sample);
            }
        }

        /// <summary>The content of a ServerBasedAdControl once its ad has come back.</summary>
        private static object LoadAd()
        {
            Net.Ensure();
            ServerBasedAdControl ad = null;
            bool completed = false;
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                ad = new ServerBasedAdControl(AdService);
                ad.AdService.GetAdCompleted += (s, e) => completed = true;
                ad.LoadRemoteAd();
            });
            // The GetAdCompleted handler sets completed; Until polls it every 50 ms for up to 10
            // seconds and fails if it is still false, and only after that is Content read on the
            // UI thread.
            Until(() => completed);
            object content = null;
            Deployment.Current.Dispatcher.Invoke(() => content = ad.Content);
            return content;
        }
    }
}
