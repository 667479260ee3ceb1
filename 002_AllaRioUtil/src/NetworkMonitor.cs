using System.Threading;
using Microsoft.Phone.Net.NetworkInformation;

namespace AllaRio.Util
{
    /// <summary>
    /// This class monitors networking. It computes the network type available.
    /// </summary>
    public class NetworkMonitor
    {
        /// <summary>
        /// Created lazily without a lock, so two threads asking at the same moment could each build
        /// a monitor with its own timer.
        /// </summary>
        private static NetworkMonitor _current;
        
        /// <summary>
        /// Gets the current network monitor (singleton)
        /// </summary>
        public static NetworkMonitor Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new NetworkMonitor();
                }
                return _current;
            }
        }

        /// <summary>
        /// Gets how often the NetworkMonitor checks the network interface type.
        /// </summary>
        public int NetworkCheckInterval
        {
            get
            {
                return _networkCheckInterval;
            }
            // Zero or negative intervals are ignored and the previous value stays.
            private set
            {
                if (value > 0)
                {
                    if (value != _networkCheckInterval)
                    {
                        _networkCheckInterval = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the last known network interface type. Before the first check has
        /// completed, Unknown is returned.
        /// </summary>
        public NetworkInterfaceType CurrentNetworkType
        {
            get
            {
                // Gives Unknown until the timer callback has run once, so callers cannot see the
                // default value as if it were a real reading.
                if (!_valueRetrieved)
                    return NetworkInterfaceType.Unknown;
                return _currentNetworkType;
            }
            private set
            {
                if (value != _currentNetworkType)
                {
                    _currentNetworkType = value;
                }
            }
        }

        private Timer _timer;
		private volatile bool _valueRetrieved = false;
        private int _networkCheckInterval = 3000;
        private NetworkInterfaceType _currentNetworkType = NetworkInterfaceType.Unknown;

        public NetworkMonitor()
        {
            // Prepare a timer that would fire in 0.2 seconds and then every N milliseconds thereafter.
            _timer = new Timer(o =>
            {
                CurrentNetworkType = NetworkInterface.NetworkInterfaceType;
				// Volatile, so the flag set on the timer thread is seen by the threads that read
				// it.
				_valueRetrieved = true;
            }, null, 200, NetworkCheckInterval);
        }

        /// <summary>
        /// Returns whether data should be attempted to be read from network or not.
        /// When the device is connected to Ethernet, WIFI or MobileBroadband, then a true is returned.
        /// </summary>
        /// <returns>Whether a network action should be made.</returns>
        public bool IsNetworkReady()
        {
			// Reports not ready until the first reading is in, even when a connection exists.
			if (!_valueRetrieved)
				return false;

            switch (CurrentNetworkType)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Wireless80211:
                case NetworkInterfaceType.MobileBroadbandGsm:
                case NetworkInterfaceType.MobileBroadbandCdma:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The timer is restarted with the value passed in and fires at once, even when the
        /// property setter rejected that value.
        /// </summary>
        public void SetNetworkCheckInterval(int milliseconds)
        {
            NetworkCheckInterval = milliseconds;
            if (_timer != null)
            {
                _timer.Change(0, milliseconds);
            }
        }
    }
}
