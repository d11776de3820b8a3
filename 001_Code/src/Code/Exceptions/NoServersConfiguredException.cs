/*
 * SendToException subtype whose only constructor requires a message and passes it to the base.
 */
namespace SendTo.Code.Exceptions
{
    public class NoServersConfiguredException : SendToException
    {
        public NoServersConfiguredException(string message) : base(message) { }
    }
}
