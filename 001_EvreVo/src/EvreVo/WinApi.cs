using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace EvreVo
{
    /// <summary>
    /// Machine lookups: MACs as 12 hex digits, IPv4 addresses, the Unix time stamp, and the INI
    /// writer of kernel32.
    /// </summary>
    public class WinApi
    {
        /// <summary>
        /// MAC of the first wired adapter that is up, "" when none.
        /// </summary>
        public static string GetMAC()
        {
            return GetMacByType(NetworkInterfaceType.Ethernet);
        }

        /// <summary>
        /// MAC of the first wireless adapter that is up, "" when none.
        /// </summary>
        public static string GetwireMacs()
        {
            return GetMacByType(NetworkInterfaceType.Wireless80211);
        }

        private static string GetMacByType(NetworkInterfaceType type)
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (adapter.NetworkInterfaceType == type && adapter.OperationalStatus == OperationalStatus.Up)
                {
                    return adapter.GetPhysicalAddress().ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// IPv4 address of the adapter with this MAC, "" when none.
        /// </summary>
        public static string GetMacsByNetworkInterface(string mac)
        {
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (!string.IsNullOrEmpty(mac) && adapter.GetPhysicalAddress().ToString() == mac)
                {
                    return GetIPv4(adapter);
                }
            }
            return "";
        }

        private static string GetIPv4(NetworkInterface adapter)
        {
            foreach (UnicastIPAddressInformation info in adapter.GetIPProperties().UnicastAddresses)
            {
                if (info.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return info.Address.ToString();
                }
            }
            return "";
        }

        public static string GetTimeStamp()
        {
            return RequestManager.GetTimeStamp();
        }

        public static long WritePrivateProfileString(string section, string key, string val, string filepath)
        {
            return StartFamily.DataInfoManager.WritePrivateProfileString(section, key, val, filepath);
        }
    }
}
