/*
 * Creates banner ad controls from one of three providers, places them in a StackPanel and, on a
 * timer, asks Microsoft ad controls without their own rotation for a new ad.
 * GenerateAndPlaceAdControl builds the control, clears the panel through UnloadAllAds, adds the ad
 * and records it in _activeAds. When the panel unloads, pnl_Unloaded clears it again and drops its
 * ads from that list. RequestAds runs on a timer thread and reads the same list, so each access to
 * _activeAds is taken under _lock, and the ad calls are handed to the UI dispatcher. When no ad is
 * made, the panel and its grid row are collapsed to zero height.
 */
using System.Collections.Generic;
namespace AllaRio.PhoneControls {
    using AllaRio.PhoneControls.PollService;

    using global::System;
    using global::System.Windows;
    public class AdManager {

        /// <summary>
        /// Stays null when the duration is zero or negative, so such a manager never refreshes ads.
        /// </summary>
        System.Threading.Timer _timer = null;

        private static AdManager _current = null;
        /// <summary>
        /// The first AdManager constructed becomes Current; if none exists yet, the getter makes
        /// one that refreshes every 30000 ms (30 s).
        /// </summary>
        public static AdManager Current {
            get {
                if (_current == null) {
                    _current = new AdManager(30000);
                }
                return _current;
            }
        }

        private object _lock = new object();
        private List<System.Windows.UIElement> _activeAds = new List<UIElement>();

        /// <param name="adDuration"></param>
        public AdManager(int adDuration) {
            global::Microsoft.Advertising.Mobile.UI.AdControl.TestMode = false;
            // Only the first instance claims _current; later instances still run their own timers
            // but are not reachable through Current.
            if (AdManager._current == null) {
                AdManager._current = this;
            }
            if (adDuration > 0) {
                // First fires adDuration ms after construction and then every adDuration ms, on a
                // thread-pool thread rather than the UI thread.
                _timer = new System.Threading.Timer((o) => {
                    RequestAds();
                }, null, adDuration, adDuration);
            }
        }

        private void RequestAds() {
            if (AllaRio.Util.NetworkMonitor.Current.IsNetworkReady()) {
                // The lock keeps the list from changing while this thread enumerates it; the ad
                // requests are only queued here and run later on the UI thread, outside the lock.
                lock (_lock) {
                    foreach (var adUIElement in _activeAds) {
                        var msAd = adUIElement as global::Microsoft.Advertising.Mobile.UI.AdControl;
                        // Only Microsoft AdControl instances pass this cast, and those that rotate
                        // ads themselves are skipped.
                        if (msAd != null && !msAd.RotationEnabled) {
                            try {
                                System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => {
                                    try {
                                        // Failures from the request are swallowed so they do not
                                        // escape on the UI thread.
                                        msAd.RequestNextAd();
                                    } catch (Exception) {
                                    }
                                });
                            } catch (Exception) {
                            }
                        }
                    }
                }
            }
        }

        /// <param name="container"></param>
        /// <param name="showAds"></param>
        /// <param name="provider"></param>
        /// <param name="publisherId"></param>
        /// <param name="adSetId"></param>
        public UIElement GenerateAndPlaceAdControl(UIElement container, bool showAds, AdProvider provider, string publisherId, string adSetId, Uri serviceEndpoint) {
            UIElement adUIElement = null;

            if (showAds) {
                switch (provider) {
                    // AdDuplex and Microsoft controls are created only when the network is ready;
                    // offline they leave adUIElement null, which collapses the panel below.
                    case AdProvider.AdDuplex:
                        if (AllaRio.Util.NetworkMonitor.Current.IsNetworkReady()) {
                            adUIElement = new global::AdDuplex.AdControl() {
                                AppId = adSetId,
                                Width = 480, Height = 80,
                                VerticalAlignment = global::System.Windows.VerticalAlignment.Bottom,
                                HorizontalAlignment = global::System.Windows.HorizontalAlignment.Left
                            };
                        }
                        break;
                    case AdProvider.Microsoft:
                        if (AllaRio.Util.NetworkMonitor.Current.IsNetworkReady()) {
                            adUIElement = new global::Microsoft.Advertising.Mobile.UI.AdControl(publisherId, adSetId, global::Microsoft.Advertising.Mobile.UI.AdModel.Contextual, false) {
                                Width = 480, Height = 80,
                                VerticalAlignment = global::System.Windows.VerticalAlignment.Bottom,
                                HorizontalAlignment = global::System.Windows.HorizontalAlignment.Left
                            };
                        }
                        break;
                    case AdProvider.CalriVexServer:
                        // The server-based control is tried whatever the network state; if its
                        // constructor throws, adUIElement stays null, but if LoadRemoteAd throws,
                        // the control is still placed.
                        try {
                            adUIElement = new ServerBasedAdControl(serviceEndpoint) {
                                Width = 480, Height = 80
                            };
                            ((ServerBasedAdControl)adUIElement).LoadRemoteAd();
                        } catch {
                        }
                        break;
                    default:
                        adUIElement = null;
                        break;
                }
            }
            // Only a StackPanel container receives the ad; for any other container the control is
            // returned but neither placed nor tracked for refresh.
            var pnl = container as global::System.Windows.Controls.StackPanel;
            if (pnl != null) {
                if (adUIElement != null) {
                    // Clearing first also removes the earlier Unloaded subscription, so the
                    // handler added next is attached once rather than once per call.
                    UnloadAllAds(pnl);
                    pnl.Children.Add(adUIElement);
                    pnl.Unloaded += new RoutedEventHandler(pnl_Unloaded);
                    lock (_lock) {
                        _activeAds.Add(adUIElement);
                    }
                } else {
                    // With no ad, the panel and its Grid row shrink to zero; GetRow gives 0 when
                    // no row is set, and a missing Grid parent or a row index outside
                    // RowDefinitions throws into the empty catch.
                    pnl.Height = 0;
                    pnl.Visibility = global::System.Windows.Visibility.Collapsed;
                    try {
                        var row = global::System.Windows.Controls.Grid.GetRow(pnl);
                        var grdParent = Util.Util.FindParentOfType<global::System.Windows.Controls.Grid>(pnl);
                        grdParent.RowDefinitions[row].Height = new global::System.Windows.GridLength(0);
                    } catch {
                    }
                }
            }
            // Null when showAds is false, when an AdDuplex or Microsoft ad finds the network not
            // ready, or when the provider is not one of the three cases.
            return adUIElement;
        }

        void pnl_Unloaded(object sender, RoutedEventArgs e) {
            UnloadAllAds(sender as global::System.Windows.Controls.StackPanel);
        }

        private void UnloadAllAds(global::System.Windows.Controls.StackPanel container) {
            try {
                if (container != null) {
                    // Removing a newly built delegate works because delegates compare equal by
                    // target and method, so this matches the one added in
                    // GenerateAndPlaceAdControl.
                    container.Unloaded -= new RoutedEventHandler(pnl_Unloaded);
                    if (container.Children != null) {
                        // Every child is removed, not only ads, and each is dropped from
                        // _activeAds so the timer stops refreshing it.
                        while (container.Children.Count > 0) {
                            UIElement adUIElement = container.Children[0];
                            container.Children.Remove(adUIElement);
                            lock (_lock) {
                                if (_activeAds.Contains(adUIElement)) {
                                    _activeAds.Remove(adUIElement);
                                }
                            }
                            adUIElement = null;
                        }
                    }
                }
            } catch (Exception) {
                // Do nothing
            }
        }
    }
}
