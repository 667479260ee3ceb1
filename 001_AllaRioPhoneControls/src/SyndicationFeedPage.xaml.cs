using System;
using System.IO;
using System.ServiceModel.Syndication;
using System.Windows;
using System.Xml;
using Microsoft.Phone.Controls;
using AllaRio.Util;

namespace AllaRio.PhoneControls
{
    public partial class SyndicationFeedPage : PhoneApplicationPage
    {
        /// <summary>
        /// Navigation state for the feed page: the page name shown under AppName and the feed to
        /// read.
        /// </summary>
        public class Task : PageNavigationTask<Task>
        {
            public string PageName { get; set; }

            public Uri FeedUri { get; set; }

            public override Uri Uri
            {
                get
                {
                    const string xaml = "/AllaRio.PhoneControls;component/SyndicationFeedPage.xaml";
                    return new Uri(xaml, UriKind.Relative);
                }
            }
        }

        public SyndicationFeedPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }

        /// <summary>
        /// The feed is downloaded once per page instance; coming back to the page keeps the list.
        /// </summary>
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Task task = PageNavigationTask<Task>.GetState(this);
            if (task == null || _lstItems.ItemsSource != null)
                return;

            _txtAppName.Text = task.AppName;
            _txtPageName.Text = task.PageName;
            _lblError.Visibility = Visibility.Collapsed;
            _progressBar.IsIndeterminate = true;

            // WebClientEx completes on the response thread, so the list is filled on the UI thread.
            WebClientEx client = new WebClientEx();
            client.DownloadStringCompleted += (s, args) => Dispatcher.BeginInvoke(() => ShowFeed(args));
            client.DownloadStringAsync(task.FeedUri);
        }

        void ShowFeed(DownloadResultEventArgs e)
        {
            _progressBar.IsIndeterminate = false;
            try
            {
                // A failed download leaves Result null, which throws here like a feed that can't
                // be read.
                _lstItems.ItemsSource = SyndicationFeed.Load(XmlReader.Create(new StringReader(e.Result))).Items;
            }
            catch (Exception)
            {
                _lblError.Visibility = Visibility.Visible;
            }
        }
    }
}
