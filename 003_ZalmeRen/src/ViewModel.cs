/*
 * Acts as the app's data-binding model: it holds one news collection per category, their loading
 * states, the usage record and the SOAP service client, and raises change notifications for the
 * pages. Feed lists are loaded by a fresh feed client per request, either as tasks on the list
 * pool (LoadAllDataAsync) or directly (search). Each DataLoading handler refills its collection,
 * releases its pool token at an end state, and publishes the state through the UI dispatcher.
 * Filled lists then fan out one detail task per item into the detail pool, which fills each item
 * from storage or from the mobile and then the web article page, saves complete items and removes
 * ones that stay incomplete. Usage, crash, popular-item, version and settings calls go to the
 * service with the shared UsageInfo, and their completion handlers surface any response that asks
 * to prompt the user.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Phone.Controls;
using AllaRio.Util;
using AllaRio.Util.Data;
using ZalmeRen.OnionService;

namespace ZalmeRen
{
    /// <summary>
    /// The setters that store a value raise PropertyChanged only when the new value differs, so
    /// assigning the current value again is silent.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Pool for per-article detail downloads; its PoolActive and PoolEmpty events, wired in the
        /// constructor, drive BackgroundThreadPoolWorking.
        /// </summary>
        private LocalThreadPool _bgLoadNewsItemsPool = new LocalThreadPool(1, 100);
        /// <summary>
        /// Pool for the list loaders queued by LoadAllDataAsync; no handlers are attached to its
        /// events, so list loading never changes BackgroundThreadPoolWorking.
        /// </summary>
        private LocalThreadPool _bgLoadNewsItemListsPool = new LocalThreadPool(1, 100);

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged synchronously on the calling thread; the background paths below
        /// set bound properties inside Dispatcher.BeginInvoke so the event fires on the UI thread.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            // Skipped when nothing is subscribed, because invoking a null event would throw
            // NullReferenceException.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Backing field; LoadCurrentVersionInfo calls through it directly, while the other calls
        /// go through the OnionService property.
        /// </summary>
        private OnionService.OnionServiceSoapClient _svc;
        [XmlIgnore]
        public OnionService.OnionServiceSoapClient OnionService
        {
            get
            {
                return _svc;
            }
            private set
            {
                _svc = value;
            }
        }

        /// <summary>
        /// Sets up everything before any load runs: pool flag handlers, the service client and its
        /// completion handlers, the eight empty collections, and the one-second clock timer.
        /// </summary>
        public ViewModel()
        {
            // Background thread pool event handlers.
            this._bgLoadNewsItemsPool.PoolActive += new EventHandler<EventArgs>((sender, args) =>
            {
                // Queued on the UI dispatcher so the bound flag changes on the UI thread whichever
                // thread the pool raises the event from.
                App.RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    this.BackgroundThreadPoolWorking = true;
                });
            });
            // Clears the flag once the pool reports it is empty, so the busy indicator spans the
            // whole burst of detail downloads.
            this._bgLoadNewsItemsPool.PoolEmpty += new EventHandler<EventArgs>((sender, args) =>
            {
                App.RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    this.BackgroundThreadPoolWorking = false;
                });
            });

            // Initialize zalmeren service client. Wire up service events.
            try
            {
                // An exception while building or wiring the client is swallowed by the empty catch
                // below, so construction still goes on to create the collections and the timer.
                OnionService = new OnionService.OnionServiceSoapClient();
                // The endpoint address is assigned explicitly after construction, replacing
                // whatever address the client was built with.
                this.OnionService.ChannelFactory.Endpoint.Address = new System.ServiceModel.EndpointAddress(new Uri("http://service.example/onion/OnionService.asmx"));
                // Plain log results need no handling; this empty handler just consumes the
                // completion event.
                this.OnionService.LogOperationCompleted += new System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs>((object sender, System.ComponentModel.AsyncCompletedEventArgs e) =>
                {
                    return;
                });
                // With the SOAP proxy's event-based pattern the Async calls return nothing, so
                // every result reaches this class only through these completion handlers.
                this.OnionService.LogOperationExCompleted += OnionService_LogOperationExCompleted;
                this.OnionService.GetVersionInfoCompleted += _svc_GetVersionInfoCompleted;
                this.OnionService.GetAppSettingsCompleted += OnionService_GetAppSettingsCompleted;
                this.OnionService.ReportErrorExCompleted += OnionService_ReportErrorExCompleted;
                this.OnionService.AddPopularItemCompleted += OnionService_AddPopularItemCompleted;
                this.OnionService.GetPopularItemsCompleted += OnionService_GetPopularItemsCompleted;
            }
            catch (Exception)
            {
            }

            // Init news collections.
            TodaysNewsItems = new ObservableCollection<NewsItem>();
            SportsNewsItems = new ObservableCollection<NewsItem>();
            VideoNewsItems = new ObservableCollection<NewsItem>();
            AudioNewsItems = new ObservableCollection<NewsItem>();
            FavoriteNewsItems = new ObservableCollection<NewsItem>();
            SearchNewsItems = new ObservableCollection<NewsItem>();
            OpinionNewsItems = new ObservableCollection<NewsItem>();
            PopularNewsItems = new ObservableCollection<NewsItem>();

            // Start the timer for updating the current time in real time.
            this._currentTimeTimer = new Timer((state) =>
            {
                // Every 1000 ms, after an initial 1000 ms delay, the callback re-raises
                // CurrentTime on the UI thread so bindings re-read DateTime.Now. The timer is kept
                // in a field so it stays referenced and keeps firing.
                App.RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    NotifyPropertyChanged("CurrentTime");
                });
            }, null, 1000, 1000);
        }

        /// <summary>
        /// Default display name; a page may replace it through the setter, which notifies bindings.
        /// </summary>
        private string _applicationName = "zalmeren app for WP7";
        [XmlIgnore]
        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }
            set
            {
                if (value != _applicationName)
                {
                    _applicationName = value;
                    NotifyPropertyChanged("ApplicationName");
                }
            }
        }

        [XmlIgnore]
        public string ApplicationVersion
        {
            get
            {
                string assemblyName = Assembly.GetExecutingAssembly().FullName;
                // assembly name looks like this: AlroDor, version=1.0.0.0, culture=neutral, publickey=fa23bah4...
                string noVersion = assemblyName.Split(new char[] { '=' })[1];
                // remove version number from no version assembly name
                return noVersion.Split(new char[] { ',' })[0];
            }
        }

        /// <summary>
        /// Created once in the constructor and afterwards only cleared, refilled or trimmed in
        /// place, so bindings to these instances stay valid.
        /// </summary>
        public ObservableCollection<NewsItem> TodaysNewsItems { get; private set; }
        public ObservableCollection<NewsItem> SportsNewsItems { get; private set; }
        public ObservableCollection<NewsItem> VideoNewsItems { get; private set; }
        public ObservableCollection<NewsItem> FavoriteNewsItems { get; private set; }
        public ObservableCollection<NewsItem> SearchNewsItems { get; private set; }
        public ObservableCollection<NewsItem> AudioNewsItems { get; private set; }
        public ObservableCollection<NewsItem> OpinionNewsItems { get; private set; }
        public ObservableCollection<NewsItem> PopularNewsItems { get; private set; }

        /// <summary>
        /// Stored in App.UserSettings rather than a field here; a change also refreshes UserIdShort
        /// and UsageInformation, whose getters derive from it.
        /// </summary>
        public string UserId
        {
            get
            {
                return App.UserSettings.UserId;
            }
            set
            {
                if (value != App.UserSettings.UserId)
                {
                    App.UserSettings.UserId = value;
                    NotifyPropertyChanged("UserId");
                    NotifyPropertyChanged("UserIdShort");
                    NotifyPropertyChanged("UsageInformation");
                }
            }
        }

        [XmlIgnore]
        public string UserIdShort
        {
            get
            {
                // Returns the text before the first hyphen, e.g. "abcd1234-ef56-..." gives
                // "abcd1234". Needs a non-null id containing a hyphen: with none, IndexOf returns
                // -1 and Substring throws ArgumentOutOfRangeException.
                return UserId.Substring(0, UserId.IndexOf("-"));
            }
        }

        public string SessionId
        {
            get
            {
                // Reads and writes the s field of the app-wide App.ViewModel's UsageInformation
                // rather than this instance's field; the first read also creates that UsageInfo
                // with a fresh Guid as session id.
                return App.ViewModel.UsageInformation.s;
            }
            set
            {
                if (value != App.ViewModel.UsageInformation.s)
                {
                    App.ViewModel.UsageInformation.s = value;
                    NotifyPropertyChanged("SessionId");
                    NotifyPropertyChanged("UsageInformation");
                }
            }
        }

        [XmlIgnore]
        public string SessionIdShort
        {
            get
            {
                // The session id comes from Guid.NewGuid().ToString(), whose default format puts a
                // hyphen after the first eight hex digits, so this yields those eight characters.
                return SessionId.Substring(0, SessionId.IndexOf("-"));
            }
        }

        /// <summary>
        /// Lazily created on first read; the same object is sent with most service calls, with c
        /// and d reset after each LogUsageToService call.
        /// </summary>
        private UsageInfo _usageInformation;
        [XmlIgnore]
        public UsageInfo UsageInformation
        {
            get
            {
                // Initialize if not already.
                if (_usageInformation == null)
                {
                    // On first access a new Guid becomes the session id, a null user id or version
                    // falls back to an empty string, and c starts null so no category is sent
                    // until LogUsageToService sets one. Since i starts empty, appending " no-ads"
                    // and trimming leaves exactly "no-ads".
                    _usageInformation = new UsageInfo()
                    {
                        u = UserId != null ? UserId : string.Empty,
                        s = System.Guid.NewGuid().ToString(),
                        i = string.Empty,
                        v = ApplicationVersion != null ? ApplicationVersion : string.Empty,
                        a = string.Empty,
                        c = null,
                        d = string.Empty,
                    };

                    // If the user is ad free, indicate as much with the usage info string. Used for stats.
                    _usageInformation.i = (_usageInformation.i + " no-ads").Trim();
                }

                // Update the user id from the user settings object.
                _usageInformation.u = UserId;

                // By this point u has been copied from UserId again, so callers always get the
                // current user id even on an object created earlier.
                return _usageInformation;
            }
            set
            {
                // Reference comparison: assigning the same UsageInfo instance raises nothing.
                if (value != _usageInformation)
                {
                    _usageInformation = value;
                    NotifyPropertyChanged("UsageInformation");
                }
            }
        }

        /// <summary>
        /// Stays null until a GetVersionInfo reply arrives; only _svc_GetVersionInfoCompleted
        /// assigns it.
        /// </summary>
        private Dictionary<string, string> _currentVersionInfo = null;
        [XmlIgnore]
        public Dictionary<string, string> CurrentVersionInfo
        {
            get
            {
                // Each read while the dictionary is still null sends another GetVersionInfo
                // request. That read still returns null, because the reply only arrives later
                // through _svc_GetVersionInfoCompleted.
                if (_currentVersionInfo == null)
                {
                    LoadCurrentVersionInfo();
                }
                return _currentVersionInfo;
            }
            // The setter ignores its value; the dictionary is only ever replaced by the completion
            // handler.
            private set
            {
            }
        }

        [XmlIgnore]
        public bool ApplicationUpdateAvailable
        {
            get
            {
                // Compares the running version with the service's "App" entry; any parse or lookup
                // failure on either side falls back to 0.0.0.0.
                Version current;
                try
                {
                    current = new Version(ApplicationVersion);
                }
                catch
                {
                    current = new Version(0, 0, 0, 0);
                }

                Version external;
                try
                {
                    external = new Version(CurrentVersionInfo["App"]);
                }
                catch
                {
                    external = new Version(0, 0, 0, 0);
                }

                return (current < external);
            }
        }

        // Methods to access news lists by type enum. Used primarily in conjuction with the favorites functionality.
        public NewsItem GetNewsItemFromRawUrl(string url, NewsItemGroup group)
        {
            // Maps each group to its collection and delegates; a group with no case returns null,
            // the same as a URL that is not found.
            switch (group)
            {
                case NewsItemGroup.TodaysNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.TodaysNewsItems);
                    }
                case NewsItemGroup.SportsNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.SportsNewsItems);
                    }
                case NewsItemGroup.VideoNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.VideoNewsItems);
                    }
                case NewsItemGroup.FavoriteNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.FavoriteNewsItems);
                    }
                case NewsItemGroup.SearchNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.SearchNewsItems);
                    }
                case NewsItemGroup.AudioNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.AudioNewsItems);
                    }
                case NewsItemGroup.OpinionNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.OpinionNewsItems);
                    }
                case NewsItemGroup.PopularNews:
                    {
                        return GetNewsItemFromRawUrl(url, this.PopularNewsItems);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Linear scan comparing URLs case-insensitively via ToLower; returns the first match or
        /// null. Both url and each item's RawArticleUrl must be non-null, or ToLower throws
        /// NullReferenceException.
        /// </summary>
        public NewsItem GetNewsItemFromRawUrl(string url, ObservableCollection<NewsItem> collection)
        {
            foreach (NewsItem n in collection)
            {
                if (n.RawArticleUrl.ToLower() == url.ToLower())
                    return n;
            }

            return null;
        }

        public void RemoveNewsItemWithRawUrl(string url, NewsItemGroup group)
        {
            // Maps the group to its collection and delegates; a group with no case here does
            // nothing.
            switch (group)
            {
                case NewsItemGroup.TodaysNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.TodaysNewsItems);
                        break;
                    }
                case NewsItemGroup.SportsNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.SportsNewsItems);
                        break;
                    }
                case NewsItemGroup.VideoNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.VideoNewsItems);
                        break;
                    }
                case NewsItemGroup.FavoriteNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.FavoriteNewsItems);
                        break;
                    }
                case NewsItemGroup.SearchNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.SearchNewsItems);
                        break;
                    }
                case NewsItemGroup.AudioNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.AudioNewsItems);
                        break;
                    }
                case NewsItemGroup.OpinionNews:
                    {
                        RemoveNewsItemWithRawUrl(url, this.OpinionNewsItems);
                        break;
                    }
            }
        }

        public void RemoveNewsItemWithRawUrl(string url, ObservableCollection<NewsItem> collection)
        {
            // Looks the item up first, so the stored copy is deleted only when the URL was present
            // in this list; an unknown URL leaves storage untouched.
            NewsItem n = GetNewsItemFromRawUrl(url, collection);
            if (n != null)
            {
                if (collection.Contains(n))
                {
                    collection.Remove(n);
                }
                // Deletes the saved article under the same URL, so its stored copy does not
                // outlive the list entry.
                AppStorageHelper.DeleteNewsItem(url);
            }
        }

        private AllaRio.Util.Data.DataLoadingState _todaysNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState TodaysNewsLoadingState
        {
            get
            {
                return _todaysNewsLoadingState;
            }
            set
            {
                // On a change it notifies this state and the aggregate MainPageDataLoading,
                // updates NetworkFailure, and on LoadComplete stamps LastDataRefresh. A repeated
                // LoadComplete does not restamp, since an unchanged value returns early.
                if (value != _todaysNewsLoadingState)
                {
                    _todaysNewsLoadingState = value;
                    NotifyPropertyChanged("TodaysNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                    if (value.Equals(DataLoadingState.LoadComplete))
                        LastDataRefresh = System.DateTime.Now;
                }
            }
        }

        private AllaRio.Util.Data.DataLoadingState _sportsNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState SportsNewsLoadingState
        {
            get
            {
                return _sportsNewsLoadingState;
            }
            set
            {
                // Same pattern as TodaysNewsLoadingState without the timestamp; only the Today
                // list stamps LastDataRefresh.
                if (value != _sportsNewsLoadingState)
                {
                    _sportsNewsLoadingState = value;
                    NotifyPropertyChanged("SportsNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                }
            }
        }
        
        private AllaRio.Util.Data.DataLoadingState _videoNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState VideoNewsLoadingState
        {
            get
            {
                return _videoNewsLoadingState;
            }
            set
            {
                // Set from VideoNews_DataLoading through the dispatcher, so it follows every state
                // the video client reports.
                if (value != _videoNewsLoadingState)
                {
                    _videoNewsLoadingState = value;
                    NotifyPropertyChanged("VideoNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                }
            }
        }

        private AllaRio.Util.Data.DataLoadingState _searchNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState SearchNewsLoadingState
        {
            get
            {
                return _searchNewsLoadingState;
            }
            set
            {
                // Set for every state the search client reports, not only end states, so a failed
                // search also sets NetworkFailure.
                if (value != _searchNewsLoadingState)
                {
                    _searchNewsLoadingState = value;
                    NotifyPropertyChanged("SearchNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                }
            }
        }

        private AllaRio.Util.Data.DataLoadingState _audioNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState AudioNewsLoadingState
        {
            get
            {
                return _audioNewsLoadingState;
            }
            set
            {
                if (value != _audioNewsLoadingState)
                {
                    _audioNewsLoadingState = value;
                    NotifyPropertyChanged("AudioNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                }
            }
        }

        private AllaRio.Util.Data.DataLoadingState _opinionNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState OpinionNewsLoadingState
        {
            get
            {
                return _opinionNewsLoadingState;
            }
            set
            {
                if (value != _opinionNewsLoadingState)
                {
                    _opinionNewsLoadingState = value;
                    NotifyPropertyChanged("OpinionNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                }
            }
        }

        private AllaRio.Util.Data.DataLoadingState _popularNewsLoadingState;
        public AllaRio.Util.Data.DataLoadingState PopularNewsLoadingState
        {
            get
            {
                return _popularNewsLoadingState;
            }
            set
            {
                // Unlike the feed lists, this state is assigned directly by
                // LoadPopularNewsItemsAsync and its completion handler, without going through the
                // dispatcher.
                if (value != _popularNewsLoadingState)
                {
                    _popularNewsLoadingState = value;
                    NotifyPropertyChanged("PopularNewsLoadingState");
                    NotifyPropertyChanged("MainPageDataLoading");
                    SetNetworkFailure(value);
                }
            }
        }

        private AllaRio.Util.Data.DataLoadingState _articleDetailsLoadingState;
        public AllaRio.Util.Data.DataLoadingState ArticleDetailsLoadingState
        {
            get
            {
                return _articleDetailsLoadingState;
            }
            set
            {
                // Driven only by forced detail loads: reset to Uninitialized when one starts, then
                // set to each state its client reports. Unlike the list states, it changes neither
                // NetworkFailure nor MainPageDataLoading.
                if (value != _articleDetailsLoadingState)
                {
                    _articleDetailsLoadingState = value;
                    NotifyPropertyChanged("ArticleDetailsLoadingState");
                }
            }
        }

        private bool _backgroundThreadPoolWorking = false;
        /// <summary>
        /// Bound busy flag for the detail pool: set true on PoolActive and false on PoolEmpty
        /// through the dispatcher.
        /// </summary>
        public bool BackgroundThreadPoolWorking
        {
            get
            {
                return _backgroundThreadPoolWorking;
            }
            set
            {
                if (value != _backgroundThreadPoolWorking)
                {
                    _backgroundThreadPoolWorking = value;
                    NotifyPropertyChanged("BackgroundThreadPoolWorking");
                }
            }
        }

        /// <summary>
        /// Evaluates the loading state and sets the network failure flag accordingly.
        /// </summary>
        /// <param name="state">The current loading state.</param>
        public void SetNetworkFailure(DataLoadingState state)
        {
            // Only end states change the flag: LoadFailed sets it, LoadComplete clears it, and any
            // other state leaves it alone. Because all lists share it, the latest end state wins;
            // Today failing and then Sports completing leaves it false.
            switch (state)
            {
                case DataLoadingState.LoadFailed:
                    {
                        NetworkFailure = true;
                        return;
                    }
                case DataLoadingState.LoadComplete:
                    {
                        NetworkFailure = false;
                        return;
                    }
            }
        }

        [XmlIgnore]
        public bool MainPageDataLoading
        {
            get
            {
                // True while any category the user has enabled is still in progress; a hidden
                // category's state is ignored, so a load left running for a hidden list does not
                // keep the indicator on.
                if (App.UserSettings.ShowCategoryToday && TodaysNewsLoadingState.Equals(DataLoadingState.LoadInProgress))
                    return true;
                if (App.UserSettings.ShowCategorySports && SportsNewsLoadingState.Equals(DataLoadingState.LoadInProgress))
                    return true;
                if (App.UserSettings.ShowCategoryVideo && VideoNewsLoadingState.Equals(DataLoadingState.LoadInProgress))
                    return true;
                if (App.UserSettings.ShowCategorySearch && SearchNewsLoadingState.Equals(DataLoadingState.LoadInProgress))
                    return true;
                if (App.UserSettings.ShowCategoryAudio && AudioNewsLoadingState.Equals(DataLoadingState.LoadInProgress))
                    return true;
                if (App.UserSettings.ShowCategoryPopular && PopularNewsLoadingState.Equals(DataLoadingState.LoadInProgress))
                    return true;
                
                return false;
            }
        }

        /// <summary>
        /// Shared by all list loads and written only through SetNetworkFailure.
        /// </summary>
        private bool _networkFailure = false;
        [XmlIgnore]
        public bool NetworkFailure
        {
            get
            {
                return _networkFailure;
            }
            set
            {
                if (value != _networkFailure)
                {
                    _networkFailure = value;
                    NotifyPropertyChanged("NetworkFailure");
                }
            }
        }

        /// <summary>
        /// Starts at construction time and is restamped each time the Today list changes into
        /// LoadComplete.
        /// </summary>
        private DateTime _lastDataRefresh = DateTime.Now;
        public DateTime LastDataRefresh
        {
            get
            {
                return _lastDataRefresh;
            }
            set
            {
                if (value != _lastDataRefresh)
                {
                    _lastDataRefresh = value;
                    NotifyPropertyChanged("LastDataRefresh");
                }
            }
        }

        private Timer _currentTimeTimer;
        [XmlIgnore]
        public DateTime CurrentTime
        {
            get
            {
                // Computed on each read; the constructor's timer raises the change every second so
                // bound clocks re-read it.
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Provides a background image for the main Panorama page.
        /// </summary>
        [XmlIgnore]
        public ImageBrush PanoramaBackgroundImage
        {
            get
            {
                // Chooses the light or dark image from the current theme; a new brush and bitmap
                // are built on every read, so a later read after a theme change returns the other
                // image.
                string imgUriString = (AllaRio.Util.Util.LightThemeEnabled) ?
                    "/Images/light/newspaper.airplane.jpg" :
                    "/Images/dark/newspaper.airplane.jpg";
                return new ImageBrush() { ImageSource = new BitmapImage(new Uri(imgUriString, UriKind.Relative)) };
            }
        }

        private OperationResponse _lastOperationResponse;
        [XmlIgnore]
        public OperationResponse LastOperationResponse
        {
            get
            {
                return _lastOperationResponse;
            }
            set
            {
                // Reference comparison; setting the same response object twice notifies only once.
                if (value != _lastOperationResponse)
                {
                    this._lastOperationResponse = value;
                    NotifyPropertyChanged("LastOperationResponse");
                }
            }
        }

        /// <summary>
        /// Puts the category (null when empty) and detail on the shared UsageInformation, sends a
        /// copy, and clears both in finally. This keeps one call's category and detail from leaking
        /// into later calls that send UsageInformation as is, such as LogCrashInfo. Any exception,
        /// including one from a null service client, is swallowed.
        /// </summary>
        public void LogUsageToService(string category, string detail)
        {
            try
            {
                // Log the new operation to the service.
                UsageInformation.c = (string.IsNullOrEmpty(category)) ? null : category;
                UsageInformation.d = detail;
                // The request is only started here and the fields are cleared right after, so it
                // takes its own copy: the proxy may serialize it after the clearing.
                var info = UsageInformation;
                this.OnionService.LogOperationExAsync(new UsageInfo { u = info.u, s = info.s, i = info.i, v = info.v, a = info.a, c = info.c, d = info.d });
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when sending failed, restoring the idle values c = null and d = empty
                // that the UsageInformation getter also starts with.
                UsageInformation.c = null;
                UsageInformation.d = string.Empty;
            }
        }

        /// <summary>
        /// Logging errors are dropped; a successful reply is stored in LastOperationResponse only
        /// when it has PromptUser set.
        /// </summary>
        private void OnionService_LogOperationExCompleted(object sender, LogOperationExCompletedEventArgs e)
        {
            // Check errors.
            if (e.Error != null)
            {
                // Some error occurred on logging, just ignore for now.
            }
            else // No error.
            {
                // Get the operation response and show it if needed.
                OperationResponse resp = e.Result;
                if (resp != null && resp.PromptUser)
                {
                    LastOperationResponse = resp;
                }
            }
        }

        #region Crash info

        /// <summary>
        /// Sends the shared UsageInformation itself, not a copy, with c and d at their idle values.
        /// There is no try block, so a failure to start the call propagates to the caller.
        /// </summary>
        public void LogCrashInfo(string crashDetails)
        {
            // Log the new operation to the service.
            this.OnionService.ReportErrorExAsync(crashDetails, UsageInformation);
        }

        /// <summary>
        /// Same handling as the log completion: errors are ignored, and only prompting responses
        /// reach LastOperationResponse.
        /// </summary>
        private void OnionService_ReportErrorExCompleted(object sender, ReportErrorExCompletedEventArgs e)
        {
            // Check errors.
            if (e.Error != null)
            {
                // Some error occurred on logging, just ignore for now.
            }
            else // No error.
            {
                // Get the operation response and show it if needed.
                OperationResponse resp = e.Result;
                if (resp != null && resp.PromptUser)
                {
                    LastOperationResponse = resp;
                }
            }
        }

        #endregion

        #region Popular

        /// <summary>
        /// Flattens the item into the service's SimpleNewsItem. The item type is converted by enum
        /// name, so both enums must share member names; otherwise Enum.Parse throws
        /// ArgumentException, which the catch logs as "ex-pop-add-cli".
        /// </summary>
        public void AddPopularNewsItem(NewsItem ni, PopularType pt)
        {
            try
            {
                SimpleNewsItem sni = new SimpleNewsItem()
                {
                    d = ni.Date,
                    t = ni.Title,
                    iT = (OnionService.NewsItemType)Enum.Parse(typeof(OnionService.NewsItemType), ni.ItemType.ToString()),
                    u = ni.RawArticleUrl,
                    aU = ni.AudioUrl,
                    vU = ni.VideoUrl,
                    tU = ni.MediaThumbnailUrl
                };
                // The reply arrives in OnionService_AddPopularItemCompleted.
                OnionService.AddPopularItemAsync(this.UsageInformation, sni, pt);
            }
            catch (Exception e)
            {
                LogUsageToService("ex-pop-add-cli", e.Message);
            }
        }

        private void OnionService_AddPopularItemCompleted(object sender, AddPopularItemCompletedEventArgs e)
        {
            // Check errors.
            if (e.Error != null)
            {
                // Server-side failures are logged under their own category, separate from the
                // client-side "ex-pop-add-cli".
                LogUsageToService("ex-pop-add-svr", e.Error.Message);
            }
            else // No error.
            {
                // Get the operation response and show it if needed.
                OperationResponse resp = e.Result;
                if (resp != null && resp.PromptUser)
                {
                    LastOperationResponse = resp;
                }
            }
        }

        #endregion

        #region Client interaction

        private static EventHandler<AsyncCompletedEventArgs> OnSetCompleted;

        #endregion

        #region News Items

        /// <summary>
        /// Logs the refresh, queues the four feed loaders on the list pool with Force false, and
        /// starts the popular request directly. All four tasks receive the same state object and
        /// token, and each loader or its handler disposes that token when it finishes or skips.
        /// </summary>
        public void LoadAllDataAsync()
        {
            this.LogUsageToService("load-alldata", "LoadAllDataAsync");

            // Regardless, need to try and load the news item lists.
            LoadNewsItemListState llstate = new LoadNewsItemListState
            {
                Force = false,
                Token = this._bgLoadNewsItemListsPool.CreateToken()
            };
            this._bgLoadNewsItemListsPool.AddTask(new WaitCallback(LoadTodaysNewsItemsAsync), llstate, llstate.Token, llstate.Force);
            this._bgLoadNewsItemListsPool.AddTask(new WaitCallback(LoadSportsNewsItemsAsync), llstate, llstate.Token, llstate.Force);
            this._bgLoadNewsItemListsPool.AddTask(new WaitCallback(LoadVideoNewsItemsAsync), llstate, llstate.Token, llstate.Force);
            this._bgLoadNewsItemListsPool.AddTask(new WaitCallback(LoadAudioNewsItemsAsync), llstate, llstate.Token, llstate.Force);
            // Popular items bypass the pool: the proxy call is already asynchronous, and its
            // completion handler sets PopularNewsLoadingState.
            LoadPopularNewsItemsAsync();
        }

        /// <summary>
        /// Pool callback; state is the LoadNewsItemListState whose token has to be released on
        /// every exit path.
        /// </summary>
        public void LoadTodaysNewsItemsAsync(object state)
        {
            // A hidden category is skipped, but the token is still disposed so the pool slot is
            // released at once.
            if (App.UserSettings.ShowCategoryToday == false)
            {
                LoadNewsItemListState listState = state as LoadNewsItemListState;
                if (listState != null)
                    listState.Token.Dispose();
                return;
            }

            // Re-set the uri each time in case the app setting has changed.
            string todayFeedUri = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.OnionDailyPage, null, null, null);
            // A fresh client per load, so no handler from an earlier load is attached to it. The
            // state is passed to DownloadDataAsync so the handler gets it back as e.UserState.
            OnionClient todaysClient = new OnionClient()
            {
                ClientSourceFormat = OnionClientSourceFormat.MobileFeed,
                FeedUris = new List<string>() { todayFeedUri }
            };
            // Register the method to take action when the data is populated.
            todaysClient.DataLoading += new DataLoadingEventHandler(TodaysNews_DataLoading);
            // Populate the list.
            todaysClient.DownloadDataAsync(state);
        }

        /// <summary>
        /// On LoadComplete, replaces the list, tags every item as text or image, and starts the body
        /// prefetch. The token is freed on LoadComplete or LoadFailed. The state is published last,
        /// through the dispatcher.
        /// </summary>
        private void TodaysNews_DataLoading(object sender, DataLoadingEventArgs e)
        {
            // Check completion state.
            if (e.LoadingState.Equals(AllaRio.Util.Data.DataLoadingState.LoadComplete))
            {
                // Clearing and refilling the existing collection keeps bindings attached to the
                // same instance.
                OnionClient client = sender as OnionClient;
                TodaysNewsItems.Clear();
                foreach (NewsItem item in client.DataItems)
                {
                    item.ItemType = NewsItemType.TextOrImage;
                    TodaysNewsItems.Add(item);
                }

                // Runs only on LoadComplete, so a failed load keeps the previous items and queues
                // no detail work.
                BackgroundLoadNewsItemDetail(NewsItemGroup.TodaysNews);
            }

            // Check for complete state or any possible error state.
            if (e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadComplete || e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadFailed)
            {
                // Release the background thread if in any end state.
                LoadNewsItemListState state = e.UserState as LoadNewsItemListState;
                // The as-cast tolerates a null or foreign user state; only a LoadNewsItemListState
                // carries a token to release.
                if (state != null)
                    state.Token.Dispose();
            }

            // Change the state after the operation is completed so that the header can only show the loading state the
            // first time through on page load. This avoids showing loading state on re-navigation to one of the main pages.
            App.RootFrame.Dispatcher.BeginInvoke(() =>
            {
                // The lambda captures e, so the state published is the one this event reported
                // even if the client raises further events before the dispatcher runs it.
                this.TodaysNewsLoadingState = e.LoadingState;
            });
        }

        /// <summary>
        /// Same flow as the Today list, using the sports feed and SportsNews_DataLoading.
        /// </summary>
        public void LoadSportsNewsItemsAsync(object state)
        {
            if (App.UserSettings.ShowCategorySports == false)
            {
                LoadNewsItemListState listState = state as LoadNewsItemListState;
                if (listState != null)
                    listState.Token.Dispose();
                return;
            }

            // Re-set the uri each time in case the app setting has changed.
            string sportsFeedUri = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.OnionSportsPage, null, null, null);
            OnionClient sportsClient = new OnionClient()
            {
                ClientSourceFormat = OnionClientSourceFormat.MobileFeed,
                FeedUris = new List<string>() { sportsFeedUri }
            };
            // Register the method to take action when the data is populated.
            sportsClient.DataLoading += new DataLoadingEventHandler(SportsNews_DataLoading);
            // Populate the list.
            sportsClient.DownloadDataAsync(state);
        }

        /// <summary>
        /// Same handling as TodaysNews_DataLoading for the sports collection.
        /// </summary>
        private void SportsNews_DataLoading(object sender, DataLoadingEventArgs e)
        {
            // Check completion state.
            if (e.LoadingState.Equals(AllaRio.Util.Data.DataLoadingState.LoadComplete))
            {
                OnionClient client = sender as OnionClient;
                SportsNewsItems.Clear();
                foreach (NewsItem item in client.DataItems)
                {
                    item.ItemType = NewsItemType.TextOrImage;
                    SportsNewsItems.Add(item);
                }
                BackgroundLoadNewsItemDetail(NewsItemGroup.SportsNews);
            }

            // Check for complete state or any possible error state.
            if (e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadComplete || e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadFailed)
            {
                // Release the background thread if in any end state.
                LoadNewsItemListState state = e.UserState as LoadNewsItemListState;
                if (state != null)
                    state.Token.Dispose();
            }

            // Change the state after the operation is completed so that the header can only show the loading state the
            // first time through on page load. This avoids showing loading state on re-navigation to one of the main pages.
            App.RootFrame.Dispatcher.BeginInvoke(() =>
            {
                this.SportsNewsLoadingState = e.LoadingState;
            });
        }

        /// <summary>
        /// Not pooled and without a token: the client is started directly with null as user state.
        /// searchTerms is trimmed and fills the numbered search URL together with the page number;
        /// a null searchTerms throws NullReferenceException at Trim.
        /// </summary>
        public void LoadSearchNewsItemsAsync(string searchTerms, int page)
        {
            // Hidden search does nothing and leaves SearchNewsLoadingState unchanged.
            if (App.UserSettings.ShowCategorySearch == false)
                return;

            // Re-set the uri each time in case the app setting has changed.
            string searchFeedUri = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.OnionSearchPageNumbered, null, new string[] { searchTerms.Trim(), page.ToString() }, null);
            OnionClient searchClient = new OnionClient()
            {
                ClientSourceFormat = OnionClientSourceFormat.MobileFeed,
                FeedUris = new List<string>() { searchFeedUri }
            };
            // Register the method to take action when the data is populated.
            searchClient.DataLoading += new DataLoadingEventHandler(SearchResults_DataLoading);
            // Populate the list.
            searchClient.DownloadDataAsync(null);
        }

        /// <summary>
        /// Unlike the other list handlers, it detaches itself on completion, starts no detail
        /// prefetch and has no token to release.
        /// </summary>
        private void SearchResults_DataLoading(object sender, DataLoadingEventArgs e)
        {
            // Check completion state.
            if (e.LoadingState.Equals(AllaRio.Util.Data.DataLoadingState.LoadComplete))
            {
                OnionClient client = sender as OnionClient;
                // A new delegate instance still removes the subscription, because delegates
                // compare equal by target and method.
                client.DataLoading -= new DataLoadingEventHandler(SearchResults_DataLoading);
                SearchNewsItems.Clear();
                foreach (NewsItem item in client.DataItems)
                {
                    item.ItemType = NewsItemType.TextOrImage;
                    SearchNewsItems.Add(item);
                }

                // Add next set of results?
                if (SearchNewsItems.Count >= 20)
                {
                    // With 20 or more results, a "more results..." row of type None is appended,
                    // so 20 results show 21 rows. Type None marks it as a placeholder, which
                    // BackgroundLoadNewsItemDetail skips.
                    NewsItem moreItem = new NewsItem()
                    {
                        Title = "more results...",
                        ItemType = NewsItemType.None
                    };
                    SearchNewsItems.Add(moreItem);
                }
                else if (SearchNewsItems.Count == 0)
                {
                    // An empty result gets a single "nothing to see here..." placeholder instead,
                    // so the list is not blank after a completed search.
                    NewsItem moreItem = new NewsItem()
                    {
                        Title = "nothing to see here...",
                        ItemType = NewsItemType.None
                    };
                    SearchNewsItems.Add(moreItem);
                }
            }

            // Published for every reported state, including in-progress and failed.
            App.RootFrame.Dispatcher.BeginInvoke(() =>
            {
                this.SearchNewsLoadingState = e.LoadingState;
            });
        }

        /// <summary>
        /// Same flow as the Today list, using the video feed and VideoNews_DataLoading.
        /// </summary>
        public void LoadVideoNewsItemsAsync(object state)
        {
            if (App.UserSettings.ShowCategoryVideo == false)
            {
                LoadNewsItemListState listState = state as LoadNewsItemListState;
                if (listState != null)
                    listState.Token.Dispose();
                return;
            }

            // Re-set the uri each time in case the app setting has changed.
            string videoFeedUri = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.OnionVideoPage, null, null, null);
            string videoEntryBaseUri = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.OnionVideoPage2, null, null, null);
            OnionClient videoClient = new OnionClient()
            {
                ClientSourceFormat = OnionClientSourceFormat.MobileFeed,
                FeedUris = new List<string>() { videoFeedUri }
            };
            // Register the method to take action when the data is populated.
            videoClient.DataLoading += new DataLoadingEventHandler(VideoNews_DataLoading);
            // Populate the list.
            videoClient.DownloadDataAsync(state);
        }

        private void VideoNews_DataLoading(object sender, DataLoadingEventArgs e)
        {
            // Check completion state.
            if (e.LoadingState.Equals(AllaRio.Util.Data.DataLoadingState.LoadComplete))
            {
                OnionClient client = sender as OnionClient;
                VideoNewsItems.Clear();
                foreach (NewsItem item in client.DataItems)
                {
                    // Tagged Video here; a later detail load may replace the type with the one
                    // parsed from the article page.
                    item.ItemType = NewsItemType.Video;
                    VideoNewsItems.Add(item);
                }

                BackgroundLoadNewsItemDetail(NewsItemGroup.VideoNews);
            }

            // Check for complete state or any possible error state.
            if (e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadComplete || e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadFailed)
            {
                // Release the background thread if in any end state.
                LoadNewsItemListState state = e.UserState as LoadNewsItemListState;
                if (state != null)
                    state.Token.Dispose();
            }

            // Change the state after the operation is completed so that the header can only show the loading state the
            // first time through on page load. This avoids showing loading state on re-navigation to one of the main pages.
            App.RootFrame.Dispatcher.BeginInvoke(() =>
            {
                this.VideoNewsLoadingState = e.LoadingState;
            });
        }

        public void LoadAudioNewsItemsAsync(object state)
        {
            if (App.UserSettings.ShowCategoryAudio == false)
            {
                LoadNewsItemListState listState = state as LoadNewsItemListState;
                if (listState != null)
                    listState.Token.Dispose();
                return;
            }

            // Re-set the uri each time in case the app setting has changed.
            string audioFeedUri = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.OnionAudioFeed, null, null, null);
            // The audio feed is read as Atom, unlike the mobile feeds used by the other lists.
            OnionClient audioClient = new OnionClient()
            {
                ClientSourceFormat = OnionClientSourceFormat.Atom,
                FeedUris = new List<string>() { audioFeedUri }
            };
            // Register the method to take action when the data is populated.
            audioClient.DataLoading += new DataLoadingEventHandler(AudioNews_DataLoading);
            // Populate the list.
            audioClient.DownloadDataAsync(state);
        }

        private void AudioNews_DataLoading(object sender, DataLoadingEventArgs e)
        {
            // Check completion state.
            if (e.LoadingState.Equals(AllaRio.Util.Data.DataLoadingState.LoadComplete))
            {
                OnionClient client = sender as OnionClient;
                AudioNewsItems.Clear();
                // Keeps at most the first 10 entries: 25 feed items give 10 and 3 give 3. Audio
                // items get no detail prefetch.
                for (int i = 0, n = Math.Min(10, client.DataItems.Count); i < n; i++)
                {
                    NewsItem item = client.DataItems[i];
                    item.ItemType = NewsItemType.Audio;
                    AudioNewsItems.Add(item);
                }
            }

            // Check for complete state or any possible error state.
            if (e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadComplete || e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadFailed)
            {
                // Release the background thread if in any end state.
                LoadNewsItemListState state = e.UserState as LoadNewsItemListState;
                if (state != null)
                    state.Token.Dispose();
            }

            // Change the state after the operation is completed so that the header can only show the loading state the
            // first time through on page load. This avoids showing loading state on re-navigation to one of the main pages.
            App.RootFrame.Dispatcher.BeginInvoke(() =>
            {
                this.AudioNewsLoadingState = e.LoadingState;
            });
        }

        public void LoadPopularNewsItemsAsync()
        {
            // A hidden popular category sends no request and leaves its state unchanged.
            if (App.UserSettings.ShowCategoryPopular == false)
                return;
            try
            {
                OnionService.GetPopularItemsAsync(UsageInformation, 10, 7);
                // The in-progress state is set only after the call starts without throwing; if
                // starting throws, the catch keeps the previous state.
                this.PopularNewsLoadingState = AllaRio.Util.Data.DataLoadingState.LoadInProgress;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// An error logs and marks LoadFailed. Otherwise each SimpleNewsItem is mapped back to a
        /// NewsItem with the same fields AddPopularNewsItem sends, and the details are then
        /// prefetched.
        /// </summary>
        void OnionService_GetPopularItemsCompleted(object sender, GetPopularItemsCompletedEventArgs e)
        {
            // Check errors.
            if (e.Error != null)
            {
                LogUsageToService("ex-load-pop", e.Error.Message);
                this.PopularNewsLoadingState = AllaRio.Util.Data.DataLoadingState.LoadFailed;
            }
            else // No error.
            {
                // Cleared only on success, so a failed request keeps the previous popular items.
                this.PopularNewsItems.Clear();
                SimpleNewsItem[] snis = e.Result;
                foreach (SimpleNewsItem sni in snis)
                {
                    // Enum.Parse by name converts the service item type back into the local enum,
                    // the reverse of the conversion in AddPopularNewsItem.
                    NewsItem ni = new NewsItem()
                    {
                        Date = sni.d,
                        Title = sni.t,
                        ItemType = (NewsItemType)Enum.Parse(typeof(NewsItemType), sni.iT.ToString()),
                        RawArticleUrl = sni.u,
                        AudioUrl = sni.aU,
                        VideoUrl = sni.vU,
                        MediaThumbnailUrl = sni.tU                
                    };
                    this.PopularNewsItems.Add(ni);
                }
                // Set before the prefetch is queued, so bindings see the list as loaded while
                // details are still fetched in the background.
                this.PopularNewsLoadingState = AllaRio.Util.Data.DataLoadingState.LoadComplete;
                this.BackgroundLoadNewsItemDetail(NewsItemGroup.PopularNews);
            }
        }

        public void BackgroundLoadNewsItemDetail(NewsItemGroup group)
        {
            // Runs the fan-out on a BackgroundWorker, so enumerating and queueing many items does
            // not block the caller; group is captured by the lambda.
            BackgroundWorker bgw = new BackgroundWorker();
            // Background work
            bgw.DoWork += ((object wrkr, DoWorkEventArgs dwe) =>
            {
                // Create list to iterate through.
                ObservableCollection<NewsItem> collection = null;
                // All eight collections can be reached here, including PopularNews.
                switch (group)
                {
                    case NewsItemGroup.TodaysNews:
                        collection = this.TodaysNewsItems;
                        break;
                    case NewsItemGroup.SportsNews:
                        collection = this.SportsNewsItems;
                        break;
                    case NewsItemGroup.VideoNews:
                        collection = this.VideoNewsItems;
                        break;
                    case NewsItemGroup.FavoriteNews:
                        collection = this.FavoriteNewsItems;
                        break;
                    case NewsItemGroup.SearchNews:
                        collection = this.SearchNewsItems;
                        break;
                    case NewsItemGroup.AudioNews:
                        collection = this.AudioNewsItems;
                        break;
                    case NewsItemGroup.OpinionNews:
                        collection = this.OpinionNewsItems;
                        break;
                    case NewsItemGroup.PopularNews:
                        collection = this.PopularNewsItems;
                        break;
                }

                // Create a load state for each item that needs to load article detail, walking a
                // copy, since the UI thread may change the list meanwhile.
                foreach (NewsItem item in new List<NewsItem>(collection))
                {
                    // Placeholders of type None, such as the search paging rows, have no article
                    // to load and are skipped.
                    if (item.ItemType != NewsItemType.None)
                    {
                        // Each item gets its own state and token, starting with the mobile page
                        // and without Force, so nothing is logged and ArticleDetailsLoadingState
                        // is not touched.
                        LoadNewsItemDetailState state = new LoadNewsItemDetailState
                        {
                            Item = item,
                            Group = group,
                            TryMobile = true,
                            Force = false,
                            Token = this._bgLoadNewsItemsPool.CreateToken()
                        };
                        this._bgLoadNewsItemsPool.AddTask(new WaitCallback(LoadNewsItemDetailsAsync), state, state.Token, state.Force);
                    }
                }
            });

            bgw.RunWorkerAsync();
        }

        /// <summary>
        /// Queues a single item on the detail pool with the caller's tryMobile and force; force
        /// also logs the load and reports progress through ArticleDetailsLoadingState.
        /// </summary>
        public void LoadNewsItemDetailsAsync(NewsItem item, NewsItemGroup group, bool tryMobile, bool force)
        {
            LoadNewsItemDetailState state = new LoadNewsItemDetailState
            {
                Item = item,
                Group = group,
                TryMobile = tryMobile,
                Force = force,
                Token = this._bgLoadNewsItemsPool.CreateToken()
            };
            this._bgLoadNewsItemsPool.AddTask(new WaitCallback(LoadNewsItemDetailsAsync), state, state.Token, state.Force);
        }

        /// <summary>
        /// Pool callback for one item. The complete-item check and the storage check come before
        /// any network request, and each early return disposes the token itself, because no
        /// DataLoading event will follow.
        /// </summary>
        private void LoadNewsItemDetailsAsync(object state)
        {
            LoadNewsItemDetailState nState = state as LoadNewsItemDetailState;
            // A foreign state object returns at once, since there is no token to dispose.
            if (nState == null)
                return;
            NewsItem item = nState.Item;
            bool tryMobile = nState.TryMobile;

            // A forced load is logged and resets the article state to Uninitialized, so the details
            // page sees a fresh transition when the real state arrives.
            if (nState.Force)
            {
                // The log detail names the source format and the title, e.g. "mobile=True | Some
                // headline".
                this.LogUsageToService("load-ni", string.Format("mobile={0} | {1}", tryMobile.ToString(), item.Title));
                App.RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    ArticleDetailsLoadingState = DataLoadingState.Uninitialized;
                });
            }

            // Article was already complete, nothing to do.
            if (NewsItem.IsCompleteNewsItem(item))
            {
                nState.Token.Dispose();
                return;
            }

            // Try to load from file first.
            NewsItem savedNewsItem = AppStorageHelper.LoadNewsItem(item.RawArticleUrl);
            // A stored copy is used only if it is itself complete; a partial one falls through to
            // the network.
            if (savedNewsItem != null && NewsItem.IsCompleteNewsItem(savedNewsItem))
            {
                // The field copy runs later on the UI dispatcher, while the token below is
                // released at once without waiting for it.
                App.RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    item.ImageUrl = savedNewsItem.ImageUrl;
                    item.BodyParts = savedNewsItem.BodyParts;
                    item.VideoUrl = savedNewsItem.VideoUrl;
                    item.AudioUrl = savedNewsItem.AudioUrl;
                    item.ItemType = savedNewsItem.ItemType;
                });
                nState.Token.Dispose();
                return;
            }

            // Re-set the uri each time in case the app setting has changed.
            OnionClient newsItemClient = new OnionClient()
            {
                ClientSourceFormat = (tryMobile == true) ? OnionClientSourceFormat.MobileArticle : OnionClientSourceFormat.WebArticle,
                FeedUris = new List<string>() { item.RawArticleUrl }
            };
            // Register the method to take action when the data is populated.
            newsItemClient.DataLoading += new DataLoadingEventHandler(NewsItemDetails_DataLoading);
            // Populate the list.
            newsItemClient.DownloadDataAsync(state);
        }

        /// <summary>
        /// Handles every loading-state change of one article client. A mobile-article result that
        /// still isn't complete is retried once as full HTML with the same state and token. An
        /// incomplete HTML result removes the item from its group and deletes its stored copy. A
        /// complete result is saved to storage. The token is disposed only on LoadComplete or
        /// LoadFailed, so other states keep the pool slot held.
        /// </summary>
        private void NewsItemDetails_DataLoading(object sender, DataLoadingEventArgs e)
        {
            // state is dereferenced without a null check, so this handler only works when attached
            // by LoadNewsItemDetailsAsync, which always passes a LoadNewsItemDetailState.
            OnionClient client = sender as OnionClient;
            LoadNewsItemDetailState state = e.UserState as LoadNewsItemDetailState;
            NewsItem item = state.Item;

            // Check for complete state or any possible error state.
            if (e.LoadingState.Equals(AllaRio.Util.Data.DataLoadingState.LoadComplete))
            {
                // Needs a non-null client user state and at least one parsed item; otherwise
                // nothing is copied, no retry happens, and the token is still released below.
                if (client.UserState != null && client.DataItems.Count > 0)
                {
                    // Only the first parsed item is used; its content fields overwrite the list
                    // item in place.
                    item.BodyParts = client.DataItems[0].BodyParts;
                    item.ImageUrl = client.DataItems[0].ImageUrl;
                    item.VideoUrl = client.DataItems[0].VideoUrl;
                    item.AudioUrl = client.DataItems[0].AudioUrl;
                    item.ItemType = client.DataItems[0].ItemType;

                    if (!NewsItem.IsCompleteNewsItem(item))
                    {
                        // If this was a mobile client request, try again with the normal article page.
                        if (client.ClientSourceFormat.Equals(OnionClientSourceFormat.MobileArticle))
                        {
                            // Flipping TryMobile before re-entering makes the retry use the WebArticle
                            // source format, and a WebArticle result never retries again, so each item
                            // gets at most two requests.
                            state.TryMobile = false;
                            // Recurse another request w/ updated state.
                            LoadNewsItemDetailsAsync(state);
                        }
                        // If this is already the normal article page request but it completed w/o getting a complete item, remove this item.
                        else
                        {
                            // Queued on the UI dispatcher because it changes a bound collection;
                            // it also deletes the stored copy.
                            App.RootFrame.Dispatcher.BeginInvoke(() =>
                            {
                                RemoveNewsItemWithRawUrl(item.RawArticleUrl, state.Group);
                            });
                        }
                    }
                    else
                    {
                        // Finished loading. Save to file for future reference.
                        AppStorageHelper.SaveNewsItem(item);
                    }
                }
            }
            // Only forced loads publish to ArticleDetailsLoadingState; every reported state is
            // forwarded, including in-progress ones and both legs of a mobile-then-web retry.
            if (state.Force)
            {
                App.RootFrame.Dispatcher.BeginInvoke(() =>
                {
                    ArticleDetailsLoadingState = e.LoadingState;
                });
            }

            // Check for complete state.
            if (e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadComplete || e.LoadingState == AllaRio.Util.Data.DataLoadingState.LoadFailed)
            {
                // Release the background thread if in any end state.
                state.Token.Dispose();
            }
        }
        #endregion

        #region Version Info

        /// <summary>
        /// Fire-and-forget; the reply goes to _svc_GetVersionInfoCompleted, and the
        /// CurrentVersionInfo getter calls this each time it finds the dictionary null.
        /// </summary>
        public void LoadCurrentVersionInfo()
        {
            this._svc.GetVersionInfoAsync(this.UsageInformation);
        }

        private void _svc_GetVersionInfoCompleted(object sender, GetVersionInfoCompletedEventArgs e)
        {
            // Check errors.
            if (e.Error != null)
            {
                // Some error occurred on logging, just ignore for now.
            }
            else // No error.
            {
                // Set version info values.
                this._currentVersionInfo = new Dictionary<string, string>();
                // The dictionary is replaced as a whole, so a later reply drops the old entries; a
                // name appearing twice in one reply makes Add throw ArgumentException.
                SimpleNameValuePair[] snvp = e.Result;
                foreach (SimpleNameValuePair n in snvp)
                {
                    this._currentVersionInfo.Add(n.n, n.v);
                }
                // Notifying makes bindings re-read the getter, which now returns the dictionary
                // instead of sending another request. ApplicationUpdateAvailable raises no
                // notification of its own.
                NotifyPropertyChanged("CurrentVersionInfo");
            }
        }

        public void UpdateAppSettingsAsync()
        {
            try
            {
                // Goes through App.ViewModel rather than this; an exception while starting the
                // call is swallowed, and the reply arrives in
                // OnionService_GetAppSettingsCompleted.
                App.ViewModel.OnionService.GetAppSettingsAsync(App.ViewModel.UsageInformation);
            }
            catch (Exception)
            {
            }
        }

        private void OnionService_GetAppSettingsCompleted(object sender, GetAppSettingsCompletedEventArgs e)
        {
            // Check errors.
            if (e.Error != null)
            {
                // Logged with a null category, which LogUsageToService sends as null.
                App.ViewModel.LogUsageToService(null, string.Format("UpdateAppSettingsAsync | response exception - {0}", e.Error.Message));
            }
            else // No error.
            {
                // Create serializer
                try
                {
                    AppSettings settings = null;
                    // The reply is an XML string deserialized into AppSettings; a null or
                    // malformed reply throws inside the try and is logged by the catch below.
                    var stringreader = new StringReader(e.Result);
                    var serializer = new XmlSerializer(typeof(AppSettings));
                    settings = (AppSettings)serializer.Deserialize(stringreader);
                    stringreader.Close();

                    if (settings != null)
                    {
                        Version thisVersion = null;
                        try
                        {
                            thisVersion = new Version(App.AppSettings.Version);
                        }
                        catch
                        {
                            thisVersion = new Version(0, 0, 0, 0);
                        }

                        Version newVersion = null;
                        try
                        {
                            newVersion = new Version(settings.Version);
                        }
                        catch
                        {
                            newVersion = new Version(0, 0, 0, 0);
                        }

                        if (thisVersion <= newVersion)
                        {
                            // The whole settings object is swapped in, not merged with the current
                            // one.
                            App.AppSettings = settings;
                            App.ViewModel.LogUsageToService(null, "UpdateAppSettingsAsync | complete");
                        }
                    }
                }
                catch (Exception ex)
                {
                    App.ViewModel.LogUsageToService(null, string.Format("UpdateAppSettingsAsync | serialization exception - {0}", ex.Message));
                }
            }
        }

        #endregion
    }
}
