/*
 * A user control that wraps a MediaElement with play/pause, stop and seek buttons, a download
 * progress bar and a preview image, and exposes its state as bindable properties. Most of the
 * media element's event handlers call UpdateControlUI, which maps the current playback state to
 * the enabled buttons and the play/pause icon. Download progress drives the bar width,
 * ConnectingToSource and TotalTime. A timer raises change notices for CurrentTime so a bound
 * position display keeps moving. Setting Source checks the network first and sets NetworkFailure
 * instead of loading when it is down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Threading;
using AllaRio.Util;

namespace AllaRio.PhoneControls
{
    public partial class MediaElementEx : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Stays zero until a download-progress event finds a known NaturalDuration.
        /// </summary>
        TimeSpan _totalTime = default(TimeSpan);
        /// <summary>
        /// Fires every 100 ms after a 500 ms delay while running.
        /// </summary>
        private Timer _positionTimer;
        //constructor
        public MediaElementEx()
        {
            InitializeComponent();
            InitializeMediaElement();

            // WP7 databinding hack
            this.DataContext = this;
            // The backing field starts false, so this raises a change notice; NetworkFailure
            // already equals false, so its setter does nothing.
            ConnectingToSource = true;
            NetworkFailure = false;

            ImageUrl = null;

            _positionTimer = new Timer(state =>
            {
                // The timer callback runs on a thread-pool thread, so the notice is sent to the UI
                // thread where bindings read Position.
                Dispatcher.BeginInvoke(() =>
                {
                    NotifyPropertyChanged("CurrentTime");
                }); 
            }, null, 500, 100);
            // The timer runs only while the control is shown: leaving its page stops it, and
            // coming back to the page starts it again.
            Loaded += (s, e) => _positionTimer.Change(500, 100);
            Unloaded += (s, e) => _positionTimer.Change(Timeout.Infinite, Timeout.Infinite);

            // The bar starts empty; UpdateProgressUI sizes it once download progress arrives.
            this._rectDownloadProgress.Width = 0;
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(String propertyName)
		{
			// The handler is copied to a local before the null check so a subscriber removed
			// between check and call cannot cause a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (null != handler)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		} 
		#endregion

        #region MEDIA ELEMENT
        private void InitializeMediaElement()
        {
            _mediaElement.BufferingProgressChanged += new RoutedEventHandler(_mediaElement_BufferingProgressChanged);
            _mediaElement.CurrentStateChanged += new RoutedEventHandler(_mediaElement_CurrentStateChanged);
            _mediaElement.DownloadProgressChanged += new RoutedEventHandler(_mediaElement_DownloadProgressChanged);
            _mediaElement.MediaEnded += new RoutedEventHandler(_mediaElement_MediaEnded);
            _mediaElement.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(_mediaElement_MediaFailed);
            _mediaElement.MediaOpened += new RoutedEventHandler(_mediaElement_MediaOpened);
            _mediaElement.Loaded += _mediaElement_Loaded;
        }

        void _mediaElement_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateControlUI();
        }

        void _mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            this.UpdateControlUI();
        }

        void _mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            this.UpdateControlUI();
            MessageBox.Show("you've obviously broken the interwebs and this file can't be played.  make sure you have network connectivity and try again.", "ruh roh", MessageBoxButton.OK);
            ConnectingToSource = false;
            // Setting NetworkFailure to true also forces ConnectingToSource false in its setter.
            NetworkFailure = true;
        }

        void _mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            this.UpdateControlUI();
        }

        void _mediaElement_DownloadProgressChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // DownloadProgress is a fraction from 0 to 1, so the control counts as still
                // connecting until some data has arrived.
                ConnectingToSource = _mediaElement.DownloadProgress <= 0;
                UpdateProgressUI();
            }
            catch { }

			try
			{
				// TotalTime is left unchanged until the media reports a duration as a TimeSpan.
				if (this._mediaElement.NaturalDuration.HasTimeSpan)
					this.TotalTime = this._mediaElement.NaturalDuration.TimeSpan;
			}
			catch { }
        }

        void UpdateProgressUI()
        {
            // Scales the bar to the outer border: with a 300 px border and progress 0.4 the bar is
            // 120 px wide.
            this._rectDownloadProgress.Width = this._borderDownloadProgress.ActualWidth * this._mediaElement.DownloadProgress;
        }

        void _mediaElement_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            this.UpdateControlUI();
        }

        void _mediaElement_BufferingProgressChanged(object sender, RoutedEventArgs e)
        {
            
        }
        #endregion

        #region COMMANDS
        private void FastForward_Click(object sender, RoutedEventArgs e)
        {
            // The buttons step in fixed 5-second increments.
            this.FastForward(5);
        }

        private void Rewind_Click(object sender, RoutedEventArgs e)
        {
            this.Rewind(5);
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            this.Stop();
        }

        private void PlayPause_Click(object sender, RoutedEventArgs e)
        {
            this.PlayPlause();
        }

        public void FastForward(int seconds)
        {
            try
            {
                // Any exception from setting the position is swallowed, so a failed seek leaves
                // playback where it was and the buttons are still refreshed.
                TimeSpan ffTime = new TimeSpan(0, 0, seconds);
                _mediaElement.Position = _mediaElement.Position.Add(ffTime);
            }
            catch { } 

            this.UpdateControlUI();
        }

        public void Rewind(int seconds)
        {
            try
            {
                // Negating the seconds turns the same Add into a backward step, e.g. 5 gives
                // -00:00:05.
                TimeSpan rwTime = new TimeSpan(0, 0, -1 * seconds);
                _mediaElement.Position = _mediaElement.Position.Add(rwTime);
            }
            catch { } 

            this.UpdateControlUI();
        }

        public void Stop()
        {
            try
            {
                _mediaElement.Stop();
            }
            catch { } 

            this.UpdateControlUI();
        }

        public void PlayPlause()
        {
            try
            {
                // Only Playing pauses; every other state, including Paused, Stopped and Closed,
                // tries Play.
                switch (_mediaElement.CurrentState)
                {
                    case System.Windows.Media.MediaElementState.Playing:
                        _mediaElement.Pause();
                        break;
                    default:
                        _mediaElement.Play();
                        break;
                }
            }
            catch (Exception) { }
            this.UpdateControlUI();
        }
        #endregion

        #region UI ADJUSTMENT
        private void UpdateControlUI()
        {
            try
            {
                switch (_mediaElement.CurrentState)
                {
                    case System.Windows.Media.MediaElementState.Playing:
                        // The first time playback starts, the preview image is swapped out for the
                        // video; later Playing states skip this because nothing here shows the
                        // image again except a new ImageUrl.
                        if (_imgPreview.Visibility == Visibility.Visible)
                        {
                            _imgPreview.Visibility = Visibility.Collapsed;
                            _mediaElement.Visibility = Visibility.Visible;
                        }

                        // Seek and pause buttons follow what the media reports it supports, while
                        // rewind and stop are always enabled during playback.
                        _cmdFastForward.IsEnabled = _mediaElement.CanSeek;
                        _cmdPlayPause.IsEnabled = _mediaElement.CanPause;
                        _cmdRewind.IsEnabled = true;
                        _cmdStop.IsEnabled = true;

                        // The path string is set as the button's DataContext so whatever the
                        // button binds to it shows the pause icon while playing.
                        _cmdPlayPause.DataContext = @"/AllaRio.PhoneControls;component/Images/{0}/appbar.basecircle.and.pause.rest.png";
                        break;
                    case System.Windows.Media.MediaElementState.Paused:
                        _cmdFastForward.IsEnabled = _mediaElement.CanSeek;
                        _cmdPlayPause.IsEnabled = true;
                        _cmdRewind.IsEnabled = true;
                        _cmdStop.IsEnabled = true;

                        _cmdPlayPause.DataContext = @"/AllaRio.PhoneControls;component/Images/{0}/appbar.basecircle.and.play.rest.png";
                        break;
                    default:
                        // Any other state, such as stopped, opening, buffering or closed, allows
                        // only play and, when supported, seeking.
                        _cmdFastForward.IsEnabled = _mediaElement.CanSeek;
                        _cmdPlayPause.IsEnabled = true;
                        _cmdRewind.IsEnabled = false;
                        _cmdStop.IsEnabled = false;

                        _cmdPlayPause.DataContext = @"/AllaRio.PhoneControls;component/Images/{0}/appbar.basecircle.and.play.rest.png";
                        break;
                }
            }
            catch { }
        }

        private void MediaControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isEnabled = e.NewValue.SafeToBoolean();
            
            HyperlinkButton button = sender as HyperlinkButton;
            // Disabled hyperlink buttons drop to half opacity and enabled ones return to full;
            // senders of any other type are left alone.
            if (button != null)
            {
                if (isEnabled)
                    button.Opacity = 1.0;
                else
                    button.Opacity = .5;
            }
        }
        #endregion

        #region PROPERTIES        
        public Uri Source
        {
            get { return _mediaElement.Source; }
            set 
            {
                try
                {
                    // A null source stops playback and clears the connecting flag without
                    // assigning anything to the media element.
                    if (value != null)
                    {
                        // Without a network the new source is not assigned at all; only
                        // NetworkFailure is raised, which also clears ConnectingToSource.
                        if (NetworkMonitor.Current.IsNetworkReady())
                        {
                            NetworkFailure = false;
                            // The flags are reset before the assignment so bindings show
                            // connecting again for a fresh source even after an earlier failure.
                            ConnectingToSource = true;
                            _mediaElement.Source = value;
                            this.UpdateControlUI();
                        }
                        else
                        {
                            NetworkFailure = true;
                        }
                    }
                    else
                    {
                        this.Stop();
                        ConnectingToSource = false;
                    }
                }
                catch { } 
            }
        }

        string _imageUrl;
        public string ImageUrl
        {
            get { return _imageUrl; }
            set 
            {
                // The change notice and visibility update happen only on a real change; a null URL
                // hides the preview image and any other value shows it.
                if (value != _imageUrl)
                {
                    _imageUrl = value;
                    NotifyPropertyChanged("ImageUrl");

                    if (ImageUrl == null)
                        _imgPreview.Visibility = Visibility.Collapsed;
                    else
                        _imgPreview.Visibility = Visibility.Visible;
                }
            }
        }
        bool _connectingToSource = false;
        public bool ConnectingToSource
        {
            get { return _connectingToSource; }
            private set
            {
                // The setter is private and is changed only by the constructor, download progress,
                // media failure, Source and NetworkFailure; each real change raises a notice.
                if (value != _connectingToSource)
                {
                    _connectingToSource = value;
                    NotifyPropertyChanged("ConnectingToSource");
                }
            }
        }
        bool _networkFailure = false;
        public bool NetworkFailure
        {
            get { return _networkFailure; }
            private set
            {
                if (value != _networkFailure)
                {
                    _networkFailure = value;
                    NotifyPropertyChanged("NetworkFailure");
                    // Switching to failure ends the connecting state.
                    if (NetworkFailure == true)
                        ConnectingToSource = false;
                }
            }
        }
        public bool AutoPlay
        {
            get { return _mediaElement.AutoPlay; }
            set 
            { 
                _mediaElement.AutoPlay = value; 
            }
        }
        public TimeSpan TotalTime
        {
            get { return _totalTime; }
            private set
            {
                if (value != _totalTime)
                {
                    _totalTime = value;
                    NotifyPropertyChanged("TotalTime");
                }
            }
        }
        public TimeSpan CurrentTime
        {
            get
            {
                // Position is read live on each call; a null media element yields a zero TimeSpan.
                TimeSpan ts = default(TimeSpan);
                if (_mediaElement != null)
                {
                    ts = _mediaElement.Position;
                }
                                
                return ts;
            }
        }
        #endregion

		//setting orientation
		public void SetOrientation(Microsoft.Phone.Controls.PageOrientation o)
		{
			// PageOrientation is a flags enum whose left and right landscape values include the
			// Landscape bit, so masking catches both variants; the portrait test works the same
			// way.
			if ((o & Microsoft.Phone.Controls.PageOrientation.Landscape) == Microsoft.Phone.Controls.PageOrientation.Landscape)
			{
				Grid.SetColumn(this._pnlControls, 0);
				Grid.SetRow(this._pnlControls, 0);
				this._pnlControls.Orientation = Orientation.Horizontal;
			}
			else if ((o & Microsoft.Phone.Controls.PageOrientation.Portrait) == Microsoft.Phone.Controls.PageOrientation.Portrait)
			{
				Grid.SetColumn(this._pnlControls, 1);
				Grid.SetRow(this._pnlControls, 1);
				this._pnlControls.Orientation = Orientation.Vertical;
			}

            // The progress bar width is recomputed from the border's current width after the
            // layout change; the border's SizeChanged handler also recomputes it.
            this.UpdateProgressUI();
		}

		#region placeholder progress bar
		private void _borderDownloadProgress_SizeChanged(object sender, SizeChangedEventArgs e)
		{
            // Keeps the bar's proportion correct whenever the outer border is resized, e.g. on
            // rotation.
            this.UpdateProgressUI();
		}
		#endregion
	}
}
