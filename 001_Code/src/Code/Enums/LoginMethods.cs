/*
 * Login methods numbered from one, so a default zero value matches no member.
 */
namespace SendTo.Code.Enums
{
	public enum LoginMethods
	{
		UsernamePassword = 1,
		Certificate,
		SAML,
		WindowsLogin
	}
}
