/*
 * Opens a Twitter share page in the embedded browser. A nested Task carries the tweet text, via
 * and link. When the page loads, it reads that task through PageNavigationTask.GetState, builds a
 * share URL from the three values and navigates the browser there. On leaving, the page is passed
 * to ToState.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Advertising.Mobile.UI;
using AllaRio.Util;

namespace AllaRio.PhoneControls
{
    #region TwitterPage

    public partial class TwitterPage : PhoneApplicationPage
    {
        #region Constructor

        public TwitterPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
        }

        #endregion

        #region Methods

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The task's three properties become the query values of the share URL.
            Task task = PageNavigationTask<Task>.GetState(this);
            Uri uri = GenerateTwitterUrl(task.TweetText, task.TweetVia, task.TweetUrl);
            _browser.Navigate(uri);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            PageNavigationTask<Task>.GetState(this);
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            PageNavigationTask<Task>.ToState(this);
        }

        /// <summary>
        /// Each value is URL-encoded so characters such as spaces or ampersands cannot break the
        /// query. For example, text "a b&amp;c" becomes "a+b%26c".
        /// </summary>
        public static Uri GenerateTwitterUrl(string text, string via, string url)
        {
            string twitterUrl = String.Format("http://twitter.com/share?text={0}&via={1}&url={2}",
                                              HttpUtility.UrlEncode(text),
                                              HttpUtility.UrlEncode(via),
                                              HttpUtility.UrlEncode(url));
            return new Uri(twitterUrl);
        }
        #endregion
        #region Nested Classes

        public class Task : PageNavigationTask<Task>
        {
            #region Properties

            public string TweetText
            { get; set; }

            public string TweetVia
            { get; set; }

            public string TweetUrl
            { get; set; }

            /// <summary>
            /// A relative component path to this page's XAML inside the AllaRio.PhoneControls
            /// assembly.
            /// </summary>
            public override Uri Uri
            {
                get
                {
                    string url = "/AllaRio.PhoneControls;component/TwitterPage.xaml";
                    return new Uri(url, UriKind.Relative);
                }
            }

            #endregion
        }

        #endregion

        private void Page_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // Every orientation change replays the storyboard from its start.
            this._storyboardOrientationChanged.Begin();
        }
    }
    #endregion
}
