/*
 * Holds app-wide state in lazily created static properties and moves it through the phone
 * lifecycle events. Launching, and Activated after tombstoning, reload the view model through
 * AppStorageHelper, rebuild the live-tile schedule and reapply user settings. Deactivated and
 * Closing save the view model and app settings back. The constructor hooks the unhandled-exception
 * handler before anything else, builds the transition frame, and attaches that frame as the root
 * visual only after its first navigation. Exceptions from three recognised sources are marked
 * handled and logged, and all others are logged and left unhandled.
 */
using System;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using AllaRio.Util;
using AllaRio.PhoneControls;
using Facebook;

namespace ZalmeRen
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Backing field for ViewModel. The getter creates a fresh instance on first read, and
        /// Launching and Activated replace it through the private setter with the copy loaded from
        /// storage.
        /// </summary>
        private static ViewModel _viewModel = null;
        public static ViewModel ViewModel
        {
            get
            {
                // Delay creation of the view model until necessary
                if (_viewModel == null)
                    _viewModel = new ViewModel();

                return _viewModel;
            }
            private set { _viewModel = value; }
        }

        private static UserSettings _userSettings = null;
        public static UserSettings UserSettings
        {
            get
            {
                // Delay creation of the settings until necessary
                if (_userSettings == null)
                    _userSettings = new UserSettings();

                return _userSettings;
            }
        }

        /// <summary>
        /// Backing field for AppSettings, filled on first read and replaceable through the public
        /// setter.
        /// </summary>
        private static AppSettings _appSettings = null;
        public static AppSettings AppSettings
        {
            get
            {
                // On first read, a defaults-filled instance is handed to
                // AppStorageHelper.LoadAppSettings as the starting copy, and whatever that call
                // returns becomes the shared instance.
                if (_appSettings == null)
                {
                    // Creating a local instance to create an initial copy in isolated storage
                    AppSettings tmpSettings = new AppSettings();
                    tmpSettings.InitializeDefaults();
                    _appSettings = AppStorageHelper.LoadAppSettings(tmpSettings);
                }
                return _appSettings;
            }
            set
            {
                // Assigning null is ignored, so a set never clears the current instance.
                if (value != null)
                {
                    _appSettings = value;
                }
            }
        }

        public static PhoneApplicationFrame RootFrame { get; private set; }
        public static NetworkMonitor NetworkMonitor { get; private set; }
        public static AdManager AdManager { get; private set; }
        
        public App()
        {
            // Hooked before InitializeComponent so exceptions raised while the rest of the
            // constructor runs also reach the handler.
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
            }

            InitializeComponent();
            InitializePhoneApplication();

            NetworkMonitor = NetworkMonitor.Current;

            // Reading AppSettings here triggers its lazy load, so the saved or default settings
            // are in place before any lifecycle event runs.
            AdManager = new AdManager(AppSettings.AdRotationDuration);
        }

        void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Replaces the lazily created view model with the stored one, so state saved at the
            // last Deactivated or Closing carries over.
            ViewModel = AppStorageHelper.LoadViewModel();
            // Only a view model without a user id gets a new GUID. The id is written back by the
            // next save, so it stays the same on later launches.
            if (string.IsNullOrEmpty(ViewModel.UserId))
            {
                ViewModel.UserId = Guid.NewGuid().ToString();
            }

            ViewModel.LoadCurrentVersionInfo();

            // Update App Settings (Do not need to wait for a response because that would delay unecessarily)
            ViewModel.UpdateAppSettingsAsync();

            // Create the tile schedule
            Util.CreateTileSchedule(RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.LiveTileProviderWithModeAndTracker, null, new string[] { UserSettings.LiveTileOption.Group.ToString(), UserSettings.LiveTileHeadlineModeOption.Mode.ToString(), ViewModel.UserId, ViewModel.ApplicationVersion }, null));

            UserSettings.AppRunCount++;
            // A FirstRunDate still at DateTime.MinValue means no earlier launch recorded one. This
            // branch therefore runs once per user and logs the "user-new" event.
            if (UserSettings.FirstRunDate == DateTime.MinValue)
            {
                UserSettings.FirstRunDate = DateTime.Today;

                ViewModel.LogUsageToService("user-new", string.Empty);
            }

            // Update accent
            UserSettings.CustomAccentColor = UserSettings.CustomAccentColor;

            // Setup profanity filter
            NaiveProfanityFilter.Current.IsEnabled = UserSettings.UseProfanityFilter;
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // When the instance was preserved, every static property is still in memory, so
            // nothing is reloaded or reapplied.
            if (!e.IsApplicationInstancePreserved) // Only queue if it was tombstoned
            {
                ViewModel = AppStorageHelper.LoadViewModel();

                // The flag is read from the reloaded, persisted view model. Detail loading is
                // restarted for the four news groups only if it was still running when the app was
                // tombstoned.
                if (ViewModel.BackgroundThreadPoolWorking)
                {
                    // Resume loading these items
                    ViewModel.BackgroundLoadNewsItemDetail(NewsItemGroup.TodaysNews);
                    ViewModel.BackgroundLoadNewsItemDetail(NewsItemGroup.SportsNews);
                    ViewModel.BackgroundLoadNewsItemDetail(NewsItemGroup.VideoNews);
                    ViewModel.BackgroundLoadNewsItemDetail(NewsItemGroup.PopularNews);
                }
                // Create the tile schedule
                Util.CreateTileSchedule(RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.LiveTileProviderWithModeAndTracker, null, new string[] { UserSettings.LiveTileOption.Group.ToString(), UserSettings.LiveTileHeadlineModeOption.Mode.ToString(), ViewModel.UserId, ViewModel.ApplicationVersion }, null));

                // Update accent
                UserSettings.CustomAccentColor = UserSettings.CustomAccentColor;

                // Setup profanity filter
                NaiveProfanityFilter.Current.IsEnabled = UserSettings.UseProfanityFilter;
            }
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Both objects are saved on every deactivation, because a deactivated app may be
            // tombstoned and never get a Closing event.
            AppStorageHelper.SaveViewModel(ViewModel);
            AppStorageHelper.SaveAppSettings(AppSettings);
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            // Search results are cleared before saving, so they are not persisted to the next
            // launch.
            ViewModel.SearchNewsItems.Clear();
            AppStorageHelper.SaveViewModel(ViewModel);
            AppStorageHelper.SaveAppSettings(AppSettings);
        }

        void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            // The failing URI goes into the context text so the log shows which navigation broke.
            LittleWatson.LogException(e.Exception, ViewModel.ApplicationVersion, ViewModel.UserIdShort, ViewModel.SessionIdShort, string.Format("RootFrame_NavigationFailed: {0}", e.Uri.ToString()));
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Known third-party failures are recognised by exception type and, for the last two,
            // by fixed stack-trace substrings. Setting Handled keeps the app running, and each
            // case logs its own short tag.
            if (e.ExceptionObject is FacebookOAuthException)
            {
                e.Handled = true;
                ViewModel.LogUsageToService("ex-a_ue-fbOA", "Application_UnhandledException: handled FacebookOAuthException");
            }
            else if (e.ExceptionObject is WebException && e.ExceptionObject.StackTrace.Contains("at Facebook.FacebookClient.ResponseCallback(IAsyncResult asyncResult, FacebookAsyncCallback callback, Object state)") && e.ExceptionObject.StackTrace.Contains("at Facebook.FacebookClient.<>c__DisplayClasse.<RequestCallback>b__d(IAsyncResult ar)"))
            {
                e.Handled = true;
                ViewModel.LogUsageToService("ex-a_ue-fbWebEx", "Application_UnhandledException: handled Facebook WebException");
            }
            else if (e.ExceptionObject is ArgumentOutOfRangeException && e.ExceptionObject.StackTrace.Contains("at Microsoft.Advertising.Mobile.UI.AdControl.PauseTimer()"))
            {
                e.Handled = true;
                ViewModel.LogUsageToService("ex-a_ue-msAdCtlArgEx", "Application_UnhandledException: handled Facebook WebException");
            }
            else
            {
                // Ignore errors logged while tombstoning
                try
                {
                    ViewModel.LogUsageToService("ex-a_ue", string.Format("Application_UnhandledException: {0} | {1}", e.ExceptionObject.GetType(), e.ExceptionObject.Message));
                }
                catch { }

                LittleWatson.LogException(e.ExceptionObject, ViewModel.ApplicationVersion, ViewModel.UserIdShort, ViewModel.SessionIdShort, "Application_UnhandledException");
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
        }

        #region App Frame Transitions

        /// <summary>
        /// Guards InitializePhoneApplication so the frame and its handlers are created at most
        /// once.
        /// </summary>
        private bool phoneApplicationInitialized = false;
        
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // A TransitionFrame is used as the root frame so page navigations can run transitions.
            RootFrame = new TransitionFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // The frame becomes the root visual only after its first navigation has finished, so
            // the first page is ready when it appears.
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // The handler removes itself, so this step runs only for the first navigation.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
