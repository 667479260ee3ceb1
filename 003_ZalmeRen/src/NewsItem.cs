/*
 * Models one bindable news article with its title, media URLs, date and a body held as a
 * collection of BodyPart paragraphs. Setting the legacy BodyFull HTML splits it into paragraphs
 * through GenerateCollectionFromHtml, and assigning BodyParts derives BodySummary from the first
 * paragraph. The static helpers judge whether an item has enough content for its type and whether
 * its title matches a configurable regex. MobileArticleUrl and WebArticleUrl are derived from
 * RawArticleUrl by host-prefix replacement and are excluded from XML serialization.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using AllaRio.Util;
using System.Xml.Serialization;
using AllaRio.Util.ValueConverters;

namespace ZalmeRen
{
    public class NewsItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            // Copying the handler to a local guards against a subscriber leaving between the check
            // and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private NewsItemType _itemType = NewsItemType.TextOrImage;
        public NewsItemType ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                if (value != _itemType)
                {
                    _itemType = value;
                    NotifyPropertyChanged("ItemType");
                }
            }
        }

        private string _title = string.Empty;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // The check compares the incoming raw value with the stored value, which has
                // already gone through ConvertEx.SafeToStringFromHtml.
                if (value != _title)
                {
                    _title = ConvertEx.SafeToStringFromHtml(value);
                    NotifyPropertyChanged("Title");
                }
            }
        }

        private string _subTitle = string.Empty;
        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                if (value != _subTitle)
                {
                    _subTitle = value;
                    NotifyPropertyChanged("SubTitle");
                }
            }
        }

        private string _bodySummary = string.Empty;
        public string BodySummary
        {
            get
            {
                return _bodySummary;
            }
            set
            {
                if (value != _bodySummary)
                {
                    _bodySummary = value;
                    NotifyPropertyChanged("BodySummary");
                }
            }
        }

        private string _bodyFull = string.Empty;
        [Obsolete]
        public string BodyFull
        {
            get
            {
                return _bodyFull;
            }
            set
            {
                if (value != _bodyFull)
                {
                    _bodyFull = value;
                    NotifyPropertyChanged("BodyFull");

                    // Each change of the HTML rebuilds the whole paragraph collection, and the
                    // BodyParts setter then refreshes BodySummary.
                    BodyParts = GenerateCollectionFromHtml(value);
                }
            }
        }

        private ObservableCollection<BodyPart> _bodyParts = new ObservableCollection<BodyPart>();
        public ObservableCollection<BodyPart> BodyParts
        {
            get
            {
                return _bodyParts;
            }
            set
            {
                if (value != _bodyParts)
                {
                    _bodyParts = value;

                    NotifyPropertyChanged("BodyParts");

                    if (BodyParts.Count > 0)
                    {
                        // The summary is the first sentence of the first paragraph, ending at the
                        // first '.', '?' or '!', unless that sentence runs past 200 characters. In
                        // that case the first 200 characters are taken and "..." is added.
                        // Example: "Hi there. More." gives index 8 + 1 = 9, 9 > 15 is false, so
                        // the summary is "Hi there."; with the first '.' at index 250, 251 > 200
                        // gives the first 200 characters plus "...".
                        BodySummary = (Math.Max(0, BodyParts[0].Text.IndexOfAny(new char[] { '.', '?', '!' }) + 1) > Math.Min(200, BodyParts[0].Text.Length))
                            ? string.Format("{0}...", BodyParts[0].Text.Substring(0, Math.Min(200, BodyParts[0].Text.Length)))
                            : BodyParts[0].Text.Substring(0, Math.Max(0, BodyParts[0].Text.IndexOfAny(new char[] { '.', '?', '!' }) + 1));
                    }
                }
            }
        }

        public static bool IsCompleteNewsItem(NewsItem item)
        {
            bool isComplete = false;
            // Text or image items count as complete with non-empty first-paragraph text or an
            // image URL, and video and audio items need their media URL. Any other ItemType leaves
            // the result false.
            switch (item.ItemType)
            {
                case NewsItemType.TextOrImage:
                    isComplete = (item.BodyParts.Count > 0 && !string.IsNullOrEmpty(item.BodyParts[0].Text)) || !string.IsNullOrEmpty(item.ImageUrl);
                    break;
                case NewsItemType.Video:
                    isComplete = !string.IsNullOrEmpty(item.VideoUrl);
                    break;
                case NewsItemType.Audio:
                    isComplete = !string.IsNullOrEmpty(item.AudioUrl);
                    break;
            }

            return isComplete;
        }

        private string _imageUrl = string.Empty;
        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                if (value != _imageUrl)
                {
                    _imageUrl = value;
                    NotifyPropertyChanged("ImageUrl");
                }
            }
        }

        private string _videoUrl = string.Empty;
        public string VideoUrl
        {
            get
            {
                return _videoUrl;
            }
            set
            {
                if (value != _videoUrl)
                {
                    _videoUrl = value;
                    NotifyPropertyChanged("VideoUrl");
                }
            }
        }

        private string _audioUrl = string.Empty;
        public string AudioUrl
        {
            get
            {
                return _audioUrl;
            }
            set
            {
                if (value != _audioUrl)
                {
                    _audioUrl = value;
                    NotifyPropertyChanged("AudioUrl");
                }
            }
        }

        private string _mediaThumbnailUrl = string.Empty;
        public string MediaThumbnailUrl
        {
            get
            {
                return _mediaThumbnailUrl;
            }
            set
            {
                if (value != _mediaThumbnailUrl)
                {
                    _mediaThumbnailUrl = value;
                    NotifyPropertyChanged("MediaThumbnailUrl");
                }
            }
        }

        private string _rawArticleUrl = string.Empty;
        [Obsolete]
        public string ArticleUrl
        {
            get
            {
                // Legacy name that forwards to RawArticleUrl, so both names share one field and
                // only the "RawArticleUrl" change notification is raised.
                return RawArticleUrl;
            }
            set
            {
                RawArticleUrl = value;
            }
        }
        public string RawArticleUrl
        {
            get
            {
                return _rawArticleUrl;
            }
            set
            {
                if (value != _rawArticleUrl)
                {
                    _rawArticleUrl = value;
                    NotifyPropertyChanged("RawArticleUrl");
                }
            }
        }

        private string _mobileArticleUrl = string.Empty;
        [XmlIgnore]
        public string MobileArticleUrl
        {
            get
            {
                // Computed on every read from RawArticleUrl and never stored, so a later change to
                // RawArticleUrl is reflected at once.
                return RawArticleUrl.Replace("http://www.zalmeren", "http://mobile.zalmeren");
            }
        }

        private string _webArticleUrl = string.Empty;
        [XmlIgnore]
        public string WebArticleUrl
        {
            get
            {
                return RawArticleUrl.Replace("http://mobile.", "http://www.");
            }
        }

        private DateTime _date = DateTime.MinValue;
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                if (value != _date)
                {
                    _date = value;
                    NotifyPropertyChanged("Date");
                }
            }
        }

        public static ObservableCollection<BodyPart> GenerateCollectionFromHtml(string html)
        {
            ObservableCollection<BodyPart> result = new ObservableCollection<BodyPart>();

            HtmlToSilverlightConverter converter = new HtmlToSilverlightConverter();
            // The HTML is converted to plain text with paragraphs separated by line breaks, and
            // SafeToString turns the converter's object result into a string.
            string fullHtml = ConvertEx.SafeToString( converter.Convert(html, typeof(string), false, System.Globalization.CultureInfo.CurrentCulture) );
            // StringSplitOptions.None keeps empty entries, so each blank line becomes its own
            // BodyPart with empty Text and the paragraph order is kept.
            string[] paragraphs = fullHtml.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);

            foreach (string par in paragraphs)
            {
                result.Add(new BodyPart() { Text = par });
            }
            return result;
        }

        public static bool ArticleIs_TheWeekInReview(NewsItem item)
        {
            bool res = false;

            try
            {
                // The pattern comes from App.AppSettings, so reading it may trigger the settings'
                // lazy load. It is matched case-insensitively against the lower-cased, trimmed
                // title.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(App.AppSettings.ProcessMobileArticleResponseWeekInReviewTitleRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match match = regex.Match(item.Title.ToLower().Trim());
                if (match.Success)
                {
                    res = true;
                }
            }
            catch (Exception) 
            {
                res = false;
            }

            return res;
        }


        public NewsItem()
        {

        }
    }
}
