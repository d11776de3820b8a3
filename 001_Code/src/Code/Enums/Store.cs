/*
 * Store choice numbered one and two; the default zero matches neither member.
 */
namespace SendTo.Code.Enums
{
	public enum Store
	{
		USE_MACHINE_STORE = 1,
		USE_USER_STORE = 2
	}
}
