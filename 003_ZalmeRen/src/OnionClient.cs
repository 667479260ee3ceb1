/*
 * Downloads news text from one or more URIs in turn, joins it into one string, and parses that
 * string on a background worker into NewsItem objects according to ClientSourceFormat.
 * DownloadDataAsync starts or continues the sequence using _currentUriIndex and _downloadedData.
 * DownloadDataCompleted appends each result and either requests the next URI or, after the last
 * one, hands the whole text to bwDownloadData_DoWork, which picks one parser per format.
 * bwDownloadData_RunWorkerCompleted then replaces DataItems and sets the final LoadingState. Every
 * LoadingState change raises both PropertyChanged and DataLoading. For a MobileArticle load of an
 * article item, the first URI is first resolved through its redirects and rewritten to the mobile
 * host before the real download.
 */
using System;
using System.Net;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Net.NetworkInformation;
using System.ServiceModel.Syndication;
using AllaRio.Util;
using AllaRio.Util.Data;

namespace ZalmeRen
{
    /// <summary>
    /// Network callbacks go through App.RootFrame.Dispatcher before any field is changed, so
    /// download state only changes on the UI thread. The parsers on the worker thread read
    /// ClientSourceFormat and UserState but assign no fields.
    /// </summary>
    public class OnionClient : INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Drives the entry gate in DownloadDataAsync; LoadFailed makes the next call restart from
        /// the first URI.
        /// </summary>
        private DataLoadingState _loadingState;
        private OnionClientSourceFormat _clientSourceFormat;
        /// <summary>
        /// The caller's state for the current load: it is passed to each web request in the
        /// sequence and sent with every DataLoading event.
        /// </summary>
        private object _userState;
        /// <summary>
        /// Index of the next URI to fetch. It equals FeedUris.Count once the last download has been
        /// appended, and that equality triggers parsing.
        /// </summary>
        private int _currentUriIndex;
        private ObservableCollection<NewsItem> _feedItems;

        private List<String> _feedUris = new List<string>();
        /// <summary>
        /// Text of every URI fetched so far in this load, joined in order with no separator. For
        /// example, feeds "A" and "B" become "AB" and are parsed as one string.
        /// </summary>
        private String _downloadedData = String.Empty;

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Properties

        #region DataLoadingStateChanged

        /// <summary>
        /// Event notification if the data loader is busy or not
        /// </summary>
        public event DataLoadingEventHandler DataLoading;

        /// <summary>
        /// Raises the DataLoading event
        /// </summary>
        private void DataLoadingChanged(DataLoadingEventArgs e)
        {
            // Copies the delegate to a local so that a handler removed between the null check and
            // the call cannot cause a null invocation.
            DataLoadingEventHandler loading = DataLoading;
            if (loading != null) { loading(this, e); }
        }

        #endregion DataLoadingState

        #region Public Functionality

        /// <summary>
        /// The setter is private, so only the download pipeline changes the state.
        /// </summary>
        public DataLoadingState LoadingState
        {
            get
            {
                return _loadingState;
            }
            private set
            {
                // Only real changes notify. Setting the same state twice, such as a second
                // LoadFailed in a row, raises no DataLoading event.
                if (value != _loadingState)
                {
                    _loadingState = value;
                    NotifyPropertyChanged("LoadingState");
                    // The event carries UserState as it is at the moment of the change.
                    this.DataLoadingChanged(new DataLoadingEventArgs(this.LoadingState, this.UserState));
                }
            }
        }

        /// <summary>
        /// Chooses the parser in bwDownloadData_DoWork and whether DownloadDataAsync runs the
        /// mobile URL probe, so set it before calling DownloadDataAsync.
        /// </summary>
        public OnionClientSourceFormat ClientSourceFormat
        {
            get
            {
                return _clientSourceFormat;
            }
            set
            {
                if (value != _clientSourceFormat)
                {
                    _clientSourceFormat = value;
                    NotifyPropertyChanged("ClientSourceFormat");
                }
            }
        }

        public object UserState
        {
            get
            {
                return _userState;
            }
            set
            {
                // This is a reference comparison on object: two boxed values with equal content
                // still count as a change.
                if (value != _userState)
                {
                    _userState = value;
                    NotifyPropertyChanged("UserState");
                }
            }
        }

        /// <summary>
        /// Replacing the list does not reset _currentUriIndex. DownloadDataAsync resets it only
        /// when it is past the end or after a failure.
        /// </summary>
        public List<String> FeedUris
        {
            get
            {
                return _feedUris;
            }
            set
            {
                if (value != _feedUris)
                {
                    _feedUris = value;
                    NotifyPropertyChanged("FeedUris");
                }
            }
        }

        public ObservableCollection<NewsItem> DataItems
        {
            get
            {
                return _feedItems;
            }
            set
            {
                if (_feedItems != value)
                {
                    _feedItems = value;
                    NotifyPropertyChanged("DataItems");
                }
            }
        }

        #endregion Public Functionality

        /// <summary>
        /// Initializes a new instance of the <see cref="OnionClient"/> class.
        /// </summary>
        public OnionClient()
        {
            // initialize the data object
            this.DataItems = new ObservableCollection<NewsItem>();

            this.LoadingState = DataLoadingState.Uninitialized;
            // Uninitialized is the enum's first value and equals the field's default, so this
            // raises no PropertyChanged.
            this.ClientSourceFormat = OnionClientSourceFormat.Uninitialized;
        }

        #region DownloadData(object state)

        /// <summary>
        /// Returns at once; results arrive through LoadingState, DataLoading and DataItems. The
        /// same state object is kept as UserState for the whole sequence, and DownloadDataCompleted
        /// calls back here for each following URI.
        /// </summary>
        public void DownloadDataAsync(object state)
        {
            this.UserState = state;

            // Reaching the end of the list, starting with an index left past it, or starting after a
            // failed load resets the index and clears the accumulated text so a new load starts
            // from the first URI with no leftovers.
            if (_currentUriIndex >= this.FeedUris.Count || this.LoadingState == DataLoadingState.LoadFailed)
            {
                _currentUriIndex = 0;
                _downloadedData = String.Empty;
            }

            // Without a network the call fails at once and makes no request.
            if (!App.NetworkMonitor.IsNetworkReady())
            {
                this.LoadingState = DataLoadingState.LoadFailed;
                return;
            }
            else
            {
                // if the data we have been given to get and the format we have been told to get it in this an article, then
                // we need to do something a little odd - to avoid the large payloads of data caused by complete web pages, we
                // are going to request the mobile site's version of that page instead (for all of the requests...) and we need
                // to make sure that the URL we are requesting starts with "mobile" just in case it has not done that already
                // (e.g. it has not redirected and changed the sub-domain name)
                LoadNewsItemDetailState loadNewsItemDetailState = state as LoadNewsItemDetailState;
                NewsItem articleItem = loadNewsItemDetailState == null ? null : loadNewsItemDetailState.Item;

                if (articleItem != null 
                    && this.ClientSourceFormat.Equals(OnionClientSourceFormat.MobileArticle) 
                    && !String.IsNullOrEmpty(this.FeedUris[0])
                        && !this.FeedUris[0].Contains("http://mobile."))
                {
                    this.LoadingState = DataLoadingState.LoadInProgress;

                    // This request is used only to learn the final ResponseUri after redirects;
                    // its body is not read.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.FeedUris[0]);
                    request.BeginGetResponse(result =>
                    {
                        try
                        {
                            // EndGetResponse throws on connection errors and on HTTP error
                            // statuses, and both land in the catch below.
                            HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(result);

                            App.RootFrame.Dispatcher.BeginInvoke(() =>
                            {
                                // Any scheme and a www or no sub-domain become http://mobile., so the
                                // recursive call does not probe again.
                                this.FeedUris[0] = Regex.Replace(response.ResponseUri.ToString().ToLower(), @"^https?://(www\.|mobile\.)?", @"http://mobile.");
                                // The response is closed only after its URI has been read into the
                                // new string.
                                response.Close();
                                // State goes back to Uninitialized so that the recursive call passes the
                                // idle-at-index-0 check and starts the real download.
                                this.LoadingState = DataLoadingState.Uninitialized;
                                this.DownloadDataAsync(state);
                            });
                        }
                        catch (Exception ex)
                        {
                            // if it fails, then show the no network view and log the failure
                            App.RootFrame.Dispatcher.BeginInvoke(() =>
                            {
                                // A probe failure is handled like any other failed load: the next
                                // call starts again from the first URI.
                                this.LoadingState = DataLoadingState.LoadFailed;
                                App.ViewModel.LogUsageToService("ex-dda",
                                    String.Format("failed to get mobile URL: {0}", ex.Message));
                            });
                        }
                    }, request);
                    // LoadingState stays LoadInProgress until the probe callback sets
                    // Uninitialized or LoadFailed.
                    return;
                }
            }

            // A new load may start only when idle at index 0; a follow-up call for the next URI is
            // accepted only while LoadInProgress with the index past 0. Any other call is dropped, so a
            // second request made mid-load is ignored rather than interleaved.
            if ((!this.LoadingState.Equals(DataLoadingState.LoadInProgress) && _currentUriIndex == 0)
                || (this.LoadingState.Equals(DataLoadingState.LoadInProgress) && _currentUriIndex > 0))
            {
                // On a follow-up call the state already holds LoadInProgress, so this set is a
                // no-op and DataLoading fires once when the sequence starts, not once per URI.
                this.LoadingState = DataLoadingState.LoadInProgress;

                // An empty URI starts no download, so no completion fires and LoadingState stays
                // LoadInProgress.
                if (!String.IsNullOrEmpty(this.FeedUris[_currentUriIndex]))
                {
                    // A new client is created for each URI, and each one reports to
                    // DownloadDataCompleted with the same state.
                    WebClientEx webClientEx = new WebClientEx();
                    webClientEx.DownloadStringCompleted += DownloadDataCompleted;
                    // Example with three URIs: index 0 is downloaded here, completion raises it to
                    // 1 and calls back, and so on until the index reaches 3, which equals Count.
                    webClientEx.DownloadStringAsync(new Uri(this.FeedUris[_currentUriIndex]), state);
                }
            }
        }

        /// <summary>
        /// Runs once for each finished URI. All of its work goes through the dispatcher, so the
        /// index, the text and the state change only on the UI thread.
        /// </summary>
        private void DownloadDataCompleted(object sender, DownloadResultEventArgs e)
        {
            App.RootFrame.Dispatcher.BeginInvoke(() =>
                                                     {
                                                         // On failure the partial text stays in
                                                         // _downloadedData until the next call clears it.
                                                         if (e.Exception != null)
                                                         {
                                                             // A failed download stops the sequence; the next
                                                             // call starts again from the first URI.
                                                             this.LoadingState = DataLoadingState.LoadFailed;
                                                         }
                                                         else
                                                         {
                                                             // accumulate the data
                                                             _downloadedData += e.Result;

                                                             // Raised only on success, so the index counts the
                                                             // URIs whose text has already been appended.
                                                             _currentUriIndex++;

                                                             // Example with two URIs: after the second success
                                                             // the index is 2, equal to Count, and parsing
                                                             // begins; with fewer successes the next URI is
                                                             // fetched instead.
                                                             if (_currentUriIndex == this.FeedUris.Count)
                                                             {
                                                                 BackgroundWorker bw = new BackgroundWorker();
                                                                 bw.DoWork += bwDownloadData_DoWork;
                                                                 bw.RunWorkerCompleted += bwDownloadData_RunWorkerCompleted;
                                                                 // The worker receives the joined string as its
                                                                 // argument. Its completion event is raised on the
                                                                 // thread that started it, which here is the UI
                                                                 // thread.
                                                                 bw.RunWorkerAsync(_downloadedData);
                                                             }
                                                             else
                                                             {
                                                                 // download other uris
                                                                 this.DownloadDataAsync(e.UserState);
                                                             }
                                                         }
                                                     });
        }

        /// <summary>
        /// Decodes raw data into NewsItems at the DoWork event of the BackgroundWorker
        /// </summary>
        private void bwDownloadData_DoWork(object sender, DoWorkEventArgs e)
        {
            string argument = e.Argument as string;

            // Empty input leaves e.Result null, so the completed handler sets DataItems to an empty
            // collection.
            if (!String.IsNullOrEmpty(argument))
            {
                // Uninitialized matches no case and leaves e.Result null. The completed handler
                // then keeps the cleared collection and still reports LoadComplete.
                switch (this.ClientSourceFormat)
                {
                    case OnionClientSourceFormat.Atom:
                        e.Result = this.ProcessAtomResponse(argument);
                        break;
                    case OnionClientSourceFormat.MobileFeed:
                        e.Result = this.ProcessMobileFeedResponse(argument);
                        break;
                    case OnionClientSourceFormat.MobileArticle:
                        e.Result = this.ProcessMobileArticleResponse(argument);
                        break;
                    case OnionClientSourceFormat.WebArticle:
                        e.Result = this.ProcessWebArticleResponse(argument);
                        break;
                }
            }
        }

        /// <summary>
        /// Parses the text as one syndication feed and converts the entries in feed order. An entry
        /// whose conversion fails partway is still added, with whatever fields were set before the
        /// failure.
        /// </summary>
        private ObservableCollection<NewsItem> ProcessAtomResponse(string data)
        {
            IEnumerable<SyndicationItem> feedItems = new List<SyndicationItem>();
            ObservableCollection<NewsItem> newItems = new ObservableCollection<NewsItem>();

            // if the feed cannot be read, the exception fails the load, on the UI thread, where the
            // completed handler puts up the nonetwork view
            XmlReader reader = XmlReader.Create(new StringReader(data));
            SyndicationFeed feed = SyndicationFeed.Load(reader);
            feedItems = feed.Items;
            foreach (SyndicationItem item in feedItems)
            {
                NewsItem newsItem = this.SyndicationToNewsItemConverter(item);
                newItems.Add(newsItem);
            }

            return newItems;
        }

        /// <summary>
        /// Scrapes items with the pattern from App.AppSettings, one item per match, in text order.
        /// A named group that is absent from the pattern or did not match reads as an empty string.
        /// </summary>
        private ObservableCollection<NewsItem> ProcessMobileFeedResponse(string data)
        {
            ObservableCollection<NewsItem> newItems = new ObservableCollection<NewsItem>();

            Regex regex = new Regex(App.AppSettings.ProcessMobileFeedResponseRegex, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(data);
            foreach (Match match in matches)
            {
                // ParseExact throws when the date text does not fit the configured format, which
                // fails the whole load rather than skipping the item. The new DateTimeFormatInfo
                // is culture-independent, so month and day names follow the invariant culture.
                NewsItem newsItem = new NewsItem()
                {
                                        Title = match.Groups["title"].Value.SafeToString(),
                                        ItemType = GetItemTypeFromMobileFeedResponse(match.Groups["itemType"].Value),
                                        RawArticleUrl = match.Groups["articleUrl"].Value.SafeToString(),
                                        MediaThumbnailUrl = match.Groups["mediaThumbnailUrl"].Value.SafeToString(),
                                        Date = DateTime.ParseExact(match.Groups["date"].Value, App.AppSettings.ProcessMobileFeedResponseDateFormat, new System.Globalization.DateTimeFormatInfo())
                };

                // Adding the new item to the existing list
                if (newsItem != null)
                {
                    newItems.Add(newsItem);
                }
            }

            return newItems;
        }

        /// <summary>
        /// Video is tested before audio, so text that matches both patterns counts as Video. Empty
        /// input or no match gives TextOrImage.
        /// </summary>
        private NewsItemType GetItemTypeFromMobileFeedResponse(String itemType)
        {
            NewsItemType nit = NewsItemType.TextOrImage;

            if (!String.IsNullOrEmpty(itemType))
            {
                // A malformed pattern in the settings makes the Regex constructor throw. The catch
                // falls back to TextOrImage instead of failing the load.
                try
                {
                    Regex regex = new Regex(App.AppSettings.ProcessMobileFeedResponseItemTypeVideoRegex, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    Match match = regex.Match(itemType);
                    if (match.Success)
                    {
                        nit = NewsItemType.Video;
                    }
                    else
                    {
                        regex = new Regex(App.AppSettings.ProcessMobileFeedResponseItemTypeAudioRegex, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                        match = regex.Match(itemType);
                        if (match.Success)
                        {
                            nit = NewsItemType.Audio;
                        }
                    }
                }
                catch (Exception ex)
                {
                    nit = NewsItemType.TextOrImage;
                }
            }

            return nit;
        }

        /// <summary>
        /// Builds exactly one NewsItem from an article page: the body, image, video and audio each
        /// come from the first match of their configured pattern.
        /// </summary>
        private ObservableCollection<NewsItem> ProcessMobileArticleResponse(string data)
        {
            // check to see if we are processing the week in review article - if it is, then we treat it differently
            LoadNewsItemDetailState loadNewsItemDetailState = this.UserState as LoadNewsItemDetailState;
            // Reads the UserState set by DownloadDataAsync. The title must be non-empty before
            // ArticleIs_TheWeekInReview is consulted.
            if (loadNewsItemDetailState != null && loadNewsItemDetailState.Item != null
                && !String.IsNullOrEmpty(loadNewsItemDetailState.Item.Title)
                && NewsItem.ArticleIs_TheWeekInReview(loadNewsItemDetailState.Item))
            {
                return ProcessMobileArticleResponseWeekInReview(data);
            }

            // Each search is timed on its own through Util.StartTiming and StopTiming, under its
            // own label.
            DateTime startTime = Util.StartTiming();
            ObservableCollection<NewsItem> newItems = new ObservableCollection<NewsItem>();

            Regex regex = new Regex(App.AppSettings.ProcessMobileArticleResponseRegexBodyFull, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // A failed match gives empty group values, not null, so the matching article fields
            // below end up as empty strings.
            Match match = regex.Match(data);

            Util.StopTiming(startTime, true, "article text");
            startTime = Util.StartTiming();

            regex = new Regex(App.AppSettings.ProcessMobileArticleResponseRegexImage, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Match matchImage = regex.Match(data);

            Util.StopTiming(startTime, true, "article image");
            startTime = Util.StartTiming();

            regex = new Regex(App.AppSettings.ProcessMobileArticleResponseRegexVideo, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Match matchVideo = regex.Match(data);

            Util.StopTiming(startTime, true, "video");
            startTime = Util.StartTiming();

            regex = new Regex(App.AppSettings.ProcessMobileArticleResponseRegexAudio, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Match matchAudio = regex.Match(data);

            Util.StopTiming(startTime, true, "audio");

            String articleBody = match.Groups["bodyFull"].Value.SafeToString();
            String imageUrl = matchImage.Groups["imageUrl"].Value.SafeToString();
            String videoUrl = matchVideo.Groups["videoUrl"].Value.SafeToString();
            String audioUrl = matchAudio.Groups["audioUrl"].Value.SafeToString();

            // determine the item type
            NewsItemType newsItemType = NewsItemType.Uninitialized;
            // A video URL takes priority over an audio URL. For example, a page with both is typed
            // Video, and AudioUrl is still kept on the item.
            if (!String.IsNullOrEmpty(videoUrl))
            {
                newsItemType = NewsItemType.Video;
            }
            else if (!String.IsNullOrEmpty(audioUrl))
            {
                newsItemType = NewsItemType.Audio;
            }
            else
            {
                newsItemType = NewsItemType.TextOrImage;
            }

            // do any text replacements that are neccesary
            int l, k;

            // Every item type takes the same branch, so each replacement pair from the settings is
            // applied in list order.
            switch (newsItemType)
            {
                case NewsItemType.Video:
                case NewsItemType.Audio:
                case NewsItemType.TextOrImage:
                default:
                    // Pattern k pairs with replacement k, and later pairs work on the output of
                    // earlier ones. The replacement list needs at least as many entries as the
                    // pattern list, or the indexing throws and the load fails.
                    for (k = 0; k < App.AppSettings.ArticleBodyOriginalTextRegex.Count; k++)
                    {
                        articleBody = Regex.Replace(articleBody, App.AppSettings.ArticleBodyOriginalTextRegex[k], App.AppSettings.ArticleBodyReplacementText[k], RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    // The image URL rewrite follows the same pairing rule, using its own pair of
                    // lists.
                    for (l = 0; l < App.AppSettings.ArticleImageUrlOriginalTextRegex.Count; l++)
                    {
                        imageUrl = Regex.Replace(imageUrl, App.AppSettings.ArticleImageUrlOriginalTextRegex[l], App.AppSettings.ArticleImageUrlReplacementText[l], RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    }
                    break;
            }

            // BodyParts come from the rewritten HTML. Title, Date and the article URL are not set
            // here.
            NewsItem newsItem = new NewsItem()
            {
                BodyParts = NewsItem.GenerateCollectionFromHtml(articleBody),
                ImageUrl = imageUrl,
                VideoUrl = videoUrl,
                AudioUrl = audioUrl,
                ItemType = newsItemType
            };

            newItems.Add(newsItem);

            return newItems;
        }

        /// <summary>
        /// Each match becomes one BodyPart built from its imageUrl and text groups, in page order,
        /// all on a single TextOrImage item. When nothing matches, the item has an empty BodyParts.
        /// </summary>
        private ObservableCollection<NewsItem> ProcessMobileArticleResponseWeekInReview(string data)
        {
            ObservableCollection<NewsItem> newItems = new ObservableCollection<NewsItem>();
            ObservableCollection<BodyPart> bodyParts = new ObservableCollection<BodyPart>();

            Regex regex = new Regex(App.AppSettings.ProcessMobileArticleResponseWeekInReviewRegexBodyParts, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(data);

            foreach (Match match in matches)
            {
                BodyPart bodyPart = new BodyPart()
                {
                    ImageUrl = match.Groups["imageUrl"].Value.SafeToString(),
                    Text = match.Groups["text"].Value.SafeToString()
                };

                bodyParts.Add(bodyPart);
            }

            NewsItem newsItem = new NewsItem()
            {
                BodyParts = bodyParts,
                ItemType = NewsItemType.TextOrImage
            };

            newItems.Add(newsItem);

            return newItems;
        }

        /// <summary>
        /// Takes only the first imageUrl match from the page and returns a single item with empty
        /// BodyParts.
        /// </summary>
        private ObservableCollection<NewsItem> ProcessWebArticleResponse(string data)
        {
            ObservableCollection<NewsItem> newItems = new ObservableCollection<NewsItem>();

            Regex regex = new Regex(App.AppSettings.ProcessWebArticleResponseRegexImage, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Match match = regex.Match(data);

            NewsItem newsItem = new NewsItem()
            {
                BodyParts = new ObservableCollection<BodyPart>(),
                ImageUrl = match.Groups["imageUrl"].Value.SafeToString()
            };

            if (!String.IsNullOrEmpty(newsItem.VideoUrl))
            {
                newsItem.ItemType = NewsItemType.Video;
            }
            else
            {
                newsItem.ItemType = NewsItemType.TextOrImage;
            }

            newItems.Add(newsItem);

            return newItems;
        }

        /// <summary>
        /// Updates the data collection once all of the raw data has been processed
        /// </summary>
        private void bwDownloadData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The old collection is cleared before it is replaced, so views bound to it empty out
            // even when the new result is empty.
            this.DataItems.Clear();

            // A parse that threw has no result: the load fails.
            if (e.Error != null)
            {
                // No DataItems assignment happens on error, so the bound collection stays empty.
                this.LoadingState = DataLoadingState.LoadFailed;
                return;
            }

            switch (this.ClientSourceFormat)
            {
                case OnionClientSourceFormat.Atom:
                case OnionClientSourceFormat.MobileFeed:
                case OnionClientSourceFormat.MobileArticle:
                case OnionClientSourceFormat.WebArticle:
                    // An empty result (no text was downloaded) gives an empty collection, never
                    // null.
                    this.DataItems = e.Result as ObservableCollection<NewsItem> ?? new ObservableCollection<NewsItem>();
                    break;
            }

            // LoadComplete is set after DataItems, so DataLoading listeners already see the new
            // items.
            this.LoadingState = DataLoadingState.LoadComplete;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Fills fields in order and stops at the first exception, returning the partly filled
        /// item. For example, an entry with no links keeps Title and Date but gets no article URL,
        /// summary or audio.
        /// </summary>
        private NewsItem SyndicationToNewsItemConverter(SyndicationItem item)
        {
            NewsItem newsItem = new NewsItem();

            try
            {
                // A missing title throws here, so that item comes back with no fields set.
                newsItem.Title = item.Title.Text;
                // Date
                newsItem.Date = item.PublishDate.LocalDateTime;
                // Url
                newsItem.RawArticleUrl = item.Links[0].Uri.ToString();
                // Body Summary
                if (item.Summary != null
                    && !String.IsNullOrEmpty(item.Summary.Text))
                {
                    // When the bodySummary group does not match, the summary is empty. The
                    // extracted text is then HTML-decoded, so "&amp;" becomes "&".
                    Regex regex = new Regex(App.AppSettings.SyndicationToNewsItemConverterRegexBodySummary,
                                            RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    Match match = regex.Match(item.Summary.Text);
                    newsItem.BodySummary =
                        String.IsNullOrEmpty(match.Groups["bodySummary"].Value) ? String.Empty : match.Groups["bodySummary"].Value;
                    newsItem.BodySummary = System.Net.HttpUtility.HtmlDecode(newsItem.BodySummary);
                }
                #region AudioUrl
                if (item.Links != null
                    && item.Links.Count > 0)
                {
                    // The first link whose URI matches the audio pattern sets AudioUrl and the
                    // Audio type. Items with no matching link keep NewsItem's default type.
                    foreach (SyndicationLink link in item.Links)
                    {
                        Regex regex = new Regex(App.AppSettings.SyndicationToNewsItemConverterRegexAudioUrl, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                        Match match = regex.Match(link.Uri.ToString());

                        if (match.Success)
                        {
                            newsItem.AudioUrl = link.Uri.ToString();
                            newsItem.ItemType = NewsItemType.Audio;
                            break;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // if this item cannot be converted
            }

            return newsItem;
        }

        #endregion // Helper Methods
    }
}
