using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Phone.Controls;
using AllaRio.Util;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Resources;

namespace AllaRio.PhoneControls
{
    #region BrowserControl
    /// <summary>
    /// Defines a control that provides a quick and easy way to integrate a web browser 
    /// feature in your phone app.
    /// </summary>
    public partial class BrowserControl : UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through a local copy of the delegate, so a handler removed on another thread
        /// between the null check and the call cannot leave a null delegate to invoke.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Fields (3)

        PhoneApplicationPage _parentPage;
        bool _firstNavigationComplete;
        int _navigationCount;
        bool _overrideBackButton;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the BrowserControl class.
        /// </summary>
        public BrowserControl()
        {
            InitializeComponent();
        }
        #endregion Constructors

        #region Public Properties (3)

        /// <summary>
        /// Gets or sets a value indicating whether to override the back button.
        /// </summary>
        /// <value>
        /// If <b>True</b> then override the back button, otherwise do not override.
        /// </value>
        public bool OverrideBackButton
        {
            get { return _overrideBackButton; }
            set { _overrideBackButton = value; }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether to show the address bar.
        /// </summary>
        /// <value>
        /// <see cref="Visibility.Visible"/> if the address bar should be visible, 
        /// <see cref="Visibility.Collapsed"/> otherwise.
        /// </value>
        public Visibility AddressBarVisibility
        {
            get { return _txtLocation.Visibility; }
            set 
            { 
                _txtLocation.Visibility = value; 
                if(value == Visibility.Collapsed)
                {
                    // Keeps the browser's top margin in step with the address bar. The 54 below
                    // matches the margin set in the XAML, so the browser sits under the bar when
                    // it is shown.
                    _webBrowser.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    _webBrowser.Margin = new Thickness(0, 54, 0, 0);
                }
            }
        }

        public string CurrentLocation
        {
            get
            {
                return this._txtLocation.Text.Trim();            
            }        
        }

        public string HtmlDocmentContent
        {
            get
            {
                var _htmlcontent = string.Empty;

                if(_webBrowser != null)
                {
                    _htmlcontent = this._webBrowser.SaveToString();
                }

                return _htmlcontent;
            }
        }
        #endregion Public Properties

        #region Events (1)
        #region Navigated
        /// <summary>
        /// Occurs when content that is loaded into the WebBrowser control is navigated to.
        /// </summary>
        public event EventHandler<NavigationEventArgs> Navigated;

        /// <summary>
        /// Raises the <see cref="E:Navigated"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Navigation.NavigationEventArgs"/> instance containing the event data.</param>
        protected virtual void OnNavigated(NavigationEventArgs e)
        {
            if (null != Navigated)
                Navigated(this, e);
        }
        #endregion
        #region Navigating
        /// <summary>
        /// Occurs when new content is about to be loaded by the WebBrowser control.
        /// </summary>
        public event EventHandler<NavigatingEventArgs> Navigating;

        /// <summary>
        /// Raises the <see cref="E:Navigating"/> event.
        /// </summary>
        /// <param name="e">The <see cref="Microsoft.Phone.Controls.NavigatingEventArgs"/> instance containing the event data.</param>
        protected virtual void OnNavigating(NavigatingEventArgs e)
        {
            if (null != Navigating)
                Navigating(this, e);
        }
        #endregion
        #endregion Events

        #region Event Handlers (6)

        private void BrowserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Assumes the control sits inside a PhoneApplicationPage. If none is found, the next
            // line throws when it subscribes.
            _parentPage = this.FindParentOfType<PhoneApplicationPage>();

            _parentPage.BackKeyPress += new EventHandler<System.ComponentModel.CancelEventArgs>(ParentPage_BackKeyPress);
        }

        private void BrowserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a new delegate still detaches the handler, because delegates with the same
            // target and method compare equal.
            _parentPage.BackKeyPress -= new EventHandler<System.ComponentModel.CancelEventArgs>(ParentPage_BackKeyPress); 
        }

        void ParentPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only counts navigations that reported a Uri. With fewer than two the press is not
            // cancelled and the page's normal back navigation goes ahead.
            if (_navigationCount > 1 && OverrideBackButton)
            {
                e.Cancel = true;
                // Go back 2, since history.go() starts navigation to current page, so we get at least one navigation
                // event with the same Uri as the original page
                _webBrowser.NavigateToString("<html><body onLoad=\"history.go(-2);\"></body></html>");
                // Keeps the count in step with the two history entries skipped. The navigation
                // started by the script page adds to it again once it completes.
                _navigationCount -= 2;
            }
        }

        private void TxtLocation_KeyUp(object sender, KeyEventArgs e)
        {
            // Text that is not an absolute URI is not navigated to, and the browser stays where it
            // is.
            Uri location;
            if (e.Key == Key.Enter && Uri.TryCreate(_txtLocation.Text.Trim(), UriKind.Absolute, out location))
                _webBrowser.Navigate(location);
        }

        private void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            // Pages loaded from a string can report a null Uri. Those leave the address text and
            // the history count unchanged.
            if (e.Uri != null)
            {
                _txtLocation.Text = e.Uri.ToString();
                _navigationCount++;
            }

            // The loading label and the dim opacity apply only until the first navigation
            // finishes. Later navigations show only the progress bar.
            if (!_firstNavigationComplete)
            {
                _firstNavigationComplete = true;
                _webBrowser.Opacity = 1;
                _lblLoading.Visibility = Visibility.Collapsed;
            }
            _progressBar.IsIndeterminate = false;

            OnNavigated(e);
        }

        private void WebBrowser_Loaded(object sender, RoutedEventArgs e)
        {
            // An initial address is taken only when the control is hosted in a BrowserPage. An
            // empty InitialUrl leaves the browser blank.
            if (this.FindParentOfType<BrowserPage>() != null)
            {
                var _browserPage = this.FindParentOfType<BrowserPage>();

                if (!string.IsNullOrEmpty(_browserPage.InitialUrl))
                {
                    _webBrowser.Navigate(new Uri(_browserPage.InitialUrl, UriKind.Absolute));

                }
            }
        }

        #endregion Event Handlers
        public void Navigate(Uri destination)
        {
            // Keeps the browser nearly transparent until the first page arrives, so the blank
            // control does not flash before content shows.
            if (!_firstNavigationComplete)
                _webBrowser.Opacity = 0.1;

            _webBrowser.Navigate(destination);
        }

        public void NavigateToString(string html)
        {
            if (!_firstNavigationComplete)
                _webBrowser.Opacity = 0.1;
            _webBrowser.NavigateToString(html);
        }

        private void WebBrowser_Navigating(object sender, NavigatingEventArgs e)
        {
            // Cleared again in WebBrowser_Navigated, so the bar runs only while a navigation is in
            // progress.
            _progressBar.IsIndeterminate = true;
            OnNavigating(e);
        }
    }
    #endregion
}
