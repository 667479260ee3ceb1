/*
 * Holds the app's tunable configuration as observable properties. These cover regular expressions
 * and a date format for pulling news items out of feed and article markup, rewrite rules for
 * article bodies and image URLs, identifiers for outside services, and ad placement data. Each
 * property pairs a backing field that has an initial value with a setter that stores a new value
 * and raises PropertyChanged only when it differs from the current one. InitializeDefaults fills
 * every property with a full set of values, and GetAdProvider turns one entry of the ad provider
 * name list into an AdProvider value. Several older ad and title properties are marked Obsolete,
 * yet InitializeDefaults still assigns them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

using AllaRio.PhoneControls;
using AllaRio.Util;
using AllaRio.Util.Data;

namespace ZalmeRen
{
    /// <summary>
    /// Listeners receive the exact name string passed by each setter, so renaming a property means
    /// updating that string in its setter as well.
    /// </summary>
    public class AppSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is attached;
        /// with no subscribers the call does nothing.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            // The null test matters because invoking an event with no handlers attached would
            // throw a NullReferenceException.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// String settings start as empty strings rather than null, so readers of a fresh instance
        /// get "" until InitializeDefaults or a setter supplies a value.
        /// </summary>
        private string _version = string.Empty;
        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string raises nothing. The
                // same guard in every setter means InitializeDefaults raises events only for
                // values that actually change.
                if (value != _version)
                {
                    _version = value;
                    NotifyPropertyChanged("Version");
                }
            }
        }

        private string _processMobileFeedResponseRegex = string.Empty;
        public string ProcessMobileFeedResponseRegex
        {
            get
            {
                return _processMobileFeedResponseRegex;
            }
            set
            {
                if (value != _processMobileFeedResponseRegex)
                {
                    _processMobileFeedResponseRegex = value;
                    NotifyPropertyChanged("ProcessMobileFeedResponseRegex");
                }
            }
        }

        private string _processMobileFeedResponseDateFormat = string.Empty;
        public string ProcessMobileFeedResponseDateFormat
        {
            get
            {
                return _processMobileFeedResponseDateFormat;
            }
            set
            {
                if (value != _processMobileFeedResponseDateFormat)
                {
                    _processMobileFeedResponseDateFormat = value;
                    NotifyPropertyChanged("ProcessMobileFeedResponseDateFormat");
                }
            }
        }

        private string _processMobileArticleResponseRegexBodyFull = string.Empty;
        public string ProcessMobileArticleResponseRegexBodyFull
        {
            get
            {
                return _processMobileArticleResponseRegexBodyFull;
            }
            set
            {
                if (value != _processMobileArticleResponseRegexBodyFull)
                {
                    _processMobileArticleResponseRegexBodyFull = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseRegexBodyFull");
                }
            }
        }

        private string _processMobileArticleResponseRegexImage = string.Empty;
        public string ProcessMobileArticleResponseRegexImage
        {
            get
            {
                return _processMobileArticleResponseRegexImage;
            }
            set
            {
                if (value != _processMobileArticleResponseRegexImage)
                {
                    _processMobileArticleResponseRegexImage = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseRegexImage");
                }
            }
        }

        private string _processMobileArticleResponseRegexVideo = string.Empty;
        public string ProcessMobileArticleResponseRegexVideo
        {
            get
            {
                return _processMobileArticleResponseRegexVideo;
            }
            set
            {
                if (value != _processMobileArticleResponseRegexVideo)
                {
                    _processMobileArticleResponseRegexVideo = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseRegexVideo");
                }
            }
        }

        private string _processMobileArticleResponseRegexAudio = string.Empty;
        public string ProcessMobileArticleResponseRegexAudio
        {
            get
            {
                return _processMobileArticleResponseRegexAudio;
            }
            set
            {
                if (value != _processMobileArticleResponseRegexAudio)
                {
                    _processMobileArticleResponseRegexAudio = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseRegexAudio");
                }
            }
        }

        private string _processWebArticleResponseRegexImage = string.Empty;
        public string ProcessWebArticleResponseRegexImage
        {
            get
            {
                return _processWebArticleResponseRegexImage;
            }
            set
            {
                if (value != _processWebArticleResponseRegexImage)
                {
                    _processWebArticleResponseRegexImage = value;
                    NotifyPropertyChanged("ProcessWebArticleResponseRegexImage");
                }
            }
        }

        private string _syndicationToNewsItemConverterRegexBodySummary = string.Empty;
        public string SyndicationToNewsItemConverterRegexBodySummary
        {
            get
            {
                return _syndicationToNewsItemConverterRegexBodySummary;
            }
            set
            {
                if (value != _syndicationToNewsItemConverterRegexBodySummary)
                {
                    _syndicationToNewsItemConverterRegexBodySummary = value;
                    NotifyPropertyChanged("SyndicationToNewsItemConverterRegexBodySummary");
                }
            }
        }

        private string _syndicationToNewsItemConverterRegexAudioUrl = string.Empty;
        public string SyndicationToNewsItemConverterRegexAudioUrl
        {
            get
            {
                return _syndicationToNewsItemConverterRegexAudioUrl;
            }
            set
            {
                if (value != _syndicationToNewsItemConverterRegexAudioUrl)
                {
                    _syndicationToNewsItemConverterRegexAudioUrl = value;
                    NotifyPropertyChanged("SyndicationToNewsItemConverterRegexAudioUrl");
                }
            }
        }

        /// <summary>
        /// Unlike the string settings, ads are on from construction, before InitializeDefaults
        /// runs.
        /// </summary>
        private bool _showAds = true;
        public bool ShowAds
        {
            get
            {
                return _showAds;
            }
            set
            {
                if (value != _showAds)
                {
                    _showAds = value;
                    NotifyPropertyChanged("ShowAds");
                }
            }
        }

        private string _currentPollId = string.Empty;
        public string CurrentPollId
        {
            get
            {
                return _currentPollId;
            }
            set
            {
                if (value != _currentPollId)
                {
                    _currentPollId = value;
                    NotifyPropertyChanged("CurrentPollId");
                }
            }
        }

        private string _facebookAppId = string.Empty;
        public string FacebookAppId
        {
            get
            {
                return _facebookAppId;
            }
            set
            {
                if (value != _facebookAppId)
                {
                    _facebookAppId = value;
                    NotifyPropertyChanged("FacebookAppId");
                }
            }
        }

        /// <summary>
        /// List settings start as empty lists rather than null, so callers can read Count or
        /// enumerate before InitializeDefaults runs.
        /// </summary>
        private List<string> _articleBodyOriginalTextRegex = new List<string>();
        public List<string> ArticleBodyOriginalTextRegex
        {
            get
            {
                return _articleBodyOriginalTextRegex;
            }
            set
            {
                // For lists the inequality test compares references, not contents. Assigning a new
                // list with identical entries still raises the event, while adding to or removing
                // from the current list in place raises nothing.
                if (value != _articleBodyOriginalTextRegex)
                {
                    _articleBodyOriginalTextRegex = value;
                    NotifyPropertyChanged("ArticleBodyOriginalTextRegex");
                }
            }
        }

        private List<string> _articleBodyReplacementText = new List<string>();
        public List<string> ArticleBodyReplacementText
        {
            get
            {
                return _articleBodyReplacementText;
            }
            set
            {
                if (value != _articleBodyReplacementText)
                {
                    _articleBodyReplacementText = value;
                    NotifyPropertyChanged("ArticleBodyReplacementText");
                }
            }
        }

        private List<string> _articleImageUrlOriginalTextRegex = new List<string>();
        public List<string> ArticleImageUrlOriginalTextRegex
        {
            get
            {
                return _articleImageUrlOriginalTextRegex;
            }
            set
            {
                if (value != _articleImageUrlOriginalTextRegex)
                {
                    _articleImageUrlOriginalTextRegex = value;
                    NotifyPropertyChanged("ArticleImageUrlOriginalTextRegex");
                }
            }
        }

        private List<string> _articleImageUrlReplacementText = new List<string>();
        public List<string> ArticleImageUrlReplacementText
        {
            get
            {
                return _articleImageUrlReplacementText;
            }
            set
            {
                if (value != _articleImageUrlReplacementText)
                {
                    _articleImageUrlReplacementText = value;
                    NotifyPropertyChanged("ArticleImageUrlReplacementText");
                }
            }
        }

        private string _processMobileArticleResponseWeekInReviewTitleRegex = string.Empty;
        public string ProcessMobileArticleResponseWeekInReviewTitleRegex
        {
            get
            {
                return _processMobileArticleResponseWeekInReviewTitleRegex;
            }
            set
            {
                if (value != _processMobileArticleResponseWeekInReviewTitleRegex)
                {
                    _processMobileArticleResponseWeekInReviewTitleRegex = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseWeekInReviewTitleRegex");
                }
            }
        }

        private string _processMobileArticleResponseWeekInReviewRegexBodyParts = string.Empty;
        public string ProcessMobileArticleResponseWeekInReviewRegexBodyParts
        {
            get
            {
                return _processMobileArticleResponseWeekInReviewRegexBodyParts;
            }
            set
            {
                if (value != _processMobileArticleResponseWeekInReviewRegexBodyParts)
                {
                    _processMobileArticleResponseWeekInReviewRegexBodyParts = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseWeekInReviewRegexBodyParts");
                }
            }
        }

        private string _bitlyAppId = string.Empty;
        public string BitlyAppId
        {
            get
            {
                return _bitlyAppId;
            }
            set
            {
                if (value != _bitlyAppId)
                {
                    _bitlyAppId = value;
                    NotifyPropertyChanged("BitlyAppId");
                }
            }
        }

        [Obsolete("see public AdProvider property. Unused in 1.3 and later.")]
        private AdProvider _adProvider = AdProvider.AdDuplex;
        /// <summary>
        /// The setter raises its event only on a real change, like the current properties, and
        /// InitializeDefaults still assigns it.
        /// </summary>
        [Obsolete("use AdProviderExName to set AdProvderEx. Unused in 1.3 and later.")]
        public AdProvider AdProvider
        {
            get
            {
                return _adProvider;
            }
            set
            {
                if (value != _adProvider)
                {
                    _adProvider = value;
                    NotifyPropertyChanged("AdProvider");
                }
            }
        }

        [Obsolete("see public AdPublisherId property. Unused in 1.3 and later.")]
        private string _adPublisherId = string.Empty;
        [Obsolete("use AdPublisherIdEx. Unused in 1.3 and later.")]
        public string AdPublisherId
        {
            get
            {
                return _adPublisherId;
            }
            set
            {
                if (value != _adPublisherId)
                {
                    _adPublisherId = value;
                    NotifyPropertyChanged("AdPublisherId");
                }
            }
        }

        [Obsolete("see public AdSetId property. Unused in 1.3 and later.")]
        private string _adSetId = string.Empty;
        [Obsolete("use AdSetIdEx. Unused in 1.3 and later.")]
        public string AdSetId
        {
            get
            {
                return _adSetId;
            }
            set
            {
                if (value != _adSetId)
                {
                    _adSetId = value;
                    NotifyPropertyChanged("AdSetId");
                }
            }
        }

        private List<string> _adProviderListName = new List<string>();
        public List<string> AdProviderListName
        {
            get
            {
                return _adProviderListName;
            }
            set
            {
                if (value != _adProviderListName)
                {
                    _adProviderListName = value;
                    NotifyPropertyChanged("AdProviderListName");
                }
            }
        }

        private List<string> _adPublisherIdList = new List<string>();
        public List<string> AdPublisherIdList
        {
            get
            {
                return _adPublisherIdList;
            }
            set
            {
                if (value != _adPublisherIdList)
                {
                    _adPublisherIdList = value;
                    NotifyPropertyChanged("AdPublisherIdList");
                }
            }
        }

        private List<string> _adSetIdList = new List<string>();
        public List<string> AdSetIdList
        {
            get
            {
                return _adSetIdList;
            }
            set
            {
                if (value != _adSetIdList)
                {
                    _adSetIdList = value;
                    NotifyPropertyChanged("AdSetIdList");
                }
            }
        }

        /// <summary>
        /// Starts at 60000, the same value InitializeDefaults assigns, so a fresh instance and a
        /// defaulted one agree.
        /// </summary>
        private int _adRotationDuration = 60000;

        public int AdRotationDuration
        {
            get
            {
                return _adRotationDuration;
            }
            set
            {
                if (value != _adRotationDuration)
                {
                    _adRotationDuration = value;
                    NotifyPropertyChanged("AdRotationDuration");
                }
            }
        }

        /// <summary>
        /// XmlIgnore keeps this enum out of XML serialization, and its setter is private. Its value
        /// is set from this class only: by the AdProviderExName setter, which parses the public
        /// string property, and directly by InitializeDefaults.
        /// </summary>
        [Obsolete("use AdSetIdList. Unused in 1.7 and later.")]
        [XmlIgnore]
        public AdProvider AdProviderEx
        {
            get
            {
                return _adProviderEx;
            }
            private set
            {
                if (value != _adProviderEx)
                {
                    _adProviderEx = value;
                    NotifyPropertyChanged("AdProviderEx");
                }
            }
        }

        [Obsolete("use AdProviderListName. Unused in 1.7 and later.")]
        public string AdProviderExName
        {
            get
            {
                return _adProviderExName;
            }
            set
            {
                // Enum.Parse with ignoreCase true accepts a member name in any casing and also
                // accepts numeric strings. It throws for null, empty or whitespace input and for
                // an unknown name.
                if (value != _adProviderExName)
                {
                    try
                    {
                        AdProviderEx = (AdProvider)Enum.Parse(typeof(AdProvider), value, true);
                        // The name is stored only after a successful parse, and it is stored
                        // exactly as given. For example, "NONE" parses to AdProvider.None and the
                        // stored name stays "NONE".
                        _adProviderExName = value;
                        NotifyPropertyChanged("AdProviderExName");
                    }
                    catch
                    {
                        // On a failed parse the enum falls back to None and the name becomes
                        // "None", but no AdProviderExName event is raised; AdProviderEx's own
                        // setter still raises its event if its value changed. Because the stored
                        // name is now "None", a later assignment of "None" counts as no change and
                        // skips parsing.
                        AdProviderEx = AdProvider.None;
                        _adProviderExName = "None";
                    }
                }
            }
        }
        /// <summary>
        /// These backing fields sit after the properties that use them. That order has no effect,
        /// since field initializers run before the constructor whatever their position.
        /// </summary>
        [Obsolete("see public AdProviderEx property. Unused in 1.7 and later.")]
        private AdProvider _adProviderEx = AdProvider.AdDuplex;
        [Obsolete("see public AdProviderExName property. Unused in 1.7 and later.")]
        private string _adProviderExName = string.Empty;

        [Obsolete("use AdPublisherIdList. Unused in 1.7 and later.")]
        public string AdPublisherIdEx
        {
            get
            {
                return _adPublisherIdEx;
            }
            set
            {
                if (value != _adPublisherIdEx)
                {
                    _adPublisherIdEx = value;
                    NotifyPropertyChanged("AdPublisherIdEx");
                }
            }
        }
        [Obsolete("see public AdPublisherIdEx property. Unused in 1.7 and later.")]
        private string _adPublisherIdEx = string.Empty;

        [Obsolete("use AdSetIdList. Unused in 1.7 and later.")]
        public string AdSetIdEx
        {
            get
            {
                return _adSetIdEx;
            }
            set
            {
                if (value != _adSetIdEx)
                {
                    _adSetIdEx = value;
                    NotifyPropertyChanged("AdSetIdEx");
                }
            }
        }
        [Obsolete("see public AdSetIdEx property. Unused in 1.7 and later.")]
        private string _adSetIdEx = string.Empty;

        [Obsolete("use ProcessMobileArticleResponseWeekInReviewTitleRegex. Unused in 1.3 and later.")]
        public string ProcessMobileArticleResponseWeekInReviewTitle
        {
            get
            {
                return _processMobileArticleResponseWeekInReviewTitle;
            }
            set
            {
                if (value != _processMobileArticleResponseWeekInReviewTitle)
                {
                    _processMobileArticleResponseWeekInReviewTitle = value;
                    NotifyPropertyChanged("ProcessMobileArticleResponseWeekInReviewTitle");
                }
            }
        }
        [Obsolete("see public ProcessMobileArticleResponseWeekInReviewTitle property. Unused in 1.3 and later.")]
        private string _processMobileArticleResponseWeekInReviewTitle = string.Empty;
        public string ProcessMobileFeedResponseItemTypeVideoRegex
        {
            get
            {
                return _processMobileFeedResponseItemTypeVideoRegex;
            }
            set
            {
                if (value != _processMobileFeedResponseItemTypeVideoRegex)
                {
                    _processMobileFeedResponseItemTypeVideoRegex = value;
                    NotifyPropertyChanged("ProcessMobileFeedResponseItemTypeVideoRegex");
                }
            }
        }
        private string _processMobileFeedResponseItemTypeVideoRegex = string.Empty;
        public string ProcessMobileFeedResponseItemTypeAudioRegex
        {
            get
            {
                return _processMobileFeedResponseItemTypeAudioRegex;
            }
            set
            {
                if (value != _processMobileFeedResponseItemTypeAudioRegex)
                {
                    _processMobileFeedResponseItemTypeAudioRegex = value;
                    NotifyPropertyChanged("ProcessMobileFeedResponseItemTypeAudioRegex");
                }
            }
        }
        private string _processMobileFeedResponseItemTypeAudioRegex = string.Empty;
        public string OnionAppIdAdFree
        {
            get
            {
                return _onionAppIdAdFree;
            }
            set
            {
                if (value != _onionAppIdAdFree)
                {
                    _onionAppIdAdFree = value;
                    NotifyPropertyChanged("OnionAppIdAdFree");
                }
            }
        }
        private string _onionAppIdAdFree = string.Empty;
        public string TwssAppId
        {
            get
            {
                return _twssAppId;
            }
            set
            {
                if (value != _twssAppId)
                {
                    _twssAppId = value;
                    NotifyPropertyChanged("TwssAppId");
                }
            }
        }
        private string _twssAppId = string.Empty;
        public string AzDealTrackerAppId
        {
            get
            {
                return _azDealTrackerAppId;
            }
            set
            {
                if (value != _azDealTrackerAppId)
                {
                    _azDealTrackerAppId = value;
                    NotifyPropertyChanged("AzDealTrackerAppId");
                }
            }
        }
        private string _azDealTrackerAppId = string.Empty;

        /// <summary>
        /// Leaves every field at its initializer; InitializeDefaults must be called separately to
        /// load the configured values.
        /// </summary>
        public AppSettings()
        {
        }

        /// <summary>
        /// Every value is assigned through its property, so each one that differs from the current
        /// value raises PropertyChanged. A second call raises events only for the list properties,
        /// because each call builds new list instances that fail the reference check.
        /// </summary>
        public void InitializeDefaults()
        {
            this.Version = "1.0.1.75";
            // A match yields the named groups articleUrl, title, itemType and date.
            // mediaThumbnailUrl is also captured when present, because the whole img part is
            // wrapped in an optional group. The lazy .*? steps take the shortest span between the
            // fixed markup pieces.
            this.ProcessMobileFeedResponseRegex = @"<li id=""article_.*?(<img src=""(?<mediaThumbnailUrl>[^""]*?)"".*?)?<p class=""title""><a href=""(?<articleUrl>[^""]*?)""[^>]*?>(?<title>[^<]*?)</a>.*?<span class=""type"">(?<itemType>[^<]*?)</span>\s*<span class=""date"">(?<date>[^<]*?)</span>";
            // These patterns have no anchors, so "video" matches any text that contains it
            // anywhere, such as "web video". "radio news" must appear with its space intact.
            this.ProcessMobileFeedResponseItemTypeVideoRegex = @"video";
            this.ProcessMobileFeedResponseItemTypeAudioRegex = @"radio news";
            // This is a .NET custom format: two-digit month, two-digit day and two-digit year,
            // separated by dots. The dots are literal, since '.' is not a format specifier.
            this.ProcessMobileFeedResponseDateFormat = @"MM.dd.yy";
            // bodyFull stops at the first closing div after the article body opens, because the
            // capture is lazy, so a div nested inside the body ends the capture early.
            this.ProcessMobileArticleResponseRegexBodyFull = @"<div class=""articlebody"">(?<bodyFull>.*?)</div>";
            // Captures imageUrl only for article image paths under the two listed hosts, and only
            // when a div with class more appears later in the text.
            this.ProcessMobileArticleResponseRegexImage = @"<img[^>]*?src=""(?<imageUrl>http://(media.newssite|o.newsstatic).example/images/articles/article[^""]*?)"".*?<div class=""more"">";
            // Each of these two patterns captures the first src attribute after an opening video
            // or audio tag, as videoUrl or audioUrl.
            this.ProcessMobileArticleResponseRegexVideo = @"<video.*?src=""(?<videoUrl>[^""]*?)""";
            this.ProcessMobileArticleResponseRegexAudio = @"<audio.*?src=""(?<audioUrl>[^""]*?)""";
            // On a full web page, this captures the src of the first img that follows the story
            // div.
            this.ProcessWebArticleResponseRegexImage = @"<div class=""story"">.*?<img.*?src=""(?<imageUrl>[^""]*?)""";
            // For "Headline text<br/>more" the capture bodySummary is "Headline text". Text
            // containing no '<' produces no match at all, and text that begins with '<' yields an
            // empty capture.
            this.SyndicationToNewsItemConverterRegexBodySummary = @"^(?<bodySummary>[^<]*?)<";
            // Matches only whole strings that begin with http and end in .mp3. A query string
            // after the extension, as in .mp3?x=1, fails the $ anchor.
            this.SyndicationToNewsItemConverterRegexAudioUrl = @"^http.*\.mp3$";
            this.CurrentPollId = "20110313";
            this.FacebookAppId = @"YOUR_FACEBOOK_APP_ID";
            // The pattern list and the replacement list are filled in matching order, three
            // entries each. The audio-help pattern sits beside the text "(this is an audio clip)",
            // and the two link patterns for "more" and "enlarge" sit beside empty strings. Adding
            // a pattern without its replacement would leave the two lists with different lengths.
            this.ArticleBodyOriginalTextRegex = new List<string> 
                { 
                    @"trouble hearing the audio\?\s*<a[^>]*?>click here</a>",
                    @"<a[^>]*?>more[^<]*?</a>",
                    @"<a[^>]*?>enlarge[^<]*?</a>"
                };
            this.ArticleBodyReplacementText = new List<string>
                {
                    @"(this is an audio clip)",
                    @"",
                    @""
                };
            // A single pattern that matches only the bare host root URL, paired with one empty
            // replacement in the next list.
            this.ArticleImageUrlOriginalTextRegex = new List<string>
                {
                    @"^http://o.newsstatic.example/$"
                };
            this.ArticleImageUrlReplacementText = new List<string>
                {
                    @""
                };
            // Matches titles containing "the week in review" or "the week in pictures".
            this.ProcessMobileArticleResponseWeekInReviewTitleRegex = "the week in (review|pictures)";
            // Each list item yields text, from the title link, and imageUrl, the first img src
            // after the item's image div.
            this.ProcessMobileArticleResponseWeekInReviewRegexBodyParts = @"<li>\s*<div class=""title"">\s*<a[^>]*?>(?<text>[^<]*?)</a>.*?<div class=""image"">\s*<img.*?src=""(?<imageUrl>[^""]*?)""";
            this.BitlyAppId = "YOUR_BITLY_API_KEY";
 
            //ads
            this.ShowAds = true;
            // The three ad lists are built with three entries each, in matching positions.
            // GetAdProvider parses the entry at a given index of AdProviderListName, and the
            // publisher and ad-set lists hold their identifiers at the same indexes.
            this.AdProviderListName = new List<string>
                {
                    "Microsoft", 
                    "Microsoft",
                    "Microsoft"
                };
            this.AdPublisherIdList = new List<string>
                {
                    "YOUR_AD_PUBLISHER_ID", 
                    "YOUR_AD_PUBLISHER_ID",
                    "YOUR_AD_PUBLISHER_ID"
                };
            this.AdSetIdList = new List<string>
                {
                    "YOUR_AD_UNIT_ID_1",
                    "YOUR_AD_UNIT_ID_2", 
                    "YOUR_AD_UNIT_ID_3" 
                };
            this.AdRotationDuration = 60000;

            this.OnionAppIdAdFree = @"YOUR_AD_FREE_APP_ID";
            this.TwssAppId = @"YOUR_TWSS_APP_ID";
            this.AzDealTrackerAppId = @"YOUR_DEAL_TRACKER_APP_ID";

            // The Obsolete properties are still given values here, so they do not keep their empty
            // initial strings.
            this.AdProvider = AdProvider.AdDuplex;
            this.AdPublisherId = "YOUR_AD_PUBLISHER_ID";
            this.AdSetId = "YOUR_LEGACY_AD_UNIT_ID";
            this.ProcessMobileArticleResponseWeekInReviewTitle = "the week in review";

            // AdProviderEx is set before AdProviderExName. Parsing the name then assigns the same
            // enum value again, which the setter's equality check turns into no second event.
            this.AdProviderEx = AdProvider.AdDuplex;
            this.AdProviderExName = "AdDuplex";
            this.AdPublisherIdEx = "YOUR_AD_PUBLISHER_ID";
            this.AdSetIdEx = "YOUR_LEGACY_AD_UNIT_ID";
        }

        //ads
        public AdProvider GetAdProvider(int index)
        {
            // Any failure returns None. An index outside 0..Count-1 throws
            // ArgumentOutOfRangeException, and a null, empty or unknown name makes Enum.Parse
            // throw; both land in the catch. With the three-entry list, GetAdProvider(3) or
            // GetAdProvider(-1) returns None, while index 0 parses the first name
            // case-insensitively.
            AdProvider adProvider = AdProvider.None;
            try
            {
                adProvider = (AdProvider)Enum.Parse(typeof(AdProvider), AdProviderListName[index], true);
            }
            catch
            {
                adProvider = AdProvider.None; //default to backup ad if any error
            }
            return adProvider;
        }
    }
}
