/*
 * SendToException subtype with a single constructor that forwards its message to the base.
 */
namespace SendTo.Code.Exceptions
{
    public class ServerCanNotConnectException : SendToException
    {
        public ServerCanNotConnectException(string message) : base(message) { }
    }
}
