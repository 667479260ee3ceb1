/*
 * Checks the settings page end to end and then the settings' defaults. The first test shares one
 * storage folder between two AppRun instances, so the second run is the same phone. That run must
 * read back the accent colour and the start page chosen by the first. The last test reads
 * UserSettings straight from an empty isolated storage root, with no app running.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;
using Xunit;
using static ZalmeRen.Tests.AppModel;

namespace ZalmeRen.Tests
{
    /// <summary>Job 12: the settings page, and the user settings' defaults.</summary>
    public class SettingsTests
    {
        [Fact]
        public void The_live_tile_accent_colour_and_article_cache_follow_the_settings_and_the_app_starts_on_the_tiles_group()
        {
            // Both AppRun blocks below get this folder, so settings written in the first are read
            // by the second.
            string storage = AppRun.NewStorage();
            string cache = Path.Combine(storage, "ArticleCache");
            using (var app = new AppRun(storage))
            {
                // The first article must be cached before the settings page opens; otherwise
                // "space used" would already read zero and the assertions on clearing would prove
                // nothing.
                Until(() => Directory.Exists(cache) && Directory.GetFiles(cache).Length > 0);
                Assert.DoesNotContain("space used: 0.00 kb", app.Do("tap settings"));
                // Choosing group 5 hides the headline-mode combo, and the schedule URL then
                // carries NoLiveTileGroup with the default Random mode.
                Assert.DoesNotContain("_cmbLiveTileHeadlineMode", app.Do("select _cmbLiveTileNewsItemGroup 5"));
                app.WaitForPrinted("tile schedule: Interval EveryHour http://www.redirect.example/r.aspx?rId=00037&rV0=NoLiveTileGroup&rV1=Random&");
                app.Do("select _cmbLiveTileNewsItemGroup 2");
                app.Do("select _cmbLiveTileHeadlineMode 0");
                // Group 2 with mode 0 gives SportsNews and Latest in the scheduled tile URL.
                app.WaitForPrinted("tile schedule: Interval EveryHour http://www.redirect.example/r.aspx?rId=00037&rV0=SportsNews&rV1=Latest&");
                app.Do("select _cmbAccentColor 2");
                // The accent is read as the string form of the CustomAccentBrush resource.
                Assert.Equal("#FFA200FF", Accent(app));
                // Clearing the cache reports zero space and removes every file from the
                // ArticleCache folder.
                Assert.Contains("space used: 0.00 kb", app.Do("tap _cmdClearArticleCache"));
                Assert.Empty(Directory.GetFiles(cache));
            }
            using (var app = new AppRun(storage))
            {
                Assert.Equal("#FFA200FF", Accent(app));
                // The app starts on the sports pivot because the live tile group is sports and
                // UseLiveTileGroupAsStartPage defaults to true.
                Assert.Equal("_piSports", app.Read<string, Panorama>("_panorama", p => ((FrameworkElement)p.DefaultItem).Name));
            }
        }

        [Fact]
        public void Hidden_categories_leave_the_main_page_and_the_profanity_filter_can_be_turned_off()
        {
            using (var app = new AppRun())
            {
                app.WaitForScreen("Local Team Loses With Dignity");
                app.Do("type _txtSearch rude");
                // Masking is on by default, so the first search shows the word masked.
                app.WaitForScreen("0: Mayor Says D@#$ On Air");
                app.Do("tap settings");
                // Both settings default to true. After these two checks, the sports pivot is gone
                // from the main page and the same search shows the word unmasked.
                app.Do("check _cbxCategorySports");
                app.Do("check _cbxProfanityFilter");
                string main = app.Do("back");
                Assert.DoesNotContain("_piSports", main);
                Assert.Contains("_piVideo", main);
                app.Do("type _txtSearch rude");
                app.WaitForScreen("0: Mayor Says Damn On Air");
            }
        }

        [Fact]
        public void Settings_never_written_read_as_their_defaults()
        {
            // A brand-new empty root means nothing has been written, so every getter below returns
            // its default.
            IsolatedStorageFile.Root = AppRun.NewStorage();
            Directory.CreateDirectory(IsolatedStorageFile.Root);
            var settings = new UserSettings();
            Assert.Equal(DateTime.MinValue, settings.FirstRunDate);
            // The run count reads 1, not 0, when nothing has been stored.
            Assert.Equal(1, settings.AppRunCount);
            Assert.False(settings.PromptForMarketplaceReviewComplete);
            Assert.Equal(NewsItemGroup.TodaysNews, settings.LiveTileOption.Group);
            Assert.Equal(HeadlineMode.Random, settings.LiveTileHeadlineModeOption.Mode);
            Assert.True(settings.UseLiveTileGroupAsStartPage && settings.UseProfanityFilter && settings.CheckForAppUpdates);
            Assert.True(settings.ShowCategoryToday && settings.ShowCategorySports && settings.ShowCategoryVideo && settings.ShowCategoryAudio
                && settings.ShowCategoryPopular && settings.ShowCategorySearch && settings.ShowCategoryFavorites && settings.ShowCategorySettings);
            Assert.Equal("PhoneAccentColor", settings.CustomAccentColor.ColorValue);
            // Setting FirstRunComplete alone still reads false. It reads true only once UserEmail
            // is set.
            settings.FirstRunComplete = true;
            Assert.False(settings.FirstRunComplete);
            settings.UserEmail = "reader@example.com";
            Assert.True(settings.FirstRunComplete);
        }

        /// <summary>
        /// Reads the resource through Phone.Read and compares its string form to the colour string
        /// set on the settings page.
        /// </summary>
        private static string Accent(AppRun app)
        {
            return app.Phone.Read(() => Convert.ToString(Application.Current.Resources["CustomAccentBrush"]));
        }
    }
}
