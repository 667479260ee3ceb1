/*
 * Tests the AllaRio.PhoneControls controls directly. A PopupEx is built on the UI thread over an
 * open article, holding a PanAndZoomImage whose transform the test keeps and reads after each
 * gesture. A Tile and the button behaviors are created on the dispatcher and clicked with
 * PerformClick. The behaviors' launches are caught through PhoneStandIn.Host's Reported event and
 * its message box answer, and both are put back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using AllaRio.PhoneControls;
using Xunit;

namespace ZalmeRen.Tests
{
    /// <summary>Job 24: PanAndZoomImage, PopupEx/PopupContainer, Tile; job 25: the behaviors.</summary>
    public class ControlTests
    {
        [Fact]
        public void A_PopupEx_over_the_article_hosts_a_PanAndZoomImage_until_back()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man");
                app.Do("select _lstTodaysNews 0");
                app.WaitForScreen("app bar:");
                // The transform is captured inside the UI-thread call, so later reads can poll it
                // without looking up the image again.
                CompositeTransform zoom = null;
                app.Phone.Read(() =>
                {
                    var image = new PanAndZoomImage();
                    var img = (Image)image.FindName("_img");
                    img.Width = 200;
                    img.Height = 100;
                    zoom = (CompositeTransform)img.RenderTransform;
                    new PopupEx { Title = "zoom", SubTitle = "the picture", Content = image }.Show(app.Phone.Page);
                    return 0;
                });
                string screen = app.Do("screen");
                Assert.Contains("_pageSubTitle: TextBlock the picture", screen);
                // The popup covers the page, so the article's app bar leaves the screen until back
                // closes the popup.
                Assert.DoesNotContain("app bar:", screen);
                Func<string> at = () => app.Phone.Read(() => zoom.ScaleX + " " + zoom.TranslateX + " " + zoom.TranslateY);

                // On a 200 by 100 image, a pinch of 2 gives offsets of -150 and -100, and the drag
                // of 50, 30 moves them to -100, -70. A further drag of 200 would bring the left
                // offset to +100 and uncover the frame, so it is refused. A pinch of 3 at scale 2
                // would reach 6, above the bound, so it changes nothing either.
                app.Do("pinch _img 2");
                Assert.Equal("2 -150 -100", at());
                app.Do("drag _img 50 30");
                Assert.Equal("2 -100 -70", at());
                app.Do("drag _img 200 0");
                Assert.Equal("2 -100 -70", at());
                app.Do("pinch _img 3");
                Assert.Equal("2 -100 -70", at());
                app.Do("doubletap _img");
                Assert.Equal("1 0 0", at());

                screen = app.Do("back");
                Assert.Contains("== /NewsItemPage.xaml ==", screen);
                Assert.DoesNotContain("the picture", screen);
                Assert.Contains("app bar:", screen);
            }
        }

        [Fact]
        public void A_Tile_caps_its_count_badge_and_raises_Click()
        {
            Deployment.Current.Dispatcher.Invoke(() =>
            {
                var tile = new Tile { TileName = "news" };
                var badge = (FrameworkElement)tile.FindName("_tileCount");
                int clicks = 0;
                tile.Click += (s, e) => clicks++;
                tile.TileCount = 150;
                // TileCount is kept between 0 and 99: 150 becomes 99 and -3 becomes 0. The badge
                // is collapsed when the count is zero.
                Assert.Equal(99, tile.TileCount);
                Assert.Equal(Visibility.Visible, badge.Visibility);
                tile.TileCount = -3;
                Assert.Equal(0, tile.TileCount);
                Assert.Equal(Visibility.Collapsed, badge.Visibility);
                ((Button)tile.FindName("_button")).PerformClick();
                Assert.Equal(1, clicks);
            });
        }

        [Fact]
        public void The_behaviors_launch_the_marketplace_and_a_message_box_and_clip_to_size()
        {
            var seen = new List<string>();
            Action<string> reported = what => seen.Add(what);
            PhoneStandIn.Host.Reported += reported;
            var answer = PhoneStandIn.Host.AnswerMessageBox;
            // Every message box the behaviors raise is recorded as caption | text and answered OK,
            // so no prompt waits for input.
            PhoneStandIn.Host.AnswerMessageBox = (text, caption, button) => { seen.Add(caption + " | " + text); return MessageBoxResult.OK; };
            try
            {
                Deployment.Current.Dispatcher.Invoke(() =>
                {
                    Click(new LaunchMarketplaceSearchBehavior { SearchTerm = "zalmeren" });
                    Click(new LaunchMarketplaceDetailsBehavior { AppId = "00000000-0000-0000-0000-00000000ad0f" });
                    // An AppId that is not a GUID launches nothing, which is why only three
                    // entries are expected.
                    Click(new LaunchMarketplaceDetailsBehavior { AppId = "not a guid" });
                    Click(new LaunchMessageBoxBehavior { Caption = "hello", Message = "there" });

                    var panel = new StackPanel();
                    // The behavior is attached before the size is set, so the assertion shows that
                    // the clip follows later size changes.
                    Interaction.GetBehaviors(panel).Add(new AutoClipBehavior());
                    panel.Width = 120;
                    panel.Height = 40;
                    Assert.Equal(new Rect(0, 0, 120, 40), ((RectangleGeometry)panel.Clip).Rect);
                });
            }
            finally
            {
                PhoneStandIn.Host.Reported -= reported;
                PhoneStandIn.Host.AnswerMessageBox = answer;
            }
            // The list is checked after the handlers are removed, and its order follows the order
            // of the clicks.
            Assert.Equal(new[] { "marketplace search: zalmeren | 0", "marketplace detail: 00000000-0000-0000-0000-00000000ad0f | Applications", "hello | there" }, seen);
        }

        /// <summary>
        /// Attaches the behavior to a new button and clicks it, so each behavior runs its click
        /// action once, on a button of its own.
        /// </summary>
        private static void Click(Behavior behavior)
        {
            var button = new Button();
            Interaction.GetBehaviors(button).Add(behavior);
            button.PerformClick();
        }
    }
}
