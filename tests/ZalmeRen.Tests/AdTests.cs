using System;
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
        public void GenerateAndPlaceAdControl_places_no_ad_and_folds_the_ad_row()
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                var row = new RowDefinition { Height = new GridLength(80) };
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition());
                grid.RowDefinitions.Add(row);
                var ads = new StackPanel { Height = 80 };
                Grid.SetRow(ads, 1);
                grid.Children.Add(ads);

                Assert.Null(new AdManager(0).GenerateAndPlaceAdControl(ads, true, AdProvider.CalriVexServer, "publisher", "set", AdService));
                Assert.Equal(Visibility.Collapsed, ads.Visibility);
                Assert.Equal(0, ads.Height);
                Assert.Equal(0, row.Height.Value);
                Assert.Empty(ads.Children);
            });
        }

        [Fact]
        public void ServerBasedAdControl_shows_the_ad_the_service_returns()
        {
            Net.Ensure();
            ServerBasedAdControl ad = null;
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                ad = new ServerBasedAdControl(AdService);
                ad.LoadRemoteAd();
            });
            object content = null;
            Until(() =>
            {
                Deployment.Current.Dispatcher.Invoke(() => content = ad.Content);
                return content != null;
            });
            string text = null;
            Deployment.Current.Dispatcher.Invoke(() => text = ((TextBlock)((UserControl)content).Content).Text);
            Assert.Equal("sample ad: your ad here", text);
        }
    }
}
