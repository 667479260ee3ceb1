/*
 * Lets a phone user log in to Facebook in an embedded browser and post a link with a status
 * message to their feed. The post fields, app id and user access token travel in the nested Task,
 * which the page reads through Task.GetState and stores again when the page is left. On load the
 * page shows one of two panels: the login panel, whose browser is sent to an OAuth token URL, or
 * the post panel with its share and cancel bar. A successful login stores the token and builds a
 * client from it; a failed post leads back through login, after which a tapped share is retried
 * once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using AllaRio.Util;
using Facebook;

namespace AllaRio.PhoneControls
{
    public partial class FacebookPostPage : PhoneApplicationPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Created lazily by the FacebookClient property and replaced by a client built from the
        /// user token after login.
        /// </summary>
        private FacebookClient _facebookClient;
        private bool _isLoading;
        /// <summary>
        /// Records that the share command came from a button tap, so that ShowPostUI can repeat the
        /// post after a login forced by a failed share.
        /// </summary>
        private bool _isShareButtonClicked;

        /// <summary>
        /// Navigation object for this page; it carries the post content, the app id, the user token
        /// once one is obtained, and PostSuccessful, which is set only after a post succeeds.
        /// </summary>
        public class Task : PageNavigationTask<Task>
        {
            private string _postTitle;
            private string _postStatus;
            private string _postDescription;
            private string _postUrl;
            private string _postImageUrl;
            private string _postAppName;
            private string _postAppUrl;
            private string _facebookUserAccessToken;
            private string _facebookAppId;
            private bool _postSuccessful;

            #region 

            public string PostTitle
            {
                get
                {
                    return _postTitle;
                }
                set
                {
                    _postTitle = value;
                }
            }

            public string PostStatus
            {
                get
                {
                    return _postStatus;
                }
                set
                {
                    _postStatus = value;
                }
            }

            public string PostDescription
            {
                get
                {
                    return _postDescription;
                }
                set
                {
                    _postDescription = value;
                }
            }

            public string PostUrl
            {
                get
                {
                    return _postUrl;
                }
                set
                {
                    _postUrl = value;
                }
            }

            public string PostImageUrl
            {
                get
                {
                    return _postImageUrl;
                }
                set
                {
                    _postImageUrl = value;
                }
            }
            public string PostAppName
            {
                get
                {
                    return _postAppName;
                }
                set
                {
                    _postAppName = value;
                }
            }

            public string PostAppUrl
            {
                get
                {
                    return _postAppUrl;
                }
                set
                {
                    _postAppUrl = value;
                }
            }

            public string FacebookUserAccessToken
            {
                get
                {
                    return _facebookUserAccessToken;
                }
                set
                {
                    _facebookUserAccessToken = value;
                }
            }

            public string FacebookAppId
            {
                get
                {
                    return _facebookAppId;
                }
                set
                {
                    _facebookAppId = value;
                }
            }

            public bool PostSuccessful
            {
                get
                {
                    return _postSuccessful;
                }
                set
                {
                    _postSuccessful = value;
                }
            }

            #endregion

            public override System.Uri Uri
            {
                get
                {
                    const string xaml = "/AllaRio.PhoneControls;component/FacebookPostPage.xaml";
                    return new System.Uri(xaml, UriKind.Relative);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies the handler to a local before the null check, so a subscriber removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        void NotifyPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region

        /// <summary>
        /// On the first read with no client and a task present, builds one from the task's
        /// FacebookAppId through the setter, so PropertyChanged is raised; with no task it stays
        /// null. The setter notifies only when the reference actually changes.
        /// </summary>
        public FacebookClient FacebookClient
        {
            get
            {
                if (_facebookClient == null)
                {
                    var task = Task.GetState(this);
                    if (task != null)
                    {
                        FacebookClient = new FacebookClient(task.FacebookAppId);
                    }
                }
                return _facebookClient;
            }
            set
            {
                if (value != _facebookClient)
                {
                    _facebookClient = value;
                    NotifyPropertyChanged("FacebookClient");
                }
            }
        }

        /// <summary>
        /// Logged in only means the task holds a non-empty user token; the token is not checked
        /// with Facebook, so an expired one surfaces as a failed post, which leads back to login.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                Task task = Task.GetState(this);
                return task != null && !string.IsNullOrEmpty(task.FacebookUserAccessToken);
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (value != _isLoading)
                {
                    _isLoading = value;
                    NotifyPropertyChanged("IsLoading");
                }
            }
        }

        public bool IsShareButtonClicked
        {
            get
            {
                return _isShareButtonClicked;
            }
            set
            {
                if (value != _isShareButtonClicked)
                {
                    _isShareButtonClicked = value;
                    NotifyPropertyChanged("IsShareButtonClicked");
                }
            }
        }

        /// <summary>
        /// Built in code by the constructor; it starts hidden and is made visible only by
        /// ShowPostUI, when no retry is pending.
        /// </summary>
        protected Microsoft.Phone.Shell.ApplicationBar _appBar;
        protected Microsoft.Phone.Shell.ApplicationBarIconButton _cmdShare, _cmdCancel;

        #endregion

        /// <summary>
        /// Setting DataContext to the page lets bindings on the page reach IsLoading and the other
        /// notifying properties. The bar starts hidden so neither share nor cancel can be tapped
        /// until the post panel is shown.
        /// </summary>
        public FacebookPostPage()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(Page_Loaded);
            _facebookLoginBrowser.Loaded += FacebookLoginBrowser_Loaded;
            DataContext = this;
            _cmdShare = new ApplicationBarIconButton { IconUri = new Uri("/Images/dark/appbar.check.rest.png", UriKind.Relative), Text = "share" };
            _cmdCancel = new ApplicationBarIconButton { IconUri = new Uri("/Images/dark/appbar.cancel.rest.png", UriKind.Relative), Text = "cancel" };
            _cmdShare.Click += new System.EventHandler(Share_Click);
            _cmdCancel.Click += new System.EventHandler(Cancel_Click);
            _appBar = new ApplicationBar { IsVisible = false };
            _appBar.Buttons.Add(_cmdShare);
            _appBar.Buttons.Add(_cmdCancel);
            this.ApplicationBar = _appBar;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            _applicationTitle.Text = Task.GetState(this).AppName;

            // The choice rests solely on whether a token is stored, so reloading the page after a
            // login goes straight to the post panel.
            if (IsLoggedIn == false)
            {
                ShowLoginUIAndLogin();
            }
            else
            {
                ShowPostUI();
            }
        }

        private void ShowPostUI()
        {
            _pnlLogin.Visibility = Visibility.Collapsed;
            _facebookLoginBrowser.Visibility = Visibility.Collapsed;
            _pnlPost.Visibility = Visibility.Visible;
            // Retry path: a tap on share sets IsShareButtonClicked, a failed post calls
            // ShowLoginUIAndLogin, and the successful login lands here. The flag is cleared and
            // Share_Click runs with this page as sender, which does not set it again, so a second
            // failure returns to login and then shows the app bar instead of retrying without end.
            if (IsShareButtonClicked == true)
            {
                IsShareButtonClicked = false;
                Share_Click(this, new EventArgs());
            }
            else
            {
                ApplicationBar.IsVisible = true;
            }
        }

        private void ShowLoginUIAndLogin()
        {
            _pnlLogin.Visibility = Visibility.Visible;
            _facebookLoginBrowser.Visibility = Visibility.Visible;
            _pnlPost.Visibility = Visibility.Collapsed;
            ApplicationBar.IsVisible = false;
            LoginToFacebook();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            Task task = Task.GetState(this);
            // The status box is refilled from the task on every arrival, which holds the text typed
            // before the page was left.
            _txtStatus.Text = task.PostStatus;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Saves the task state when leaving, so tokens, post fields and the status typed so far
            // are kept across navigation.
            Task.GetState(this).PostStatus = _txtStatus.Text;
            Task.ToState(this);
        }

        private void FacebookLoginBrowser_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Requests the token response type, so the access token comes back in the redirect URL
        /// that FacebookLoginBrowser_Navigated parses. Scope is added only when
        /// GetExtendedPermissions is non-empty. With no task, the browser is not navigated at all.
        /// </summary>
        private void LoginToFacebook()
        {
            Task task = Task.GetState(this);
            if (task != null)
            {
                FacebookOAuthClient oAuthClient = new FacebookOAuthClient { ClientId = task.FacebookAppId };
                var parameters = new Dictionary<string, object>();
                parameters["response_type"] = "token";
                string scope = GetExtendedPermissions();
                if (string.IsNullOrEmpty(scope) == false)
                {
                    parameters["scope"] = scope;
                }

                Uri loginUri = oAuthClient.GetLoginUrl(parameters);
                _facebookLoginBrowser.Navigate(loginUri);
            }
        }

        /// <summary>
        /// Runs for every page the browser reaches; TryParse fails for pages that carry no OAuth
        /// result, so they are ignored. A successful result stores the token in the task, swaps in
        /// a client built from it and shows the post panel; an unsuccessful one shows the error
        /// description and leaves the login panel up.
        /// </summary>
        private void FacebookLoginBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            IsLoading = false;
            _facebookLoginBrowser.Opacity = 1;
            FacebookOAuthResult oauthResult;
            if (FacebookOAuthResult.TryParse(e.Uri, out oauthResult))
            {
                if (oauthResult.IsSuccess)
                {
                    Task task = Task.GetState(this);
                    task.FacebookUserAccessToken = oauthResult.AccessToken;
                    FacebookClient = new FacebookClient(task.FacebookUserAccessToken);
                    ShowPostUI();
                }
                else
                {
                    MessageBox.Show(oauthResult.ErrorDescription);
                }
            }
        }

        /// <summary>
        /// Runs after every load, so on pages without that element the script can fail; the empty
        /// catch swallows this and any other script error.
        /// </summary>
        private void FacebookLoginBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            //Unfortunately, the Facebook login page doesn't use full screen across all devices
            try
            {
                _facebookLoginBrowser.InvokeScript("eval", "(function() { var aboveFooter=document.getElementById('platform_dialog_bottom_bar').previousSibling; document.getElementById('platform_dialog_bottom_bar').style.top=aboveFooter.offsetHeight + aboveFooter.offsetTop + 'px' })()");
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Comma-separated permission list sent as the OAuth scope; because it is a non-empty
        /// constant, LoginToFacebook always adds it.
        /// </summary>
        private string GetExtendedPermissions()
        {
            return "user_about_me,publish_stream";
        }

        /// <summary>
        /// Opens the post URL in the phone's browser. A null or relative PostUrl makes the Uri
        /// constructor throw, and that, like an InvalidOperationException from Show, is caught and
        /// ignored, so the tap does nothing.
        /// </summary>
        private void _cmdArticleUrl_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Task task = Task.GetState(this);
                Microsoft.Phone.Tasks.WebBrowserTask wbt = new Microsoft.Phone.Tasks.WebBrowserTask();
                wbt.URL = task.PostUrl;
                wbt.Uri = new Uri(task.PostUrl, UriKind.Absolute);
                wbt.Show();
            }
            catch (InvalidOperationException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Button taps arrive with the app bar button as sender, while the retry in ShowPostUI
        /// passes this page, which keeps the retry flag clear. Loading starts and the bar hides
        /// before posting, so share cannot be pressed twice.
        /// </summary>
        private void Share_Click(object sender, EventArgs e)
        {
            IsLoading = true;
            ApplicationBar.IsVisible = false;

            if (sender != this)
            {
                IsShareButtonClicked = true;
            }

            Task task = Task.GetState(this);
            if (task != null)
            {
                var parameters = new Dictionary<string, object>();
                parameters["name"] = task.PostTitle;
                // The message is the status box text with surrounding whitespace trimmed; the
                // other fields come from the task as given.
                parameters["message"] = _txtStatus.Text.Trim();
                parameters["link"] = task.PostUrl;
                parameters["picture"] = task.PostImageUrl;
                // Double quotes in the description are changed to single quotes before sending; a
                // task with no description sends none.
                parameters["description"] = task.PostDescription == null ? null : task.PostDescription.Replace("\"", "'");
                // Sent as a single nested parameter holding the app's name and link.
                parameters["actions"] = new Dictionary<string, object> { { "name", task.PostAppName }, { "link", task.PostAppUrl } };
                try
                {
                    // The callback's work is queued with Dispatcher.BeginInvoke before it touches
                    // page state. Any error result, not only an expired token, sends the user back
                    // through login; success sets PostSuccessful on the task captured above and
                    // returns to the previous page.
                    FacebookClient.PostAsync("me/feed", parameters, result =>
                    {
                        if (result.Error != null)
                        {
                            Dispatcher.BeginInvoke(() =>
                            {
                                ShowLoginUIAndLogin();
                            });
                        }
                        else
                        {
                            Dispatcher.BeginInvoke(() =>
                            {
                                task.PostSuccessful = true;
                                IsLoading = false;
                                NavigationService.GoBack();
                            });
                        }
                    });
                }
                catch (Exception)
                {
                    // An exception thrown by PostAsync itself is treated like an error result and
                    // also restarts login.
                    ShowLoginUIAndLogin();
                }
            }
        }

        /// <summary>
        /// Goes back without touching PostSuccessful.
        /// </summary>
        private void Cancel_Click(object sender, System.EventArgs e)
        {
            NavigationService.GoBack();
        }

        /// <summary>
        /// Marks loading and dims the browser while a page is fetched;
        /// FacebookLoginBrowser_Navigated restores both.
        /// </summary>
        private void FacebookLoginBrowser_Navigating(object sender, NavigatingEventArgs e)
        {
            IsLoading = true;
            _facebookLoginBrowser.Opacity = 0.1;
        }
    }
}
