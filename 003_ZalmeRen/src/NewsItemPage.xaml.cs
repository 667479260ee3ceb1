/*
 * Shows one news item selected by a navigation task, switching the page between text or image,
 * video and audio layouts and offering favorite, email, SMS, Facebook and Twitter actions.
 * OnNavigatedTo resolves the item through the view model, subscribes to its changes and lays out
 * the page, and Page_Loaded builds the application bar only once that item is set.
 * UpdatePageLayout reads the item type from the saved task state, which the property-change
 * handler keeps current, and sets panel visibility and button state. Pinch, drag and double-tap
 * gestures zoom and pan the image through shared scale and position fields kept within bounds.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ZalmeRen.OnionService;
using AllaRio.Util;
using AllaRio.PhoneControls;


using Microsoft.Phone.Tasks;
using Microsoft.Phone.Notification;

using System.Windows.Navigation;

using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace ZalmeRen
{
    public partial class NewsItemPage : PhoneApplicationPage
    {

        #region Page Navigation Task properties
        /// <summary>
        /// Navigation payload for this page: ItemId and Group are used to look the item up in
        /// OnNavigatedTo, and ItemType picks the layout in UpdatePageLayout; an Uninitialized type
        /// or group keeps Page_Loaded from building the application bar.
        /// </summary>
        public class Task : PageNavigationTask<Task>
        {
            /// <summary>
            /// Passed to GetNewsItemFromRawUrl, so it holds the item's raw article URL and not a
            /// separate key.
            /// </summary>
            public string ItemId { get; set; }
            /// <summary>
            /// Rewritten by CurrentNewsItem_PropertyChanged when the item's own type changes,
            /// because the layout reads the type from here rather than from the item.
            /// </summary>
            public NewsItemType ItemType { get; set; }
            public NewsItemGroup Group { get; set; }
            /// <summary>
            /// Relative page address used when navigating to this page with the task.
            /// </summary>
            public override Uri Uri
            {
                get { return new Uri("/NewsItemPage.xaml", UriKind.Relative); }
            }
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// Built once in Page_Loaded; the null check there keeps later Loaded events from building
        /// a second bar.
        /// </summary>
        protected ApplicationBar AppBar;
        protected ApplicationBarIconButton _cmdAddToFavs;
        protected ApplicationBarIconButton _cmdEmail;
        protected ApplicationBarIconButton _cmdFacebook;
        protected ApplicationBarIconButton _cmdSms;
        protected ApplicationBarMenuItem _cmdTwitter;

        /// <summary>
        /// Backing field for the item being shown; null when there is no task or the view model
        /// finds no matching item.
        /// </summary>
        private NewsItem _currentNewsItem;

        /// <summary>
        /// Set again on every OnNavigatedTo; the setter only stores a new reference and has no
        /// other side effect.
        /// </summary>
        private NewsItem CurrentNewsItem
        {
            get { return this._currentNewsItem; }
            set
            {
                if (value != this._currentNewsItem)
                {
                    this._currentNewsItem = value;
                }
            }
        }

        /// <summary>
        /// Finger positions in image coordinates from the previous accepted pinch step, used to
        /// work out how far the image should move.
        /// </summary>
        private Point _oldFinger1;
        private Point _oldFinger2;
        /// <summary>
        /// DistanceRatio of the previous accepted pinch step; the ratio counts from the start of
        /// the pinch, so dividing by this gives the change for one step.
        /// </summary>
        private double _oldScaleFactor;
        /// <summary>
        /// Upper bound on TotalImageScale enforced by IsScaleValid; the lower bound is 1.
        /// </summary>
        private const double MAX_IMAGE_ZOOM = 5;
        /// <summary>
        /// Combined zoom of the image; 1 means unzoomed, and the drag handlers only pan the image
        /// when it differs from 1.
        /// </summary>
        private double TotalImageScale = 1d;
        /// <summary>
        /// Current translation of the image; UpdateImagePosition keeps both coordinates at or below
        /// 0 and far enough left and up that the scaled image still covers its unscaled bounds.
        /// </summary>
        private Point ImagePosition = new Point(0,0);

        #endregion

        #region Ctor
        /// <summary>
        /// Hooks the Loaded and back-key events; the navigation overrides below do the rest of the
        /// setup.
        /// </summary>
        public NewsItemPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(Page_Loaded);
            this.BackKeyPress += new EventHandler<CancelEventArgs>(Page_BackKeyPress);
        }
        #endregion

        #region Page navigation

        /// <summary>
        /// Sets the page's data context, places the ad control, and builds the application bar when
        /// a valid task and item are present.
        /// </summary>
        void Page_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = App.ViewModel;

            // load one ad control (not to be replaced with new adunits):
            int i = (int)ApplicationPagesWithAds.NewsItemPage;
            // The page's enum value indexes the ad provider, publisher and ad-set lists in the app
            // settings, so those lists must have an entry for this page.
            App.AdManager.GenerateAndPlaceAdControl(_pnlAds, App.AppSettings.ShowAds, App.AppSettings.GetAdProvider(i), App.AppSettings.AdPublisherIdList[i], App.AppSettings.AdSetIdList[i], new Uri("http://www.appmaker.example/news/adservice.asmx"));

            


            // Reads the task saved for this page; it can be null when no task was saved.
            Task task = PageNavigationTask<Task>.GetState(this);
            
            // The bar is built only when the task is complete, no bar exists yet and OnNavigatedTo
            // has already resolved an item; otherwise the page runs without one.
            if (task != null 
                && task.ItemId != null  && !task.ItemType.Equals(NewsItemType.Uninitialized)
                && !task.Group.Equals(NewsItemGroup.Uninitialized)
                && AppBar == null && CurrentNewsItem != null)
            {
                // Create btns
                AppBar = new ApplicationBar();

                // b/c of the bug on the emulator with adding/removing btns:
                _cmdAddToFavs = new ApplicationBarIconButton { IconUri = new Uri("/Images/dark/appbar.favs.addto.rest.png", UriKind.Relative), Text = "favorite" };
                // Each button gets its own icon and label, and all are created here before any are
                // added to the bar.
                _cmdEmail = new ApplicationBarIconButton { IconUri = new Uri("/Images/dark/appbar.feature.email.rest.png", UriKind.Relative), Text = "email" };
                _cmdFacebook = new ApplicationBarIconButton { IconUri = new Uri("/Images/dark/appbar.facebook.rest.png", UriKind.Relative), Text = "facebook" };
                _cmdSms = new ApplicationBarIconButton { IconUri = new Uri("/Images/dark/appbar.sms.rest.png", UriKind.Relative), Text = "sms" };
                // Twitter goes into the menu rather than the buttons, so the bar holds four icon
                // buttons and one menu item.
                _cmdTwitter = new ApplicationBarMenuItem { Text = "tweet this on twitter" };

                _cmdAddToFavs.Click += _cmdAddToFavs_Click;
                _cmdEmail.Click += Email_Click;
                _cmdFacebook.Click += Facebook_Click;
                _cmdSms.Click += Sms_Click;
                _cmdTwitter.Click += Twitter_Click;

                // Adding happens after the click handlers are attached, so every button is live
                // once the bar is shown.
                AppBar.Buttons.Add(_cmdAddToFavs);
                AppBar.Buttons.Add(_cmdEmail);
                AppBar.Buttons.Add(_cmdFacebook);
                AppBar.Buttons.Add(_cmdSms);
                AppBar.MenuItems.Add(_cmdTwitter);
                // Assigning to the page's ApplicationBar property is what makes the bar visible.
                ApplicationBar = AppBar;

                // for some reason, when this btn is first created, it isn't disabled by default in one context only:
                if (CurrentNewsItem != null)
                {
                    // Enabled only when no item with the same raw article URL is found in the
                    // favorites group, so a favorite can't be added twice.
                    _cmdAddToFavs.IsEnabled = (App.ViewModel.GetNewsItemFromRawUrl(CurrentNewsItem.RawArticleUrl, NewsItemGroup.FavoriteNews) == null);
                }
            }
        }

        /// <summary>
        /// Resolves the current item from the saved task, starts loading its details, lays out the
        /// page, and then handles any result left by the Facebook post page.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            //
            // Hook up control(s)
            //
            Task task = PageNavigationTask<Task>.GetState(this);
            // With no saved task the item becomes null, and the block below is skipped.
            CurrentNewsItem = (task != null) ?
                App.ViewModel.GetNewsItemFromRawUrl(task.ItemId, task.Group) : null;

            if (CurrentNewsItem != null)
            {
                // Hook up render controls
                _svContent.DataContext = CurrentNewsItem;
                // The view-article button binds to the view model, while the scroll content binds
                // to the item itself.
                _cmdViewArticle.DataContext = App.ViewModel;

                // OnNavigatedFrom removes this handler, so each visit to the page holds one
                // subscription.
                CurrentNewsItem.PropertyChanged += new PropertyChangedEventHandler(CurrentNewsItem_PropertyChanged);

                // Details load in the background; changes to ItemType or VideoUrl reach
                // CurrentNewsItem_PropertyChanged and lay the page out again.
                App.ViewModel.LoadNewsItemDetailsAsync(CurrentNewsItem,task.Group, true, true);

                // Lays the page out at once with whatever the item already holds.
                UpdatePageLayout();
            }



            //
            // Check for Facebook Post
            //
            FacebookPostPage.Task fbTask = PageNavigationTask<FacebookPostPage.Task>.Current;

            if (fbTask != null)
            {
                // PostSuccessful is set back to false so a later return to this page does not
                // record the same post again.
                if (fbTask.PostSuccessful)
                {
                    // success!
                    fbTask.PostSuccessful = false;

                    // Counts the item as shared on Facebook and logs the post title.
                    App.ViewModel.AddPopularNewsItem(CurrentNewsItem, PopularType.Facebook);
                    App.ViewModel.LogUsageToService("soc-fb-post", fbTask.PostTitle);

                }

                // A token is stored only when the Facebook page returned a non-empty one, so an
                // existing token is kept otherwise.
                if (!string.IsNullOrEmpty(fbTask.FacebookUserAccessToken))
                {
                    // save new token
                    App.UserSettings.FacebookAccessToken = fbTask.FacebookUserAccessToken;
                }

                fbTask = null;

            }
        }

        /// <summary>
        /// Saves the task state and drops the item subscription when leaving the page.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            // Saving the task here lets GetState return it when the page is shown again.
            PageNavigationTask<Task>.ToState(this);
            // OnNavigatedTo hooks the item up again on return.
            if (CurrentNewsItem != null)
                CurrentNewsItem.PropertyChanged -= CurrentNewsItem_PropertyChanged;
        }
        #endregion

        #region Property notification handling from the VM

        /// <summary>
        /// Reacts to changes on the shown item so the layout follows data that arrives after
        /// navigation.
        /// </summary>
        private void CurrentNewsItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The type is copied into the task state first, because UpdatePageLayout switches on
            // the task's type and not on the item's.
            if (e.PropertyName == "ItemType")
            {
                PageNavigationTask<Task>.GetState(this).ItemType = CurrentNewsItem.ItemType;
                UpdatePageLayout();
                return;
            }

            // if video loading happens sometime after the page has been navigated to, this
            // checks to see if else loading for the video conditions is necessary
            if (e.PropertyName == "VideoUrl" && _mediaVideo != null && _mediaVideo.Source == null)
            {
                // Re-lays out the page only while the video element has no source, so a video that
                // is already loaded is not reset.
                UpdatePageLayout();
            }
        }
        #endregion

        #region Update Layout

        /// <summary>
        /// Sets visibility of the video, audio and article panels from the item type, loads media
        /// sources, and sets application bar state; with no item it disables every bar control.
        /// </summary>
        void UpdatePageLayout()
        {
            if (CurrentNewsItem != null)
            {
                // Types other than the three cases below leave the panels as they are but still
                // reach the application bar code.
                switch (PageNavigationTask<Task>.GetState(this).ItemType)
                {
                    // Text or image items show only the article panel.
                    case NewsItemType.TextOrImage:

                        // turn off optional content:
                        _pnlWatchVideo.Visibility = System.Windows.Visibility.Collapsed;
                        _pnlPlayAudio.Visibility = System.Windows.Visibility.Collapsed;

                        _pnlReadArticle.Visibility = System.Windows.Visibility.Visible;

                        // zoom feature doesn't work with these images for some reason:
                        if (NewsItem.ArticleIs_TheWeekInReview(CurrentNewsItem))
                        {
                            // Images of week-in-review articles are hidden, as the check on the
                            // item decides.
                            _img.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            _img.Visibility = System.Windows.Visibility.Visible;
                        }

                        break;

                    // Video items show the video panel and hide the article panel unless the
                    // network check fails.
                    case NewsItemType.Video:

                        // turn off unnecessary controls:
                        _pnlWatchVideo.Visibility = System.Windows.Visibility.Visible;
                        _pnlPlayAudio.Visibility = System.Windows.Visibility.Collapsed;

                        _pnlReadArticle.Visibility = System.Windows.Visibility.Collapsed;

                        // With an empty VideoUrl the view-video button is hidden and nothing is
                        // loaded into the player.
                        if (!string.IsNullOrEmpty(CurrentNewsItem.VideoUrl))
                        {
                            _cmdViewVideo.Visibility = System.Windows.Visibility.Visible;

                            // do a final check to make sure we have a network before trying to load the video:
                            if (App.NetworkMonitor.IsNetworkReady()) // WP7 needs a network here - we can avoid an in-app WP7 emulator crash
                            {
                                // Logs a watch event each time the layout runs with a video and a
                                // network.
                                App.ViewModel.LogUsageToService("ni-watch", CurrentNewsItem.Title);
                                _mediaVideo.Visibility = System.Windows.Visibility.Visible;
                                // AutoPlay is off, so the player waits for the user and shows the
                                // item's image meanwhile.
                                _mediaVideo.AutoPlay = false;
                                _mediaVideo.Source = new Uri(CurrentNewsItem.VideoUrl, UriKind.Absolute);
                                _mediaVideo.ImageUrl = CurrentNewsItem.ImageUrl;
                            }
                            else
                            {
                                // without a network, fall back to the read-article option
                                _pnlReadArticle.Visibility = System.Windows.Visibility.Visible;
                                // The video element is hidden and the article panel shown instead
                                // when no network is ready.
                                _mediaVideo.Visibility = System.Windows.Visibility.Collapsed;

                            }
                            


                        }
                        else
                        {
                            _cmdViewVideo.Visibility = System.Windows.Visibility.Collapsed;
                        }

                        break;

                    // Audio items show only the audio panel.
                    case NewsItemType.Audio:
                        // turn on only necessary controls:
                        _pnlPlayAudio.Visibility = System.Windows.Visibility.Visible;
                        _pnlWatchVideo.Visibility = System.Windows.Visibility.Collapsed;

                        _pnlReadArticle.Visibility = System.Windows.Visibility.Collapsed;

                        // Without an AudioUrl no source is set and nothing plays.
                        if (!string.IsNullOrEmpty(CurrentNewsItem.AudioUrl))
                        {
                            App.ViewModel.LogUsageToService("ni-listen", CurrentNewsItem.Title);
                            // AutoPlay is on, so playback starts as soon as the source is set.
                            _mediaAudio.AutoPlay = true;
                            _mediaAudio.Source = new Uri(CurrentNewsItem.AudioUrl, UriKind.Absolute);
                            

                        }

                        break;
                }

                // Every icon button and the menu are enabled first; the favorites check that
                // follows then disables the favorite button again when the item is already a
                // favorite.
                if (ApplicationBar != null)
                {
                    // reset the buttons state
                    foreach (ApplicationBarIconButton b in ApplicationBar.Buttons)
                    {
                        b.IsEnabled = true;
                    }

                    ApplicationBar.IsMenuEnabled = true;
                }

                // applicationbar ground zero defaults here:
                if (_cmdAddToFavs != null)
                {
                    // don't allow items which already exist in fav to be re-added
                    _cmdAddToFavs.IsEnabled = (App.ViewModel.GetNewsItemFromRawUrl(CurrentNewsItem.RawArticleUrl, NewsItemGroup.FavoriteNews) == null);
                }
            } // currentnewsitem != null
            else
            {
                // turn off buttons
                if (ApplicationBar != null)
                {
                    // With no current item, every bar button and the menu are disabled.
                    foreach (ApplicationBarIconButton b in ApplicationBar.Buttons)
                    {
                        b.IsEnabled = false;
                    }

                    ApplicationBar.IsMenuEnabled = false;
                }
                
            }
        }

        #endregion

        #region Favorite handling

        /// <summary>
        /// Adds the item to the favorites, re-runs the layout so the favorite check sees the new
        /// entry, plays the snapshot animation, and records the action.
        /// </summary>
        private void _cmdAddToFavs_Click(object sender, EventArgs e)
        {
            App.ViewModel.FavoriteNewsItems.Add(CurrentNewsItem);
            UpdatePageLayout();
            // The animation runs after the layout update, so the snapshot shows the page as it now
            // looks.
            DoAddFavoriteAnimation();

            // Counts the item as a favorite in the popularity data.
            App.ViewModel.AddPopularNewsItem(CurrentNewsItem, PopularType.Favorite);
            
            App.ViewModel.LogUsageToService("fav-add", CurrentNewsItem.Title);
        }
        /// <summary>
        /// Takes a bitmap snapshot of the article content, places it exactly over the content, and
        /// starts the storyboard that moves it away.
        /// </summary>
        private void DoAddFavoriteAnimation()
        {
            // take snapshot of our article:
            WriteableBitmap wb = new WriteableBitmap(_svContent, null);

            // animate snapshot to fav pivot item
            _animationImage.Source = wb;
            // The image is sized to the snapshot's pixel size so it matches the content one to
            // one.
            _animationImage.Width = wb.PixelWidth;
            _animationImage.Height = wb.PixelHeight;

            // The RenderTransform must be a CompositeTransform for this cast to work.
            CompositeTransform ct = (CompositeTransform) _animationImage.RenderTransform;

            // The transform from the content to the content panel gives the content's offset
            // inside the panel, which becomes the snapshot's starting translation.
            MatrixTransform t = (MatrixTransform)_svContent.TransformToVisual(_contentPanel);
            
            // The image is shown before the storyboard starts and hidden again when it completes.
            _animationImage.Visibility = System.Windows.Visibility.Visible;
            
            ct.TranslateX = t.Matrix.OffsetX;
            ct.TranslateY = t.Matrix.OffsetY;

            // The storyboard's targets and timing come from the page markup.
            favoriteStoryboard.Begin();
        }

        /// <summary>
        /// Hides the snapshot and stops the storyboard, which releases the animated values so the
        /// next Begin starts from the position set in DoAddFavoriteAnimation.
        /// </summary>
        private void favoriteStoryboard_Completed(object sender, EventArgs e)
        {
            _animationImage.Visibility = System.Windows.Visibility.Collapsed;
            // Stop after hiding returns the animated properties to their base values without a
            // visible jump.
            favoriteStoryboard.Stop();
        }
        #endregion

        #region Media elements

        /// <summary>
        /// Opens the video in the full-screen media player after checking the network, logging the
        /// attempt and reporting errors.
        /// </summary>
        private void _cmdViewVideo_Click(object sender, RoutedEventArgs e)
        {
            // do a final check to make sure we have a network before trying to load the video:
            if (!App.NetworkMonitor.IsNetworkReady() )
            {
                // Without a network the user sees a message and nothing is launched.
                ShowNoNetworkError();

                return; // also disable the unsnap url link
            }

            if (CurrentNewsItem != null)
            {
                // Holds the title, or an empty string when the title is null or empty, for use in
                // log entries.
                string trimmedMediaTitle = string.IsNullOrEmpty(CurrentNewsItem.Title) ?
                    string.Empty : CurrentNewsItem.Title;

                if (!string.IsNullOrEmpty(CurrentNewsItem.VideoUrl))
                {
                    try
                    {
                        // stop the mediaelement before we snap out of the app, otherwise the audio keeps playing
                        _mediaVideo.Stop();


                        // Logged before the launch, so the entry is written even if Show then
                        // fails.
                        App.ViewModel.LogUsageToService("ni-watch-fscr", trimmedMediaTitle);

                        // The full-screen player gets every playback control.
                        MediaPlayerLauncher media = new MediaPlayerLauncher
                        {
                            Media = new Uri(CurrentNewsItem.VideoUrl, UriKind.Absolute),                            
                            Controls = MediaPlaybackControls.All
                        };
                        // An InvalidOperationException from Show is ignored without a message,
                        // while any other exception is logged with its message and reported to the
                        // user.
                        media.Show();
                    }
                    catch (InvalidOperationException)
                    {

                    }
                    catch (Exception ex)
                    {
                        // The log entry joins the title and the exception message with a bar, e.g.
                        // "Title | message".
                        App.ViewModel.LogUsageToService("ex-ni-watch-fscr", string.Format("{0} | {1}", trimmedMediaTitle, ex.Message));

                        ShowExternalTaskError();
                    }
                }
                else
                {
                    // An item without a VideoUrl is logged as an error with the title and the user
                    // sees the generic error message.
                    App.ViewModel.LogUsageToService("err-ni-watch-fscr", string.Format("no url: {0}", trimmedMediaTitle));

                    ShowExternalTaskError();
                }
            }


        }

        /// <summary>
        /// Opens the item's mobile article URL in the web browser, with the same logging and error
        /// handling as the video launcher.
        /// </summary>
        private void _cmdViewArticle_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentNewsItem != null)
            {
                string trimmedMediaTitle = string.IsNullOrEmpty(CurrentNewsItem.Title) ?
                    string.Empty : CurrentNewsItem.Title;

                // The attempt is logged before the URL is checked, so items without a URL are
                // logged twice.
                App.ViewModel.LogUsageToService("ni-text-fscr", trimmedMediaTitle);                

                // hate to try/catch, but uri can be input, but WebBrowser is more picky



                if (!string.IsNullOrEmpty(CurrentNewsItem.MobileArticleUrl))
                {
                    try
                    {
                        // The browser task is given MobileArticleUrl, not the raw article URL used
                        // for sharing.
                        WebBrowserTask wb = new WebBrowserTask();
                        
                        wb.URL = CurrentNewsItem.MobileArticleUrl;

                        // An InvalidOperationException is ignored; any other failure is logged and
                        // reported to the user.
                        wb.Show();
                    }
                    catch (InvalidOperationException)
                    {

                    }
                    catch (Exception)
                    {
                        App.ViewModel.LogUsageToService("ex-ni-text-fscr", trimmedMediaTitle);

                        ShowExternalTaskError();
                    }
                }
                else
                {
                    // With no mobile URL the failure is logged as an error and the generic message
                    // is shown.
                    App.ViewModel.LogUsageToService("err-ni-text-fscr", string.Format("no url: {0}", trimmedMediaTitle));

                    ShowExternalTaskError();
                }
            }
        }
        #endregion

        #region Social networking buttons - Email, Twitter Facebook, SMS

        /// <summary>
        /// Records and logs the share, then opens the email composer with the title and raw article
        /// URL.
        /// </summary>
        private void Email_Click(object sender, EventArgs e)
        {
            App.ViewModel.AddPopularNewsItem(CurrentNewsItem, PopularType.Email);
            App.ViewModel.LogUsageToService("soc-email", string.Format("Email: {0}", CurrentNewsItem.Title));

            // {0} is a line break, so the body reads: the greeting line, the title, the URL, two
            // empty lines, then the closing credit line.
            string body = string.Format("This is awesome - check it out:{0}{1}{0}{2}{0}{0}{0}(brought to you by http://www.appmaker.example/news)",
                Environment.NewLine, CurrentNewsItem.Title, CurrentNewsItem.RawArticleUrl);

            try
            {
                // The subject is fixed; only the body depends on the item.
                EmailComposeTask emailComposeTask = new EmailComposeTask
                {
                    Subject = "check out this article at zalmeRen.com",
                    Body = body
                };

                // An InvalidOperationException from Show is ignored; other exceptions are logged
                // with the title and message and reported.
                emailComposeTask.Show();
            }
            catch (InvalidOperationException)
            {

            }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-soc-email", string.Format("{0} | {1}",CurrentNewsItem.Title,ex.Message));
                ShowExternalTaskError();
            }
        }

        /// <summary>
        /// Checks the network, builds a Facebook post from the item, and navigates to the Facebook
        /// post page, whose result OnNavigatedTo reads on return.
        /// </summary>
        private void Facebook_Click(object sender, EventArgs e)
        {
            if (!App.NetworkMonitor.IsNetworkReady())
            {
                ShowNoNetworkError();

                return;
            }

            // Logs the start of the share; the popularity count is added only after a successful
            // post.
            App.ViewModel.LogUsageToService("soc-fb-start", CurrentNewsItem.Title);


            // determine post description
            string postDescription = string.Empty;

            // try to clean whitespace
            if (!string.IsNullOrEmpty(CurrentNewsItem.BodySummary) && CurrentNewsItem.BodySummary.Trim().Length > 0)
            {
                // A summary is used only if it has non-whitespace text.
                postDescription = CurrentNewsItem.BodySummary;
            }
            else if (CurrentNewsItem.BodyParts != null && CurrentNewsItem.BodyParts.Count > 0)
            {
                // get the first 200 characters, or the whole Body text, which ever is shorter
                postDescription = CurrentNewsItem.BodyParts[0].Text.Substring(0, Math.Min(200, CurrentNewsItem.BodyParts[0].Text.Length));
            }
            else
            {
                // try to provide some default text so we don't have a blank description (can happen for audio/video):
                switch (CurrentNewsItem.ItemType)
                {
                    // Audio and video items get a fixed description; any other type ends with an
                    // empty one.
                    case NewsItemType.Audio:
                        postDescription = "Listen to this radio-news on zalmeRen";
                        break;

                    case NewsItemType.Video:
                        postDescription = "Watch this video on zalmeRen";
                        break;

                    default:
                        postDescription = string.Empty;
                        break;
                }
            }

            // The stored access token is passed along so the Facebook page can reuse it; a new
            // token comes back through the same task.
            FacebookPostPage.Task fb = new FacebookPostPage.Task
            {
                AppName = App.ViewModel.ApplicationName,
                FacebookAppId = App.AppSettings.FacebookAppId,
                FacebookUserAccessToken = App.UserSettings.FacebookAccessToken,
                PostTitle = CurrentNewsItem.Title,

                PostStatus = "Check out what I found with zalmeRen app for Windows Phone 7:",

                PostDescription = postDescription,

                // link to be clicked by friends (read more)
                PostUrl = CurrentNewsItem.RawArticleUrl, 

                PostImageUrl = (!string.IsNullOrWhiteSpace(CurrentNewsItem.ImageUrl)) ?
                    CurrentNewsItem.ImageUrl : RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.ZalmeRenOfficialLogoJpg),

                // app content (short description)
                PostAppName = "About zalmeRen app",                

                // app explore (learn more)
                PostAppUrl = RedirectHelper.Current.GetRedirectUrl(RedirectId.Onion.CalriVexOnionHomePage),
                
                PostSuccessful = false
            };

            // Navigates to the Facebook post page.
            fb.Show(this);
        }

        /// <summary>
        /// Builds a tweet from the item's title and raw article URL and navigates to the Twitter
        /// page.
        /// </summary>
        private void Twitter_Click(object sender, EventArgs e)
        {
            if (!App.NetworkMonitor.IsNetworkReady())
            {
                // Without a network this shows the generic error message and returns.
                ShowExternalTaskError();
                return;
            }

            if (CurrentNewsItem == null)
            {
                // Without an item nothing happens and nothing is recorded.
                return;
            }

            App.ViewModel.AddPopularNewsItem(CurrentNewsItem, PopularType.Twitter);
            App.ViewModel.LogUsageToService("soc-twit-start", CurrentNewsItem.Title);

            // Titles over 80 characters are cut to 80 and followed by "...", e.g. a 100-character
            // title becomes 83 characters; a title of exactly 80 is kept whole.
            string trimmedTitle = CurrentNewsItem.Title.Length > 80
                ? string.Format("{0}...", CurrentNewsItem.Title.Substring(0, Math.Min(CurrentNewsItem.Title.Length, 80)))
                : CurrentNewsItem.Title;

            // The tweet text puts the title in quotes followed by the hashtag, and the URL is
            // passed separately.
            TwitterPage.Task twitterTask = new TwitterPage.Task
            {
                AppName = App.ViewModel.ApplicationName,
                TweetText = string.Format("\"{0}\"- #zalmeren -", trimmedTitle),
                TweetUrl = CurrentNewsItem.RawArticleUrl,
                // tweeted via...
                TweetVia = "OnionForWP"
            };

            // Navigates to the Twitter page.
            twitterTask.Show(this);
        }

        /// <summary>
        /// Records the share and opens the SMS composer with a fixed message and the item's mobile
        /// article URL.
        /// </summary>
        private void Sms_Click(object sender, EventArgs e)
        {
            try
            {
                // The popularity and log calls sit inside the try, so an exception from them is
                // also caught and reported.
                App.ViewModel.AddPopularNewsItem(CurrentNewsItem, PopularType.Sms);
                App.ViewModel.LogUsageToService("soc-sms", CurrentNewsItem.Title);

                SmsComposeTask smsComposeTask = new SmsComposeTask
                {
                    Body = string.Format("check out this article I found with ZalmeRen app for WP7 - {0}", CurrentNewsItem.MobileArticleUrl)
                };

                // An InvalidOperationException from Show is ignored; other exceptions are logged
                // with the title and message and reported.
                smsComposeTask.Show();
            }
            catch (InvalidOperationException)
            {

            }
            catch (Exception ex)
            {
                App.ViewModel.LogUsageToService("ex-soc-sms", string.Format("{0} | {1}",CurrentNewsItem.Title,ex.Message));
                ShowExternalTaskError();
            }
        }

        #endregion

        #region Error handling
        /// <summary>
        /// Checks the network, then plays the item's audio in the full-screen media player.
        /// </summary>
        private void _cmdPlayAudio_Click(object sender, RoutedEventArgs e)
        {
            // do a final check to make sure we have a network before trying to load the audio:
            if (!App.NetworkMonitor.IsNetworkReady())
            {
                // Without a network the user sees a message and the player is not launched.
                ShowNoNetworkError();

                return;
            }

            try
            {

                App.ViewModel.LogUsageToService("ni-listen-fscr", CurrentNewsItem.Title);

                // The player gets only the Pause and FastForward controls, combined as flags.
                MediaPlayerLauncher media = new MediaPlayerLauncher
                {
                    Media = new Uri(CurrentNewsItem.AudioUrl, UriKind.Absolute),
                    Controls = MediaPlaybackControls.Pause | MediaPlaybackControls.FastForward,
                    Location = MediaLocationType.Data
                };
                // An InvalidOperationException is ignored; any other exception, including one from
                // building the Uri, is logged and reported.
                media.Show();


            }
            catch (InvalidOperationException)
            {

            }
            catch (Exception)
            {
                App.ViewModel.LogUsageToService("ex-ni-listen-fscr", CurrentNewsItem.Title);

                ShowExternalTaskError();
            }
        }

        /// <summary>
        /// Cancel is never set here, so the back key keeps its default navigation.
        /// </summary>
        void Page_BackKeyPress(object sender, CancelEventArgs e)
        {

        }


        /// <summary>
        /// Generic failure message shown by the launcher and share handlers when a task can't be
        /// opened or a URL is missing.
        /// </summary>
        void ShowExternalTaskError()
        {
            MessageBox.Show(string.Format("you either just broke the interwebs, or zalmeren lost this link.{0}{0}luckily, broken interwebs are usually fixed by restarting the app (or rarely, by rebooting your phone){0}{0}if zalmeren lost the article...well, that's a different story.", Environment.NewLine), "ruh roh", MessageBoxButton.OK);
        }

        /// <summary>
        /// Shown by the video, audio and Facebook handlers when the network is not ready.
        /// </summary>
        void ShowNoNetworkError()
        {
            MessageBox.Show("you need a network connection to view this video. give it a try again when you are connected.", "ruh roh", MessageBoxButton.OK);
        }
        #endregion

        /// <summary>
        /// For video items only, adjusts the video element and page chrome to the new orientation
        /// and logs which one was entered.
        /// </summary>
        private void PhoneApplicationPage_OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            // for videos, lose the extra bits and make it all gone so it's not in the way:
            Task pNav = PageNavigationTask<Task>.GetState(this);

            if (pNav != null)
            {
       
                // Items of any other type keep the same chrome in every orientation.
                switch (pNav.ItemType)
                {
                    case NewsItemType.Video:

                        if (_mediaVideo != null)
                        {
                            // The video element gets the orientation, so it can adjust itself.
                            _mediaVideo.SetOrientation(e.Orientation);
                        }

                        // The flag test matches any landscape value, since the left and right
                        // landscape orientations both include the Landscape bit.
                        if ((e.Orientation & PageOrientation.Landscape) != 0)
                        {
                            // In landscape the title and system tray are hidden and the ad and
                            // close-ad panels are drawn at 0.9 opacity over the video.
                            _pageTitle.Visibility = Visibility.Collapsed;
                            _pnlAds.Visibility = Visibility.Visible;
                            _pnlCloseAd.Visibility = Visibility.Visible;
                            _pnlCloseAd.Opacity = 0.9;
                            _pnlAds.Opacity = 0.9;
                            SystemTray.IsVisible = false;
                            App.ViewModel.LogUsageToService("ni-watch-land", CurrentNewsItem.Title);
                        }
                        else if ((e.Orientation & PageOrientation.Portrait) != 0)
                        {
                            // Portrait restores the title, tray and full opacity and hides the
                            // close-ad panel while keeping the ads shown.
                            _pageTitle.Visibility = Visibility.Visible;
                            _pnlAds.Visibility = Visibility.Visible;
                            _pnlCloseAd.Opacity = 1;
                            _pnlAds.Opacity = 1;
                            _pnlCloseAd.Visibility = Visibility.Collapsed;
                            SystemTray.IsVisible = true;
                            App.ViewModel.LogUsageToService("ni-watch-port", CurrentNewsItem.Title);
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Hides the ads and the close button until another orientation change shows the ad panel
        /// again.
        /// </summary>
        private void _cmdCloseAd_Click(object sender, RoutedEventArgs e)
        {
            _pnlAds.Visibility = System.Windows.Visibility.Collapsed;
            _pnlCloseAd.Visibility = System.Windows.Visibility.Collapsed;
            App.ViewModel.LogUsageToService("ni-watch-ad-close", CurrentNewsItem.Title);

            
        }

        /// <summary>
        /// Dims the image and disables vertical scrolling while the zoomed image is dragged.
        /// </summary>
        private void OnDragStarted(object sender, DragStartedGestureEventArgs e)
        {
            // If the image is zoomed, the drag should be handled
            if (TotalImageScale != 1d)
            {
                // The dimmed opacity is restored in OnDragCompleted.
                _img.Opacity = 0.4;
                _svContent.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
            else
            {
                // If the image is not zoomed, we should not handle the drag 
                // so that flicking still works
                e.Handled = true;
            }
        }

        /// <summary>
        /// Pans the zoomed image by the drag change when the whole step stays within bounds.
        /// </summary>
        private void OnDragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            if (TotalImageScale != 1d)
            {
                Point translateDelta = new Point(e.HorizontalChange, e.VerticalChange);
                // A scale delta of 1 checks only the translation; a step that would leave the
                // bounds is dropped.
                if (IsDragValid(1, translateDelta))
                {
                    UpdateImagePosition(translateDelta);
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Restores the opacity and scrollbar for every drag, including drags that were not panning
        /// the image.
        /// </summary>
        private void OnDragCompleted(object sender, DragCompletedGestureEventArgs e)
        {
            _img.Opacity = 1;
            _svContent.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
        }

        /// <summary>
        /// Records both finger positions relative to the image and resets the previous ratio for a
        /// new pinch.
        /// </summary>
        private void OnPinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            _img.Opacity = 0.4;
            _oldFinger1 = e.GetPosition(_img, 0);
            _oldFinger2 = e.GetPosition(_img, 1);

            // DistanceRatio starts near 1 at the beginning of each pinch, so the previous ratio
            // starts at 1.
            _oldScaleFactor = 1;
        }

        /// <summary>
        /// Turns the cumulative pinch ratio into a step factor, rejects steps outside the zoom
        /// limits, then scales and moves the image so it stays under the fingers.
        /// </summary>
        private void OnPinchDelta(object sender, PinchGestureEventArgs e)
        {
            _img.Opacity = 0.4;
            // E.g. ratios 1.2 then 1.5 give step factors 1.2 and 1.25, whose product 1.5 equals
            // the total ratio.
            double scaleFactor = e.DistanceRatio / _oldScaleFactor;

            if (!IsScaleValid(scaleFactor))
            {
                // A rejected step leaves the stored fingers and ratio unchanged, so the next step
                // is measured from the last accepted one.
                return;
            }

            Point currentFinger1 = e.GetPosition(_img, 0);
            Point currentFinger2 = e.GetPosition(_img, 1);

            // Uses the previous finger positions, so this must run before they are overwritten
            // below.
            Point translationDelta = GetTranslationDelta(
                currentFinger1,
                currentFinger2,
                _oldFinger1,
                _oldFinger2,
                ImagePosition,
                scaleFactor);

            // The stored fingers and ratio move forward only after an accepted step.
            _oldFinger1 = currentFinger1;
            _oldFinger2 = currentFinger2;
            _oldScaleFactor = e.DistanceRatio;

            // Scaling comes first because UpdateImagePosition clamps against the new
            // TotalImageScale.
            UpdateImageScale(scaleFactor);
            UpdateImagePosition(translationDelta);
        }

        private void OnPinchCompleted(object sender, PinchGestureEventArgs e)
        {
            _img.Opacity = 1;
        }

        /// <summary>
        /// A double tap returns the image to scale 1 at the origin.
        /// </summary>
        private void OnDoubleTap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            ResetImagePosition();
        }

        /// <summary>
        /// Each finger predicts where the image origin should go: the origin's offset from that
        /// finger's old position is scaled by the factor and added to the finger's new position.
        /// The two predictions are averaged and the current position subtracted. E.g. position
        /// (0,0), both fingers still at (100,100) and (200,200), factor 2: predictions -100 and
        /// -200, average -150, so the delta is (-150,-150).
        /// </summary>
        private Point GetTranslationDelta(Point currentFinger1, Point currentFinger2, Point oldFinger1, Point oldFinger2, Point currentPosition, double scaleFactor)
        {
            Point newPos1 = new Point(
                currentFinger1.X + (currentPosition.X - oldFinger1.X) * scaleFactor,
                currentFinger1.Y + (currentPosition.Y - oldFinger1.Y) * scaleFactor);
            Point newPos2 = new Point(
                currentFinger2.X + (currentPosition.X - oldFinger2.X) * scaleFactor,
                currentFinger2.Y + (currentPosition.Y - oldFinger2.Y) * scaleFactor);

            Point newPos = new Point(
                (newPos1.X + newPos2.X) / 2,
                (newPos1.Y + newPos2.Y) / 2);

            return new Point(
                newPos.X - currentPosition.X,
                newPos.Y - currentPosition.Y);
        }

        /// <summary>
        /// The step factor multiplies the total scale, so steps of 1.2 and 1.25 give 1.5;
        /// IsScaleValid has already checked the result.
        /// </summary>
        private void UpdateImageScale(double scaleFactor)
        {
            TotalImageScale *= scaleFactor;
            ApplyScale();
        }

        /// <summary>
        /// The same total scale goes to both axes, so the image keeps its aspect ratio.
        /// </summary>
        private void ApplyScale()
        {
            ((CompositeTransform)_img.RenderTransform).ScaleX = TotalImageScale;
            ((CompositeTransform)_img.RenderTransform).ScaleY = TotalImageScale;
        }

        /// <summary>
        /// Updates the image position by applying translation
        /// </summary>
        private void UpdateImagePosition(Point delta)
        {
            // The position is clamped after adding the delta, so every call ends within bounds.
            Point newPosition = new Point(
                ImagePosition.X + delta.X,
                ImagePosition.Y + delta.Y);

            // Don't allow scroll beyond left limit
            if (newPosition.X > 0) { newPosition.X = 0; }

            // Don't allow scroll beyond top limit
            if (newPosition.Y > 0) { newPosition.Y = 0; }

            // Right limit
            if (_img.ActualWidth * TotalImageScale + newPosition.X < _img.ActualWidth) 
            { 
                // E.g. width 400 at scale 2 allows X from -400 to 0, so -500 becomes -400.
                newPosition.X = _img.ActualWidth - _img.ActualWidth * TotalImageScale;
            }

            // Bottom limit
            if (_img.ActualHeight * TotalImageScale + newPosition.Y < _img.ActualHeight)
            {
                // The same bound on the vertical axis: the scaled bottom edge may not move above
                // the unscaled height.
                newPosition.Y = _img.ActualHeight - _img.ActualHeight * TotalImageScale;
            }

            // The clamped position is stored before it is applied, so later pinch steps start from
            // it.
            ImagePosition = newPosition;
            ApplyPosition();
        }

        /// <summary>
        /// Applies the calculated translation to UI
        /// </summary>
        private void ApplyPosition()
        {
            ((CompositeTransform)_img.RenderTransform).TranslateX = ImagePosition.X;
            ((CompositeTransform)_img.RenderTransform).TranslateY = ImagePosition.Y;
        }

        /// <summary>
        /// Restores back the image UI to default scale and position
        /// </summary>
        /// <remarks>This action is caused by double tap</remarks>
        private void ResetImagePosition()
        {
            // Scale and position are set together, then both are applied to the transform.
            TotalImageScale = 1;
            ImagePosition = new Point(0, 0);
            ApplyScale();
            ApplyPosition();
        }

        /// <summary>
        /// Uses the same bounds as UpdateImagePosition but rejects a step instead of clamping it;
        /// scaleDelta lets the check include a pending scale change.
        /// </summary>
        private bool IsDragValid(double scaleDelta, Point translateDelta)
        {
            // We should avoid dragging the image out of view area

            // Left
            if (ImagePosition.X + translateDelta.X > 0) { return false; }

            // Top
            if (ImagePosition.Y + translateDelta.Y > 0) { return false; }

            // Right
            if (_img.ActualWidth * TotalImageScale * scaleDelta + (ImagePosition.X + translateDelta.X)
                < _img.ActualWidth)
            {
                // The scaled right edge would sit left of the unscaled width.
                return false;
            }

            // Bottom
            if (_img.ActualHeight * TotalImageScale * scaleDelta + (ImagePosition.Y + translateDelta.Y)
                < _img.ActualHeight)
            {
                // The scaled bottom edge would sit above the unscaled height.
                return false;
            }

            // Nothing violates the edge limits. Hence the drag is valid
            return true;
        }

        /// <summary>
        /// Accepts a step only when the new total stays from 1 to MAX_IMAGE_ZOOM inclusive, e.g. 4
        /// with 1.3 gives 5.2 and 1.1 with 0.8 gives 0.88, and both are rejected.
        /// </summary>
        private bool IsScaleValid(double scaleDelta)
        {
            // We only accept new scale if it is within limit
            return (TotalImageScale * scaleDelta >= 1 && TotalImageScale * scaleDelta <= MAX_IMAGE_ZOOM);
        }





    }
}
