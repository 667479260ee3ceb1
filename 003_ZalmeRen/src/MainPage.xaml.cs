/*
 * Code-behind for the main panorama page, which ties the shared view model to on-screen behaviour:
 * it reacts to view-model property changes, drives a timed background-download notice and a timed
 * ad rotation, and shows one-off prompts for crash logs, app updates, operation feedback and
 * marketplace reviews. Per-session flags live in fields and are copied to the page State
 * dictionary on navigation away, then copied back only when a fresh page instance is created. List
 * controls are collapsed on leaving and re-shown about half a second after arrival by a short
 * background worker. Most user actions log a usage key to the view model and launch a phone task
 * or a child page, swallowing exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using AllaRio.PhoneControls;
using AllaRio.Util;
using AllaRio.Util.Data;
using System.Threading;
using System.Windows.Threading;

namespace ZalmeRen
{
    public partial class MainPage : PhoneApplicationPage
    {
        // Constructor
        public MainPage()
        {
            // The view model is the data context for all bindings, and its change events drive the
            // refresh spinner, the download notice and the feedback prompt.
            InitializeComponent();

            DataContext = App.ViewModel;
            Loaded += new RoutedEventHandler(MainPage_Loaded);

            App.ViewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModel_PropertyChanged);
            // A newly constructed page (including one rebuilt after the app was tombstoned) is
            // marked new so OnNavigatedTo knows to copy the saved session flags back from State.
            _newPageInstance = true;
        }

        /// <summary>
        /// Guards the crash-log upload so it runs at most once per page instance, even though
        /// Loaded fires on every return to the page.
        /// </summary>
        bool _littleWatsonComplete = false;
        /// <summary>
        /// Current page of search results, starting at 1; Search sends this field, and the "more
        /// results" entry increments it.
        /// </summary>
        int _searchPage = 1;
        /// <summary>
        /// Stays true until the user declines an update, so the prompt can show on each Loaded
        /// until then.
        /// </summary>
        bool _checkForUpdatesThisSession = true;
        /// <summary>
        /// Cleared after the first operation-feedback prompt, limiting that prompt to one per
        /// session.
        /// </summary>
        bool _askForErrorFeedbackThisSession = true;
        /// <summary>
        /// Set once the internal ad has been shown; later Loaded calls then place only the
        /// configured ad.
        /// </summary>
        bool _internalAdDisplayComplete = false;
        bool _newPageInstance;
        /// <summary>
        /// Non-null while the download-notice sequence is running, which stops a second sequence
        /// from starting alongside it.
        /// </summary>
        DispatcherTimer _bgDownloadTimer;

        /// <summary>
        /// Dispatches on the changed property's name; other properties are ignored.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "LastOperationResponse")
            {
                HandleLastOperationResponse();
            }
            else if (e.PropertyName == "BackgroundThreadPoolWorking")
            {
                if (App.ViewModel.BackgroundThreadPoolWorking == true)
                {
                    _refreshIconRotation.Begin();

                    // The notice is offered only while the user has seen it fewer than five times,
                    // and only when no sequence is already running.
                    if (App.UserSettings.BackgroundDownloadMessageShownCount < 5 && _bgDownloadTimer == null)
                    {
                        int firstTickInterval = 3;
                        int secondTickInterval = 5;
                        int thirdTickInterval = 4;

                        // The timer's interval doubles as its state: 3 s marks the first tick, 5 s
                        // the second and 4 s the third, so the three values must stay distinct or
                        // the branches below stop telling the ticks apart.
                        _bgDownloadTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(firstTickInterval) };
                        _bgDownloadTimer.Tick += (s, args) =>
                        {
                            // First tick, 3 s after work started: if the pool is still busy and
                            // the notice is hidden, slide it in and count the showing; otherwise
                            // end the sequence without showing anything.
                            if (_bgDownloadTimer.Interval == TimeSpan.FromSeconds(firstTickInterval))
                            {
                                _bgDownloadTimer.Interval = TimeSpan.FromSeconds(secondTickInterval);

                                if (App.ViewModel.BackgroundThreadPoolWorking == true && _backgroundDownloadContainer != null && _backgroundDownloadContainer.Opacity == 0)
                                {
                                    _bgDlEnterStoryboard.Begin();
                                    App.UserSettings.BackgroundDownloadMessageShownCount++;
                                }
                                else
                                {
                                    _bgDownloadTimer.Stop();
                                    _bgDownloadTimer = null;
                                }
                            }
                            else if (_bgDownloadTimer.Interval == TimeSpan.FromSeconds(secondTickInterval))
                            {
                                if (App.ViewModel.BackgroundThreadPoolWorking == true)
                                {
                                    _bgDownloadTimer.Interval = TimeSpan.FromSeconds(thirdTickInterval);
                                }
                                else
                                {
                                    _bgDownloadTimer.Stop();
                                    _bgDownloadTimer = null;

                                    if (_backgroundDownloadContainer != null && _backgroundDownloadContainer.Opacity > 0)
                                    {
                                        _bgDlExitStoryboard.Begin();
                                    }
                                }
                            }
                            else
                            {
                                _bgDownloadTimer.Stop();
                                _bgDownloadTimer = null;

                                if (_backgroundDownloadContainer != null && _backgroundDownloadContainer.Opacity > 0)
                                {
                                    _bgDlExitStoryboard.Begin();
                                }
                            }
                        };

                        _bgDownloadTimer.Start();
                    }
                }
                else
                {
                    _refreshIconRotation.Stop();
                }
            }
        }

        /// <summary>
        /// Runs on each appearance of the page, so each step below is guarded by a flag or
        /// condition to avoid repeating work.
        /// </summary>
        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Little Watson check
            if (!_littleWatsonComplete && LittleWatson.PreviousExceptionExists())
            {
                _littleWatsonComplete = true;
                string exceptionInfo = LittleWatson.GetPreviousExceptionInfo();
                // The previous session's crash details are handed to the view model for logging.
                App.ViewModel.LogCrashInfo(exceptionInfo);
            }

            // toggle additional elements
            _cmdAdFree.Visibility = Visibility.Collapsed;

            // set about panel width
            _pnlAbout.Width = 550;

            // Reload when data is neither loaded nor loading, or when the last refresh is stale;
            // for example a refresh 31 minutes ago triggers a reload even if a load is already in
            // progress or complete.
            if ((App.ViewModel.TodaysNewsLoadingState.Equals(DataLoadingState.LoadComplete) == false
                && App.ViewModel.TodaysNewsLoadingState.Equals(DataLoadingState.LoadInProgress) == false)
                || App.ViewModel.LastDataRefresh < DateTime.Now.AddMinutes(-30))
            {
                App.ViewModel.LoadAllDataAsync();
            }

            // Both branches first place the ad chosen by the settings for this page's index in the
            // per-page provider, publisher and ad-set lists.
            if (_internalAdDisplayComplete == true)
            {
                int index = (int)ApplicationPagesWithAds.MainPage;
                App.AdManager.GenerateAndPlaceAdControl(_pnlAds,
                    App.AppSettings.ShowAds,
                    App.AppSettings.GetAdProvider(index),
                    App.AppSettings.AdPublisherIdList[index],
                    App.AppSettings.AdSetIdList[index],
                    new Uri("http://www.service-host.example/app/adservice.asmx"));
            }
            else
            {
                int index = (int)ApplicationPagesWithAds.MainPage;
                App.AdManager.GenerateAndPlaceAdControl(_pnlAds,
                    App.AppSettings.ShowAds,
                    App.AppSettings.GetAdProvider(index),
                    App.AppSettings.AdPublisherIdList[index],
                    App.AppSettings.AdSetIdList[index],
                    new Uri("http://www.service-host.example/app/adservice.asmx"));

                // The timer interval is again used as state: 1 s means "show the internal ad
                // next", 20 s means "put the configured ad back".
                int firstTickInterval = 1;
                DispatcherTimer adTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(firstTickInterval) };

                adTimer.Tick += (tSender, tArgs) =>
                {
                    // First tick after 1 s: switch the interval to 20 s, mark the internal ad as
                    // done and place it; errors are ignored so a failed ad never affects the page.
                    if (adTimer.Interval == TimeSpan.FromSeconds(firstTickInterval))
                    {
                        try
                        {
                            adTimer.Interval = TimeSpan.FromSeconds(20);
                            _internalAdDisplayComplete = true;
                            App.AdManager.GenerateAndPlaceAdControl(_pnlAds,
                                true,
                                AdProvider.Internal,
                                null,
                                null,
                                new Uri("http://www.service-host.example/app/adservice.asmx"));
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        // Second tick 20 s later: stop the timer and restore the configured ad,
                        // giving the internal ad a 20-second slot once per session.
                        try
                        {
                            adTimer.Stop();

                            index = (int)ApplicationPagesWithAds.MainPage;
                            App.AdManager.GenerateAndPlaceAdControl(_pnlAds,
                                App.AppSettings.ShowAds,
                                App.AppSettings.GetAdProvider(index),
                                App.AppSettings.AdPublisherIdList[index],
                                App.AppSettings.AdSetIdList[index],
                                new Uri("http://www.service-host.example/app/adservice.asmx"));
                        }
                        catch (Exception) { }
                    }
                };

                adTimer.Start();
            }

            // various checks
            CheckForUpdates();
            // Covers a response that arrived before the page was shown, since the change event
            // alone would have been handled while the page was not visible.
            HandleLastOperationResponse();

            #region Rate It

            // Display RateIt messagebox if appropriate
            if (App.UserSettings.PromptForMarketplaceReviewComplete == false)
            {
                // Prompts once the first run is more than a month old or the app has run over 30
                // times; for example a first run 35 days ago qualifies even with only 3 runs.
                if (App.UserSettings.FirstRunDate.AddMonths(1) < DateTime.Today || App.UserSettings.AppRunCount > 30)
                {
                    // Set before the message box is shown, so the prompt never repeats, whether
                    // the user accepts or cancels.
                    App.UserSettings.PromptForMarketplaceReviewComplete = true;

                    // Whole days since first run, logged with the run count, for example "35 days
                    // | 3 runs".
                    var daysBetween = (DateTime.Today - App.UserSettings.FirstRunDate).Days;
                    App.ViewModel.LogUsageToService("mktp-rev-prompt", string.Format("{0} days | {1} runs", daysBetween, App.UserSettings.AppRunCount));

                    MessageBoxResult mbresult = MessageBox.Show(
                        string.Format("We noticed you've used the app quite a bit or for quite a while. If you like it - we'd love a glowing, 5-star, super-awesome review in the marketplace.{0}{0}Want to do that now?", Environment.NewLine),
                        string.Format("admit it - you love this app{0}(um, we think)", Environment.NewLine),
                        MessageBoxButton.OKCancel);

                    if (mbresult == MessageBoxResult.OK)
                    {
                        MainPage.ReviewInMarketplace("frequent user");
                    }
                }
            }

            #endregion Rate It

        }

        /// <summary>
        /// Called both from the change event and from Loaded; shows at most one feedback prompt per
        /// session and always clears the pending response so it is handled only once.
        /// </summary>
        void HandleLastOperationResponse()
        {
            if (App.ViewModel.LastOperationResponse != null)
            {
                // A response that does not ask for user input, or that arrives after the session's
                // prompt was used, is discarded without a message.
                if (_askForErrorFeedbackThisSession == true && App.ViewModel.LastOperationResponse.PromptUser == true)
                {
                    _askForErrorFeedbackThisSession = false;
                    var mbresult = MessageBox.Show(
                        App.ViewModel.LastOperationResponse.MessageToUser,
                        "please pardon the interruption",
                        MessageBoxButton.OKCancel);

                    if (mbresult == MessageBoxResult.OK)
                    {
                        try
                        {
                            App.ViewModel.LogUsageToService("op-resp-start", App.ViewModel.LastOperationResponse.OperationId);
                            // The mail body puts two blank lines, the response's body template,
                            // four blank lines and the short user id in that order, using the
                            // platform newline.
                            var email = new EmailComposeTask()
                            {
                                To = CommonConstants.EmailDefaultToAddress,
                                Subject = App.ViewModel.LastOperationResponse.UserResponseSubjectTemplate,
                                Body = string.Format(
                                    "Thanks for helping us out. Can you let us know:{0}{0}{1}{0}{0}{0}{0}app id: {2}",
                                    Environment.NewLine,
                                    App.ViewModel.LastOperationResponse.UserResponseBodyTemplate,
                                    App.ViewModel.UserIdShort)
                            };
                            email.Show();
                        }
                        catch (System.InvalidOperationException)
                        { }
                        catch (Exception)
                        { }
                    }
                    else
                    {
                        App.ViewModel.LogUsageToService("op-resp-deny", App.ViewModel.LastOperationResponse.OperationId);
                    }
                }

                // Cleared whether or not a prompt was shown, so a later Loaded call finds nothing
                // to handle.
                App.ViewModel.LastOperationResponse = null;
            }
        }

        /// <summary>
        /// Writes a value into the page State dictionary, replacing any existing entry; any failure
        /// is swallowed so saving state can never stop navigation.
        /// </summary>
        void PreserveState(string name, object value)
        {
            try
            {
                if (base.State.ContainsKey(name))
                {
                    base.State.Remove(name);
                }

                base.State[name] = value;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Reads a saved value back from State; a missing key, or a stored value that does not cast
        /// to T, yields the supplied default. For example RestoreState(LastPanoramaItemIndex, 0)
        /// returns 3 if 3 was saved and 0 if nothing was.
        /// </summary>
        T RestoreState<T>(string name, T defaultValue)
        {
            try
            {
                if (base.State.ContainsKey(name))
                {
                    return (T)base.State[name];
                }
            }
            catch (Exception) { }
            return defaultValue;
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);

            // The lists and about panel are collapsed on leaving; bw_RunWorkerCompleted makes them
            // visible again shortly after the page is next shown.
            _lstFavorites.Visibility = Visibility.Collapsed;
            _lstPopular.Visibility = Visibility.Collapsed;
            _lstSearchResults.Visibility = Visibility.Collapsed;
            _lstAudioNews.Visibility = Visibility.Collapsed;
            _lstSportsNews.Visibility = Visibility.Collapsed;
            _lstVideoNews.Visibility = Visibility.Collapsed;
            _pnlAbout.Visibility = Visibility.Collapsed;

            // Session flags are saved so they survive the app being tombstoned and the page being
            // rebuilt.
            PreserveState(PageState.AskForErrorFeedbackThisSession, _askForErrorFeedbackThisSession);
            PreserveState(PageState.InternalAdDisplayComplete, _internalAdDisplayComplete);
            PreserveState(PageState.CheckForUpdatesThisSession, _checkForUpdatesThisSession);
            PreserveState(PageState.LastPanoramaItemIndex, _panorama != null ? _panorama.SelectedIndex : 0);

            // Marking the instance as no longer new means that, if this same instance is shown
            // again, its live fields are kept rather than overwritten from State.
            _newPageInstance = false;
            // Written last and used by OnNavigatedTo as the sign that a full set of saved values
            // exists.
            PreserveState(PageState.PageStatePreserved, true);
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            // Each panorama section is shown or hidden according to its category setting on every
            // arrival, so changes made on the settings page take effect when returning here.
            _piToday.Visibility = App.UserSettings.ShowCategoryToday ? Visibility.Visible : Visibility.Collapsed;
            _piFavorites.Visibility = App.UserSettings.ShowCategoryFavorites ? Visibility.Visible : Visibility.Collapsed;
            _piPopular.Visibility = App.UserSettings.ShowCategoryPopular ? Visibility.Visible : Visibility.Collapsed;
            _piSearch.Visibility = App.UserSettings.ShowCategorySearch ? Visibility.Visible : Visibility.Collapsed;
            _piAudio.Visibility = App.UserSettings.ShowCategoryAudio ? Visibility.Visible : Visibility.Collapsed;
            _piSports.Visibility = App.UserSettings.ShowCategorySports ? Visibility.Visible : Visibility.Collapsed;
            _piVideo.Visibility = App.UserSettings.ShowCategoryVideo ? Visibility.Visible : Visibility.Collapsed;
            _piAbout.Visibility = App.UserSettings.ShowCategorySettings ? Visibility.Visible : Visibility.Collapsed;

            // A fresh worker is created on each arrival; it only waits 500 ms, after which its
            // completion handler re-shows the lists collapsed in OnNavigatedFrom.
            var bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            bw.RunWorkerAsync();

            if (App.UserSettings.UseLiveTileGroupAsStartPage == true)
            {
                // Start on the section matching the live tile's group; a hidden or unmapped group
                // falls back to today's section.
                _panorama.DefaultItem = GetPanoramaItemFromNewsItemGroup(App.UserSettings.LiveTileOption.Group);
            }

            if (base.State.ContainsKey(PageState.PageStatePreserved))
            {
                // Flags are restored only for a rebuilt instance, because an instance that stayed
                // alive still holds current values.
                if (_newPageInstance == true)
                {
                    _askForErrorFeedbackThisSession = RestoreState(PageState.AskForErrorFeedbackThisSession, true);
                    _checkForUpdatesThisSession = RestoreState(PageState.CheckForUpdatesThisSession, true);
                    _internalAdDisplayComplete = RestoreState(PageState.InternalAdDisplayComplete, false);
                }

                // The saved panorama position is restored whenever saved state exists, new
                // instance or not.
                int defaultPanoramaItemIndex = RestoreState(PageState.LastPanoramaItemIndex, 0);

                if (_panorama != null && defaultPanoramaItemIndex >= 0)
                {
                    // Setting DefaultItem is queued through the thread pool and back to the
                    // dispatcher so it runs after the current navigation work; because it runs
                    // later, it overrides the live-tile start section chosen above.
                    ThreadPool.QueueUserWorkItem(delegate(object x)
                    {
                        this.Dispatcher.BeginInvoke(delegate
                        {
                            _panorama.DefaultItem = _panorama.Items[defaultPanoramaItemIndex];
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Maps a news group to its panorama section; a hidden target section throws, and the catch
        /// turns that into today's section plus a logged "ex-get-pi" message. For example AudioNews
        /// with audio hidden returns _piToday. Groups without their own case, such as favorites or
        /// search, also map to today's section.
        /// </summary>
        private PanoramaItem GetPanoramaItemFromNewsItemGroup(NewsItemGroup group)
        {
            PanoramaItem panoramaItem = _piToday;

            try
            {
                switch (group)
                {
                    case NewsItemGroup.TodaysNews:
                        if (App.UserSettings.ShowCategoryToday == false)
                        {
                            throw new InvalidOperationException(string.Format("cannot get hidden PanoramaItem {0}", group));
                        }
                        panoramaItem = _piToday;
                        break;
                    case NewsItemGroup.AudioNews:
                        if (App.UserSettings.ShowCategoryAudio == false)
                        {
                            throw new InvalidOperationException(string.Format("cannot get hidden PanoramaItem {0}", group));
                        }
                        panoramaItem = _piAudio;
                        break;
                    case NewsItemGroup.SportsNews:
                        if (App.UserSettings.ShowCategorySports == false)
                        {
                            throw new InvalidOperationException(string.Format("cannot get hidden PanoramaItem {0}", group));
                        }
                        panoramaItem = _piSports;
                        break;
                    case NewsItemGroup.VideoNews:
                        if (App.UserSettings.ShowCategoryVideo == false)
                        {
                            throw new InvalidOperationException(string.Format("cannot get hidden PanoramaItem {0}", group));
                        }
                        panoramaItem = _piVideo;
                        break;
                    default:
                        if (App.UserSettings.ShowCategoryToday == false)
                        {
                            throw new InvalidOperationException(string.Format("cannot get hidden PanoramaItem {0}", group));
                        }
                        panoramaItem = _piToday;
                        break;
                }

            }
            catch(Exception ex)
            {
                panoramaItem = _piToday;
                App.ViewModel.LogUsageToService("ex-get-pi", ex.Message);
            }

            return panoramaItem;
        }

        /// <summary>
        /// Runs on a worker thread; it unhooks itself and simply sleeps 500 ms to delay the
        /// completion handler.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            var bw = sender as BackgroundWorker;
            bw.DoWork -= new DoWorkEventHandler(bw_DoWork);

            Thread.Sleep(500);
        }

        /// <summary>
        /// Raised back on the UI thread, where it unhooks itself and re-shows each list according
        /// to its category setting.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var bw = sender as BackgroundWorker;
            bw.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);


            _lstFavorites.Visibility = App.UserSettings.ShowCategoryFavorites ? Visibility.Visible : Visibility.Collapsed;
            _lstPopular.Visibility = App.UserSettings.ShowCategoryPopular ? Visibility.Visible : Visibility.Collapsed;
            _lstSearchResults.Visibility = App.UserSettings.ShowCategorySearch ? Visibility.Visible : Visibility.Collapsed;
            _lstAudioNews.Visibility = App.UserSettings.ShowCategoryAudio ? Visibility.Visible : Visibility.Collapsed;
            _lstSportsNews.Visibility = App.UserSettings.ShowCategorySports ? Visibility.Visible : Visibility.Collapsed;
            _lstVideoNews.Visibility = App.UserSettings.ShowCategoryVideo ? Visibility.Visible : Visibility.Collapsed;
            _pnlAbout.Visibility = App.UserSettings.ShowCategorySettings ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Enter starts a fresh search from page 1; moving focus to the search button takes focus
        /// off the text box.
        /// </summary>
        private void _txtSearchTerm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                _cmdSearch.Focus();

                _searchPage = 1;
                Search(_searchPage);
            }
        }

        private void _cmdSearch_Click(object sender, RoutedEventArgs e)
        {
            _searchPage = 1;
            Search(_searchPage);
        }

        /// <summary>
        /// Does nothing when the search text is null or empty; the page sent is the _searchPage
        /// field, and the log key carries it, for example "srch-p2" for page 2.
        /// </summary>
        void Search(int page)
        {
            if (string.IsNullOrEmpty(_txtSearch.Text) == false)
            {
                App.ViewModel.LoadSearchNewsItemsAsync(_txtSearch.Text, _searchPage);
                App.ViewModel.LogUsageToService(string.Format("srch-p{0}", _searchPage), _txtSearch.Text);
            }
        }

        private void TodaysNews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.TodaysNews);
        }

        private void SportsNews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.SportsNews);
        }

        private void Favorites_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.FavoriteNews);
        }

        /// <summary>
        /// Search results end with a placeholder entry of type None whose title contains "more
        /// results..."; tapping it loads the next page instead of opening an item.
        /// </summary>
        private void SearchResults_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = sender as ListBox;
            if (list != null && list.SelectedIndex > -1)
            {
                NewsItem selectedItem = list.SelectedItem as NewsItem;

                if (selectedItem.ItemType == NewsItemType.None &&
                    selectedItem.Title.Contains("more results..."))
                {
                    // Clearing the selection raises SelectionChanged again, which the index check
                    // above then ignores.
                    list.SelectedIndex = -1;
                    _searchPage++;
                    Search(_searchPage);
                }
                else
                {
                    NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.SearchNews);
                }
            }
        }

        private void VideoNews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.VideoNews);
        }

        private void OpinionNews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.OpinionNews);
        }

        private void AudioNews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.AudioNews);
        }

        private void Popular_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            NavigateToNewsItemDetails(sender as ListBox, NewsItemGroup.PopularNews);
        }

        /// <summary>
        /// Performs the appropriate navigation task for supplied ItemType and updates the telemetry.
        /// </summary>
        /// <param name="source">the list containing the selected news item</param>
        /// <param name="group">the group containing the selected news item</param>
        void NavigateToNewsItemDetails(ListBox source, NewsItemGroup group)
        {
            // Clearing the selection lets the same item be tapped again later; the
            // SelectionChanged raised by the clear sees index -1 and returns.
            if (source != null && source.SelectedIndex > -1)
            {
                NewsItem selection = source.SelectedItem as NewsItem;

                source.SelectedIndex = -1; // clear the selection

                // Only text or image, video and audio items open the detail page; any other item
                // type is ignored after its selection is cleared.
                switch (selection.ItemType)
                {
                    case NewsItemType.TextOrImage:
                    case NewsItemType.Video:
                    case NewsItemType.Audio:
                        // The log key includes the group, for example "ni-view-SportsNews", and
                        // the value pairs the item type with the URL-encoded article address.
                        App.ViewModel.LogUsageToService(string.Format("ni-view-{0}", group),
                            string.Format("[{0}] | {1}", selection.ItemType, HttpUtility.UrlEncode(selection.RawArticleUrl)));

                        var ni = new NewsItemPage.Task()
                        {
                            ItemId = selection.RawArticleUrl,
                            ItemType = selection.ItemType,
                            Group = group
                        };
                        ni.Show(this);
                        break;
                    default:
                        break;
                }
            }
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            App.ViewModel.LoadAllDataAsync();
        }

        /// <summary>
        /// Removes a favorite through its context menu; the news item comes from the menu item's
        /// DataContext.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            NewsItem ni = null;
            var menuItem = sender as MenuItem;
            try
            {
                // If the sender is not a MenuItem the null dereference is caught and ni stays
                // null, so nothing is removed.
                ni = menuItem.DataContext as NewsItem;
            }
            catch
            {
            }

            if (ni != null)
            {
                App.ViewModel.FavoriteNewsItems.Remove(ni);
                App.ViewModel.LogUsageToService("fav-del", ni.Title);
            }
        }

        /// <summary>
        /// Offers an available update while the session flag allows it; only declining clears the
        /// flag, so accepting leaves the prompt able to appear on a later Loaded.
        /// </summary>
        void CheckForUpdates()
        {
            #region Application Update Available

            if (_checkForUpdatesThisSession == true && App.ViewModel.ApplicationUpdateAvailable == true)
            {
                // Each log value reads "current to available", taking the available version from
                // the "App" entry of CurrentVersionInfo.
                App.ViewModel.LogUsageToService("app-updt-avail", string.Format("{0} to {1}", App.ViewModel.ApplicationVersion, App.ViewModel.CurrentVersionInfo["App"]));

                var mbresult = MessageBox.Show(
                   "we've got an app update for you, if you want it...",
                   "oh. yeah.",
                   MessageBoxButton.OKCancel);

                if (mbresult == MessageBoxResult.OK)
                {
                    try
                    {
                        App.ViewModel.LogUsageToService("app-updt-start", string.Format("{0} to {1}", App.ViewModel.ApplicationVersion, App.ViewModel.CurrentVersionInfo["App"]));

                        var mkplace = new MarketplaceDetailTask();
                        mkplace.Show();
                    }
                    catch (System.InvalidOperationException)
                    { }
                    catch (Exception)
                    { }
                }
                else
                {
                    _checkForUpdatesThisSession = false;
                    App.ViewModel.LogUsageToService("app-updt-deny", string.Format("{0} to {1}", App.ViewModel.ApplicationVersion, App.ViewModel.CurrentVersionInfo["App"]));
                }
            }

            #endregion Application Update Available

        }

        /// <summary>
        /// Opens a pre-addressed feedback mail; the body begins with two blank lines for the user's
        /// text, followed by the app name, version and short user id.
        /// </summary>
        private void EmailUs_Click(object sender, EventArgs e)
        {
            try
            {
                App.ViewModel.LogUsageToService("more-contact", "user initiated");

                var email = new EmailComposeTask()
                {
                    To = CommonConstants.EmailDefaultToAddress,
                    Subject = string.Format("{0} feedback", App.ViewModel.ApplicationName),
                    Body = string.Format("{0}(sent from {1} version {2}; app id: {3})",
                        Environment.NewLine + Environment.NewLine,
                        App.ViewModel.ApplicationName,
                        App.ViewModel.ApplicationVersion,
                        App.ViewModel.UserIdShort)
                };

                email.Show();
            }
            catch (System.InvalidOperationException)
            { }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-contact", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void WhatsNew_Click(object sender, EventArgs e)
        {
            try
            {
                // The feed address comes from the redirect helper; a malformed address makes the
                // Uri constructor throw, which is caught and logged.
                var feed = new SyndicationFeedPage.Task()
                {
                    AppName = App.ViewModel.ApplicationName,
                    PageName = "what's new?",
                    FeedUri = new Uri(RedirectHelper.Current.GetRedirectUrl(
                            RedirectId.Onion.AppUpdatesRssFeed,
                            null,
                            null,
                            null),
                        UriKind.Absolute)
                };

                feed.Show(this);
            }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-whatsnew", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void CheckForUpdates_Click(object sender, EventArgs e)
        {
            try
            {
                App.ViewModel.LogUsageToService("more-updt", "user initiated");

                var mkplace = new MarketplaceDetailTask();
                mkplace.Show();
            }
            catch (System.InvalidOperationException)
            { }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-updt", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void ViewAdFree_Click(object sender, EventArgs e)
        {
            try
            {
                App.ViewModel.LogUsageToService("more-adfree", "user initiated");

                // The ad-free app id setting is parsed as a Guid and rewritten in its standard
                // hyphenated form; a value that fails to parse throws, and that exception is
                // logged.
                var mkplace = new MarketplaceDetailTask()
                {
                    ContentType = MarketplaceContentType.Applications,
                    ContentIdentifier = (new Guid(App.AppSettings.OnionAppIdAdFree)).ToString()
                };
                mkplace.Show();
            }
            catch (System.InvalidOperationException)
            { }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-adfree", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void Settings_Click(object sender, EventArgs e)
        {
            try
            {
                var settings = new SettingsPivotPage.Task();
                settings.Show(this);
            }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-settings", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void GoToOnion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                App.ViewModel.LogUsageToService("more-onion", "user initiated");

                // The browser address is resolved through the redirect helper rather than stored
                // here.
                var web = new WebBrowserTask()
                {
                    URL = RedirectHelper.Current.GetRedirectUrl(
                        RedirectId.Onion.OnionHomePage,
                        null,
                        null,
                        null),
                };
                web.Show();
            }
            catch (System.InvalidOperationException)
            { }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-onion", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void WhatsNext_Click(object sender, EventArgs e)
        {
            try
            {
                var poll = new SharedPollPage.Task()
                {
                    PollId = App.AppSettings.CurrentPollId,
                    PollServiceEndpoint = new Uri("http://www.service-host.example/app/pollservice.asmx", UriKind.Absolute)
                };
                poll.Show(this);
            }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-more-whatsnext", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void Review_Click(object sender, EventArgs e)
        {
            MainPage.ReviewInMarketplace("MainPage.Review_Click");
        }

        /// <summary>
        /// Shared by the review button and the once-only review prompt in Loaded; the entry point
        /// is logged, with "unknown" used when it is null.
        /// </summary>
        public static void ReviewInMarketplace(string entryPoint)
        {
            try
            {
                App.ViewModel.LogUsageToService("mktp-rev", entryPoint ?? "unknown");

                var review = new MarketplaceReviewTask();
                review.Show();
            }
            catch (System.InvalidOperationException)
            { }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-mktp-rev", string.Format("{0} | {1}", ex.GetType(), ex.Message));
            }
        }

        private void BackgroundDownloadClose_Click(object sender, RoutedEventArgs e)
        {
            _bgDlExitStoryboard.Begin();
        }

        /// <summary>
        /// Shows a count of 1 on the tile until the current poll id is among the completed polls,
        /// then 0.
        /// </summary>
        private void WhatsNext_Loaded(object sender, RoutedEventArgs e)
        {
            var ps = new PollSettings();
            _cmdWhatsNext.TileCount = ps.CompletedPolls.Contains(App.AppSettings.CurrentPollId) ? 0 : 1;
        }

        private void CheckForUpdates_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows a count of 1 on the tile while an update is available, otherwise 0.
            _cmdCheckForUpdates.TileCount = App.ViewModel.ApplicationUpdateAvailable ? 1 : 0;
        }

        /// <summary>
        /// Key names for the page State dictionary, shared by OnNavigatedFrom and OnNavigatedTo so
        /// saving and restoring use the same keys.
        /// </summary>
        private class PageState
        {
            public const string AskForErrorFeedbackThisSession = "AskForErrorFeedbackThisSession";
            public const string InternalAdDisplayComplete = "InternalAdDisplayComplete";
            public const string CheckForUpdatesThisSession = "CheckForUpdatesThisSession";
            public const string PageStatePreserved = "PageStatePreserved";
            public const string LastPanoramaItemIndex = "LastPanoramaItemIndex";
        }
    }
}
