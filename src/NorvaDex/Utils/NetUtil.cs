using System;
using System.Net.NetworkInformation;

namespace NorvaDex.Utils
{
    /// <summary>
    /// Whether this device has a usable network; it contacts no address.
    /// </summary>
    public static class NetUtil
    {
        public static bool isConnectOk = false;

        /// <summary>
        /// Looks for an interface that is up and not a loopback, up to tries times, then calls the
        /// callback when one is given.
        /// </summary>
        public static void checkConnection(Action callback, int tries)
        {
            isConnectOk = false;
            for (int i = 0; i < tries && !isConnectOk; i++)
            {
                try
                {
                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        {
                            isConnectOk = true;
                            break;
                        }
                    }
                }
                catch (NetworkInformationException)
                {
                }
            }
            if (callback != null)
            {
                callback();
            }
        }
    }
}
