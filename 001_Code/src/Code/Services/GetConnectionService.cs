using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Brainloop.Client.Tools.Helpers;
using BrainloopClientLibrary;
using System.Collections.Generic;
using SendTo.Code.Forms;
using SendTo.Code.Process;
using System.Threading;
using System.Security;

namespace SendTo.Code.Services
{
    /// <summary>
    /// Contains methods that instantiate a <see cref="ServiceConnection"/>.
    /// </summary>
    public static class GetConnectionService
    {
        /// <summary>
        /// Gets the user agent.
        /// </summary>
        private static readonly string userAgent = string.Concat("Evdavex Send To - ", getProductVersion());

        /// <summary>
        /// Contains a mapping between a username and it's SAML token. We use this so the user 
        /// does not have to re-enter his username and password for all subsequent API calls with 
        /// the same username.
        /// </summary>
        private static Dictionary<string, string> samlTokenCache = new Dictionary<string, string>();

        /// <summary>
        /// Gets the user agent that was passed with the API requests.
        /// </summary>
        /// <returns></returns>
        private static string getProductVersion()
        {
            // Read from the version resource of the executing assembly. ProductName "X" with
            // ProductVersion "1.2" gives "X [ 1.2 ]".
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            return versionInfo.ProductName + " [ " + versionInfo.ProductVersion + " ]";
        }

        /// <summary>
        /// Gets a <see cref="ServiceConnection"/> object that can be used for accessing 
        /// the RESTful APIs with the default authentication. These are either basic, windows 
        /// authentication or SAML token authentication.
        /// </summary>
        /// <param name="serverurl"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="certificatePinningOption"></param>
        /// <returns></returns>
        public static ServiceConnection GetConnection(string serverurl, string username, SecureString password, CertificatePinningOption certificatePinningOption)
        {
            Uri serverUri;
            Uri.TryCreate(serverurl, UriKind.RelativeOrAbsolute, out serverUri);
            // A null password is sent as an empty string.
            ServiceConnection serviceConnection = new ServiceUserNamePasswordConnection
            {
                Url = serverUri,
                UserAgent = userAgent,
                UserName = username,
                Password = password != null ? SecurityUtil.GetStringFromSecure(password) : string.Empty
            };
            serviceConnection.CertificatePinningOptions = certificatePinningOption;

            return serviceConnection;
        }

        /// <summary>
        /// Gets a <see cref="ServiceConnection"/> object that can be used for accessing 
        /// the RESTful APIs with the default authentication. These are either basic, windows 
        /// authentication or SAML token authentication.
        /// </summary>
        /// <param name="serverurl"></param>
        /// <param name="username"></param>
        /// <param name="certificatePinningOption"></param>
        /// <returns></returns>
        public static ServiceConnection GetConnection(string serverurl, string username, CertificatePinningOption certificatePinningOption)
        {
            Uri serverUri;
            Uri.TryCreate(serverurl, UriKind.RelativeOrAbsolute, out serverUri);
            var serviceTokenConnection = new ServiceTokenConnection();

            serviceTokenConnection.Url = serverUri;

            serviceTokenConnection.UserAgent = userAgent;

            serviceTokenConnection.UserName = username;

            serviceTokenConnection.CertificatePinningOptions = certificatePinningOption;

            // The token is resolved only when the connection asks for it, from the cache or
            // through the login form.
            serviceTokenConnection.OnResolveToken = () => getAssertionToken(serviceTokenConnection);

            return serviceTokenConnection;
        }

        /// <summary>
        /// Gets a SAML assertion token to use with the API request.
        /// <remarks>In case we have a token for this particular user in the <see cref="samlTokenCache"/> 
        /// we do not have to call the server or to show a login dialog but instead return 
        /// the token from the cache.</remarks>
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        private static string getAssertionToken(ServiceConnection connection)
        {
            string samlToken = null;
            string username = connection.UserName;

            lock (samlTokenCache)
            {
                // The cache is keyed by user name alone, so a token cached for one server is
                // returned for the same name on any server.
                if (samlTokenCache.ContainsKey(username))
                {
                    return samlTokenCache[username];
                }
            }

            // The lock is not held here, so other lookups are not blocked while the login form is
            // open. The form runs on its own STA thread, as WinForms requires, and the caller
            // blocks in Join until it closes.
            var runner = new Thread(() =>
            {
                using (var form = new LoginForm(connection))
                {
                    form.ShowDialog();
                    samlToken = form.Token;
                }
            });

            runner.SetApartmentState(ApartmentState.STA);

            runner.Start();

            runner.Join();

            lock (samlTokenCache)
            {
                // A null token is not cached, so the next call for this user shows the login form
                // again. The null is still returned.
                if (samlToken != null)
                {
                    samlTokenCache[username] = samlToken;
                }
            }

            return samlToken;
        }

        /// <summary>
        /// Gets the connection that uses a client certificate with it's requests.
        /// </summary>
        /// <param name="serverurl"></param>
        /// <param name="certificate"></param>
        /// <param name="certificatePinningOption"></param>
        /// <returns></returns>
        public static ServiceConnection GetConnection(string serverurl, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, CertificatePinningOption certificatePinningOption)
        {
            Uri serverUri;
            Uri.TryCreate(serverurl, UriKind.RelativeOrAbsolute, out serverUri);
            ServiceCertificateConnection serviceCertificateConnection = new ServiceCertificateConnection();
            serviceCertificateConnection.Url = serverUri;
            serviceCertificateConnection.UserAgent = userAgent;
            // Authenticates with the client certificate only; no user name or password is set.
            serviceCertificateConnection.Certificate = certificate;
            serviceCertificateConnection.CertificatePinningOptions = certificatePinningOption;

            return serviceCertificateConnection;
        }
    }
}
