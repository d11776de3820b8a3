/*
 * Declares the WinHTTP and kernel32 entry points and structures for finding the proxy of a URL.
 * They cover reading the current user's Internet Explorer proxy settings and automatic detection
 * or a configuration script URL on a session opened with WinHttpOpen. The structures are
 * sequential with Unicode strings so they marshal field by field to the native ones, so their
 * field order must not change. Each handle from WinHttpOpen must be released with
 * WinHttpCloseHandle.
 */
using System;
using System.Runtime.InteropServices;

namespace SendTo
{
    /// <summary>
    /// WinHTTP functions for the proxy look-up.
    /// </summary>
    public static class Win32Api
    {
        /// <summary>
        /// These values are passed unchanged to the native calls, so they must match those WinHTTP
        /// defines.
        /// </summary>
        public const int WINHTTP_ACCESS_TYPE_DEFAULT_PROXY = 0;
        public const int WINHTTP_AUTOPROXY_AUTO_DETECT = 1;
        public const int WINHTTP_AUTOPROXY_CONFIG_URL = 2;
        /// <summary>
        /// The detection flags can be combined, so 1 | 2 = 3 asks for both DHCP and DNS discovery.
        /// </summary>
        public const int WINHTTP_AUTO_DETECT_TYPE_DHCP = 1;
        public const int WINHTTP_AUTO_DETECT_TYPE_DNS_A = 2;
        /// <summary>
        /// These are codes reported as the last Win32 error after a failed call.
        /// </summary>
        public const int ERROR_WINHTTP_TIMEOUT = 12002;
        public const int ERROR_WINHTTP_INVALID_URL = 12005;
        public const int ERROR_WINHTTP_LOGIN_FAILURE = 12015;
        public const int ERROR_WINHTTP_AUTODETECTION_FAILED = 12180;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WINHTTP_AUTOPROXY_OPTIONS
        {
            public int dwFlags;
            public int dwAutoDetectFlags;
            public string lpszAutoConfigUrl;
            public IntPtr lpvReserved;
            public int dwReserved;
            /// <summary>
            /// A bool field marshals as a 4-byte Win32 BOOL, which matches the native field.
            /// </summary>
            public bool fAutoLoginIfChallenged;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WINHTTP_PROXY_INFO
        {
            public int dwAccessType;
            public string lpszProxy;
            public string lpszProxyBypass;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WINHTTP_CURRENT_USER_IE_PROXY_CONFIG
        {
            public bool fAutoDetect;
            public string lpszAutoConfigUrl;
            public string lpszProxy;
            public string lpszProxyBypass;
        }

        /// <summary>
        /// Returns IntPtr.Zero on failure. The proxy name and bypass are IntPtr so that IntPtr.Zero
        /// can be passed for none.
        /// </summary>
        [DllImport("winhttp.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern IntPtr WinHttpOpen(string pwszUserAgent, int dwAccessType, IntPtr pwszProxyName, IntPtr pwszProxyBypass, int dwFlags);

        /// <summary>
        /// Returns false on failure, and the reason is left as the last Win32 error.
        /// </summary>
        [DllImport("winhttp.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool WinHttpGetProxyForUrl(IntPtr hSession, string lpcwszUrl, ref WINHTTP_AUTOPROXY_OPTIONS pAutoProxyOptions, ref WINHTTP_PROXY_INFO pProxyInfo);

        [DllImport("winhttp.dll", SetLastError = true)]
        public static extern bool WinHttpCloseHandle(IntPtr hInternet);

        /// <summary>
        /// Fills the structure with the user's settings, and each unset string comes back as null.
        /// </summary>
        [DllImport("winhttp.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool WinHttpGetIEProxyConfigForCurrentUser(ref WINHTTP_CURRENT_USER_IE_PROXY_CONFIG pProxyConfig);

        [DllImport("kernel32.dll")]
        public static extern int GetLastError();
    }
}
