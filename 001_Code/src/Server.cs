/*
 * Represents one remote dataroom server. It keeps the login settings for one of four login
 * methods, turns them into an XML element for storage, logs in, and then runs dataroom, item,
 * send, download and upload calls through a single service client. Login picks a Login* method by
 * LoginMethod to build cClient, probes the server with a plain web request, writes proxy and
 * timeouts into the client library's default settings, then calls Connect and records the
 * session's user ID and versions. Most public operations first call CheckConnection(true), which
 * logs in on demand, and they log each call's duration. Transfers move content in 4 MB chunks with
 * per-chunk retries and raise the library's global timeouts, and uploads are throttled through the
 * shared GlobalStatics.PendingUploads table.
 */
#pragma warning disable SA1636
using System;
using System.ServiceModel.Security;

namespace SendTo
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using BrainloopClientLibrary;
    using BrainloopClientLibrary.BrainloopServices;
    using SendTo.Code;
    using SendTo.Code.Cache;
    using SendTo.Code.Enums;
    using SendTo.Code.Services;
    using Brainloop.Client.Tools.Helpers;
    using SendTo.Code.Exceptions;

    /// <summary>
    /// Server object.
    /// </summary>
    public class Server
    {
#pragma warning restore SA1636
        #region Private

        #region Variables

        /// <summary>
        /// Size of a single package for uploads and downloads (4 MB).
        /// </summary>
        private const int DownloadPackageSize = 4194304;

        /// <summary>
        /// Stored as passed to the constructor; the URL getter rewrites this field in place
        /// whenever it adds or changes the protocol prefix.
        /// </summary>
        private string m_sURL = String.Empty;
        /// <summary>
        /// Becomes true only in Login, after Connect reports ApiSuccess; failed logins, a forced
        /// new session and failed pre-login tests reset it to false.
        /// </summary>
        private bool m_bIsConnected;
        private string m_sUserLogin = String.Empty;
        private bool m_bRememberPassword;
        /// <summary>
        /// May be null. LoginUsernamePassword prompts for a password when this is null and
        /// RememberPassword is false, and Login sets it back to null after a failed login unless
        /// the password is remembered.
        /// </summary>
        private System.Security.SecureString m_sPassword;

        /// <summary>
        /// At login only the serial number of this certificate is used, to look the certificate up
        /// again; the XML property writes its subject, issuer and serial number.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509Certificate2 m_Certificate;

        private string m_sSamlUsername = string.Empty;

        /// <summary>
        /// Taken from the session info after a successful Connect and passed to the permission
        /// check and the user lookup.
        /// </summary>
        private int m_iUserID;
        private LoginMethods m_eLoginMethod;

        private int m_iParentID;
        /// <summary>
        /// Set once GetDatarooms has filled the caches without error, so later calls without bForce
        /// return at once without a service call.
        /// </summary>
        private bool m_bDatarooms;

        /// <summary>
        /// Both arrays start empty in the constructor and are replaced by a copy one element longer
        /// each time AddDataroom or AddHost accepts a new entry.
        /// </summary>
        private Dataroom[] m_aDatarooms;
        private Host[] m_aHosts;

        private int m_iDataroomID;
        private int m_iCreateNewVersionID;

        /// <summary>
        /// Filled from the session info only after a successful login, so it stays empty until the
        /// first one.
        /// </summary>
        private string m_strApiVersion = String.Empty;

        /// <summary>
        /// Null until one of the Login* methods assigns it. PreloginTest and every service call
        /// dereference it, so Login must have built it before any of them runs.
        /// </summary>
        private BrainloopClientLibrary.ServiceClient cClient;
        #endregion Variables

        #region Constructors

        /// <summary>
        /// Creates a server that logs in with the Windows account.
        /// </summary>
        public Server(string sURL, bool enableCertificatePinning)
            : this(sURL, LoginMethods.WindowsLogin, enableCertificatePinning)
        {
        }

        /// <summary>
        /// Creates a server that logs in with a certificate.
        /// </summary>
        public Server(string sURL, System.Security.Cryptography.X509Certificates.X509Certificate2 certificate, bool enableCertificatePinning)
            : this(sURL, LoginMethods.Certificate, enableCertificatePinning)
        {
            // The certificate is kept only for its serial number and its XML description;
            // LoginCertificate looks the actual certificate up by that serial number.
            this.Certificate = certificate;
        }

        /// <summary>
        /// Creates a server that logs in through SAML.
        /// </summary>
        public Server(string sURL, string samlUsername, bool enableCertificatePinning)
            : this(sURL, LoginMethods.SAML, enableCertificatePinning)
        {
            // The SAML user name is passed to the connection service by LoginSaml and written to
            // XML when not empty.
            this.SamlUsername = samlUsername;
        }

        /// <summary>
        /// Creates a server that logs in with user name and password; a given password is remembered.
        /// </summary>
        public Server(string sURL, string sUserLogin, System.Security.SecureString password, bool enableCertificatePinning)
            : this(sURL, LoginMethods.UsernamePassword, enableCertificatePinning)
        {
            this.UserLogin = sUserLogin;
            this.Password = password;
            // A remembered password exists exactly when one is passed here; with a null password
            // the first login shows the password dialog.
            this.RememberPassword = password != null;
        }

        /// <summary>
        /// Shared initialisation for the public constructors. The login method is fixed here and
        /// cannot change later, because its setter is private and only this constructor uses it.
        /// </summary>
        private Server(string sURL, LoginMethods loginMethod, bool enableCertificatePinning)
        {
            this.m_sURL = sURL;
            this.LoginMethod = loginMethod;
            this.EnableCertificatePinning = enableCertificatePinning;
            // Empty arrays rather than null let AddHost, AddDataroom and the GetDataroom lookups
            // copy and iterate without null checks.
            this.m_aHosts = new Host[0];
            this.m_aDatarooms = new Dataroom[0];
        }

        #endregion Constructors

        #region Properties

        #region URL
        /// <summary>
        /// Gets the URL associated with the server object.
        /// </summary>
        public string URL
        {
            get
            {
                if (!this.m_sURL.ToLower().StartsWith("https://"))
                {
                    this.m_sURL = "https://" + this.URLWithoutProtocol;
                }

                // The ForceSSLOff setting is applied after the https step, so it always wins. If
                // the setting is later switched off, the next read turns the stored http URL back
                // into https.
                if (Program._settings.ForceSSLOff)
                {
                    this.m_sURL = "http://" + this.URLWithoutProtocol;
                }

                return this.m_sURL;
            }
        }
        #endregion URL

        /// <summary>
        /// Gets the URL of the server object without the protocol (http or https) attached.
        /// </summary>
        public string URLWithoutProtocol
        {
            get { return this.m_sURL.ToLower().Replace("http://", string.Empty).Replace("https://", string.Empty); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the certificate pinning should be used for the connection.
        /// </summary>
        public bool EnableCertificatePinning
        {
            get
            {
                return false;
            }

            set
            {
            }
        }

        /// <summary>
        /// Every Login* method passes this value to the connection service when it builds the
        /// client.
        /// </summary>
        public CertificatePinningOption CertificatePinningOption
        {
            get
            {
                return CertificatePinningOption.DontUse;
            }
        }

        #region Connected
        /// <summary>
        /// Only this class changes the flag. CheckConnection reads it to decide whether a login is
        /// needed.
        /// </summary>
        public bool IsConnected
        {
            get { return m_bIsConnected; }
            private set { m_bIsConnected = value; }
        }
        #endregion Connected

        #region UserLogin
        public string UserLogin
        {
            get { return this.m_sUserLogin; }
            set { this.m_sUserLogin = value; }
        }
        #endregion UserLogin
        #region RememberPassword
        /// <summary>
        /// Decides whether the XML property writes an encrypted Password element, and whether Login
        /// keeps or clears the password after a failed login.
        /// </summary>
        public bool RememberPassword
        {
            get { return this.m_bRememberPassword; }
            set { this.m_bRememberPassword = value; }
        }
        #endregion RememberPassword
        #region Password
        public System.Security.SecureString Password
        {
            get { return this.m_sPassword; }
            set { this.m_sPassword = value; }
        }
        #endregion Password

        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate
        {
            get { return this.m_Certificate; }
            private set { this.m_Certificate = value; }
        }

        #region SamlUsername
        public string SamlUsername
        {
            get
            {
                return this.m_sSamlUsername;
            }

            private set
            {
                this.m_sSamlUsername = value;
            }
        }

        #endregion

        #region XML

        /// <summary>
        /// Gets the servers in an XML format.
        /// </summary>
        public System.Xml.XmlDocument XML
        {
            // Builds a new document with one "server" root element. It adds a url element, then
            // the elements of the current login method, and finally the certificate pinning flag.
            // Empty user names, a missing certificate or an empty serial number simply leave their
            // elements out, so the element set differs by method.
            get
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

                System.Xml.XmlElement xmlServerElement = (System.Xml.XmlElement)doc.CreateElement("server");
                System.Xml.XmlNode nParent = doc.AppendChild(xmlServerElement);

                // URL
                System.Xml.XmlElement xmlURLElement = doc.CreateElement("url");
                // Only the host and path are stored; the protocol is decided again by the URL
                // getter.
                xmlURLElement.InnerText = this.URLWithoutProtocol;
                nParent.AppendChild(xmlURLElement);

                var loginMethod = this.LoginMethod;

                switch (loginMethod)
                {
                    case LoginMethods.UsernamePassword:
                        // Without a user name nothing more is written for this method, not even a
                        // remembered password.
                        if (string.IsNullOrEmpty(this.UserLogin))
                        {
                            break;
                        }

                        // UserName
                        System.Xml.XmlElement xmlUserNameElement = doc.CreateElement("Username");
                        xmlUserNameElement.InnerText = this.UserLogin;
                        nParent.AppendChild(xmlUserNameElement);

                        // Password
                        if (this.RememberPassword)
                        {
                            // The SecureString is encrypted through StringUtil before it goes into
                            // the document, so the stored text is not the plain password.
                            System.Xml.XmlElement xmlPasswordElement = (System.Xml.XmlElement)doc.CreateElement("Password");
                            xmlPasswordElement.InnerText = StringUtil.EncryptStringUtf8(this.Password);
                            nParent.AppendChild(xmlPasswordElement);
                        }

                        break;

                    case LoginMethods.WindowsLogin:

                        // This element has no content; its presence alone marks the Windows login
                        // method.
                        var windowsLoginElement = doc.CreateElement("WindowsLogin");

                        nParent.AppendChild(windowsLoginElement);

                        break;

                    case LoginMethods.Certificate:
                        if (this.Certificate == null)
                        {
                            break;
                        }

                        System.Xml.XmlElement xmlCertificateSubjectElement = doc.CreateElement("CertificateSubject");
                        xmlCertificateSubjectElement.InnerText = this.Certificate.Subject;
                        nParent.AppendChild(xmlCertificateSubjectElement);

                        System.Xml.XmlElement xmlCertificateIssuerElement = (System.Xml.XmlElement)doc.CreateElement("CertificateIssuer");
                        xmlCertificateIssuerElement.InnerText = this.Certificate.Issuer;

                        nParent.AppendChild(xmlCertificateIssuerElement);

                        // The serial number is the value LoginCertificate later uses to find the
                        // certificate, so it is written only when it is not empty.
                        string certificateSerialNumber = this.Certificate.GetSerialNumberString();

                        if (!string.IsNullOrEmpty(certificateSerialNumber))
                        {
                            System.Xml.XmlElement xmlCertificateSerialnumberElement = (System.Xml.XmlElement)doc.CreateElement("CertificateSerialnumber");
                            xmlCertificateSerialnumberElement.InnerText = certificateSerialNumber;
                            nParent.AppendChild(xmlCertificateSerialnumberElement);
                        }

                        break;
                    case LoginMethods.SAML:
                        if (string.IsNullOrEmpty(this.SamlUsername))
                        {
                            break;
                        }

                        System.Xml.XmlElement xmlSamlUsernameElement = (System.Xml.XmlElement)doc.CreateElement("SamlUsername");
                        xmlSamlUsernameElement.InnerText = this.SamlUsername;
                        nParent.AppendChild(xmlSamlUsernameElement);
                        break;
                    default:
                        break;
                }

                // Written for every login method. XmlConvert gives the lower-case "true" or
                // "false".
                System.Xml.XmlElement xmlCertificatePinning = doc.CreateElement("EnableCertificatePinning");
                xmlCertificatePinning.InnerText = System.Xml.XmlConvert.ToString(this.EnableCertificatePinning);
                nParent.AppendChild(xmlCertificatePinning);

                return doc;
            }
        }

        #endregion
        #region UserID
        public int UserID
        {
            get { return this.m_iUserID; }
            private set { this.m_iUserID = value; }
        }
        #endregion
        #region LoginMethod
        public LoginMethods LoginMethod
        {
            get { return this.m_eLoginMethod; }
            private set { this.m_eLoginMethod = value; }
        }
        #endregion

        #region GetBrainloopSendableItemTypes
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "We need to wrap the enum in an instance property.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "We need to wrap this in an instance property.")]
        private ItemType[] GetBrainloopSendableItemTypes(bool foldersOnly)
        {
            if (foldersOnly)
            {
                return new ItemType[] { ItemType.Folder };
            }
            else
            {
                return new ItemType[] { ItemType.Folder, ItemType.Document };
            }
        }
        #endregion

        #region ParentID

        public int ParentID
        {
            get { return this.m_iParentID; }
            set { this.m_iParentID = value; }
        }
        #endregion ParentID

        #region GetDatarooms
        public Dataroom[] Datarooms
        {
            get { return this.m_aDatarooms; }
            private set { this.m_aDatarooms = value; }
        }
        #endregion

        #region Hosts
        public Host[] Hosts
        {
            get { return this.m_aHosts; }
            private set { this.m_aHosts = value; }
        }
        #endregion Hosts

        #region DataroomID
        public int DataroomID
        {
            get { return this.m_iDataroomID; }
            set { this.m_iDataroomID = value; }
        }
        #endregion DataroomID

        #region CreateNewVersionID
        public int CreateNewVersionID
        {
            get { return this.m_iCreateNewVersionID; }
            set { this.m_iCreateNewVersionID = value; }
        }
        #endregion CreateNewVersionID

        #region APIVersion
        public string APIVersion
        {
            get { return this.m_strApiVersion; }
            private set { this.m_strApiVersion = value; }
        }
        #endregion

        #region BDRSVersion
        /// <summary>
        /// Set from the session info only after a successful login; it stays empty until then.
        /// </summary>
        private string m_strBDRSVersion = String.Empty;
        public string BDRSVersion
        {
            get
            {
                return this.m_strBDRSVersion;
            }
        }
        #endregion BDRSVersion

        #region BDRSVersionMajor
        /// <summary>
        /// Parses the version string on every read. The Version constructor throws on an empty or
        /// malformed string, so this and the Minor and Revision properties only work after a
        /// successful login has stored a parseable version.
        /// </summary>
        public int BDRSVersionMajor
        {
            get
            {
                Version versionBRS = new Version(this.m_strBDRSVersion);
                return versionBRS.Major;
            }
        }
        #endregion BDRSVersionMajor

        #region BDRSVersionMinor
        public int BDRSVersionMinor
        {
            get
            {
                Version versionBRS = new Version(this.m_strBDRSVersion);
                return versionBRS.Minor;
            }
        }
        #endregion BDRSVersionMinor

        #region BDRSVersionRevision
        public int BDRSVersionRevision
        {
            get
            {
                Version versionBRS = new Version(this.m_strBDRSVersion);
                return versionBRS.Revision;
            }
        }
        #endregion BDRSVersionRevision

        #endregion

        #region Login

        /// <summary>
        /// Login to the server.
        /// </summary>
        /// <returns>the login failure reason</returns>
        public SendTo.Code.Enums.LoginFailureReasons Login()
        {
            // Keeps an existing connection; see Login(bool).
            return this.Login(false);
        }

        /// <summary>
        /// Login to the server.
        /// </summary>
        /// <param name="forceNewSession">whether to force a new session or not</param>
        /// <returns>the login failure reason</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Brainloop.StyleCopRules.BrainloopRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        public SendTo.Code.Enums.LoginFailureReasons Login(bool forceNewSession)
        {
            // Runs in a fixed order: build the client for the login method, set the proxy, test
            // that the server is reachable, apply timeouts, connect, then map the connection
            // result or exception to a failure reason. None means success, and any other value
            // leaves IsConnected false.
            System.Net.WebProxy proxy = null;
            DateTime dtActionTimer = DateTime.Now;

            SendTo.Code.Enums.LoginFailureReasons eFailureReason = SendTo.Code.Enums.LoginFailureReasons.None;

            // Forcing a new session drops the connected state, so a new client is built and
            // connected even if one already works.
            if (forceNewSession)
            {
                this.IsConnected = false;
            }

            // An existing connection is reused with no network traffic at all.
            if (this.IsConnected)
            {
                return SendTo.Code.Enums.LoginFailureReasons.None;
            }

            this.IsConnected = false;

            #region Choose Login Method
            // Each Login* method only builds cClient, and may show dialogs. Any exception it
            // throws is turned into the failure reason for its method before anything is sent to
            // the server.
            switch (this.LoginMethod)
            {
                case SendTo.Code.Enums.LoginMethods.UsernamePassword:
                    try
                    {
                        this.LoginUsernamePassword();
                    }
                    catch (Exception)
                    {
                        return SendTo.Code.Enums.LoginFailureReasons.PasswordLoginFailed;
                    }

                    break;
                case SendTo.Code.Enums.LoginMethods.Certificate:
                    try
                    {
                        this.LoginCertificate();
                    }
                    catch (Exception)
                    {
                        return SendTo.Code.Enums.LoginFailureReasons.CertificateLoginFailed;
                    }

                    break;
                case SendTo.Code.Enums.LoginMethods.SAML:
                    try
                    {
                        this.LoginSaml();
                    }
                    catch (Exception)
                    {
                        return SendTo.Code.Enums.LoginFailureReasons.SamlLoginFailed;
                    }

                    break;
                case SendTo.Code.Enums.LoginMethods.WindowsLogin:
                    this.LoginWindows();
                    return SendTo.Code.Enums.LoginFailureReasons.WindowsLoginFailed;
            }
            #endregion Choose Login Method

            // The library's proxy setting is overwritten only when the settings supply a proxy, so
            // a null result leaves any earlier value in place.
            proxy = SendTo.Code.Services.ProxyFromSettingsService.GetProxy(Program._settings);

            if (proxy != null)
            {
                BrainloopClientLibrary.Properties.Settings.Default.Proxy = proxy;
            }

            // The timer is reset here so that the logged duration covers only the reachability
            // test.
            dtActionTimer = DateTime.Now;

            // Test whether the server is reachable at all
            eFailureReason = this.PreloginTest(proxy);

            Util.ToLog("Server.TestConnection(); Duration [" + Util.GetTimeSpanAsString(DateTime.Now - dtActionTimer, true) + "] ", LogModule.XFER);

            // A failed reachability test ends the login before the timeouts are applied and before
            // Connect is called.
            if (eFailureReason != SendTo.Code.Enums.LoginFailureReasons.None)
            {
                return eFailureReason;
            }

            int iAPITimeout = Program._settings.APITimeout;

            // Timeouts below one second are raised to one second. For example, an APITimeout of 0
            // or -5 gives 1 s, while 30 stays 30 s; the value is used for both send and receive.
            if (iAPITimeout < 1)
            {
                iAPITimeout = 1;
            }

            BrainloopClientLibrary.Properties.Settings.Default.ReceiveTimeout = new TimeSpan(0, 0, iAPITimeout);
            BrainloopClientLibrary.Properties.Settings.Default.SendTimeout = new TimeSpan(0, 0, iAPITimeout);

            SendTo.Util.ToLog("Server.Login(); API Timeout [" + iAPITimeout.ToString() + "s]", LogModule.Debug);

            // Allows the largest message size an int can express, so large item lists and content
            // are not rejected by size.
            BrainloopClientLibrary.Properties.Settings.Default.MaxReceivedMessageSizeB = Int32.MaxValue;
            // The handler must be attached before Connect, so that access-denied faults needing an
            // SMS or e-mail PIN are resolved through OnDataroomAuthentication and InputPIN during
            // any later call.
            this.cClient.ErrorHandler.ResolveDataroomAuthentication = this.OnDataroomAuthentication;

            try
            {
                dtActionTimer = System.DateTime.Now;
                var res = this.cClient.Connect();

                // Builds a readable list of the flags set in the connection result, joined with ",
                // ", for the log lines below.
                string connectionResultMessage = string.Join(", ", Enum.GetValues(typeof(ServiceConnectionResult))
                    .Cast<ServiceConnectionResult>()
                    .Where(t => res.HasFlag(t))
                    .Select(t => t.ToString()));

                Util.ToLog("Server.Connect(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "] ", LogModule.XFER);

                // Connection Successful
                if (res.HasFlag(ServiceConnectionResult.ApiSuccess))
                {
                    Util.ToLog("Server.Login( )  Succeeded. Connection result [ " + connectionResultMessage + " ]", LogModule.Debug);
                    this.IsConnected = true;
                    // The user ID is needed later by CheckPermissions and GetUserSignature.
                    this.UserID = this.cClient.SessionInfo.UserID;
                    eFailureReason = SendTo.Code.Enums.LoginFailureReasons.None;

                    // When the server reports that certificate pinning is enforced, the matching
                    // entry in Program._servers, found by URLWithoutProtocol, is marked for
                    // pinning. The server list is saved only when that entry's flag was not
                    // already set.
                    if (res.HasFlag(ServiceConnectionResult.ApiSuccessWithCertificatePinningEnforced))
                    {
                        if (!this.EnableCertificatePinning)
                        {
                            this.EnableCertificatePinning = true;
                        }

                        var serverSetting = Program._servers.FirstOrDefault(server => server.URLWithoutProtocol == this.URLWithoutProtocol);

                        if (serverSetting != null && !serverSetting.EnableCertificatePinning)
                        {
                            serverSetting.EnableCertificatePinning = true;
                            Program._settings.UpdateServerXML();
                        }
                    }
                }
                else
                {
                    this.IsConnected = false;

                    // Session and transport failures are treated as credential failures of the
                    // current method, while any other failure becomes APICallFailed. For example,
                    // a password login with ApiFailureSessionInvalid gives PasswordLoginFailed.
                    // Every method other than password and SAML, Windows login included, maps to
                    // CertificateLoginFailed here.
                    eFailureReason = (res.HasFlag(ServiceConnectionResult.ApiFailureCreateServiceSessionFailed) ||
                                      res.HasFlag(ServiceConnectionResult.ApiFailureNoServiceSession) ||
                                      res.HasFlag(ServiceConnectionResult.ApiFailureSessionInvalid) ||
                                      res.HasFlag(ServiceConnectionResult.ApiFailureTransportFailed))
                                     ? (this.LoginMethod == LoginMethods.UsernamePassword ? LoginFailureReasons.PasswordLoginFailed
                                        : this.LoginMethod == LoginMethods.SAML ? LoginFailureReasons.SamlLoginFailed
                                        : LoginFailureReasons.CertificateLoginFailed)
                                     : LoginFailureReasons.APICallFailed;

                    Util.ToLog(string.Concat("Server.Login( )  Failed Cause [ ", eFailureReason, " ] Connection result [ ", connectionResultMessage, " ]"), LogModule.Error);
                }
            }
            catch (System.ServiceModel.Security.MessageSecurityException msex)
            {
                // Logs the inner exception's message when there is one, then maps the security
                // failure to the failure reason of the current login method.
                Util.ToLog("Server.Login( ) Login failed: " + (msex.InnerException ?? msex).Message, LogModule.Error);
                IsConnected = false;

                switch (this.LoginMethod)
                {
                    case LoginMethods.UsernamePassword:
                        eFailureReason = LoginFailureReasons.PasswordLoginFailed;
                        break;
                    case LoginMethods.SAML:
                        eFailureReason = LoginFailureReasons.SamlLoginFailed;
                        break;
                    case LoginMethods.Certificate:
                        eFailureReason = LoginFailureReasons.CertificateLoginFailed;
                        break;
                    case LoginMethods.WindowsLogin:
                        eFailureReason = LoginFailureReasons.WindowsLoginFailed;
                        break;
                }
            }
            catch (EndpointNotFoundException ex)
            {
                // The endpoint could not be found even though the reachability test passed; this
                // is reported as NotReachable.
                Util.ToLog("Server.Login( ) Unable to find server: " + ex, LogModule.Error);
                IsConnected = false;
                eFailureReason = LoginFailureReasons.NotReachable;
            }
            catch (FaultException<BrainloopClientLibrary.BrainloopServices.BrainloopFault> fex)
            {
                // Any service fault during Connect is reported as a general API failure; its code
                // and description are only logged.
                Util.ToLog(string.Concat("Server.Login( )  Failed CODE [ ", fex.Code, " ] Description [ ", fex.Detail.Description, " ]"), LogModule.Error);
                this.IsConnected = false;
                eFailureReason = LoginFailureReasons.APICallFailed;
            }
            catch (Exception ex)
            {
                Util.ToLog("Server.Login( ) Failed: " + ex, LogModule.Error);
                this.IsConnected = false;
                eFailureReason = LoginFailureReasons.APICallFailed;
            }

            // Persist the API Version any time we are able to make a sucessful login
            if (this.IsConnected)
            {
                // The versions are refreshed only on success, so after a failed login the
                // BDRSVersion properties still return the values from the last good session, or
                // empty.
                this.APIVersion = this.cClient.SessionInfo.APIVersion;
                this.m_strBDRSVersion = this.cClient.SessionInfo.BDRSVersion;
            }
            else if (!this.RememberPassword)
            {
                // Bugfix SRLB-48400: a password entered during the logon process needs to be reset if the login fails
                this.Password = null;
            }

            return eFailureReason;
        }

        /// <summary>
        /// Uses the current session key, so it only works after a login has built cClient and
        /// opened a session.
        /// </summary>
        internal void RequestSMSToken()
        {
            this.cClient.SessionService.SMSRequest(this.cClient.SessionInfo.Key, 0);
        }

        /// <summary>
        /// Returns a PIN-based authentication, whose PIN comes from InputPIN, for the two fault
        /// codes that need an SMS or certificate step. It returns null for every other fault code.
        /// </summary>
        public DataroomAuthentication OnDataroomAuthentication(BrainloopFaultCode faultCode)
        {
            switch (faultCode)
            {
                case BrainloopFaultCode.AccessDenied_SMSRequired:
                    return new DataroomPINAuthentication() { OnResolvePIN = this.InputPIN };
                case BrainloopFaultCode.AccessDenied_CertificateOrSMSRequired:
                    return new DataroomPINAuthentication() { OnResolvePIN = this.InputPIN };
            }

            return null;
        }

        /// <summary>
        /// Shows the PIN dialog for the given receiver and returns the text typed in, or null when
        /// the dialog is cancelled.
        /// </summary>
        public string InputPIN(string receiver, int dataroomId)
        {
            string userMessage = receiver;

            bool emailOTP = false;

            // The receiver counts as an e-mail address only when "@" appears at index 2 or later.
            // "ab@c" is labelled e-mail, while "a@b" and any receiver without "@" are labelled
            // SMS.
            if (receiver.IndexOf("@") > 1)
            {
                emailOTP = true;

                userMessage = "Email: " + userMessage;
            }
            else
            {
                userMessage = "SMS: " + userMessage;
            }

            using (SMSLoginDialog oDlg = new SMSLoginDialog(this))
            {
                // The receiver is appended to the dialog's existing label text rather than
                // replacing it.
                oDlg.LabMessages.Text = oDlg.LabMessages.Text + userMessage;

                if (oDlg.ShowDialog() != DialogResult.Cancel)
                {
                    return oDlg.TxtSMSPIN.Text;
                }
            }

            return null;
        }

        #endregion Login

        #region Private

        #region Functions

        #region preloginTest
        /// <summary>
        /// Checks that the server answers at all by fetching "empty.htm" under the client's
        /// connection URL through the given proxy. It reads and discards the body. Web errors are
        /// mapped to specific failure reasons; other exception types are not caught here.
        /// </summary>
        private SendTo.Code.Enums.LoginFailureReasons PreloginTest(System.Net.WebProxy proxy)
        {
            string testURL = "";
            testURL = cClient.Connection.Url + "empty.htm";

            try
            {
                System.Net.WebRequest req = System.Net.WebRequest.Create(testURL);
                // WSDLTimeout is given in seconds; for example, 20 becomes 20000 ms for the
                // request.
                req.Timeout = Program._settings.WSDLTimeout * 1000;
                req.Proxy = proxy;

                System.Net.WebResponse resp = req.GetResponse();

                using (System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream()))
                {
                    sr.ReadToEnd();
                    sr.Close();
                }

                resp.Close();
            }
            catch (System.Net.WebException wex)
            {
                Util.ToLog("Server.Login( ) Pre-Login WebRequest Failed: " + wex + "\nSTATUS: " + wex.Status.ToString(), LogModule.Error);
                this.IsConnected = false;

                // Timeouts, DNS failures and proxy failures each get their own reason. Every other
                // status ends as NotReachable below.
                switch (wex.Status)
                {
                    case System.Net.WebExceptionStatus.Timeout:
                        return SendTo.Code.Enums.LoginFailureReasons.WSDLTimeout;
                    case System.Net.WebExceptionStatus.NameResolutionFailure:
                        return SendTo.Code.Enums.LoginFailureReasons.URLIncorrect;
                    //getting webexception ProtocolError for Proxy Authentication Required 407
                    case System.Net.WebExceptionStatus.ProtocolError:
                        // ProtocolError covers every HTTP error status. Only a message containing
                        // 407 is recognised as a proxy error; any other status falls through to
                        // NotReachable.
                        if (wex.Message.Contains("407"))
                        {
                            return SendTo.Code.Enums.LoginFailureReasons.ProxyError;
                        }

                        break;
                    case System.Net.WebExceptionStatus.ProxyNameResolutionFailure:
                    case System.Net.WebExceptionStatus.RequestProhibitedByProxy:
                        return SendTo.Code.Enums.LoginFailureReasons.ProxyError;
                }

                return SendTo.Code.Enums.LoginFailureReasons.NotReachable;
            }
            catch (UriFormatException uriEx)
            {
                Util.ToLog("Server.Login( ) Pre-Login WebRequest Failed: " + uriEx, LogModule.Error);
                this.IsConnected = false;
                return SendTo.Code.Enums.LoginFailureReasons.URLIncorrect;
            }

            return SendTo.Code.Enums.LoginFailureReasons.None;
        }
        #endregion preloginTest

        #region Login Methods
        /// <summary>
        /// Only builds the service client from the URL, the SAML user name and the pinning option;
        /// the connection itself is opened later in Login.
        /// </summary>
        private void LoginSaml()
        {
            cClient = new BrainloopClientLibrary.ServiceClient(SendTo.Code.Services.GetConnectionService.GetConnection(URL, SamlUsername, CertificatePinningOption));
        }

        private void LoginWindows()
        {
        }

        /// <summary>
        /// Collects what is missing for a password login, then builds the client. Throwing here
        /// makes Login return PasswordLoginFailed.
        /// </summary>
        private void LoginUsernamePassword()
        {
            if (string.IsNullOrEmpty(this.UserLogin))
            {
                // Settings are read freshly from storage, and the saved server is matched by its
                // URL without protocol.
                Server oFoundServer = new Settings().GetServers().FirstOrDefault(a => this.URLWithoutProtocol.Equals(a.URLWithoutProtocol));

                if (oFoundServer != null)
                {
                    // The server dialog is shown so the user can enter a login. Cancelling ends
                    // the login with an exception, and accepting reloads the saved server to pick
                    // up what was entered.
                    if (!ControlActions.ModifyServer(oFoundServer))
                    {
                        throw new Exception("The ServerDialog was canceled!");
                    }
                    else
                    {
                        // get the login data from the modified server
                        oFoundServer = new Settings().GetServers().FirstOrDefault(a => this.URLWithoutProtocol.Equals(a.URLWithoutProtocol));

                        if (oFoundServer != null)
                        {
                            this.UserLogin = oFoundServer.UserLogin;
                        }
                    }

                    // The password and the remember flag are taken from the saved server, whether
                    // or not the dialog changed them.
                    if (oFoundServer != null)
                    {
                        this.Password = oFoundServer.Password;
                        this.RememberPassword = oFoundServer.RememberPassword;
                    }
                }
            }

            // The user is asked only when no password is remembered and none is held in memory;
            // cancelling the dialog ends the login with an exception.
            if (!this.RememberPassword && this.Password == null)
            {
                using (PasswordDialog oDlg = new PasswordDialog())
                {
                    if (oDlg.ShowDialog() == DialogResult.Cancel)
                    {
                        throw new Exception("Password Login Failed!");
                    }
                    else
                    {
                        // The typed password is kept only as a SecureString.
                        this.Password = SecurityUtil.GetSecureString(oDlg._txtPassword.Text);
                        if (oDlg._cbRememberPassword.Checked)
                        {
                            this.RememberPassword = true;

                            // When the user chooses to remember the password, the server list is
                            // updated and saved right away, before the connection attempt.
                            Program._settings.UpdateServerXML();
                            Program._settings.Save();
                        }
                    }
                }
            }

            BrainloopClientLibrary.ServiceConnection sc = SendTo.Code.Services.GetConnectionService.GetConnection(this.URL, this.UserLogin, this.Password, this.CertificatePinningOption);
            cClient = new BrainloopClientLibrary.ServiceClient(sc);
        }

        /// <summary>
        /// Looks up the certificate by the serial number of the configured one; with no configured
        /// certificate the lookup gets an empty serial number. When no certificate is found, an
        /// exception makes Login return CertificateLoginFailed.
        /// </summary>
        private void LoginCertificate()
        {
            System.Security.Cryptography.X509Certificates.X509Certificate2 cert = null;

            string serialNumber = string.Empty;

            if (this.Certificate != null)
            {
                serialNumber = this.Certificate.GetSerialNumberString();
            }

            cert = Brainloop.Client.Tools.Helpers.CertificateUtil.FindCertificateBySerialNumber(serialNumber, false);

            if (cert == null)
            {
                throw new Exception("No Certificate Found!");
            }

            BrainloopClientLibrary.ServiceConnection sc = SendTo.Code.Services.GetConnectionService.GetConnection(this.URL, cert, this.CertificatePinningOption);
            cClient = new BrainloopClientLibrary.ServiceClient(sc);
        }
        #endregion Login Methods

        #region Connect
        /// <summary>
        /// Verifies the connection and optionally connects to the server.
        /// </summary>
        /// <param name="bPerformLogin">whether to perform the login if the connection failed.</param>
        /// <returns>True if the connection is successfully established, false otherwise.</returns>
        public bool CheckConnection(bool bPerformLogin)
        {
            if (this.IsConnected == true)
            {
                return true;
            }

            // Perform login if requested.
            if (bPerformLogin == true)
            {
                if (this.Login() != SendTo.Code.Enums.LoginFailureReasons.None)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion Connect

        #region Logout
        public bool Logout(bool bThrowOnFailedConnection)
        {
            return false;
        }
        #endregion Logout

        #region Datarooms
        /// <summary>
        /// Gets the datarooms of the server.
        /// </summary>
        /// <param name="bForce">Whether to reget the datarooms.</param>
        /// <returns>True if the datarooms are prepared, false if something went wrong.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "We want to forward all non-API incidents to the top level try catch.")]
        public bool GetDatarooms(bool bForce)
        {
            if (this.m_bDatarooms == true)
            {
                if (!bForce)
                {
                    return true;
                }
            }

            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                // Asks for all fields, no filter, starting at 0 with a count of Int32.MaxValue, so
                // every dataroom comes back in one response.
                var datarooms = cClient.DataroomService.GetDatarooms(DataroomFields.All, new string[0], 0, Int32.MaxValue);

                Util.ToLog("Server.GetDatarooms(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "] ", LogModule.XFER);

                foreach (var dataroom in datarooms.DataSource)
                {
                    // Each dataroom also contributes its host, built from the dataroom's DRCID and
                    // DRCName. AddHost drops repeated hosts, so datarooms sharing a host yield
                    // only one entry.
                    this.AddDataroom(new Dataroom(dataroom));
                    this.AddHost(new Host(dataroom.DRCID, dataroom.DRCName));
                }

                // The cache counts as loaded only after every entry was added. A failure leaves
                // the flag false, so the next call fetches again.
                this.m_bDatarooms = true;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (FaultException<BrainloopFault> fex)
            {
                SendTo.Util.ToLog("GetDatarooms() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                SendTo.Util.ToLog("GetDatarooms() #ERROR# " + ex, LogModule.Error);
                return false;
            }

            return true;
        }
        #endregion Datarooms

        #region AddHost

        /// <summary>
        /// Adds a host to the server if it does not exist.
        /// </summary>
        /// <param name="oHost">the host to add</param>
        public void AddHost(Host oHost)
        {
            // Ignores null and hosts with an ID below 1, and skips hosts already present according
            // to the host type's Equals. Otherwise it replaces Hosts with a new array one element
            // longer.
            if (oHost == null)
            {
                return;
            }

            if (oHost.ID < 1)
            {
                return;
            }

            ArrayList arrayList = new ArrayList(this.Hosts);

            if (arrayList.Contains(oHost))
            {
                return;
            }

            arrayList.Add(oHost);

            this.Hosts = new Host[arrayList.Count];
            arrayList.CopyTo(this.Hosts);
        }

        #endregion AddHost

        #region Sort Hosts
        /// <summary>
        /// Sorts the hosts
        /// </summary>
        public void SortHosts()
        {
            // Sorts the array in place with Host.HostComparer; nothing happens when the array is
            // null or empty.
            if (this.Hosts == null)
            {
                return;
            }

            if (this.Hosts.Length == 0)
            {
                return;
            }

            System.Array.Sort(this.Hosts, 0, this.Hosts.Length, new Host.HostComparer());
        }
        #endregion Sort Hosts

        #region Adding Datarooms
        /// <summary>
        /// Adds a dataroom to the server if it does not exist.
        /// </summary>
        /// <param name="oDR">the dataroom to add</param>
        public void AddDataroom(Dataroom oDR)
        {
            // Same copy-and-extend approach as AddHost, without the ID check; an equal dataroom
            // already present is not added twice.
            if (oDR == null)
            {
                return;
            }

            ArrayList arrayList = new ArrayList(this.Datarooms);

            if (arrayList.Contains(oDR))
            {
                return;
            }

            arrayList.Add(oDR);

            this.Datarooms = new Dataroom[arrayList.Count];
            arrayList.CopyTo(this.Datarooms);
        }
        #endregion Adding Datarooms

        #region Object Query Methods
        /// <summary>
        /// Returns one level of items below a server item, filtered by type and ordered by the
        /// service's folder listing order, descending. The result is an empty array when there are
        /// no children.
        /// </summary>
        public DMO[] GetChildren(DMO oDMO, bool bFoldersOnly)
        {
            // Only server items carry IDs the service understands, so local items are rejected
            // first.
            if (oDMO.IsLocal)
            {
                throw new Exception("Invalid DMO.  Must be a SERVER DMO!");
            }

            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            List<DMO> dmoChildren = new List<DMO>();

            try
            {
                ItemType[] aItemTypes = this.GetBrainloopSendableItemTypes(bFoldersOnly);

                DateTime dtActionTimer = DateTime.Now;

                var collectionItems = this.cClient.DataroomService.GetItems(oDMO.ID, aItemTypes, ItemFields.All, 0, Int32.MaxValue, ItemOrder.FolderListing, SortDirection.Descending);

                Util.ToLog("Server.GetItems(); API Call Duration [" + Util.GetTimeSpanAsString(DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                foreach (var item in collectionItems.DataSource)
                {
                    dmoChildren.Add(new DMO(item));
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("GetItems() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                // Every error here is logged and rethrown; only a thread abort is left to the
                // runtime.
                Util.ToLog("GetItems(): " + ex, LogModule.Error);
                throw;
            }

            return dmoChildren.ToArray();
        }

        /// <summary>
        /// Constructs the complete subtree of elements under the oDMO either folders only or including documents.
        /// </summary>
        /// <param name="oDMO">the root object the subtree is added to</param>
        /// <param name="bFoldersOnly">Return folders only?</param>
        public void GetSubTree(DMO oDMO, bool bFoldersOnly)
        {
            // Fills oDMO in place with its complete subtree, asking the service for unlimited
            // depth and count in one request.
            if (oDMO.IsLocal)
            {
                throw new Exception("Invalid DMO.  Must be a SERVER DMO!");
            }

            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            try
            {
                ItemType[] aItemTypes = this.GetBrainloopSendableItemTypes(bFoldersOnly);
                DateTime dtActionTimer = System.DateTime.Now;

                var bdrsTreeitemCollection = this.cClient.DataroomService.GetSubtree(oDMO.ID, Int32.MaxValue, aItemTypes, ItemFields.All, 0, Int32.MaxValue);
                Util.ToLog("Server.GetSubTree(); API Call Duration [" + Util.GetTimeSpanAsString(DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                // Build must run before Root is read; the tree is then walked from Root and
                // attached to oDMO.
                bdrsTreeitemCollection.Build();
                var root = bdrsTreeitemCollection.Root;

                this.AddItemToDMO(oDMO, root);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("GetSubtree() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("GetSubtree(): " + ex, LogModule.Error);
                throw;
            }
        }

        /// <summary>
        /// Attaches the children of treeItem to oParentDMO, depth first: each child is wrapped,
        /// filled recursively and only then added to its parent. Items without children receive an
        /// empty child list. For example, a folder A holding document B gives oParentDMO→A→B, with
        /// B getting no children.
        /// </summary>
        private void AddItemToDMO(DMO oParentDMO, TreeItem treeItem)
        {
            if (treeItem == null || treeItem.Children.Count == 0)
            {
                oParentDMO.AddChildren(new DMO[0]);
                return;
            }

            foreach (var child in treeItem.Children)
            {
                DMO oDMO = new DMO(child);

                this.AddItemToDMO(oDMO, child);

                oParentDMO.AddChild(oDMO);
            }
        }

        #region GetDataroom
        /// <summary>
        /// Searches only the cached Datarooms array and does not call the service, so GetDatarooms
        /// must have run first. It returns the first match, or null.
        /// </summary>
        public Dataroom GetDataroom(int iDataroomID)
        {
            Dataroom[] aDatarooms = this.Datarooms;
            for (int i = 0; i < aDatarooms.Length; i++)
            {
                Dataroom cDataroom = aDatarooms[i];

                if (cDataroom.ID == iDataroomID)
                {
                    return cDataroom;
                }
            }

            return null;
        }
        #endregion GetDataroom

        #region GetDataroom
        /// <summary>
        /// The name must match exactly, case included; the first match wins, and null is returned
        /// when none matches.
        /// </summary>
        public Dataroom GetDataroom(string sDataroomName)
        {
            Dataroom[] aDatarooms = this.Datarooms;
            for (int i = 0; i < aDatarooms.Length; i++)
            {
                Dataroom cDataroom = aDatarooms[i];

                if (cDataroom.Name == sDataroomName)
                {
                    return cDataroom;
                }
            }

            return null;
        }
        #endregion GetDataroom

        #region HasPermissions

        /// <summary>
        /// Determines whether the permissions are enough to do the given actions.
        /// </summary>
        /// <param name="oDMO">the DMO to check</param>
        /// <param name="ePermissionBit">the action to do</param>
        /// <returns>true if the permissions are enough, false otherwise</returns>
        public bool CheckPermissions(DMO oDMO, PermissionBits ePermissionBit)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            if (oDMO == null)
            {
                return false;
            }

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                var resultBdrs = ((IDataroomService)this.cClient.DataroomService).HasPermissionsForUser(oDMO.ID, ePermissionBit, false, UserID);

                Util.ToLog("Server.HasPermissions(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                return resultBdrs.Value;
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("TargetSite [ " + fex.TargetSite + " ] Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("Server.CheckPermissions(): " + ex, LogModule.Error);
                throw;
            }
        }
        #endregion HasPermissions

        #region SendExternalDMO
        /// <summary>
        /// Sends one item version to a single recipient. The item's own send options (download
        /// original, download with brainmark, allow edit) are read first and copied into the send
        /// parameters. It returns true on success and false after a logged non-fault error; service
        /// faults are rethrown.
        /// </summary>
        public bool SendExternalDMO(string recipient, string subject, string comment, int objectID, int iVersion, int dataroomID, SendLinkType linkType, int expiryDays)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            Util.ToLog("Server.SendExternalDMO() objectID [ " + objectID + " ] dataroomID [ " + dataroomID + " ]", LogModule.Debug);

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                SendOptions sendOptions = ((IDataroomService)cClient.DataroomService).GetSendOptions(objectID, 0);

                var parameters = new SendParameters { TOEmails = new String[] { recipient }, Subject = subject, Comment = comment, ExpireDays = expiryDays, LinkType = linkType, DownloadOriginal = sendOptions.DownloadOriginal, DownloadBrainmark = sendOptions.DownloadBrainmark, AllowEdit = sendOptions.AllowEdit };

                cClient.DataroomService.SendItem(objectID, parameters, iVersion);

                SendTo.Util.ToLog("Server.SendItem(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                return true;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("SendItem() Failed Code [ " + fex.Code + " ] SubCode [ " + fex.Detail.SubCode + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("SendItem(): " + ex, LogModule.Error);
            }

            return false;
        }
        #endregion SendExternalDMO

        #region Delete
        /// <summary>
        /// Service faults are logged and rethrown; other exceptions reach the caller without being
        /// logged here.
        /// </summary>
        public void Delete(DMO oDMO)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            Util.ToLog("Server.Delete()", LogModule.Debug);

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                ((IDataroomService)this.cClient.DataroomService).DeleteItem(oDMO.ID);

                Util.ToLog("Server.DeleteItem(); API Call Duration [" + SendTo.Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("DeleteItem() Failed Code [ " + fex.Code + " ] SubCode [ " + fex.Detail.SubCode + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
        }
        #endregion Delete

        #region GetSendOptions
        /// <summary>
        /// Returns the send options of an item. Service faults are rethrown, and other errors are
        /// logged and give null.
        /// </summary>
        public SendOptions GetSendOptions(int iObjectID)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            Util.ToLog("Server.GetSendOptions()", LogModule.Debug);

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                SendOptions sendOptions = ((IDataroomService)this.cClient.DataroomService).GetSendOptions(iObjectID, 0);

                Util.ToLog("Server.GetSendOptions(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                return sendOptions;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("Upload() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("GetSendOptions(): " + ex, LogModule.Error);
            }

            return null;
        }
        #endregion GetSendOptions

        #region GetUser
        /// <summary>
        /// Returns the logged-in user's signature for the dataroom, or an empty string when there
        /// is none. Non-fault errors are also logged and give an empty string; service faults are
        /// rethrown.
        /// </summary>
        public string GetUserSignature(int iDataroomID)
        {
            string strSignature = "";

            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            Util.ToLog("Server.GetUserSignature()", LogModule.Debug);

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                User cUser = ((IDataroomService)this.cClient.DataroomService).GetUser(this.UserID, iDataroomID);

                Util.ToLog("Server.GetUser(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                if (!string.IsNullOrEmpty(cUser.Signature))
                {
                    strSignature = cUser.Signature;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("Upload() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("GetUserSignature(): " + ex, LogModule.Error);
            }

            return strSignature;
        }
        #endregion GetUser

        #region FreezeDMO

        /// <summary>
        /// Finalizes the content for a document. To be used after an upload and before sending the document.
        /// </summary>
        /// <param name="oDMO">The dmo.</param>
        /// <returns>True on success.</returns>
        public bool FreezeDMO(DMO oDMO)
        {
            // Passes the item's ID and dataroom ID to the ID-based overload.
            return this.FreezeDMO(oDMO.ID, oDMO.DataroomID);
        }
        #endregion FreezeDMO

        /// <summary>
        /// Sets the item's status to ContentFrozen. It returns true on success; every failure other
        /// than a thread abort is logged and rethrown, so false is never returned.
        /// </summary>
        public bool FreezeDMO(int iDMOID, int intDataroomID)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                ((IDataroomService)this.cClient.DataroomService).FreezeItem(iDMOID, VersionStatus.ContentFrozen, String.Empty);

                SendTo.Util.ToLog("Server.FreezeItem(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ignore this exception type
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("FreezeItem() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("Server.FreezeDMO(): " + ex, LogModule.Error);
                throw;
            }

            return true;
        }

        #region CreateFolder
        /// <summary>
        /// Creates a folder under the parent item and returns it wrapped as a DMO. Its child list
        /// is set to empty, the same way AddItemToDMO marks items without children.
        /// </summary>
        public DMO CreateFolder(string strFoldername, string strDescription, DMO oParentDMO, int intDataroomID)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                var treeItem = ((IDataroomService)this.cClient.DataroomService).CreateFolder(oParentDMO.ID, strFoldername, strDescription);

                SendTo.Util.ToLog("Server.CreateFolder(); API Call Duration [" + System.Convert.ToString(Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true)) + "]", LogModule.XFER);

                DMO newDmo = new DMO(treeItem);

                newDmo.AddChildren(new DMO[0]);

                return newDmo;
            }
            catch (System.Threading.ThreadAbortException)
            {
                return null;
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog(string.Format("CreateFolder() Failed Code [ {0} ] SubCode [ {1} ] Description [ {2} ]", fex.Code, fex.Detail.SubCode, fex.Detail.Description), LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("CreateFolder(): " + ex, LogModule.Error);
                throw;
            }
        }
        #endregion CreateFolder

        #region SetDownloadQuota

        /// <summary>
        /// Extends the send and receive timeouts for a transfer of the given size (one second per 4 MB).
        /// </summary>
        /// <param name="size">the size of the transfer in bytes</param>
        private void SetDownloadQuota(long size)
        {
            // Allows one second per 4 MB package. For example, 104857600 bytes (100 MB) gives 25
            // s. Both timeouts are changed only when this exceeds the current receive timeout:
            // with an APITimeout of 30 s, a 10 MB file (2.5 s) leaves them as they are.
            TimeSpan timespan = TimeSpan.FromSeconds(size / (double)DownloadPackageSize);

            if (timespan > BrainloopClientLibrary.Properties.Settings.Default.ReceiveTimeout)
            {
                BrainloopClientLibrary.Properties.Settings.Default.SendTimeout = timespan;
                BrainloopClientLibrary.Properties.Settings.Default.ReceiveTimeout = timespan;
            }
        }

        #endregion SetDownloadQuota

        #region Download

        /// <summary>
        /// Writes the item's original content to sLocalPath in 4 MB chunks, then sets the file's
        /// write time and the DMO's size from the server. Any failure is logged, rethrown and
        /// leaves no file behind.
        /// </summary>
        public DMO DownloadDocument(string sLocalPath, DMO requestedObject)
        {
            DMO oDMO = null;
            long lFileSize = 0;

            try
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(sLocalPath);

                // The target folder is created first, and any existing file is deleted, so the new
                // content never mixes with old bytes.
                if (!fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }

                if (File.Exists(sLocalPath))
                {
                    File.Delete(sLocalPath);
                }

                if (requestedObject.Size > 0)
                {
                    this.SetDownloadQuota(requestedObject.Size);
                }

                // FileShare.Read lets other readers open the partial file while it is being
                // written.
                using (System.IO.FileStream fileStream = File.Open(sLocalPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    long offset = 0;
                    bool lengthSet = false;
                    // Each chunk gets three retries. Failures count down to 2, 1 and 0 and are
                    // logged; a fourth consecutive failure of the same chunk rethrows. A
                    // successful chunk resets the counter to 3.
                    int count = 3;
                    int packageId = 1;
                    do
                    {
                        try
                        {
                            // a retried chunk is written again from its start
                            fileStream.Position = offset;

                            var downloadItemRequest = new DownloadItemRequest
                            {
                                Parameters = new DownloadItemParameters
                                {
                                    ItemID = requestedObject.ID,
                                    DownloadType = DownloadType.Original,
                                    Offset = offset,
                                    Quota = DownloadPackageSize
                                }
                            };

                            DateTime dtDownloadTimer = System.DateTime.Now;
                            DownloadItemResponse downloadResponse = ((IContentService)this.cClient.ContentService).DownloadItem(downloadItemRequest);

                            SendTo.Util.ToLog("Server.Download(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtDownloadTimer, true) + "]", LogModule.XFER);

                            // lengthSet and the real file length are known only after the first
                            // response. Until then the loop condition keeps going, so a failed
                            // first request is retried instead of ending the loop with a length of
                            // 0.
                            lengthSet = true;
                            lFileSize = downloadResponse.ItemResult.Length;

                            // The last chunk is shorter. For a 10485760-byte file the chunks are
                            // 4194304, 4194304 and 2097152 bytes at offsets 0, 4194304 and
                            // 8388608. For an empty file the size is 0, nothing is read, and the
                            // loop ends.
                            int objectPackageSize = (int)Math.Min(DownloadPackageSize, lFileSize - offset);

                            System.IO.Stream streamCopy = downloadResponse.ContentStream;
                            using (var contents = streamCopy)
                            {
                                int bytesWritten = 0;
                                // A single Read may return fewer bytes than asked, so reading
                                // repeats until the whole chunk is written.
                                while (bytesWritten < objectPackageSize)
                                {
                                    byte[] record = new byte[objectPackageSize];
                                    int bytesRead = 0;

                                    if ((bytesRead = contents.Read(record, 0, record.Length)) > 0)
                                    {
                                        fileStream.Write(record, 0, bytesRead);
                                        bytesWritten += bytesRead;
                                    }
                                    else
                                    {
                                        // the content ended before the chunk: the chunk failed
                                        throw new EndOfStreamException();
                                    }
                                }
                            }

                            // The offset advances only after the whole chunk is written; a failed
                            // chunk is requested again at the same offset.
                            offset += objectPackageSize;

                            count = 3;
                            packageId++;
                        }
                        catch (Exception ex)
                        {
                            count--;

                            if (count >= 0)
                            {
                                SendTo.Util.ToLog(String.Format("Download() for chunk [{0}] failed, [{1}] retries left : {2}", packageId, count, ex), LogModule.Error);
                            }
                            else
                            {
                                throw;
                            }
                        }
                    } while (offset < lFileSize || !lengthSet);

                    Util.ToLog("Server.Download(); File Length [ " + lFileSize + "] File written to [ " + sLocalPath + " ]", LogModule.Debug);
                }

                // GetDMO returns null instead of throwing, so the requested object is used when
                // the fresh lookup fails. oDMO is therefore set, and the finally block keeps the
                // file.
                oDMO = this.GetDMO(requestedObject.ID) ?? requestedObject;

                // A DateTime.MinValue timestamp means no modification time is known, so the file
                // keeps the time it was written.
                if (oDMO != null && oDMO.ContentModifiedUTC > DateTime.MinValue)
                {
                    File.SetLastWriteTime(sLocalPath, oDMO.ContentModifiedUTC);
                }

                oDMO.SetSize(lFileSize);
            }
            catch (FaultException<BrainloopFault> fex)
            {
                SendTo.Util.ToLog("Download() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                throw;
            }
            catch (Exception ex)
            {
                Util.ToLog("Download() Failed: [ " + ex + " ]", LogModule.Error);
                throw;
            }
            finally
            {
                // oDMO is still null only when an exception occurred before it was assigned, so
                // this removes the partial download.
                if ((oDMO == null) && File.Exists(sLocalPath))
                {
                    File.Delete(sLocalPath);
                }
            }

            return oDMO;
        }
        #endregion Download

        #region Upload
        /// <summary>
        /// Returns as soon as the background worker starts; the result arrives later through
        /// oUploadAsyncState and the GlobalStatics counters. First it waits for a free upload slot,
        /// registers the state under its Guid, then reads the file in 4 MB chunks on a task while
        /// the worker reports progress.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is forwarded to the main try catch via member 'exceptionOccurred'.")]
        public void UploadFile(DMO oDMO, DMO oParentDMO, string sFilename, string sName, System.Drawing.Image fileImage, string sDescription, UploadAsyncState oUploadAsyncState, Action<string, System.Drawing.Image, decimal?, long> progressChangedCallback)
        {
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            Util.ToLog("UploadFile() Starting Guid [ " + oUploadAsyncState.Guid + " ]", LogModule.Debug);

            // The limit is one incomplete upload with a UI and three without. The loop body always
            // runs once and repeats only after it had to sleep.
            int maximumUploadsAllowedPending = Program._hasUi ? 1 : 3;
            int pendingUploadSleep = 250;
            bool isSleeping = false;
            bool isContinueTest = true;
            while (isSleeping || isContinueTest)
            {
                isContinueTest = false;
                isSleeping = false;

                int uploadsPending = 0;

                lock (SendTo.Code.Cache.GlobalStatics.PendingUploads)
                {
                    // Completed uploads stay in the table marked IsComplete, so only the
                    // incomplete ones count toward the limit.
                    uploadsPending += SendTo.Code.Cache.GlobalStatics.PendingUploads.Values.Cast<UploadAsyncState>().Count(oSyncState => !oSyncState.IsComplete);
                }

                // For example, with a UI and one incomplete upload, this call sleeps 250 ms and
                // counts again.
                if (uploadsPending == maximumUploadsAllowedPending)
                {
                    Util.ToLog("UploadFile() [ " + maximumUploadsAllowedPending + " ] uploads alreading pending waiting [ " + pendingUploadSleep + "ms ] Guid [ " + oUploadAsyncState.Guid + " ]", LogModule.Debug);

                    isSleeping = true;
                    Thread.Sleep(pendingUploadSleep);
                }
            }

            lock (SendTo.Code.Cache.GlobalStatics.PendingUploads)
            {
                // Registering before the worker starts makes this upload count against the limit
                // for any later call.
                SendTo.Code.Cache.GlobalStatics.PendingUploads.Add(oUploadAsyncState.Guid, oUploadAsyncState);
            }

            using (BackgroundWorker oWorker = new BackgroundWorker())
            {
                oWorker.WorkerReportsProgress = true;
                oWorker.WorkerSupportsCancellation = true;
                oWorker.DoWork += (oWorkerInstance, oWorkerArgs) =>
                    {
                        // A new version is requested only for an existing item that is not in
                        // progress and uses manual versioning; a new item never asks for one.
                        bool bCreateNewVersion = false;
                        if (oDMO != null)
                        {
                            if (oDMO.Status != ObjectStatus.StatusInprogress && oDMO.Versioning == VersioningType.Manual)
                            {
                                bCreateNewVersion = true;
                            }
                        }

                        try
                        {
                            using (var oUploadStream = new System.IO.FileStream(sFilename, FileMode.Open, FileAccess.Read))
                            {
                                long lUploadLengthOverall = oUploadStream.Length;
                                // The timeouts are raised once, for the whole file size, before
                                // the first chunk is sent.
                                this.SetDownloadQuota(lUploadLengthOverall);

                                UploadItemResponse oUploadResponse = null;
                                bool uploadEnded = false;
                                Exception exceptionOccurred = null;

                                // The chunks are sent on a separate task. It shares
                                // oUploadResponse, uploadEnded and exceptionOccurred with the
                                // polling loop below, which waits for one of them to change.
                                Task.Factory.StartNew(() =>
                                    {
                                        try
                                        {
                                            long iPackage = 0;
                                            // Null when there is no existing DMO, so the request
                                            // names only the target folder and file name.
                                            int? itemID = oDMO?.ID;
                                            MemoryStream oUploadContentStream = new MemoryStream();
                                            int count = 3;
                                            int packageId = 1;

                                            do
                                            {
                                                try
                                                {
                                                    // The buffer stream is reused, so it is emptied
                                                    // before each chunk to hold only that chunk.
                                                    oUploadContentStream.Position = 0;
                                                    oUploadContentStream.SetLength(0);
                                                    // The file is positioned at the chunk start on every
                                                    // attempt, so a retry re-reads the same bytes.
                                                    oUploadStream.Position = iPackage;

                                                    byte[] oRecord = new byte[DownloadPackageSize];
                                                    // Offset and Quota describe this chunk, and Length
                                                    // the whole file. For a 10485760-byte file the
                                                    // chunks are sent at offsets 0, 4194304 and 8388608
                                                    // with quotas 4194304, 4194304 and 2097152. An empty
                                                    // file sends one request with quota 0.
                                                    int bytesRead = oUploadStream.Read(oRecord, 0, oRecord.Length);
                                                    oUploadContentStream.Write(oRecord, 0, bytesRead);
                                                    oUploadContentStream.Position = 0;

                                                    var uploadItemRequest = new UploadItemRequest
                                                    {
                                                        ContentStream = oUploadContentStream,
                                                        ItemParameters = new UploadItemParameters
                                                        {
                                                            CreateNewVersion = bCreateNewVersion,
                                                            FileDescription = sDescription,
                                                            FileName = sName,
                                                            FolderID = oParentDMO.ID,
                                                            ItemID = itemID,
                                                            Offset = iPackage,
                                                            Quota = bytesRead,
                                                            Length = lUploadLengthOverall
                                                        }
                                                    };

                                                    oUploadResponse = ((IContentService)this.cClient.ContentService).UploadItem(uploadItemRequest);

                                                    iPackage += bytesRead;
                                                    count = 3;
                                                    packageId++;
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Same retry rule as the download: three logged
                                                    // retries per chunk, then the exception escapes to
                                                    // the task's handler.
                                                    count--;

                                                    if (count >= 0)
                                                    {
                                                        SendTo.Util.ToLog(String.Format("Upload() for chunk [{0}] failed, [{1}] retries left : {2}", packageId, count, ex), LogModule.Error);
                                                    }
                                                    else
                                                    {
                                                        throw;
                                                    }
                                                }
                                            }
                                            while (iPackage < lUploadLengthOverall);

                                            // Only a full run sets uploadEnded. After a failure it
                                            // stays false, and the exception is stored for the
                                            // polling loop to rethrow.
                                            uploadEnded = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            exceptionOccurred = ex;
                                        }
                                    });

                                long lastPosition = 0;
                                decimal lastProgress = decimal.MinusOne;

                                while (!uploadEnded)
                                {
                                    // Progress is the file stream's position over its length, and
                                    // that position is moved by the sending task. For example,
                                    // 4194304 of 10485760 bytes gives 0.4. The callback runs only
                                    // when progress grew, with the bytes added since the last
                                    // report.
                                    decimal progress = oUploadStream.Length == 0 ? decimal.Zero : (decimal)oUploadStream.Position / oUploadStream.Length;

                                    if (progress > lastProgress)
                                    {
                                        lastProgress = progress;

                                        long bytesSent = Math.Max(0L, oUploadStream.Position - lastPosition);
                                        lastPosition = oUploadStream.Position;

                                        if (progressChangedCallback != null)
                                        {
                                            progressChangedCallback(sName, fileImage, lastProgress, bytesSent);
                                        }
                                    }

                                    if (exceptionOccurred != null)
                                    {
                                        // Rethrowing on the worker thread sends the error through
                                        // the catch blocks below into RunWorkerCompleted as
                                        // oWorkerArgs.Error.
                                        throw exceptionOccurred;
                                    }

                                    Thread.Sleep(TimeSpan.FromSeconds(0.5));
                                }

                                // The worker's result is a freshly fetched DMO for the item ID in
                                // the last response. Without an ID the result stays null.
                                if (oUploadResponse != null && oUploadResponse.Result.ItemID.HasValue)
                                {
                                    DMO oUploadedDMO = this.GetDMO(oUploadResponse.Result.ItemID.Value);
                                    oWorkerArgs.Result = oUploadedDMO;
                                }
                            }
                        }
                        catch (System.ServiceModel.FaultException<BrainloopFault> fex)
                        {
                            Util.ToLog("Upload() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                            throw;
                        }
                        catch (Exception ex)
                        {
                            Util.ToLog("Upload() failed: " + ex, LogModule.Error);
                            throw;
                        }
                    };

                oWorker.RunWorkerCompleted += (oWorkerInstance, oWorkerArgs) =>
                    {
                        // The timeouts raised for the transfer are set back to the configured
                        // APITimeout; this is not clamped to the one-second minimum used in Login.
                        BrainloopClientLibrary.Properties.Settings.Default.SendTimeout = TimeSpan.FromSeconds(Program._settings.APITimeout);

                        BrainloopClientLibrary.Properties.Settings.Default.ReceiveTimeout = TimeSpan.FromSeconds(Program._settings.APITimeout);

                        Guid uploadGuid = oUploadAsyncState.Guid;

                        // A failed upload closes its report entry as Error, counts as failed and
                        // is removed from the pending table, so it no longer blocks the throttle.
                        if (oWorkerArgs.Error != null)
                        {
                            Util.ToLog("Upload() reported failed: " + oWorkerArgs.Error, LogModule.Error);

                            oUploadAsyncState.ReportEntry.CloseEntry(TransferStatus.Error, 0, String.Empty, 0, oWorkerArgs.Error.Message);

                            lock (SendTo.Code.Cache.GlobalStatics.PendingUploads)
                            {
                                SendTo.Code.Cache.GlobalStatics.TotalObjectsFailed = SendTo.Code.Cache.GlobalStatics.TotalObjectsFailed + 1;
                                SendTo.Code.Cache.GlobalStatics.PendingUploads.Remove(uploadGuid);
                            }

                            return;
                        }

                        try
                        {
                            // A null result makes the access to Fingerprint below throw; the catch
                            // only logs that, and the finally still marks the upload complete.
                            var oUploadedDMO = (DMO)oWorkerArgs.Result;
                            if (oUploadAsyncState.IsNew)
                            {
                                oUploadAsyncState.ReportEntry.CloseEntry(TransferStatus.Created, oUploadAsyncState.LocalChild.Size, oUploadedDMO.Fingerprint, oUploadedDMO.ID, string.Empty);
                            }
                            else
                            {
                                oUploadAsyncState.ReportEntry.CloseEntry(TransferStatus.Updated, oUploadAsyncState.LocalChild.Size, oUploadedDMO.Fingerprint, oUploadedDMO.ID, string.Empty);
                            }

                            lock (SendTo.Code.Cache.GlobalStatics.PendingUploads)
                            {
                                SendTo.Code.Cache.GlobalStatics.TotalObjectsOk = SendTo.Code.Cache.GlobalStatics.TotalObjectsOk + 1;
                            }

                            // STATES
                            if (oUploadAsyncState.Job.FreezeUploadedDocuments)
                            {
                                // Freezing goes through Program._server, not this instance, and
                                // its exceptions land in the catch below.
                                Program._server.FreezeDMO(oUploadedDMO);
                            }

                            if (oUploadAsyncState.Job.MailJob != null)
                            {
                                // For a mail job the uploaded item is kept on the state for the
                                // later send step.
                                oUploadAsyncState.ServerDMO = oUploadedDMO;
                            }
                        }
                        catch (Exception ex)
                        {
                            Util.ToLog(@"Upload() failed: " + ex, LogModule.Error);
                        }
                        finally
                        {
                            // Marking the state complete and storing it back releases its slot, so
                            // waiting UploadFile calls can proceed.
                            oUploadAsyncState.IsComplete = true;

                            lock (SendTo.Code.Cache.GlobalStatics.PendingUploads)
                            {
                                SendTo.Code.Cache.GlobalStatics.PendingUploads[uploadGuid] = oUploadAsyncState;
                            }

                            Util.ToLog("UploadFile() Completed Guid [ " + oUploadAsyncState.Guid + " ]", LogModule.Debug);
                        }
                    };

                oWorker.RunWorkerAsync();
            }
        }
        #endregion Upload

        #region GetDMO

        /// <summary>
        /// Gets a DMO of an object using its path.
        /// </summary>
        /// <param name="sPath">the path of the object</param>
        /// <returns>the DMO of the object</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We do not want to crash the current operation if an object could not be downloaded.")]
        public DMO GetDMO(string sPath)
        {
            // Looks an item up by path; any failure is logged and gives null instead of an
            // exception.
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            // Trailing slashes are removed one at a time, so "/room/folder//" becomes
            // "/room/folder" and "///" becomes an empty path.
            while (sPath.EndsWith("/"))
            {
                sPath = sPath.Substring(0, sPath.Length - 1);
            }

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                var item = ((IDataroomService)this.cClient.DataroomService).GetItemByPath(sPath, 0);

                SendTo.Util.ToLog("Server.GetItemByPath(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                if (item == null)
                {
                    return null;
                }
                else
                {
                    DMO dmo = new DMO(item);

                    return dmo;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                return null;
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                Util.ToLog("GetItemByPath() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                return null;
            }
            catch (Exception ex)
            {
                Util.ToLog("Could not download object \"" + sPath + "\". " + ex, LogModule.Error);
                return null;
            }
        }

        /// <summary>
        /// Gets a DMO of an object using its id.
        /// </summary>
        /// <param name="iID">the id of the object</param>
        /// <returns>the DMO of the object</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We do not want to crash the current operation if an object could not be downloaded.")]
        public DMO GetDMO(int iID)
        {
            // Looks an item up by ID. A service fault, a failed cast to TreeItem or any other
            // error is logged and gives null, which DownloadDocument and UploadFile rely on.
            if (!this.CheckConnection(true))
            {
                throw new ServerNotConnectedException();
            }

            try
            {
                DateTime dtActionTimer = System.DateTime.Now;

                var item = (TreeItem)((IDataroomService)this.cClient.DataroomService).GetItem(iID, 0);

                SendTo.Util.ToLog("Server.GetItem(); API Call Duration [" + Util.GetTimeSpanAsString(System.DateTime.Now - dtActionTimer, true) + "]", LogModule.XFER);

                return new DMO(item);
            }
            catch (System.Threading.ThreadAbortException)
            {
                return null;
            }
            catch (System.ServiceModel.FaultException<BrainloopFault> fex)
            {
                SendTo.Util.ToLog("GetItem() Failed Code [ " + fex.Code.ToString() + " ] SubCode [ " + fex.Detail.SubCode.ToString() + " ] Description [ " + fex.Detail.Description + " ]", LogModule.Error);
                return null;
            }
            catch (Exception ex)
            {
                Util.ToLog("Could not download object with ID " + iID + ". " + ex, LogModule.Error);
                return null;
            }
        }

        #endregion GetDMO

        #region Equals
        /// <summary>
        /// Any non-Server object, null included, is unequal; everything else is compared by URL.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Server))
            {
                return false;
            }

            return this.Equals((Server)obj);
        }
        #endregion

        #region Equals
        public bool Equals(Server oServer)
        {
            if (oServer == null)
            {
                return false;
            }

            return oServer.URLWithoutProtocol == this.URLWithoutProtocol;
        }
        #endregion

        #region Hashcode
        /// <summary>
        /// Hashes the same string Equals compares, so equal servers always give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return 0 + this.URLWithoutProtocol.GetHashCode();
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
