/*
 * Drives the article page's media and image features through the app's text commands. It plays a
 * video inline and full screen, with rotation and closing the ad, hands radio audio to the media
 * player, opens the article in the web browser, and pinches, drags and double-taps the article
 * image. The image tests size the image 400 by 300 through OnTheImage. After each gesture they
 * read its CompositeTransform back as scale and offsets, so the assertions show the zoom limits
 * and the refusal of moves that would uncover the frame.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Jobs 9, 10 and 11 on the article page: media, reading in the browser, zooming the image.</summary>
    public class ArticleMediaTests
    {
        [Fact]
        public void A_video_plays_on_the_page_and_full_screen_and_turning_the_phone_offers_to_close_the_ad()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Video: Cat Plays Piano Badly");
                app.Do("select _lstVideoNews 0");
                Assert.Contains("media http://media.newssite.example/video/cat-piano.mp4 Playing", app.Do("tap _cmdPlayPause"));
                Assert.Contains("cat-piano.mp4 Stopped", app.Do("tap _cmdViewVideo"));
                app.WaitForPrinted("> media player: http://media.newssite.example/video/cat-piano.mp4 | All");
                string landscape = app.Do("rotate landscape");
                Assert.DoesNotContain("_pageTitle", landscape);
                Assert.Equal(Orientation.Horizontal, app.Read<Orientation, UserControl>("_mediaVideo", v => ((StackPanel)v.FindName("_pnlControls")).Orientation));
                string closed = app.Do("tap _cmdCloseAd");
                Assert.DoesNotContain("_pnlAds", closed);
                Assert.DoesNotContain("_cmdCloseAd", closed);
                Assert.Contains("_pageTitle", app.Do("rotate portrait"));
                // Each step must log exactly one usage event for this user. Until polls because
                // the entries can arrive after the taps return.
                foreach (string logged in new[] { "c=ni-watch}", "c=ni-watch-fscr}", "c=ni-watch-land}", "c=ni-watch-ad-close}", "c=ni-watch-port}" })
                    Until(() => app.Logged(logged).Length == 1);
            }
        }

        [Fact]
        public void Radio_news_plays_on_the_page_and_in_the_media_player()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Fog Expected To Lift, Eventually");
                Assert.Contains("_mediaAudio: MediaElement media http://media.newssite.example/audio/radio-fog.mp3 Playing", app.Do("select _lstAudioNews 0"));
                app.Do("tap _cmdPlayAudio");
                app.WaitForPrinted("> media player: http://media.newssite.example/audio/radio-fog.mp3 | Pause, FastForward | Data");
            }
        }

        [Fact]
        public void Reading_in_the_browser_opens_the_mobile_article()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Area Man Finishes Entire Crossword");
                app.Do("select _lstTodaysNews 0");
                app.Do("tap _cmdViewArticle");
                app.WaitForPrinted("> web browser: http://mobile.zalmeren.example/articles/area-man-crossword.html");
                Until(() => app.Logged("d=Area Man Finishes Entire Crossword c=ni-text-fscr}").Length == 1);
            }
        }

        [Fact]
        public void Pinching_zooms_the_article_image_dragging_pans_it_and_a_double_tap_resets_it()
        {
            using (var app = OnTheImage())
            {
                // Scale 2 leaves offsets of -150 and -150. The drag then adds -50 and -20 to give
                // -200 and -170, and the double tap restores scale 1 at the origin.
                Assert.Equal("2 -150 -150", Gesture(app, "pinch _img 2"));
                Assert.Equal("2 -200 -170", Gesture(app, "drag _img -50 -20"));
                Assert.Equal("1 0 0", Gesture(app, "doubletap _img"));
            }
        }

        [Fact]
        public void The_zoom_stays_between_1_and_5_and_the_image_covers_its_frame()
        {
            using (var app = OnTheImage())
            {
                // A pinch of 6 goes past the upper bound of 5 and is ignored rather than clamped,
                // so the scale stays at 1. At scale 1 the image exactly fills its frame, so the
                // drag cannot move it.
                Assert.Equal("1 0 0", Gesture(app, "pinch _img 6"));
                Assert.Equal("1 0 0", Gesture(app, "drag _img -50 0"));
                Assert.Equal("2 -150 -150", Gesture(app, "pinch _img 2"));
                // A pinch is relative: 0.4 at scale 2 would give 0.8, below the lower bound of 1,
                // so nothing changes.
                Assert.Equal("2 -150 -150", Gesture(app, "pinch _img 0.4"));
                // A move that would leave a gap is refused whole, not trimmed. +200 would pull the
                // left edge past 0, and -300 would reach -450, beyond the -400 limit of an
                // 800-wide image in a 400-wide frame. -250 lands exactly on -400 and is kept.
                Assert.Equal("2 -150 -150", Gesture(app, "drag _img 200 0"));
                Assert.Equal("2 -150 -150", Gesture(app, "drag _img -300 0"));
                Assert.Equal("2 -400 -150", Gesture(app, "drag _img -250 0"));
                // 0.6 at scale 2 gives 1.2, and -80 is the farthest left a 480-wide image can sit
                // in the 400-wide frame.
                Assert.Equal("1.2 -80 -30", Gesture(app, "pinch _img 0.6"));
            }
        }

        /// <summary>The article with an image, laid out 400 by 300 as the phone's layout would.</summary>
        private static AppRun OnTheImage()
        {
            var app = new AppRun();
            app.WaitForScreen("Area Man Finishes Entire Crossword");
            app.Do("select _lstTodaysNews 0");
            // The size is set on the UI thread so that the transform works on known dimensions and
            // the expected offsets can be worked out. The returned bool is there only because Read
            // needs a result.
            app.Read<bool, Image>("_img", img => { img.Width = 400; img.Height = 300; return true; });
            return app;
        }

        private static string Gesture(AppRun app, string gesture)
        {
            app.Do(gesture);
            // The format keeps at most two decimals in the invariant culture, so 1.2 prints as 1.2
            // on any machine and whole values print without decimals.
            return app.Read<string, Image>("_img", img =>
            {
                var t = (CompositeTransform)img.RenderTransform;
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.##} {1:0.##} {2:0.##}", t.ScaleX, t.TranslateX, t.TranslateY);
            });
        }
    }
}
