/*
 * A callback type with no parameters and no return value.
 */
namespace SendTo.Code.Delegates
{
    public delegate void SignatureRetrievedEvent();
}
