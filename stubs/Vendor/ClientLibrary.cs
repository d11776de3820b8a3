// STAND-IN for the vendor's client library (BrainloopClientLibrary): the vendor's assembly cannot be had here.
// It holds only the types and members SendTo calls. The services talk to the dataroom server at Connection.Url
// over plain HTTP (POST {Url}api/{call}, arguments in the query, answers as XML); see stubs/DataroomServer.
namespace BrainloopClientLibrary
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using System.Text;
    using System.Xml.Serialization;
    using BrainloopClientLibrary.BrainloopServices;
    using Evdavex.CertificatePinning;

    /// <summary>
    /// Imitates the client's session layer over plain HTTP. Connect posts the connection's
    /// credentials and keeps the SessionInfo answer, and that answer's Key goes out as an X-Session
    /// header on the calls after it. Null arguments are left out of the query, and string sequences
    /// are joined with newlines. An unauthorized answer becomes a MessageSecurityException, and any
    /// other non-empty error answer becomes a FaultException&lt;BrainloopFault&gt;. When
    /// ErrorHandler answers a fault with a DataroomPINAuthentication whose callback gives a PIN,
    /// the stub sends one ResolvePIN call and then sends the failed call once more.
    /// </summary>
    public enum CertificatePinningOption
    {
        DontUse,
        Use,
        Enforce
    }

    [Flags]
    public enum ServiceConnectionResult
    {
        None = 0,
        ApiSuccess = 1,
        ApiSuccessWithCertificatePinningEnforced = 2,
        ApiFailureCreateServiceSessionFailed = 4,
        ApiFailureNoServiceSession = 8,
        ApiFailureSessionInvalid = 16,
        ApiFailureTransportFailed = 32
    }

    public abstract class ServiceConnection
    {
        public static ITrustedPublicKeyStorageService CertificatePinningStorage { get; set; }

        public Uri Url { get; set; }

        public string UserAgent { get; set; }

        public string UserName { get; set; }

        public CertificatePinningOption CertificatePinningOptions { get; set; }

        /// <summary>The credentials of the login call, as query arguments.</summary>
        internal abstract IEnumerable<object> Credentials();
    }

    public class ServiceUserNamePasswordConnection : ServiceConnection
    {
        public string Password { get; set; }

        internal override IEnumerable<object> Credentials()
        {
            return new object[] { "user", UserName, "password", Password };
        }
    }

    public class ServiceTokenConnection : ServiceConnection
    {
        public Func<string> OnResolveToken { get; set; }

        internal override IEnumerable<object> Credentials()
        {
            return new object[] { "user", UserName, "token", OnResolveToken == null ? null : OnResolveToken() };
        }
    }

    public class ServiceCertificateConnection : ServiceConnection
    {
        public X509Certificate2 Certificate { get; set; }

        /// <summary>Sends the certificate and a signed time stamp, which proves that the private key is at hand.</summary>
        internal override IEnumerable<object> Credentials()
        {
            string stamp = DateTime.UtcNow.Ticks.ToString();
            using (RSA key = Certificate.GetRSAPrivateKey())
            {
                byte[] signature = key.SignData(Encoding.UTF8.GetBytes(stamp), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                return new object[] { "certificate", Convert.ToBase64String(Certificate.RawData), "stamp", stamp, "signature", Convert.ToBase64String(signature) };
            }
        }
    }

    public class DataroomAuthentication
    {
    }

    public class DataroomPINAuthentication : DataroomAuthentication
    {
        public Func<string, int, string> OnResolvePIN { get; set; }
    }

    public class ErrorHandler
    {
        public Func<BrainloopFaultCode, DataroomAuthentication> ResolveDataroomAuthentication { get; set; }
    }

    public class SessionInfo
    {
        public int UserID { get; set; }

        public string APIVersion { get; set; }

        public string BDRSVersion { get; set; }

        public string Key { get; set; }
    }

    public class SessionService
    {
        private readonly ServiceClient client;

        internal SessionService(ServiceClient client)
        {
            this.client = client;
        }

        public void SMSRequest(string sessionKey, int dataroomId)
        {
            client.Call<object>("SMSRequest", null, "dataroom", dataroomId);
        }
    }

    public class ServiceClient
    {
        public ServiceClient(ServiceConnection connection)
        {
            Connection = connection;
            ErrorHandler = new ErrorHandler();
            SessionService = new SessionService(this);
            DataroomService = new DataroomService(this);
            ContentService = new ContentService(this);
        }

        public ServiceConnection Connection { get; private set; }

        public ErrorHandler ErrorHandler { get; private set; }

        public SessionInfo SessionInfo { get; private set; }

        public SessionService SessionService { get; private set; }

        public IDataroomService DataroomService { get; private set; }

        public IContentService ContentService { get; private set; }

        public ServiceConnectionResult Connect()
        {
            SessionInfo = Call<SessionInfo>("Connect", null, Connection.Credentials().ToArray());
            return SessionInfo != null && !string.IsNullOrEmpty(SessionInfo.Key) ? ServiceConnectionResult.ApiSuccess : ServiceConnectionResult.ApiFailureNoServiceSession;
        }

        internal T Call<T>(string call, byte[] body, params object[] arguments)
        {
            WebHeaderCollection headers;
            byte[] answer = Send(call, body, arguments, out headers);
            if (typeof(T) == typeof(object) || answer.Length == 0)
            {
                return default(T);
            }

            return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(answer));
        }

        /// <summary>
        /// Sends a call; a dataroom that asks for a PIN is answered through ErrorHandler and the call is sent once more.
        /// </summary>
        internal byte[] Send(string call, byte[] body, object[] arguments, out WebHeaderCollection headers)
        {
            try
            {
                return SendOnce(call, body, arguments, out headers);
            }
            catch (FaultException<BrainloopFault> fault)
            {
                var resolve = ErrorHandler.ResolveDataroomAuthentication;
                var pinAuthentication = resolve == null ? null : resolve(fault.Detail.SubCode) as DataroomPINAuthentication;
                if (pinAuthentication == null || pinAuthentication.OnResolvePIN == null)
                {
                    throw;
                }

                string pin = pinAuthentication.OnResolvePIN(fault.Detail.Receiver, fault.Detail.DataroomID);
                if (pin == null)
                {
                    throw;
                }

                SendOnce("ResolvePIN", null, new object[] { "dataroom", fault.Detail.DataroomID, "pin", pin }, out headers);
                return SendOnce(call, body, arguments, out headers);
            }
        }

        private byte[] SendOnce(string call, byte[] body, object[] arguments, out WebHeaderCollection headers)
        {
            var query = new StringBuilder();
            for (int i = 0; i + 1 < arguments.Length; i += 2)
            {
                object value = arguments[i + 1];
                if (value == null)
                {
                    continue;
                }

                string text = value is IEnumerable<string> ? string.Join("\n", (IEnumerable<string>)value) : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                query.Append(query.Length == 0 ? "?" : "&").Append(arguments[i]).Append('=').Append(Uri.EscapeDataString(text));
            }

            var request = (HttpWebRequest)WebRequest.Create(new Uri(Connection.Url, "api/" + call + query));
            request.Method = "POST";
            request.UserAgent = Connection.UserAgent;
            request.Timeout = (int)Math.Min(int.MaxValue, Properties.Settings.Default.ReceiveTimeout.TotalMilliseconds);
            if (Properties.Settings.Default.Proxy != null)
            {
                request.Proxy = Properties.Settings.Default.Proxy;
            }

            if (SessionInfo != null)
            {
                request.Headers["X-Session"] = SessionInfo.Key;
            }

            body = body ?? new byte[0];
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    headers = response.Headers;
                    return ReadAll(response);
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                var response = (HttpWebResponse)ex.Response;
                byte[] answer = ReadAll(response);
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new MessageSecurityException("The login was refused", new Exception(Encoding.UTF8.GetString(answer)));
                }

                if (answer.Length == 0)
                {
                    throw;
                }

                var fault = (BrainloopFault)new XmlSerializer(typeof(BrainloopFault)).Deserialize(new MemoryStream(answer));
                throw new FaultException<BrainloopFault>(fault, fault.Description);
            }
        }

        private static byte[] ReadAll(HttpWebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}

namespace BrainloopClientLibrary.Properties
{
    using System;
    using System.Net;

    public class Settings
    {
        private static readonly Settings DefaultInstance = new Settings();

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        public IWebProxy Proxy { get; set; }

        public TimeSpan ReceiveTimeout { get; set; } = TimeSpan.FromMinutes(1);

        public TimeSpan SendTimeout { get; set; } = TimeSpan.FromMinutes(1);

        public long MaxReceivedMessageSizeB { get; set; }
    }
}

namespace BrainloopClientLibrary.Extensions
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    public class SessionHeaderFactory
    {
        protected string HeaderKey
        {
            get { return "SessionKey"; }
        }

        protected string HeaderNamespace
        {
            get { return "urn:dataroom:session"; }
        }

        public virtual MessageHeader CreateHeader(string sessionKey)
        {
            return new MessageHeader<string>(sessionKey).GetUntypedHeader(HeaderKey, HeaderNamespace);
        }
    }
}
