/*
 * SendToException whose parameterless constructor chains to the message overload with a fixed
 * text.
 */
namespace SendTo.Code.Exceptions
{
    public class InvalidSessionIDException : SendToException
    {
        public InvalidSessionIDException() : this("Invalid Session-ID") { }
        public InvalidSessionIDException(string message) : base(message) { }
    }
}
