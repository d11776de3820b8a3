/*
 * Asks WinHTTP which proxy serves a URL, using either a given proxy auto-config script or, when
 * none is given, automatic discovery through DHCP and DNS. It also reads the current user's
 * Internet Explorer proxy configuration. Each lookup opens its own WinHTTP session, queries with
 * it and closes it before returning. A failed lookup is logged with its error code and a short
 * reason, and the method returns null rather than throwing.
 */
using System;
using SendTo.Code.Enums;

namespace SendTo
{
    public class Proxy
    {
        public Proxy()
        {
        }

        public static string GetProxyForUrlUsingPac(string destinationUrl, string pacUri)
        {
            IntPtr hSession = IntPtr.Zero;

            // The session uses the agent string "User" and the default proxy access type.
            hSession = Win32Api.WinHttpOpen("User", Win32Api.WINHTTP_ACCESS_TYPE_DEFAULT_PROXY, IntPtr.Zero, IntPtr.Zero, 0);

            Win32Api.WINHTTP_AUTOPROXY_OPTIONS autoProxyOptions = new Win32Api.WINHTTP_AUTOPROXY_OPTIONS();

            Win32Api.WINHTTP_PROXY_INFO proxyInfo = new Win32Api.WINHTTP_PROXY_INFO();

            // Lets WinHTTP send the user's credentials automatically if fetching the script is
            // challenged for authentication.
            autoProxyOptions.fAutoLoginIfChallenged = true;

            // An empty pacUri is still non-null, so it takes the config-URL branch rather than
            // auto-detection.
            if (pacUri != null)
            {
                autoProxyOptions.dwFlags = Win32Api.WINHTTP_AUTOPROXY_CONFIG_URL;
                autoProxyOptions.lpszAutoConfigUrl = pacUri;
            }
            else
            {
                autoProxyOptions.lpszAutoConfigUrl = null;
                autoProxyOptions.dwFlags = Win32Api.WINHTTP_AUTOPROXY_AUTO_DETECT;

                // Both discovery methods are requested, so the lookup tries DHCP and DNS A-record
                // detection.
                autoProxyOptions.dwAutoDetectFlags = Win32Api.WINHTTP_AUTO_DETECT_TYPE_DNS_A 
                    | Win32Api.WINHTTP_AUTO_DETECT_TYPE_DHCP;
            }

            bool response = Win32Api.WinHttpGetProxyForUrl(hSession, destinationUrl, ref autoProxyOptions, ref proxyInfo);

            // read before the handle is closed, which may set it anew
            int errorCode = Win32Api.GetLastError();

            Win32Api.WinHttpCloseHandle(hSession);

            if (response)
            {
                // Gives back the proxy string WinHTTP wrote for this destination.
                return proxyInfo.lpszProxy;
            }

            Util.ToLog("Proxy.GetProxyForUrlUsingPac( ) Failed Error [ " + errorCode + " ] Reason [ " + WinHttp_GetError(errorCode) + " ]", LogModule.Error); 

            return null;
        }

        /// <summary>
        /// Turns a WinHTTP error code into a short reason for the log. Any code not matched here
        /// gets the generic "Unknown" text.
        /// </summary>
        private static string WinHttp_GetError(int Error)
        {
            switch (Error)
            {
                case Win32Api.ERROR_WINHTTP_TIMEOUT:
                    return "Request timed out";
                            
                case Win32Api.ERROR_WINHTTP_INVALID_URL:
                    return "Invalid Proxy URL";

                case Win32Api.ERROR_WINHTTP_LOGIN_FAILURE:
                    return "Login failed";

                case Win32Api.ERROR_WINHTTP_AUTODETECTION_FAILED:
                    return "WPAD Detection failed";

                case 12166:
                    return "Error in proxy auto-config script";

                case 12167:
                    return "Unable to download proxy auto-config script";
            }

            return "Unknown - Check http://msdn.microsoft.com/en-us/library/aa383770(v=vs.85).aspx";
        }

        /// <summary>
        /// Returns the structure as the WinHTTP call filled it. Exceptions are logged together with
        /// the last Win32 error, then rethrown by a bare throw, which keeps the original stack
        /// trace.
        /// </summary>
        public static Win32Api.WINHTTP_CURRENT_USER_IE_PROXY_CONFIG GetInternetExplorerProxySettings()
        {
            try
            {
                Win32Api.WINHTTP_CURRENT_USER_IE_PROXY_CONFIG proxyConfig = new Win32Api.WINHTTP_CURRENT_USER_IE_PROXY_CONFIG();

                Win32Api.WinHttpGetIEProxyConfigForCurrentUser(ref proxyConfig);

                return proxyConfig;
            }
            catch
            {
                Util.ToLog("Proxy.GetInternetExplorerProxySettings( ) Failed: " + Win32Api.GetLastError(), LogModule.Error);
                throw;
            }
        }
    }
}
