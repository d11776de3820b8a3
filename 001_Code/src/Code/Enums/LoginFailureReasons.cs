/*
 * Integer-backed reasons a login can be reported as failed.
 */
namespace SendTo.Code.Enums
{
    public enum LoginFailureReasons
    {
        /// <summary>
        /// Value 0, so an unassigned field of this type reads as None.
        /// </summary>
        None,
        URLIncorrect,
        NotReachable,
        PasswordLoginFailed,
        WindowsLoginFailed,
        CertificateLoginFailed,
        APICallFailed,
        WSDLTimeout,
        ProxyError,
        SamlLoginFailed,
        CertificatePinningCanNotBeValidated,
        Unknown
    }
}
