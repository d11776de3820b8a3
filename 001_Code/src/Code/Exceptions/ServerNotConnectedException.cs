/*
 * SendToException whose parameterless constructor chains to the message overload with a default
 * text.
 */
namespace SendTo.Code.Exceptions
{
    public class ServerNotConnectedException : SendToException
    {
        public ServerNotConnectedException() : this("Server not connected") { }
        public ServerNotConnectedException(string message) : base(message) { }
    }
}
