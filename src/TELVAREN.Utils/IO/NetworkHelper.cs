/*
 * Reports whether any network connection is available, which does not test that an internet host
 * can be reached.
 */
using System.Net.NetworkInformation;

namespace TELVAREN.Utils.IO
{
    public static class NetworkHelper
    {
        public static bool GetIsInternetAccessAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
