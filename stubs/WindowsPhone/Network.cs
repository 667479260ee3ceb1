// Stand-in for the phone's network pieces: Microsoft.Phone.Net.NetworkInformation (the network
// state, read from this machine), System.Net.HttpUtility (which the phone has and .NET keeps as
// WebUtility) and Microsoft.Phone.Notification's push channel type.
using System;
using System.Linq;

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType
    {
        Unknown, None, Ethernet, Wireless80211, MobileBroadbandGsm, MobileBroadbandCdma
    }

    public static class NetworkInterface
    {
        /// <summary>Ethernet when this machine has a working interface (loopback counts: the stand-in network runs there).</summary>
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get { return GetIsNetworkAvailable() ? NetworkInterfaceType.Ethernet : NetworkInterfaceType.None; }
        }

        public static bool GetIsNetworkAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()
                .Any(n => n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up || n.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback);
        }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url) { return WebUtility.UrlEncode(url); }
        public static string UrlDecode(string url) { return WebUtility.UrlDecode(url); }
        public static string HtmlDecode(string html) { return WebUtility.HtmlDecode(html); }
    }
}

namespace Microsoft.Phone.Notification
{
    public class HttpNotificationChannel
    {
        public HttpNotificationChannel(string channelName) { ChannelName = channelName; }
        public string ChannelName { get; private set; }
    }
}
