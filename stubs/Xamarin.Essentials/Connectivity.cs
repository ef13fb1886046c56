// Stand-in for Xamarin.Essentials' Connectivity: reads this machine's network state, since the
// package's own build for .NET only throws.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        /// <summary>
        /// Internet while a network interface other than loopback is up, None otherwise.
        /// </summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == OperationalStatus.Up &&
                n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet
                : NetworkAccess.None;
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }
}
