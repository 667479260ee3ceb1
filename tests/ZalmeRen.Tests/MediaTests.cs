/*
 * Walks the video player on a video article. It checks the preview and full length shown before
 * play, the transport buttons and the states they print, and that rewind and stop are disabled
 * once stopped at zero. It then checks the controls panel's orientation and grid column in each
 * rotation, and that property-change ticks stop after the page is left.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 23: MediaElementEx on a video article.</summary>
    public class MediaTests
    {
        [Fact]
        public void The_transport_buttons_play_pause_seek_and_stop_and_the_controls_follow_the_orientation()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Cat Plays Piano");
                app.Do("select _lstVideoNews 0");
                string screen = app.WaitForScreen("TextBlock 00:03:00");
                Assert.DoesNotContain("connecting...", screen);
                Assert.Contains("_imgPreview", screen);
                Assert.Contains("cat-piano.mp4 Playing", app.Do("tap _cmdPlayPause"));
                // Reading the waits from a start at zero, two fast-forwards reach 00:00:10 and one
                // rewind returns to 00:00:05, so each tap moves five seconds.
                app.Do("tap _cmdFastForward");
                app.Do("tap _cmdFastForward");
                app.WaitForScreen("TextBlock 00:00:10");
                app.Do("tap _cmdRewind");
                app.WaitForScreen("TextBlock 00:00:05");
                Assert.Contains("cat-piano.mp4 Paused", app.Do("tap _cmdPlayPause"));
                Assert.Contains("cat-piano.mp4 Stopped", app.Do("tap _cmdStop"));
                screen = app.WaitForScreen("TextBlock 00:00:00");
                Assert.Contains("_cmdRewind: HyperlinkButton (rewind) (disabled)", screen);
                Assert.Contains("_cmdStop: HyperlinkButton (stop) (disabled)", screen);

                // The panel is fetched once through FindName, and every later read after a
                // rotation inspects that same element.
                var controls = app.Read<StackPanel, UserControl>("_mediaVideo", v => (StackPanel)v.FindName("_pnlControls"));
                app.Do("rotate landscape");
                Assert.Equal(Orientation.Horizontal, app.Phone.Read(() => controls.Orientation));
                Assert.Equal(0, app.Phone.Read(() => Grid.GetColumn(controls)));
                app.Do("rotate portrait");
                Assert.Equal(Orientation.Vertical, app.Phone.Read(() => controls.Orientation));

                // Off its page, the control no longer ticks its position.
                int ticks = 0;
                // The handler is attached on the UI thread through Read. Interlocked keeps the
                // counter exact however the handler's increments interleave with the test thread's
                // reads.
                app.Read<int, INotifyPropertyChanged>("_mediaVideo", v => { v.PropertyChanged += (s, e) => Interlocked.Increment(ref ticks); return 0; });
                Until(() => ticks > 0);
                app.Do("back");
                // The first pause lets updates already under way finish. The count taken then must
                // not change during the next half second.
                Thread.Sleep(300);
                int left = ticks;
                Thread.Sleep(500);
                Assert.Equal(left, ticks);
            }
        }
    }
}
